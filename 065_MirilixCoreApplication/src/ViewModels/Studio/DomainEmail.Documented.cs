namespace Mirilix.Core.Application.ViewModels.Studio
{
    using System;
    using Utilities.Collections;

    /// <summary>
    ///     Contains information about an email and the domain it belongs to.
    /// </summary>
    public sealed class DomainEmail : IEquatable<DomainEmail>, IKeyed
    {
        /// <summary>
        ///     Initializes an instance of <see cref="DomainEmail" />
        /// </summary>
        /// <param name="pEmail">Email being used.</param>
        public DomainEmail(String pEmail)
        {
            Email = pEmail;
            Domain = pEmail.Substring(Email.LastIndexOf("@", StringComparison.InvariantCulture) + 1).ToLower();
        }

        /// <summary>
        ///     Gets the domain associated with the email (normalized lower case).
        /// </summary>
        public String Domain { get; }

        /// <summary>
        ///     Gets the email being used.
        /// </summary>
        public String Email { get; }

        #region Overrides of Object

        /// <summary>
        ///     Gets the key which uniquely identifies this object.
        /// </summary>
        public String Key => Email;

        /// <summary>
        ///     Checks if one <see cref="DomainEmail" /> matches another using the email.
        /// </summary>
        /// <param name="otherEmail">The other email to match against.</param>
        public Boolean MatchesEmail(String otherEmail)
        {
            // A null otherEmail never matches.
            return String.Compare(Email, otherEmail, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        ///     Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>
        ///     true if the specified object  is equal to the current object (case insensitive); otherwise, false.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // Any object that is not a DomainEmail becomes null here and compares unequal.
            return Equals(obj as DomainEmail);
        }

        /// <summary>
        ///     Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        ///     true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public Boolean Equals(DomainEmail other)
        {
            // A null other yields false, because Email is never null after construction.
            return String.Equals(Email, other?.Email, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     Gets a hash code of the object.
        /// </summary>
        /// <returns>
        ///     A hash code for the current object.
        /// </returns>
        public override Int32 GetHashCode()
        {
            // Hashes the lower-cased address so that addresses differing only in case land in the
            // same bucket, as Equals treats them as equal.
            return Email.ToLowerInvariant().GetHashCode();
        }

        /// <summary>
        ///     Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     A string that represents the current object.
        /// </returns>
        public override String ToString()
        {
            return Email;
        }

        #endregion
    }
}
