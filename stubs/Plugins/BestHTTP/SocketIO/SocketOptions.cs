// Stands in for BestHTTP's SocketOptions: how a SocketManager connects.
using System;
using PlatformSupport.Collections.ObjectModel;

namespace BestHTTP.SocketIO
{
	public sealed class SocketOptions
	{
		public Transports.TransportTypes ConnectWith { get; set; } = Transports.TransportTypes.Polling;
		public SupportedSocketIOVersions ServerVersion { get; set; } = SupportedSocketIOVersions.v2;
		public bool Reconnection { get; set; } = true;
		public int ReconnectionAttempts { get; set; } = int.MaxValue;
		public TimeSpan ReconnectionDelayMax { get; set; } = TimeSpan.FromSeconds(5);
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
		public bool AutoConnect { get; set; } = true;
		public ObservableDictionary<string, string> AdditionalQueryParams { get; set; }
	}
}
