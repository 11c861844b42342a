/*
 * Shows a page label as text but sorts by the page's index instead of the label. The index is
 * fixed at construction and carried into clones.
 */
using Mirilix.Utilities.GUI.TreeListView;
using System;

namespace Mirilix.Windows.Tabs.Markup
{
    /// <summary>
    /// Represents a "PageBox" subitem of a TLNode.
    /// </summary>
    public class TLSubItemPageBox : TLSubItemTextbox
    {
        private int m_iPageIndex;

        public TLSubItemPageBox(string pPageLabel, int pIndex)
            : base(pPageLabel, false)
        {
            m_iPageIndex = pIndex;
        }

        public int PageIndex
        {
            get { return m_iPageIndex; }
        }

        public override int CompareTo(object obj)
        {
            TLSubItemPageBox tlspb = obj as TLSubItemPageBox;
            // This item sorts before any object that is not a page box.
            if (tlspb == null)
                return -1;

            // Labels "10" and "9" with indices 9 and 8 sort by index, so "9" comes first whatever
            // the text.
            return m_iPageIndex.CompareTo(tlspb.m_iPageIndex);
        }

        public override ATLSubItem Clone()
        {
            // The clone keeps the label and index; its parent is left null for the new node.
            return new TLSubItemPageBox(m_sText, m_iPageIndex)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn
            };
        }
    }
}
