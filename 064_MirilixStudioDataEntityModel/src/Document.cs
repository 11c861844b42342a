/*
 * Represents a stored document with its file metadata, an optional inline Blob, deletion fields
 * and server check-in flags. It links to its Session, the users who own and deleted it, and a
 * DocumentS3Content record, and holds collections of locks, 3D annotation views, markups and
 * markup resources.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public partial class Document
    {
        public Document()
        {
            // Every collection starts as an empty HashSet, so items can be added to a new Document
            // without null checks; a HashSet ignores an item equal to one it already holds.
            this.ProjectItemLock = new HashSet<ProjectItemLock>();
            this.Annotation3DViews = new HashSet<Annotation3DView>();
            this.Markups = new HashSet<Markup>();
            this.MarkupResources = new HashSet<MarkupResource>();
        }

        public int DocumentID { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public int Size { get; set; }
        public string CRC { get; set; }
        public System.DateTime Created { get; set; }
        public System.DateTime Uploaded { get; set; }
        public byte[] Blob { get; set; }
        public string Source { get; set; }
        public int Status { get; set; }
        public System.Guid Guid { get; set; }
        /// <summary>
        /// Deleted and DeletedUserID are nullable, so a document can carry no deletion time and no
        /// deleting user.
        /// </summary>
        public Nullable<System.DateTime> Deleted { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<int> DeletedUserID { get; set; }
        public bool PendingServerCheckin { get; set; }
        public Nullable<System.DateTime> CheckinRequestTime { get; set; }

        public virtual Session Session { get; set; }
        public virtual DocumentS3Content DocumentS3Content { get; set; }
        public virtual ICollection<ProjectItemLock> ProjectItemLock { get; set; }
        public virtual ICollection<Annotation3DView> Annotation3DViews { get; set; }
        public virtual ICollection<Markup> Markups { get; set; }
        public virtual User User { get; set; }
        public virtual User DeletedUser { get; set; }
        public virtual ICollection<MarkupResource> MarkupResources { get; set; }
    }
}
