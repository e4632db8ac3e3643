// Stands in for BestHTTP's HTTPFormUsage: how the added fields are sent.
namespace BestHTTP.Forms
{
	public enum HTTPFormUsage
	{
		Automatic,
		UrlEncoded,
		Multipart,
		RawJSon
	}
}
