using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Support.Web;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The web favorites kept in the user settings: a saved list comes back whole when read again.
    public class WebFavoritesJobs
    {
        [Fact]
        public void FavoriteWithEmptyTitleKeepsTheFavoritesAfterIt()
        {
            XmlDocument settings = new XmlDocument();
            settings.LoadXml(
                "<WebFavoritesList>" +
                "<WebFavorite><Title></Title><Address>http://example.com/plans</Address></WebFavorite>" +
                "<WebFavorite><Title>Specs</Title><Address>http://example.com/specs</Address></WebFavorite>" +
                "</WebFavoritesList>");

            WebFavoritesManager manager = new WebFavoritesManager();
            manager.LoadUserSettings(settings.DocumentElement);

            Assert.Equal(new[] { "", "Specs" }, manager.WebFavoritesList.Select(item => item.Text).ToArray());
            Assert.Equal("http://example.com/plans", manager.WebFavoritesList[0].ToolTipText);
        }

        [Fact]
        public void DraggingAFavoriteOntoAnEmptyHomeListMovesIt()
        {
            ListViewItem favorite = new ListViewItem("Plans") { ToolTipText = "http://example.com/plans" };
            using (DialogEditFavorites dialog = new DialogEditFavorites(new List<ListViewItem> { favorite }, new List<ListViewItem>(), new WebFavoritesManager()))
            {
                dialog.Show();
                favorite.Selected = true;
                ListView homePages = (ListView)dialog.Controls.Find("listViewHomePages", true).Single();
                Point drop = homePages.PointToScreen(new Point(10, 10));

                typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(homePages,
                    new object[] { new DragEventArgs(new DataObject("reorderFav"), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move) });

                Assert.Empty(dialog.Favorites);
                Assert.Same(favorite, dialog.HomePages.Cast<ListViewItem>().Single());
            }
        }
    }
}
