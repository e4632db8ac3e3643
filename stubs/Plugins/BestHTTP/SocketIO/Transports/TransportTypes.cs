// Stands in for BestHTTP's socket.io TransportTypes.
namespace BestHTTP.SocketIO.Transports
{
	public enum TransportTypes
	{
		Polling,
		WebSocket
	}
}
