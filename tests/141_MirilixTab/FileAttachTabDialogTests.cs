using System.Windows.Forms;
using Xunit;

namespace Mirilix.Tests.FileAttachTab
{
    // The file attachment tab (141) in the framework's settings dialog: it lists the files kept in the
    // active document; one deleted there is gone from the document's data after OK, and the next dialog
    // lists the one left.
    public class FileAttachTabDialogTests
    {
        public FileAttachTabDialogTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void ADeletedAttachmentIsGoneAfterOk()
        {
            var host = SettingsHost.Make("AcadPlugin");
            host.Doc.Data["Attachs"] = new[]
            {
                "a.txt", "/tmp/a.txt", "1.5", "2", "Plan",
                "b.txt", "/tmp/b.txt", "3", "4", "Section",
            };
            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.FileAttachTab), tab =>
            {
                var list = SettingsDialog.Find<ListView>(tab, "listView");
                Assert.Equal(2, list.Items.Count);
                list.Items[0].Selected = true;
                SettingsDialog.Find<Button>(tab, "buttonDelete").PerformClick();
            });
            Assert.Equal(new[] { "b.txt", "/tmp/b.txt", "3", "4", "Section" }, host.Doc.Data["Attachs"]);

            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.FileAttachTab), tab =>
                Assert.Single(SettingsDialog.Find<ListView>(tab, "listView").Items));
        }
    }
}
