/*
 * Describes one discoverable endpoint as six string properties and gives it value equality. Two
 * instances are equal when their runtime types match and all six strings are equal ordinally. The
 * hash mixes the same six fields, so equal objects hash alike.
 */
using System;


namespace Mirilix.Studio.Discovery.Models
{
    public class Api
    {
        #region Properties

        public string Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string RootUrl { get; set; }
        public string FullUrl { get; set; }
        public string Protocol { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Assumes other is non-null; the public Equals rules out null before calling it.
        /// </summary>
        protected bool Equals(Api other)
        {
            return string.Equals(Id, other.Id) && string.Equals(Name, other.Name) && string.Equals(Version, other.Version) && string.Equals(RootUrl, other.RootUrl) && string.Equals(FullUrl, other.FullUrl) && string.Equals(Protocol, other.Protocol);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type comparison, so a subclass instance never equals a plain Api, even with
            // identical fields.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((Api) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing in a checked
            // build; null fields contribute 0.
            unchecked
            {
                // The properties are mutable, so changing one after the object is stored in a
                // hashed collection changes its hash.
                int hashCode = (Id != null ? Id.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Version != null ? Version.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (RootUrl != null ? RootUrl.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (FullUrl != null ? FullUrl.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Protocol != null ? Protocol.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion
    }
}
