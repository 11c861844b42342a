/*
 * Destination folder ID and new file name for renaming a project file.
 */
namespace Mirilix.Studio.API.Model
{
    public class RenameProjectFileDto
    {
        public int DestinationFolderID { get; set; }
        public string NewFileName { get; set; }
    }
}
