using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.Part160
{
    // The SolidWorks page setup tab (160) in the framework's settings dialog, on a document whose page
    // setup is the custom one: a scale typed there is saved by OK into the document's page setup, and
    // the next dialog shows it again.
    public class SwPageSetupTabTests
    {
        public SwPageSetupTabTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        // The SolidWorks plug-in's part: a typed length is read into the box's Data (meters, no unit).
        public class SwHost : SettingsHost
        {
            public override void OnTextFormat(object sender)
            {
                var box = (PushbuttonTextBox)sender;
                box.Data = double.Parse(box.Text, PushbuttonPub.NFI);
            }
        }

        [Fact]
        public void OkSavesTheDrawingScaleIntoThePageSetupAndTheNextDialogShowsIt()
        {
            var host = SettingsHost.Make<SwHost>("SwPlugin", "SwPageSetup" + System.Guid.NewGuid().ToString("N"));
            var setup = new SettingsPageSetup();
            setup.Set("Medias", new List<Media>());
            setup.Set("UsePageSetup", 1);
            setup.Set("UseScaleToFit", false);
            setup.Set("DrawingScale", "100");
            setup.Set("UsePrintWindow", true);
            setup.Set("PrintWindowScale", "100");
            setup.Set("PlotSizeType", 0);
            setup.Set("DrawingColor", 1);
            setup.Set("UseStandardMargins", true);
            foreach (var key in new[] { "Thin", "Normal", "Thick", "Thick2", "Thick3", "Thick4", "Thick5", "Thick6" })
                setup.Set(key + "Weight", 0.0005);
            host.Doc = new SettingsPageSetupDoc(host, setup);
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.SwPageSetupTab), tab =>
                {
                    Assert.Equal(1, SettingsDialog.Find<ComboBox>(tab, "comboBoxPageSetup").SelectedIndex);   // Custom
                    var scale = SettingsDialog.Find<NumericUpDown>(tab, "numericUpDownDrawingScale");
                    Assert.Equal(100m, scale.Value);
                    Assert.True(scale.Enabled);
                    scale.Value = 50;
                });
                Assert.Equal(50m, decimal.Parse(setup.GetString("DrawingScale")));
                Assert.Equal(1, setup.GetInt("UsePageSetup"));
                Assert.Equal(1, setup.Updates);

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.SwPageSetupTab), tab =>
                {
                    Assert.Equal(50m, SettingsDialog.Find<NumericUpDown>(tab, "numericUpDownDrawingScale").Value);
                    Assert.False(SettingsDialog.Find<NumericUpDown>(tab, "numericUpDownPartAssScale").Enabled);   // print window on
                });
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
