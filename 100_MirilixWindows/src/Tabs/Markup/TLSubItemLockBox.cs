using Mirilix.Core.Localization;
using Mirilix.Windows.UI.Themes;
using Mirilix.Utilities.GUI.TreeListView;
using System.Drawing;

namespace Mirilix.Windows.Tabs.Markup
{
    /// <summary>
    /// Represents a lock checkbox subitem of a TLNode.
    /// </summary>
    public class TLSubItemLockBox : TLSubItemCheckbox
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pChecked">True to display the subitem as checked</param>
        public TLSubItemLockBox(bool pChecked, bool pReadOnly)
            : base(pChecked)
        {
            // Read-only is set after the base constructor runs, so it replaces whatever default
            // the base gives.
            m_bReadOnly = pReadOnly;
        }

        /// <summary>
        /// The lock image used for subitem Measure, Paint, and MouseDown functionality.
        /// </summary>
        protected override Image CheckImage
        {
            get { return BBTheme.Theme.Images.LayerLock; }
        }
        /// <summary>
        /// Sorting and copying use the localized Locked or Unlocked word, not the checked flag.
        /// </summary>
        public override string ToString()
        {
            if (m_bChecked)
                return CoreLoc.Translated.StrLocked;
            else
                return CoreLoc.Translated.StrUnlocked;
        }

        public override ATLSubItem Clone()
        {
            return new TLSubItemLockBox(m_bChecked, m_bReadOnly)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_oColumn = m_oColumn
            };
        }
    }
}
