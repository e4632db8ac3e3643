// Stands in for BestHTTP's HTTPProxy: the proxy that requests go through.
using System;
using BestHTTP.Authentication;

namespace BestHTTP
{
	public class HTTPProxy
	{
		public HTTPProxy(Uri address) : this(address, null)
		{
		}

		public HTTPProxy(Uri address, Credentials credentials)
		{
			Address = address;
			Credentials = credentials;
		}

		public Uri Address { get; set; }
		public Credentials Credentials { get; set; }
	}
}
