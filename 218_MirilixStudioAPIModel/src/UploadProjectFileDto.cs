/*
 * Upload request naming the folder, file, checksum and comment, and a response returning the new
 * project item ID.
 */
namespace Mirilix.Studio.API.Model
{
    public class UploadProjectFileDto
    {
        public int DestinationFolderID { get; set; }

        public string FileName { get; set; }

        public int CRC { get; set; }

        public string Comment { get; set; }
    }

    public class UploadProjectFileResponseDto
    {
        public int ProjectItemID { get; set; }
    }
}
