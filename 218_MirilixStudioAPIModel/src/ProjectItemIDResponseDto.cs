/*
 * Response holding one integer project item ID, the same shape as CreateProjectItemResponseDto.
 */
namespace Mirilix.Studio.API.Model
{
    public class ProjectItemIDResponseDto
    {
        public int ProjectItemID { get; set; }
    }
}
