extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelExportWordTests
    {
        /// <summary>
        /// The preferences' Word export panel: it opens on the stored layout and headers choices,
        /// and on OK stores the ones chosen.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredChoicesAndOKStoresTheNewOnes()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var modeBefore = APreferences.Keg.ExportWordReconstructionMode;
            var headersBefore = APreferences.Keg.ExportWordHeadersFooters;
            bool listsBefore = APreferences.Keg.ExportWordDetectLists;
            try
            {
                APreferences.Keg.ExportWordReconstructionMode = APreferences.WordReconstructionEnu.Continuous;
                APreferences.Keg.ExportWordHeadersFooters = APreferences.WordHeadersFooters.Remove;
                APreferences.Keg.ExportWordDetectLists = false;

                var panel = new PreferencePanelExportWordViewModel();
                Assert.Equal(APreferences.WordReconstructionEnu.Continuous, panel.ReconstructionModeSelectedItem.Value);
                Assert.Equal(APreferences.WordHeadersFooters.Remove, panel.HeadersAndFootersSelectedItem.Value);

                panel.ReconstructionModeSelectedItem = panel.ReconstructionModeItems.First(i => i.Value == APreferences.WordReconstructionEnu.Exact);
                panel.HeadersAndFootersSelectedItem = panel.HeadersAndFootersItems.First(i => i.Value == APreferences.WordHeadersFooters.AddAsText);
                panel.DetectListAndTables = true;
                panel.UpdateSettings();

                Assert.Equal(APreferences.WordReconstructionEnu.Exact, APreferences.Keg.ExportWordReconstructionMode);
                Assert.Equal(APreferences.WordHeadersFooters.AddAsText, APreferences.Keg.ExportWordHeadersFooters);
                Assert.True(APreferences.Keg.ExportWordDetectLists);
            }
            finally
            {
                APreferences.Keg.ExportWordReconstructionMode = modeBefore;
                APreferences.Keg.ExportWordHeadersFooters = headersBefore;
                APreferences.Keg.ExportWordDetectLists = listsBefore;
            }
        }
    }
}
