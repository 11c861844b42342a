using System; using Mirilix.Core.Utilities.UI;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// A ListView with CheckBoxes, where per item CheckBoxes can be hidden and shown.
    /// </summary>
    public class ListViewWithHideableCheckBoxes : ListViewDoubleClick
    {
        /// <summary>
        /// Items whose checkbox is hidden. IsCheckboxVisible and OnItemCheck read this set, not the
        /// state image.
        /// </summary>
        private HashSet<ListViewItem> _hiddenListViewItems;
        private HashSet<ListViewItem> _hiddenCheckedListViewItems = new HashSet<ListViewItem>();
        private bool _isInWmCreate;

        /// <summary>
        /// Constructor
        /// </summary>
        public ListViewWithHideableCheckBoxes()
            : base()
        {
            CheckBoxes = true;
            DoubleClickDoesCheck = false;
            _hiddenListViewItems = new HashSet<ListViewItem>();
        }

        /// <summary>
        /// Sets a flag around the base WM_CREATE handling so callers can tell, through
        /// IsInWmCreate, that the window is being created.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0001: // WM_CREATE
                    _isInWmCreate = true;

                        base.WndProc(ref m);

                    _isInWmCreate = false;
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control is currently processing the WM_CREATE message.
        /// </summary>
        /// <value><c>true</c> WM_CREATE is being processed, <c>false</c> is not.</value>
        public bool IsInWmCreate { get { return _isInWmCreate; } }

        /// <summary>
        /// Sets CheckBox visibility for given ListViewItems.
        /// </summary>
        /// <param name="lvi"><see cref="ListViewItem"/>.</param>
        /// <param name="visible"><paramref name="lvi"/>'s CheckBox show.</param>
        public void SetCheckboxVisibility(ListViewItem lvi, bool visible)
        {
            // The set is updated on both sides of the state image change so it matches the last
            // call. Hiding an item twice is harmless because the HashSet ignores duplicates.
            bool isChecked = IsCheckboxVisible(lvi) ? lvi.Checked : _hiddenCheckedListViewItems.Contains(lvi);
            _hiddenCheckedListViewItems.Remove(lvi);

            if (visible)
            {
                _hiddenListViewItems.Remove(lvi);
            }

            lvi.StateImageIndex = (visible) ? (isChecked ? 1 : 0) : 3;

            if (!visible)
            {
                _hiddenListViewItems.Add(lvi);
                if (isChecked)
                {
                    _hiddenCheckedListViewItems.Add(lvi);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether <paramref name="lvi"/>'s CheckBox is visible.
        /// </summary>
        /// <param name="lvi"><see cref="ListViewItem"/>.</param>
        /// <returns><c>true</c> <paramref name="lvi"/>'s CheckBox is visible, <c>false</c> not</returns>
        public bool IsCheckboxVisible(ListViewItem lvi)
        {
            return !(_hiddenListViewItems.Contains(lvi));
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            ListViewItem lvi = Items[ice.Index];

            // A hidden checkbox keeps its value. NewValue is reset before base raises ItemCheck,
            // so handlers see no change.
            if (!IsCheckboxVisible(lvi))
            {
                ice.NewValue = ice.CurrentValue;
            }

            base.OnItemCheck(ice);
        }

    }
}
