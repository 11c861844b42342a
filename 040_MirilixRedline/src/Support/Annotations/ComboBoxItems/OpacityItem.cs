/*
 * Holds one opacity value as a combo box entry and owner-draws it as a grey checkerboard under a
 * fill of that opacity, with the value shown as a centred percentage. DrawItem picks colours from
 * the item state. A selected item gets a highlight background, and its swatch is drawn fully
 * opaque in the highlight colour. A disabled item gets the control colour behind it. Any other
 * item gets no background fill. Equals and GetHashCode both come from the stored value, so two
 * items with the same opacity match in list lookups.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.Support.Annotations.ComboBoxItems
{
    public class OpacityItem : AStyleItem //Available to SDK Clients
    {
        /// <summary>
        /// Stored as given. DrawItem uses it times 255 as an alpha, and Color.FromArgb throws for
        /// an alpha outside 0 to 255, so only values from 0 to 1 can be drawn.
        /// </summary>
        private Single m_fOpacity;

        #region Constructors
        public OpacityItem(Single pOpacity) //Available to SDK Clients
        {
            m_fOpacity = pOpacity;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the opacity value.
        /// </summary>
        public Single Opacity //Available to SDK Clients
        {
            get { return m_fOpacity; }
        }
        #endregion

        #region ToString
        public override String ToString()
        {
            return m_fOpacity.ToString();
        }
        #endregion

        #region DrawItem
        internal override void DrawItem(DrawItemEventArgs e)
        {
            Color drawColor;
            Brush backBrush = null;
            Color txtColor;
            // Kept apart from the field so the selected state can force full alpha while the label
            // still shows the stored value.
            Single textOpacity = m_fOpacity;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                drawColor = ColorUtil.BB_COLOR_TABLE.ToolbarHighlight;
                backBrush = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ToolbarHighlight);
                txtColor = txtColor = ColorUtil.BB_COLOR_TABLE.Control;
                textOpacity = 1;
            }
            else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                drawColor = Color.DarkGray;
                backBrush = new SolidBrush(System.Drawing.SystemColors.Control);
                txtColor = Color.White;
            }
            else
            {
                drawColor = Color.Black;
                txtColor = Color.White;
            }

            if (backBrush != null)
            {
                e.Graphics.FillRectangle(backBrush, e.Bounds);
            }
            // The alpha is truncated, not rounded: 0.5 gives 127.
            Brush tBrush = new SolidBrush(Color.FromArgb(
                                                    (Int32)(textOpacity * 255), drawColor));
            // Inset 3 px on the left and right and 1 px on the top and bottom inside the item
            // bounds.
            Rectangle r = new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 1, e.Bounds.Width - 6,
                                        e.Bounds.Height - 2);

            Int32 iDivX = 10;
            Int32 iDivY = 2;

            // Both operands are Int32, so the division truncates before conversion to Single. A
            // width of 95 gives cells of 9 px, which leaves the right 5 px with no checkerboard
            // while the fill still covers all of r.
            Single fTmpX = r.Width / iDivX;
            Single fTmpY = r.Height / iDivY;
            for (Int32 x = 0; x < iDivX; x++)
            {
                for (Int32 y = 0; y < iDivY; y++)
                {
                    RectangleF rf = new RectangleF(x * fTmpX + r.X,
                                                  y * fTmpY + r.Y, fTmpX, fTmpY);
                    if ((x + y) % 2 == 1)
                        e.Graphics.FillRectangle(Brushes.DarkGray, rf);
                    else
                        e.Graphics.FillRectangle(Brushes.Gray, rf);
                }
            }

            // Drawn over the checkerboard, so the squares show through in proportion to the
            // transparency.
            e.Graphics.FillRectangle(tBrush, r);

            // The label always uses the stored value, even when the swatch is forced opaque: 0.75
            // shows as "75%".
            String sText = ((Int32)Math.Round(m_fOpacity * 100)).ToString() + "%";
            Size s2 = TextRenderer.MeasureText(e.Graphics, sText, Redline.Instance.Font);
            // Centred on the full item bounds, not on the inset swatch rectangle.
            Rectangle r2 = new Rectangle(e.Bounds.X + (e.Bounds.Width - s2.Width) / 2,
                                        e.Bounds.Y + (e.Bounds.Height - s2.Height) / 2,
                                        s2.Width, s2.Height);
            TextRenderer.DrawText(e.Graphics, sText, Redline.Instance.Font, r2, txtColor);
            // Only brushes made here are disposed; the stock Brushes used for the checkerboard
            // must not be.
            if (backBrush != null)
            {
                backBrush.Dispose();
            }
            tBrush.Dispose();
        }
        #endregion

        #region Object
        public override Boolean Equals(Object obj)
        {
            // Equality is by exact opacity value, and the hash code comes from the same value.
            return (obj is OpacityItem && (obj as OpacityItem).Opacity == m_fOpacity);
        }
        public override Int32 GetHashCode()
        {
            return m_fOpacity.GetHashCode();
        }
        #endregion
    }
}
