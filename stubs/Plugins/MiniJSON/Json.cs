// Stands in for MiniJSON (studio copy with typed helpers), written over Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			Converters = { new StringEnumConverter() },
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		// Returns Dictionary<string, object>, List<object>, string, long, double, bool or null, as MiniJSON does; null for malformed JSON.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					return ToPlain(JToken.ReadFrom(reader));
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static T Deserialize<T>(string json)
		{
			return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, settings);
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, settings);
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
				case JTokenType.Array:
					return token.Select(ToPlain).ToList();
				case JTokenType.Integer:
					return token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.ToString();
			}
		}
	}
}
