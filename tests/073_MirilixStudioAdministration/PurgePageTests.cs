using System.Windows.Forms;
using Mirilix.Studio.Administration.ControlPanel.Pages;
using Mirilix.Studio.Administration.Models;
using Mirilix.Utilities.GUI.Preferences;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The purge settings page: a project may not be purged sooner than its items.</summary>
    public class PurgePageTests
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
        public void ProjectDaysBelowItemDaysKeepApplyDisabled()
        {
            var host = new PreferencesHost();
            var model = new PurgeDeletedProjectsConfigModel { ProjectPurgingEnabled = true, PurgeProjectAfterDays = 30, PurgeProjectItemAfterDays = 10, RevisionManagementEnabled = false, MaximumProjectItemRevisionsToKeep = 3 };
            using (var page = new PurgeDeletedProjectsServiceConfigPage(host, model))
            {
                page.OnSetup();
                Assert.False(page.Dirty);
                var projectDays = (NumericUpDown)page.Controls.Find("nudDaysWaitedDocument", true)[0];
                Assert.True(projectDays.Enabled);
                Assert.False(page.Controls.Find("nudKeepRevisionsAmount", true)[0].Enabled);

                projectDays.Value = 5;
                Assert.False(page.Dirty);
                Assert.False(host.PreferencesApplyButton.Enabled);

                projectDays.Value = 40;
                Assert.True(page.Dirty);
                Assert.True(host.PreferencesApplyButton.Enabled);
            }
        }
    }
}
