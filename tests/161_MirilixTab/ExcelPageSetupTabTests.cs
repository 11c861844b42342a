using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.Part161
{
    // The Excel page setup tab (161) in the framework's settings dialog, on a workbook whose page
    // setup is the custom one: a top margin typed there in inches is saved by OK into the page setup
    // in points, and the next dialog shows it again in inches.
    public class ExcelPageSetupTabTests
    {
        public ExcelPageSetupTabTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesTheTopMarginInPointsAndTheNextDialogShowsItInInches()
        {
            var host = SettingsHost.Make("ExcelPlugin", "ExcelPageSetup" + System.Guid.NewGuid().ToString("N"));
            var setup = new SettingsPageSetup();
            setup.Set("Medias", new List<Media>());
            setup.Set("UsePageSetup", (int)pbPageSetupTypeEnu.pbCustomPageSetup);
            setup.Set("UseStandardMargins", "0");
            setup.Set("PaperMarginTop", 36.0);
            setup.Set("PlotSizeType", 0);   // the default paper: letter, in points
            setup.Set("PaperWidth", 612.0);
            setup.Set("PaperHeight", 792.0);
            setup.Set("UseZoom", true);
            setup.Set("Zoom", 100);
            setup.Set("FitToPagesTall", 1);
            setup.Set("FitToPagesWide", 1);
            host.Doc = new SettingsPageSetupDoc(host, setup);
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.ExcelPageSetupTab), tab =>
                {
                    Assert.Equal(1, SettingsDialog.Find<ComboBox>(tab, "comboBoxPageSetup").SelectedIndex);   // Custom
                    var top = SettingsDialog.Find<NumericUpDown>(tab, "numericUpDownTop");
                    Assert.Equal(0.5m, top.Value);
                    top.Value = 1.25m;
                });
                Assert.Equal(90.0, setup.GetDouble("PaperMarginTop"));
                Assert.Equal(1, setup.Updates);

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.ExcelPageSetupTab), tab =>
                    Assert.Equal(1.25m, SettingsDialog.Find<NumericUpDown>(tab, "numericUpDownTop").Value));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
