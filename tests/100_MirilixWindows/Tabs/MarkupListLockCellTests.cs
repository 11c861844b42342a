extern alias revu100;
using Mirilix.Core.Localization;
using Mirilix.Utilities.GUI.TreeListView;
using revu100::Mirilix.Windows.Tabs.Markup;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class MarkupListLockCellTests
    {
        /// <summary>
        /// The markup list's Lock cell reads as the localized Locked/Unlocked word (what the list
        /// sorts and copies by); a read-only cell (a markup the user may not change) keeps its state
        /// when toggled, and its copy keeps both the state and the read-only flag.
        /// </summary>
        [Fact]
        public void LockCellsReadAsLockedOrUnlockedAndAReadOnlyOneCannotBeToggled()
        {
            var locked = new TLSubItemLockBox(true, true);
            var unlocked = new TLSubItemLockBox(false, false);

            Assert.Equal(CoreLoc.Translated.StrLocked, locked.ToString());
            Assert.Equal(CoreLoc.Translated.StrUnlocked, unlocked.ToString());
            Assert.NotEqual(locked.ToString(), unlocked.ToString());

            locked.Toggle();
            Assert.True(locked.Checked);
            unlocked.Toggle();
            Assert.True(unlocked.Checked);
            Assert.Equal(CoreLoc.Translated.StrLocked, unlocked.ToString());

            ATLSubItem copy = locked.Clone();
            Assert.IsType<TLSubItemLockBox>(copy);
            Assert.True(((TLSubItemLockBox)copy).Checked);
            Assert.True(copy.ReadOnly);
            Assert.Equal(CoreLoc.Translated.StrLocked, copy.ToString());
        }
    }
}
