/*
 * Session invitation: all recipients in one EmailList string, plus a message.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionInviteDto
    {
        public string EmailList { get; set; }
        public string Message { get; set; }
    }
}
