// Stands in for BestHTTP's OnRequestFinishedDelegate: the callback of a finished request.
namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
