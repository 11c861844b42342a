/*
 * Holds one markup item that a user made on a page of a document in a session, with its content as
 * a blob plus size and checksum data. It links to its resources, the users who made and deleted
 * it, and an optional reply record. Deleted and DeletedUserID are nullable, so a markup can carry
 * no deletion data at all.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public class Markup
    {
        /// <summary>
        /// Starts MarkupResources as an empty set, so resources can be added at once without a null
        /// check.
        /// </summary>
        public Markup()
        {
            this.MarkupResources = new HashSet<MarkupResource>();
        }
    
        public int MarkupID{ get; set; }
        public int DocumentID{ get; set; }
        public int UserID{ get; set; }
        public int SessionID{ get; set; }
        public byte[] Blob{ get; set; }
        public string Type{ get; set; }
        public System.DateTime Created{ get; set; }
        public System.DateTime Modified{ get; set; }
        public MarkupStatus Status{ get; set; }
        public string CRC{ get; set; }
        public int Size{ get; set; }
        public int PageNumber{ get; set; }
        public int ResourceCount{ get; set; }
        public double SortKey{ get; set; }
        public string Popup{ get; set; }
        public int ResourcesSize{ get; set; }
        public int ResourcesSizeTotal{ get; set; }
        public Nullable<System.DateTime> Deleted{ get; set; }
        public Nullable<int> DeletedUserID{ get; set; }
        public string IconType{ get; set; }
        public virtual Document Document{ get; set; }
        public virtual User User{ get; set; }
        public virtual ICollection<MarkupResource> MarkupResources{ get; set; }
        public virtual Session Session{ get; set; }
        public virtual User DeletedUser{ get; set; }
        public virtual MarkupReply AsReply{ get; set; }
    }
}
