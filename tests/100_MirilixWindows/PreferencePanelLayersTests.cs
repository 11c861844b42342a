extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelLayersTests
    {
        /// <summary>
        /// The preferences' layers panel: it opens on the stored wheel mode and layer choices, and
        /// on OK the chosen ones are stored.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredWheelModeAndOKStoresTheChosenOne()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            APreferences.WheelModeEnum mode = APreferences.Keg.WheelMode;
            bool hide = APreferences.Keg.HideChildLayers;
            try
            {
                APreferences.Keg.WheelMode = APreferences.WheelModeEnum.Transparency;
                APreferences.Keg.HideChildLayers = true;
                var panel = new PreferencePanelLayersViewModel();
                Assert.Equal(APreferences.WheelModeEnum.Transparency, panel.SelectedDial.Value);
                Assert.True(panel.HideChildLayers);
                Assert.Equal(3, panel.Dial.Count());

                panel.SelectedDial = panel.Dial.First(d => d.Value == APreferences.WheelModeEnum.Toggle);
                panel.HideChildLayers = false;
                panel.UpdateSettings();
                Assert.Equal(APreferences.WheelModeEnum.Toggle, APreferences.Keg.WheelMode);
                Assert.False(APreferences.Keg.HideChildLayers);
            }
            finally
            {
                APreferences.Keg.WheelMode = mode;
                APreferences.Keg.HideChildLayers = hide;
            }
        }
    }
}
