/*
 * Implements BestHTTP's Socket.IO IJsonEncoder with Json.NET, turning packet JSON into a
 * List<object> and back.
 */
using System.Collections.Generic;

using BestHTTP.SocketIO.JsonEncoders;

using Newtonsoft.Json;

public sealed class VeltanoEncoder : IJsonEncoder
{
    public List<object> Decode(string json)
    {
        return JsonConvert.DeserializeObject<List<object>>(json);
    }

    public string Encode(List<object> obj)
    {
        return JsonConvert.SerializeObject(obj);
    }
}
