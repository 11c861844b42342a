/*
 * Defines the XML data model for a collaboration response: one root object whose lists hold
 * groups, permissions, projects, folders, files, sessions, markups and related records, each
 * mapped to a fixed XML element name. The list properties carry XmlElement rather than XmlArray,
 * so each item is written as a repeated sibling element directly inside its parent, with no
 * wrapping element. Each constructor creates its lists up front, so a response that lacks some
 * element still exposes an empty list instead of null. Permissions nest in layers: a session or
 * project entry holds direct permissions plus per-user and per-group permission lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Root of a collaboration reply; the serializer reads and writes it through the Serialization
    /// helpers' XmlSerializer, matching child elements by the names given in each attribute.
    /// </summary>
    public class MirilixCollaborationResponse
    {
        /// <summary>
        /// Every list is created here so code can add to or enumerate any collection right after
        /// construction or deserialization without null checks.
        /// </summary>
        public MirilixCollaborationResponse()
        {
            Groups = new List<GroupNode>();
            SessionPermissions = new List<SessionPermissions>();
            ProjectPermissions = new List<ProjectPermissions>();
            ProjectFolderPermissions = new List<ProjectFolderPermissions>();
            UserPermissions = new List<UserPermissions>();
            ProjectFolders = new List<ProjectFolder>();
            ProjectFiles = new List<ProjectFile>();
            ProjectItemHistories = new List<ProjectItemHistory>();
            Projects = new List<Project>();
            AWSAccessKeys = new List<AWSAccessKey>();
            S3Objects = new List<S3Object>();
            S3TiledObjects = new List<S3TiledObject>();
            Sessions = new List<Session>();
            SessionNodes = new List<SessionNode>();
            SessionDocuments = new List<SessionDocument>();
            ProjectMembers = new List<User>();
            UserAccessSettings = new List<UserAccessSetting>();
            Configurations = new List<Configuration>();
            Annotation3DViews = new List<Annotation3DView>();
            AccountInfos = new List<AccountInfo>();
            Markups = new List<Markup>();
            MarkupResources = new List<MarkupResource>();
            Sequences = new List<Sequence>();
            FileProperties = new List<FileProperty>();
            SessionAttendees = new List<SessionAttendee>();
            Chats = new List<Chat>();
            RestrictedUsers = new List<RestrictedUser>();
        }

        /// <summary>
        /// The XML element name, not the property name, is the wire contract: renaming the property
        /// leaves the XML unchanged, but changing ElementName stops existing payloads from binding
        /// to it.
        /// </summary>
        [XmlElement(ElementName = "GroupNode")]
        public List<GroupNode> Groups { get; set; }

        [XmlElement(ElementName = "SessionPermissions")]
        public List<SessionPermissions> SessionPermissions { get; set; }

        [XmlElement(ElementName = "ProjectPermissions")]
        public List<ProjectPermissions> ProjectPermissions { get; set; }

        [XmlElement(ElementName = "ProjectFolderPermissions")]
        public List<ProjectFolderPermissions> ProjectFolderPermissions { get; set; }

        [XmlElement(ElementName = "UserPermissions")]
        public List<UserPermissions> UserPermissions { get; set; }

        [XmlElement(ElementName = "ProjectFolder")]
        public List<ProjectFolder> ProjectFolders { get; set; }

        [XmlElement(ElementName = "ProjectFile")]
        public List<ProjectFile> ProjectFiles { get; set; }

        [XmlElement(ElementName = "ProjectItemHistory")]
        public List<ProjectItemHistory> ProjectItemHistories { get; set; }

        [XmlElement(ElementName = "Project")]
        public List<Project> Projects { get; set; }

        [XmlElement(ElementName = "AWSAccessKey")]
        public List<AWSAccessKey> AWSAccessKeys { get; set; }

        [XmlElement(ElementName = "S3Object")]
        public List<S3Object> S3Objects { get; set; }

        /// <summary>
        /// The positional attribute argument is the same as setting ElementName; it differs only in
        /// form from the other properties.
        /// </summary>
        [XmlElement("S3TiledObject")]
        public List<S3TiledObject> S3TiledObjects { get; set; }
        
        [XmlElement(ElementName = "Session")]
        public List<Session> Sessions { get; set; }

        [XmlElement(ElementName = "SessionNode")]
        public List<SessionNode> SessionNodes { get; set; }

        [XmlElement(ElementName = "SessionDocument")]
        public List<SessionDocument> SessionDocuments { get; set; }

        /// <summary>
        /// Project members are read into the same User type that GroupNode uses for its GroupMember
        /// elements, so the two share one shape.
        /// </summary>
        [XmlElement(ElementName = "ProjectMember")]
        public List<User> ProjectMembers { get; set; }

        [XmlElement(ElementName = "UserAccessSetting")]
        public List<UserAccessSetting> UserAccessSettings { get; set; }

        /// <summary>
        /// Several element names here differ from their property names, for example CfgNode, MN,
        /// MRN, SQ, DocNode, AttendeeNode, HN and UserNode; keep them exactly as written when
        /// editing.
        /// </summary>
        [XmlElement(ElementName = "CfgNode")]
        public List<Configuration> Configurations { get; set; }

        [XmlElement(ElementName = "Annotation3DView")]
        public List<Annotation3DView> Annotation3DViews { get; set; }

        [XmlElement(ElementName = "AccountInfo")]
        public List<AccountInfo> AccountInfos { get; set; }

        [XmlElement(ElementName = "MN")]
        public List<Markup> Markups { get; set; }

        [XmlElement(ElementName = "MRN")]
        public List<MarkupResource> MarkupResources { get; set; }

        [XmlElement(ElementName = "SQ")]
        public List<Sequence> Sequences { get; set; }

        [XmlElement(ElementName = "DocNode")]
        public List<FileProperty> FileProperties { get; set; }

        [XmlElement(ElementName = "AttendeeNode")]
        public List<SessionAttendee> SessionAttendees { get; set; }

        [XmlElement(ElementName = "HN")]
        public List<Chat> Chats { get; set; }

        [XmlElement(ElementName = "UserNode")]
        public List<RestrictedUser> RestrictedUsers { get; set; }

        /// <summary>
        /// Nullable so that an absent element stays null rather than becoming 0, which the
        /// ShouldSerialize methods below rely on.
        /// </summary>
        [XmlElement(ElementName = "SessionType")]
        public int? SessionType { get; set; }

        [XmlElement(ElementName = "UploadErrorCode")]
        public int? UploadErrorCode { get; set; }

        /// <summary>
        /// XmlSerializer looks for a method named ShouldSerialize plus the property name; returning
        /// false leaves the SessionType element out of the output entirely, so renaming the
        /// property without renaming this method breaks the pairing.
        /// </summary>
        public bool ShouldSerializeSessionType()
        {
            return SessionType.HasValue;
        }

        /// <summary>
        /// Same pattern as above: UploadErrorCode is written only when it holds a value.
        /// </summary>
        public bool ShouldSerializeUploadErrorCode()
        {
            return UploadErrorCode.HasValue;
        }
    }

    /// <summary>
    /// A named group whose members are listed as repeated GroupMember elements.
    /// </summary>
    public class GroupNode
    {
        public GroupNode()
        {
            GroupMembers = new List<User>();
        }

        public string Name { get; set; }

        [XmlElement(ElementName = "GroupMember")]
        public List<User> GroupMembers { get; set; }
    }

    /// <summary>
    /// A user reduced to an email and a display name; used for both project members and group
    /// members.
    /// </summary>
    public class User
    {
        public string Email { get; set; }

        public string DefaultName { get; set; }
    }

    /// <summary>
    /// Permissions for one session, identified by its public ID string, in three layers: general
    /// Permission entries, then per-user and per-group lists.
    /// </summary>
    public class SessionPermissions
    {
        public SessionPermissions()
        {
            Permissions = new List<Permission>();
            UserPermissions = new List<UserPermissions>();
            GroupPermissions = new List<GroupPermissions>();
        }

        public string PublicSessionID { get; set; }

        [XmlElement(ElementName = "Permission")]
        public List<Permission> Permissions { get; set; }

        /// <summary>
        /// The element name UserPermissions also appears on the root class; XmlSerializer resolves
        /// names per parent, so the two lists stay separate.
        /// </summary>
        [XmlElement(ElementName = "UserPermissions")]
        public List<UserPermissions> UserPermissions { get; set; }

        [XmlElement(ElementName = "GroupPermissions")]
        public List<GroupPermissions> GroupPermissions { get; set; }
    }

    /// <summary>
    /// Same three-layer shape as SessionPermissions, but identified by a public project ID.
    /// </summary>
    public class ProjectPermissions
    {
        public ProjectPermissions()
        {
            Permissions = new List<Permission>();
            UserPermissions = new List<UserPermissions>();
            GroupPermissions = new List<GroupPermissions>();
        }

        public string PublicProjectID { get; set; }

        [XmlElement(ElementName = "Permission")]
        public List<Permission> Permissions { get; set; }

        [XmlElement(ElementName = "UserPermissions")]
        public List<UserPermissions> UserPermissions { get; set; }

        [XmlElement(ElementName = "GroupPermissions")]
        public List<GroupPermissions> GroupPermissions { get; set; }
    }

    /// <summary>
    /// Permissions granted to one user, who is identified by email and name.
    /// </summary>
    public class UserPermissions
    {
        public UserPermissions()
        {
            Permissions = new List<Permission>();
        }

        public string Email { get; set; }

        public string Name { get; set; }

        [XmlElement(ElementName = "Permission")]
        public List<Permission> Permissions { get; set; }
    }

    /// <summary>
    /// Permissions granted to one group, which is identified only by name.
    /// </summary>
    public class GroupPermissions
    {
        public GroupPermissions()
        {
            Permissions = new List<Permission>();
        }

        public string Name { get; set; }

        [XmlElement(ElementName = "Permission")]
        public List<Permission> Permissions { get; set; }
    }

    /// <summary>
    /// A single permission flag: an integer Type paired with an Allow boolean; Type values are
    /// passed through as plain ints with no enum mapping here.
    /// </summary>
    public class Permission
    {
        public int Type { get; set; }

        public bool Allow { get; set; }
    }

    /// <summary>
    /// Folder-level permissions for one project; unlike the other permission classes it uses
    /// FolderPermission entries that pair a folder ID with an int permission instead of Type and
    /// Allow.
    /// </summary>
    public class ProjectFolderPermissions
    {
        public ProjectFolderPermissions()
        {
            FolderPermissions = new List<FolderPermission>();
            UserFolderPermissions = new List<UserFolderPermissions>();
            GroupFolderPermissions = new List<GroupFolderPermissions>();
        }

        public string PublicProjectID { get; set; }

        [XmlElement(ElementName = "FolderPermission")]
        public List<FolderPermission> FolderPermissions { get; set; }

        [XmlElement(ElementName = "UserFolderPermissions")]
        public List<UserFolderPermissions> UserFolderPermissions { get; set; }

        [XmlElement(ElementName = "GroupFolderPermissions")]
        public List<GroupFolderPermissions> GroupFolderPermissions { get; set; }
    }

    /// <summary>
    /// One user's folder permissions, identified by email and name.
    /// </summary>
    public class UserFolderPermissions
    {
        public UserFolderPermissions()
        {
            FolderPermissions = new List<FolderPermission>();
        }

        public string Email { get; set; }

        public string Name { get; set; }

        [XmlElement(ElementName = "FolderPermission")]
        public List<FolderPermission> FolderPermissions { get; set; }
    }


    /// <summary>
    /// One group's folder permissions, identified by group name.
    /// </summary>
    public class GroupFolderPermissions
    {
        public GroupFolderPermissions()
        {
            FolderPermissions = new List<FolderPermission>();
        }

        public string Name { get; set; }

        [XmlElement(ElementName = "FolderPermission")]
        public List<FolderPermission> FolderPermissions { get; set; }
    }

    /// <summary>
    /// Associates a numeric folder ID with an integer permission value.
    /// </summary>
    public class FolderPermission
    {
        public int FolderID { get; set; }

        public int Permission { get; set; }
    }
}
