/*
 * Defines the object model that XmlSerializer fills from a collaboration response document, and
 * writes back out. The root type is a bag of lists; each list maps to one repeated XML element
 * name. Nested types reuse the same permission, user and file shapes at several levels.
 * Constructors create every list up front, so code that reads a deserialized response can iterate
 * any collection without a null check, even when the document lacked that element. No type holds
 * behavior beyond plain storage; the only logic is the serializer hook that drops SessionType when
 * it has no value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Root of the response. Each list property carries an XmlElement attribute, so its items
    /// appear as repeated sibling elements directly under the root, with no wrapping collection
    /// element.
    /// </summary>
    public class MirilixCollaborationResponse
    {
        /// <summary>
        /// XmlSerializer leaves a property untouched when its element never appears, so these
        /// assignments are what keep absent sections as empty lists rather than null. A list added
        /// here without an initializer would come back null for responses that omit it.
        /// </summary>
        public MirilixCollaborationResponse()
        {
            Groups = new List<GroupNode>();
            SessionPermissions = new List<SessionPermissions>();
            ProjectPermissions = new List<ProjectPermissions>();
            UserPermissions = new List<UserPermissions>();
            ProjectFolders = new List<ProjectFolder>();
            ProjectFiles = new List<ProjectFile>();
            ProjectItemHistories = new List<ProjectItemHistory>();
            Projects = new List<Project>();
            AWSAccessKeys = new List<AWSAccessKey>();
            S3Objects = new List<S3Object>();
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
        /// The tag is GroupNode while the property is Groups. Only the attribute string is matched
        /// against the XML, so renaming the property is harmless but changing the string breaks
        /// reading existing documents.
        /// </summary>
        [XmlElement("GroupNode")]
        public List<GroupNode> Groups { get; set; }

        [XmlElement("SessionPermissions")]
        public List<SessionPermissions> SessionPermissions { get; set; }

        [XmlElement("ProjectPermissions")]
        public List<ProjectPermissions> ProjectPermissions { get; set; }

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

        [XmlElement("Session")]
        public List<Session> Sessions { get; set; }

        [XmlElement("SessionNode")]
        public List<SessionNode> SessionNodes { get; set; }

        [XmlElement("SessionDocument")]
        public List<SessionDocument> SessionDocuments { get; set; }
        
        /// <summary>
        /// Items arrive under the ProjectMember tag but deserialize into the shared User type. That
        /// means they carry only Email and DefaultName.
        /// </summary>
        [XmlElement("ProjectMember")]
        public List<User> ProjectMembers { get; set; }

        [XmlElement("UserAccessSetting")]
        public List<UserAccessSetting> UserAccessSettings { get; set; }

        /// <summary>
        /// Several tags here differ from the property names, such as CfgNode, MN, MRN, SQ, DocNode,
        /// AttendeeNode, HN and UserNode. They must be kept exactly as written, because the
        /// serializer matches them literally and case-sensitively.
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
        /// Null means the response carried no SessionType element. A present element sets a value.
        /// </summary>
        int? _sessionType;

        /// <summary>
        /// A nullable int lets the caller tell a missing element apart from an explicit 0.
        /// </summary>
        [XmlElement("SessionType")]
        public int? SessionType
        {
            get { return _sessionType; }
            set { _sessionType = value; }
        }        

        /// <summary>
        /// XmlSerializer looks up this method by name, as ShouldSerialize plus the property name.
        /// When it returns false the element is left out entirely. Without it, a null SessionType
        /// would be written as an element marked xsi:nil instead of being omitted.
        /// </summary>
        public bool ShouldSerializeSessionType()
        {
            return SessionType.HasValue;
        }
    }       

    /// <summary>
    /// A named group plus its members, each member stored as a User.
    /// </summary>
    public class GroupNode
    {
        /// <summary>
        /// Pre-creates the member list, so a group with no GroupMember elements yields an empty
        /// list.
        /// </summary>
        public GroupNode()
        {
            GroupMembers = new List<User>();
        }
        
        string _name;
        List<User> _members;

        /// <summary>
        /// With no XmlElement attribute, the element name defaults to the property name, Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement("GroupMember")]
        public List<User> GroupMembers
        {
            get { return _members; }
            set { _members = value; }
        }
    }

    /// <summary>
    /// Has no constructor, so Email and DefaultName stay null when their elements are absent.
    /// </summary>
    public class User
    {
        string _email;
        string _defaultName;

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        public string DefaultName
        {
            get { return _defaultName; }
            set { _defaultName = value; }
        }
    }

    /// <summary>
    /// Permissions for one session at three levels: a flat Permission list, per-user entries and
    /// per-group entries. Each level starts empty and only fills from matching child elements.
    /// </summary>
    public class SessionPermissions
    {
        public SessionPermissions()
        {
            Permissions = new List<Permission>();
            UserPermissions = new List<UserPermissions>();
            GroupPermissions = new List<GroupPermissions>();
        }

        string _publicSessionID;
        List<Permission> _permissions;
        List<UserPermissions> _userPermissions;
        List<GroupPermissions> _groupPermissions;

        /// <summary>
        /// The identifier string is stored exactly as received. Nothing here checks that it is
        /// present or unique.
        /// </summary>
        public string PublicSessionID
        {
            get { return _publicSessionID; }
            set { _publicSessionID = value; }
        }

        [XmlElement("Permission")]
        public List<Permission> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        [XmlElement("UserPermissions")]
        public List<UserPermissions> UserPermissions
        {
            get { return _userPermissions; }
            set { _userPermissions = value; }
        }

        [XmlElement("GroupPermissions")]
        public List<GroupPermissions> GroupPermissions
        {
            get { return _groupPermissions; }
            set { _groupPermissions = value; }
        }
    }

    /// <summary>
    /// Same shape as SessionPermissions, keyed by a project identifier instead of a session one.
    /// </summary>
    public class ProjectPermissions
    {

        public ProjectPermissions()
        {
            Permissions = new List<Permission>();
            UserPermissions = new List<UserPermissions>();
            GroupPermissions = new List<GroupPermissions>();
        }

        string _publicProjectID;
        List<Permission> _permissions;
        List<UserPermissions> _userPermissions;
        List<GroupPermissions> _groupPermissions;

        public string PublicProjectID
        {
            get { return _publicProjectID; }
            set { _publicProjectID = value; }
        }

        [XmlElement("Permission")]
        public List<Permission> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        [XmlElement("UserPermissions")]
        public List<UserPermissions> UserPermissions
        {
            get { return _userPermissions; }
            set { _userPermissions = value; }
        }

        [XmlElement("GroupPermissions")]
        public List<GroupPermissions> GroupPermissions
        {
            get { return _groupPermissions; }
            set { _groupPermissions = value; }
        }
    }

    /// <summary>
    /// Used both directly under the root and inside the session and project permission types. Any
    /// change to its fields or tags affects all three places.
    /// </summary>
    public class UserPermissions
    {
        public UserPermissions()
        {
            Permissions = new List<Permission>();
        }

        string _email;
        string _name;
        List<Permission> _permissions;

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement("Permission")]
        public List<Permission> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }
    }

    public class GroupPermissions
    {
        public GroupPermissions()
        {
            Permissions = new List<Permission>();
        }

        string _name;
        List<Permission> _permissions;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement("Permission")]
        public List<Permission> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }
    }

    /// <summary>
    /// A single permission entry pairing a numeric type code with an allow flag. A missing element
    /// leaves the default 0 or false.
    /// </summary>
    public class Permission
    {
        int _type;
        bool _allow;

        /// <summary>
        /// Kept as a raw int. The mapping of codes to meanings is not defined in this model.
        /// </summary>
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Parsed as an xsd:boolean, so only true, false, 1 or 0 are accepted. Any other text makes
        /// deserialization throw.
        /// </summary>
        public bool Allow
        {
            get { return _allow; }
            set { _allow = value; }
        }
    }

    /// <summary>
    /// Flat record of one file. It has no constructor, so value-type fields fall back to their CLR
    /// defaults when absent: 0 for numbers, false for flags, and the default DateTime and Guid.
    /// String fields stay null.
    /// </summary>
    public class ProjectFile
    {
        int _id;
        string _name;
        string _path;
        DateTime _created;
        Guid _guid;
        /// <summary>
        /// Read as a signed 32-bit int, so the element's text must fit Int32. Size, by contrast, is
        /// a 64-bit long.
        /// </summary>
        int _crc;
        long _size;
        /// <summary>
        /// Nothing in this class ties LockOwnerEmail and LockOwnerName to IsLocked. All three are
        /// read independently from the XML.
        /// </summary>
        bool _isLocked;
        string _lockOwnerEmail;
        string _lockOwnerName;
        int _parentFolderID;
        string _contentLocation;
        bool _inSession;
        string _sessionName;
        string _sessionID;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public DateTime Created
        {
            get { return _created; }
            set { _created = value; }
        }

        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public int CRC
        {
            get { return _crc; }
            set { _crc = value; }
        }

        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; }
        }

        public string LockOwnerEmail
        {
            get { return _lockOwnerEmail; }
            set { _lockOwnerEmail = value; }
        }

        public string LockOwnerName
        {
            get { return _lockOwnerName; }
            set { _lockOwnerName = value; }
        }

        public int ParentFolderID
        {
            get { return _parentFolderID; }
            set { _parentFolderID = value; }
        }

        public string ContentLocation
        {
            get { return _contentLocation; }
            set { _contentLocation = value; }
        }

        /// <summary>
        /// Likewise, SessionName and SessionID are filled independently of InSession, whatever its
        /// value.
        /// </summary>
        public bool InSession
        {
            get { return _inSession; }
            set { _inSession = value; }
        }

        public string SessionName
        {
            get { return _sessionName; }
            set { _sessionName = value; }
        }

        public string SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }
    }

    /// <summary>
    /// A folder can contain files and further folders, so a tree of any depth can be expressed
    /// through nesting. Alongside that, both folders and files carry a ParentFolderID integer.
    /// </summary>
    public class ProjectFolder
    {
        /// <summary>
        /// Both child lists start empty, so walking the tree recursively stops cleanly at leaf
        /// folders instead of meeting null.
        /// </summary>
        public ProjectFolder()
        {
            ProjectFiles = new List<ProjectFile>();
            ProjectFolders = new List<ProjectFolder>();
        }

        int _id;
        string _name;
        string _path;
        DateTime _created;
        Guid _guid;
        int _parentFolderID;
        List<ProjectFile> _projectFiles;
        List<ProjectFolder> _projectFolders;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public DateTime Created
        {
            get { return _created; }
            set { _created = value; }
        }

        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public  int ParentFolderID
        {
            get { return _parentFolderID; }
            set { _parentFolderID = value; }
        }

        /// <summary>
        /// These reuse the ProjectFile and ProjectFolder tag names that the root uses. The
        /// serializer resolves them by position, so the same element name fills the root list or
        /// this folder's list depending on its parent element.
        /// </summary>
        [XmlElement("ProjectFile")]
        public List<ProjectFile> ProjectFiles
        {
            get { return _projectFiles; }
            set { _projectFiles = value; }
        }

        [XmlElement("ProjectFolder")]
        public List<ProjectFolder> ProjectFolders
        {
            get { return _projectFolders; }
            set { _projectFolders = value; }
        }
    }
}
