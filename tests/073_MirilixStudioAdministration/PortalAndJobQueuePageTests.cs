using System;
using System.Windows.Forms;
using Mirilix.Studio.Administration.ControlPanel.Pages;
using Mirilix.Studio.Administration.Models;
using Mirilix.Utilities.GUI.Preferences;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The portal and job-queue pages of the settings window open on the saved values and count only real edits.</summary>
    public class PortalAndJobQueuePageTests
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
        public void ThePortalPageOpensOnTheSavedZoneAndAnEditEnablesApply()
        {
            var host = new PreferencesHost();
            TimeZoneInfo zone = TimeZoneInfo.GetSystemTimeZones()[0];
            var model = new PortalConfigModel { ItemsPerPage = 50, MaxColumnLength = 30, TimeZoneId = zone.Id };
            using (var page = new PortalConfigPage(host, model))
            {
                Assert.Equal("Portal Settings", page.Title);
                page.OnSetup();
                Assert.Equal(zone.Id, ((TimeZoneInfo)((ComboBox)page.Controls.Find("TimeZone", true)[0]).SelectedItem).Id);
                var items = (NumericUpDown)page.Controls.Find("ItemsPerPage", true)[0];
                Assert.Equal(50, (int)items.Value);
                Assert.False(page.Dirty);
                host.PreferencesApplyButton.Enabled = false;

                items.Value = 100;
                Assert.True(page.Dirty);
                Assert.True(host.PreferencesApplyButton.Enabled);
            }
        }

        [Fact]
        public void TheJobQueuePageOpensOnTheSavedRetentionAndAsksForAJobQueueRestart()
        {
            var host = new PreferencesHost();
            var model = new JobQueueConfigModel { DaysToRetainDeletedSession = 30, PollingIntervalSeconds = 5 };
            using (var page = new JobQueueConfigPage(host, model))
            {
                Assert.Equal("Job Queue Settings", page.Title);
                page.OnSetup();
                var days = (NumericUpDown)page.Controls.Find("DaysToRetainDeletedSession", true)[0];
                Assert.Equal(30, (int)days.Value);
                Assert.False(page.Dirty);

                days.Value = 60;
                Assert.True(page.Dirty);
                Assert.True(page.RequiresJobQueueRestart);
            }
        }
    }
}
