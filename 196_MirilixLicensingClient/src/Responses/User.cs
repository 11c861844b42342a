/*
 * Profile returned by WebApiProvider.GetUserAsync. Its features are grouped per organization
 * through UserFeatures, and each group holds Feature entries with a status and string claims.
 * Version is nullable, so a missing value stays null rather than zero.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Licensing.Client.Responses
{
    public class User
    {
        public string NameIdentifier { get; set; }
        public string Email { get; set; }
        public string Issuer { get; set; }
        public bool IsEmailVerified { get; set; }
        public Status Status { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string Owner { get; set; }
        public int? Version { get; set; }
        public IEnumerable<OrganizationFeature> UserFeatures { get; set; }
    }
}
