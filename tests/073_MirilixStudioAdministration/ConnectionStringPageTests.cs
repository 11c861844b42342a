using System.Windows.Forms;
using Mirilix.Studio.Administration.ControlPanel.Pages;
using Mirilix.Studio.Administration.Models;
using Mirilix.Utilities.GUI.Preferences;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The settings window's connection string page, opened on a saved connection string.</summary>
    public class ConnectionStringPageTests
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
        public void OpeningThePageFollowsTheSavedAuthenticationWithoutMarkingItChanged()
        {
            var host = new PreferencesHost();
            var model = new ConnectionStringModel { Server = "localhost", UseWindowsAuthentication = true, ServiceAccountName = @"CORP\studio" };
            using (var page = new ConnectionStringPage(host, model))
            {
                Assert.Equal("Connection String", page.Title);
                page.OnSetup();
                page.OnActivate();

                Assert.True(model.UseWindowsAuthentication);
                Assert.False(model.UseSQLAuthentication);
                Assert.Equal(@"CORP\studio", model.ServiceAccountName);
                Assert.False(page.Dirty);
            }
        }
    }
}
