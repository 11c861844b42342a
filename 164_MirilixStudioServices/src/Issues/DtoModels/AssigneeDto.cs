/*
 * Assignee data from the issues client; NameIdentifier becomes the cached assignee Id.
 */
namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class AssigneeDto
    {
        public string NameIdentifier { get; set; }
        public string Email { get; set; }
    }
}
