using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Mirilix.Tests.PluginTabs
{
    // The text stamp tab (225) in the framework's settings dialog: it lists the stamps the document
    // holds (nine strings a stamp under "StampsEx"), a stamp deleted there is gone from the document
    // after OK, and the next dialog lists only the one left.
    public class TextStampExTabDialogTests
    {
        public TextStampExTabDialogTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesADeletedStampAndTheNextDialogListsTheRest()
        {
            var host = SettingsHost.Make("RevitPlugin", "TextStamp" + System.Guid.NewGuid().ToString("N"));
            host.Doc.Data["StampsEx"] = new[]
            {
                "Draft", "/tmp/Draft.brx", "1.5", "2", "Plan", "0", "0", "100", "100",
                "Approved", "/tmp/Approved.brx", "3", "4", "Section", "90", "0", "50", "100",
            };
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.TextStampExTab), tab =>
                {
                    var list = SettingsDialog.Find<ListView>(tab, "listView");
                    Assert.Equal(2, list.Items.Count);
                    list.Items[0].Selected = true;
                    SettingsDialog.Find<Button>(tab, "buttonDelete").PerformClick();
                });
                Assert.Equal(new[] { "Approved", "/tmp/Approved.brx", "3", "4", "Section", "90", "0", "50", "100" }, host.Doc.Data["StampsEx"]);

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.TextStampExTab), tab =>
                {
                    var list = SettingsDialog.Find<ListView>(tab, "listView");
                    Assert.Equal("Approved", list.Items[0].Text);
                    Assert.Single(list.Items);
                });
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
