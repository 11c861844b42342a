/*
 * A group member as listed: display name and email address.
 */
namespace Mirilix.Studio.API.Model
{
    public class GroupUserDto
    {
        public string DefaultName { get; set; }
        public string Email { get; set; }
    }
}
