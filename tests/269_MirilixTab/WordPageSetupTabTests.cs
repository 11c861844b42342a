using System.Collections.Generic;
using Microsoft.Win32;
using Mirilix.Tab;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.Part269
{
    // The Word page setup tab (269) in the framework's settings dialog, on a document whose page setup
    // is the custom one: a top margin typed there in inches is saved by OK into the page setup in
    // points, and the next dialog shows it again in inches.
    public class WordPageSetupTabTests
    {
        public WordPageSetupTabTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesTheTopMarginInPointsAndTheNextDialogShowsItInInches()
        {
            var host = SettingsHost.Make("WordPlugin", "WordPageSetup" + System.Guid.NewGuid().ToString("N"));
            var setup = new SettingsPageSetup();
            setup.Set("Medias", new List<Media>());
            setup.Set("NativeUnit", (int)UnitHandlingUpDown.UnitHandlingEnum.Inches);
            setup.Set("UsePageSetup", (int)pbPageSetupTypeEnu.pbCustomPageSetup);
            setup.Set("UseStandardMargins", "0");
            setup.Set("PaperMarginTop", 36.0);
            setup.Set("PaperMarginBottom", 36.0);
            setup.Set("PaperMarginLeft", 36.0);
            setup.Set("PaperMarginRight", 36.0);
            setup.Set("PaperGutter", 0.0);
            setup.Set("PaperGutterPosition", "Left");
            setup.Set("DrawingColor", 1);
            setup.Set("PlotSizeType", 0);
            setup.Set("PaperWidth", 612.0);
            setup.Set("PaperHeight", 792.0);
            setup.Set("PaperScaleType", 0);
            host.Doc = new SettingsPageSetupDoc(host, setup);
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(WordPageSetupTab), tab =>
                {
                    var top = SettingsDialog.Find<UnitHandlingUpDown>(tab, "unitHandlingUpDownTop");
                    Assert.Equal(36.0, top.InternalValue);
                    top.Text = "1.25";
                });
                Assert.Equal(90.0, setup.GetDouble("PaperMarginTop"), 6);
                Assert.Equal(36.0, setup.GetDouble("PaperMarginBottom"), 6);

                SettingsDialog.ShowAndOk(host, typeof(WordPageSetupTab), tab =>
                    Assert.Equal(90.0, SettingsDialog.Find<UnitHandlingUpDown>(tab, "unitHandlingUpDownTop").InternalValue, 6));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
