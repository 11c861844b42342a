/*
 * Chat kind of session record row, built from a chat entry and the session view model. It shows
 * the theme's chat image as its icon.
 */
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	public class RecordItemChat : ARecordItem
	{
		public override Bitmap Image => BBTheme.Theme.Images.Chat;

    public RecordItemChat(StudioSessionChat chatEntry, StudioSessionViewModel viewModel)
      : base(chatEntry, viewModel)
		{
		}
	}
}
