/*
 * Extends IAlternateAuthenticator with token-and-email retrieval, an ID-and-access token pair,
 * logout and an email-switch error.
 */
using Mirilix.Core.Utilities.Web;
using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
	public interface IExpiringAuthenticator : IAlternateAuthenticator
	{
		//Throws UserCanceledException
		Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt, bool pForcePrompt = false, bool pClearToken = false, bool pForceRefreshToken = false);

		/// <summary>
		/// Resolves to a pair of strings; pForceRefreshToken has no default here, unlike in
		/// GetUserTokenAndEmail.
		/// </summary>
		Task<Tuple<string, string>> GetUserIdTokenAndAccessToken(IHostnameProvider hostnameProvider, bool pForceRefreshToken);
		/// <summary>
		/// clearCookies decides whether cookies are cleared as part of logout.
		/// </summary>
		Task Logout(bool clearCookies);

		bool ShowSwitchedEmailError(string expected, string actual);
	}
}
