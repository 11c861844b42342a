/*
 * Carries one suggested domain directory user, holding its identifier and each naming attribute as
 * a string.
 */
using System;
using System.Web;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class SuggestedDomainUsersDto
    {
        public string Guid { get; set; }

        public string label { get; set; }

        public string DisplayName { get; set; }

        public string DomainEmail { get; set; }

        public string NTAccountName { get; set; }

        public string SamAccountName { get; set; }

        public string UserPrincipalName { get; set; }
    }
}
