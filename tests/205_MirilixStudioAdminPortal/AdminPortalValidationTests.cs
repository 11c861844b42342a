using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Mirilix.Studio.AdminPortal.Models;
using Mirilix.Studio.AdminPortal.Validation;
using Mirilix.Studio.Data;
using Xunit;

namespace Mirilix.Tests.StudioAdminPortal
{
    /// <summary>The admin portal's directory-connection form: its data-annotation rules, checked the way MVC's
    /// model binding checks them (System.ComponentModel.DataAnnotations.Validator over every property).</summary>
    public class AdminPortalValidationTests
    {
        static List<string> Errors(DomainConnectionSettingsModel m)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(m, new ValidationContext(m), results, true);
            return results.Select(r => r.ErrorMessage).ToList();
        }

        static DomainConnectionSettingsModel Valid() => new DomainConnectionSettingsModel
        {
            AuthenticationMode = AuthenticationModeEnu.MixedModeCredentials,
            LdapProvider = "LDAP://dc.corp.local",
            DomainName = "corp.local",
            SecurityPrincipal = @"CORP\admin",
        };

        [Fact]
        public void DirectoryConnectionFormAcceptsAWellFormedEntry()
        {
            Assert.Empty(Errors(Valid()));
            var m = Valid(); m.SecurityPrincipal = "admin@corp.local";
            Assert.Empty(Errors(m));
        }

        [Fact]
        public void DirectoryConnectionFormRefusesEachMalformedField()
        {
            var m = Valid(); m.LdapProvider = "ldap://dc.corp.local";   // the prefix is case-sensitive
            Assert.Equal(new[] { "The LDAP Connection String must start with: LDAP://" }, Errors(m));

            m = Valid(); m.DomainName = null;
            Assert.Equal(new[] { "This field is required." }, Errors(m));

            m = Valid(); m.DomainName = "corp local";
            Assert.Equal(new[] { "Invalid domain name." }, Errors(m));

            m = Valid(); m.SecurityPrincipal = @"admin@corp\x";           // both forms at once
            Assert.Equal(new[] { "Invalid Security Principal Name." }, Errors(m));

            // A principal without its password counts as no credentials.
            m = Valid(); Assert.False(m.CredentialsSupplied);
            m.PrincipalPassword = "pw"; Assert.True(m.CredentialsSupplied);
        }

        [Fact]
        public void LdapProviderRuleRefusesWhatIsNoConnectionStringWithoutCallingTheDirectory()
        {
            var rule = new LdapProviderAttribute();
            Assert.False(rule.IsValid(null));
            Assert.False(rule.IsValid(""));
            Assert.False(rule.IsValid(42));
        }
    }
}
