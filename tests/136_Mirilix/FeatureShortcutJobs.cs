using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Utilities.Redline;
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

        // A saved shortcut set that gives keys to a group's key: the group runs nothing, so the key is left unhandled.
        [Fact]
        public void A_saved_shortcut_for_a_group_key_is_left_unhandled()
        {
            FeatureManager features = Redline.Core.FeatureManager;
            string group = "Test.ShortcutGroup." + Guid.NewGuid().ToString("N");
            features.RegisterGroup(group, "Test");
            Keys keys = Keys.Control | Keys.Shift | Keys.F8;
            string path = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, "KeyboardShortcuts.txt");
            string saved = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                var mapper = new KeyboardShortcutMapper(features.GetCurrentShortcuts(), features,
                    features.KeyboardShortcutLoaderWin, features.KeyboardShortcutLoaderWin, null);
                Assert.True(features.KeyboardShortcutLoaderWin.SaveKeyboardShortcutsAs(path, mapper));
                File.AppendAllText(path, group + "\t" + new KeyboardShortcutWin(keys).GetShortcutString() + Environment.NewLine);
                features.LoadKeyboardShortCuts();

                Assert.False(Press(keys));
            }
            finally
            {
                features.Unregister(keys);
                if (saved != null)
                    File.WriteAllText(path, saved);
                else
                    File.Delete(path);
            }
        }

        // A group's menu item, built with a separator and without its locked member, frees each member's own item.
        [Fact]
        public void A_group_menu_item_frees_the_items_of_its_members()
        {
            FeatureManager features = Redline.Core.FeatureManager;
            string id = Guid.NewGuid().ToString("N");
            features.Register("Test.Locked." + id, "Locked", true, (s, e) => { });
            features.Register("Test.First." + id, "First", (s, e) => { });
            features.Register("Test.Second." + id, "Second", (s, e) => { });
            features.RegisterGroup("Test.Group." + id, "Group", "Test.Locked." + id, "Test.First." + id, "Test.Second." + id);
            FeatureGroup group = features.GetGroup("Test.Group." + id);
            group.SetSeparatorLocations(2);

            ToolStripMenuItem item = group.BuildMenuItem();
            Assert.Equal(3, item.DropDownItems.Count);
            ToolStripItem first = item.DropDownItems[0];
            ToolStripItem second = item.DropDownItems[2];

            Assert.True(group.Free(item));
            Assert.False(features["Test.First." + id].Free(first));
            Assert.False(features["Test.Second." + id].Free(second));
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
