using System.Windows.Forms;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.BookmarksTab
{
    // The bookmarks tab (075) in the framework's settings dialog: OK writes whether bookmarks are made
    // and how drawings and layouts are named into the plug-in's conversion settings, which the next
    // dialog shows (it reads them there once the AutoCAD plug-in's user key has OpenReaderWithBookmarks;
    // without it they come from a document's older option array).
    public class BookmarksTabDialogTests
    {
        public BookmarksTabDialogTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesTheBookmarkChoicesAndTheNextDialogShowsThem()
        {
            string key = @"Software\Mirilix Software\"
                + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD";
            using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key)) k.SetValue("OpenReaderWithBookmarks", "0");
            try
            {
                Show();
            }
            finally
            {
                using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key)) k.DeleteValue("OpenReaderWithBookmarks", false);
            }
        }

        static void Show()
        {
            var host = SettingsHost.Make("AcadPlugin");
            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.BookmarksTab), tab =>
            {
                Assert.False(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked);
                SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked = true;
                SettingsDialog.Find<RadioButton>(tab, "radioButtonUseLayout").Checked = true;
            });
            Assert.True(host.GlobalConversionSettings.GetBool("EnableBookmarks"));
            Assert.Equal("1", host.GlobalConversionSettings.GetString("UseLayout"));

            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.BookmarksTab), tab =>
            {
                Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked);
                Assert.True(SettingsDialog.Find<RadioButton>(tab, "radioButtonUseLayout").Checked);
            });
        }

        // A bookmark added in the tree is kept when the enable box is then switched (which rebuilds the
        // preview) before OK.
        [Fact]
        public void ABookmarkAddedBeforeTheEnableBoxIsSwitchedIsSaved()
        {
            var host = SettingsHost.Make("AcadPlugin");
            host.Doc.CurrentSheetName = "Plan";   // the layout AutoCAD shows, which the tab's preview lists
            SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.BookmarksTab), tab =>
            {
                var tree = SettingsDialog.Find<TreeView>(tab, "treeViewStructure");
                tree.Nodes[0].Nodes.Add(new BookmarkNode("Detail", BookmarkType.JumpToPage, 1));
                SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked = true;
            });
            string[] data = host.Doc.Data["Bookmarks"];
            Assert.Equal(13, data.Length);
            Assert.Equal("Detail", data[1]);
        }
    }
}
