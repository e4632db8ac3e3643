public static class ErrorMessages
{
	public const string TOKEN_EXPRIED = "TOKEN_EXPIRED";
}
