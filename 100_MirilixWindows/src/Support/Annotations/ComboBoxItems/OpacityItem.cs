/*
 * Supplies a combo-box entry for one opacity value. DrawItem paints a grey checkerboard inside the
 * row and covers it with the state's background colour at the item's opacity, so the checkerboard
 * shows through in proportion. It then writes the value as a rounded percentage in the centre.
 * Equality and hashing both use the exact float value.
 */
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle;
using static Mirilix.Windows.UI.Themes.BBTheme;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
    /// <summary>
    /// Represents an opacity value in a combo box of styles.
    /// </summary>
    public class OpacityItem : AStyleItem
    {
        /// <summary>
        /// Private fields.
        /// </summary>
        private float m_fOpacity;

        /// <summary>
        /// Creates an item for the given opacity.
        /// </summary>
        /// <param name="pOpacity">The opacity, within 0..1.</param>
        public OpacityItem(float pOpacity): base()
        {
            m_fOpacity = pOpacity;
        }

        #region Public Properties

        /// <summary>
        /// Gets the opacity associated with the item.
        /// </summary>
        public float Opacity
        {
            get { return m_fOpacity; }
        }

        /// <summary>
        /// Gets the string value of the opacity.
        /// </summary>
        public override string ToString()
        {
            // The raw float text, not the percentage label that DrawItem draws.
            return m_fOpacity.ToString();
        }

        #endregion Public Properties
        #region Internal Methods

        /// <summary>
        /// Draws the item.
        /// </summary>
        public override void DrawItem(DrawItemEventArgs e)
        {
            Color cBackground;
            Brush oBrush = null;
            Color cTextColor;
            // The overlay alpha; a selected row forces it to 1, which hides the checkerboard
            // completely behind the focus colour. Opacity must lie in 0..1, because Color.FromArgb
            // throws ArgumentException for an alpha outside 0..255. For example, 0.5 gives alpha
            // 127 after truncation.
            float fAlpha = m_fOpacity;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                cBackground = Theme.ItemFocusedColor;
                oBrush = new SolidBrush(Theme.ItemFocusedColor);
                cTextColor = Theme.UIForegroundColor;
                fAlpha = 1.0f;
            }
            else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                // Disabled rows overlay dark grey at the item's opacity and write white text.
                cBackground = Color.DarkGray;
                oBrush = new SolidBrush(SystemColors.Control);
                cTextColor = Color.White;
            }
            else
            {
                cBackground = Theme.UIBackgroundColor;
                cTextColor = Theme.PrimaryTextColor;
            }

            // Draw the background brush
            if (oBrush != null)
            {
                e.Graphics.FillRectangle(oBrush, e.Bounds);
            }


            // Draw the checkered background
            Brush oFillbrush = new SolidBrush(Color.FromArgb((int)(fAlpha*255.0f), cBackground));

            // The pattern area is inset 3 pixels at the left and right and 1 pixel at the top and
            // bottom.
            Rectangle oBounds = new Rectangle(
                e.Bounds.X + 3,
                e.Bounds.Y + 1,
                e.Bounds.Width - 6,
                e.Bounds.Height - 2);

            int nCheckeredControlAreasX = 10;
            int nCheckeredControlAreasY = 2;

            // Clipping to the pattern area trims the extra row and column of cells that the loops
            // below produce, since both loops run up to their limit inclusive.
            e.Graphics.SetClip(oBounds);

            // Both divisions are integer divisions done before conversion to float. A 94×18 area
            // gives 9×9 cells, so 11 columns cover 99 pixels and 3 rows cover 27, and the clip
            // cuts the excess.
            float fSizeX = oBounds.Width / nCheckeredControlAreasX;
            float fSizeY = oBounds.Height / nCheckeredControlAreasY;

            for (int nPatternX = 0; nPatternX <= nCheckeredControlAreasX; ++nPatternX)
            {
                for (int nPatternY = 0; nPatternY <= nCheckeredControlAreasY; ++nPatternY)
                {
                    RectangleF oPatternBounds = new RectangleF(
                        nPatternX * fSizeX + oBounds.X,
                        nPatternY * fSizeY + oBounds.Y,
                        fSizeX,
                        fSizeY);

                    // Cells alternate by the parity of column plus row, which gives the
                    // checkerboard.
                    if ((nPatternX + nPatternY) % 2 == 1)
                    {
                        e.Graphics.FillRectangle(Brushes.DarkGray, oPatternBounds);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(Brushes.Gray, oPatternBounds);
                    }
                }
            }

            e.Graphics.ResetClip();

            // Draw the opacity brush
            e.Graphics.FillRectangle(oFillbrush, oBounds);
            
            // The label rounds the percentage, so 0.25 is shown as "25%".
            string strText = ((int)Math.Round(m_fOpacity * 100)).ToString() + "%";
            // The text is measured and drawn with the parent window's font, which requires that
            // window to be a Control, and is centred in the row.
            Size oTextSize = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, strText, ((Control)Mirilix.Framework.Redline.Core.ParentWindow).Font);

            Rectangle oTextRectangle = new Rectangle(
                e.Bounds.X + (e.Bounds.Width - oTextSize.Width) / 2,
                e.Bounds.Y + (e.Bounds.Height - oTextSize.Height) / 2,
                oTextSize.Width,
                oTextSize.Height);
                        
            System.Windows.Forms.TextRenderer.DrawText(e.Graphics,
                                                       strText,
                                                       ((Control)Mirilix.Framework.Redline.Core.ParentWindow).Font,
                                                       oTextRectangle,
                                                       cTextColor);

            // Free memory.
            if (oBrush != null)
            {
                oBrush.Dispose();
            }

            oFillbrush.Dispose();
        }
        #endregion Internal Methods

        #region Override Methods

        /// <summary>
        /// Check if class objects are same.
        /// </summary>
        /// <param name="obj">Other object to compare with.</param>
        public override bool Equals(object obj)
        {
            // Equality compares exact floats, and GetHashCode comes from the same value.
            return obj is OpacityItem && (obj as OpacityItem).Opacity == m_fOpacity;
        }

        public override int GetHashCode()
        {
            return m_fOpacity.GetHashCode();
        }

        #endregion Override Methods
    }
}
