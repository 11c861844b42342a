/*
 * Carries a user token and the ID of a document to download.
 */
namespace Mirilix.Studio.Data
{

  public class DownloadFileRequest
  {
    public string UserToken { get; set; }
    public int DocumentID { get; set; }
  }

}
