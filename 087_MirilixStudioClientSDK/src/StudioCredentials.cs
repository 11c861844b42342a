// ServerConfig.GetCredentials (src/ServerManagement/ServerConfig.cs) builds it from a configured server's e-mail,
// password and requested sign-in mode, and IStudioAuthenticator.Authenticate takes it; it holds those three values
// as given.
namespace Mirilix.Studio.Client.SDK
{
	/// <summary>
	/// The sign-in a Studio server is asked for: the account's e-mail, its password and how the server is to authenticate it.
	/// </summary>
	public class StudioCredentials
	{
		/// <summary>
		/// The offline PIN of an account whose user chose to sign in offline without one.
		/// </summary>
		public const string NO_PASSWORD_REQUIRED = "NO_PASSWORD_REQUIRED";

		public StudioCredentials(string pEmail, string pPassword, StudioCredentialType pCredentialType)
		{
			Email = pEmail;
			Password = pPassword;
			CredentialType = pCredentialType;
		}

		/// <summary>
		/// The sign-in without the server: the offline PIN (or NO_PASSWORD_REQUIRED) checked against the credentials stored for the account.
		/// </summary>
		public StudioCredentials(string pEmail, string pPassword, StudioCredentialType pCredentialType, string pOfflinePIN)
			: this(pEmail, pPassword, pCredentialType)
		{
			OfflinePIN = pOfflinePIN;
		}

		public string Email { get; }

		public string Password { get; }

		public StudioCredentialType CredentialType { get; }

		/// <summary>
		/// The offline PIN given for a sign-in without the server, or null when none was given.
		/// </summary>
		public string OfflinePIN { get; }
	}
}
