/*
 * Immutable pair of a saved-filter apply status and an optional accompanying string, both set only
 * by the constructor.
 */
namespace Mirilix.Windows.Tabs.Markup
{
  public class ApplySavedFilterResult
  {
    public ApplySavedFilterStatus Status { get; private set; }

    public string Data { get; private set; }

    public ApplySavedFilterResult(ApplySavedFilterStatus pStatus, string pData = "")
    {
      this.Status = pStatus;
      this.Data = pData;
    }
  }
}
