/*
 * Holds a cached email and password hash that turn into an AccountCredentials object and back by
 * copying the two strings each way. EmailMetadata is a separate plain pair of strings with no
 * conversion.
 */
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    public class AccountCredentialsMetadata : ITranslatable<AccountCredentials>
    {
        public string UserEmail { get; set; }

        public string PasswordHash { get; set; }

        /// <summary>
        /// Overwrites both fields from source. A null source throws before either field changes.
        /// </summary>
        public void CopyFrom(AccountCredentials source)
        {
            UserEmail = source.UserEmail;
            PasswordHash = source.PasswordHash;
        }

        public AccountCredentials Translate()
        {
            return new AccountCredentials()
            {
                UserEmail = this.UserEmail,
                PasswordHash = this.PasswordHash,
            };
        }
    }

    public class AccountCredentials
    {
        public string UserEmail { get; set; }
        public string PasswordHash { get; set; }
    }

    /// <summary>
    /// Metadata entity for Setting_Email_ table.
    /// </summary>
    public class EmailMetadata
    {
        /// <summary>
        /// The user's SID.
        /// </summary>
        public string Sid { get; set; }

        /// <summary>
        /// The user's username.
        /// </summary>
        public string Email { get; set; }
    }
}
