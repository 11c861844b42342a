namespace Mirilix.Registration
{
	/// <summary>
	/// Parts of the web authorization request and of its log entries. The reply is
	/// "result|code;message".
	/// </summary>
	internal static class Regathen
	{
		internal const string REGISTERATION = "Registration.";
		internal const string AUTHENTICATE = "Authenticate.";
		internal const string AUTHORIZE = "Authorize.";
		internal const string ERROR_PROCESS_AUTHENTICATE = "ProcessAuthenticate";
		internal const string ERROR_WEB_AUTHENTICATE = "WebAuthenticate";
		internal const string ERROR_WEB_AUTHENTICATE_PROCESS = "WebAuthenticateProcess";

		internal const string AUTHORIZE_PAGE = "authorize";
		internal const string PERMANENT = "?sn=";
		internal const string KEY = "&key=";
		internal const string VERSION = "&ver=";
		internal const string LICENSE = "&cid=";
		internal const string OPTION = "&opt=";
		internal const string MAC = "mac&mac=";
		internal const string LOCALE = "&loc=";

		internal const string DELIM1 = "|";
		internal const string DELIM2 = ";";

		internal const string REGISTER_MESSAGE_007 = "REGISTER_MESSAGE_007";
		internal const string REGISTER_ERR_5 = "REGISTER_ERR_5";
	}

	/// <summary>
	/// Message ids shown for the replies of the web authorization.
	/// </summary>
	internal static class RespandR
	{
		internal const string REGISTER_ERR_1 = "REGISTER_ERR_1";
		internal const string REGISTER_ERR_2 = "REGISTER_ERR_2";
		internal const string REGISTER_ERR_3 = "REGISTER_ERR_3";
		internal const string REGISTER_ERR_4 = "REGISTER_ERR_4";
		internal const string REGISTER_ERR_6 = "REGISTER_ERR_6";
		internal const string REGISTER_ERR_7 = "REGISTER_ERR_7";
		internal const string REGISTER_ERR_8 = "REGISTER_ERR_8";
	}

	/// <summary>
	/// Result words of the registration server's replies.
	/// </summary>
	internal static class RegDefs
	{
		internal const string STRERROR = "error";
		internal const string STRFAILED = "failed";
	}
}
