using System.Windows.Forms;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.AcadConversionSettingsTab
{
    // The AutoCAD plug-in's conversion settings tab (059) in the framework's settings dialog: OK writes the controls into the plug-in's conversion settings (all layout tabs is WhatToPlot 1), which the next dialog shows.
    public class AcadConversionSettingsTabTests
    {
        public AcadConversionSettingsTabTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesTheChoicesAndTheNextDialogShowsThem()
        {
            var host = SettingsHost.Make("AcadPlugin");
            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.AcadConversionSettingsTab), tab =>
            {
                Assert.False(SettingsDialog.Find<CheckBox>(tab, "checkBoxHLinks").Checked);
                SettingsDialog.Find<CheckBox>(tab, "checkBoxHLinks").Checked = true;
                SettingsDialog.Find<RadioButton>(tab, "radioButtonAllLayoutTabs").Checked = true;
            });
            Assert.True(host.GlobalConversionSettings.GetBool("TransferHyperLinks"));
            Assert.Equal(1, host.GlobalConversionSettings.GetInt("WhatToPlot"));

            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.AcadConversionSettingsTab), tab =>
            {
                Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxHLinks").Checked);
                Assert.True(SettingsDialog.Find<RadioButton>(tab, "radioButtonAllLayoutTabs").Checked);
            });
        }
    }
}
