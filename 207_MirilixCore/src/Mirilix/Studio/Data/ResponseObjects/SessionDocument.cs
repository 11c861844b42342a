using System;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Represents a session document.
    /// </summary>
    public class SessionDocument
    {
        #region Public Properties

        /// <summary>
        /// Unique identifier for the document.
        /// </summary>
        public int DocumentID { get; set; }

        /// <summary>
        /// The name of the document.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The location of the document content.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// The file size in bytes.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// A CRC value for the document.
        /// </summary>
        public string CRC { get; set; }

        /// <summary>
        /// The date/time that the document content was created.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// The date the document was uploaded.
        /// </summary>
        public DateTime Uploaded { get; set; }

        /// <summary>
        /// The source of the document.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// The status of the document indicating if it is available.
        /// </summary>
        public DocumentStatus Status { get; set; }

        /// <summary>
        /// The guid of the document.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// The public ID of the project where the document resides.
        /// </summary>
        public string PublicProjectID { get; set; }

        /// <summary>
        /// The corresponding project file ID on the server if one exists.
        /// </summary>
        public int ProjectItemID { get; set; }
        #endregion
    }
}
