using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.PDFSecurity2Tab
{
    // The security tab (114) in the framework's settings dialog: a change made there is saved by OK to
    // the user's registry under the product's Brewery path, and the next dialog shows it again. In the
    // Revit plug-in the same settings also go into the document as "Key %% value" entries.
    public class SecurityTabTests
    {
        public SecurityTabTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesThePermissionsAndTheNextDialogShowsThem()
        {
            var host = SettingsHost.Make("RevitPlugin", "Security" + System.Guid.NewGuid().ToString("N"));
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.PDFSecurity2Tab), tab =>
                {
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxAllowPrinting").Checked);   // its default
                    // Prompting at creation is open only with a password asked for; then none is checked here.
                    SettingsDialog.Find<CheckBox>(tab, "checkBoxEnablePermissions").Checked = true;
                    SettingsDialog.Find<CheckBox>(tab, "checkBoxPromptAtCreation").Checked = true;
                    SettingsDialog.Find<CheckBox>(tab, "checkBoxAllowPrinting").Checked = false;
                });
                Assert.Contains("Permissions %% 1", host.Doc.Data["Encryption"]);
                Assert.Contains("EnablePrinting %% 0", host.Doc.Data["Encryption"]);
                Assert.Contains("Prompt %% 1", host.Doc.Data["Encryption"]);

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.PDFSecurity2Tab), tab =>
                {
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnablePermissions").Checked);
                    Assert.False(SettingsDialog.Find<CheckBox>(tab, "checkBoxAllowPrinting").Checked);
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxPromptAtCreation").Checked);
                    Assert.False(SettingsDialog.Find<TextBox>(tab, "textBoxMasterPassword1").Enabled);
                    Assert.False(SettingsDialog.Find<ComboBox>(tab, "comboBoxPrintQuality").Enabled);
                });
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
