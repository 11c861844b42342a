/*
 * Supplies a combo-box entry for one line width, with a label and an owner-drawn preview. DrawItem
 * colours the row by its state and writes the label centred in the row. It then draws the line at
 * the width's own pen thickness in two pieces, one on each side of the label. Equality compares
 * the stored width exactly.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle;
using static Mirilix.Windows.UI.Themes.BBTheme;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
    /// <summary>
    /// Represents a line width in a combo box of styles.
    /// </summary>
    public class LineWidthItem : AStyleItem
    {
        /// <summary>
        /// Private fields.
        /// </summary>
        private float m_fWidth;

        /// <summary>
        /// Creates an item for the given width.
        /// </summary>
        /// <param name="pWidth">The line width.</param>
        public LineWidthItem(float pWidth): base()
        {
            m_fWidth = pWidth;
        }

        #region Public Properties

        /// <summary>
        /// Gets the associated width.
        /// </summary>
        public float Width
        {
            get { return m_fWidth; }
        }

        /// <summary>
        /// Gets the string value for the width.
        /// </summary>
        public override string ToString()
        {
            // The quarter values get single-character fraction labels. Every other width uses
            // float.ToString, so 1.5 shows as "1.5" or "1,5" depending on the current culture.
            if (BBMath.Equals(m_fWidth, (float)0.25))
            {
                return "¼";
            }
            else if (BBMath.Equals(m_fWidth, (float)0.5))
            {
                return "½";
            }
            else if (BBMath.Equals(m_fWidth, (float)0.75))
            {
                return "¾";
            }
            else
            {
                return m_fWidth.ToString();
            }
        }
        #endregion Public Properties

        #region internal Methods

        /// <summary>
        /// Draws the item.
        /// </summary>
        public override void DrawItem(DrawItemEventArgs e)
        {
            Color cColor;
            Brush oBrush = null;

            // A selected row is filled with the focus colour and a disabled one with the system
            // control colour. A normal row gets no fill and keeps whatever is already behind it.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                cColor = Theme.UIForegroundColor;
                oBrush = new SolidBrush(Theme.ItemFocusedColor);
            }
            else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                cColor = Color.DarkGray;
                oBrush = new SolidBrush(SystemColors.Control);
            }
            else
            {
                cColor = Theme.PrimaryTextColor;
            }

            // Draw the background brush
            if (oBrush != null)
            {
                e.Graphics.FillRectangle(oBrush, e.Bounds);
            }

            // Draw the line width
            Pen oPen = new Pen(cColor, m_fWidth);            
            SolidBrush oFillbrush = new SolidBrush(cColor);

            // 3 UI units, scaled for the display, are left free at each end of the row.
            int nBorder = FormsUtil.ScaleUIHiRes(3);
            Point p1 = new Point(e.Bounds.X + nBorder, e.Bounds.Height / 2 + e.Bounds.Y);
            Point p2 = new Point(e.Bounds.X + e.Bounds.Width - nBorder, e.Bounds.Height / 2 + e.Bounds.Y);

            e.Graphics.SmoothingMode = SmoothingMode.None;

            string strText = ToString();
            
            // The label font comes from the application's parent window, which this cast requires
            // to be a Control.
            Font oFont = ((Control)Mirilix.Framework.Redline.Core.ParentWindow).Font;
            Size oTextSize = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, strText, oFont);

            // The label is centred both horizontally and vertically in the row.
            Rectangle oTextRectangle = new Rectangle(
                e.Bounds.X + (e.Bounds.Width - oTextSize.Width) / 2,
                e.Bounds.Y + (e.Bounds.Height - oTextSize.Height) / 2,
                oTextSize.Width,
                oTextSize.Height);

            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, 
                                                       strText,
                                                       oFont,
                                                       oTextRectangle,
                                                       cColor);

            // A zero width draws only the label. Otherwise the left piece runs from the left
            // border to 2 pixels before the label, and the right piece from the right border to 2
            // pixels after it. For a row at X 0 that is 100 wide, with border 3 and a 20-pixel
            // label at X 40, the pieces span 3–38 and 62–97.
            if (m_fWidth > 0)
            {
                e.Graphics.DrawLine(oPen, p1, new Point(oTextRectangle.X - 2, p1.Y));
                e.Graphics.DrawLine(oPen, p2, new Point(oTextRectangle.X + oTextRectangle.Width + 2, p2.Y));
            }

            // Free memory.
            if (oBrush != null)
            {
                oBrush.Dispose();
            }

            oPen.Dispose();
            oFillbrush.Dispose();
        }
        #endregion internal Methods

        #region Override Methods

        /// <summary>
        /// Check if class objects are same.
        /// </summary>
        /// <param name="obj">Other object to compare with.</param>
        public override bool Equals(object obj)
        {
            return obj is LineWidthItem && (obj as LineWidthItem).Width == m_fWidth;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Override Methods
    }
}
