extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelNavigationTests
    {
        /// <summary>
        /// The preferences' navigation panel: it opens on the stored wheel-zoom and view-sync modes,
        /// shows the horizontal wheel off (and locked) while the horizontal scrollbar is hidden, and
        /// on OK stores the modes and scrollbar choices made.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredModesAndOKStoresTheChoices()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool scrollbarBefore = APreferences.Keg.HorizontalScrollbar;
            bool wheelBefore = APreferences.Keg.HorizontalMouseWheel;
            var zoomBefore = APreferences.Keg.MouseWheelZoomSingle;
            var syncBefore = APreferences.Keg.SynchronizeViewsMode;
            try
            {
                APreferences.Keg.HorizontalScrollbar = false;
                APreferences.Keg.HorizontalMouseWheel = true;
                APreferences.Keg.MouseWheelZoomSingle = APreferences.MouseWheelZoomEnum.Zoom;
                APreferences.Keg.SynchronizeViewsMode = APreferences.SynchronizeViewsModeEnum.Page;

                var panel = new PreferencePanelNavigationViewModel();
                Assert.Equal(APreferences.MouseWheelZoomEnum.Zoom, panel.SelectedSinglePageMode.Value);
                Assert.Equal(APreferences.SynchronizeViewsModeEnum.Page, panel.SelectedMode.Value);
                Assert.False(panel.EnableHorizontalMouseWheel);
                Assert.False(panel.EnableHorizontalMouseWheelEnabled);

                panel.EnableHorizontalScrollBar = true;
                panel.EnableHorizontalMouseWheel = true;
                panel.SelectedSinglePageMode = panel.SinglePageMode.First(i => i.Value == APreferences.MouseWheelZoomEnum.Scroll);
                panel.SelectedMode = panel.Mode.First(i => i.Value == APreferences.SynchronizeViewsModeEnum.Document);
                panel.UpdateSettings();

                Assert.True(APreferences.Keg.HorizontalScrollbar);
                Assert.True(APreferences.Keg.HorizontalMouseWheel);
                Assert.Equal(APreferences.MouseWheelZoomEnum.Scroll, APreferences.Keg.MouseWheelZoomSingle);
                Assert.Equal(APreferences.SynchronizeViewsModeEnum.Document, APreferences.Keg.SynchronizeViewsMode);
            }
            finally
            {
                APreferences.Keg.HorizontalScrollbar = scrollbarBefore;
                APreferences.Keg.HorizontalMouseWheel = wheelBefore;
                APreferences.Keg.MouseWheelZoomSingle = zoomBefore;
                APreferences.Keg.SynchronizeViewsMode = syncBefore;
            }
        }
    }
}
