/*
 * Session record row that acts as a load-more entry. It has an empty label, a localized load-more
 * tooltip and a sort-history icon. Activating it runs the view model's chat-selected command with
 * its chat entry.
 */
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  public class RecordItemLoadMore : ARecordItem
  {
    public override Bitmap Image => BBTheme.Theme.Images.SortHistory;

    public override string Label => "";

    public string ToolTip => CoreLoc.Translated.StrLoadMore;

    public RecordItemLoadMore(StudioSessionChat pChat, StudioSessionViewModel pViewModel)
      : base(pChat, pViewModel)
    {
    }

    public override void Activate()
    {
      _viewModel.ChatSelectedCommand.Execute(_chat);
    }
  }
}
