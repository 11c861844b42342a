/*
 * Wraps a System.Drawing brush behind IPDFBrush and records whether this wrapper owns it. Brushes
 * built from a BBColor, or passed in with pManageDisposal true, are disposed with the wrapper.
 * Stock, system and shared static brushes chosen from a PDFColors value are never disposed here.
 * The Color property reads and writes the brush's color only when it is a SolidBrush.
 */
using System.Drawing;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.GDI
{
    public class PDFBrushGDI : IPDFBrush
    {
        /// <summary>
        /// Created on first use by the PDFColors constructor and then shared by every wrapper that
        /// picks those selection colors.
        /// </summary>
        public static Brush SELECT_BRUSH;
        public static Brush SELECT_BRUSH_LIGHT;

        /// <summary>
        /// Shared brushes created once for the process; wrappers hand them out with ownership off,
        /// so they are never disposed.
        /// </summary>
        private static readonly Brush _blueBrush = new SolidBrush(WinGraphicUtil.BLUE_COLOR);
        private static readonly Brush _foreBrush = new SolidBrush(WinGraphicUtil.FORE_COLOR);
        private static readonly Brush _darkBrush = new SolidBrush(WinGraphicUtil.CONTROL_DARK_DARK_DARK_COLOR);

        public Brush Brush { get; protected set; }

        /// <summary>
        /// True when Dispose should dispose Brush; false for brushes owned or shared elsewhere.
        /// </summary>
        protected bool m_bBrushDisposable;

        #region Constructors / Destructors

        /// <summary>
        /// Owns the new solid brush, so Dispose will release it.
        /// </summary>
        public PDFBrushGDI(BBColor pColor)
        {
            m_bBrushDisposable = true;
            Brush = new SolidBrush(pColor.ToGDIColor());
        }

        /// <summary>
        /// Takes no ownership; the caller remains responsible for disposing the brush.
        /// </summary>
        public PDFBrushGDI(Brush pBrush)
        {
            m_bBrushDisposable = false;
            Brush = pBrush;
        }

        /// <summary>
        /// Lets the caller decide whether this wrapper disposes the brush.
        /// </summary>
        public PDFBrushGDI(Brush pBrush, bool pManageDisposal)
        {
            m_bBrushDisposable = pManageDisposal;
            Brush = pBrush;
        }

        /// <summary>
        /// Several PDFColors values share one brush, e.g. DarkText maps to black and
        /// CanNotMovePointDrawColor to red; any value not listed falls back to black, and no brush
        /// chosen here is ever disposed by the wrapper.
        /// </summary>
        public PDFBrushGDI(PDFColors pColor)
        {
            m_bBrushDisposable = false;

            switch (pColor)
            {
                case PDFColors.White:
                    Brush = Brushes.White;
                    break;
                case PDFColors.Black:
                case PDFColors.DarkText:
                    Brush = Brushes.Black;
                    break;
                case PDFColors.Gray:
                    Brush = Brushes.Gray;
                    break;
                case PDFColors.LightGray:
                    Brush = Brushes.LightGray;
                    break;
                case PDFColors.DarkGray:
                    Brush = Brushes.DarkGray;
                    break;
                case PDFColors.Red:
                case PDFColors.CanNotMovePointDrawColor:
                    Brush = Brushes.Red;
                    break;
                case PDFColors.Green:
                    Brush = Brushes.Green;
                    break;
                case PDFColors.Blue:
                    Brush = Brushes.Blue;
                    break;
                case PDFColors.DarkBlue:
                    Brush = Brushes.DarkBlue;
                    break;
                case PDFColors.Cyan:
                    Brush = Brushes.Cyan;
                    break;
                case PDFColors.Magenta:
                    Brush = Brushes.Magenta;
                    break;
                case PDFColors.Purple:
                    Brush = Brushes.Purple;
                    break;
                case PDFColors.Yellow:
                    Brush = Brushes.Yellow;
                    break;
                case PDFColors.AliceBlue:
                    Brush = Brushes.AliceBlue;
                    break;
                case PDFColors.Transparent:
                    Brush = Brushes.Transparent;
                    break;
                case PDFColors.Window:
                    Brush = SystemBrushes.Window;
                    break;
                case PDFColors.Control:
                    Brush = SystemBrushes.Control;
                    break;
                case PDFColors.ControlDark:
                    Brush = SystemBrushes.ControlDark;
                    break;
                case PDFColors.BB_BLUE10:
                    Brush = _blueBrush;
                    break;
                case PDFColors.BB_SELECT:
                case PDFColors.CPEditBrushColor:
                    if (SELECT_BRUSH == null)
                    {
                        SELECT_BRUSH = new SolidBrush(GraphicUtil.SELECT_COLOR.ToGDIColor());
                    }
                    Brush = SELECT_BRUSH;
                    break;
                case PDFColors.BB_SELECT_LIGHT:
                    if (SELECT_BRUSH_LIGHT == null)
                    {
                        SELECT_BRUSH_LIGHT = new SolidBrush(GraphicUtil.SELECT_COLOR.ToGDIColor());
                    }
                    Brush = SELECT_BRUSH_LIGHT;
                    break;
                case PDFColors.BB_TableForeColor:
                    Brush = _foreBrush;
                    break;
                case PDFColors.BB_TableControlDarkDark:
                    Brush = _darkBrush;
                    break;
                default:
                    Brush = Brushes.Black;
                    break;
            }
        }

        /// <summary>
        /// Clears Brush whether or not it was owned, so afterwards IsSolid is false and Color reads
        /// black.
        /// </summary>
        public virtual void Dispose()
        {
            if (Brush != null && m_bBrushDisposable)
            {
                Brush.Dispose();
            }
            Brush = null;
        }

        #endregion

        #region IPDFBrush Members

        public bool IsSolid => Brush is SolidBrush;

        /// <summary>
        /// Non-solid brushes such as gradients or textures read as black and ignore assignments.
        /// </summary>
        public virtual BBColor Color
        {
            get
            {
                if (Brush is SolidBrush)
                {
                    return BBColor.FromArgb((Brush as SolidBrush).Color.ToArgb());
                }
                return BBColor.Black;
            }
            set
            {
                if (Brush is SolidBrush)
                {
                    (Brush as SolidBrush).Color = value.ToGDIColor();
                }
            }
        }

        #endregion IPDFBrush Members
    }
}
