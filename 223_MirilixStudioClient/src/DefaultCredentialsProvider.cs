/*
 * Holds an e-mail, a remembered password and a session password for signing in, plus the requested
 * credential type. The four-argument update keeps the password only when asked to remember it,
 * while the session password takes whatever password is given.
 */
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client
{
	public class DefaultCredentialsProvider : ICredentialsProvider
	{
		private string _email;
		private string _password;
		private string _tempPassword;
		public string Email
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
			}
		}
		/// <summary>
		/// The name signed in with: the e-mail, as a server entry created from an e-mail takes it.
		/// </summary>
		public string UserName
		{
			get
			{
				return _email;
			}
		}
		/// <summary>
		/// The password typed for this session; it goes with the password when that is cleared.
		/// </summary>
		public string TempPassword
		{
			get
			{
				return _tempPassword;
			}
		}
		public bool HasRememberedPassword
		{
			get
			{
				return !string.IsNullOrEmpty(_password);
			}
		}
		public StudioCredentialType RequestedAuthMode { get; set; }
		public string Password
		{
			get
			{
				return _password;
			}
		}
		/// <summary>
		/// Stores the password as both the remembered and the session password.
		/// </summary>
		public DefaultCredentialsProvider(string pEmail, string pPassword)
		{
			UpdateCredentials(pEmail, pPassword);
		}
		public void UpdateCredentials(string pEmail, string pPassword)
		{
			_email = pEmail;
			_password = pPassword;
			_tempPassword = pPassword;
		}
		public void UpdateCredentials(string pUserName, string pPassword, bool pRememberPassword, RequestedAuthenticationMode pMode)
		{
			_email = pUserName;
			// Any mode other than ActiveDirectoryCredentialsOnly maps to StudioCredentialsOnly.
			RequestedAuthMode = pMode == RequestedAuthenticationMode.ActiveDirectoryCredentialsOnly
				? StudioCredentialType.ActiveDirectoryCredentialsOnly
				: StudioCredentialType.StudioCredentialsOnly;
			// A null password leaves both stored passwords unchanged, so only the e-mail and mode
			// are updated.
			if (pPassword != null)
			{
				// Not remembering stores an empty string, so HasRememberedPassword and IsValid
				// turn false while TempPassword keeps the typed value.
				_password = pRememberPassword ? pPassword : "";
				_tempPassword = pPassword;
			}
		}
		public bool IsValid()
		{
			bool flag = true;
			flag = (flag && !string.IsNullOrEmpty(Email));
			// Only the remembered password counts here, not TempPassword.
			return flag && !string.IsNullOrEmpty(Password);
		}
		public void ClearPassword()
		{
			_password = null;
			_tempPassword = null;
		}
		/// <summary>
		/// RequestedAuthMode keeps its value.
		/// </summary>
		public void Clear()
		{
			_email = null;
			_password = null;
			_tempPassword = null;
		}
	}
}
