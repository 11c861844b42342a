extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Localization;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelExportOptionsTests
    {
        /// <summary>
        /// The preferences' export options panel: it opens on the stored OCR use of Office exports
        /// ("Process all content") and the open-after-export flag, and on OK stores the new ones.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredOcrUsageAndOKStoresTheNewOne()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            var usageBefore = keg.ExportOfficeOcrUsage;
            bool openBefore = keg.ExportImageOpenInViewer;
            try
            {
                keg.ExportOfficeOcrUsage = APreferences.RecoveryTypeEnu.ProcessAllContent;
                keg.ExportImageOpenInViewer = false;

                var panel = new PreferencePanelExportOptionsViewModel();
                Assert.Equal(CoreLoc.Translated.StrProcessAllContent, panel.SelectedRecoveryType.ToString());
                Assert.False(panel.OpenFileAfterExport);
                Assert.Equal(3, panel.RecoveryType.Count);

                panel.SelectedRecoveryType = panel.RecoveryType.First(i => i.ToString() == CoreLoc.Translated.StrProcessScannedContentOnly);
                panel.OpenFileAfterExport = true;
                panel.UpdateSettings();

                Assert.Equal(APreferences.RecoveryTypeEnu.ProcessScannedContentOnly, keg.ExportOfficeOcrUsage);
                Assert.True(keg.ExportImageOpenInViewer);
            }
            finally
            {
                keg.ExportOfficeOcrUsage = usageBefore;
                keg.ExportImageOpenInViewer = openBefore;
            }
        }
    }
}
