namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// Defines a project item to create.
    /// </summary>
    public class ProjectItemCreateDto
    {
        /// <summary>
        /// ID of the folder that contains the item.
        /// </summary>
        public int DestinationFolderID { get; set; }

        /// <summary>
        /// Name of the item.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Content CRC-32.
        /// </summary>
        public int CRC { get; set; }

        /// <summary>
        /// Size of the contents in bytes.
        /// </summary>
        public long Size { get; set; }
    }
}
