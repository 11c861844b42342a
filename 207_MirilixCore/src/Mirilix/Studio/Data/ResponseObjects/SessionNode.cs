using System;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Represents a session participant.
    /// </summary>
    public class SessionNode
    {
        #region Public Properties

        /// <summary>
        /// The name of the session participant.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The public ID of the session participant.
        /// </summary>
        public string PublicID { get; set; }

        /// <summary>
        /// The ownership of the session.
        /// If owner == 1 then this session participant is the owner of the session.
        /// </summary>
        public int Owner { get; set; }

        /// <summary>
        /// The last connection date/time.
        /// </summary>
        public long LastConnected { get; set; }

        /// <summary>
        /// The last activity date/time.
        /// </summary>
        public long LastActivity { get; set; }

        /// <summary>
        /// The date-time for when the session number expires.
        /// Set to null if the session number has not been
        /// used yet.
        /// </summary>
        public long? ExpirationDate { get; set; }

        /// <summary>
        /// The name of the session participant.
        /// </summary>
        public string AttendeeName { get; set; }

        /// <summary>
        /// The status of the session.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// The message of the status.
        /// </summary>
        public string StatusMessage { get; set; }

        /// <summary>
        /// The version of the session.
        /// </summary>
        public int? Version { get; set; }

        /// <summary>
        /// The server side session end date.
        /// </summary>
        public long? SessionEndDate { get; set; }

        /// <summary>
        /// Serializer support for SessionEndDate. This property will be serialized when SessionEndDate is instantiated.
        /// </summary>
        public bool ShouldSerializeSessionEndDate()
        {
            // SessionEndDate is written only when set. The dates here are longs rather than
            // DateTime, so their unit and epoch come from the service.
            return this.SessionEndDate.HasValue;
        }

        /// <summary>
        /// Serializer support for ExpirationDate. This property will be serialized when ExpirationDate is instantiated.
        /// </summary>
        public bool ShouldSerializeExpirationDate()
        {
            // ExpirationDate stays null until the session number is first used, and this keeps it
            // out of the XML until then.
            return this.ExpirationDate.HasValue;
        }

        /// <summary>
        /// Serializer support for Version. This property will be serialized when Version is instantiated.
        /// </summary>
        public bool ShouldSerializeVersion()
        {
            // Version is omitted when null. Owner, Status, LastConnected and LastActivity have no
            // such method and are always written, defaulting to 0 when absent on read.
            return this.Version.HasValue;
        }
        #endregion
    }
}
