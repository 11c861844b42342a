using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class DomainConnectionSettingsModel
    {
        /// <summary>
        /// Settings posted from the directory connection form, validated through data annotations.
        /// </summary>
        private AuthenticationModeEnu _authenticationMode;
        private bool _excludeDisabledUsers;
        private bool _securityPrincipalExists;
        private string _ldapProvider;
        private string _securityPrincipalName;
        private string _securityPrincipalPassword;
        private string _domainName;

        /// <summary>
        /// Gets or sets a value indicating whether [use groups].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use groups]; otherwise, <c>false</c>.
        /// </value>
        [RegularExpression("^[Tt][Rr][Uu][Ee]$|^[Ff][Aa][Ll][Ss][Ee]$",
            ErrorMessage = "Must be a true or false value.")]
        [DisplayName("Use AD Groups")]
        public bool UseGroups { get; set; }

        /// <summary>
        /// Gets or sets the authentication mode.
        /// </summary>
        /// <value>
        /// The authentication mode.
        /// </value>
        [RegularExpression("^ActiveDirectoryCredentialsOnly|StudioCredentialsOnly|MixedModeCredentials$",
            ErrorMessage = "Invalid authentication mode.")]
        [DisplayName("Authentication Mode")]
        [Required(ErrorMessage = "This field is required.")]
        public AuthenticationModeEnu AuthenticationMode
        {
            get { return _authenticationMode; }
            set { _authenticationMode = value; }
        }

        /// <summary>
        /// Gets or sets the LDAP provider.
        /// </summary>
        /// <value>
        /// The LDAP provider.
        /// </value>
        [RegularExpression("^LDAP://.*",
            ErrorMessage = "The LDAP Connection String must start with: LDAP://")]
        [DisplayName("LDAP Connection String")]
        [Required(ErrorMessage = "This field is required.")]
        public string LdapProvider
        {
            get { return _ldapProvider; }
            set { _ldapProvider = value; }
        }

        /// <summary>
        /// Gets or sets the name of the domain.
        /// </summary>
        /// <value>
        /// The name of the domain.
        /// </value>
        [RegularExpression("^[^\\s\\<\\>\\{\\}\\[\\]\\(\\);]+$",
            ErrorMessage = "Invalid domain name.")]
        [DisplayName("Domain Name")]
        [Required(ErrorMessage = "This field is required.")]
        public string DomainName
        {
            get { return _domainName; }
            set { _domainName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the security principal.
        /// </summary>
        /// <value>
        /// The name of the security principal.
        /// </value>
        [RegularExpression("^([^\\<\\>\\{\\}\\[\\]\\(\\);\\@]+\\\\[^\\<\\>\\{\\}\\[\\]\\(\\);\\@]+)$|^([^\\s\\<\\>\\{\\}\\[\\]\\(\\);\\\\]+\\@[^\\s\\<\\>\\{\\}\\[\\]\\(\\);\\\\]+)$|^([^\\<\\>\\{\\}\\[\\]\\(\\);\\\\\\@]+)$",
            ErrorMessage = "Invalid Security Principal Name.")]
        [DisplayName("Security Principal Name")]
        public string SecurityPrincipal
        {
            get { return _securityPrincipalName; }
            set { _securityPrincipalName = value; }
        }

        /// <summary>
        /// Gets or sets the password of the security principal.
        /// </summary>
        /// <value>
        /// The password of the security principal.
        /// </value>
        [DisplayName("Security Principal Password")]
        public string PrincipalPassword
        {
            get { return _securityPrincipalPassword; }
            set { _securityPrincipalPassword = value; }
        }

        /// <summary>
        /// Gets a value indicating whether any credentials were supplied.
        /// </summary>
        public bool CredentialsSupplied
        {
            // True only when both the principal and the password are non-empty, so a name supplied
            // without a password counts as no credentials.
            get { return !string.IsNullOrEmpty(PrincipalPassword) && !string.IsNullOrEmpty(SecurityPrincipal); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [new principal].
        /// </summary>
        /// <value>
        /// <c>true</c> if [new principal]; otherwise, <c>false</c>.
        /// </value>
        [RegularExpression("^[Tt][Rr][Uu][Ee]$|^[Ff][Aa][Ll][Ss][Ee]$",
    ErrorMessage = "Must be a true or false value.")]
        public bool ChangePrincipal { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [exclude disabled users].
        /// </summary>
        /// <value>
        /// If true, disabled users will be excluded.
        /// </value>
        [DisplayName("Exclude Disabled Users:")]
        [RegularExpression("^[Tt][Rr][Uu][Ee]$|^[Ff][Aa][Ll][Ss][Ee]$",
            ErrorMessage = "Must be a true or false value.")]
        public bool ExcludeDisabledUsers
        {
            get { return _excludeDisabledUsers; }
            set { _excludeDisabledUsers = value; }
        }

        /// <summary>
        /// Gets or sets the configuration ID.
        /// </summary>
        /// <value>
        /// The configuration ID.
        /// </value>
        public int ConfigID { get; set; }

        /// <summary>
        /// Determines whether LDAP validation should take place.
        /// </summary>
        [RegularExpression("^[Tt][Rr][Uu][Ee]$|^[Ff][Aa][Ll][Ss][Ee]$",
            ErrorMessage = "Must be a true or false value.")]
        public bool ValidateLdap { get; set; }

        /// <summary>
        /// Determines whether user should be asked for confirmation before saving changes.
        /// </summary>
        [RegularExpression("^[Tt][Rr][Uu][Ee]$|^[Ff][Aa][Ll][Ss][Ee]$",
            ErrorMessage = "Must be a true or false value.")]
        public bool ConfirmationRequired { get; set; }

        /// <summary>
        /// The confirmation message
        /// </summary>
        public string ConfirmDialogMessage { get; set; }

        /// <summary>
        /// Is there a chance the admin will lose access
        /// </summary>
        public bool AdminWillLoseAccess { get; set; }
        /// <summary>
        /// When admin will lose access, the message to display
        /// </summary>
        public string AdminWillLoseAccessMessage { get; set; }
        /// <summary>
        /// Will already added groups be cleared 
        /// </summary>
        public bool GroupsWillBeCleared { get; set; }
        /// <summary>
        /// The message shown to the user
        /// </summary>
        public string GroupsWillBeClearedMessage { get; set; }
    }
}
