extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelRendering2DTests
    {
        /// <summary>
        /// The preferences' 2D rendering panel: it shows the stored line-weights flag as "disable
        /// line weights" and a stored resolution of 0 as the system resolution; on OK the panel's
        /// choices are stored back, a chosen resolution in place of the 0.
        /// </summary>
        [Fact]
        public void OKStoresTheLineWeightsAndResolutionChosen()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool lineWeightsBefore = APreferences.Keg.LineWeightsOn;
            float resolutionBefore = APreferences.Keg.Resolution;
            try
            {
                APreferences.Keg.LineWeightsOn = true;
                APreferences.Keg.Resolution = 0;
                var panel = new PreferencePanelRendering2DViewModel();
                Assert.False(panel.DisableLineWeights);
                Assert.True(panel.IsDefaultResolution);

                panel.DisableLineWeights = true;
                panel.IsDefaultResolution = false;
                panel.SelectedResolution = 150;
                panel.UpdateSettings();
                Assert.False(APreferences.Keg.LineWeightsOn);
                Assert.Equal(150f, APreferences.Keg.Resolution);

                panel.IsDefaultResolution = true;
                panel.UpdateSettings();
                Assert.Equal(0f, APreferences.Keg.Resolution);
            }
            finally
            {
                APreferences.Keg.LineWeightsOn = lineWeightsBefore;
                APreferences.Keg.Resolution = resolutionBefore;
            }
        }
    }
}
