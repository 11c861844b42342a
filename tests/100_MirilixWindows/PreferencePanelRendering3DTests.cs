extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelRendering3DTests
    {
        /// <summary>
        /// The preferences' 3D panel: it opens on the stored indicator size and frame rate, and on
        /// OK stores the sizes, rates and engine chosen; the Disabled engine stores 3D rendering off.
        /// </summary>
        [Fact]
        public void OKStoresTheChoicesAndTheDisabledEngineTurnsRenderingOff()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var sizeBefore = APreferences.Keg.Annotation3DMarkupIndicatorSize;
            var rateBefore = APreferences.Keg.Annotation3DAnimationFrameRate;
            var engineBefore = APreferences.Keg.Annotation3DRenderingEngine;
            bool enabledBefore = APreferences.Keg.Annotation3DRenderingEnabled;
            try
            {
                APreferences.Keg.Annotation3DMarkupIndicatorSize = APreferences.IndicatorSizeEnum.Medium;
                APreferences.Keg.Annotation3DAnimationFrameRate = APreferences.FrameRateEnum.Thirty;
                APreferences.Keg.Annotation3DRenderingEngine = APreferences.RenderingEngine3D.DirectX11Software;

                var panel = new PreferencePanelRendering3DViewModel();
                Assert.Equal(APreferences.IndicatorSizeEnum.Medium, panel.SelectedIndicatorSize.Value);
                Assert.Equal(APreferences.FrameRateEnum.Thirty, panel.SelectedFrameRate.Value);
                Assert.True(panel.RenderingEnabled);

                panel.SelectedIndicatorSize = panel.IndicatorSize.First(i => i.Value == APreferences.IndicatorSizeEnum.Large);
                panel.SelectedFrameRate = panel.FrameRate.First(i => i.Value == APreferences.FrameRateEnum.Sixty);
                panel.SelectedRenderingEngine = panel.RenderingEngine.First(i => i.Value == APreferences.RenderingEngine3D.Disabled);
                panel.UpdateSettings();

                Assert.Equal(APreferences.IndicatorSizeEnum.Large, APreferences.Keg.Annotation3DMarkupIndicatorSize);
                Assert.Equal(APreferences.FrameRateEnum.Sixty, APreferences.Keg.Annotation3DAnimationFrameRate);
                Assert.Equal(APreferences.RenderingEngine3D.Disabled, APreferences.Keg.Annotation3DRenderingEngine);
                Assert.False(APreferences.Keg.Annotation3DRenderingEnabled);
            }
            finally
            {
                APreferences.Keg.Annotation3DMarkupIndicatorSize = sizeBefore;
                APreferences.Keg.Annotation3DAnimationFrameRate = rateBefore;
                APreferences.Keg.Annotation3DRenderingEngine = engineBefore;
                APreferences.Keg.Annotation3DRenderingEnabled = enabledBefore;
            }
        }
    }
}
