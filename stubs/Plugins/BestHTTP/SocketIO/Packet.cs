// Stands in for BestHTTP's socket.io Packet: the received JSON array of an event or acknowledgement, as text.
namespace BestHTTP.SocketIO
{
	public sealed class Packet
	{
		public Packet(string nsp, string payload)
		{
			Namespace = nsp;
			Payload = payload;
		}

		public string Namespace { get; private set; }
		public string Payload { get; private set; }
	}
}
