namespace Mirilix.Studio.Data
{
    using Demeanor;

    /// <summary>
    /// Status of a SessionAttendee
    /// </summary>
    public enum AttendeeStatus 
    {
        Out = 0,
        In = 1,
        /// <summary>
        /// Deleted is 4 here and in ChatHistoryItemStatus, MarkupStatus and SessionStatus. Keep the
        /// value the same across all of them.
        /// </summary>
        Deleted = 4,
        /// <summary>
        /// The attendee's access to the session is restricted; alerts do not reach it.
        /// </summary>
        Restricted = 5,
        /// <summary>
        /// The attendee was added to the session by its owner and has not joined yet.
        /// </summary>
        Invited = 6
    }

    /// <summary>
    /// Status of ChatHistoryItem
    /// </summary>
    public enum ChatHistoryItemStatus
    {
        Active = 0,
        Deleted = 4
    }

    /// <summary>
    /// Priority of Email
    /// </summary>
    public enum EmailPriority 
    {
        Low = 0,
        Normal = 1,
        High = 2
    }

    /// <summary>
    /// Status of Email
    /// </summary>
    public enum EmailStatus 
    {
        Pending = 0,
        /// <summary>
        /// The values are spaced out with gaps. Only these four are named, so any other stored
        /// number will not match a named member.
        /// </summary>
        Sending = 100,
        Sent = 200,
        Error = 999
    }

    /// <summary>
    /// Status of Markup
    /// </summary>
    public enum MarkupStatus
    {
        Active = 0,
        Deleted = 4,
        /// <summary>
        /// The row is kept with its content cleared; it cannot be restored.
        /// </summary>
        HardDeleted = 5
    }

    /// <summary>
    /// Status of Session
    /// </summary>
    public enum SessionStatus 
    {
        Active = 0,
        Suspended = 1,
        Archived = 2,
        /// <summary>
        /// The numeric values are part of the contract, so add new states at the end instead of
        /// renumbering.
        /// </summary>
        Finalizing = 3,
        Deleted = 4,
        Purged = 5,
        /// <summary>
        /// A rollback waits for the last user to come in; FinalizeRollback then reopens the session.
        /// </summary>
        PendingRollback = 6,
        /// <summary>
        /// Archiving the session failed; the session can still be renewed.
        /// </summary>
        ArchiveFailed = 7,
        ExportedToPdf = 8,
        Expired = 9,
        Hibernating = 10
    }

    /// <summary>
    /// Status of User
    /// </summary>
    public enum UserStatus 
    {
        Active = 0,
        Suspended = 1,
        Closed = 2,
        /// <summary>
        /// The user may only reach what it is explicitly given; it receives no notifications.
        /// </summary>
        Restricted = 3,
        /// <summary>
        /// The user has not followed its e-mail validation link yet.
        /// </summary>
        Unvalidated = 4,
        Archived = 5
    }
}
