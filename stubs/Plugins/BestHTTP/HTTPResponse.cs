// Stands in for BestHTTP's HTTPResponse: status, headers and body of a finished request.
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
	public class HTTPResponse
	{
		private string dataAsText;

		public HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
		{
			StatusCode = statusCode;
			Message = message;
			Data = data ?? new byte[0];
			Headers = headers ?? new Dictionary<string, List<string>>();
		}

		public int StatusCode { get; private set; }
		public string Message { get; private set; }
		public byte[] Data { get; private set; }
		public Dictionary<string, List<string>> Headers { get; private set; }

		public bool IsSuccess
		{
			get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
		}

		public string DataAsText
		{
			get
			{
				if (dataAsText == null)
				{
					dataAsText = Encoding.UTF8.GetString(Data);
				}
				return dataAsText;
			}
		}

		public List<string> GetHeaderValues(string name)
		{
			List<string> values;
			return Headers.TryGetValue(name.ToLowerInvariant(), out values) ? values : null;
		}

	}
}
