/*
 * Carries a user token, public session ID and the ID of a 3D view.
 */
namespace Mirilix.Studio.Data
{

  public class Download3DViewRequest
  {
    public string UserToken { get; set; }
    public string PublicSessionID { get; set; }
    public int ViewID { get; set; }
  }

}
