// Stands in for BestHTTP's HTTPManager: global settings and the one HttpClient that every request goes out on.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;

namespace BestHTTP
{
	public static class HTTPManager
	{
		private static readonly object clientLock = new object();
		private static HttpClient client;

		public static byte MaxConnectionPerServer { get; set; } = 4;
		public static bool KeepAliveDefaultValue { get; set; } = true;
		public static bool IsCachingDisabled { get; set; }
		public static TimeSpan MaxConnectionIdleTime { get; set; } = TimeSpan.FromSeconds(20);
		public static bool IsCookiesEnabled { get; set; } = true;
		public static uint CookieJarSize { get; set; } = 10 * 1024 * 1024;
		public static bool EnablePrivateBrowsing { get; set; }
		public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
		public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);
		public static HTTPProxy Proxy { get; set; }
		public static ICertificateVerifyer DefaultCertificateVerifyer { get; set; }
		public static bool UseAlternateSSLDefaultValue { get; set; }

		// Drops the current client, so that the next request builds one from the settings as they are then.
		public static void Setup()
		{
			lock (clientLock)
			{
				client = null;
			}
		}

		internal static HttpClient Client
		{
			get
			{
				lock (clientLock)
				{
					if (client == null)
					{
						SocketsHttpHandler handler = new SocketsHttpHandler
						{
							MaxConnectionsPerServer = Math.Max(1, (int)MaxConnectionPerServer),
							PooledConnectionIdleTimeout = MaxConnectionIdleTime,
							ConnectTimeout = ConnectTimeout,
							UseCookies = IsCookiesEnabled,
							CookieContainer = new CookieContainer(),
							UseProxy = Proxy != null,
							Proxy = Proxy == null ? null : new WebProxy(Proxy.Address)
							{
								Credentials = Proxy.Credentials == null ? null : new NetworkCredential(Proxy.Credentials.UserName, Proxy.Credentials.Password)
							}
						};
						handler.SslOptions.RemoteCertificateValidationCallback = ValidateServerCertificate;
						client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
					}
					return client;
				}
			}
		}

		private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			ICertificateVerifyer verifyer = DefaultCertificateVerifyer;
			SslStream stream = sender as SslStream;
			if (!UseAlternateSSLDefaultValue || verifyer == null || stream == null || certificate == null)
			{
				return errors == SslPolicyErrors.None;
			}
			X509CertificateStructure[] certs = chain != null && chain.ChainElements.Count > 0
				? chain.ChainElements.Cast<X509ChainElement>().Select(e => ToStructure(e.Certificate)).ToArray()
				: new[] { ToStructure(certificate) };
			return verifyer.IsValid(new Uri("https://" + stream.TargetHostName), certs);
		}

		private static X509CertificateStructure ToStructure(X509Certificate certificate)
		{
			return X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(certificate.GetRawCertData()));
		}
	}
}
