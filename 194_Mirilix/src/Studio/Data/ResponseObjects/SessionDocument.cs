/*
 * Describes a document in a session: its location, size, CRC, creation and upload times, source,
 * status, and the project and project item it belongs to.
 */
using System;
using Mirilix.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class SessionDocument
    {
        public int DocumentID { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// CRC is a string here, unlike the int CRC in ProjectItemHistory.
        /// </summary>
        public string CRC { get; set; }
        public DateTime Created { get; set; }
        public DateTime Uploaded { get; set; }
        public string Source { get; set; }
        public DocumentStatus Status { get; set; }
        public Guid Guid { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
    }
}
