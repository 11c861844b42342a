using System.Drawing;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  /// <summary>
  /// Activity record for an alert; shows the studio notification icon and otherwise keeps the base
  /// record behaviour.
  /// </summary>
  public class RecordItemAlert : ARecordItem
  {
    public RecordItemAlert(ISession pSession, StudioSessionChat chatEntry)
      : base(pSession, chatEntry.TimeStamp, chatEntry.Data.UserID, chatEntry.HistoryID, chatEntry.Message, null, null, null)
    {
    }

    public override Bitmap Image => BBTheme.Theme.Images.StudioNotification;
  }
}
