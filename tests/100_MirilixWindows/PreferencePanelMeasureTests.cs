extern alias revu100;
using System.Runtime.Serialization;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelMeasureTests
    {
        /// <summary>
        /// The preferences' measure panel: a stored dynamic fill DPI that the drop-down does not
        /// list (so nothing is selected) is kept on OK, and the preferences after it are stored.
        /// </summary>
        [Fact]
        public void OKKeepsAStoredDpiThatTheListLacks()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            int dpiBefore = keg.RoomExtractionDPI;
            bool splitBefore = keg.SplitCountBySpace;
            var applicationBefore = revu100::Mirilix.Windows.Revu.Application;
            try
            {
                // The panel asks the application for a running room extraction after saving.
                revu100::Mirilix.Windows.Revu.Application = (revu100::Mirilix.Windows.Revu)FormatterServices.GetUninitializedObject(typeof(revu100::Mirilix.Windows.Revu));
                keg.RoomExtractionDPI = 200;
                keg.SplitCountBySpace = false;

                var panel = new PreferencePanelMeasureViewModel();
                Assert.Null(panel.SelectedDynamicFillInput);
                panel.AutomaticallySplitCountMeasurementsBySpace = true;
                panel.UpdateSettings();

                Assert.Equal(200, keg.RoomExtractionDPI);
                Assert.True(keg.SplitCountBySpace);
            }
            finally
            {
                revu100::Mirilix.Windows.Revu.Application = applicationBefore;
                keg.RoomExtractionDPI = dpiBefore;
                keg.SplitCountBySpace = splitBefore;
            }
        }
    }
}
