/*
 * Bundles one project item response with one folder response.
 */
namespace Mirilix.Studio.API.Model
{
    public class GetProjectItemInfoResponseDto
    {
        public ProjectFolderResponseDto Folder { get; set; }
        public ProjectItemResponseDto Item { get; set; }
    }
}
