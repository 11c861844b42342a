using System.Windows.Forms;
using Mirilix.Studio.Administration.ControlPanel.Pages;
using Mirilix.Studio.Administration.Models;
using Mirilix.Utilities.GUI.Preferences;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The user notifier's settings page: it opens on the saved values and counts only real edits.</summary>
    public class UserNotifierPageTests
    {
        class PreferencesHost : IPreferences
        {
            public string Title { get; set; }
            public Button PreferencesOKButton { get; } = new Button();
            public Button PreferencesCancelButton { get; } = new Button();
            public Button PreferencesApplyButton { get; } = new Button();
            public ListBox PreferencesPageListBox { get; } = new ListBox();
        }

        [Fact]
        public void TheSavedScheduleOpensCleanAndAnEditEnablesApply()
        {
            var host = new PreferencesHost();
            var model = new UserNotifierServiceConfigModel { PollingInterval = 60, Hour = 6, ElapsedHour = 12 };
            using (var page = new UserNotifierServiceConfigPage(host, model))
            {
                Assert.Equal("User Notifier Settings", page.Title);
                page.OnSetup();
                var hour = (NumericUpDown)page.Controls.Find("Hour", true)[0];
                Assert.Equal(6, (int)hour.Value);
                Assert.False(page.Dirty);
                host.PreferencesApplyButton.Enabled = false;

                hour.Value = 7;
                Assert.True(page.Dirty);
                Assert.True(host.PreferencesApplyButton.Enabled);
            }
        }
    }
}
