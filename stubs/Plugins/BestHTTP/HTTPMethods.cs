// Stands in for BestHTTP's HTTPMethods: the request verbs.
namespace BestHTTP
{
	public enum HTTPMethods : byte
	{
		Get,
		Head,
		Post,
		Put,
		Delete,
		Patch,
		Merge,
		Options
	}
}
