/*
 * A restricted attendee's identity and status, as an integer code with a message.
 */
namespace Mirilix.Studio.API.Model
{ 
    public class SessionRestrictedUserDto
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public int Status { get; set; }
        public string StatusMessage { get; set; }
    }
}
