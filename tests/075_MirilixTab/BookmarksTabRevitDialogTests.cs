using System.Windows.Forms;
using Xunit;

namespace Mirilix.Tests.BookmarksTab
{
    // The Revit bookmarks tab (075) in the framework's settings dialog: OK writes whether bookmarks are
    // made into the plug-in's conversion settings and how sheets are named into the document's data,
    // which the next dialog shows.
    public class BookmarksTabRevitDialogTests
    {
        public BookmarksTabRevitDialogTests()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void OkSavesTheBookmarkChoicesAndTheNextDialogShowsThem()
        {
            var host = SettingsHost.Make("RevitPlugin", "RevitBookmarks" + System.Guid.NewGuid().ToString("N"));
            host.Doc.CurrentSheetName = "Plan";   // the sheet Revit shows, which the tab's preview lists
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.BookmarksTabRevit), tab =>
                {
                    Assert.False(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked);
                    Assert.True(SettingsDialog.Find<RadioButton>(tab, "radioButtonUseProjectAndDrawing").Checked);
                    SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked = true;
                    SettingsDialog.Find<RadioButton>(tab, "radioButtonUseDrawing").Checked = true;
                });
                Assert.True(host.GlobalConversionSettings.GetBool("EnableBookmarks"));
                Assert.Equal("1", host.Doc.Data["Bookmarks"][4]);

                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.BookmarksTabRevit), tab =>
                {
                    Assert.True(SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked);
                    Assert.True(SettingsDialog.Find<RadioButton>(tab, "radioButtonUseDrawing").Checked);
                });
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }

        // A bookmark added in the tree is kept when the enable box is then switched or the view selection
        // changes (each rebuilds the preview) before OK.
        [Fact]
        public void BookmarksAddedBeforeARebuildAreSaved()
        {
            var host = SettingsHost.Make("RevitPlugin", "RevitBookmarks" + System.Guid.NewGuid().ToString("N"));
            host.Doc.CurrentSheetName = "Plan";
            try
            {
                SettingsDialog.ShowAndOk(host, typeof(Mirilix.Tab.BookmarksTabRevit), tab =>
                {
                    var tree = SettingsDialog.Find<TreeView>(tab, "treeViewStructure");
                    tree.Nodes[0].Nodes.Add(new Mirilix.Tab.BookmarkNode("Detail", Mirilix.Tab.BookmarkType.JumpToPage, 1));
                    SettingsDialog.Find<CheckBox>(tab, "checkBoxEnableBookmarks").Checked = true;
                    tree.Nodes[0].Nodes.Add(new Mirilix.Tab.BookmarkNode("Notes", Mirilix.Tab.BookmarkType.JumpToPage, 1));
                    ((Mirilix.Tab.BookmarksTabRevit)tab).OnViewSelectionChange();
                });
                string[] data = host.Doc.Data["Bookmarks"];
                Assert.Equal(11 + 2 * 13, data.Length);
                Assert.Equal("Detail", data[12]);
                Assert.Equal("Notes", data[25]);
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(host.GlobalConversionSettings.GetString("BrewRegPath"), false);
            }
        }
    }
}
