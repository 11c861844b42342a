using System.Windows.Forms;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.DigSigTab
{
    // The digital signature tab (176) in the framework's settings dialog: it lists the signature fields
    // stored in the document (seven strings each), Delete drops the selected one, and OK writes the
    // list back to the document, which the next dialog shows.
    public class DigSigTabTests
    {
        public DigSigTabTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void DeleteAndOkSaveTheListToTheDocument()
        {
            var host = SettingsHost.Make("AcadPlugin");
            host.Doc.Data["DigSigs"] = new[]
            {
                "Engineer", "Stamp of approval", "1", "1", "3", "2", "Plan",
                "Owner", "Sign-off", "4.5", "1", "6", "2", "Section",
            };
            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.DigSigTab), tab =>
            {
                var list = SettingsDialog.Find<ListView>(tab, "listView");
                Assert.Equal(2, list.Items.Count);
                list.Items[0].Selected = true;
                SettingsDialog.Find<Button>(tab, "buttonDelete").PerformClick();
            });
            Assert.Equal(new[] { "Owner", "Sign-off", "4.5", "1", "6", "2", "Section" }, host.Doc.Data["DigSigs"]);

            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.DigSigTab), tab =>
            {
                var list = SettingsDialog.Find<ListView>(tab, "listView");
                Assert.Equal("Owner", ((Mirilix.Tab.DigSig)list.Items[0]).Name);
                Assert.Single(list.Items);
            });
        }
    }
}
