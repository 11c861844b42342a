/*
 * Describes a session node with its owner, activity times and status. The optional expiration date
 * and version are serialized only when set.
 */
namespace Mirilix.Studio.Data.ResponseObjects
{
    public class SessionNode
    {
        public string Name { get; set; }
        public string PublicID { get; set; }
        public int Owner { get; set; }
        /// <summary>
        /// These times are long values, not DateTime values as in Session.
        /// </summary>
        public long LastConnected { get; set; }
        public long LastActivity { get; set; }
        public long? ExpirationDate { get; set; }
        public string AttendeeName { get; set; }
        public int Status { get; set; }
        public string StatusMessage { get; set; }
        public int? Version { get; set; }

        public bool ShouldSerializeExpirationDate()
        {
            return ExpirationDate != null ? true : false;
        }

        /// <summary>
        /// Returning false leaves out the Version element when Version is null, so readers must
        /// treat a missing version as unknown.
        /// </summary>
        public bool ShouldSerializeVersion()
        {
            return Version != null ? true : false;
        }
    }
}
