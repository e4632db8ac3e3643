// Stands in for BestHTTP's SocketIOErrors: error codes of the "error" event.
namespace BestHTTP.SocketIO
{
	public enum SocketIOErrors
	{
		Unknown = 0,
		UnknownTransport,
		UnknownSid,
		BadHandshakeMethod,
		BadRequest,
		Internal,
		User,
		Custom
	}
}
