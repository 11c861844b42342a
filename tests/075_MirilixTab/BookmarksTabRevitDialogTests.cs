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
    }
}
