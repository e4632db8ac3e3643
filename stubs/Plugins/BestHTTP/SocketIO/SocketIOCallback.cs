// Stands in for BestHTTP's SocketIOCallback: a handler of a socket.io event.
namespace BestHTTP.SocketIO
{
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
