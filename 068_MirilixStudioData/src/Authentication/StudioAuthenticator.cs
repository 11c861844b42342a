/*
 * Checks a user's email and password against the Users table of a StudioDbContext and issues a
 * serialized, time-limited token for that email. The constructor stores the context and
 * credentials and fixes the authority to Studio. IsAuthenticated finds the user by email and
 * passes the supplied password and the stored hash to a credential provider. That provider comes
 * from StudioContainer on first use unless one was set. GenerateAuthToken builds the token from
 * UserEmail and the caller's IP and user agent, and UpdateStatistics writes the user agent through
 * a separate short-lived context.
 */
using System;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using BCrypt.Net;
using Mirilix.Studio.Notifications;
using log4net;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.Authentication
{
	public class StudioAuthenticator : IAuthenticator
	{
		string email;
		string password;
		StudioDbContext dbContext;
		ICredentialProvider credentialProvider;
		SecurityAuthority authority;

		public StudioAuthenticator( StudioDbContext dbContext, string email, string password )
		{
			this.DbContext = dbContext;
			this.email = email;
			this.password = password;
			this.Authority = SecurityAuthority.Studio;
		}

		public string UserEmail
		{
			get { return email; }
			set { email = value; }
		}
		public string Password
		{
			get { return password; }
			set { password = value; }
		}
		public StudioDbContext DbContext
		{
			get { return dbContext; }
			set { dbContext = value; }
		}
		public ICredentialProvider CredentialProvider
		{
			get
			{
				if (credentialProvider == null)
				{
                    // Resolved lazily and cached in the field, so the container is consulted at
                    // most once per instance unless the setter replaces or clears the provider.
                    credentialProvider = StudioContainer.Instance.ResolveCredentialProvider();
				}
				return credentialProvider;
			}
			set
			{
				credentialProvider = value;
			}
		}

        public virtual bool IsAuthenticated()
        {
            // FirstOrDefault picks one row when several share the email, and yields null when none
            // match.
            User dbUser = (from u in DbContext.Users
                        where u.Email == UserEmail
                        select u).FirstOrDefault();

            if (dbUser == null)
            {
                // An unknown email raises an error rather than returning false, so callers see it
                // apart from a wrong password.
                throw new StudioException(CErrorCodes.ERROR_C_NOMATCH);
            }

            if (string.IsNullOrEmpty(dbUser.PasswordHash))
            {
                // Empty password
                return false;
            }

            // The plain password and the stored hash go to the provider; this class never hashes
            // or compares them itself.
            var verified = CredentialProvider.Verify(this.Password, dbUser.PasswordHash);
            return verified;
        }

        public virtual string GenerateAuthToken( string clientIP, string userAgent )
        {

            // Built from the current UserEmail without any database lookup, and it expires 30
            // minutes after creation in UTC.
            var authTokenContent = new AuthTokenContent()
            {
                UserEmail = UserEmail,
                ClientIP = clientIP,
                UserAgent = userAgent,
                Created = DateTime.UtcNow,
                Expiration = DateTime.UtcNow.AddMinutes(30),
            };
            
            var authToken = new Token<AuthTokenContent>(authTokenContent).Serialize();

            return authToken;
        }

        public virtual void CreateAccount( string clientIP, string userAgent, string language )
        {
            throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);
        }

		public SecurityAuthority Authority
		{
			get { return this.authority; }
			private set { this.authority = value; }
		}

        public void UpdateStatistics(string clientIP, string userAgent)
        {
            // NOTE: Performed with its own DbContext since it is not vital that this data be up-to-date within a given request.
            using (var cleanContext = StudioUtilities.CreateStudioDbContext())
            {
                var user = (from u in cleanContext.Users
                           where u.Email == UserEmail
                           select u).FirstOrDefault();

                // With no matching user nothing changes, and SaveChanges then has nothing to
                // write.
                if (user != null)
                {
                    user.MostRecentUserAgent = userAgent;
                }

                cleanContext.SaveChanges();
            }
        }
	}
}
