using System.Linq;
using System.Xml;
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
    }
}
