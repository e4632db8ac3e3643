// Stands in for BestHTTP's DefaultJSonEncoder: the MiniJSON-based encoder a SocketManager starts with.
using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
	public sealed class DefaultJSonEncoder : IJsonEncoder
	{
		public List<object> Decode(string json)
		{
			return MiniJSON.Json.Deserialize(json) as List<object>;
		}

		public string Encode(List<object> obj)
		{
			return MiniJSON.Json.Serialize(obj);
		}
	}
}
