/*
 * Holds one chosen value from a drop-down list in a tree-list cell, with the text shown for it and
 * optional supplemental text drawn right-aligned beside it. The list of choices is not stored
 * here: RetrieveItems asks the shared cache for the column and subject each time. Height,
 * preferred width and painting all work from DisplayString, which adds the visible child count
 * when the base child-count flag is set. Equality compares the values, and also the text when
 * custom text is allowed.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Columns;
using DradeZa.Measurement;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Markup
{
    /// <summary>
    /// Represents a drop-down list subitem of a TLNode.
    /// </summary>
    public class TLSubItemComboboxLazy : ATLSubItem
    {
        /// <summary>
        /// The chosen value; null when nothing is chosen, or after custom text is switched off
        /// while the text differed from the value.
        /// </summary>
        object _itemValue;
        /// <summary>
        /// Starts as the value's string form and can differ from it only through the Text setter
        /// while custom text is allowed.
        /// </summary>
        string _itemText;
        /// <summary>
        /// Extra text drawn right-aligned in the cell, never in popups; empty rather than null
        /// after construction.
        /// </summary>
        string _supplementalItem;
        bool _allowCustomText;
        private readonly BSIColumnItemChoice _column;
        private readonly string _subject;
        private readonly ChoiceColumnCache _cache;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pItem">The string to display in the subitem</param>
        public TLSubItemComboboxLazy(object pItem, string pSupplementalItem, bool pAllowCustomText, ChoiceColumnCache pCache, BSIColumnItemChoice pCol, string pSubject)
        {
            _itemValue = pItem;
            // A null value gives empty text, so measuring and drawing never receive null.
            _itemText = pItem?.ToString() ?? string.Empty;
            _supplementalItem = pSupplementalItem ?? string.Empty;
            _allowCustomText = pAllowCustomText;
            _column = pCol;
            _subject = pSubject;
            _cache = pCache;
        }

        public override int Height
        {
            get
            {
                string displayStr = DisplayString();
                // A carriage return marks multi-line text; without one the standard text height
                // plus a border above and below is returned without measuring.
                if (displayStr.IndexOf('\r') < 0)
                {
                    //single line
                    return m_oTLView.StandardTextHeight + 2 * DrawingUtil.TEXT_BORDER;
                }
                else
                {
                    //Multi-line, need to measure the string and determine what the size is
                    Size textSize = DrawingUtil.MeasureText(m_oParent.Font, displayStr, Width, TextFormatFlags.Default);
                    return textSize.Height + 2 * DrawingUtil.TEXT_BORDER;
                }
            }
        }
        public string Text
        {
            get { return _itemText ?? string.Empty; }
            set
            {
                // When custom text is off the assignment is dropped silently, so the text keeps
                // matching the value.
                if (_allowCustomText)
                    _itemText = value;
            }
        }

        public bool AllowCustomText
        {
            get
            {
                return _allowCustomText;
            }
            set
            {
                if (_allowCustomText != value)
                {
                    _allowCustomText = value;
                    if (!_allowCustomText)
                    {
                        // Turning custom text off keeps the selection only if the text still
                        // equals the value's string form; otherwise value, text and supplemental
                        // text are cleared, e.g. value "A" with edited text "B" becomes empty.
                        if (_itemText != (_itemValue?.ToString() ?? string.Empty))
                        {
                            _itemValue = null;
                            _itemText = string.Empty;
                            _supplementalItem = string.Empty;
                        }
                    }
                }
            }
        }

        public object ItemValue
        {
            get { return _itemValue; }
        }

        public List<object> RetrieveItems()
        {
            // Every call goes to the cache, so the choices reflect whatever the cache holds for
            // this column and subject at that moment.
            return _cache.GetChoiceColumnItemValues(_column, _subject);
        }

        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            DoPaint(g, pRectangle, pForeColor, pActive, true);
        }
        public override void Paint(Graphics g, bool pActive)
        {
            DoPaint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
        }

        public void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pPopup)
        {
            string displayString = DisplayString();
            if (!string.IsNullOrEmpty(displayString))
            {
                string supplementalText = string.Empty;
                // Supplemental text is drawn only in the cell itself, not in the popup.
                if (!pPopup && !string.IsNullOrEmpty(_supplementalItem))
                {
                    supplementalText = _supplementalItem;
                }

                Rectangle newRect = pRectangle;
                // Vertical centering applies only in the cell and only when the row is not of
                // standard height.
                DrawingUtil.DrawText(g, m_oParent.Font, displayString, newRect, pForeColor,  drawInMiddle: !pPopup && !m_oParent.IsStandardHeight);

                if (!string.IsNullOrEmpty(supplementalText))
                {
                    Size textSize = DrawingUtil.MeasureText(g, m_oParent.Font, displayString, newRect.Width, TextFormatFlags.Default);
                    Size supSize = DrawingUtil.MeasureText(g, m_oParent.Font, supplementalText, newRect.Width, TextFormatFlags.Default);
                    // The supplemental text is drawn only if both widths fit together, e.g. 80 +
                    // 30 fits a 120-pixel cell but not a 100-pixel one, so it never overlaps the
                    // main text.
                    if (textSize.Width + supSize.Width <= pRectangle.Width)
                        DrawingUtil.DrawText(g, m_oParent.Font, supplementalText, newRect, pForeColor, drawInMiddle: !pPopup && !m_oParent.IsStandardHeight, right:true);
                }
            }
        }
        public override bool Equals(object obj)
        {
            TLSubItemComboboxLazy cb = obj as TLSubItemComboboxLazy;
            if (cb == null) return false;

            // Text is compared only when this item allows custom text; the other item's setting is
            // not consulted.
            if (AllowCustomText && !cb.Text.Equals(Text)) return false;

            object o = cb.ItemValue;

            // Two null values are equal; a null value never equals a non-null one.
            if (o == null)
                return _itemValue == null;
            if (_itemValue == null)
                return false;

            return o.Equals(_itemValue);
        }

        public override int GetHashCode()
        {
            // The hash comes from the value's string form, not from the displayed text.
            return ToString().GetHashCode();
        }
        public override string ToString()
        {
            return _itemValue?.ToString() ?? string.Empty;
        }

        

        /// <summary>
        /// With the child-count flag set, "Red" with 3 visible children becomes "Red (3)".
        /// </summary>
        public virtual string DisplayString()
        {
            string displayString = _itemText;

            if (m_bShowChildCount)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(_itemText);
                sb.Append(" (");
                sb.Append(m_oParent.VisibleChildCount);
                sb.Append(")");

                displayString = sb.ToString();
            }

            return displayString;
        }

        public override int GetPreferredWidth()
        {
            var s = DisplayString();
            Size textSize = DrawingUtil.MeasureText(m_oParent.Font, s, this.Width, TextFormatFlags.Default);
            // The supplemental width is added so both texts fit side by side, matching the fit
            // test in DoPaint.
            if (!string.IsNullOrEmpty(_supplementalItem))
            {
                Size suppSize = DrawingUtil.MeasureText(m_oParent.Font, _supplementalItem, this.Width, TextFormatFlags.Default);
                return textSize.Width + suppSize.Width;
            }

            return textSize.Width;
        }

        public override ATLSubItem Clone()
        {
            // The clone is rebuilt from the value, so its text is the value's string form and not
            // any edited text; it shares the cache and column, and its parent is left null for the
            // new node to set.
            return new TLSubItemComboboxLazy(_itemValue, _supplementalItem, _allowCustomText, _cache, _column, _subject)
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
