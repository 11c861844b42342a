/*
 * Strokes lines, rectangles, ellipses and path geometries on a Direct2D device context with a
 * solid-color brush, a width and a set of stroke-style properties that the property setters edit.
 * The brush is created against the device context when the pen is built. The factory taken from
 * that context is kept, so each draw call can build a fresh StrokeStyle from the current
 * properties and dispose it right after. PDF-side enums for joins, caps and dash styles are mapped
 * to and from their Direct2D counterparts, and named dash styles expand into a dash array and an
 * offset. Dispose releases the brush.
 */
using System;
using System.Linq;

using Drawing = System.Drawing;

using SharpDX.Mathematics.Interop;
using SharpDX;
using D2D = SharpDX.Direct2D1;
using DXGI = SharpDX.DXGI;
using D3D = SharpDX.Direct3D11;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
    public class PDFPenDX : IPDFPen, IDisposable
    {
        /// <summary>
        /// Taken from the device context at construction and used only to build each StrokeStyle;
        /// Dispose does not release it.
        /// </summary>
        private D2D.Factory m_pDXFactory;
        
        //Pen
        private D2D.StrokeStyleProperties m_PenStyle;

        #region GetSet

        private float m_width;
        /// <summary>
        /// Dash and gap lengths for the Custom style; the property setters keep this non-null
        /// exactly when the stored DashStyle is Custom, and the StrokeStyle getter relies on that
        /// pairing to choose its constructor.
        /// </summary>
        private float[] m_dashPattern;
        /// <summary>
        /// The array that represents the dash pattern. This array represents the alternating lengths of the dashes and spaces in a dash pattern. Every even index is a dash length and every odd index is a space length.
        /// </summary>
        public float[] DashPattern
        {
            get { return m_dashPattern; }
            set {
                
                // Null and empty arrays both mean a solid line. The offset is left as it was, and
                // a non-empty array is stored by reference, so later changes to the caller's array
                // show up in the next stroke.
                if (value == null || value.Length == 0)
                {
                    m_PenStyle.DashStyle = D2D.DashStyle.Solid;
                    m_dashPattern = null;
                }
                else
                {
                    m_PenStyle.DashStyle = D2D.DashStyle.Custom;
                    m_dashPattern = value;
                }               
            }
        }

        private D2D.SolidColorBrush m_brush;
        public D2D.SolidColorBrush Brush
        {
            get { return m_brush; }
            // Only the constructors and Dispose assign the brush; callers change its color through
            // Color instead.
            private set { m_brush = value; }
        }
        public float Width
        {
            get { return m_width; }
            // Stored with no range check and passed to every Direct2D draw call as the stroke
            // width, which also scales custom dash lengths.
            set { m_width = value; }
        }

        #endregion GetSet

        public PDFPenDX(D2D.DeviceContext pDeviceContext2D, BBColor pColor, float pWidth = 1f)
        {            
            m_pDXFactory = pDeviceContext2D.Factory;

            // The shifts below read alpha from the top byte, then red, green and blue, so the
            // integer is taken as 0xAARRGGBB. Multiplying a byte by the constant maps 0 to 0.0 and
            // 255 to 1.0. Example: 0x80FF0000 gives red 1.0, green 0, blue 0 and alpha about
            // 0.502.
            Int32 argb = pColor.ToArgb();

            // Color4 takes red, green, blue, alpha, so the alpha taken from the top byte goes
            // last.
            Brush = new D2D.SolidColorBrush(pDeviceContext2D, new Color4((byte)(argb >> 16) * (float)0.00392156862745098, (byte)(argb >> 8) * (float)0.00392156862745098, (byte)(argb) * (float)0.00392156862745098, (byte)(argb >> 24) * (float)0.00392156862745098));

            // StrokeStyleProperties is a struct held in this field, so the setters below edit it
            // in place. Nothing reaches Direct2D until StrokeStyle builds a new object from it at
            // draw time.
            m_PenStyle = new D2D.StrokeStyleProperties
            {
                DashOffset = 0.0f,
                DashStyle = D2D.DashStyle.Solid,
                StartCap = D2D.CapStyle.Square,
                EndCap = D2D.CapStyle.Square,
                DashCap = D2D.CapStyle.Square,
                LineJoin = D2D.LineJoin.MiterOrBevel,
                MiterLimit = 11.5f
            } ;

            m_width = pWidth;
            // No dash array, which matches the Solid style set just above.
            m_dashPattern = null;
        }

        public PDFPenDX(D2D.DeviceContext pDeviceContext2D, PDFColors pColor)
        {            
            m_pDXFactory = pDeviceContext2D.Factory;

            // Each named color gets its own brush; PDF values outside the listed cases fall back
            // to black.
            switch (pColor)
            {
                case PDFColors.Black:
                    Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Black);
                    break;
                case PDFColors.White:
                    Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.White);
                    break;
                case PDFColors.Gray:
                    Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Gray);
                    break;
                case PDFColors.LightGray:
                    Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.LightGray);
                    break;
                case PDFColors.DarkGray:
                    Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.DarkGray);
                    break;
                case PDFColors.Red:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Red);
                    break;
                case PDFColors.Green:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Green);
                    break;
                case PDFColors.Blue:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Blue);
                    break;
                case PDFColors.DarkBlue:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.DarkBlue);
                    break;
                case PDFColors.Cyan:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Cyan);
                    break;
                case PDFColors.Magenta:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Magenta);
                    break;
                case PDFColors.Purple:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Purple);
                    break;
                case PDFColors.Yellow:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Yellow);
                    break;
                case PDFColors.AliceBlue:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.AliceBlue);
                    break;
                case PDFColors.Transparent:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Transparent);
                    break;
                case PDFColors.Window:
                    // System and utility colors are read once here, so a later change to them does
                    // not reach a pen that already exists.
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(System.Drawing.SystemColors.Window.ToArgb()));
                    break;
                case PDFColors.Control:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(System.Drawing.SystemColors.Control.ToArgb()));
                    break;
                case PDFColors.ControlDark:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(System.Drawing.SystemColors.ControlDark.ToArgb()));
                    break;
                case PDFColors.BB_BLUE10:
                case PDFColors.LinkBorder:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(ColorUtil.BB_BLUE10.ToArgb()));
                    break;
                case PDFColors.BB_SELECT:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(GraphicUtil.SELECT_COLOR.ToArgb()));
                    break;
                case PDFColors.BB_SELECT_LIGHT:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(GraphicUtil.SELECT_COLOR_LIGHT.ToArgb()));
                    break;
                case PDFColors.BB_TableForeColor:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(ColorUtil.BB_COLOR_TABLE.ForeColor.ToArgb()));
                    break;
                case PDFColors.BB_TableControlDarkDark:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.FromBgra(ColorUtil.BB_COLOR_TABLE.ControlDarkDarkDark.ToArgb()));
                    break;
                default:
                    this.Brush = new D2D.SolidColorBrush(pDeviceContext2D, (Color4)SharpDX.Color.Black);
                    break;
            }
                        
            m_PenStyle = new D2D.StrokeStyleProperties
            {
                DashOffset = 0.0f,
                DashStyle = D2D.DashStyle.Solid,
                StartCap = D2D.CapStyle.Square,
                EndCap = D2D.CapStyle.Square,
                DashCap = D2D.CapStyle.Square,
                LineJoin = D2D.LineJoin.MiterOrBevel,
                MiterLimit = 11.5f
            } ;

            // This constructor takes no width, so the pen starts one unit wide until Width is set.
            this.m_width = 1;
            this.m_dashPattern = null;            
        }

        /// <summary>
        /// Gets/Sets the Color of the Pen
        /// </summary>
        public BBColor Color
        {
            get
            {
                // After Dispose the brush is null and black is reported.
                if (Brush != null)
                {
                    Color4 brushColor = Brush.Color;
                    // Each channel is scaled by 255 and truncated, not rounded. For example, 1.0
                    // gives 255, but 0.499 × 255 = 127.2 gives 127.
                    return BBColor.FromArgb((int)(brushColor.Alpha * 255), (int)(brushColor.Red * 255), (int)(brushColor.Green * 255), (int)(brushColor.Blue * 255));
                }
                return BBColor.Black;
            }
            set
            {
                // Once the brush has been disposed and cleared, the new color is dropped.
                if (Brush != null)
                {
                    Int32 argb = value.ToArgb();

                    // Uses the same channel unpacking as the first constructor. The brush color
                    // changes in place, so every later draw with this pen uses it.
                    Brush.Color = new Color4((byte)(argb >> 16) * (float)0.00392156862745098, (byte)(argb >> 8) * (float)0.00392156862745098, (byte)(argb) * (float)0.00392156862745098, (byte)(argb >> 24) * (float)0.00392156862745098);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the line join of the Pen
        /// </summary>
        public PDFLineJoin StrokeLineJoin
        {
            get
            {
                // Miter and MiterOrBevel both read back as Miter, so the constructors'
                // MiterOrBevel default reports Miter even though Direct2D may bevel corners that
                // pass the miter limit.
                switch (m_PenStyle.LineJoin)
                {
                    case D2D.LineJoin.Round:
                        return PDFLineJoin.Round;
                    case D2D.LineJoin.Miter:
                        return PDFLineJoin.Miter;
                    case D2D.LineJoin.MiterOrBevel:
                        return PDFLineJoin.Miter;
                    case D2D.LineJoin.Bevel:
                        return PDFLineJoin.Bevel;
                    default:
                        return PDFLineJoin.Miter;
                }
            }
            set
            {
                // Setting Miter stores the plain Direct2D Miter join, not the MiterOrBevel the
                // constructors start with; unknown values also become Miter.
                switch (value)
                {
                    case PDFLineJoin.Miter:
                        m_PenStyle.LineJoin = D2D.LineJoin.Miter;
                        break;
                    case PDFLineJoin.Round:
                        m_PenStyle.LineJoin = D2D.LineJoin.Round;
                        break;
                    case PDFLineJoin.Bevel:
                        m_PenStyle.LineJoin = D2D.LineJoin.Bevel;
                        break;
                    default:
                        m_PenStyle.LineJoin = D2D.LineJoin.Miter;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the amount, in units, that specifies when a join is converted from a miter join to a bevel join. SetMiterLimit
        /// </summary>
        public float MiterLimit
        {
            get
            {
                return m_PenStyle.MiterLimit;
            }
            set
            {
                // Takes effect only for stroke styles created after this point; there is no range
                // check.
                m_PenStyle.MiterLimit = value;
            }
        }

        /// <summary>
        /// Gets/Sets which dash-like style, if any is used.
        /// </summary>
        public PDFDashStyle DashStyle
        {
            get
            {
                // Every named dash array set through the setter reads back as Custom, so the exact
                // PDFDashStyle that was assigned cannot be recovered.
                switch (m_PenStyle.DashStyle)
                {
                    case D2D.DashStyle.Custom:
                        return PDFDashStyle.Custom;
                    case D2D.DashStyle.Dash:
                        return PDFDashStyle.GDI_Dash;
                    case D2D.DashStyle.DashDot:
                        return PDFDashStyle.GDI_DashDot;
                    case D2D.DashStyle.DashDotDot:
                        return PDFDashStyle.GDI_DashDotDot;
                    case D2D.DashStyle.Dot:
                        return PDFDashStyle.GDI_Dot;
                    case D2D.DashStyle.Solid:
                    default:
                        return PDFDashStyle.Solid;
                }
            }
            set
            {

                // The Custom cases each pair a dash array with an offset, while the Direct2D
                // presets clear the array but keep whatever offset was set before.
                switch (value)
                {
                    case PDFDashStyle.Solid:
                        m_PenStyle.DashStyle = D2D.DashStyle.Solid;
                        m_PenStyle.DashOffset = 0;
                        m_dashPattern = null;
                        break;
                    // Lengths are multiples of the stroke width: with Width 2, {3, 3} draws 6-unit
                    // dashes and 6-unit gaps.
                    case PDFDashStyle.Dash3On3Off:
                        m_PenStyle.DashStyle = D2D.DashStyle.Custom;
                        m_PenStyle.DashOffset = 0;
                        m_dashPattern = new float[2] { 3, 3 };
                        break;
                    case PDFDashStyle.Dash1On2Off2On:
                        m_PenStyle.DashStyle = D2D.DashStyle.Custom;
                        // An offset of 1 starts one unit into the {2, 2} cycle, so the line draws
                        // 1 on, 2 off, 2 on, and so on.
                        m_PenStyle.DashOffset = 1;
                        m_dashPattern = new float[2] { 2, 2 };
                        break;
                    case PDFDashStyle.Dash2On1Off:
                        m_PenStyle.DashStyle = D2D.DashStyle.Custom;
                        m_PenStyle.DashOffset = 0;
                        m_dashPattern = new float[2] { 2, 1 };
                        break;
                    //This is not correct pattern, this is just an approximation 
                    case PDFDashStyle.Dash2Off3On:
                        m_PenStyle.DashStyle = D2D.DashStyle.Custom;
                        // The cycle is 8 units long and offset 6 lands inside its gap, leaving 2
                        // off, then 3 on, then 5 off before it repeats.
                        m_PenStyle.DashOffset = 6;
                        m_dashPattern = new float[2] { 3, 5 };
                        break;
                    //This is not correct pattern, this is just an approximation 
                    case PDFDashStyle.Dash1On3Off2On:
                        m_PenStyle.DashStyle = D2D.DashStyle.Custom;
                        // The cycle is 5 units long and 11 is 1 more than two whole cycles, so the
                        // line draws 1 on, 3 off, then 2 on.
                        m_PenStyle.DashOffset = 11;
                        m_dashPattern = new float[2] { 2, 3 };
                        break;
                    // Preset styles take no dash array, so it is cleared to keep it null whenever
                    // the style is not Custom.
                    case PDFDashStyle.GDI_Dash:
                    case PDFDashStyle.Calibration:
                        m_PenStyle.DashStyle = D2D.DashStyle.Dash;
                        m_dashPattern = null;
                        break;
                    case PDFDashStyle.GDI_DashDot:
                    case PDFDashStyle.PDFDashStyleDashDotDashDot:
                        m_PenStyle.DashStyle = D2D.DashStyle.DashDot;
                        m_dashPattern = null;
                        break;
                    case PDFDashStyle.GDI_DashDotDot:
                        m_PenStyle.DashStyle = D2D.DashStyle.DashDotDot;
                        m_dashPattern = null;
                        break;
                    case PDFDashStyle.GDI_Dot:
                        m_PenStyle.DashStyle = D2D.DashStyle.Dot;
                        m_dashPattern = null;
                        break;
                    default:
                        m_PenStyle.DashStyle = D2D.DashStyle.Solid;
                        m_PenStyle.DashOffset = 0;
                        m_dashPattern = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets/Sets how the line caps of the pen is painted.
        /// </summary>
        public PDFLineCap StrokeLineCap
        {
            get
            {
                // Only StartCap is read, because the setter keeps all three caps equal. Triangle,
                // which this class never sets, reads as Butt.
                switch (m_PenStyle.StartCap)
                {
                    case D2D.CapStyle.Flat:
                    case D2D.CapStyle.Triangle:
                        return PDFLineCap.Butt;

                    case D2D.CapStyle.Square:
                        return PDFLineCap.Square;

                    case D2D.CapStyle.Round:
                        return PDFLineCap.Round;

                    default:
                        return PDFLineCap.Butt;

                }
            }
            set
            {
                // Start, end and dash caps are set together; unknown values fall back to flat
                // caps, which read back as Butt.
                switch (value)
                {
                    case PDFLineCap.Butt:
                        m_PenStyle.StartCap = D2D.CapStyle.Flat;
                        m_PenStyle.EndCap = D2D.CapStyle.Flat;
                        m_PenStyle.DashCap = D2D.CapStyle.Flat;
                        break;
                    case PDFLineCap.Round:
                        m_PenStyle.StartCap = D2D.CapStyle.Round;
                        m_PenStyle.EndCap = D2D.CapStyle.Round;
                        m_PenStyle.DashCap = D2D.CapStyle.Round;
                        break;
                    case PDFLineCap.Square:
                        m_PenStyle.StartCap = D2D.CapStyle.Square;
                        m_PenStyle.EndCap = D2D.CapStyle.Square;
                        m_PenStyle.DashCap = D2D.CapStyle.Square;
                        break;
                    default:
                        m_PenStyle.StartCap = D2D.CapStyle.Flat;
                        m_PenStyle.EndCap = D2D.CapStyle.Flat;
                        m_PenStyle.DashCap = D2D.CapStyle.Flat;
                        break;

                }
            }
        }

        /// <summary>
        /// Gets/Sets the point in a geometry at which the dash style begins.
        /// </summary>
        public float DashOffset
        {
            get { return m_PenStyle.DashOffset; }
            set { m_PenStyle.DashOffset = value; }
        }

        /// <summary>
        /// Sets one of the named dash styles.
        /// </summary>
        public void SetDashPattern(PDFDashStyle style)
        {
            DashStyle = style;
        }

        /// <summary>
        /// Sets a custom dash pattern and the offset it starts at. Direct2D scales dashes by the
        /// stroke width itself, so no minimum dash size is applied.
        /// </summary>
        public void SetDashPattern(float[] pattern, float offset = 0, float minSize = 0)
        {
            // DashPattern picks Solid or Custom first, and the offset is written afterwards. A
            // null or empty pattern still stores the offset, which has no visible effect on a
            // solid line.
            DashPattern = pattern;
            DashOffset = offset;
        }

        internal void Draw(D2D.DeviceContext pTarget, Vector2 pLineStart, Vector2 pLineEnd)
        {
            // The stroke style is built from the current properties and disposed once the line is
            // drawn, so property changes apply from the next draw on.
            using (D2D.StrokeStyle strokeStyle = StrokeStyle)
                pTarget.DrawLine(pLineStart, pLineEnd, Brush, m_width, strokeStyle);
        }

        internal void Draw(D2D.DeviceContext pTarget, RectangleF pRectangle)
        {
            using (D2D.StrokeStyle strokeStyle = StrokeStyle)
                pTarget.DrawRectangle(pRectangle, Brush, m_width, strokeStyle);
        }

        internal void Draw(D2D.DeviceContext pTarget, D2D.Ellipse pEllipse)
        {
            using (D2D.StrokeStyle strokeStyle = StrokeStyle)
                pTarget.DrawEllipse(pEllipse, Brush, m_width, strokeStyle);
        }

        internal void Draw(D2D.DeviceContext pTarget, PDFGraphicsPathDX pPath)
        {
            // A null path draws nothing and creates no stroke style.
            if (pPath != null)
            {
                using (D2D.StrokeStyle strokeStyle = StrokeStyle)
                    pTarget.DrawGeometry(pPath.GetPathGeometry(), Brush, m_width, strokeStyle);
            }
        }

        public void Dispose()
        {
            // The brush is the only resource the pen disposes; the factory came from the device
            // context.
            if (Brush != null)
            {
                Brush.Dispose();
            }
           
            // Clearing the reference makes a second Dispose do nothing, and Color then reports
            // black.
            this.Brush = null;
            m_dashPattern = null;
        }

        public D2D.StrokeStyle StrokeStyle
        {
            // Each read creates a new unmanaged stroke style object; the draw methods here
            // dispose the one they get.
            get
            {
                // Any caller outside this class that reads this property gets a new object and
                // must dispose it itself.
                if (m_dashPattern != null)
                {
                    return new D2D.StrokeStyle(m_pDXFactory, m_PenStyle, m_dashPattern);
                }
                else
                {
                    return new D2D.StrokeStyle(m_pDXFactory, m_PenStyle);
                }
            }
        }
        
        /// <summary>
        /// These helpers stroke the same way as the Draw overloads: a new stroke style per call,
        /// the current brush and the current width.
        /// </summary>
        internal void drawLine(D2D.DeviceContext pDeviceContext2D, Vector2 p0, Vector2 p1)
        {
            using (D2D.StrokeStyle strokeStyle = this.StrokeStyle)
                pDeviceContext2D.DrawLine(p0, p1, Brush, this.m_width, strokeStyle);   
        }

        internal void drawRectangle(D2D.DeviceContext pDeviceContext2D, RectangleF rect)
        {            
            using (D2D.StrokeStyle strokeStyle = this.StrokeStyle)
                pDeviceContext2D.DrawRectangle(rect, Brush, this.m_width, strokeStyle);
        }

        internal void drawEllipse(D2D.DeviceContext pDeviceContext2D, D2D.Ellipse ellipse)
        {            
            using (D2D.StrokeStyle strokeStyle = this.StrokeStyle)
                pDeviceContext2D.DrawEllipse(ellipse, Brush, this.m_width, strokeStyle);
        }

        internal void drawPath(D2D.DeviceContext pDeviceContext2D, PDFGraphicsPathDX path)
        {   
            using (D2D.StrokeStyle strokeStyle = this.StrokeStyle)
                pDeviceContext2D.DrawGeometry(path.GetPathGeometry(), Brush, this.m_width, strokeStyle);
        }
    }
}
