namespace Mirilix.Studio.Client
{
	public class DefaultCredentialsProvider : ICredentialsProvider
	{
		private string _email;
		private string _password;
		public string Email
		{
			get
			{
				return _email;
			}
		}
		public string Password
		{
			get
			{
				return _password;
			}
		}
		public DefaultCredentialsProvider(string pEmail, string pPassword)
		{
			UpdateCredentials(pEmail, pPassword);
		}
		public void UpdateCredentials(string pEmail, string pPassword)
		{
			_email = pEmail;
			_password = pPassword;
		}
		public bool IsValid()
		{
			bool flag = true;
			// Valid only when both values are non-null and non-empty; whitespace-only strings
			// still count as present.
			flag = (flag && !string.IsNullOrEmpty(Email));
			return flag && !string.IsNullOrEmpty(Password);
		}
		/// <summary>
		/// Keeps the e-mail so the user only has to re-enter the password.
		/// </summary>
		public void ClearPassword()
		{
			_password = null;
		}
		public void Clear()
		{
			_email = null;
			_password = null;
		}
	}
}
