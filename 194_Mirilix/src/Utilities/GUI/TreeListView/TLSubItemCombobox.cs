/*
 * A tree-list cell that offers a fixed array of choices and tracks the current choice as three
 * linked fields: the index, the item and the text. The constructor and the SelectedItem, Text and
 * AllowCustomText setters keep those fields in step. When custom text is allowed, the text may
 * hold a string that matches no item, and the index is then -1. Paint and PaintPopup both call
 * DoPaint, which draws DisplayString and, outside popups, an optional supplemental string picked
 * from SupplementalItems by the selected index. GetPreferredWidth uses the same lookup to size the
 * column.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
#endregion

namespace Mirilix.Utilities.GUI.TreeListView
{
    public class TLSubItemCombobox : ATLSubItem
    {
        //===========================================
        // Private members
        //===========================================

        private object[] m_oAvailableItems;
        private object m_oSelectedItem;
        /// <summary>
        /// This is -1 when nothing is selected, and otherwise a valid position in
        /// m_oAvailableItems; the same number picks the matching entry of m_oSupplementalItems.
        /// </summary>
        private int m_iSelectedIndex;
        /// <summary>
        /// This holds the selected item's ToString, a free string when custom text is allowed, or
        /// the empty string.
        /// </summary>
        private string m_sText;
        private bool m_bAllowCustomText;
        /// <summary>
        /// Entries are looked up by the selected index, and a null list means no supplement is
        /// drawn or measured.
        /// </summary>
        private List<string> m_oSupplementalItems;

        //===========================================
        // Constructor
        //===========================================

        public TLSubItemCombobox(object[] pItems, int pIndex, bool pAllowCustomText)
        {
            m_oAvailableItems = pItems;
            // A null or empty item array, or an index outside it, leaves the cell with no
            // selection and empty text; for example, three items with pIndex 3 give index -1.
            if ((m_oAvailableItems != null) && (m_oAvailableItems.Length > 0) && (pIndex >= 0) &&
                (pIndex < m_oAvailableItems.Length))
            {
                m_iSelectedIndex = pIndex;
                m_oSelectedItem = pItems[m_iSelectedIndex];
                m_sText = m_oSelectedItem.ToString();
            }
            else
            {
                m_iSelectedIndex = -1;
                m_oSelectedItem = null;
                m_sText = string.Empty;
            }
            m_oSupplementalItems = null;
            m_bAllowCustomText = pAllowCustomText;
        }

        //===========================================
        // Properties
        //===========================================

        public override int Height
        {
            get
            {
                string pText = DisplayString();
                // Only text that contains a carriage return is measured; single-line text uses the
                // view's standard row height. For example, "A\rB" is measured against Width, and
                // one border is added at the top and one at the bottom.
                if (pText.IndexOf('\r') < 0)
                {
                    return m_oTLView.StandardTextHeight;
                }
                var pSize = DrawingUtil.MeasureText(m_oParent.Font, pText, Width);
                return pSize.Height + (2*DrawingUtil.TEXT_BORDER);
            }
        }

        public object SelectedItem
        {
            get { return m_oSelectedItem; }
            set
            {
                // Items are matched with Equals, and the first equal entry in the array wins.
                for (int i = 0; i < m_oAvailableItems.Length; i++)
                {
                    object cItem = m_oAvailableItems[i];
                    if (cItem.Equals(value))
                    {
                        m_iSelectedIndex = i;
                        m_oSelectedItem = cItem;
                        m_sText = m_oSelectedItem.ToString();
                        return;
                    }
                }
                // No match clears the index, item and text, so no supplemental string is drawn.
                m_iSelectedIndex = -1;
                m_oSelectedItem = null;
                m_sText = string.Empty;
            }
        }

        public string Text
        {
            get { return m_sText; }
            set
            {
                // Items are matched on their ToString rather than on identity, and the first item
                // whose string equals the value is selected.
                for (int i = 0; i < m_oAvailableItems.Length; i++)
                {
                    object cItem = m_oAvailableItems[i];
                    if (cItem.ToString() == value)
                    {
                        m_iSelectedIndex = i;
                        m_oSelectedItem = cItem;
                        m_sText = value;
                        return;
                    }
                }
                m_iSelectedIndex = -1;
                m_oSelectedItem = null;
                // Unmatched text is kept only when custom text is allowed; the selection is
                // cleared either way, so custom text never shows a supplemental string.
                if (m_bAllowCustomText)
                {
                    m_sText = value;
                    return;
                }
                m_sText = string.Empty;
            }
        }

        public bool AllowCustomText
        {
            get { return m_bAllowCustomText; }
            set
            {
                // Turning custom text on changes nothing else; turning it off keeps the current
                // text only if it still equals some item's string, and otherwise clears the
                // selection.
                if (m_bAllowCustomText != value)
                {
                    m_bAllowCustomText = value;
                    if (!m_bAllowCustomText)
                    {
                        foreach (object cItem in m_oAvailableItems)
                        {
                            if (cItem.ToString() == m_sText)
                            {
                                return;
                            }
                        }
                        m_iSelectedIndex = -1;
                        m_oSelectedItem = null;
                        m_sText = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// The list is stored as given; a list shorter than the item array gives no supplement for
        /// selected indices past its end.
        /// </summary>
        public List<string> SupplementalItems
        {
            get { return m_oSupplementalItems; }
            set { m_oSupplementalItems = value; }
        }

        public object[] Items
        {
            get { return m_oAvailableItems; }
        }

        //===========================================
        // Public methods
        //===========================================

        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive,
                                        bool pAllowMultiline)
        {
            // Popup painting passes pPopup as true, which suppresses the supplement and the last
            // DrawText flag.
            DoPaint(g, pRectangle, pForeColor, pActive, true);
        }

        public override void Paint(Graphics g, bool pActive)
        {
            // Row painting uses the cell's own Rectangle and the parent row's text color.
            DoPaint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
        }

        public void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pPopup)
        {
            String pText = DisplayString();
            // An empty display string draws nothing at all, so no supplement is drawn either.
            if (!string.IsNullOrEmpty(pText))
            {
                String pSupplement = string.Empty;
                if (!pPopup && (m_oSupplementalItems != null))
                {
                    if ((m_iSelectedIndex >= 0) && (m_iSelectedIndex < m_oSupplementalItems.Count))
                    {
                        pSupplement = m_oSupplementalItems[m_iSelectedIndex];
                    }
                }
                Rectangle pRect = pRectangle;
                // The final flag is set only when painting in the row and the parent row is not of
                // standard height.
                DrawingUtil.DrawText(g, m_oParent.Font, pText, pRect, pForeColor, true,
                                     (!pPopup) && (!m_oParent.IsStandardHeight));
                if (!string.IsNullOrEmpty(pSupplement))
                {
                    // The supplement is drawn, with the extra trailing argument, only when both
                    // measured widths fit together in the rectangle. For example, text of width 80
                    // and a supplement of width 30 fit a 120-wide cell, but in a 100-wide cell the
                    // supplement is dropped.
                    Size pSize1 = DrawingUtil.MeasureText(g, m_oParent.Font, pText, pRect.Width);
                    Size pSize2 = DrawingUtil.MeasureText(g, m_oParent.Font, pSupplement, pRect.Width);
                    if ((pSize1.Width + pSize2.Width) <= pRectangle.Width)
                    {
                        DrawingUtil.DrawText(g, m_oParent.Font, pSupplement, pRect, pForeColor, true,
                                             (!pPopup) && (!m_oParent.IsStandardHeight), true);
                    }
                }
            }
        }

        //===========================================
        // Public members
        //===========================================

        /// <summary>
        /// Compare this TLSubItemCombobox to another to see if they equal.  Two TLSubItemComboboxes
        /// are equal if their selected items are equal
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>True if both objects have the same selected item</returns>
        public override bool Equals(object obj)
        {
            // Two cells with no selection compare equal even if their texts differ; otherwise the
            // other cell's selected item decides through its own Equals.
            var other = obj as TLSubItemCombobox;
            if (other == null)
            {
                return false;
            }
            object cOtherItem = other.SelectedItem;
            if (cOtherItem == null)
            {
                return (m_oSelectedItem == null);
            }
            if (m_oSelectedItem == null)
            {
                return false;
            }
            return cOtherItem.Equals(m_oSelectedItem);
        }

        /// <summary>
        /// For overridden Equals function.  Any object that overrides the Equals function must also have
        /// this function overridden.  We just call on the base object's GetHashCode.
        /// </summary>
        /// <returns>This object's hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // This returns the current text, which may be custom text that matches no item.
            return m_sText;
        }

        /// <summary>
        /// A virtual method that returns the string displayed for this cell.
        /// </summary>
        /// <returns>A string to be displayed for this cell</returns>
        public virtual string DisplayString()
        {
            // Height, painting and width measuring all read this, so an override changes what is
            // drawn and measured while the stored text stays the same.
            return m_sText;
        }

        /// <summary>
        /// Function for determining what the width would be for this column if it would
        /// be autosized.
        /// </summary>
        /// <returns>Width of the column if it would be autosized</returns>
        public override int GetPreferredWidth()
        {
            // The result is the measured width of the display string, plus the supplement's width
            // when the selected index has a non-empty supplement; for example, 80 plus 30 gives
            // 110.
            Size pSize = DrawingUtil.MeasureText(m_oParent.Font, DisplayString(), Width);
            if (m_oSupplementalItems != null)
            {
                if ((m_iSelectedIndex >= 0) && (m_iSelectedIndex < m_oSupplementalItems.Count))
                {
                    string pSupplement = m_oSupplementalItems[m_iSelectedIndex];
                    if (!string.IsNullOrEmpty(pSupplement))
                    {
                        Size pSize2 = DrawingUtil.MeasureText(m_oParent.Font, pSupplement, Width);
                        return pSize.Width + pSize2.Width;
                    }
                }
            }
            return pSize.Width;
        }

        /// <summary>
        /// Return a shallow copy of the ATLSubItem
        /// </summary>
        /// <returns>A new copy of this TLSubItemCombobox</returns>
        public override ATLSubItem Clone()
        {
            // The selection is carried over by position; if the selected item is not in the list
            // the index is -1 and the copy starts with no selection, but keeps the text.
            var pNewItem = new TLSubItemCombobox(m_oAvailableItems,
                                                 Array.IndexOf(m_oAvailableItems, m_oSelectedItem), m_bAllowCustomText);
            // The text is set after construction, so custom text, or text the constructor would
            // have cleared, carries over to the copy.
            pNewItem.m_sText = m_sText;
            pNewItem.m_oTLView = m_oTLView;
            // The copy has no parent row until one is assigned; the view, location, width,
            // read-only flag and column are copied over.
            pNewItem.m_oParent = null;
            pNewItem.m_oLocation = m_oLocation;
            pNewItem.m_iWidth = m_iWidth;
            pNewItem.m_bReadOnly = m_bReadOnly;
            pNewItem.m_oColumn = m_oColumn;
            return pNewItem;
        }
    }
}
