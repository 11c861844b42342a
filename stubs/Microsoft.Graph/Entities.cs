// Stand-in for the Microsoft Graph client library's resource types (Microsoft.Graph 4.x): the package registry reached
// here does not serve the generation they belong to. Only the properties that 100's SharePoint Graph connection reads
// or sets: sites, lists, drives, drive items with their list items and publication facets, versions, users.
using System;
using System.Collections.Generic;

namespace Microsoft.Graph
{
    /// <summary>A resource with an id; properties the type does not name are kept in AdditionalData.</summary>
    public class Entity
    {
        public string Id { get; set; }

        public IDictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();
    }

    public class BaseItem : Entity
    {
        public string Name { get; set; }

        public IdentitySet CreatedBy { get; set; }

        public DateTimeOffset? CreatedDateTime { get; set; }

        public IdentitySet LastModifiedBy { get; set; }

        public DateTimeOffset? LastModifiedDateTime { get; set; }
    }

    public class Site : BaseItem
    {
        public string DisplayName { get; set; }
    }

    public class List : BaseItem
    {
        public ListInfo ListInfo { get; set; }
    }

    /// <summary>What kind of list it is: Template "documentLibrary" for a document library.</summary>
    public class ListInfo
    {
        public string Template { get; set; }

        public bool? Hidden { get; set; }
    }

    public class Drive : BaseItem
    {
        public string DriveType { get; set; }
    }

    public class DriveItem : BaseItem
    {
        /// <summary>Set for a file, null for a folder.</summary>
        public File File { get; set; }

        /// <summary>Set for a folder, null for a file.</summary>
        public Folder Folder { get; set; }

        public long? Size { get; set; }

        public ListItem ListItem { get; set; }

        public PublicationFacet Publication { get; set; }
    }

    public class File
    {
        public string MimeType { get; set; }
    }

    public class Folder
    {
        public int? ChildCount { get; set; }
    }

    /// <summary>The published state of an item: its level ("published" or "checkout") and current version.</summary>
    public class PublicationFacet
    {
        public string Level { get; set; }

        public string VersionId { get; set; }
    }

    public class ListItem : BaseItem
    {
        public FieldValueSet Fields { get; set; }

        public ContentTypeInfo ContentType { get; set; }
    }

    public class ContentTypeInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>A list item's column values, all in AdditionalData by column name.</summary>
    public class FieldValueSet : Entity
    {
    }

    public class BaseItemVersion : Entity
    {
        public IdentitySet LastModifiedBy { get; set; }

        public DateTimeOffset? LastModifiedDateTime { get; set; }

        public PublicationFacet Publication { get; set; }
    }

    public class DriveItemVersion : BaseItemVersion
    {
        public long? Size { get; set; }
    }

    public class ListItemVersion : BaseItemVersion
    {
        public FieldValueSet Fields { get; set; }
    }

    public class IdentitySet
    {
        public Identity User { get; set; }

        public Identity Application { get; set; }

        public IDictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();
    }

    public class Identity
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public IDictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();
    }

    public class User : Entity
    {
        public string DisplayName { get; set; }

        public string Mail { get; set; }

        public string UserPrincipalName { get; set; }
    }

    /// <summary>A resumable upload: the URL the parts of the file are sent to, until when.</summary>
    public class UploadSession
    {
        public string UploadUrl { get; set; }

        public DateTimeOffset? ExpirationDateTime { get; set; }

        public IEnumerable<string> NextExpectedRanges { get; set; }
    }
}
