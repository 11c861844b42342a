/*
 * Defines the user record as scalar columns plus navigation properties to related rows such as
 * sessions, roles, permissions, documents, alerts and devices. The constructor gives every
 * collection-valued navigation an empty HashSet, so code can add to or enumerate them on a new
 * User without null checks. The one single-valued navigation, ActiveDirectoryUser, stays null
 * until something assigns it. The class is partial, so other declarations of it may add members.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    using System.Collections.Generic;
    
    public partial class User
    {

        /// <summary>
        /// Runs before an object initializer sets any property, so the 28 empty sets created here
        /// are what a new User starts with; every setter is public, so later code can still replace
        /// a set or assign null to it.
        /// </summary>
        public User()
        {
            this.Sessions = new HashSet<Session>();
            this.UserRoles = new HashSet<UserRole>();
            this.Groups = new HashSet<Group>();
            this.ProjectItemLocks = new HashSet<ProjectItemLock>();
            this.ProjectItemHistories = new HashSet<ProjectItemHistory>();
            this.ProjectUserPermission = new HashSet<ProjectUserPermission>();
            this.Projects = new HashSet<Project>();
            this.Markups = new HashSet<Markup>();
            this.JoinedProjects = new HashSet<ProjectMember>();
            this.Documents = new HashSet<Document>();
            // Documents and DeletedDocuments are two distinct sets of the same element type, so
            // one Document instance can be in either or both; the same holds for Markups and
            // DeletedMarkups and for ReceivedAlerts and SentAlerts.
            this.DeletedDocuments = new HashSet<Document>();
            this.DeletedMarkups = new HashSet<Markup>();
            this.UserNotificationRule = new HashSet<UserNotificationRule>();
            this.UserNotificationSubscription = new HashSet<UserNotificationSubscription>();
            this.ProjectItems = new HashSet<ProjectItem>();
            this.ReceivedAlerts = new HashSet<Alert>();
            this.SentAlerts = new HashSet<Alert>();
            this.Attendees = new HashSet<Attendee>();
            this.ProjectItemDeleted = new HashSet<ProjectItemDeleted>();
            this.ProjectItemHistoryDeleted = new HashSet<ProjectItemHistoryDeleted>();
            this.ProjectItemHistoryS3Deleted = new HashSet<ProjectItemHistoryS3Deleted>();
            this.CachedProjectPermissions = new HashSet<CachedProjectPermission>();
            this.CachedSessionPermissions = new HashSet<CachedSessionPermission>();
            this.Devices = new HashSet<Device>();
            this.SharedItems = new HashSet<SharedItem>();
            this.T_QdioJob = new HashSet<QdioJob>();
            this.ProjectUserFolderPermission = new HashSet<ProjectUserFolderPermission>();
            this.CachedProjectFolderPermission = new HashSet<CachedProjectFolderPermission>();
        }
    
        /// <summary>
        /// Reads as 0 until assigned, as do the other non-nullable int columns.
        /// </summary>
        public int UserID { get; set; }
        public string Email { get; set; }
        public string DefaultName { get; set; }
        /// <summary>
        /// ShowEmail and EmailValidated are ints, not bools like CreateProject below, so they can
        /// hold values other than 0 and 1.
        /// </summary>
        public int ShowEmail { get; set; }
        public UserStatus UserStatus { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset Created reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public System.DateTime Created { get; set; }
        public int EmailValidated { get; set; }
        public string EmailValidationKey { get; set; }
        public string Token { get; set; }
        public string Language { get; set; }
        public string PasswordHash { get; set; }
        /// <summary>
        /// LoginAttempts and LastLoginAttemptTime are nullable, so a new User holds null for them,
        /// not 0 or DateTime.MinValue.
        /// </summary>
        public Nullable<int> LoginAttempts { get; set; }
        public Nullable<System.DateTime> LastLoginAttemptTime { get; set; }
        public bool CreateProject { get; set; }
        public bool CreateSession { get; set; }
        public bool ServerAccess { get; set; }
        public string MostRecentUserAgent { get; set; }
    
        /// <summary>
        /// Every navigation is virtual, so a derived type can override its getter and setter.
        /// </summary>
        public virtual ICollection<Session> Sessions { get; set; }
        public virtual ICollection<UserRole> UserRoles { get; set; }
        public virtual ICollection<Group> Groups { get; set; }
        public virtual ICollection<ProjectItemLock> ProjectItemLocks { get; set; }
        public virtual ICollection<ProjectItemHistory> ProjectItemHistories { get; set; }
        public virtual ICollection<ProjectUserPermission> ProjectUserPermission { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        public virtual ICollection<Markup> Markups { get; set; }
        public virtual ICollection<ProjectMember> JoinedProjects { get; set; }
        public virtual ICollection<Document> Documents { get; set; }
        public virtual ICollection<Document> DeletedDocuments { get; set; }
        public virtual ICollection<Markup> DeletedMarkups { get; set; }
        public virtual ICollection<UserNotificationRule> UserNotificationRule { get; set; }
        public virtual ICollection<UserNotificationSubscription> UserNotificationSubscription { get; set; }
        public virtual ICollection<ProjectItem> ProjectItems { get; set; }
        public virtual ICollection<Alert> ReceivedAlerts { get; set; }
        public virtual ICollection<Alert> SentAlerts { get; set; }
        public virtual ICollection<Attendee> Attendees { get; set; }
        public virtual ICollection<ProjectItemDeleted> ProjectItemDeleted { get; set; }
        public virtual ICollection<ProjectItemHistoryDeleted> ProjectItemHistoryDeleted { get; set; }
        public virtual ICollection<ProjectItemHistoryS3Deleted> ProjectItemHistoryS3Deleted { get; set; }
        /// <summary>
        /// The only single-valued navigation, and the only one the constructor leaves null.
        /// </summary>
        public virtual ActiveDirectoryUser ActiveDirectoryUser { get; set; }
        public virtual ICollection<CachedProjectPermission> CachedProjectPermissions { get; set; }
        public virtual ICollection<CachedSessionPermission> CachedSessionPermissions { get; set; }
        public virtual ICollection<Device> Devices { get; set; }
        public virtual ICollection<SharedItem> SharedItems { get; set; }
        public virtual ICollection<QdioJob> T_QdioJob { get; set; }
        public virtual ICollection<ProjectUserFolderPermission> ProjectUserFolderPermission { get; set; }
        public virtual ICollection<CachedProjectFolderPermission> CachedProjectFolderPermission { get; set; }
    }
}
