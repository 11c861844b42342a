using Mirilix.Studio.Data.EntityModel;
using System;
using System.Linq;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// A representation of an account's structured name.  
    /// There are three main ways to refer to an account, the account name, the UPN, and the NT Account name.
    /// </summary>
    /// <remarks>Learn more <a href="http://technet.microsoft.com/en-us/library/cc962031.aspx">here</a></remarks>
    public struct AccountName
    {
        #region Private Variables

        /// <summary>
        /// Cached result of the last DomainsMatch read; stays false while no user domain has been
        /// parsed.
        /// </summary>
        private bool _domainsMatch;
        private string _samAccountName;
        private string _ntAccountName;
        private string _upn;
        private string _userDomain;
        private string _serverDomain;
        private bool _matchesNTAccountFormat;
        private bool _matchesUPNFormat;

        #endregion Private Variables

        #region Properties

        /// <summary>
        /// If true, the domain sent as part of this account name matches the consuming domain.
        /// </summary>
        public bool DomainsMatch
        {
            get
            {
                if (!string.IsNullOrEmpty(_userDomain))
                {
                    // The whole domain or its first label, so a short user domain such as "corp" matches a server
                    // domain "corp.example.com"; the comparison ignores case.
                    _domainsMatch = string.Equals(ServerDomain, _userDomain, StringComparison.OrdinalIgnoreCase)
                        || ServerDomain.StartsWith(_userDomain + ".", StringComparison.OrdinalIgnoreCase);
                }
                return _domainsMatch;
            }
        }

        /// <summary>
        /// If true, the user name passed matches the standard NT Account name format.
        /// </summary>
        public bool MatchesNTAccountFormat
        {
            get
            {
                return _matchesNTAccountFormat;
            }
            private set
            {
                _matchesNTAccountFormat = value;
            }
        }

        /// <summary>
        /// If true, the user name passed matches the UPN (user principal name) format.
        /// </summary>
        public bool MatchesUPNFormat
        {
            get
            {
                return _matchesUPNFormat;
            }
            private set
            {
                _matchesUPNFormat = value;
            }
        }

        /// <summary>
        /// The domain of the Active Directory to look up the account information.
        /// </summary>
        public string ServerDomain
        {
            get
            {
                if (string.IsNullOrEmpty(_serverDomain))
                {
                    // Read from global settings on first access unless set explicitly; an empty
                    // configured value is fetched again on every read.
                    _serverDomain = GlobalSettings.ActiveDirectoryIntegrationSettings.DomainName;
                }
                return _serverDomain;
            }
            set { _serverDomain = value; }
        }

        /// <summary>
        /// The user's domain
        /// </summary>
        public string UserDomain
        {
            get { return _userDomain; }
        }

        /// <summary>
        /// The full NT account name of the user. Example: insertdomainhere\insertusernamehere
        /// </summary>
        public string NTAccountName
        {
            get { return _ntAccountName; }
        }

        /// <summary>
        /// The short hand name of the user.
        /// </summary>
        /// <remarks>The sam account name is typically the login name.</remarks>
        public string SAMAccountName
        {
            get { return _samAccountName; }
        }

        /// <summary>
        /// The full account name of the user.  Example: username@domain.com
        /// </summary>
        public string UserPrincipalName
        {
            get { return _upn; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Attempts to parse the full account name so that we can derrive the individual pieces.
        /// </summary>
        /// <param name="username"></param>
        public void Parse(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                // A null or empty name leaves every field unset and both format flags false.
                return;
            }
            else if (username.Contains('@'))
            {
                //Wase provided a upn, last authentication was probably through ADFS
                string[] nameSplit = username.Split('@');
                // Split('@') keeps only the first two parts, so "a@b@c" yields domain "b".
                this._userDomain = nameSplit[1];
                this._samAccountName = nameSplit[0]; //SAM account name is the same as the login name
                this._upn = username;
                this._ntAccountName = _userDomain + '\\' + _samAccountName;
                this.MatchesUPNFormat = true;
            }
            else if (username.Contains('\\'))
            {
                //NT account name provided
                string[] nameSplit = username.Split('\\');
                this._ntAccountName = username;
                // For "CORP\jo" the domain is "CORP" and the derived UPN is "jo@CORP".
                this._userDomain = nameSplit[0];
                this._samAccountName = nameSplit[1];
                this._upn = _samAccountName + '@' + _userDomain;
                this.MatchesNTAccountFormat = true;
            }
            else
            {
                //Strictly studio login
                _samAccountName = username;
            }
        }

        #endregion Methods
    }
}
