/*
 * A placeholder cell that draws nothing, reports a preferred width of zero and has empty text,
 * while still taking the view's standard text height so the row keeps its normal size.
 */
#region

using System.Drawing;

#endregion

namespace Mirilix.Utilities.GUI.TreeListView
{
    public class TLSubItemNull : ATLSubItem
    {
        public TLSubItemNull()
        {
        }

        //===========================================
        // Properties
        //===========================================

        public override int Height
        {
            get { return m_oTLView.StandardTextHeight; }
        }

        public override void Paint(Graphics g, bool pActive)
        {
        }

        public override int GetPreferredWidth()
        {
            return 0;
        }

        public override ATLSubItem Clone()
        {
            // The copy keeps the view, location, width, read-only flag and column, but has no
            // parent until one is set.
            var pNewItem = new TLSubItemNull();
            pNewItem.m_oTLView = m_oTLView;
            pNewItem.m_oParent = null;
            pNewItem.m_oLocation = m_oLocation;
            pNewItem.m_iWidth = m_iWidth;
            pNewItem.m_bReadOnly = m_bReadOnly;
            pNewItem.m_oColumn = m_oColumn;
            return pNewItem;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
