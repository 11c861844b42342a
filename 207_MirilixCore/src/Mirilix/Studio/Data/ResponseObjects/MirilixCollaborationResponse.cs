/*
 * Describes the XML shape of one collaboration response for XmlSerializer, with
 * MirilixCollaborationResponse as the root and the classes below it as the nested group, user,
 * permission and folder-permission records. The root holds one list per record kind, and each list
 * is marked XmlElement, so its items appear as repeated sibling elements directly under the
 * parent, with no wrapper element around them. Every list is created in a constructor, so callers
 * can add to or loop over it without null checks. After deserialization, an element kind missing
 * from the XML leaves its list empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class MirilixCollaborationResponse
    {
        /// <summary>
        /// XmlSerializer calls this parameterless constructor and then appends each matching
        /// element to the list already in place. Removing these assignments would leave a list null
        /// whenever the XML has no element for it.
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
        /// The XML element name comes from the attribute, not the property, so each item here is
        /// read and written as a GroupNode element. Renaming the property leaves the XML unchanged,
        /// but editing the attribute string changes the format.
        /// </summary>
        [XmlElement("GroupNode")]
        public List<GroupNode> Groups { get; set; }
        
        [XmlElement("SessionPermissions")]
        public List<SessionPermissions> SessionPermissions { get; set; }

        [XmlElement("ProjectPermissions")]
        public List<ProjectPermissions> ProjectPermissions { get; set; }

        [XmlElement("ProjectFolderPermissions")]
        public List<ProjectFolderPermissions> ProjectFolderPermissions { get; set; }

        [XmlElement("UserPermissions")]
        public List<UserPermissions> UserPermissions { get; set; }

        [XmlElement("ProjectFolder")]
        public List<ProjectFolder> ProjectFolders { get; set; }
        
        [XmlElement("ProjectFile")]
        public List<ProjectFile> ProjectFiles { get; set; }

        [XmlElement("ProjectItemHistory")]
        public List<ProjectItemHistory> ProjectItemHistories { get; set; }

        [XmlElement("Project")]
        public List<Project> Projects { get; set; }

        [XmlElement("AWSAccessKey")]
        public List<AWSAccessKey> AWSAccessKeys { get; set; }

        [XmlElement("S3Object")]
        public List<S3Object> S3Objects { get; set; }

        [XmlElement("S3TiledObject")]
        public List<S3TiledObject> S3TiledObjects { get; set; }
       
        [XmlElement("Session")]
        public List<Session> Sessions { get; set; }

        [XmlElement("SessionNode")]
        public List<SessionNode> SessionNodes { get; set; }

        [XmlElement("SessionDocument")]
        public List<SessionDocument> SessionDocuments { get; set; }

        /// <summary>
        /// This list and GroupNode.GroupMembers both hold User, but under different element names,
        /// so the same record type is matched by two tags.
        /// </summary>
        [XmlElement("ProjectMember")]
        public List<User> ProjectMembers { get; set; }

        [XmlElement("UserAccessSetting")]
        public List<UserAccessSetting> UserAccessSettings { get; set; }

        /// <summary>
        /// From here on, several element names differ from both the property and type names (for
        /// example, Configuration items are CfgNode elements), so the attribute string is the only
        /// link to the XML.
        /// </summary>
        [XmlElement("CfgNode")]
        public List<Configuration> Configurations { get; set; }

        [XmlElement("Annotation3DView")]
        public List<Annotation3DView> Annotation3DViews { get; set; }

        [XmlElement("AccountInfo")]
        public List<AccountInfo> AccountInfos { get; set; }

        [XmlElement("MN")]
        public List<Markup> Markups { get; set; }

        [XmlElement("MRN")]
        public List<MarkupResource> MarkupResources { get; set; }

        [XmlElement("SQ")]
        public List<Sequence> Sequences { get; set; }

        [XmlElement("DocNode")]
        public List<FileProperty> FileProperties { get; set; }

        [XmlElement("AttendeeNode")]
        public List<SessionAttendee> SessionAttendees { get; set; }
        
        [XmlElement("HN")]
        public List<Chat> Chats { get; set; }

        [XmlElement("UserNode")]
        public List<RestrictedUser> RestrictedUsers { get; set; }

        /// <summary>
        /// Nullable, so an absent SessionType element deserializes to null rather than 0.
        /// </summary>
        [XmlElement("SessionType")]
        public int? SessionType { get; set; }
        /// <summary>
        /// XmlSerializer calls a method named ShouldSerialize plus the property name before writing
        /// that property. Returning false when SessionType is null leaves the element out entirely
        /// instead of writing an empty or nil element.
        /// </summary>
        public bool ShouldSerializeSessionType()
        {
            return SessionType.HasValue;
        }

        [XmlElement("UploadErrorCode")]
        public int? UploadErrorCode { get; set; }
        /// <summary>
        /// Same pattern as ShouldSerializeSessionType. An UploadErrorCode of 0 is still written,
        /// because only null returns false here.
        /// </summary>
        public bool ShouldSerializeUploadErrorCode()
        {
            return UploadErrorCode.HasValue;
        }
    }

    /// <summary>
    /// A named group with its members. Each member is a User written as a GroupMember element.
    /// </summary>
    public class GroupNode
    {
        public GroupNode()
        {
            GroupMembers = new List<User>();
        }

        /// <summary>
        /// Properties without an XmlElement attribute are written as child elements named after the
        /// property, here Name.
        /// </summary>
        public string Name { get; set; }

        [XmlElement("GroupMember")]
        public List<User> GroupMembers { get; set; }

    }

    /// <summary>
    /// Has no constructor, so both strings start null. XmlSerializer leaves out null string
    /// elements, so a User can serialize with neither child present.
    /// </summary>
    public class User
    {
        public string Email { get; set; }
        public string DefaultName { get; set; }
    }

    /// <summary>
    /// Groups grants for one session, identified by PublicSessionID, in three lists: general
    /// Permission entries, per-user entries and per-group entries. ProjectPermissions has the same
    /// layout but is keyed by a project ID.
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

        [XmlElement("Permission")]
        public List<Permission> Permissions { get; set; }

        [XmlElement("UserPermissions")]
        public List<UserPermissions> UserPermissions { get; set; }

        [XmlElement("GroupPermissions")]
        public List<GroupPermissions> GroupPermissions { get; set; }
    }

    /// <summary>
    /// Same layout as SessionPermissions, keyed by PublicProjectID instead of a session ID.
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

        [XmlElement("Permission")]
        public List<Permission> Permissions { get; set; }

        [XmlElement("UserPermissions")]
        public List<UserPermissions> UserPermissions { get; set; }

        [XmlElement("GroupPermissions")]
        public List<GroupPermissions> GroupPermissions { get; set; }


    }

    /// <summary>
    /// Used both directly under the root and inside SessionPermissions and ProjectPermissions, so a
    /// change to this class changes all three places in the XML.
    /// </summary>
    public class UserPermissions
    {
        public UserPermissions()
        {
            Permissions = new List<Permission>();
        }

        public string Email { get; set; }

        public string Name { get; set; }
        
        [XmlElement("Permission")]
        public List<Permission> Permissions { get; set; }
    }

    /// <summary>
    /// Identifies the group by Name alone and has no Email.
    /// </summary>
    public class GroupPermissions
    {
        public GroupPermissions()
        {
            Permissions = new List<Permission>();
        }
        public string Name { get; set; }

        [XmlElement("Permission")]
        public List<Permission> Permissions { get; set; }
    }

    /// <summary>
    /// Both members are value types, so they are always written, even at their defaults. For
    /// example, a new Permission produces Type 0 and Allow false elements.
    /// </summary>
    public class Permission
    {
        public int Type { get; set; }
        public bool Allow { get; set; }
    }


    /// <summary>
    /// The folder-level counterpart of ProjectPermissions. It holds FolderPermission entries
    /// instead of Permission entries and is keyed by PublicProjectID.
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

        [XmlElement("FolderPermission")]
        public List<FolderPermission> FolderPermissions { get; set; }

        [XmlElement("UserFolderPermissions")]
        public List<UserFolderPermissions> UserFolderPermissions { get; set; }

        [XmlElement("GroupFolderPermissions")]
        public List<GroupFolderPermissions> GroupFolderPermissions { get; set; }
    }

    /// <summary>
    /// Same shape as UserPermissions, holding folder entries.
    /// </summary>
    public class UserFolderPermissions
    {
        public UserFolderPermissions()
        {
            FolderPermissions = new List<FolderPermission>();
        }

        public string Email { get; set; }

        public string Name { get; set; }

        [XmlElement("FolderPermission")]
        public List<FolderPermission> FolderPermissions { get; set; }
    }

    public class GroupFolderPermissions
    {
        public GroupFolderPermissions()
        {
            FolderPermissions = new List<FolderPermission>();
        }
        public string Name { get; set; }

        [XmlElement("FolderPermission")]
        public List<FolderPermission> FolderPermissions { get; set; }
    }

    /// <summary>
    /// Unlike Permission, this has no Allow flag. Each entry pairs a folder ID with a single
    /// integer permission value.
    /// </summary>
    public class FolderPermission
    {
        public int FolderID { get; set; }
        /// <summary>
        /// This is a plain int that shares its name with the Permission class. Inside this class,
        /// the property name takes precedence over the type name, so fully qualify the type if code
        /// here ever needs it.
        /// </summary>
        public int Permission { get; set; }
    }


     
   
}
