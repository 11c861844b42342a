using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The message box as the dialog service shows it: the alert's buttons become one button each, and the
    // clicked button closes the box with its result, index and text.
    public class MessageBoxViewModelTests
    {
        [Fact]
        public void Yes_no_cancel_alert_gets_three_buttons_and_the_clicked_one_closes_the_box_with_its_result()
        {
            var box = new MessageBoxViewModel("Save", "Save the changes?", AlertButtons.YesNoCancel, AlertIcons.Question,
                pDefaultResult: BBDialogResult.Yes);
            var closes = new List<RequestedCloseEventArgs>();
            box.RequestedClose += (s, e) => closes.Add(e);

            Assert.Equal(new[] { BBDialogResult.Yes, BBDialogResult.No, BBDialogResult.Cancel }, box.Buttons.Select(b => b.Result).ToArray());
            Assert.True(box.Buttons[0].IsDefault);
            Assert.False(box.Buttons[1].IsDefault);

            box.ClickCommand.Execute("not a button"); // ignored: the box stays open
            Assert.Empty(closes);
            Assert.Equal(-1, box.ResultIndex);

            box.ClickCommand.Execute(box.Buttons[1]);
            Assert.Single(closes);
            Assert.Equal(BBDialogResult.No, box.Result);
            Assert.Equal(1, box.ResultIndex);
            Assert.Equal(box.Buttons[1].Text, box.ResultText);
        }

        [Fact]
        public void Caption_buttons_close_with_no_result_and_mark_the_default_by_text()
        {
            var box = new MessageBoxViewModel("Replace", "The file exists.", AlertIcons.Warning, false,
                new[] { "Replace", "Keep both", "Skip" }, null, "Keep both");

            Assert.Equal(new[] { false, true, false }, box.Buttons.Select(b => b.IsDefault).ToArray());
            box.ClickCommand.Execute(box.Buttons[2]);
            Assert.Equal(BBDialogResult.None, box.Result);
            Assert.Equal("Skip", box.ResultText);
        }
    }
}
