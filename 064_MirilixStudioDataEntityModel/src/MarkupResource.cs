/*
 * Holds one binary resource of a markup, with its name, size, checksum and times.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class MarkupResource
    {
        public int MarkupResourceID{ get; set; }
        /// <summary>
        /// Besides MarkupID, it repeats the document, session and user IDs, and nothing here keeps
        /// them equal to the owning markup's values.
        /// </summary>
        public int MarkupID{ get; set; }
        public int DocumentID{ get; set; }
        public int SessionID{ get; set; }
        public int UserID{ get; set; }
        public byte[] Blob{ get; set; }
        public string CRC{ get; set; }
        public int Size{ get; set; }
        public System.DateTime Created{ get; set; }
        public System.DateTime Modified{ get; set; }
        public string Name{ get; set; }
        public virtual Markup Markup{ get; set; }
        public virtual Session Session{ get; set; }
        public virtual Document Document{ get; set; }
    }
}
