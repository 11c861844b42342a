extern alias revu100;
using System.Linq;
using DradeZa;
using Mirilix.Tests.Framework;
using Mirilix.Types.Core.Enums;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class PreferencePanelGridSnapTests
    {
        /// <summary>
        /// The preferences' grid and snap panel: it opens on the stored units and grid spacing; a
        /// change of unit converts the spacing into the new unit, clamped to that unit's largest
        /// spacing (5 cm), and OK stores the unit and spacing.
        /// </summary>
        [Fact]
        public void AnotherUnitConvertsTheSpacingAndOKStoresBoth()
        {
            Assert.NotNull(RedlineContainer.Host);
            var unitsBefore = APreferences.Keg.ApplicationUnits;
            float spacingBefore = APreferences.Keg.GridSpacing;
            try
            {
                APreferences.Keg.ApplicationUnits = UnitsEnu.Inches;
                APreferences.Keg.GridSpacing = 1f;
                var panel = new PreferencePanelGridSnapViewModel();
                Assert.Equal(UnitsEnu.Inches, panel.SelectedUnit.Value);
                Assert.Equal(1f, panel.GridSpacing);
                Assert.Equal(2f, panel.MaxGridSpacing);

                panel.SelectedUnit = panel.Units.Single(u => u.Value == UnitsEnu.Millimeters);
                Assert.Equal(25.4f, panel.GridSpacing, 3);
                Assert.Equal(50f, panel.MaxGridSpacing);

                panel.GridSpacing = 50f;
                panel.SelectedUnit = panel.Units.Single(u => u.Value == UnitsEnu.Centimeters);
                Assert.Equal(5f, panel.GridSpacing);

                panel.UpdateSettings();
                Assert.Equal(UnitsEnu.Centimeters, APreferences.Keg.ApplicationUnits);
                Assert.Equal(5f, APreferences.Keg.GridSpacing);
            }
            finally
            {
                APreferences.Keg.ApplicationUnits = unitsBefore;
                APreferences.Keg.GridSpacing = spacingBefore;
            }
        }
    }
}
