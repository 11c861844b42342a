/*
 * Document kind of session record row with the theme's PDF image as its icon. Activating it passes
 * its own chat entry to the view model's chat-selected command.
 */
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  public class RecordItemDocument : ARecordItem
  {
    public override Bitmap Image => BBTheme.Theme.Images.PDF;

    public RecordItemDocument(StudioSessionChat chatEntry, StudioSessionViewModel viewModel)
      : base(chatEntry, viewModel)
    {
    }

    public override void Activate()
    {
      _viewModel.ChatSelectedCommand.Execute(_chat);
    }
  }
}
