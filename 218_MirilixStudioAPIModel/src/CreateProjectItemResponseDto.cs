/*
 * Response holding just the integer project item ID.
 */
namespace Mirilix.Studio.API.Model
{
    public class CreateProjectItemResponseDto
    {
        public int ProjectItemID { get; set; }
    }
}
