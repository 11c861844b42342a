using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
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
    public RecordItemAlert(StudioSessionChat chatEntry, StudioSessionViewModel viewModel)
      : base(chatEntry, viewModel)
    {
    }

    public override Bitmap Image => BBTheme.Theme.Images.StudioNotification;
  }
}
