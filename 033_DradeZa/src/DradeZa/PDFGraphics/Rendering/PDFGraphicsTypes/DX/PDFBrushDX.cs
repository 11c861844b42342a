/*
 * Wraps a Direct2D brush so it can be used as an IPDFBrush. Constructors create a solid-color
 * brush from a System.Drawing color or a named PDFColors value, or adopt a brush that already
 * exists, and record the device context's factory. Color converts between packed ARGB bytes and
 * float channels in 0..1, and only has an effect on solid brushes. The Fill methods paint a
 * rectangle or a path on a given device context with the held brush, and Dispose releases it.
 */
using DXColor = SharpDX.Color;
using DXColor4 = SharpDX.Color4;
using DXVector2 = SharpDX.Vector2;
using DX2DRectF = SharpDX.RectangleF;
using DX2DPoint = SharpDX.Point;
using DX2DBrush = SharpDX.Direct2D1.Brush;
using DX2DFactory = SharpDX.Direct2D1.Factory;
using DX2DRenderTarget = SharpDX.Direct2D1.RenderTarget;
using DX2DDeviceContext = SharpDX.Direct2D1.DeviceContext;
using DX2DSolidColorBrush = SharpDX.Direct2D1.SolidColorBrush;
using DX2DGeometry = SharpDX.Direct2D1.Geometry;
using DX2DPathGeometry = SharpDX.Direct2D1.PathGeometry;
using DX2DLinearGradientBrush = SharpDX.Direct2D1.LinearGradientBrush;
using DX2DLinearGradientBrushProperties = SharpDX.Direct2D1.LinearGradientBrushProperties;
using DX2DGradientStop = SharpDX.Direct2D1.GradientStop;
using DX2DGradientStopCollection = SharpDX.Direct2D1.GradientStopCollection;
using DX2DExtendMode = SharpDX.Direct2D1.ExtendMode;
using D2D1Resource = SharpDX.Direct2D1.Resource;
using DXMatrix3x2 = SharpDX.Matrix3x2;

using DradeZa.Util;
using GSPIA = DradeZa.PDFGraphics;

using Mirilix.Utilities.GUI.Support;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX
{
    public class PDFBrushDX : IPDFBrush
    {
        #region members

        private DX2DFactory factory;
        /// <summary>
        /// Every Fill call uses this one brush, and Dispose sets it to null.
        /// </summary>
        private DX2DBrush brush;

        #endregion members

        #region properties

        #region Brush
        public DX2DBrush Brush
        {
            get => brush;
            private set => brush = value;
        }
        #endregion Brush

        #region IsSolid
        public bool IsSolid 
        { 
            // True only for solid-color brushes, which are also the only kind the Color property
            // reads or writes. After Dispose the brush is null, so this gives false.
            get => Brush is DX2DSolidColorBrush;
        }
        #endregion IsSolid

        #endregion properties

        #region Methods

        #region constructors

        #region PDFBrushDX
        public PDFBrushDX (DX2DDeviceContext pDeviceContext2D, System.Drawing.Color pColor)
        {
            factory = pDeviceContext2D.Factory;

            // Each byte of the packed ARGB value is split out and scaled to 0..1. For example,
            // 0x80FF4020 gives red 1.0, green 64/255 ≈ 0.251, blue 32/255 ≈ 0.125 and alpha
            // 128/255 ≈ 0.502, in the Color4 order red, green, blue, alpha.
            uint c = (uint)pColor.ToArgb();
            DXColor4 dxColor = new DXColor4(((c >> 16) & 0xff) / 255f, ((c >> 8) & 0xff) / 255f, (c & 0xff) / 255f, ((c >> 24) & 0xff) / 255f);

            Brush = new DX2DSolidColorBrush(pDeviceContext2D, dxColor);
        }

        /// <summary>
        /// Maps each named PDFColors value to a solid brush. Any value without a case gets a black
        /// brush from the default branch.
        /// </summary>
        public PDFBrushDX(DX2DDeviceContext pDeviceContext2D, PDFColors pColor)
        {
            factory = pDeviceContext2D.Factory;
            switch (pColor)
            {
              case PDFColors.White:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.White);
                    break;
              case PDFColors.Black:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Black);
                    break;
              case PDFColors.Gray:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Gray);
                    break;
              case PDFColors.LightGray:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.LightGray);
                    break;
              case PDFColors.DarkGray:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.DarkGray);
                    break;
              case PDFColors.Red:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Red);
                    break;
              case PDFColors.Green:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Green);
                    break;
              case PDFColors.Blue:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Blue);
                    break;
              case PDFColors.DarkBlue:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.DarkBlue);
                    break;
              case PDFColors.Cyan:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Cyan);
                    break;
              case PDFColors.Magenta:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Magenta);
                    break;
              case PDFColors.Yellow:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Yellow);
                    break;
              case PDFColors.AliceBlue:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.AliceBlue);
                    break;
              case PDFColors.Transparent:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Transparent);
                    break;
              case PDFColors.Window:
                    // The system color is read once, at construction, so the brush keeps that
                    // value even if the system color changes later. The packed 32-bit value from
                    // ToArgb is passed to FromBgra.
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(System.Drawing.SystemColors.Window.ToArgb()));
                    break;
              case PDFColors.Control:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(System.Drawing.SystemColors.Control.ToArgb()));
                    break;
              case PDFColors.ControlDark:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(System.Drawing.SystemColors.ControlDark.ToArgb()));
                    break;
              case PDFColors.BB_BLUE10:
                    // Application color constants are converted the same way as the system colors
                    // above.
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(ColorUtil.BB_BLUE10.ToArgb()));
                    break;
              case PDFColors.BB_SELECT:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(Util.GraphicUtil.SELECT_COLOR.ToArgb()));
                    break;
              case PDFColors.BB_SELECT_LIGHT:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(Util.GraphicUtil.SELECT_COLOR_LIGHT.ToArgb()));
                    break;
              case PDFColors.BB_TableForeColor:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(ColorUtil.BB_COLOR_TABLE.ForeColor.ToArgb()));
                    break;
              case PDFColors.BB_TableControlDarkDark:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.FromBgra(ColorUtil.BB_COLOR_TABLE.ControlDarkDarkDark.ToArgb()));
                    break;
              default:
                    Brush = new DX2DSolidColorBrush(pDeviceContext2D, DXColor.Black);
                    break;
            }
        }
        #endregion PDFBrushDX
        #region PDFBrushDX
        /// <summary>
        /// Adopts the given brush instead of creating one. Dispose will dispose it, so ownership
        /// passes to this object.
        /// </summary>
        public PDFBrushDX(PDFGraphicsDX pPDFGraphicsDX, DX2DBrush pBrush)
        {
            factory = pPDFGraphicsDX.Factory2D;
            Brush = pBrush;
        }
        #endregion PDFBrushDX
        #endregion constructors

        #region color
        public System.Drawing.Color Color
        {
            set 
            {
                // Writes to gradient or other non-solid brushes are ignored without any report.
                if (Brush is DX2DSolidColorBrush)
                {                    
                    uint c = (uint)value.ToArgb();
                    (Brush as DX2DSolidColorBrush).Color = new DXColor4(((c >> 16) & 0xff) / 255f, ((c >> 8) & 0xff) / 255f, (c & 0xff) / 255f, ((c >> 24) & 0xff) / 255f);
                }                
            }
            get
            {
                if  (Brush is DX2DSolidColorBrush)
                {
                    DXColor4 c = (Brush as DX2DSolidColorBrush).Color;
                    // Each float channel is multiplied by 255 and truncated. For example, alpha
                    // 0.502 gives 128, and 1.0 gives 255. A non-solid brush reads as black.
                    return System.Drawing.Color.FromArgb((int)(c.Alpha * 255), (int)(c.Red * 255), (int)(c.Green * 255), (int)(c.Blue * 255));
                }
                else
                    return System.Drawing.Color.Black;
            }
        }
        #endregion color

        #region Dispose
        public void Dispose()
        {
            if (Brush != null)
                Brush.Dispose();
            // Clearing the reference makes a second Dispose do nothing.
            Brush = null;
        }
        #endregion Dispose
        #region Fill
        internal void Fill(DX2DDeviceContext context, DX2DRectF pDXRect)
        {
            // Paints with whichever brush is held, solid or gradient, using the context's own
            // current transform.
            context.FillRectangle(pDXRect, Brush);
        }

        internal void Fill (DX2DDeviceContext context, PDFGraphicsPathDX pDXRect)
        {
            // A null path paints nothing.
            if (pDXRect != null)
                context.FillGeometry(pDXRect.GetPathGeometry(), Brush);
        }
        #endregion Fill

        #endregion Methods
    }
}
