// Its callers keep passwords in the settings with it (151's Express e-mail and FTP panels, the PDF
// security passwords of 114, read back by 104, 230 and 004): Encrypt turns the password into text that
// is stored, Decrypt gives it back. It is done here over the Windows data protection API
// (ProtectedData, CurrentUser scope), with no key of its own, and the protected bytes as Base64 text:
// what one user stores only that user reads back.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Mirilix.Core.Utilities.Cryptography
{
	public static class BBEncryption
	{
		/// <summary>
		/// The stored form of pText. An empty or missing password is stored as an empty string
		/// (the callers read "" as the default of a value that was never written).
		/// </summary>
		public static string Encrypt(string pText)
		{
			if (string.IsNullOrEmpty(pText))
			{
				return string.Empty;
			}
			byte[] protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(pText), null, DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(protectedBytes);
		}

		/// <summary>
		/// The password from its stored form. The callers pass the stored value (or "" where none was
		/// stored) straight into the setting, with no try of their own: text that does not decode
		/// (not written by Encrypt for this user) gives an empty password, as a value never stored does.
		/// </summary>
		public static string Decrypt(string pText)
		{
			if (string.IsNullOrEmpty(pText))
			{
				return string.Empty;
			}
			try
			{
				byte[] plainBytes = ProtectedData.Unprotect(Convert.FromBase64String(pText), null, DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(plainBytes);
			}
			catch (FormatException)
			{
				return string.Empty;
			}
			catch (CryptographicException)
			{
				return string.Empty;
			}
		}
	}
}
