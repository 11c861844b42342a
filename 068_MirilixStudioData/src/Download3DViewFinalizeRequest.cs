/*
 * Carries a user token, public session ID, view ID and download key.
 */
namespace Mirilix.Studio.Data
{

  public class Download3DViewFinalizeRequest
  {
    public string UserToken { get; set; }
    public string PublicSessionID { get; set; }
    public int ViewID { get; set; }
    public string DownloadKey { get; set; }
   
  }

}
