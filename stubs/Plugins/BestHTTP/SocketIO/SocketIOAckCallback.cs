// Stands in for BestHTTP's SocketIOAckCallback: the handler of the server's acknowledgement of an emit.
namespace BestHTTP.SocketIO
{
	public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
