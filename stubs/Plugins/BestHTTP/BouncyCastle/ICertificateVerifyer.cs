// Stands in for the ICertificateVerifyer that BestHTTP adds to its bundled BouncyCastle: a custom TLS server certificate check.
using System;
using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
	public interface ICertificateVerifyer
	{
		bool IsValid(Uri serverUri, X509CertificateStructure[] certs);
	}
}
