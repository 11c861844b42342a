/*
 * Wraps a Direct2D brush so the PDF rendering layer can fill rectangles and path geometries and
 * read or change a solid colour. Brushes are built from a packed ARGB colour, from a named
 * PDFColors value, or from an existing Direct2D brush. The colour property and the IsSolid check
 * only act on solid-colour brushes; any other brush reads as black and ignores colour writes. Fill
 * calls must come before Dispose, which releases the brush and clears it.
 */
using System;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.GUI.Support;
using SharpDX;
using SharpDX.Direct2D1;


using PDFColors = DradeZa.PDFGraphics.Rendering.PDFColors;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
    public class PDFBrushDX : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush, IDisposable
    {
        #region Properties

        private Factory factory2D;

        /// <summary>
        /// Owned by this wrapper: Dispose releases whatever brush is held here, including one
        /// passed in from outside.
        /// </summary>
        public Brush Brush { get; private set; }

        public bool IsSolid { get { return Brush is SolidColorBrush; } }
        #endregion

        #region Constructors and Factory Methods
        public PDFBrushDX(DeviceContext pDeviceContext2D, Mirilix.Core.Graphics.BBColor pColor)
        {
            factory2D = pDeviceContext2D.Factory;

            // The packed value holds alpha in bits 24-31, red in 16-23, green in 8-15 and blue in
            // 0-7. For example, 0x80FF0000 gives red 1.0, green 0.0, blue 0.0 and alpha 128/255 ≈
            // 0.502, since Color4 takes red, green, blue, alpha in that order.
            uint lColor = (uint)pColor.ToArgb();
            Brush = new SolidColorBrush(pDeviceContext2D, new Color4(((lColor >> 16) & Byte.MaxValue) / 255f, ((lColor >> 8) & Byte.MaxValue) / 255f, (lColor & Byte.MaxValue) / 255f, ((lColor >> 24) & Byte.MaxValue) / 255f));
        }

        public PDFBrushDX(DeviceContext pDeviceContext2D, DradeZa.PDFGraphics.Rendering.PDFColors pColor)
        {
            factory2D = pDeviceContext2D.Factory;

            // Each case creates a new solid brush on the given device context. Values with no case
            // of their own, together with Black and DarkText, produce black.
            switch (pColor)
            {
                case PDFColors.White: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.White); break;
                case PDFColors.Gray: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Gray); break;
                case PDFColors.LightGray: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.LightGray); break;
                case PDFColors.DarkGray: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.DarkGray); break;
                // Red and CanNotMovePointDrawColor share the same red brush.
                case PDFColors.Red:
                case PDFColors.CanNotMovePointDrawColor: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Red); break;
                case PDFColors.Green: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Green); break;
                case PDFColors.Blue: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Blue); break;
                case PDFColors.DarkBlue: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.DarkBlue); break;
                case PDFColors.Cyan: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Cyan); break;
                case PDFColors.Magenta: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Magenta); break;
                case PDFColors.Purple: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Purple); break;
                case PDFColors.Yellow: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Yellow); break;
                case PDFColors.AliceBlue: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.AliceBlue); break;
                case PDFColors.Transparent: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Transparent); break;
                case PDFColors.Window: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(System.Drawing.SystemColors.Window.ToArgb())); break;
                case PDFColors.Control: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(System.Drawing.SystemColors.Control.ToArgb())); break;
                case PDFColors.ControlDark: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(System.Drawing.SystemColors.ControlDark.ToArgb())); break;
                case PDFColors.BB_BLUE10: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(ColorUtil.BB_BLUE10.ToArgb())); break;
                // BB_SELECT and CPEditBrushColor both use the selection colour.
                case PDFColors.BB_SELECT:
                case PDFColors.CPEditBrushColor: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(DradeZa.Util.GraphicUtil.SELECT_COLOR.ToArgb())); break;
                case PDFColors.BB_SELECT_LIGHT: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(DradeZa.Util.GraphicUtil.SELECT_COLOR_LIGHT.ToArgb())); break;
                case PDFColors.BB_TableForeColor: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(ColorUtil.BB_COLOR_TABLE.ForeColor.ToArgb())); break;
                case PDFColors.BB_TableControlDarkDark: Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(ColorUtil.BB_COLOR_TABLE.ControlDarkDarkDark.ToArgb())); break;

                case PDFColors.Black:
                case PDFColors.DarkText:
                default:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Black); break;
            }
        }

        /// <summary>
        /// Wraps a brush that was created elsewhere; from then on, disposing this wrapper also
        /// disposes that brush.
        /// </summary>
        public PDFBrushDX(PDFGraphicsDX pPDFGraphicsDX, Brush pBrush)
        {
            factory2D = pPDFGraphicsDX.Factory2D;
            Brush = pBrush;
        }
        #endregion

        public Mirilix.Core.Graphics.BBColor Color
        {
            get
            {
                // Only a solid-colour brush has a single colour to report; gradient or bitmap
                // brushes, and a brush already cleared by Dispose, read as black.
                var sBrush = Brush as SolidColorBrush;
                if (sBrush != null)
                {
                    var lColor = sBrush.Color;
                    // Each 0-1 channel is scaled by 255 and truncated by the int cast, so 0.5
                    // becomes 127 rather than 128.
                    return Core.Graphics.BBColor.FromArgb((int)(lColor.A * 255), (int)(lColor.R * 255), (int)(lColor.G * 255), (int)(lColor.B * 255));
                }
                else
                    return Mirilix.Core.Graphics.BBColor.Black;
            }
            set
            {
                // Writes to a brush that is not a solid-colour brush do nothing.
                var sBrush = Brush as SolidColorBrush;
                if (sBrush != null)
                {
                    // Uses the same channel unpacking as the packed-colour constructor, changing
                    // the existing brush in place instead of creating a new one.
                    uint lColor = (uint)value.ToArgb();

                    sBrush.Color = new SharpDX.Color4(((lColor >> 16) & Byte.MaxValue) / 255f, ((lColor >> 8) & Byte.MaxValue) / 255f, (lColor & Byte.MaxValue) / 255f, ((lColor >> 24) & Byte.MaxValue) / 255f);
                }
            }
        }

        public void Dispose()
        {
            if (Brush != null)
            {
                Brush.Dispose();
            }

            // After the brush is cleared, IsSolid reports false and Color reads as black.
            Brush = null;
        }

        internal void FillRectangle(DeviceContext d2dContext, RectangleF pRect)
        {
            // The device context should be the one the brush was created on, because Direct2D
            // brushes belong to the render target that made them.
            d2dContext.FillRectangle(pRect, Brush);
        }

        internal void FillPath(DeviceContext d2dContext, PDFGraphicsPathDX pPath)
        {
            // A null path leaves the target unchanged and draws nothing.
            if (pPath != null)
            {
                d2dContext.FillGeometry(pPath.GetPathGeometry(), Brush);
            }
        }
    }
}
