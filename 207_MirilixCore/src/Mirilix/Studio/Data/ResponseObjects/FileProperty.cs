using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// File metadata; only DocumentID is renamed on the wire, to ID, while every other member keeps
    /// its property name.
    /// </summary>
    public class FileProperty
    {
        /// <summary>
        /// Gets or sets the document ID.
        /// </summary>
        /// <value>
        /// The document ID.
        /// </value>
        [XmlElement("ID")]
        public int DocumentID { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the uploaded.
        /// </summary>
        /// <value>
        /// The uploaded.
        /// </value>
        public long Uploaded { get; set; }
        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public int Size { get; set; }
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public string Location { get; set; }
        /// <summary>
        /// Gets or sets the created.
        /// </summary>
        /// <value>
        /// The created.
        /// </value>
        public long Created { get; set; }
        /// <summary>
        /// Gets or sets the CRC.
        /// </summary>
        /// <value>
        /// The CRC.
        /// </value>
        public string CRC { get; set; }
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public string Source { get; set; }
        /// <summary>
        /// Gets or sets the RSize.
        /// </summary>
        /// <value>
        /// The RSize.
        /// </value>
        public int RSize { get; set; }
        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>
        /// The user ID.
        /// </value>
        public int UploaderID { get; set; }
        /// <summary>
        /// Gets or sets name of the uploader.
        /// </summary>
        /// <value>
        /// The name of the uploader.
        /// </value>
        public string UploaderName { get; set; }
        /// <summary>
        /// Gets or sets the project item ID.
        /// </summary>
        /// <value>
        /// The project item ID.
        /// </value>
        public int? ProjectItemID { get; set; }

        /// <summary>
        /// The document's tile manifest and rendering state, where it has tiles.
        /// </summary>
        public S3TiledObject TileInformation { get; set; }
    }
}
