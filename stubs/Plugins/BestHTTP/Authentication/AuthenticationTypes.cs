// Stands in for BestHTTP's AuthenticationTypes.
namespace BestHTTP.Authentication
{
	public enum AuthenticationTypes
	{
		Unknown,
		Basic,
		Digest
	}
}
