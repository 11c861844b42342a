using System.Windows.Forms;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.SwConversionSettingsTab
{
    // The SolidWorks plug-in's conversion settings tab (252) in the framework's settings dialog: OK writes the controls into the plug-in's conversion settings (all sheets is WhatToPlot 1), which the next dialog shows.
    public class SwConversionSettingsTabTests
    {
        public SwConversionSettingsTabTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesTheChoicesAndTheNextDialogShowsThem()
        {
            var host = SettingsHost.Make("SwPlugin");
            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.SwConversionSettingsTab), tab =>
            {
                Assert.False(SettingsDialog.Find<CheckBox>(tab, "checkBoxHyperlinks").Checked);
                SettingsDialog.Find<CheckBox>(tab, "checkBoxHyperlinks").Checked = true;
                SettingsDialog.Find<RadioButton>(tab, "radioButtonAllSheets").Checked = true;
            });
            Assert.True(host.GlobalConversionSettings.GetBool("TransferHyperlinks"));
            Assert.Equal(1, host.GlobalConversionSettings.GetInt("WhatToPlot"));

            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.SwConversionSettingsTab), tab =>
            {
                Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxHyperlinks").Checked);
                Assert.True(SettingsDialog.Find<RadioButton>(tab, "radioButtonAllSheets").Checked);
            });
        }
    }
}
