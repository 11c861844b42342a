/*
 * Pairs a creator's name identifier with an email, shaped like AssigneeDto.
 */
namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class CreatorDto
    {
        public string NameIdentifier { get; set; }
        public string Email { get; set; }
    }
}
