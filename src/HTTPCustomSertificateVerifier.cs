/*
 * Checks a server's certificate list for BestHTTP's TLS layer. It first builds an X.509 chain with
 * the .NET classes, treating certs[0] as the leaf and the rest as intermediates. It then requires
 * a DNS subject alternative name on the leaf to match the request host. Null or empty input, a
 * failed chain build or any exception all give false, and revocation is not checked.
 */
using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;
using SystemX509 = System.Security.Cryptography.X509Certificates;

public class HTTPCustomSertificateVerifier : ICertificateVerifyer
{
	public bool IsValid(Uri serverUri, X509CertificateStructure[] certs)
	{
		if (serverUri == null || certs == null || certs.Length == 0)
		{
			return false;
		}

		try
		{
			SystemX509.X509Chain chain = new SystemX509.X509Chain();
			chain.ChainPolicy.RevocationMode = SystemX509.X509RevocationMode.NoCheck;

			for (int i = 1; i < certs.Length; i++)
			{
				chain.ChainPolicy.ExtraStore.Add(new SystemX509.X509Certificate2(certs[i].GetEncoded()));
			}

			if (!chain.Build(new SystemX509.X509Certificate2(certs[0].GetEncoded())))
			{
				return false;
			}

			return MatchesHost(certs[0], serverUri.Host);
		}
		catch (Exception)
		{
			return false;
		}
	}

	private static bool MatchesHost(X509CertificateStructure certificate, string host)
	{
		X509Extensions extensions = certificate.TbsCertificate.Extensions;
		Org.BouncyCastle.Asn1.X509.X509Extension alternativeNames = extensions != null ? extensions.GetExtension(X509Extensions.SubjectAlternativeName) : null;

		// Without this extension the host is rejected, because the subject common name is never
		// consulted.
		if (alternativeNames == null)
		{
			return false;
		}

		GeneralNames names = GeneralNames.GetInstance(Asn1Object.FromByteArray(alternativeNames.Value.GetOctets()));

		foreach (GeneralName name in names.GetNames())
		{
			if (name.TagNo == GeneralName.DnsName && MatchesPattern(name.Name.ToString(), host))
			{
				return true;
			}
		}

		return false;
	}

	private static bool MatchesPattern(string pattern, string host)
	{
		if (string.Equals(pattern, host, StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}

		if (pattern.StartsWith("*."))
		{
			int dotIndex = host.IndexOf('.');
			// A wildcard covers exactly one label. "*.a.com" matches "x.a.com" through ".a.com".
			// It does not match "a.com", where the first dot gives ".com", or "x.y.a.com", which
			// gives ".y.a.com".
			return dotIndex > 0 && string.Equals(pattern.Substring(1), host.Substring(dotIndex), StringComparison.OrdinalIgnoreCase);
		}

		return false;
	}
}
