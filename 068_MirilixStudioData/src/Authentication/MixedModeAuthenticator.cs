using System;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data.Authentication
{
	/// <summary>
	/// Class that supports login from both active directory and non active directory entryways into Studio.
	/// </summary>
	public class MixedModeAuthenticator : IAuthenticator
	{
		#region fields

		private StudioAuthenticator _StudioAuthenticator;
		private WindowsIdentityAuthenticator _AdAuthenticator;
		private DomainCredentialsAuthenticator _DcAuthenticator;
		private bool _UsingAdAuthenticator;
		private bool _UsingDcAuthenticator;
		private SecurityAuthority _authority;

		#endregion fields

		#region constructors

		/// <summary>
		/// Constructor that takes in an AD, studio and DC authenticator.
		/// </summary>
		/// <param name="adAuthenticator">The IAuthenticator to use for AD authentication</param>
		/// <param name="studioAuthenticator">The IAuthenticator to use for studio account authentication</param>
		/// <param name="dcAuthenticator">The IAuthenticator to use for domain credential authentication</param>
		public MixedModeAuthenticator(WindowsIdentityAuthenticator adAuthenticator, StudioAuthenticator
			studioAuthenticator, DomainCredentialsAuthenticator dcAuthenticator)
		{
			_AdAuthenticator = adAuthenticator;
			_StudioAuthenticator = studioAuthenticator;
			_DcAuthenticator = dcAuthenticator;
			_UsingAdAuthenticator = false;
			_UsingDcAuthenticator = false;
		}

		#endregion constructors

		#region properties

		/// <summary>
		/// Gets a boolean value to indicate if the current mixed mode authenticator targeted the Active Directory authenticator.
		/// </summary>
		public bool UsingAdAuthenticator
		{
			get
			{
				return _UsingAdAuthenticator;
			}
		}

		/// <summary>
		/// Gets a boolean value to indicate if the current mixed mode authenticator targetted the 
		/// domain credentials authenticator
		/// </summary>
		public bool UsingDcAuthenticator
		{
			get
			{
				return _UsingDcAuthenticator;
			}
		}
		#endregion properties

		#region methods

		/// <summary>
		/// Determines if the ad authenticator claims to be valid, or the active session's user GUID and email match in the Studio context
		/// and the studio authenticator validates as proper
		/// </summary>
		/// <returns>True if the ad authenticator validates or the user session and Studio authenticator validate</returns>
		public virtual bool IsAuthenticated()
		{
			// The order is fixed: the Windows identity first, then domain credentials, then the
			// Studio password. The first one that succeeds decides which authenticator the later
			// calls use.
			_UsingAdAuthenticator = false;
			_UsingDcAuthenticator = false;
			var isAuthenticated = _AdAuthenticator.IsAuthenticated();

			if (isAuthenticated)
			{
				_UsingAdAuthenticator = true;
				Authority = SecurityAuthority.ActiveDirectory;
				return isAuthenticated;
			}
			else
			{
                // This is true for users linked to AD or with no stored password hash. Such users
                // must never be let in through the Studio password check below.
                bool hasNullPassword = ShouldNullPasswordBeAllowed(_StudioAuthenticator.UserEmail);
		        
                try
                {
                    isAuthenticated = _DcAuthenticator.IsAuthenticated();
                }
                catch (Exception stex)
                {
                    // For a Studio-only user, a failure in the domain check is swallowed so the
                    // Studio password check can still run. For AD-linked users it is rethrown.
                    if (hasNullPassword)
                    {
                        throw stex;
                    }
                }

                if (isAuthenticated)
				{
					_UsingDcAuthenticator = true;
					Authority = SecurityAuthority.ActiveDirectory;
					return isAuthenticated;
				}
				else
				{ 
                    // The short-circuit skips the Studio password check entirely for AD-linked or
                    // hashless users, so they always fail here.
                    isAuthenticated = !hasNullPassword && _StudioAuthenticator.IsAuthenticated();
					// The authority is set to Studio even when this check fails.
					Authority = SecurityAuthority.Studio;
					return isAuthenticated;
				}
			}
		}

        /// <summary>
        /// Generates an AuthToken that matches the authentication that is being used.  Either an ,
        /// ADUserAuthToken or a UserAuthToken
        /// </summary>
        public virtual string GenerateAuthToken(string clientIP, string userAgent)
        {
            var authToken = String.Empty;
            // The Using flags are only set by IsAuthenticated. Without a prior successful call,
            // token generation falls through to the Studio authenticator.
            if (UsingAdAuthenticator)
            {
                authToken = _AdAuthenticator.GenerateAuthToken(clientIP, userAgent);
            }
			else if (UsingDcAuthenticator)
			{
                authToken = _DcAuthenticator.GenerateAuthToken(clientIP, userAgent);
			}
            else
            {
                authToken = _StudioAuthenticator.GenerateAuthToken(clientIP, userAgent);
            }

            return authToken;
        }

        /// <summary>
        /// Creates a new account based on the authentication that is being used.
        /// </summary>
        public virtual void CreateAccount(string clientIP, string userAgent, string language)
        {   
            // This runs the full authentication chain again, which sets the Using flags. If it
            // fails, no account is created and no error is raised.
            if (IsAuthenticated())
			{
				if (UsingAdAuthenticator)
				{
					_AdAuthenticator.CreateAccount(clientIP, userAgent, language);
				}
				else if (UsingDcAuthenticator)
				{
					_DcAuthenticator.CreateAccount(clientIP, userAgent, language);
				}
				else
				{
					_StudioAuthenticator.CreateAccount(clientIP, userAgent, language);
				}
			}
        }

        private bool ShouldNullPasswordBeAllowed(string userEmail)
        {
            bool result = false;
            using (StudioDbContext studioDbContext = StudioUtilities.CreateStudioDbContext())
            { 
                var user = studioDbContext.Users.FirstOrDefault(u => u.Email == userEmail);
                if (user != null)
                {
                    // An existing Studio user counts as AD-backed if it has an AD link or no
                    // password hash at all.
                    result = user.ActiveDirectoryUser != null || string.IsNullOrEmpty(user.PasswordHash);
                }
                else
                {
                    // With no Studio user yet, an AD profile whose domain email matches still
                    // marks the email as AD-backed.
                    result = studioDbContext.ActiveDirectoryUsers.Any(ad => ad.DomainEmail == userEmail);
                }
             }

            return result;
        }

        public SecurityAuthority Authority
        {
            get
            {
                return _authority;
            }
            private set
            {
                _authority = value;
            }
        }

        public void UpdateStatistics(string clientIP, string userAgent)
        {
            // This relies on the Using flags from a prior IsAuthenticated call, the same way token
            // generation does.
            if (UsingAdAuthenticator)
            {
                _AdAuthenticator.UpdateStatistics(clientIP, userAgent);
            }
			else if (UsingDcAuthenticator)
			{
				_DcAuthenticator.UpdateStatistics(clientIP, userAgent);
			}
            else
            {
                _StudioAuthenticator.UpdateStatistics(clientIP, userAgent);
            }
        }

        #endregion methods
    }
}
