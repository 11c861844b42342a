/*
 * Describes a session with a name, status, type, timing, expiry and reminder fields, an owner, an
 * optional project, and collections of its documents, chats, restricted users, permissions,
 * credentials, attendees, alerts and markup resources. The constructor fills every collection with
 * an empty HashSet, so code can add to a new session's collections without creating them first.
 * All values are plain auto-properties, so nothing in the class keeps related fields consistent
 * with one another; whoever changes one must update the others.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    using System.Collections.Generic;
    
    public class Session
    {
        public Session()
        {
            this.Documents = new HashSet<Document>();
            this.HistoryChats = new HashSet<HistoryChat>();
            this.SessionRestrictedUsers = new HashSet<SessionRestrictedUser>();
            this.GroupSessionPermissions = new HashSet<GroupSessionPermission>();
            this.SessionPermissions = new HashSet<SessionPermission>();
            this.AwsSessionCredentials = new HashSet<AwsSessionCredential>();
            this.Attendees = new HashSet<Attendee>();
            this.Alerts = new HashSet<Alert>();
            this.MarkupResources = new HashSet<MarkupResource>();
            this.CachedSessionPermissions = new HashSet<CachedSessionPermission>();
        }
    
        public int SessionID { get; set; }
        public string PublicID { get; set; }
        public string Name { get; set; }
        public int Permission { get; set; }
        public System.DateTime Created { get; set; }
        /// <summary>
        /// Status uses the SessionStatus enum, while Permission and Type are plain ints whose
        /// meanings are not defined here.
        /// </summary>
        public SessionStatus Status { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Created and LastConnected are non-nullable, so a new instance holds default(DateTime)
        /// until a caller sets them.
        /// </summary>
        public System.DateTime LastConnected { get; set; }
        public int NotificationArchive { get; set; }
        public int NotificationDelete { get; set; }
        /// <summary>
        /// Nullable, so a session need not belong to a project; the Project navigation goes with
        /// this value.
        /// </summary>
        public Nullable<int> ProjectID { get; set; }
        /// <summary>
        /// The constructor assigns no value here, so callers must set it themselves.
        /// </summary>
        public System.Guid Guid { get; set; }
        public int UserID { get; set; }
        public int Version { get; set; }
        public string ContentHost { get; set; }
        /// <summary>
        /// Nullable, so a session can exist with no deletion time.
        /// </summary>
        public Nullable<System.DateTime> Deleted { get; set; }
        public bool HasIpadUsers { get; set; }
        /// <summary>
        /// ExpirationDate, ExpirationReminderCount, Expired and the three reminder flags are stored
        /// separately, so changing the expiry date does not reset the reminder state or the Expired
        /// flag.
        /// </summary>
        public Nullable<System.DateTime> ExpirationDate { get; set; }
        public int ExpirationReminderCount { get; set; }
        public bool Expired { get; set; }
        public bool FirstReminder { get; set; }
        public bool SecondReminder { get; set; }
        public bool LastReminder { get; set; }
        public Nullable<System.DateTime> SessionEndDate { get; set; }
    
        public virtual User Owner { get; set; }
        public virtual ICollection<Document> Documents { get; set; }
        public virtual ICollection<HistoryChat> HistoryChats { get; set; }
        public virtual ICollection<SessionRestrictedUser> SessionRestrictedUsers { get; set; }
        public virtual ICollection<GroupSessionPermission> GroupSessionPermissions { get; set; }
        public virtual ICollection<SessionPermission> SessionPermissions { get; set; }
        public virtual Project Project { get; set; }
        public virtual ICollection<AwsSessionCredential> AwsSessionCredentials { get; set; }
        public virtual ICollection<Attendee> Attendees { get; set; }
        public virtual ICollection<Alert> Alerts { get; set; }
        public virtual ICollection<MarkupResource> MarkupResources { get; set; }
        public virtual ICollection<CachedSessionPermission> CachedSessionPermissions { get; set; }
    }
}
