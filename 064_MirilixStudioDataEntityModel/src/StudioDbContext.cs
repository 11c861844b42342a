/*
 * Completes StudioDbContext with a parameterless constructor, a guard against Code First model
 * building, a DbSet for each mapped entity, and wrappers that call function imports through the
 * underlying ObjectContext. Each wrapper turns every argument into an ObjectParameter, giving a
 * null argument a typed parameter with no value. It then passes them to ExecuteFunction under a
 * function name from Demeanor.StringEncryptor.ᐁ. Wrappers that yield rows return an ObjectResult
 * that can be read only once, and the int-returning ones give the affected-row count. The
 * MergeOption overloads differ only in how the ProjectItem entities they read are tracked.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;

    public partial class StudioDbContext : DbContext
    {
        /// <summary>
        /// Connects with the name or connection string from Demeanor.StringEncryptor.ᐁ; unlike the
        /// string-taking constructor, it leaves CommandTimeout unset, so commands use the
        /// provider's default timeout.
        /// </summary>
        public StudioDbContext()
            : base(Demeanor.StringEncryptor.ᐁ("ᓗᓊᓖᓎᒦᒼᓝᓞᓍᓒᓘᒭᓋᒬᓘᓗᓝᓎᓡᓝ"))
        {
        }

        /// <summary>
        /// The model must come from mapping metadata named in the connection string; if EF tries to
        /// build a Code First model instead, this throws UnintentionalCodeFirstException rather
        /// than creating a model by convention.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// Each set is virtual so a derived class or mocking library can override it, and DbContext
        /// assigns these public-setter properties when the context is constructed.
        /// </summary>
        public virtual DbSet<Configuration> Configurations { get; set; }
        public virtual DbSet<Document> Documents { get; set; }
        public virtual DbSet<Email> Emails { get; set; }
        public virtual DbSet<EmailTemplate> EmailTemplates { get; set; }
        public virtual DbSet<Enumeration> Enumerations { get; set; }
        public virtual DbSet<ErrorCode> ErrorCodes { get; set; }
        public virtual DbSet<Group> Groups { get; set; }
        public virtual DbSet<GroupSessionPermission> GroupSessionPermissions { get; set; }
        public virtual DbSet<HistoryChat> HistoryChats { get; set; }
        public virtual DbSet<Role> Roles { get; set; }
        public virtual DbSet<Sequence> Sequences { get; set; }
        public virtual DbSet<Session> Sessions { get; set; }
        public virtual DbSet<SessionPermission> SessionPermissions { get; set; }
        public virtual DbSet<SessionRestrictedUser> SessionRestrictedUsers { get; set; }
        public virtual DbSet<User> Users { get; set; }
        public virtual DbSet<UserRole> UserRoles { get; set; }
        public virtual DbSet<UserSessionPermission> UserSessionPermissions { get; set; }
        public virtual DbSet<WebSession> WebSessions { get; set; }
        public virtual DbSet<Project> Projects { get; set; }
        public virtual DbSet<ProjectItemLock> ProjectItemLocks { get; set; }
        public virtual DbSet<ProjectItem> ProjectItems { get; set; }
        public virtual DbSet<ProjectItemHistory> ProjectItemHistories { get; set; }
        public virtual DbSet<ProjectItemS3Content> ProjectItemS3Contents { get; set; }
        public virtual DbSet<DocumentS3Content> DocumentS3Content { get; set; }
        public virtual DbSet<ProjectGroupPermission> ProjectGroupPermissions { get; set; }
        public virtual DbSet<ProjectPermission> ProjectPermissions { get; set; }
        public virtual DbSet<ProjectUserPermission> ProjectUserPermissions { get; set; }
        public virtual DbSet<ProjectRestrictedUser> ProjectRestrictedUsers { get; set; }
        public virtual DbSet<AwsProjectCredential> AwsProjectCredentials { get; set; }
        public virtual DbSet<PendingDeleteS3ProjectFile> PendingDeleteS3ProjectFile { get; set; }
        public virtual DbSet<AwsSessionCredential> AwsSessionCredentials { get; set; }
        public virtual DbSet<Annotation3DView> Annotation3DView { get; set; }
        public virtual DbSet<MarkupResource> MarkupResources { get; set; }
        public virtual DbSet<Markup> Markups { get; set; }
        public virtual DbSet<ProjectItemS3Version> ProjectItemS3Versions { get; set; }
        public virtual DbSet<ProjectMember> ProjectMembers { get; set; }
        public virtual DbSet<DatabaseMigration> DatabaseMigrations { get; set; }
        public virtual DbSet<AttendeeStatusUpdate> AttendeeStatusUpdate { get; set; }
        public virtual DbSet<UserNotificationRule> UserNotificationRules { get; set; }
        public virtual DbSet<UserNotificationSubscription> UserNotificationSubscriptions { get; set; }
        public virtual DbSet<MarkupReply> MarkupReplies { get; set; }
        public virtual DbSet<Alert> Alerts { get; set; }
        public virtual DbSet<AlertSubject> AlertSubjects { get; set; }
        public virtual DbSet<Attendee> Attendees { get; set; }
        public virtual DbSet<ProjectItemDeleted> ProjectItemDeleteds { get; set; }
        public virtual DbSet<ProjectItemHistoryDeleted> ProjectItemHistoryDeleteds { get; set; }
        public virtual DbSet<ProjectItemContent> ProjectItemContents { get; set; }
        public virtual DbSet<DefaultUserPermissions> DefaultUserPermissions { get; set; }
        public virtual DbSet<ProjectItemHistoryS3Deleted> ProjectItemHistoryS3Deleteds { get; set; }
        public virtual DbSet<ActiveDirectoryUser> ActiveDirectoryUsers { get; set; }
        public virtual DbSet<AutoMapSummary> AutoMapSummaries { get; set; }
        public virtual DbSet<DomainConfiguration> DomainConfigurations { get; set; }
        public virtual DbSet<DomainGroup> DomainGroups { get; set; }
        public virtual DbSet<CachedProjectPermission> CachedProjectPermissions { get; set; }
        public virtual DbSet<CachedSessionPermission> CachedSessionPermissions { get; set; }
        public virtual DbSet<Device> Devices { get; set; }
        public virtual DbSet<SharedItem> SharedItems { get; set; }
        public virtual DbSet<QdioJob> QdioJobs { get; set; }
        public virtual DbSet<ProjectFolderPermission> ProjectFolderPermissions { get; set; }
        public virtual DbSet<ProjectGroupFolderPermission> ProjectGroupFolderPermissions { get; set; }
        public virtual DbSet<ProjectUserFolderPermission> ProjectUserFolderPermissions { get; set; }
        public virtual DbSet<CachedProjectFolderPermission> CachedProjectFolderPermissions { get; set; }
        public virtual DbSet<ProjectDownloadRecord> ProjectDownloadRecords { get; set; }


        /// <summary>
        /// Runs the user/session permission function import and returns its rows as
        /// uspGetUserSessionPermissions_Result objects. For example, userID 5 with sessionID null
        /// sends 5 and a NULL int.
        /// </summary>
        public virtual ObjectResult<uspGetUserSessionPermissions_Result> uspGetUserSessionPermissions(Nullable<int> userID, Nullable<int> sessionID)
        {
            // A null argument still needs a parameter; the typeof(int) form declares the type with
            // a null value, so the procedure receives NULL instead of the argument being left out.
            var userIDParameter = userID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), userID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), typeof(int));
    
            var sessionIDParameter = sessionID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ"), sessionID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ"), typeof(int));
    
            // ExecuteFunction runs the procedure at once, and the ObjectResult streams the rows
            // and throws if enumerated a second time, so callers that need them twice must copy
            // them first, for example with ToList.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<uspGetUserSessionPermissions_Result>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒾᓜᓎᓛᒼᓎᓜᓜᓒᓘᓗᒹᓎᓛᓖᓒᓜᓜᓒᓘᓗᓜ"), userIDParameter, sessionIDParameter);
        }
    
        /// <summary>
        /// Runs the create function import and returns the ProjectItem rows it yields as entities;
        /// without a MergeOption EF uses AppendOnly, so a row whose key is already tracked comes
        /// back as the existing instance without fresh values.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspCreateProjectItem(Nullable<int> projectID, Nullable<int> parentItemID, string name, Nullable<bool> isFolder, Nullable<int> status, Nullable<int> uploaderID)
        {
            // Example: projectID 12 with parentItemID null sends 12 and a NULL int for the parent.
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var parentItemIDParameter = parentItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), parentItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            // Strings are tested against null rather than HasValue, so an empty name is sent as an
            // empty string, not as NULL.
            var nameParameter = name != null ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒷᓊᓖᓎ"), name) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒷᓊᓖᓎ"), typeof(string));
    
            var isFolderParameter = isFolder.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒲᓜᒯᓘᓕᓍᓎᓛ"), isFolder) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒲᓜᒯᓘᓕᓍᓎᓛ"), typeof(bool));
    
            var statusParameter = status.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ"), status) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ"), typeof(int));
    
            var uploaderIDParameter = uploaderID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓙᓕᓘᓊᓍᓎᓛᒲᒭ"), uploaderID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓙᓕᓘᓊᓍᓎᓛᒲᒭ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒬᓛᓎᓊᓝᓎᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖ"), projectIDParameter, parentItemIDParameter, nameParameter, isFolderParameter, statusParameter, uploaderIDParameter);
        }
    
        /// <summary>
        /// Same call as the overload above, but the caller picks the MergeOption: NoTracking
        /// returns detached ProjectItem objects whose later changes SaveChanges ignores, and
        /// OverwriteChanges refreshes already tracked entities with the values just read.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspCreateProjectItem(Nullable<int> projectID, Nullable<int> parentItemID, string name, Nullable<bool> isFolder, Nullable<int> status, Nullable<int> uploaderID, MergeOption mergeOption)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var parentItemIDParameter = parentItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), parentItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var nameParameter = name != null ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒷᓊᓖᓎ"), name) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒷᓊᓖᓎ"), typeof(string));
    
            var isFolderParameter = isFolder.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒲᓜᒯᓘᓕᓍᓎᓛ"), isFolder) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒲᓜᒯᓘᓕᓍᓎᓛ"), typeof(bool));
    
            var statusParameter = status.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ"), status) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ"), typeof(int));
    
            var uploaderIDParameter = uploaderID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓙᓕᓘᓊᓍᓎᓛᒲᒭ"), uploaderID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓙᓕᓘᓊᓍᓎᓛᒲᒭ"), typeof(int));
    
            // mergeOption comes before the parameters because ExecuteFunction takes them as a
            // trailing params array.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒬᓛᓎᓊᓝᓎᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖ"), mergeOption, projectIDParameter, parentItemIDParameter, nameParameter, isFolderParameter, statusParameter, uploaderIDParameter);
        }
    
        /// <summary>
        /// Unlike the other arguments, path arrives as a ready-made ObjectParameter and is passed
        /// through unchanged, so the caller chooses its name, type and value and reads its Value
        /// after the call; the int returned is the affected-row count, not the path.
        /// </summary>
        public virtual int uspGetProjectItemPath(Nullable<int> projectItemID, ObjectParameter path)
        {
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            // The non-generic ExecuteFunction materializes no rows and returns only the count the
            // provider reports.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒹᓊᓝᓑ"), projectItemIDParameter, path);
        }
    
        /// <summary>
        /// Runs the subtree-delete function import with all six arguments and returns the
        /// affected-row count, which can be -1 when the procedure reports no count.
        /// </summary>
        public virtual int uspDeleteProjectSubtree(Nullable<int> projectID, Nullable<int> projectItemID, Nullable<System.DateTime> deletedTS, Nullable<int> userID, Nullable<bool> deleteWholeProject, Nullable<int> environment)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            // The null branch declares System.DateTime, the same type as the value branch, so
            // deletedTS has one parameter type either way.
            var deletedTSParameter = deletedTS.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒭᓎᓕᓎᓝᓎᓍᒽᒼ"), deletedTS) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒭᓎᓕᓎᓝᓎᓍᒽᒼ"), typeof(System.DateTime));
    
            var userIDParameter = userID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), userID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), typeof(int));
    
            // A null deleteWholeProject goes as a NULL bool parameter, not as false, so how NULL
            // is treated is up to the procedure.
            var deleteWholeProjectParameter = deleteWholeProject.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒭᓎᓕᓎᓝᓎᓀᓑᓘᓕᓎᒹᓛᓘᓓᓎᓌᓝ"), deleteWholeProject) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒭᓎᓕᓎᓝᓎᓀᓑᓘᓕᓎᒹᓛᓘᓓᓎᓌᓝ"), typeof(bool));
    
            var environmentParameter = environment.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓟᓒᓛᓘᓗᓖᓎᓗᓝ"), environment) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓟᓒᓛᓘᓗᓖᓎᓗᓝ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒭᓎᓕᓎᓝᓎᒹᓛᓘᓓᓎᓌᓝᒼᓞᓋᓝᓛᓎᓎ"), projectIDParameter, projectItemIDParameter, deletedTSParameter, userIDParameter, deleteWholeProjectParameter, environmentParameter);
        }
    
        /// <summary>
        /// Runs the undelete function import and returns the ProjectItem rows it yields, tracked
        /// with the default AppendOnly option.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspUnDeleteProjectSubtree(Nullable<int> projectID, Nullable<int> projectItemDeletedID, Nullable<int> parentItemID, Nullable<int> environment)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemDeletedIDParameter = projectItemDeletedID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒭᓎᓕᓎᓝᓎᓍᒲᒭ"), projectItemDeletedID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒭᓎᓕᓎᓝᓎᓍᒲᒭ"), typeof(int));
    
            var parentItemIDParameter = parentItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), parentItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var environmentParameter = environment.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓟᓒᓛᓘᓗᓖᓎᓗᓝ"), environment) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓟᓒᓛᓘᓗᓖᓎᓗᓝ"), typeof(int));
    
            // With AppendOnly, restored items this context already tracks come back as their
            // existing instances without being refreshed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒾᓗᒭᓎᓕᓎᓝᓎᒹᓛᓘᓓᓎᓌᓝᒼᓞᓋᓝᓛᓎᓎ"), projectIDParameter, projectItemDeletedIDParameter, parentItemIDParameter, environmentParameter);
        }
    
        /// <summary>
        /// MergeOption variant of the undelete wrapper; pass OverwriteChanges when tracked copies
        /// of the restored items must take the values read from the database.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspUnDeleteProjectSubtree(Nullable<int> projectID, Nullable<int> projectItemDeletedID, Nullable<int> parentItemID, Nullable<int> environment, MergeOption mergeOption)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemDeletedIDParameter = projectItemDeletedID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒭᓎᓕᓎᓝᓎᓍᒲᒭ"), projectItemDeletedID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒭᓎᓕᓎᓝᓎᓍᒲᒭ"), typeof(int));
    
            var parentItemIDParameter = parentItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), parentItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓛᓎᓗᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var environmentParameter = environment.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓟᓒᓛᓘᓗᓖᓎᓗᓝ"), environment) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓟᓒᓛᓘᓗᓖᓎᓗᓝ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒾᓗᒭᓎᓕᓎᓝᓎᒹᓛᓘᓓᓎᓌᓝᒼᓞᓋᓝᓛᓎᓎ"), mergeOption, projectIDParameter, projectItemDeletedIDParameter, parentItemIDParameter, environmentParameter);
        }
    
        /// <summary>
        /// Returns ProjectItem rows from the parent-folder function import; when none come back the
        /// ObjectResult is empty, so FirstOrDefault on it gives null.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspGetProjectItemParentFolder(Nullable<int> projectItemID)
        {
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒹᓊᓛᓎᓗᓝᒯᓘᓕᓍᓎᓛ"), projectItemIDParameter);
        }
    
        /// <summary>
        /// MergeOption variant; OverwriteChanges makes an already tracked parent folder take the
        /// values just read.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspGetProjectItemParentFolder(Nullable<int> projectItemID, MergeOption mergeOption)
        {
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒹᓊᓛᓎᓗᓝᒯᓘᓕᓍᓎᓛ"), mergeOption, projectItemIDParameter);
        }
    
        /// <summary>
        /// Looks up items by a path string within a project; a null path is sent as a NULL string
        /// parameter, while an empty path is sent as an empty string.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspGetProjectItemFromPath(Nullable<int> projectID, string path)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var pathParameter = path != null ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓝᓑ"), path) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓝᓑ"), typeof(string));
    
            // Each row becomes a ProjectItem entity, so the procedure's columns must map onto
            // ProjectItem's properties.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒯᓛᓘᓖᒹᓊᓝᓑ"), projectIDParameter, pathParameter);
        }
    
        /// <summary>
        /// Same lookup as above with a caller-chosen MergeOption, for example NoTracking for
        /// read-only lookups that should not fill the change tracker.
        /// </summary>
        public virtual ObjectResult<ProjectItem> uspGetProjectItemFromPath(Nullable<int> projectID, string path, MergeOption mergeOption)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var pathParameter = path != null ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓝᓑ"), path) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓊᓝᓑ"), typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ProjectItem>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒯᓛᓘᓖᒹᓊᓝᓑ"), mergeOption, projectIDParameter, pathParameter);
        }
    
        /// <summary>
        /// Takes userID before projectID, the reverse of uspGetProjectItemPermissions, and both are
        /// int?, so swapped arguments compile without any error.
        /// </summary>
        public virtual ObjectResult<uspGetUserProjectPermissions_Result> uspGetUserProjectPermissions(Nullable<int> userID, Nullable<int> projectID)
        {
            var userIDParameter = userID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), userID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), typeof(int));
    
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<uspGetUserProjectPermissions_Result>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒾᓜᓎᓛᒹᓛᓘᓓᓎᓌᓝᒹᓎᓛᓖᓒᓜᓜᓒᓘᓗᓜ"), userIDParameter, projectIDParameter);
        }
    
        /// <summary>
        /// Lists folder contents through the DB listing function import; a null recurseSubfolders
        /// goes as NULL, not as false.
        /// </summary>
        public virtual ObjectResult<uspListProjectFolderContentsDB_Result> uspListProjectFolderContentsDB(Nullable<int> projectID, Nullable<int> projectItemID, Nullable<bool> recurseSubfolders)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var recurseSubfoldersParameter = recurseSubfolders.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), recurseSubfolders) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), typeof(bool));
    
            // The ObjectResult wraps an open data reader, so enumerate or dispose it before the
            // next command runs on this context's connection.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<uspListProjectFolderContentsDB_Result>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒵᓒᓜᓝᒹᓛᓘᓓᓎᓌᓝᒯᓘᓕᓍᓎᓛᒬᓘᓗᓝᓎᓗᓝᓜᒭᒫ"), projectIDParameter, projectItemIDParameter, recurseSubfoldersParameter);
        }
    
        /// <summary>
        /// Same three arguments as the DB listing, but it calls a different function import and
        /// materializes uspListProjectFolderContentsS3_Result, a type separate from the DB result.
        /// </summary>
        public virtual ObjectResult<uspListProjectFolderContentsS3_Result> uspListProjectFolderContentsS3(Nullable<int> projectID, Nullable<int> projectItemID, Nullable<bool> recurseSubfolders)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var recurseSubfoldersParameter = recurseSubfolders.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), recurseSubfolders) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<uspListProjectFolderContentsS3_Result>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒵᓒᓜᓝᒹᓛᓘᓓᓎᓌᓝᒯᓘᓕᓍᓎᓛᒬᓘᓗᓝᓎᓗᓝᓜᒼᒜ"), projectIDParameter, projectItemIDParameter, recurseSubfoldersParameter);
        }
    
        /// <summary>
        /// Yields the procedure's single result column as Nullable&lt;bool&gt; values; a NULL
        /// column comes back as null and an empty result yields no elements, so callers must handle
        /// both before testing for true.
        /// </summary>
        public virtual ObjectResult<Nullable<bool>> uspProjectItemHasLockedDependants(Nullable<int> projectItemID)
        {
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            // Because the element type is Nullable<bool>, the procedure's returned column must be
            // convertible to bool.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<bool>>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒱᓊᓜᒵᓘᓌᓔᓎᓍᒭᓎᓙᓎᓗᓍᓊᓗᓝᓜ"), projectItemIDParameter);
        }
    
        /// <summary>
        /// Moves a subtree and returns the affected-row count; a null newItemName goes as NULL,
        /// while an empty string goes as an empty string.
        /// </summary>
        public virtual int uspMoveProjectSubtree(Nullable<int> projectID, Nullable<int> projectItemID, Nullable<int> destinationFolderID, string newItemName, Nullable<int> userID)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var destinationFolderIDParameter = destinationFolderID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒭᓎᓜᓝᓒᓗᓊᓝᓒᓘᓗᒯᓘᓕᓍᓎᓛᒲᒭ"), destinationFolderID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒭᓎᓜᓝᓒᓗᓊᓝᓒᓘᓗᒯᓘᓕᓍᓎᓛᒲᒭ"), typeof(int));
    
            var newItemNameParameter = newItemName != null ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒷᓎᓠᒲᓝᓎᓖᒷᓊᓖᓎ"), newItemName) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒷᓎᓠᒲᓝᓎᓖᒷᓊᓖᓎ"), typeof(string));
    
            var userIDParameter = userID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), userID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), typeof(int));
    
            // Any rows the procedure selects are not returned here, because the non-generic
            // ExecuteFunction reads no result set into objects.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒶᓘᓟᓎᒹᓛᓘᓓᓎᓌᓝᒼᓞᓋᓝᓛᓎᓎ"), projectIDParameter, projectItemIDParameter, destinationFolderIDParameter, newItemNameParameter, userIDParameter);
        }
    
        /// <summary>
        /// Permission-aware S3 listing: the first three arguments match
        /// uspListProjectFolderContentsS3, and userID and respectHidden follow them.
        /// </summary>
        public virtual ObjectResult<uspListProjectFolderWithPermContentsS3_Result> uspListProjectFolderWithPermContentsS3(Nullable<int> projectID, Nullable<int> projectItemID, Nullable<bool> recurseSubfolders, Nullable<int> userID, Nullable<bool> respectHidden)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var recurseSubfoldersParameter = recurseSubfolders.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), recurseSubfolders) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), typeof(bool));
    
            var userIDParameter = userID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), userID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), typeof(int));
    
            // A null respectHidden is sent as NULL, not as false.
            var respectHiddenParameter = respectHidden.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓜᓙᓎᓌᓝᒱᓒᓍᓍᓎᓗ"), respectHidden) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓜᓙᓎᓌᓝᒱᓒᓍᓍᓎᓗ"), typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<uspListProjectFolderWithPermContentsS3_Result>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒵᓒᓜᓝᒹᓛᓘᓓᓎᓌᓝᒯᓘᓕᓍᓎᓛᓀᓒᓝᓑᒹᓎᓛᓖᒬᓘᓗᓝᓎᓗᓝᓜᒼᒜ"), projectIDParameter, projectItemIDParameter, recurseSubfoldersParameter, userIDParameter, respectHiddenParameter);
        }
    
        /// <summary>
        /// Takes projectID before userID, the opposite of uspGetUserProjectPermissions, so check
        /// the argument order when switching between the two.
        /// </summary>
        public virtual ObjectResult<uspGetProjectItemPermissions_Result> uspGetProjectItemPermissions(Nullable<int> projectID, Nullable<int> userID)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var userIDParameter = userID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), userID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<uspGetProjectItemPermissions_Result>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒰᓎᓝᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒹᓎᓛᓖᓒᓜᓜᓒᓘᓗᓜ"), projectIDParameter, userIDParameter);
        }
    
        /// <summary>
        /// DB counterpart of the permission-aware S3 listing, with the same five parameters in the
        /// same order but a different function import and result type.
        /// </summary>
        public virtual ObjectResult<uspListProjectFolderWithPermContentsDB_Result> uspListProjectFolderWithPermContentsDB(Nullable<int> projectID, Nullable<int> projectItemID, Nullable<bool> recurseSubfolders, Nullable<int> userID, Nullable<bool> respectHidden)
        {
            var projectIDParameter = projectID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), projectID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᒭ"), typeof(int));
    
            var projectItemIDParameter = projectItemID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), projectItemID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒲᒭ"), typeof(int));
    
            var recurseSubfoldersParameter = recurseSubfolders.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), recurseSubfolders) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓞᓛᓜᓎᒼᓞᓋᓏᓘᓕᓍᓎᓛᓜ"), typeof(bool));
    
            var userIDParameter = userID.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), userID) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), typeof(int));
    
            var respectHiddenParameter = respectHidden.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓜᓙᓎᓌᓝᒱᓒᓍᓍᓎᓗ"), respectHidden) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓜᓙᓎᓌᓝᒱᓒᓍᓍᓎᓗ"), typeof(bool));
    
            // Rows come back as uspListProjectFolderWithPermContentsDB_Result, which is distinct
            // from the S3 variant's type even though the arguments are the same.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<uspListProjectFolderWithPermContentsDB_Result>(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒵᓒᓜᓝᒹᓛᓘᓓᓎᓌᓝᒯᓘᓕᓍᓎᓛᓀᓒᓝᓑᒹᓎᓛᓖᒬᓘᓗᓝᓎᓗᓝᓜᒭᒫ"), projectIDParameter, projectItemIDParameter, recurseSubfoldersParameter, userIDParameter, respectHiddenParameter);
        }
    
        /// <summary>
        /// Passes purgeAmount to the purge function import and returns the affected-row count; a
        /// null purgeAmount goes as NULL, so any limit then depends on the procedure.
        /// </summary>
        public virtual int uspPurgeProjectItemContents(Nullable<int> purgeAmount)
        {
            var purgeAmountParameter = purgeAmount.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᓙᓞᓛᓐᓎᒪᓖᓘᓞᓗᓝ"), purgeAmount) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᓙᓞᓛᓐᓎᒪᓖᓘᓞᓗᓝ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒹᓞᓛᓐᓎᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒬᓘᓗᓝᓎᓗᓝᓜ"), purgeAmountParameter);
        }
    
        /// <summary>
        /// Same shape as uspPurgeProjectItemContents, with the same parameter name and type but
        /// calling a different function import.
        /// </summary>
        public virtual int uspPurgeOrphanedProjectItemContents(Nullable<int> purgeAmount)
        {
            var purgeAmountParameter = purgeAmount.HasValue ?
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᓙᓞᓛᓐᓎᒪᓖᓘᓞᓗᓝ"), purgeAmount) :
                new ObjectParameter(Demeanor.StringEncryptor.ᐁ("ᓙᓞᓛᓐᓎᒪᓖᓘᓞᓗᓝ"), typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction(Demeanor.StringEncryptor.ᐁ("ᓞᓜᓙᒹᓞᓛᓐᓎᒸᓛᓙᓑᓊᓗᓎᓍᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖᒬᓘᓗᓝᓎᓗᓝᓜ"), purgeAmountParameter);
        }
    }
}
