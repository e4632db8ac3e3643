// Stands in for BestHTTP's HTTPRequest: sends over HTTPManager's HttpClient on a background task and calls back on the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Authentication;
using BestHTTP.Forms;
using Newtonsoft.Json;

namespace BestHTTP
{
	public sealed class HTTPRequest
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private CancellationTokenSource cancellation;

		public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null)
		{
		}

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
		{
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = methodType;
			Callback = callback;
			Timeout = HTTPManager.RequestTimeout;
			IsKeepAlive = HTTPManager.KeepAliveDefaultValue;
		}

		public Uri Uri { get; set; }
		public HTTPMethods MethodType { get; set; }
		public OnRequestFinishedDelegate Callback { get; set; }
		public byte[] RawData { get; set; }
		public HTTPFormUsage FormUsage { get; set; }
		public Credentials Credentials { get; set; }
		public TimeSpan Timeout { get; set; }
		public bool IsKeepAlive { get; set; }
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }
		public HTTPResponse Response { get; private set; }

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddHeader(string name, string value)
		{
			List<string> values;
			if (!headers.TryGetValue(name, out values))
			{
				headers[name] = values = new List<string>();
			}
			values.Add(value);
		}

		public void SetHeader(string name, string value)
		{
			headers[name] = new List<string> { value };
		}

		public void Clear()
		{
			fields.Clear();
			headers.Clear();
			RawData = null;
		}

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Queued;
			Exception = null;
			Response = null;
			cancellation = new CancellationTokenSource(Timeout);
			CancellationToken token = cancellation.Token;
			HttpRequestMessage message = BuildMessage();
			int generation = UnityEngine.PlayerLoop.Generation;
			Task.Run(() => Process(message, token, generation));
			return this;
		}

		private async Task Process(HttpRequestMessage message, CancellationToken token, int generation)
		{
			HTTPRequestStates state = HTTPRequestStates.Finished;
			try
			{
				State = HTTPRequestStates.Processing;
				using (HttpResponseMessage answer = await HTTPManager.Client.SendAsync(message, token))
				{
					byte[] data = await answer.Content.ReadAsByteArrayAsync(token);
					Dictionary<string, List<string>> answerHeaders = new Dictionary<string, List<string>>();
					foreach (KeyValuePair<string, IEnumerable<string>> header in answer.Headers.Concat(answer.Content.Headers))
					{
						answerHeaders[header.Key.ToLowerInvariant()] = header.Value.ToList();
					}
					Response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data, answerHeaders);
				}
			}
			catch (OperationCanceledException e) when (token.IsCancellationRequested)
			{
				Exception = e;
				state = State == HTTPRequestStates.Aborted ? HTTPRequestStates.Aborted : HTTPRequestStates.TimedOut;
			}
			catch (Exception e)
			{
				Exception = e;
				state = e is TimeoutException || e.InnerException is TimeoutException ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
			}
			finally
			{
				message.Dispose();
			}
			UnityEngine.PlayerLoop.Post(() =>
			{
				State = state;
				if (Callback != null)
				{
					Callback(this, Response);
				}
			}, generation);
		}

		private HttpRequestMessage BuildMessage()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
			if (RawData != null)
			{
				message.Content = new ByteArrayContent(RawData);
			}
			else if (fields.Count > 0)
			{
				switch (FormUsage)
				{
					case HTTPFormUsage.RawJSon:
						Dictionary<string, string> json = new Dictionary<string, string>();
						fields.ForEach(field => json[field.Key] = field.Value);
						message.Content = new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json");
						break;
					case HTTPFormUsage.Multipart:
						MultipartFormDataContent multipart = new MultipartFormDataContent();
						fields.ForEach(field => multipart.Add(new StringContent(field.Value), field.Key));
						message.Content = multipart;
						break;
					default:
						message.Content = new FormUrlEncodedContent(fields);
						break;
				}
			}
			foreach (KeyValuePair<string, List<string>> header in headers)
			{
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			if (Credentials != null && Credentials.Type != AuthenticationTypes.Digest)
			{
				string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials.UserName + ":" + Credentials.Password));
				message.Headers.Authorization = new AuthenticationHeaderValue("Basic", token);
			}
			if (!IsKeepAlive)
			{
				message.Headers.ConnectionClose = true;
			}
			return message;
		}
	}
}
