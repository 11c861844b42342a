/*
 * Outcome of a web download: success, failure or canceled.
 */
namespace Mirilix.Windows.Web
{
  public enum DownloadResultType
  {
    Success,
    Failure,
    Canceled
  }
}
