/*
 * Models one row of the line-style combo box: a real line style, a placeholder for a missing
 * style, or a plain text row of a given kind. The stored object's runtime type decides how the row
 * is drawn. Styles go to a renderer made by ALineStyleRenderer.CreateRenderer, missing items are
 * written in red, a Manage row shows its text above a localized prompt, and header rows show bold
 * centred text. Header rows and disabled rows report themselves as not selectable, and the italic
 * and bold fonts are shared by every instance and built on first use.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle;
using static Mirilix.Windows.UI.Themes.BBTheme;
using static Mirilix.Windows.Tabs.PropertyPanels.Line.ALineSet;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
    /// <summary>
    /// Represents a line pattern in a combo box of styles.
    /// </summary>
    public class LineStyleItem2 : AStyleItem
    {
        /// <summary>
        /// The kind of a text row. NA is also used for style and missing-item rows, and an NA text
        /// row draws nothing.
        /// </summary>
        public enum StringTypeEnu
        {
            NA,
            Manage,
            HeaderBuiltIn,
            HeaderCustom
        }

        /// <summary>
        /// Private stuff.
        /// </summary>
        private static Font ITALIC_FONT = null;
        /// <summary>
        /// Like ITALIC_FONT above, this is static: it is made once from the font of the first row
        /// that needs it and reused for every later row, even if later rows use a different font.
        /// </summary>
        private static Font BOLD_FONT = null;
        /// <summary>
        /// Holds an ILineStyle, a LineSetMissingItem or a string depending on the constructor used.
        /// The drawing code and LineStyle test its runtime type rather than m_eType.
        /// </summary>
        private readonly object m_oLineStyleObj;
        private readonly StringTypeEnu m_eType;

        /// <summary>
        /// Creates an item for a line style.
        /// </summary>
        public LineStyleItem2(ILineStyle pLineStyle, bool pIsEnabled = true)
            : base()
        {
            m_oLineStyleObj = pLineStyle;
            m_eType = StringTypeEnu.NA;
            IsEnabled = pIsEnabled;
        }

        /// <summary>
        /// Text rows: pType decides how the text is drawn and whether the row is selectable.
        /// </summary>
        public LineStyleItem2(string pString, StringTypeEnu pType, bool pIsEnabled = true)
            : base()
        {
            m_oLineStyleObj = pString;
            m_eType = pType;
            IsEnabled = pIsEnabled;
        }

        public LineStyleItem2(LineSetMissingItem pMissingItem, bool pIsEnabled = true)
        {
            m_oLineStyleObj = pMissingItem;
            m_eType = StringTypeEnu.NA;
            IsEnabled = pIsEnabled;
        }

        #region Public Properties

        /// <summary>
        /// Null for missing-item and text rows, because the as-cast fails for them.
        /// </summary>
        public ILineStyle LineStyle
        {
            get
            {
                return (m_oLineStyleObj as ILineStyle);
            }
        }

        /// <summary>
        /// The underlying object (ILineStyle, LineSetMissingItem or string).
        /// </summary>
        public object LineStyleObj
        {
            get { return m_oLineStyleObj; }
        }

        /// <summary>
        /// Allows or prevents the item from being selected.
        /// </summary>
        public override bool Selectable
        {
            // Header rows are never selectable; any other row is selectable exactly when it is
            // enabled.
            get { return (m_eType != StringTypeEnu.HeaderBuiltIn && m_eType != StringTypeEnu.HeaderCustom && IsEnabled); }
        }

        internal StringTypeEnu Type
        {
            get { return m_eType; }
        }

        /// <summary>
        /// Bool determining if the item is enabled or not, set via constructor.
        /// </summary>
        internal bool IsEnabled
        {
            get;
            private set;
        }

        #endregion Public Properties 

        #region Internal Methods

        public override void DrawItem(DrawItemEventArgs e)
        {
            // Passing IsEnabled makes the combined enabled state in the overload equal to
            // IsEnabled itself.
            DrawItem(e, true, IsEnabled);
        }

        /// <summary>
        /// Draws the item.
        /// </summary>
        internal void DrawItem(DrawItemEventArgs e, bool pDrawBackground, bool pIsEnabled = true)
        {
            // An index of -1 means the control has no item to draw, so nothing is painted.
            if (e.Index > -1)
            {
                var oFont = e.Font;
                // If either flag is false, the row is drawn as disabled.
                bool bEnabled = IsEnabled && pIsEnabled;
                ILineStyle oStyle = m_oLineStyleObj as ILineStyle;
                if (oStyle != null)
                {
                    if (ITALIC_FONT == null)
                    {
                        ITALIC_FONT = new Font(oFont, FontStyle.Italic);
                    }
                    // The renderer is passed the item's enabled state combined with pIsEnabled.
                    // CreateRenderer throws for style types other than
                    // built-in and custom.
                    ALineStyleRenderer.CreateRenderer(oStyle).DrawItem(e, oFont, ITALIC_FONT, pDrawBackground, bEnabled);
                }
                else if (m_oLineStyleObj is LineSetMissingItem)
                {
                    // A missing item always gets a white background and red centred text from its
                    // ToString, whatever the row state.
                    if (pDrawBackground)
                    {
                        e.Graphics.FillRectangle(Brushes.White, e.Bounds);
                    }

                    System.Windows.Forms.TextRenderer.DrawText(e.Graphics,
                                                               m_oLineStyleObj.ToString(),
                                                               oFont,
                                                               e.Bounds,
                                                               Theme.RedColor,
                                                               TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
                else
                {
                    string strValue = m_oLineStyleObj as string;
                    if (strValue != null)
                    {
                        if (m_eType == StringTypeEnu.Manage)
                        {
                            if (ITALIC_FONT == null)
                            {
                                ITALIC_FONT = new Font(oFont, FontStyle.Italic);
                            }

                            bool bSelected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);

                            Color oBackColor = bEnabled ? e.BackColor : Theme.UIBackgroundColor;

                            Color oTextColor = bEnabled ? e.ForeColor : Theme.DisabledColor;
                            // The prompt uses the normal text colour only when the row is both
                            // selected and enabled; otherwise it stays in the disabled colour.
                            Color oMessageColor = bSelected && bEnabled ? e.ForeColor : Theme.DisabledColor;

                            Rectangle oFirstLineRec;

                            if (pDrawBackground)
                            {
                                using (var oBackBrush = new SolidBrush(oBackColor))
                                {
                                    e.Graphics.FillRectangle(oBackBrush, e.Bounds);
                                }
                            }

                            //Manage
                            oFirstLineRec = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height / 2);
                            // The text takes the top half of the row; the rectangle then moves
                            // down by its own height so the prompt takes the bottom half. For a
                            // 40-pixel row these are Y to Y+20 and Y+20 to Y+40.
                            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, strValue, oFont, oFirstLineRec, oTextColor, TextFormatFlags.EndEllipsis);

                            //Click to add
                            oFirstLineRec.Y += oFirstLineRec.Height;
                            TextRenderer.DrawText(e.Graphics, CoreLoc.Translated.StrClickToAddMoreLineStyles, ITALIC_FONT, oFirstLineRec, oMessageColor, TextFormatFlags.EndEllipsis);
                        }
                        else if (m_eType == StringTypeEnu.HeaderBuiltIn || m_eType == StringTypeEnu.HeaderCustom)
                        {
                            if (BOLD_FONT == null)
                            {
                                BOLD_FONT = new Font(oFont, FontStyle.Bold);
                            }
                            // Header rows ignore the selection and enabled states and always use
                            // the theme background with the primary text colour.
                            if (pDrawBackground)
                            {
                                using (var oBackBrush = new SolidBrush(Theme.UIBackgroundColor))
                                {
                                    e.Graphics.FillRectangle(oBackBrush, e.Bounds);
                                }
                            }

                            System.Windows.Forms.TextRenderer.DrawText(e.Graphics,
                                                                       strValue,
                                                                       BOLD_FONT,
                                                                       e.Bounds,
                                                                       Theme.PrimaryTextColor,
                                                                       TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                        }
                    }
                }
            }
        }

        #endregion Internal Methods
    }
}
