/*
 * Carries only the download key of a transfer to finalize.
 */
namespace Mirilix.Studio.Data
{
  public class DownloadFileFinalizeRequest
  {
    public string DownloadKey { get; set; }
  }

}
