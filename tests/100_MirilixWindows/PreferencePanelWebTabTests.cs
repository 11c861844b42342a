extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelWebTabTests
    {
        /// <summary>
        /// The preferences' web tab panel: it opens on the stored favorites choice and on OK
        /// stores the shared favorites file chosen.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredChoicesAndOKStoresTheSharedFavorites()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool useBefore = APreferences.Keg.WebUseStandardFavorites;
            string pathBefore = APreferences.Keg.WebStandardFavoritesPath;
            try
            {
                APreferences.Keg.WebUseStandardFavorites = false;

                var panel = new PreferencePanelWebTabViewModel();
                Assert.False(panel.UseStandardFavorites);

                panel.UseStandardFavorites = true;
                panel.StandardFavoritesPath = "/tmp/shared-favorites.xml";
                panel.UpdateSettings();

                Assert.True(APreferences.Keg.WebUseStandardFavorites);
                Assert.Equal("/tmp/shared-favorites.xml", APreferences.Keg.WebStandardFavoritesPath);
            }
            finally
            {
                APreferences.Keg.WebUseStandardFavorites = useBefore;
                APreferences.Keg.WebStandardFavoritesPath = pathBefore;
            }
        }
    }
}
