extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Localization;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelDocumentTests
    {
        /// <summary>
        /// The preferences' document panel: it opens on the stored save mode, views and page
        /// layout, with the maximum zoom shown as a percentage; on OK it stores the choices back,
        /// the percentage as a factor. "Maintain revisions" is the incremental save.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredChoicesAndOKStoresTheNewOnes()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            var saveBefore = keg.DocumentSaveMode;
            var singleBefore = keg.DocumentSingleDisplay;
            var layoutBefore = keg.DocumentPageLayout;
            float zoomBefore = keg.MaximumZoom;
            bool recoveryBefore = keg.DocumentRecovery;
            try
            {
                keg.DocumentSaveMode = Document.SaveTypeEnum.Publish;
                keg.DocumentSingleDisplay = APreferences.DocumentDisplayEnum.FitWidth;
                keg.DocumentPageLayout = APreferences.DocumentPageLayoutEnum.SideBySide;
                keg.MaximumZoom = 16f;
                keg.DocumentRecovery = true;

                var panel = new PreferencePanelDocumentViewModel();
                Assert.Equal(CoreLoc.Translated.StrPublishWithoutRevisions, panel.SelectedSaveMode.ToString());
                Assert.Equal(APreferences.DocumentDisplayEnum.FitWidth, panel.SelectedDocumentSingleDisplay.Value);
                Assert.Equal(APreferences.DocumentPageLayoutEnum.SideBySide, panel.SelectedPageLayout.Value);
                Assert.Equal(1600m, panel.MaximumZoom);
                Assert.True(panel.EnableDocumentRecovery);

                panel.SelectedSaveMode = panel.SaveMode.First(i => i.ToString() == CoreLoc.Translated.StrMaintainRevisions);
                panel.SelectedDocumentSingleDisplay = panel.DocumentSingleDisplay.First(i => i.Value == APreferences.DocumentDisplayEnum.ActualSize);
                panel.SelectedPageLayout = panel.PageLayout.First(i => i.Value == APreferences.DocumentPageLayoutEnum.Continuous);
                panel.MaximumZoom = 6400m;
                panel.EnableDocumentRecovery = false;
                panel.UpdateSettings();

                Assert.Equal(Document.SaveTypeEnum.IncrimentalUpdate, keg.DocumentSaveMode);
                Assert.Equal(APreferences.DocumentDisplayEnum.ActualSize, keg.DocumentSingleDisplay);
                Assert.Equal(APreferences.DocumentPageLayoutEnum.Continuous, keg.DocumentPageLayout);
                Assert.Equal(64f, keg.MaximumZoom);
                Assert.False(keg.DocumentRecovery);
            }
            finally
            {
                keg.DocumentSaveMode = saveBefore;
                keg.DocumentSingleDisplay = singleBefore;
                keg.DocumentPageLayout = layoutBefore;
                keg.MaximumZoom = zoomBefore;
                keg.DocumentRecovery = recoveryBefore;
            }
        }

        /// <summary>
        /// Without analytics (no utilities worker registered), OK still stores a toggled slipsheet
        /// redirect and a switch to "maintain revisions", and the preferences after them.
        /// </summary>
        [Fact]
        public void OKWithoutAnalyticsStoresTheTrackedChoices()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            bool redirectBefore = keg.BatchMatchSlipSheetInsertRedirectDestinations;
            var saveBefore = keg.DocumentSaveMode;
            bool recoveryBefore = keg.DocumentRecovery;
            try
            {
                keg.BatchMatchSlipSheetInsertRedirectDestinations = false;
                keg.DocumentSaveMode = Document.SaveTypeEnum.Publish;
                keg.DocumentRecovery = true;

                var panel = new PanelWithoutAnalytics();
                panel.RedirectLinksAndBookmarksFromSlipsheetInsert = true;
                panel.SelectedSaveMode = panel.SaveMode.First(i => i.Value == Document.SaveTypeEnum.IncrimentalUpdate);
                panel.EnableDocumentRecovery = false;
                panel.UpdateSettings();

                Assert.True(keg.BatchMatchSlipSheetInsertRedirectDestinations);
                Assert.Equal(Document.SaveTypeEnum.IncrimentalUpdate, keg.DocumentSaveMode);
                Assert.False(keg.DocumentRecovery);
            }
            finally
            {
                keg.BatchMatchSlipSheetInsertRedirectDestinations = redirectBefore;
                keg.DocumentSaveMode = saveBefore;
                keg.DocumentRecovery = recoveryBefore;
            }
        }

        private class PanelWithoutAnalytics : PreferencePanelDocumentViewModel
        {
            public PanelWithoutAnalytics()
            {
                _analytics = null;
            }
        }
    }
}
