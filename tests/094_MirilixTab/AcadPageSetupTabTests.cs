using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.Part094
{
    // The AutoCAD page setup tab (094) in the framework's settings dialog, on a drawing whose page
    // setup is the custom one: "hide paperspace objects" checked there is saved by OK into the page
    // setup, and the next dialog shows it checked.
    public class AcadPageSetupTabTests
    {
        public AcadPageSetupTabTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesHideObjectsAndTheNextDialogShowsIt()
        {
            var host = SettingsHost.Make("AutoCADPlugin", "AcadPageSetup" + System.Guid.NewGuid().ToString("N"));
            var setup = new SettingsPageSetup();
            setup.Set("Medias", new List<Media> { new Media("AutoCAD", "Letter", 8.5, 11, true, MediaUnits.Inches) });
            setup.Set("CanonicalMediaName", "Letter");
            setup.Set("PlotStyles", new List<string> { "monochrome.ctb" });
            setup.Set("UseStandardScale", true);
            setup.Set("StandardScale", 0);   // fit to page
            setup.Set("UsePageSetup", (int)pbPageSetupTypeEnu.pbCustomPageSetup);
            setup.Set("PlotHidden", false);
            host.Doc = new SettingsPageSetupDoc(host, setup);
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.AcadPageSetupTab), tab =>
                {
                    Assert.Equal(1, SettingsDialog.Find<ComboBox>(tab, "comboBoxPageSetupSelect").SelectedIndex);   // Custom
                    var hide = SettingsDialog.Find<CheckBox>(tab, "checkBoxHideObjects");
                    Assert.False(hide.Checked);
                    hide.Checked = true;
                });
                Assert.True(setup.GetBool("PlotHidden"));
                Assert.Equal(1, setup.Updates);

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.AcadPageSetupTab), tab =>
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxHideObjects").Checked));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
