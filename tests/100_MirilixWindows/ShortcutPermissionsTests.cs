extern alias revu100;
using System.Windows.Forms;
using revu100::Mirilix.Windows;
using Mirilix.Windows.User;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class ShortcutPermissionsTests
    {
        /// <summary>
        /// The shortcut editor asks whether a pressed key may be assigned: keys the program keeps
        /// are fixed, keys it never hands out are forbidden, other keys are free. A keypad key is
        /// first mapped to its main-keyboard key, as the editor does, and then matches that key.
        /// </summary>
        [Fact]
        public void PressedKeysAreFixedForbiddenOrFree()
        {
            var permissions = new ShortcutPermissions();

            Assert.True(permissions.IsShortcutFixed(new KeyboardShortcutWin(Keys.C | Keys.Control)));
            Assert.True(permissions.IsShortcutForbidden(new KeyboardShortcutWin(Keys.Space)));

            var free = new KeyboardShortcutWin(Keys.K | Keys.Control | Keys.Shift);
            Assert.False(permissions.IsShortcutFixed(free));
            Assert.False(permissions.IsShortcutForbidden(free));

            Assert.True(KeyboardShortcutWin.MappedNumericKeypadKey(Keys.Add, out var mapped));
            Assert.True(permissions.IsShortcutFixed(new KeyboardShortcutWin(mapped | Keys.Control)));
            Assert.False(KeyboardShortcutWin.MappedNumericKeypadKey(Keys.K, out _));
        }
    }
}
