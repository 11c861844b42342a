using System.Windows.Forms;
using Server_Config_Tool;
using Xunit;

namespace Mirilix.Tests.Part264
{
    public class IntervalEditorTests
    {
        /// <summary>
        /// The server tool's interval editor (a sub-dialog on ASub): a period overrides the minute and hour
        /// boxes, so ticking it clears and disables them, and unticking it gives back the ones that were ticked.
        /// </summary>
        [Fact]
        public void APeriodTakesOverTheMinuteAndHourAndGivesThemBack()
        {
            using (var form = new FormSubInterval(1f))
            {
                var period = (CheckBox)form.Controls["checkBoxPeriod"];
                var minute = (CheckBox)form.Controls["checkBoxMinute"];
                var hour = (CheckBox)form.Controls["checkBoxHour"];
                minute.Checked = true;

                period.Checked = true;
                Assert.False(minute.Checked);
                Assert.False(minute.Enabled);
                Assert.False(hour.Enabled);
                Assert.True(form.Controls["numericUpDownPeriod"].Enabled);

                period.Checked = false;
                Assert.True(minute.Checked);
                Assert.False(hour.Checked);
                Assert.True(hour.Enabled);
                Assert.Equal(DialogResult.OK, ((Button)form.AcceptButton).DialogResult);
            }
        }
    }
}
