/*
 * Wraps an email address together with its lowercased domain, compares addresses ignoring case and
 * exposes the address as the Key.
 */
using System;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public sealed class DomainEmail : IEquatable<DomainEmail>, IKeyed
    {
        public DomainEmail(string pEmail)
        {
            Email = pEmail;
            Domain = pEmail.Substring(Email.LastIndexOf("@", StringComparison.InvariantCulture) + 1).ToLower();
        }

        public string Domain { get; }

        public string Email { get; }

        public string Key => Email;

        public bool MatchesEmail(string otherEmail)
        {
            return string.Compare(Email, otherEmail, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DomainEmail);
        }

        public bool Equals(DomainEmail other)
        {
            return string.Equals(Email, other?.Email, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Hashes the lower-invariant address, so addresses that are equal ignoring case hash
            // alike.
            return Email.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return Email;
        }
    }
}
