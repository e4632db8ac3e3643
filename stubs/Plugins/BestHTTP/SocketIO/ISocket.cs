// Stands in for BestHTTP's ISocket: the socket interface the manager drives.
namespace BestHTTP.SocketIO
{
	public interface ISocket
	{
		void Disconnect(bool remove);
	}
}
