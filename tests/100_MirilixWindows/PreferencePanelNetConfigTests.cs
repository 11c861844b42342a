extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelNetConfigTests
    {
        /// <summary>
        /// The preferences' network-folders panel: it opens on the stamp folder stored in the
        /// preferences, and on OK an edited folder is stored there.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredStampFolderAndOKStoresTheEditedOne()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string before = APreferences.Keg.StampFolder;
            try
            {
                APreferences.Keg.StampFolder = "/tmp/stamps-shared";
                var panel = new PreferencePanelNetConfigViewModel();
                Assert.Equal("/tmp/stamps-shared", panel.TextStampLocationPath);

                panel.TextStampLocationPath = "/tmp/stamps-office";
                panel.UpdateSettings();
                Assert.Equal("/tmp/stamps-office", APreferences.Keg.StampFolder);
            }
            finally
            {
                APreferences.Keg.StampFolder = before;
            }
        }

        /// <summary>
        /// A folder left as loaded is not written back: a stamp folder stored meanwhile stays.
        /// </summary>
        [Fact]
        public void AnUneditedFolderIsNotWrittenBack()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string before = APreferences.Keg.StampFolder;
            try
            {
                APreferences.Keg.StampFolder = "/tmp/stamps-shared";
                var panel = new PreferencePanelNetConfigViewModel();
                APreferences.Keg.StampFolder = "/tmp/stamps-meanwhile";
                panel.UpdateSettings();
                Assert.Equal("/tmp/stamps-meanwhile", APreferences.Keg.StampFolder);
            }
            finally
            {
                APreferences.Keg.StampFolder = before;
            }
        }
    }
}
