/*
 * Plain property bags with no behaviour of their own, each holding one record. Four of them
 * describe a project folder entry with the same sixteen properties: the two DB/S3 pairs differ
 * only in their names, while the WithPerm pair makes every value-type property nullable.
 * WebSession holds one web session's times, user and client network details.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;

    /// <summary>
    /// uspListProjectFolderContentsDB_Result and uspListProjectFolderContentsS3_Result have the
    /// same properties with the same types, so a change to one must be mirrored in the other.
    /// </summary>
    public class uspListProjectFolderContentsDB_Result 
    {
        public int ProjectItemID { get; set; }
        public string Name { get; set; }
        public DateTime Created { get; set; }
        public bool IsFolder { get; set; }
        public Guid Guid { get; set; }
        public string Path { get; set; }
        public int ParentFolderID { get; set; }
        public short HierarchyLevel { get; set; }
        public bool IsLocked { get; set; }
        public string LockOwnerEmail { get; set; }
        public string LockOwnerName { get; set; }
        /// <summary>
        /// DocumentCRC and DocumentSize are nullable in all four entry classes, so every reader
        /// must handle a missing value, even in the classes where the other value types are
        /// required.
        /// </summary>
        public int? DocumentCRC { get; set; }
        public long? DocumentSize { get; set; }
        public bool InSession { get; set; }
        public string SessionName { get; set; }
        public string SessionID { get; set; }

    }

    public class uspListProjectFolderContentsS3_Result
    {
        public int ProjectItemID { get; set; }
        public string Name { get; set; }
        public DateTime Created { get; set; }
        public bool IsFolder { get; set; }
        public Guid Guid { get; set; }
        public string Path { get; set; }
        public int ParentFolderID { get; set; }
        public short HierarchyLevel { get; set; }
        public bool IsLocked { get; set; }
        public string LockOwnerEmail { get; set; }
        public string LockOwnerName { get; set; }
        public int? DocumentCRC { get; set; }
        public long? DocumentSize { get; set; }
        public bool InSession { get; set; }
        public string SessionName { get; set; }
        public string SessionID { get; set; }
    }

    /// <summary>
    /// Unlike the plain pair above, every value-type property here is nullable, so a row can come
    /// back without an ID, flags or timestamps. Code moving data from these into the non-nullable
    /// classes must check HasValue first.
    /// </summary>
    public class uspListProjectFolderWithPermContentsDB_Result
    {
        public int? ProjectItemID { get; set; }
        public string Name { get; set; }
        public DateTime? Created { get; set; }
        public bool? IsFolder { get; set; }
        public Guid? Guid { get; set; }
        public string Path { get; set; }
        public int? ParentFolderID { get; set; }
        public short? HierarchyLevel { get; set; }
        public bool? IsLocked { get; set; }
        public string LockOwnerEmail { get; set; }
        public string LockOwnerName { get; set; }
        public int? DocumentCRC { get; set; }
        public long? DocumentSize { get; set; }
        public bool? InSession { get; set; }
        public string SessionName { get; set; }
        public string SessionID { get; set; }
    }

    public class uspListProjectFolderWithPermContentsS3_Result
    {
        public int? ProjectItemID { get; set; }
        public string Name { get; set; }
        public DateTime? Created { get; set; }
        public bool? IsFolder { get; set; }
        public Guid? Guid { get; set; }
        public string Path { get; set; }
        public int? ParentFolderID { get; set; }
        public short? HierarchyLevel { get; set; }
        public bool? IsLocked { get; set; }
        public string LockOwnerEmail { get; set; }
        public string LockOwnerName { get; set; }
        public int? DocumentCRC { get; set; }
        public long? DocumentSize { get; set; }
        public bool? InSession { get; set; }
        public string SessionName { get; set; }
        public string SessionID { get; set; }
    }

    /// <summary>
    /// Only Started is required; Login and Logout are nullable, so a session can be recorded before
    /// anyone signs in and while it is still open.
    /// </summary>
    public class WebSession 
    {
        public string ID { get; set; }
        public DateTime Started { get; set; }
        public DateTime? Login { get; set; }
        public DateTime? Logout { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// The client network details are kept as raw strings, with no parsing or validation in
        /// this class.
        /// </summary>
        public string REMOTE_ADDR { get; set; }
        public string HTTP_VIA { get; set; }
        public string HTTP_FORWARDED_FOR { get; set; }
    }


}
