namespace Mirilix.Studio.AdminPortal.Validation
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.DirectoryServices;
    using System.Reflection;

    using log4net;

    /// <summary>
    /// Used to validate LDAP connection strings
    /// </summary>
    public class LdapProviderAttribute : ValidationAttribute
    {
        /// <summary>
        /// The logger takes its name from this class, so connection failures are logged under it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// <see cref="ValidationAttribute.IsValid"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool IsValid(object value)
        {
            // Anything that is not a string, null included, fails validation.
            bool isValid = false;

            if (value is string)
            {
                isValid = this.ValidateLdapConnectionString(value as string);
            }

            return isValid;
        }

        /// <summary>
        /// Validates the LDAP connection string by attempting to connect to a <see cref="System.DirectoryServices.DirectoryEntry"/>
        /// by determining whether or not an exception is thrown.
        /// </summary>
        /// <param name="ldapProvider">LDAP connection string</param>
        /// <returns>True if the connection string is valid. False if not.</returns>
        private bool ValidateLdapConnectionString(string ldapProvider)
        {
            bool isValid = false;

            // A null or empty connection string fails without any directory call.
            if (!string.IsNullOrEmpty(ldapProvider))
            {
                // Only constructing the entry does not connect; the binding happens on the first
                // property read inside the try.
                using (var entry = new DirectoryEntry(ldapProvider))
                {
                    try 
                    {
                        // Reading SchemaClassName forces a bind to the directory, so an
                        // unreachable server or a bad path throws here. The value itself is not
                        // used.
                        string type = entry.SchemaClassName;
                        isValid = true;

                    }
                    catch (Exception e)
                    {
                        // Any failure is logged and reported as invalid instead of being passed on
                        // to the caller.
                        log.Error(e);
                        isValid = false;
                    }
                }
            }

            return isValid;
        }
    }
}
