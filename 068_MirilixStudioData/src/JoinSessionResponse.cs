/*
 * Holds the attendee name and integer chat ID returned from a join.
 */
namespace Mirilix.Studio.Data
{
  public class JoinSessionResponse
  {
    public string AttendeeName { get; set; }

    public int ChatID { get; set; }
  }
}
