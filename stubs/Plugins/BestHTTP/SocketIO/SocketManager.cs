// Stands in for BestHTTP's SocketManager: one socket.io connection over SocketIOClient, its events handed to the player loop.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.SocketIO.JsonEncoders;
using BestHTTP.SocketIO.Transports;
using SocketIOClient;
using SocketIOClient.Common;

namespace BestHTTP.SocketIO
{
	public sealed class SocketManager
	{
		public enum States
		{
			Initial,
			Opening,
			Open,
			Closed
		}

		private SocketIOClient.SocketIO client;
		private Socket socket;
		private bool wasConnected;
		private Task sending = Task.CompletedTask;

		public SocketManager(Uri uri) : this(uri, new SocketOptions())
		{
		}

		public SocketManager(Uri uri, SocketOptions options)
		{
			Uri = uri;
			Options = options;
			Encoder = new DefaultJSonEncoder();
			if (options.AutoConnect)
			{
				Open();
			}
		}

		public Uri Uri { get; private set; }
		public SocketOptions Options { get; private set; }
		public IJsonEncoder Encoder { get; set; }
		public States State { get; private set; }

		public string Id
		{
			get { return client != null ? client.Id : null; }
		}

		public Socket Socket
		{
			get
			{
				if (socket == null)
				{
					socket = new Socket("/", this);
				}
				return socket;
			}
		}

		public void Open()
		{
			if (State == States.Opening || State == States.Open)
			{
				return;
			}
			State = States.Opening;
			SocketIOClient.SocketIO io = CreateClient();
			client = io;
			Post(io, () => Socket.Dispatch("connecting", null));
			Task.Run(async () =>
			{
				try
				{
					await io.ConnectAsync();
				}
				catch (Exception e)
				{
					Post(io, () =>
					{
						State = States.Closed;
						Socket.Dispatch("connect_error", null, e.Message);
						Socket.Dispatch("error", null, new Error(SocketIOErrors.Internal, e.Message));
					});
				}
			});
		}

		public void Close()
		{
			Disconnect(true);
		}

		internal void Disconnect(bool forgetSocket)
		{
			SocketIOClient.SocketIO io = client;
			client = null;
			State = States.Closed;
			if (socket != null && socket.IsOpen)
			{
				socket.IsOpen = false;
				socket.Dispatch("disconnect", null);
			}
			if (forgetSocket)
			{
				socket = null;
			}
			if (io != null)
			{
				Task.Run(async () =>
				{
					try
					{
						await io.DisconnectAsync();
					}
					catch (Exception)
					{
					}
					io.Dispose();
				});
			}
		}

		internal void Emit(string eventName, SocketIOAckCallback callback, object[] args)
		{
			SocketIOClient.SocketIO io = client;
			if (io == null || !io.Connected)
			{
				Socket.Dispatch("error", null, new Error(SocketIOErrors.Internal, "Not connected, cannot emit " + eventName));
				return;
			}
			List<object> data = new List<object>();
			if (args != null && args.Length > 0)
			{
				using (JsonDocument document = JsonDocument.Parse(Encoder.Encode(new List<object>(args))))
				{
					data.AddRange(document.RootElement.EnumerateArray().Select(element => (object)element.Clone()));
				}
			}
			Func<SocketIOClient.Common.Messages.IDataMessage, Task> ack = null;
			if (callback != null)
			{
				ack = message =>
				{
					string payload = message.RawText;
					Post(io, () => callback(Socket, new Packet(Socket.Namespace, payload), Decode(payload).ToArray()));
					return Task.CompletedTask;
				};
			}
			sending = sending.ContinueWith(async previous =>
			{
				try
				{
					await (ack == null ? io.EmitAsync(eventName, data) : io.EmitAsync(eventName, data, ack));
				}
				catch (Exception e)
				{
					Post(io, () => Socket.Dispatch("error", null, new Error(SocketIOErrors.Internal, e.Message)));
				}
			}).Unwrap();
		}

		private SocketIOClient.SocketIO CreateClient()
		{
			SocketIOOptions options = new SocketIOOptions
			{
				EIO = Options.ServerVersion == SupportedSocketIOVersions.v3 ? EngineIO.V4 : EngineIO.V3,
				Transport = Options.ConnectWith == TransportTypes.WebSocket ? TransportProtocol.WebSocket : TransportProtocol.Polling,
				Reconnection = Options.Reconnection,
				ReconnectionAttempts = Options.ReconnectionAttempts,
				ReconnectionDelayMax = (int)Options.ReconnectionDelayMax.TotalMilliseconds,
				ConnectionTimeout = Options.Timeout,
				Path = Uri.AbsolutePath.TrimEnd('/').Length > 0 ? Uri.AbsolutePath : null,
				Query = new NameValueCollection()
			};
			if (Options.AdditionalQueryParams != null)
			{
				foreach (KeyValuePair<string, string> param in Options.AdditionalQueryParams)
				{
					options.Query.Add(param.Key, param.Value);
				}
			}
			SocketIOClient.SocketIO io = new SocketIOClient.SocketIO(new Uri(Uri.GetLeftPart(UriPartial.Authority)), options, null);
			io.OnConnected += (sender, e) => Post(io, () =>
			{
				State = States.Open;
				Socket.IsOpen = true;
				if (wasConnected)
				{
					Socket.Dispatch("reconnect", null);
				}
				wasConnected = true;
				Socket.Dispatch("connect", null);
			});
			io.OnDisconnected += (sender, reason) => Post(io, () =>
			{
				Socket.IsOpen = false;
				Socket.Dispatch("disconnect", null, reason);
			});
			io.OnReconnectAttempt += (sender, attempt) => Post(io, () =>
			{
				Socket.Dispatch("reconnect_attempt", null, attempt);
				Socket.Dispatch("reconnecting", null, attempt);
			});
			io.OnError += (sender, message) => Post(io, () => Socket.Dispatch("error", null, new Error(SocketIOErrors.Custom, message)));
			io.OnAny((eventName, context) =>
			{
				string payload = context.RawText;
				Post(io, () => Socket.Dispatch(eventName, new Packet(Socket.Namespace, payload), Decode(payload).Skip(1).ToArray()));
				return Task.CompletedTask;
			});
			return io;
		}

		private List<object> Decode(string payload)
		{
			try
			{
				return Encoder.Decode(payload) ?? new List<object>();
			}
			catch (Exception)
			{
				return new List<object>();
			}
		}

		private void Post(SocketIOClient.SocketIO io, Action action)
		{
			UnityEngine.PlayerLoop.Post(() =>
			{
				if (client == io)
				{
					action();
				}
			});
		}
	}
}
