/*
 * Attendee kind of session record row. It is built from a chat entry and the session view model,
 * and its icon is the theme's studio attendee image.
 */
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	public class RecordItemAttendee : ARecordItem
	{
		public override Bitmap Image => BBTheme.Theme.Images.StudioAttendee;

    public RecordItemAttendee(StudioSessionChat chatEntry, StudioSessionViewModel viewModel)
      : base(chatEntry, viewModel)
		{
		}
	}
}
