using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Admin
{
    /// <summary>
    /// Checked list box whose rows can be disabled: a disabled row is drawn greyed and its check state cannot be changed
    /// </summary>
    public class CheckedListBoxDisabledItems : CheckedListBox
    {
        private readonly List<int> m_oDisabledItems = new List<int>();

        /// <summary>
        /// Disables the row at the given index
        /// </summary>
        public void Disable(int pIndex)
        {
            if (!m_oDisabledItems.Contains(pIndex))
            {
                m_oDisabledItems.Add(pIndex);
                Invalidate();
            }
        }

        /// <summary>
        /// Enables every row again
        /// </summary>
        public void ClearDisabledItems()
        {
            m_oDisabledItems.Clear();
            Invalidate();
        }

        /// <summary>
        /// True when the row at the given index is disabled
        /// </summary>
        public bool IsDisabled(int pIndex)
        {
            return m_oDisabledItems.Contains(pIndex);
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            // A disabled row keeps its check state; handlers see no change.
            if (IsDisabled(ice.Index))
            {
                ice.NewValue = ice.CurrentValue;
                return;
            }
            base.OnItemCheck(ice);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0 && IsDisabled(e.Index))
            {
                DrawItemEventArgs eGreyed = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index,
                    (e.State & ~DrawItemState.Selected) | DrawItemState.Disabled, SystemColors.GrayText, BackColor);
                base.OnDrawItem(eGreyed);
                return;
            }
            base.OnDrawItem(e);
        }
    }
}
