using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.PDFEncryptionTab
{
    // The encryption tab (242) in the framework's settings dialog: with the passwords asked for at
    // save time (its default), OK saves the permissions to the user's registry and the next dialog
    // shows them again.
    public class EncryptionTabTests
    {
        public EncryptionTabTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesThePermissionsAndTheNextDialogShowsThem()
        {
            var host = SettingsHost.Make("Test", "Encryption" + System.Guid.NewGuid().ToString("N"));
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.PDFEncryptionTab), tab =>
                {
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxPrompt").Checked);
                    Assert.False(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnablePermissions").Checked);
                    SettingsDialog.Find<CheckBox>(tab, "checkBoxEnablePermissions").Checked = true;
                    SettingsDialog.Find<CheckBox>(tab, "checkBoxCopy").Checked = true;
                });

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.PDFEncryptionTab), tab =>
                {
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnablePermissions").Checked);
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxCopy").Checked);
                    Assert.False(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableOwner").Checked);
                });
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
