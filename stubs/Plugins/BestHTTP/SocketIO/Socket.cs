// Stands in for BestHTTP's socket.io Socket: event handlers of the root namespace, and emitting through its SocketManager.
using System;
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
	public sealed class Socket : ISocket
	{
		private readonly Dictionary<string, List<SocketIOCallback>> callbacks = new Dictionary<string, List<SocketIOCallback>>();

		internal Socket(string nsp, SocketManager manager)
		{
			Namespace = nsp;
			Manager = manager;
		}

		public SocketManager Manager { get; private set; }
		public string Namespace { get; private set; }
		public bool IsOpen { get; internal set; }

		public string Id
		{
			get { return Manager.Id; }
		}

		public Socket On(string eventName, SocketIOCallback callback)
		{
			List<SocketIOCallback> list;
			if (!callbacks.TryGetValue(eventName, out list))
			{
				callbacks[eventName] = list = new List<SocketIOCallback>();
			}
			list.Add(callback);
			return this;
		}

		public Socket Off(string eventName)
		{
			callbacks.Remove(eventName);
			return this;
		}

		public Socket Off(string eventName, SocketIOCallback callback)
		{
			List<SocketIOCallback> list;
			if (callbacks.TryGetValue(eventName, out list))
			{
				list.Remove(callback);
			}
			return this;
		}

		public Socket Emit(string eventName, params object[] args)
		{
			return Emit(eventName, null, args);
		}

		public Socket Emit(string eventName, SocketIOAckCallback callback, params object[] args)
		{
			Manager.Emit(eventName, callback, args);
			return this;
		}

		public void Disconnect()
		{
			((ISocket)this).Disconnect(true);
		}

		void ISocket.Disconnect(bool remove)
		{
			if (remove)
			{
				callbacks.Clear();
			}
			Manager.Disconnect(remove);
		}

		internal void Dispatch(string eventName, Packet packet, params object[] args)
		{
			List<SocketIOCallback> list;
			if (!callbacks.TryGetValue(eventName, out list))
			{
				return;
			}
			foreach (SocketIOCallback callback in list.ToArray())
			{
				try
				{
					callback(this, packet, args ?? new object[0]);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
					if (eventName != "error")
					{
						Dispatch("error", null, new Error(SocketIOErrors.User, e.Message));
					}
				}
			}
		}
	}
}
