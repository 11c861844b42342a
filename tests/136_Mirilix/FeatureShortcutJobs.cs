using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.User;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Windows.User;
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

        // The shortcut editor saves the program's current shortcuts to a file, and the file read back gives each
        // feature key the shortcuts it had.
        [Fact]
        public void Saved_shortcuts_read_back_under_their_feature_key()
        {
            FeatureManager features = Redline.Core.FeatureManager;
            string key = "Test.SavedShortcut." + Guid.NewGuid().ToString("N");
            Keys keys = Keys.Control | Keys.Shift | Keys.F7;
            features.Register(key, "Test", (s, e) => { }, keys);
            string path = Path.Combine(Path.GetTempPath(), key + ".txt");
            try
            {
                var mapper = new KeyboardShortcutMapper(features.GetCurrentShortcuts(), features,
                    features.KeyboardShortcutLoaderWin, features.KeyboardShortcutLoaderWin, null);
                Assert.True(features.KeyboardShortcutLoaderWin.SaveKeyboardShortcutsAs(path, mapper));

                var read = features.KeyboardShortcutLoaderWin.GetKeyboardShortcutsFromFile(path);
                Assert.Equal(new[] { new KeyboardShortcutWin(keys).GetShortcutString() },
                    read[key].Select(k => k.GetShortcutString()).ToArray());
                Assert.Null(features.KeyboardShortcutLoaderWin.GetKeyboardShortcutsFromFile(path + ".missing"));
            }
            finally
            {
                features.Unregister(keys);
                File.Delete(path);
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
