// Stands in for BestHTTP's IJsonEncoder: turns socket.io packet arrays to and from JSON.
using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
	public interface IJsonEncoder
	{
		List<object> Decode(string json);
		string Encode(List<object> obj);
	}
}
