using System;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.User;
using Xunit;

namespace Mirilix.Tests.Framework
{
    using Redline = Mirilix.Framework.Redline;

    // A feature's keyboard shortcut as the framework's input manager hands keys on: while the menus are reached
    // through keyboard accelerators, a shortcut that a menu claims as its accelerator is left to the menu.
    [Collection("Redline.Core")]
    public class FeatureShortcutJobs
    {
        private readonly RedlineContainer m_oHost = RedlineContainer.Host;

        [Fact]
        public void A_shortcut_claimed_as_a_menu_accelerator_is_left_to_the_menu()
        {
            FeatureManager features = Redline.Core.FeatureManager;
            int runs = 0;
            Keys keys = Keys.Alt | Keys.Q;
            features.Register("Test.MenuAccelerator." + Guid.NewGuid().ToString("N"), "Test", (s, e) => runs++, keys);
            bool accelerators = APreferences.Keg.AccessMenusViaKeyboardAccelerators;
            try
            {
                Assert.True(Press(keys));
                Assert.Equal(1, runs);

                features.AddAccessibilityKeys(keys);
                APreferences.Keg.AccessMenusViaKeyboardAccelerators = true;
                Assert.False(Press(keys));
                Assert.Equal(1, runs);

                APreferences.Keg.AccessMenusViaKeyboardAccelerators = false;
                Assert.True(Press(keys));
                Assert.Equal(2, runs);
            }
            finally
            {
                APreferences.Keg.AccessMenusViaKeyboardAccelerators = accelerators;
                features.ClearAccessibilityKeys();
                features.Unregister(keys);
            }
        }

        private static bool Press(Keys pKeys)
        {
            var down = new KeyEventArgs(pKeys);
            Redline.Core.InputManager.KeyDown(down);
            Redline.Core.InputManager.KeyUp(new KeyEventArgs(pKeys));
            return down.Handled;
        }
    }
}
