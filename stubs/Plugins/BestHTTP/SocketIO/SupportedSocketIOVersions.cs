// Stands in for BestHTTP's SupportedSocketIOVersions: the server's socket.io protocol (v2 speaks Engine.IO 3, v3 and later Engine.IO 4).
namespace BestHTTP.SocketIO
{
	public enum SupportedSocketIOVersions
	{
		Unknown,
		v2,
		v3
	}
}
