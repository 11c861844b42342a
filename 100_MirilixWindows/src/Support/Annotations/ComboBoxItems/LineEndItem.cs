/*
 * Supplies one combo-box entry for a line-end decoration, placed at either the start or the end of
 * a line, with a display name and an owner-drawn preview. DrawItem fills the row background and
 * draws a horizontal sample line across the row. It then asks the PDF graphics layer to build the
 * decoration path at one end of that line, mirrors the path vertically about the row's centre,
 * fills it for closed shapes and outlines it. Equality and hashing use only the decoration type.
 */
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle;
using static Mirilix.Windows.UI.Themes.BBTheme;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
    /// <summary>
    /// Represents a line end in a combo box of styles.
    /// </summary>
    public class LineEndItem : AStyleItem
    {
        /// <summary>
        /// Private fields.
        /// </summary>
        private LineEndEnum m_eLineEndEnu;
        /// <summary>
        /// True when the preview puts the decoration at the left point of the sample line, false
        /// when it goes at the right point; see DrawItem.
        /// </summary>
        private bool m_bStart;

        /// <summary>
        /// Creates an item for the given line end.
        /// </summary>
        public LineEndItem(LineEndEnum pLineEndEnu, bool pStart)
            : base()
        {
            m_eLineEndEnu = pLineEndEnu;
            m_bStart = pStart;
        }

        #region Public Properties

        /// <summary>
        /// Set if this is a line start.
        /// </summary>
        public bool IsStart
        {
            get { return m_bStart; }
        }

        /// <summary>
        /// Gets the type of line end. See <see cref="LineEndEnum"/>.
        /// </summary>
        public LineEndEnum LineEndEnu
        {
            get { return m_eLineEndEnu; }
        }

        /// <summary>
        /// Converts the line end to its display name.
        /// </summary>
        public override string ToString()
        {
            // Unlisted values fall to the default and show as "None", the same text as
            // LineEndEnum.None.
            switch (m_eLineEndEnu)
            {
                case LineEndEnum.None: return "None";
                case LineEndEnum.OpenArrow: return "Open";
                case LineEndEnum.ClosedArrow: return "Closed";
                case LineEndEnum.ROpenArrow: return "Open (Reversed)";
                case LineEndEnum.RClosedArrow: return "Closed (Reversed)";
                case LineEndEnum.Butt: return "Butt";
                case LineEndEnum.Diamond: return "Diamond";
                case LineEndEnum.Circle: return "Round";
                case LineEndEnum.Square: return "Square";
                case LineEndEnum.Slash: return "Slash";
                default: return "None";
            }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Draws the item.
        /// </summary>
        public override void DrawItem(DrawItemEventArgs e)
        {
            // The icon colour becomes the disabled colour only when the item is disabled but not
            // selected, because the selected branch is tested first.
            Color cColor = Theme.IconColor;

            // Set the brush to a tint color when selected
            Brush oBrush = new SolidBrush(Color.FromArgb(
                255,
                Theme.UIBackgroundColor.R,
                Theme.UIBackgroundColor.G,
                Theme.UIBackgroundColor.B));

            // A selected item replaces the opaque background brush with the tint colour at
            // Theme.SelectedOpacity alpha; the first brush is disposed before it is replaced.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                oBrush.Dispose();
                oBrush = new SolidBrush(Color.FromArgb(
                    (int)(Theme.SelectedOpacity * 255),
                    Theme.ItemTintColor.R,
                    Theme.ItemTintColor.G,
                    Theme.ItemTintColor.B));
            }
            else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                cColor = Theme.DisabledColor;
            }

            // Draw background
            e.DrawBackground();
            // The background fill is drawn without anti-aliasing; smoothing switches to
            // HighQuality only for the sample line and the decoration below.
            e.Graphics.SmoothingMode = SmoothingMode.None;

            // Draw the background brush
            if (oBrush != null)
            {
                e.Graphics.FillRectangle(oBrush, e.Bounds);
            }

            // Draw the line end style
            Pen oPen = new Pen(cColor, 2);
            Brush oFillbrush = new SolidBrush(cColor);

            // 12 UI units, scaled for the display, are kept free at each side. For a row at X 0
            // that is 200 wide with a scale of 1, the line runs from x 12 to x 188 at the row's
            // vertical centre.
            int nBorder = FormsUtil.ScaleUIHiRes(12);
            var p1 = new Core.Graphics.BBPoint(
                e.Bounds.X + nBorder,
                e.Bounds.Height / 2 + e.Bounds.Y);
            var p2 = new Core.Graphics.BBPoint(
                e.Bounds.X + e.Bounds.Width - nBorder,
                e.Bounds.Height / 2 + e.Bounds.Y);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.DrawLine(oPen, p1.ToGDI(), p2.ToGDI());

            // Clipping to the row stops a decoration that reaches past the line's end from
            // painting into neighbouring rows; ResetClip below undoes it.
            e.Graphics.SetClip(e.Bounds);

            // The decoration size grows with the display scale; at a factor of 2 the radius is 5.
            float fRadius = 2.5f * FormsUtil.ScaleFactorHiRes;


            PDFGraphicsGDI oPDFGraphics = new PDFGraphicsGDI(e.Graphics, APDFGraphicsType.Normal);
            PDFGraphicsPathGDI oPath;
            // A start decoration is built at p1 with p2 giving its direction, and an end
            // decoration at p2 with p1 giving its direction, so each sits at its own end of the
            // sample line.
            if (m_bStart)
            {
                oPath = (PDFGraphicsPathGDI)oPDFGraphics.CreateGraphicsPathEndPoint(p1, p2, m_eLineEndEnu, fRadius);
            }
            else
            {
                oPath = (PDFGraphicsPathGDI)oPDFGraphics.CreateGraphicsPathEndPoint(p2, p1, m_eLineEndEnu, fRadius);
            }

            // Graphics.Transform returns a copy, so this keeps the current transform to restore
            // after drawing, and it can be disposed afterwards.
            Matrix oMatrixOriginal = e.Graphics.Transform;

            // The matrix maps y to 2c − y, where c is the row's centre line, so it flips the path
            // vertically and leaves the sample line in place. With Bounds.Y 20 and Height 30, c is
            // 35 and a point at y 38 lands at 32.
            using (Matrix oMirror = new Matrix(1f, 0, 0, -1, 0, (e.Bounds.Y + e.Bounds.Height / 2) * 2))
            {
                e.Graphics.MultiplyTransform(oMirror);
            }

            // Closed shapes are filled before they are outlined; the other decorations get only
            // the 2-pixel outline.
            switch (m_eLineEndEnu)
            {
                case LineEndEnum.Square:
                case LineEndEnum.Circle:
                case LineEndEnum.Diamond:
                case LineEndEnum.ClosedArrow:
                case LineEndEnum.RClosedArrow:
                {
                    e.Graphics.FillPath(oFillbrush, oPath.GraphicsPath);
                    break;
                }
            }

            e.Graphics.DrawPath(oPen, oPath.GraphicsPath);
            e.Graphics.Transform = oMatrixOriginal;
            e.Graphics.ResetClip();


            // Free memory.
            if (oBrush != null)
            {
                oBrush.Dispose();
            }

            oPen.Dispose();
            oFillbrush.Dispose();
            oMatrixOriginal.Dispose();
            oPath.Dispose();
        }

        #endregion Internal Methods

        #region Override Methods

        /// <summary>
        /// Check if class objects are same.
        /// </summary>
        /// <param name="obj">Other object to compare with.</param>
        public override bool Equals(object obj)
        {
            // IsStart is not compared, so a start item and an end item of the same type count as
            // equal; GetHashCode follows the same rule.
            return obj is LineEndItem && (obj as LineEndItem).LineEndEnu == m_eLineEndEnu;
        }

        public override int GetHashCode()
        {
            return m_eLineEndEnu.GetHashCode();
        }

        #endregion Override Methods
    }
}
