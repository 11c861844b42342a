using System;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Session information
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Session name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Session ID
        /// </summary>
        public String PublicID { get; set; }

        /// <summary>
        /// Session owner's email
        /// </summary>
        public String OwnerEmail { get; set; }

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// Last connection timestamp
        /// </summary>
        public DateTime LastConnected { get; set; }

        /// <summary>
        /// Session status
        /// </summary>
        public int Status { get; set; }
    }

    /// <summary>
    /// Session node information
    /// </summary>
    public class SessionNode
    {
        /// <summary>
        /// Session name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Session ID
        /// </summary>
        public String PublicID { get; set; }

        /// <summary>
        /// Session owner
        /// </summary>
        public int Owner { get; set; }

        /// <summary>
        /// Last connection timestamp
        /// </summary>
        public long LastConnected { get; set; }

        /// <summary>
        /// Last activity timestamp
        /// </summary>
        public long LastActivity { get; set; }

        /// <summary>
        /// Expiration timestamp
        /// </summary>
        public long? ExpirationDate { get; set; }

        /// <summary>
        /// Attendee name
        /// </summary>
        public String AttendeeName { get; set; }

        /// <summary>
        /// Session status
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Status message
        /// </summary>
        public String StatusMessage { get; set; }

        /// <summary>
        /// Session version
        /// </summary>
        public int? Version { get; set; }

        /// <summary>
        /// Session end timestamp
        /// </summary>
        public long? SessionEndDate { get; set; }

        /// <summary>
        ///     Determines whether this instance can serialize SessionEndDate.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize SessionEndDate; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeSessionEndDate()
        {
            // XmlSerializer picks this method up by its name; SessionEndDate is written only when
            // it has a value.
            return this.SessionEndDate.HasValue;
        }

        /// <summary>
        ///     Determines whether this instance can serialize ExpirationDate.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize ExpirationDate; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeExpirationDate()
        {
            // ExpirationDate is written only when it has a value, so an unset expiry produces no
            // element at all.
            return this.ExpirationDate.HasValue;
        }

        /// <summary>
        ///     Determines whether this instance can serialize Version.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize Version; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeVersion()
        {
            // Version is written only when it has a value; renaming the property without renaming
            // this method silently stops the check.
            return this.Version.HasValue;
        }
    }

    /// <summary>
    /// Session document information
    /// </summary>
    public class SessionDocument
    {
        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID { get; set; }

        /// <summary>
        /// Document name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Document location
        /// </summary>
        public String Location { get; set; }

        /// <summary>
        /// Document size in bytes
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Document CRC
        /// </summary>
        public String CRC { get; set; }

        /// <summary>
        /// Creation timestamp
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// Upload timestamp
        /// </summary>
        public DateTime Uploaded { get; set; }

        /// <summary>
        /// Document source
        /// </summary>
        public String Source { get; set; }

        /// <summary>
        /// Document status
        /// </summary>
        public DocumentStatus Status { get; set; }

        /// <summary>
        /// Document Guid
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Public ID of the project the document belongs to
        /// </summary>
        public String PublicProjectID { get; set; }

        /// <summary>
        /// Project item ID
        /// </summary>
        public int ProjectItemID { get; set; }
    }

    /// <summary>
    /// Session attendee information
    /// </summary>
    public class SessionAttendee
    {
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// Default name
        /// </summary>
        public String DefaultName { get; set; }

        /// <summary>
        /// Name used in the session
        /// </summary>
        public String SessionName { get; set; }

        /// <summary>
        /// Attendee status
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Attendee email
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// Host flag
        /// </summary>
        public int Host { get; set; }

        /// <summary>
        /// Restricted status
        /// </summary>
        public int RestrictedStatus { get; set; }

        /// <summary>
        /// Self flag
        /// </summary>
        public int Self { get; set; }

        /// <summary>
        /// Status message
        /// </summary>
        public String StatusMessage { get; set; }
    }

    /// <summary>
    /// Restricted user information
    /// </summary>
    public class RestrictedUser
    {
        /// <summary>
        /// User email
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// User status
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// User name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Status message
        /// </summary>
        public String StatusMessage { get; set; }
    }
}
