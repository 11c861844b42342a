using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.Part080
{
    // The Revit page setup tab (080) in the framework's settings dialog, on a document whose page
    // setup is the custom one: an option checked there is saved by OK into the page setup (which is
    // then applied to the document), and the next dialog shows it checked.
    public class RevitPageSetupTabTests
    {
        public RevitPageSetupTabTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesViewLinksInBlueAndTheNextDialogShowsIt()
        {
            var host = SettingsHost.Make("RevitPlugin", "RevitPageSetup" + System.Guid.NewGuid().ToString("N"));
            var setup = new SettingsPageSetup();
            setup.Set("Medias", new List<Media>());
            setup.Set("UsePageSetup", (int)pbPageSetupTypeEnu.pbCustomPageSetup);
            setup.Set("ViewLinksInBlue", 0);
            host.Doc = new SettingsPageSetupDoc(host, setup);
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.RevitPageSetupTab), tab =>
                {
                    Assert.Equal(1, SettingsDialog.Find<ComboBox>(tab, "comboBoxPageSetup").SelectedIndex);   // Custom
                    var blue = SettingsDialog.Find<CheckBox>(tab, "checkBoxViewLinksInBlue");
                    Assert.False(blue.Checked);
                    blue.Checked = true;
                });
                Assert.Equal(1, setup.GetInt("ViewLinksInBlue"));
                Assert.Equal(1, setup.Updates);

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.RevitPageSetupTab), tab =>
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxViewLinksInBlue").Checked));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
