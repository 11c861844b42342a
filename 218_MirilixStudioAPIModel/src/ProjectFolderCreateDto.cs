/*
 * Parent folder ID, folder name and comment for creating a folder.
 */
namespace Mirilix.Studio.API.Model
{
    public class ProjectFolderCreateDto
    {
        public int ParentFolderID { get; set; }
        public string FolderName { get; set; }
        public string Comment { get; set; }
    }
}
