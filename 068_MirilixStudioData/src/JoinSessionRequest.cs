/*
 * Holds a user ID plus attendee, session and chat text for joining.
 */
namespace Mirilix.Studio.Data
{
  public class JoinSessionRequest
  {
    public int UserID { get; set; }

    public string AttendeeName { get; set; }

    public string PublicSessionID { get; set; }

    public string ChatMessage { get; set; }
  }
}
