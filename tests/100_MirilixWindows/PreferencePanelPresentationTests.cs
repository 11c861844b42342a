extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelPresentationTests
    {
        /// <summary>
        /// The preferences' presentation panel: a transition that moves in or out offers those two
        /// directions, one without a direction turns the choice off, and on OK the transition
        /// chosen is stored.
        /// </summary>
        [Fact]
        public void DirectionsFollowTheTransitionAndOKStoresIt()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var transitionBefore = APreferences.Keg.PresentationPageTransition;
            var directionBefore = APreferences.Keg.PresentationDirection;
            try
            {
                APreferences.Keg.PresentationPageTransition = APreferences.PresentationTransitionEnum.Box;
                APreferences.Keg.PresentationDirection = APreferences.PresentationDirectionEnum.Out;

                var panel = new PreferencePanelPresentationViewModel();
                Assert.True(panel.DirectionEnabled);
                Assert.Equal(new[] { APreferences.PresentationDirectionEnum.In, APreferences.PresentationDirectionEnum.Out },
                    panel.DirectionItems.Select(d => d.Value).ToArray());

                panel.PageTransitionSelectedItem = panel.PageTransitionItems.First(t => t.Value == APreferences.PresentationTransitionEnum.Fade);
                Assert.False(panel.DirectionEnabled);
                Assert.Empty(panel.DirectionItems);

                panel.UpdateSettings();
                Assert.Equal(APreferences.PresentationTransitionEnum.Fade, APreferences.Keg.PresentationPageTransition);
            }
            finally
            {
                APreferences.Keg.PresentationPageTransition = transitionBefore;
                APreferences.Keg.PresentationDirection = directionBefore;
            }
        }
    }
}
