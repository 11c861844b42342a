using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.DrawImage;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Color = Mirilix.Core.Graphics.BBColor;
using Point = System.Drawing.Point;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix;

namespace DradeZa.PDFGraphicsWin
{
#if NET5_0_OR_GREATER
	[SupportedOSPlatform($"windows6.1")]
#endif
    public class PDFGraphicsGDIBuffered : PDFGraphicsGDI
    {
        /// <summary>
        /// Degrees to radians, π / 180; 90 degrees becomes about 1.5708.
        /// </summary>
        private const float RADIAN_FACTOR = 0.017453292f;

        /// <summary>
        /// Lookup from a byte to its 0..1 fraction, for example B2F[51] = 0.2 and B2F[255] = 1.
        /// </summary>
        public static readonly float[] B2F = new float[256];
        static PDFGraphicsGDIBuffered()
        {
            int i;
            for (i = 0; i < 256; i++) B2F[i] = i / 255f;

        }

        #region Member Variables
        protected Bitmap m_oBackground;
        protected System.Drawing.Graphics m_oForegroundGraphics;
        protected Bitmap m_oForeground;
        /// <summary>
        /// Mirror of the GDI+ world transform in the order m11, m12, m21, m22, dx, dy, kept so that
        /// pixel loops can map points without building a Matrix. Every transform change must update
        /// both Graphics objects and this array together, and must set m_oClipScan to null.
        /// </summary>
        protected float[] m_oMatrixElements;
        private ImageAttributes m_oImageAttrib;
        private ColorMatrix m_oColorMatrix;
        #endregion

        #region Constructor
        public PDFGraphicsGDIBuffered(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicsType) : base(pPDFGraphicsType)
        {
            m_oImageAttrib = new ImageAttributes();
            m_oColorMatrix = new ColorMatrix();
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            // The surface must be a PDFBitmapGDI; any other type gives a null bitmap here and
            // fails when the Graphics is created.
            m_oBackground = (bitmap as PDFBitmapGDI).Bitmap;
            m_oBackgroundGraphics = System.Drawing.Graphics.FromImage(m_oBackground);
            m_oBackgroundRect = new BBRectangle(BBPoint.Empty, bitmap.Size);
            SetupGraphicsState();
        }

        public PDFGraphicsGDIBuffered(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IRenderSurface bitmap, APDFGraphicsType pPDFGraphicsType)
            : base(pPDFGraphicsType)
        {
            m_oImageAttrib = new ImageAttributes();
            m_oColorMatrix = new ColorMatrix();
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            m_oBackground = (bitmap as PDFBitmapGDI).Bitmap;
            m_oBackgroundGraphics = System.Drawing.Graphics.FromImage(m_oBackground);
            m_oBackgroundRect = new BBRectangle(BBPoint.Empty, m_oBackground.Size.ToBB());
            SetupGraphicsState(pBasePDFGraphics, pUsedTileGraphicsState);
            // The state cloned from the base carries no matrix (a full clone copies none): it takes
            // the layer's own transform.
            m_oCurrentGraphicsState.SetClipCM(this);
            // When the inherited graphics state already uses a non-normal blend mode, the
            // foreground buffer is created now, because every blended draw writes to
            // m_oForegroundGraphics.
            if (!IsBlendModeNormal)
                EnableBlendMode();
        }
        #endregion

        /// <summary>
        /// The background bitmap is disposed only on request, since it came from the caller's
        /// surface. The foreground is created here and is always released.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);
            if (pDisposeBackgroundImage && m_oBackground != null)
                m_oBackground.Dispose();
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.Dispose();
            if (m_oForeground != null)
                m_oForeground.Dispose();
            m_oImageAttrib.Dispose();
        }

        #region Rebuffer
        public override IRenderSurface GetRenderSurface()
        {
            return new PDFBitmapGDI(m_oBackground);
        }
        #endregion

        #region Properties
        public override bool IsBuffered
        {
            get { return true; }
        }

        public Bitmap BackgroundBitmap
        {
            get { return m_oBackground; }
        }

        protected System.Drawing.Graphics ForegroundGraphics
        {
            get { return m_oForegroundGraphics; }
        }
        #endregion

        #region API

        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                return base.InterpolationMode;
            }
            set
            {
                base.InterpolationMode = value;
                // The foreground is null until EnableBlendMode. That method copies these modes
                // from the background when it runs, so only an existing foreground needs them set
                // here.
                if (m_oForegroundGraphics != null)
                    switch (value)
                    {
                        case PDFInterpolationMode.Bilinear:
                            m_oForegroundGraphics.InterpolationMode =
                               System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                            break;
                        case PDFInterpolationMode.HighQualityBicubic:
                            m_oForegroundGraphics.InterpolationMode =
                                System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            break;
                        default:
                            m_oForegroundGraphics.InterpolationMode =
                               System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                            break;
                    }
            }
        }

        public override PDFPixelOffsetMode PixelOffsetMode
        {
            get
            {
                return base.PixelOffsetMode;
            }
            set
            {
                base.PixelOffsetMode = value;
                if (m_oForegroundGraphics != null)
                    switch (value)
                    {
                        case PDFPixelOffsetMode.Default:
                            m_oForegroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
                            break;
                        case PDFPixelOffsetMode.Half:
                            m_oForegroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                            break;
                        default:
                            m_oForegroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                            break;
                    }
            }
        }

        public override PDFSmoothingMode SmoothingMode
        {
            get
            {
                return base.SmoothingMode;
            }
            set
            {
                base.SmoothingMode = value;
                if (m_oForegroundGraphics != null)
                    switch (value)
                    {
                        case PDFSmoothingMode.None:
                            m_oForegroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                            break;
                        case PDFSmoothingMode.AntiAlias:
                            m_oForegroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            break;
                        default:
                            m_oForegroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                            break;
                    }
            }
        }

        public override void RemoveTransparency(Color pBackgroundColor)
        {

            RemoveTransparency(m_oBackground, m_oBackgroundRect, pBackgroundColor);
        }

        #region [MethodImpl(MethodImplOptions.AggressiveOptimization)] public static unsafe void RemoveTransparency(Bitmap pBmp, BBRectangle pBmpRect, Color pBackgroundColor)
        /// <summary>
        /// Flattens alpha onto an opaque background colour, leaving every pixel in the rectangle
        /// with alpha 255. Fully opaque pixels are kept, fully transparent ones become the
        /// background colour, and partly transparent ones move toward the background according to
        /// their alpha.
        /// </summary>
        [MethodImpl((MethodImplOptions)512)] // 512 = MethodImplOptions.AggressiveOptimization, which net48 does not name
        public static unsafe void RemoveTransparency(Bitmap pBmp, BBRectangle pBmpRect, Color pBackgroundColor)
        {
            int h = pBmpRect.Height;
            int eW_4 = pBmpRect.Width * 4;// r此行之Width
            // An empty rectangle returns before LockBits is reached.
            if (h == 0 || eW_4 == 0) return;
            byte R = pBackgroundColor.R;
            byte G = pBackgroundColor.G;
            byte B = pBackgroundColor.B;

            BitmapData data = null;
            try
            {
                data = pBmp.LockBits(pBmpRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);

                // Rows are addressed by stride, not by eW_4, because the stride can include
                // padding beyond width * 4 bytes.
                int lStride = data.Stride;
                int y, x;

                for (y = h - 1; y >= 0; y--)
                {
                    int i;
                    byte* lLine = (byte*)data.Scan0 + (y * lStride);
                    // In Format32bppPArgb each pixel is stored as bytes B, G, R, A in memory.
                    // Starting at index 3 and stepping by 4 visits each alpha byte, with R, G and
                    // B at x - 1, x - 2 and x - 3.
                    for (x = 3; x < eW_4; x += 4)
                    {
                        switch (lLine[x])
                        {
                            case 255: continue;
                            case 0:
                                lLine[x] = 255;
                                lLine[x - 1] = R;
                                lLine[x - 2] = G;
                                lLine[x - 3] = B;

                                continue;
                            default:
                                i = lLine[x];
                                // Each channel moves from the background value toward the stored
                                // value by alpha / 256, using an arithmetic shift. With background
                                // R = 255, stored R = 0 and alpha 128: 255 + ((0 - 255) * 128 >>
                                // 8) = 255 - 128 = 127.
                                lLine[x - 1] = (byte)(R + ((lLine[x - 1] - R) * i >> 8));
                                lLine[x - 2] = (byte)(G + ((lLine[x - 2] - G) * i >> 8));
                                lLine[x - 3] = (byte)(B + ((lLine[x - 3] - B) * i >> 8));
                                lLine[x] = 255;
                                break;
                        }
                    }
                }
            }
            finally
            {
                if (data != null)
                    pBmp.UnlockBits(data);
            }
        }
        #endregion
        /// <summary>
        /// Maps the bitmap bounds back into user space through the inverse transform and limits the
        /// requested clip to them, so later drawing never spans far outside the bitmap. The result
        /// becomes the render bounds and the clip of both Graphics objects.
        /// </summary>
        public override void InitializeClip(BBRectangleF pClipRect)
        {

            //計算窗口 區域
            float[] lUnMatrixElements = GraphicUtil.InvertMatrix(m_oMatrixElements);
            BBRectangleF lRestBounds = (BBRectangleF)this.m_oBackgroundRect;
            BBRectangle lDeviceBounds = BBRectangle.Round(PDFRectangle.TransformRectangle(lUnMatrixElements,
                                                                        lRestBounds));
            // The 2-unit margin is applied after the inverse mapping, so it is in user-space
            // units, not pixels.
            lDeviceBounds.Inflate(2, 2);
            pClipRect.Intersect((BBRectangleF)lDeviceBounds);

            m_oRenderBounds = pClipRect;

            SetClip(m_oBackgroundGraphics, pClipRect, CombineMode.Replace);
            if (m_oForegroundGraphics != null)
                SetClip(m_oForegroundGraphics, pClipRect, CombineMode.Replace);
            m_oClipScan = null;
        }

        /// <summary>
        /// The clip is always read from the background graphics; the setter applies the same region
        /// to the foreground so both buffers clip alike.
        /// </summary>
        public override Region Clip
        {
            get
            {
                return m_oBackgroundGraphics.Clip;
            }
            set
            {
                m_oClipScan = null;
                m_oBackgroundGraphics.Clip = value;
                if (m_oForegroundGraphics != null)
                    m_oForegroundGraphics.Clip = value;
            }
        }
        /// <summary>
        /// 依設定Clip
        /// </summary>
        /// <param name="pRect"></param>
        public override void IntersectClip(BBRectangleF pRect)
        {
            m_oClipScan = null;
            SetClip(m_oBackgroundGraphics, pRect, CombineMode.Intersect);

            if (m_oForegroundGraphics != null)
                SetClip(m_oForegroundGraphics, pRect, CombineMode.Intersect);

        }

        /// <summary>
        /// 依設定Clip
        /// </summary>
        public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
        {
            m_oClipScan = null;
            Region lRegion = ClipRegion(pPDFGraphicsPath);
            m_oBackgroundGraphics.IntersectClip(lRegion);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.IntersectClip(lRegion);
        }

        public override void ResetClip()
        {
            m_oBackgroundGraphics.ResetClip();
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.ResetClip();
            m_oClipScan = null;
        }

        /// <summary>
        /// Clip rectangles in device space, built lazily and cached. Null means stale; every clip
        /// or transform change sets it to null so the next read rebuilds from the current clip and
        /// matrix.
        /// </summary>
        public override BBRectangle[] ClipScan
        {
            get
            {
                if (m_oClipScan == null)
                    return m_oClipScan
                        = ClipProcess.Rebuild(m_oBackgroundGraphics);
                return m_oClipScan;
            }
        }

        protected override void UpdateClipScan()
        {
            if (m_oClipScan == null)
                m_oClipScan
                    = ClipProcess.Rebuild(m_oBackgroundGraphics);
        }

        /// <summary>
        /// Returns an axis-aligned user-space box covering the part of the clip that lands on the
        /// bitmap. The clip's four corners are mapped to device space, bounded, cut to the bitmap
        /// size, and mapped back through the inverted transform.
        /// </summary>
        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            BBPointF[] lPointsGDI
                = new BBPointF[] {
                                     new BBPointF(clip.X, clip.Y),
                                     new BBPointF(clip.X + clip.Width, clip.Y),
                                     new BBPointF(clip.X, clip.Y+clip.Height),
                                     new BBPointF(clip.X + clip.Width, clip.Y+clip.Height)
                                 };
            BBMatrix lCurrentMatrixGDI = this.Transform;
            GraphicUtil.TransformPoints(lCurrentMatrixGDI, lPointsGDI);
            BBRectangleF lBound
                = GraphicUtil.FindBoundingBoxPoints(lPointsGDI);

            if (m_oBackground != null)
            {
                BBRectangleF lClip = new BBRectangleF(BBPointF.Empty,
                                                                            (BBSizeF)m_oBackground.Size.ToBB());
                lBound.Intersect(lClip);
            }
            lCurrentMatrixGDI.Invert();

            return PDFRectangle.TransformRectangle(lCurrentMatrixGDI, lBound);

        }

        public override BBMatrix Transform
        {
            get
            {
                using (Matrix lMatrix = m_oBackgroundGraphics.Transform)
                    return lMatrix.ToBB();
            }
            set
            {
                m_oClipScan = null;
                m_oMatrixElements = value.Elements;
                m_oBackgroundGraphics.Transform = value.ToGDI();
                if (m_oForegroundGraphics != null)
                    m_oForegroundGraphics.Transform = value.ToGDI();
            }
        }

        public override float[] TransformElements
        {
            get { return m_oMatrixElements; }
        }
        /// <summary>
        /// Graphics.ScaleTransform prepends by default, so the first row of the matrix scales by sx
        /// and the second by sy, while the translation is unchanged. [1,0,0,1,10,0] scaled by (2,3)
        /// becomes [2,0,0,3,10,0].
        /// </summary>
        public override void ScaleTransform(float sx, float sy)
        {
            m_oBackgroundGraphics.ScaleTransform(sx, sy);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.ScaleTransform(sx, sy);
            m_oMatrixElements[0] = m_oMatrixElements[0] * sx;
            m_oMatrixElements[1] = m_oMatrixElements[1] * sx;
            m_oMatrixElements[2] = m_oMatrixElements[2] * sy;
            m_oMatrixElements[3] = m_oMatrixElements[3] * sy;
            m_oClipScan = null;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }


        public override void RotateTransform(float angle)
        {
            if (angle == 0)
                return;
            // Exact quarter turns use fixed matrices. Float sin and cos of 90 degrees leave a tiny
            // non-zero cosine, which would make later orthogonality checks on the matrix fail.
            // Only exactly 0, 90, 180 and 270 take these paths; -90 or 450 goes through sin and
            // cos.
            if (angle == 90)
            {
                Matrix lGDIMatrix = new Matrix(0, 1, -1, 0, 0, 0);
                PrependTransform(m_oBackgroundGraphics, lGDIMatrix);
                if (m_oForegroundGraphics != null)
                    PrependTransform(m_oForegroundGraphics, lGDIMatrix);
                // A copy is needed because each new element reads an old element that this block
                // has already overwritten. The 180-degree case negates elements in place and needs
                // no copy.
                float[] oldMatrix = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = oldMatrix[2];
                m_oMatrixElements[1] = oldMatrix[3];
                m_oMatrixElements[2] = -oldMatrix[0];
                m_oMatrixElements[3] = -oldMatrix[1];
            }
            else if (angle == 180)
            {
                Matrix lGDIMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
                PrependTransform(m_oBackgroundGraphics, lGDIMatrix);
                if (m_oForegroundGraphics != null)
                    PrependTransform(m_oForegroundGraphics, lGDIMatrix);
                m_oMatrixElements[0] = -m_oMatrixElements[0];
                m_oMatrixElements[1] = -m_oMatrixElements[1];
                m_oMatrixElements[2] = -m_oMatrixElements[2];
                m_oMatrixElements[3] = -m_oMatrixElements[3];
            }
            else if (angle == 270)
            {
                Matrix lGDIMatrix = new Matrix(0, -1, 1, 0, 0, 0);
                PrependTransform(m_oBackgroundGraphics, lGDIMatrix);
                if (m_oForegroundGraphics != null)
                    PrependTransform(m_oForegroundGraphics, lGDIMatrix);
                float[] oldMatrix = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = -oldMatrix[2];
                m_oMatrixElements[1] = -oldMatrix[3];
                m_oMatrixElements[2] = oldMatrix[0];
                m_oMatrixElements[3] = oldMatrix[1];
            }
            else
            {
                // The new first row is cos * row1 + sin * row2, and the new second row is -sin *
                // row1 + cos * row2. This matches the rotation GDI+ prepends, and the translation
                // stays unchanged.
                m_oBackgroundGraphics.RotateTransform(angle);
                if (m_oForegroundGraphics != null)
                    m_oForegroundGraphics.RotateTransform(angle);
                float t = angle * RADIAN_FACTOR;
                float _sin = (float)Math.Sin(t);
                float cos = (float)Math.Cos(t);
                float[] oldMatrix = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = oldMatrix[0] * cos + oldMatrix[2] * _sin;
                m_oMatrixElements[1] = oldMatrix[1] * cos + oldMatrix[3] * _sin;
                m_oMatrixElements[2] = -oldMatrix[0] * _sin + oldMatrix[2] * cos;
                m_oMatrixElements[3] = -oldMatrix[1] * _sin + oldMatrix[3] * cos;
            }
            m_oClipScan = null;
        }
        public override void TranslateTransform(float dx, float dy)
        {
            m_oBackgroundGraphics.TranslateTransform(dx, dy);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.TranslateTransform(dx, dy);

            // A prepended translation moves the origin by the vector mapped through the linear
            // part. [2,0,0,3,10,0] translated by (5,1) gets dx = 10 + 2 * 5 = 20 and dy = 0 + 3 *
            // 1 = 3.
            m_oMatrixElements[4] += m_oMatrixElements[0] * dx + m_oMatrixElements[2] * dy;
            m_oMatrixElements[5] += m_oMatrixElements[1] * dx + m_oMatrixElements[3] * dy;
            m_oClipScan = null;

        }

        public override void MultiplyTransform(BBMatrix m)
        {
            // GDI+ MultiplyTransform without an order argument prepends m, and the argument order
            // given to MatrixMultiply must produce the same product, or the array drifts from the
            // real transform.
            m_oMatrixElements
                = GraphicUtil.MatrixMultiply(m_oMatrixElements, m.Elements);
            Matrix lGDIMatrix = m.ToGDI();
            PrependTransform(m_oBackgroundGraphics, lGDIMatrix);

            if (m_oForegroundGraphics != null)
                PrependTransform(m_oForegroundGraphics, lGDIMatrix);

            m_oClipScan = null;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        /// <summary>
        /// ResetTransform also resets CM to identity, so the graphics state does not keep the
        /// previous page transform.
        /// </summary>
        public override void ResetTransform()
        {
            m_oBackgroundGraphics.ResetTransform();
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.ResetTransform();
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            m_oClipScan = null;
            m_oCurrentGraphicsState.CM = BBMatrix.Identity;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            Matrix lGDIMatrix = pMatrix.ToGDI();
            PrependTransform(m_oBackgroundGraphics, lGDIMatrix);

            if (m_oForegroundGraphics != null)
                PrependTransform(m_oForegroundGraphics, lGDIMatrix);

            // The combined matrix is read back from GDI+ rather than computed, so the graphics
            // state CM and the cached array equal the device transform exactly. Unlike
            // MultiplyTransform, this also updates CM.
            m_oCurrentGraphicsState.CM
                = m_oBackgroundGraphics.Transform.ToBB();
            m_oMatrixElements = m_oCurrentGraphicsState.CM.Elements;
            m_oClipScan = null;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }
        #endregion

        #region Draw

        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            if (m_bOCFlag)
                DrawLine(m_oStrokePen, p1.X, p1.Y, p2.X, p2.Y);
        }
        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
        }
        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            DrawLine(m_oStrokePen,
                     (float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y);
        }
        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            DrawLine(pen,
                     (float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y);
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            DrawLine(m_oStrokePen, x1, y1, x2, y2);
        }
        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (m_bOCFlag)
            {

                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen,
                                                        x1, y1, x2, y2);
                    }
                    catch (OutOfMemoryException)//Dash pattern set的值會造成繪圖記憶體問題,暫時換成直線,專案編號GCC_2020630
                    {
                        Pen lPen = ((Pen)((PDFPenGDI)pen).Pen.Clone());
                        lPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        m_oBackgroundGraphics.DrawLine(lPen, x1, y1, x2, y2);
                        lPen.Dispose();
                    }

                }
                else
                {
                    // The blend box is the line's bounding box grown by the pen width, with a
                    // zero-length axis raised to 1 first. The line (10,5)-(30,5) with pen width 2
                    // gives left 9, top 4, width 22, height 3.
                    float left = (x1 < x2) ? x1 : x2;
                    float top = (y1 < y2) ? y1 : y2;
                    float wd = x1 - x2;
                    float hd = y1 - y2;

                    if (wd < 0)
                        wd = -wd;
                    if (hd < 0)
                        hd = -hd;
                    float lLastPenWidth = pen.Width;
                    float dh = lLastPenWidth / 2;
                    left -= dh;
                    top -= dh;
                    if (wd == 0)
                        wd = 1;
                    if (hd == 0)
                        hd = 1;
                    wd = wd + lLastPenWidth;
                    hd = hd + lLastPenWidth;



                    m_oForegroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, x1, y1, x2, y2);
                    Blend(left, top, wd, hd);
                }
            }
        }

        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            DrawBezier(m_oStrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }
        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
                }
                else
                {
                    // The end and control points bound the whole curve, so their extremes give a
                    // box that contains it. A flat axis is raised to 1.
                    float left = min(x1, x2, cx1, cx2);
                    float top = min(y1, y2, cy1, cy2);
                    float wd = max(x1, x2, cx1, cx2) - left;
                    float hd = max(y1, y2, cy1, cy2) - top;

                    if (wd == 0)
                        wd++;
                    if (hd == 0)
                        hd++;

                    m_oForegroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
                    Blend(left - pen.Width, top - pen.Width, wd + pen.Width * 2, hd + pen.Width * 2);
                }
            }
        }

        public override void DrawEllipse(BBRectangle rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }
        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
                }
                else
                {
                    m_oForegroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
                    Blend(rect.X - pen.Width, rect.Y - pen.Width, rect.Width + pen.Width * 2, rect.Height + pen.Width * 2);
                }
            }
        }

        public override void DrawEllipse(BBRectangleF rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }
        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
                }
                else
                {
                    m_oForegroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
                    Blend(rect.X - pen.Width, rect.Y - pen.Width, rect.Width + pen.Width * 2, rect.Height + pen.Width * 2);
                }
            }
        }
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            DrawArc(m_oStrokePen, rect, pStartAngle, pSweepAngle);
        }
        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {

            if (m_bOCFlag)
            {
                // Arcs sweeping less than one degree either way are not drawn at all.
                if (Math.Abs(pSweepAngle) < 1)
                    return;
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawArc(((PDFPenGDI)pen).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
                }
                else
                {
                    m_oForegroundGraphics.DrawArc(((PDFPenGDI)pen).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
                    Blend(rect.X - pen.Width, rect.Y - pen.Width, rect.Width + pen.Width * 2, rect.Height + pen.Width * 2);
                }
            }
        }
        public override void DrawPath(IPDFGraphicsPath gp)
        {

            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawPath
                            (((PDFPenGDI)m_oStrokePen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    }
                    catch (OutOfMemoryException)//Dash pattern set的值會造成繪圖記憶體問題,暫時換成直線,專案編號GCC_2020630
                    {
                        Pen lPen = ((Pen)((PDFPenGDI)m_oStrokePen).Pen.Clone());
                        lPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(lPen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                        lPen.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    BBRectangleF lBound = gp.GetBounds();
                    float width = m_oStrokePen.Width;
                    // The path bounds exclude the stroke, so they are grown by the full pen width
                    // on each side.
                    lBound.Inflate(width, width);
                    Blend(lBound.X, lBound.Y, lBound.Width, lBound.Height);

                }
            }
        }

        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {

            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawPath
                            (((PDFPenGDI)pen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    }
                    catch (OutOfMemoryException)//Dash pattern set的值會造成繪圖記憶體問題,暫時換成直線,專案編號GCC_2020630
                    {
                        Pen lPen = ((Pen)((PDFPenGDI)pen).Pen.Clone());
                        lPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(lPen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                        lPen.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath(((PDFPenGDI)pen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    BBRectangleF lBound = gp.GetBounds();
                    float width = pen.Width;
                    lBound.Inflate(width, width);
                    Blend(lBound.X, lBound.Y, lBound.Width, lBound.Height);

                }
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is PDFBitmapGDI)
                {
                    Bitmap lBitMap = (pPDFBitmap as PDFBitmapGDI).Bitmap;

                    // GDI+ reads three destination points as upper-left, upper-right and
                    // lower-left. The fourth corner follows from them, so rotated targets work
                    // too.
                    PointF[] destPoints =
                                   {

                                       new PointF(x,y),
                                       new PointF(x+width,y),
                                       new PointF(x,y+height),
                                   };
                    if (FillOpacity == 255)
                    {
                        if (IsBlendModeNormal)
                        {
                            DrawBitmap(m_oBackgroundGraphics, lBitMap, destPoints, null);
                        }
                        else
                        {
                            DrawBitmap(m_oForegroundGraphics, lBitMap, destPoints, null);
                            Blend(x, y, width, height);
                        }
                    }
                    else
                    {
                        // Matrix33 scales alpha, so FillOpacity 128 draws the image at 128 / 255 ≈
                        // 0.502 of its alpha. The shared ColorMatrix and ImageAttributes are
                        // overwritten on each call.
                        m_oColorMatrix.Matrix33 = FillOpacity / 255.0f;
                        m_oImageAttrib.SetColorMatrix(m_oColorMatrix);
                        if (IsBlendModeNormal)
                        {
                            DrawBitmap(m_oBackgroundGraphics, lBitMap, destPoints, m_oImageAttrib);
                        }
                        else
                        {
                            DrawBitmap(m_oForegroundGraphics, lBitMap, destPoints, m_oImageAttrib);

                            Blend(x, y, width, height);
                        }
                    }
                }
            }
        }


        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            if (m_bOCFlag)
            {

                if (pPDFBitmap is PDFBitmapGDI)
                {
                    Bitmap lBitMap = (pPDFBitmap as PDFBitmapGDI).Bitmap;
                    if (FillOpacity == 255)
                    {
                        if (IsBlendModeNormal)
                        {
                            DrawBitmap(m_oBackgroundGraphics, lBitMap, destPoints.ToGDI(), null);
                        }
                        else
                        {
                            DrawBitmap(m_oForegroundGraphics, lBitMap, destPoints.ToGDI(), null);
                            Blend(PDFRectangle.FindBoundingBox(destPoints));
                        }
                    }
                    else
                    {
                        m_oColorMatrix.Matrix33 = FillOpacity / 255.0f;
                        m_oImageAttrib.SetColorMatrix(m_oColorMatrix);
                        if (IsBlendModeNormal)
                        {
                            DrawBitmap(m_oBackgroundGraphics, lBitMap, destPoints.ToGDI(), m_oImageAttrib);
                        }
                        else
                        {
                            DrawBitmap(m_oForegroundGraphics, lBitMap, destPoints.ToGDI(), m_oImageAttrib);

                            Blend(PDFRectangle.FindBoundingBox(destPoints));
                        }
                    }
                }
            }
        }
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangle pDestRect,
                                                                          BBRectangleF pSourceRect)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag)
                    return;
                else if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap,
                                                        pDestRect.ToGDI(),
                                                        pSourceRect.X, pSourceRect.Y,
                                                        pSourceRect.Width, pSourceRect.Height,
                                                        GraphicsUnit.Pixel);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap,
                                                        pDestRect.ToGDI(),
                                                        pSourceRect.X, pSourceRect.Y,
                                                        pSourceRect.Width, pSourceRect.Height,
                                                        GraphicsUnit.Pixel);

                        Blend((BBRectangleF)pDestRect);
                    }
                }
                else
                {
                    // This overload builds its own attributes when opacity is below 255.
                    ImageAttributes lImageAttrib = new ImageAttributes();
                    ColorMatrix lColorMatrix = new ColorMatrix();
                    lColorMatrix.Matrix33 = FillOpacity / 255.0f;
                    lImageAttrib.SetColorMatrix(lColorMatrix);

                    PointF[] lDest
                            = {
                                  new PointF(pDestRect.X,pDestRect.Y),
                                  new PointF(pDestRect.X+pDestRect.Width,pDestRect.Y),
                                  new PointF(pDestRect.X,pDestRect.Y+pDestRect.Height)
                              };
                    if (IsBlendModeNormal)
                    {
                        DrawBitmap(m_oBackgroundGraphics, (pPDFBitmap as PDFBitmapGDI).Bitmap, lDest, lImageAttrib, pSourceRect.ToGDI());
                    }
                    else
                    {
                        DrawBitmap(m_oForegroundGraphics, (pPDFBitmap as PDFBitmapGDI).Bitmap, lDest, lImageAttrib, pSourceRect.ToGDI());
                        Blend((BBRectangleF)pDestRect);
                    }
                    lImageAttrib.Dispose();
                }
            }
        }
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect,
                                                                          PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is DrawImageBitmap lMirilixlbm)
                {
                    DrawImage(lMirilixlbm.DrawImage, pDrawToRect, null, CancellationToken.None, pSnapMode);
                    return;
                }
                // Other surface types are snapped to whole pixels with pSnapMode and drawn with
                // their full source area.
                BBRectangle lSnapped
                    = PDFRectangle.GetBoundingRectOrthogonal(pDrawToRect, pSnapMode);
                DrawRenderSurface(pPDFBitmap, lSnapped,
                                  (BBRectangleF)new BBRectangle(0, 0, pPDFBitmap.Width, pPDFBitmap.Height));
            }
        }

        public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, System.Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (m_bOCFlag && pPDFBitmap is IRenderableBitmapGDI bm)
                bm.DrawTo(this, pDrawToRect, DimParams.None, pProgressUpdate, pCancel, pSnapMode);
        }

        /// <summary>
        /// Masks are applied through the bitmap with the current device matrix. Types other than
        /// IRenderableBitmapGDI throw.
        /// </summary>
        public override void DrawMask(IRenderableBitmap pPDFBmp)
        {
            if (!m_bOCFlag)
                return;
            else if (pPDFBmp is IRenderableBitmapGDI bm)
            {
                bm.DrawMask(this, m_oMatrixElements);
            }
            else
                throw new NotImplementedException();
        }

        public override void Clear(Color pClearColor)
        {
            if (m_oBackgroundGraphics != null)
                m_oBackgroundGraphics.Clear(pClearColor.ToGDIColor());
            // The foreground is cleared to fully transparent, because BlendImage composites only
            // foreground pixels with non-zero alpha.
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.Clear(System.Drawing.Color.FromArgb(0, 0, 0, 0));
        }
        /// <summary>
        /// Overwrites a device rectangle with one raw ARGB value, ignoring blend mode, soft mask
        /// and non-rectangular clip shapes. The user-space rectangle is first limited to the clip
        /// bounds, then mapped to device space and cut to the bitmap.
        /// </summary>
        [MethodImpl((MethodImplOptions)512)] // 512 = MethodImplOptions.AggressiveOptimization, which net48 does not name
        public override unsafe void ClearRectangle(Color pClearColor, BBRectangleF pRect)
        {
            pRect = BBRectangleF.Intersect(this.ClipBounds, pRect);
            BBPointF[] lDestPoints = new BBPointF[3]
                                   {
                                       new BBPointF(pRect.Left,pRect.Top),
                                       new BBPointF(pRect.Right, pRect.Top),
                                       new BBPointF(pRect.Left, pRect.Bottom),
                                   };
            for (int i = 0; i < 3; i++)
            {
                var lPreX = lDestPoints[i].X;
                var lPreY = lDestPoints[i].Y;
                lDestPoints[i].X
                	= m_oMatrixElements[0] * lPreX + m_oMatrixElements[2] * lPreY + m_oMatrixElements[4];
                lDestPoints[i].Y
                	= m_oMatrixElements[1] * lPreX + m_oMatrixElements[3] * lPreY + m_oMatrixElements[5];
            }
            BBRectangle lDestRect;
            // Axis-aligned mappings are snapped with PixelSnapMode.Grow; rotated or skewed ones
            // use the bounding rectangle of the three mapped corners.
            if (PDFRectangle.GetOrthogonalEnum(lDestPoints) != OrthogonalEnum.None)
            {
                lDestRect = PDFRectangle.GetBoundingRectOrthogonal(lDestPoints, PixelSnapMode.Grow);
            }
            else
            {
                lDestRect = PDFRectangle.GetBoundingRectNoneOrthogonal(lDestPoints);
            }
            lDestRect = BBRectangle.Intersect(m_oBackgroundRect, lDestRect);
            int lSwap = pClearColor.ToArgb();

            int lHeight = lDestRect.Height;
            int lWidth = lDestRect.Width;
            if (lHeight == 0 || lWidth == 0)
                return;
            BitmapData lBackgroundData = null;
            try
            {
                Bitmap bg = m_oBackground;
                Rectangle lGDIRect = lDestRect.ToGDI();
                lBackgroundData = bg.LockBits(lGDIRect,
                                                            ImageLockMode.ReadWrite,
                                                            PixelFormat.Format32bppPArgb);
                // Stride is in bytes and the loop indexes ints, so it is divided by 4: a 400-byte
                // stride is 100 pixels per row.
                int lStride = lBackgroundData.Stride >> 2;
                unchecked
                {
                    for (int y = lHeight - 1; y >= 0; y--)
                    {
                        int* lYPos = (int*)lBackgroundData.Scan0 + y * lStride;
                        for (int x = 0; x < lWidth; x++)
                        {
                            lYPos[x] = lSwap;
                        }
                    }
                }
            }
            finally
            {
                if (lBackgroundData != null)
                    m_oBackground.UnlockBits(lBackgroundData);
            }

        }
    
		public override void DrawImage(IRenderableBitmap pPDFBitmap, DimParams pDimParams,
                                   System.Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is IRenderableBitmapGDI bm)
                    bm.DrawTo(this, m_oMatrixElements, pDimParams, pProgressUpdate, pCancel, PixelSnapMode.Grow);
                else if (pPDFBitmap is PDFBitmapGDI)
                    throw new NotImplementedException();
            }
        }

        public override void DrawImage(IRenderableBitmap pPDFBitmap, System.Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is IRenderableBitmapGDI bm)
                    bm.DrawTo(this, m_oMatrixElements, DimParams.None, pProgressUpdate, pCancel,
                        PixelSnapMode.Grow);
                else
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Striped bitmaps can draw any single strip. A DrawImageTiny holds only index 0, and any
        /// other combination throws.
        /// </summary>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, DimParams pDimParams)
        {
            if (!m_bOCFlag)
                return;
            if (pPDFBitmap is StripedBitmapGDI lStripedBitmapGDI)
                lStripedBitmapGDI.DrawToOne(this, TransformElements, pDimParams, pIndex);
            else if (pPDFBitmap is DrawImageTiny && pIndex==0)
                ((DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements, pDimParams, null, CancellationToken.None, PixelSnapMode.Grow);
            else 
                throw new NotImplementedException();
        }
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (!m_bOCFlag)
                return;
            if (pPDFBitmap is StripedBitmapGDI lStripedBitmapGDI)
                lStripedBitmapGDI.DrawToOne(this, TransformElements, DimParams.None, pIndex);
            else if (pPDFBitmap is DrawImageTiny && pIndex==0)
                ((DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements, DimParams.None, null, CancellationToken.None, PixelSnapMode.Grow);
            else 
                throw new NotImplementedException();
        }
        #endregion

        #region Shape
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                          x, y, width, height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                          x, y, width, height);
                    // The rectangle is blended with the full pen width added on every side, which
                    // also covers a stroke centred on the outline.
                    float width2 = m_oStrokePen.Width;
                    Blend(x - width2, y - width2, width + width2 * 2, height + width2 * 2);
                }
            }
        }

        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                          x, y, width, height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                          x, y, width, height);
                    float width2 = pen.Width;
                    Blend(x - width2, y - width2, width + width2 * 2, height + width2 * 2);
                }
            }
        }

        public override void DrawRectangle(BBRectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    float width2 = m_oStrokePen.Width;
                    Blend(pRect.X - width2, pRect.Y - width2, pRect.Width + width2 * 2,
                                                                pRect.Height + width2 * 2);
                }
            }
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    float width2 = pen.Width;
                    Blend(pRect.X - width2, pRect.Y - width2, pRect.Width + width2 * 2,
                                                                pRect.Height + width2 * 2);
                }
            }
        }

        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    float width2 = ((PDFPenGDI)m_oStrokePen).Width;
                    Blend(pRect.X - width2, pRect.Y - width2, pRect.Width + width2 * 2,
                                                                pRect.Height + width2 * 2);
                }
            }
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                          pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    float width2 = pen.Width;
                    Blend(pRect.X - width2, pRect.Y - width2, pRect.Width + width2 * 2,
                                                                pRect.Height + width2 * 2);
                }
            }
        }
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            if (m_bOCFlag)
            {
                Font lFont = ((BBFontGDI)font).Font;
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawString(
                        text, lFont,
                        ((PDFBrushGDI)brush).Brush, x, y);
                }
                else
                {
                    // The blend box takes its size from TextRenderer measurement, placed at the
                    // drawing origin.
                    Size lSize
                        = TextRenderer.MeasureText(m_oForegroundGraphics, text, lFont);
                    m_oForegroundGraphics.DrawString(text, lFont, ((PDFBrushGDI)brush).Brush, x, y);
                    Blend(x, y, lSize.Width, lSize.Height);
                }
            }
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter,
                                                                                              bool pLineAlignmentCenter)
        {

            if (m_bOCFlag)
            {
                StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
                sf.Alignment = pTextAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
                sf.LineAlignment = pLineAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
                Font lFont = ((BBFontGDI)font).Font;
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawString(
                        text, lFont,
                        ((PDFBrushGDI)brush).Brush, rect.ToGDI(),
                        sf);
                }
                else
                {
                    Size lSize
                        = TextRenderer.MeasureText(m_oForegroundGraphics, text, lFont);
                    m_oForegroundGraphics.DrawString(text, lFont,
                                                       ((PDFBrushGDI)brush).Brush, rect.ToGDI(), sf);

                    Blend(rect.X, rect.Y, lSize.Width, lSize.Height);
                }
                sf.Dispose();
            }
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect,
                                                                      BBTextFormatFlags pTextFormatFlags)
        {
            if (m_bOCFlag)
            {
                Font lFont = ((BBFontGDI)font).Font;
                if (IsBlendModeNormal)
                {
                    TextRenderer.DrawText(m_oBackgroundGraphics, text, lFont,
                                          rect.ToGDI(), brush.Color.ToGDIColor(),
                                          System.Drawing.Color.Transparent,
                                         (TextFormatFlags)pTextFormatFlags);
                }
                else
                {
                    TextRenderer.DrawText(m_oForegroundGraphics, text, lFont,
                                          rect.ToGDI(), brush.Color.ToGDIColor(),
                                          System.Drawing.Color.Transparent,
                                         (TextFormatFlags)pTextFormatFlags);
                    Blend(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }
        public override void FillPath(IPDFGraphicsPath p)
        {

            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush,
                                                     ((PDFGraphicsPathGDI)p).GraphicsPath);
                }
                else
                {
                    m_oForegroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush,
                                                     ((PDFGraphicsPathGDI)p).GraphicsPath);

                    BBRectangleF lBound = p.GetBounds();
                    Blend(lBound.X, lBound.Y, lBound.Width, lBound.Height);
                }
            }
        }

        public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p)
        {

            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillPath(((PDFBrushGDI)brush).Brush,
                                                     ((PDFGraphicsPathGDI)p).GraphicsPath);
                }
                else
                {
                    m_oForegroundGraphics.FillPath(((PDFBrushGDI)brush).Brush,
                                                     ((PDFGraphicsPathGDI)p).GraphicsPath);
                    BBRectangleF lBound = p.GetBounds();
                    Blend(lBound.X, lBound.Y, lBound.Width, lBound.Height);
                }
            }
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            FillRectangle(m_oFillBrush, new BBRectangleF(x, y, width, height));
        }
        public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height)
        {
            FillRectangle(brush, new BBRectangleF(x, y, width, height));
        }

        public override void FillRectangle(BBRectangleF pFillRectangle)
        {

            FillRectangle(m_oFillBrush, pFillRectangle);
        }
        public override void FillRectangle(IPDFBrush pBrush, BBRectangleF pFillRectangle)
        {
            if (m_bOCFlag)
            {
                // Under EnhanceThinLines, axis-aligned solid fills are snapped to whole device
                // pixels with PixelSnapMode.Grow and written directly. Rotated or skewed fills and
                // non-solid brushes still go through GDI+.
                if (APreferences.Keg.EnhanceThinLines)
                {
                    #region enhance
                    BBPointF[] lDestPoints
                        = new BBPointF[]
                        {
                         new BBPointF(pFillRectangle.Left,pFillRectangle.Top),
                         new BBPointF(pFillRectangle.Right,pFillRectangle.Top),
                         new BBPointF(pFillRectangle.Left, pFillRectangle.Bottom),
                        };
                    for (int i = 0; i < 3; i++)
                    {
                        var lPreX = lDestPoints[i].X;
                        var lPreY = lDestPoints[i].Y;
                        lDestPoints[i].X
                        	= m_oMatrixElements[0] * lPreX
                            + m_oMatrixElements[2] * lPreY
                            + m_oMatrixElements[4];
                        lDestPoints[i].Y
                        	= m_oMatrixElements[1] * lPreX
                            + m_oMatrixElements[3] * lPreY
                            + m_oMatrixElements[5];
                    }
                    var lDestRect
                    	= PDFRectangle.GetBoundingRectOrthogonal(lDestPoints, PixelSnapMode.Grow);
                    // The fill is dropped when its device box misses the bitmap entirely. An empty
                    // background rectangle skips this test.
                    if (!m_oBackgroundRect.IsEmpty
                    	&& !m_oBackgroundRect.IntersectsWith(lDestRect))
                        return;
                    // The direct pixel path can only handle a fill whose corners map to an
                    // axis-aligned device rectangle and whose colour is uniform. Anything else
                    // falls back to GDI+ drawing.
                    if (PDFRectangle.GetOrthogonalEnum(lDestPoints)
                        == OrthogonalEnum.None
                        || pBrush.IsSolid == false)
                    {
                        if (IsBlendModeNormal)
                        {
                            m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                                  pFillRectangle.ToGDI());
                        }
                        else
                        {
                            m_oForegroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                              pFillRectangle.ToGDI());
                            Blend(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width,
                                                                      pFillRectangle.Height);
                        }
                    }
                    else
                    {
                        //Clip col
                        UpdateClipScan();

                        // An empty clip scan means nothing is visible, so no pixel may be written.
                        if (m_oClipScan.Length == 0)
                        {
                            return;
                        }
                        // IsSolid is taken to mean the GDI+ brush is a SolidBrush. Any other brush
                        // type makes lFillColor null here.
                        var lFillColor
                            = ((PDFBrushGDI)pBrush).Brush as SolidBrush;
                        int lSwap
                            = lFillColor.Color.ToArgb();
                        BBRectangle lDestRect2
                            = BBRectangle.Intersect(m_oBackgroundRect, lDestRect);
                        // With a single clip rectangle, the fill is that rectangle intersected
                        // with the destination, with no loop.
                        if (m_oClipScan.Length == 1)
                        {
                            FillToFast(BBRectangle.Intersect(m_oClipScan[0],
                                                              lDestRect2),
                                         lSwap);
                        }
                        else
                        {
                            int lHeight1 = lDestRect2.Top;
                            int lHeight2 = lDestRect2.Bottom;
                            int lWidth1 = lDestRect2.Left;
                            int lWidth2 = lDestRect2.Right;
                            if (lHeight1 > lHeight2)
                            {
                                int lSwap2 = lHeight1;
                                lHeight1 = lHeight2;
                                lHeight2 = lSwap2;
                            }
                            // Top/bottom and left/right are put in ascending order so the overlap
                            // test below works whichever way the rectangle is stored.
                            if (lWidth2 < lWidth1)
                            {
                                int lSwap2 = lWidth2;
                                lWidth2 = lWidth1;
                                lWidth1 = lSwap2;
                            }

                            int lDestHeight = lDestRect2.Height;
                            int lDestWidth = lDestRect2.Width;
                            if (lDestHeight == 0 || lDestWidth == 0)
                                return;
                            for (int i = m_oClipScan.Length - 1; i >= 0; i--)
                            {
                                BBRectangle lZone = m_oClipScan[i];
                                // Zones wholly outside the destination are skipped. A zone that
                                // only touches an edge still reaches Intersect, and the empty
                                // result is rejected inside FillToFast.
                                if (lZone.Bottom < lHeight1 || lZone.Top > lHeight2
                                    || lZone.Right < lWidth1 || lZone.Left > lWidth2)
                                    continue;
                                FillToFast(BBRectangle.Intersect(lZone, lDestRect2), lSwap);
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                          pFillRectangle.ToGDI());
                    }
                    else
                    {
                        m_oForegroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                          pFillRectangle.ToGDI());
                        Blend(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width,
                                                                  pFillRectangle.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one solid colour straight into the background over a device rectangle, bypassing
        /// GDI+ and the foreground buffer. When the blend mode is not normal, the blend mode and
        /// soft mask are applied here per pixel instead, through ProcessColor.
        /// </summary>
        [MethodImpl((MethodImplOptions)512)] // 512 = MethodImplOptions.AggressiveOptimization, which net48 does not name
        private unsafe void FillToFast(BBRectangle pIntercestRect, int pColor)
        {

            // LockBits is never called for an empty intersection; an empty clip zone or
            // destination ends here.
            int lHeight = pIntercestRect.Height;
            int lWidth = pIntercestRect.Width;
            if (lHeight == 0 || lWidth == 0)
                return;
            Bitmap lBitmap = m_oBackground;
            int lX;
            BitmapData lBackgroundData = null;
            try
            {
                lBackgroundData = lBitmap.LockBits(pIntercestRect.ToGDI(),
                                                   ImageLockMode.ReadWrite,
                                                   PixelFormat.Format32bppPArgb);
                int lStride = unchecked(lBackgroundData.Stride >> 2);

                // The blend mode is read once outside the loops, so it is fixed for the whole
                // rectangle.
                Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum lBlendMode = this.BlendMode;

                int x, y;
                var lSmaskData = m_oCurrentGraphicsState.SMaskData;
                // Only an opaque colour (alpha byte 0xFF) under the normal blend mode can
                // overwrite pixels directly. Any lower alpha or other blend mode has to read the
                // existing pixel.
                if (IsBlendModeNormal && (pColor & unchecked((int)0xFF000000)) == unchecked((int)0xFF000000))
                {
                    unchecked
                    {
                        for (y = lHeight - 1; y >= 0; y--)
                        {
                            int* lYPos = (int*)lBackgroundData.Scan0 + y * lStride;
                            for (x = 0; x < lWidth; x++)
                            {
                                lYPos[x] = pColor;
                            }
                        }
                    }
                }
                else if (lSmaskData == null)
                {
                    unchecked
                    {
                        for (y = lHeight - 1; y >= 0; y--)
                        {
                            int* lYPos = (int*)lBackgroundData.Scan0 + y * lStride;
                            for (x = 0; x < lWidth; x++)
                            {
                                lYPos[x] = ProcessColor(lYPos[x], pColor, lBlendMode);
                            }
                        }
                    }
                }
                else if (lSmaskData != null)
                {
                    unchecked
                    {
                        for (y = lHeight - 1; y >= 0; y--)
                        {
                            // The mask's rows are the bitmap's width long, as in BlendImage; the
                            // lock's stride is not: libgdiplus converts a sub-rectangle lock in
                            // another pixel format into a buffer as wide as the rectangle.
                            lX = (pIntercestRect.Y + y) * m_oBackgroundRect.Width + pIntercestRect.X;
                            int* lYPos = (int*)lBackgroundData.Scan0 + y * lStride;
                            for (x = 0; x < lWidth; x++)
                            {
                                lYPos[x] = ProcessColor(lYPos[x], lSmaskData[lX + x], pColor,
                                                        lBlendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lBackgroundData != null)
                    lBitmap.UnlockBits(lBackgroundData);
            }

        }
        public override void FillEllipse(BBRectangle rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
                }
                else
                {
                    m_oForegroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
                    Blend(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        public override void FillEllipse(BBRectangleF rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
                }
                else
                {
                    m_oForegroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
                    Blend(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }
        public override void FillRegion(Region pRegion)
        {
            FillRegion(m_oFillBrush, pRegion);
        }
        public override void FillRegion(IPDFBrush b, Region pRegion)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, pRegion);
                }
                else
                {
                    m_oForegroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, pRegion);
                    RectangleF lBound = pRegion.GetBounds(m_oForegroundGraphics);
                    Blend(lBound.X, lBound.Y, lBound.Width, lBound.Height);
                }
            }
        }
        #endregion

        #region Layer API


        /// <summary>
        /// Merges a layer drawn in topLayer into this graphics. The visible user-space box is
        /// computed before anything else, and the soft mask is applied to the top layer before its
        /// bitmap is copied.
        /// </summary>
        public override void FlattenLayer(APDFGraphics topLayer, BBRectangleF pClipRect, IRenderableBitmap pSMask = null)
        {
            BBRectangleF lReClipRect = ReClip(pClipRect);
            m_iLayerCount--;
            if (pSMask != null)
                topLayer.DrawMask(pSMask);
            // A layer that shares this graphics already holds its pixels, so after the mask only
            // the layer count changes.
            if (topLayer == this)
                return;
            // The top layer must be a PDFGraphicsGDIBuffered; its whole bitmap is drawn into the
            // visible box.
            Bitmap lTopLayerBitmap = (topLayer as PDFGraphicsGDIBuffered).m_oBackground;
            DrawRenderSurface(new PDFBitmapGDI(lTopLayerBitmap),
                              lReClipRect.X, lReClipRect.Y,
                              lReClipRect.Width, lReClipRect.Height);
        }

        #endregion

        #region Blend
        public override bool BlendModeEnabled
        {
            get { return (m_oForeground != null); }
        }

        /// <summary>
        /// Creates the transparent foreground buffer that non-normal blend modes draw into. A
        /// second call does nothing. The new Graphics copies the background's transform, clip and
        /// rendering modes so shapes land on the same pixels in both buffers.
        /// </summary>
        public override void EnableBlendMode()
        {
            if (m_oForeground == null)
            {
                m_oForeground
                    = new Bitmap(m_oBackground.Width, m_oBackground.Height,
                                 PixelFormat.Format32bppPArgb);
                // Matching the resolution keeps DPI-dependent sizes, such as point-sized fonts and
                // images drawn at their own resolution, the same size on both buffers. It is read
                // from the background's Graphics, which draws at it: libgdiplus reports 0 for a new
                // bitmap's own resolution.
                m_oForeground.SetResolution(m_oBackgroundGraphics.DpiX,
                                                     m_oBackgroundGraphics.DpiY);
                m_oForegroundGraphics
                    = System.Drawing.Graphics.FromImage(m_oForeground);
                m_oForegroundGraphics.Clear(System.Drawing.Color.FromArgb(0, 0, 0, 0));
                Matrix lGDIMatrix = m_oBackgroundGraphics.Transform;
                m_oForegroundGraphics.Transform = lGDIMatrix;

                // The cached elements are refreshed from the background transform, and the clip
                // scan is dropped, so pixel math and GDI+ agree from the first blended draw.
                m_oMatrixElements = lGDIMatrix.Elements;
                m_oClipScan = null;
                m_oForegroundGraphics.Clip = m_oBackgroundGraphics.Clip;

                m_oForegroundGraphics.InterpolationMode
                    = m_oBackgroundGraphics.InterpolationMode;
                m_oForegroundGraphics.PixelOffsetMode
                    = m_oBackgroundGraphics.PixelOffsetMode;
                m_oForegroundGraphics.SmoothingMode
                    = m_oBackgroundGraphics.SmoothingMode;
            }
        }

        private void Blend(BBRectangleF pRect)
        {
            Blend(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }
        /// <summary>
        /// Takes a box in user space, maps three of its corners through the cached matrix to device
        /// space, and blends the device bounding box. Zero or negative sizes are raised to 1 so a
        /// hairline still produces a one-unit box.
        /// </summary>
        private void Blend(float zx, float zy, float width, float height)

        {
            if (width <= 0)
                width = 1;
            if (height <= 0)
                height = 1;

            float[] lMatrixElements = m_oMatrixElements;

            BBPointF[] lPoints
                = new BBPointF[] { new BBPointF(zx, zy),
                                    new BBPointF(zx + width, zy),
                                    new BBPointF(zx, zy + height)
                                 };
            for (int i = 0; i < 3; i++)
            {
                var lPreX = lPoints[i].X;
                var lPreY = lPoints[i].Y;
                lPoints[i].X
                	= lMatrixElements[0] * lPreX
                    + lMatrixElements[2] * lPreY
                    + lMatrixElements[4];
                lPoints[i].Y
                	= lMatrixElements[1] * lPreX
                    + lMatrixElements[3] * lPreY
                    + lMatrixElements[5];
            }

            var lRect
                = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(lPoints);
            // One device pixel is added on every side before rounding, so that edge pixels touched
            // by anti-aliasing or by the rounding of fractional corners are included. With the
            // identity matrix, the box (10.4, 5, 20, 0) becomes height 1, spans x 10.4 to 30.4 and
            // y 5 to 6, and grows to x 9.4 to 31.4 and y 4 to 7.
            lRect.Inflate(1, 1);
            BlendImage(BBRectangle.Round(lRect));
        }

        /// <summary>
        /// Composites the foreground into the background over one device-space rectangle, then
        /// clears what it used. Both bitmaps are locked over the same rectangle. Anything drawn to
        /// the foreground outside this rectangle stays there until a later Blend covers it, so
        /// callers must pass a box that covers everything they drew.
        /// </summary>
        [MethodImpl((MethodImplOptions)512)] // 512 = MethodImplOptions.AggressiveOptimization, which net48 does not name
        private unsafe void BlendImage(BBRectangle pBlendRect)
        {
            
            // The rectangle is clipped to the bitmap first because LockBits needs an area inside
            // the image. An empty result returns before any lock is taken.
            pBlendRect.Intersect(m_oBackgroundRect);
            if (pBlendRect.Width == 0 || pBlendRect.Height == 0)
                return;
           
            BitmapData lBackgroundData = null;
            BitmapData lForegroundData = null;
            try
            {
                byte[] lSMaskData = m_oCurrentGraphicsState.SMaskData;
                Rectangle lRectGDI = pBlendRect.ToGDI();
                lForegroundData =
                    m_oForeground.LockBitsAt(lRectGDI, ImageLockMode.ReadWrite,
                                           PixelFormat.Format32bppPArgb);
                lBackgroundData =
                    m_oBackground.LockBits(lRectGDI, ImageLockMode.ReadWrite,
                                           PixelFormat.Format32bppPArgb);
                int* lBackgroundCorrner = (int*)lBackgroundData.Scan0;
                int* lForegroundCorrner = (int*)lForegroundData.Scan0;
                // Each lock is read with its own stride: the foreground's lock runs from the
                // bitmap's corner in its own format, while libgdiplus converts the background's lock
                // into a buffer as wide as the rectangle.
                int lStride = unchecked(lForegroundData.Stride >> 2);
                int lBackgroundStride = unchecked(lBackgroundData.Stride >> 2);

                int lX;
                byte lSMaskValue;

                var lBlendMode = BlendMode;
                int x, y, lY, lBY;
                if (lSMaskData == null)
                {
                    for (y = pBlendRect.Height - 1; y >= 0; y--)
                    {
                        lY = y * lStride;
                        lBY = y * lBackgroundStride;
                        for (x = pBlendRect.Width - 1; x >= 0; x--)
                        {
                            int lLoc = lY + x;
                            int lFore = lForegroundCorrner[lLoc];
                            // Foreground pixels with zero alpha were not touched by the pending
                            // draw and are skipped. Only drawn pixels reach ProcessColor.
                            if ((lFore & unchecked((int)0xFF000000)) != 0)
                            {
                                lBackgroundCorrner[lBY + x] = ProcessColor(lBackgroundCorrner[lBY + x],
                                                                        lFore, lBlendMode);
                                // Zeroing each composited foreground pixel keeps the buffer
                                // transparent between draws. A later Blend over an overlapping box
                                // would otherwise composite the same pixel a second time.
                                lForegroundCorrner[lLoc] = 0;
                            }
                        }
                    }
                    return;
                }
                for (y = pBlendRect.Height - 1; y >= 0; y--)
                {
                    // Soft mask data holds one byte per background pixel, row-major, with rows
                    // m_oBackgroundRect.Width long. The index uses absolute bitmap coordinates, so
                    // a blend rectangle starting at (40, 10) on a 200-pixel-wide bitmap reads row
                    // 0 of the lock at mask index 10 * 200 + 40 = 2040.
                    lX = (pBlendRect.Y + y) * m_oBackgroundRect.Width + pBlendRect.X;
                    lY = y * lStride;
                    lBY = y * lBackgroundStride;
                    for (x = pBlendRect.Width - 1; x >= 0; x--)
                    {
                        int lLoc = lY + x;
                        lSMaskValue = lSMaskData[lX + x];
                        int lFore = lForegroundCorrner[lLoc];
                        if ((lFore & unchecked((int)0xFF000000)) != 0)
                        {
                            // A mask value of 0 leaves the background pixel as it was. The
                            // foreground pixel is still cleared below, so the masked-out drawing
                            // is discarded rather than deferred.
                            if (lSMaskValue > 0)
                                lBackgroundCorrner[lBY + x] = ProcessColor(
                                            lBackgroundCorrner[lBY + x],
                                            lSMaskValue,
                                            lFore,
                                            lBlendMode,
                                            DimParams.None);
                            lForegroundCorrner[lLoc] = 0;
                        }
                    }
                }
            }
            finally
            {
                if (lForegroundData != null)
                    m_oForeground.UnlockBitsAt(lForegroundData, pBlendRect.ToGDI());
                if (lBackgroundData != null)
                    m_oBackground.UnlockBits(lBackgroundData);
                lForegroundData = null;
                lBackgroundData = null;
            }
        }
        #endregion Blend

        #region Misc

        /// <summary>
        /// With no arguments, min returns float.MaxValue and max returns float.MinValue. NaN
        /// entries never win a comparison, so they are ignored.
        /// </summary>
        private float min(params float[] numbers)
        {
            float lleast = float.MaxValue;
            int i;
            for (i = 0; i < numbers.Length; i++)
            {
                if (lleast > numbers[i])
                {
                    lleast = numbers[i];
                }
            }
            return lleast;
        }
        private float max(params float[] numbers)
        {
            float lgreatest = float.MinValue;
            int i;
            for (i = 0; i < numbers.Length; i++)
            {
                if (lgreatest < numbers[i])
                {
                    lgreatest = numbers[i];
                }
            }
            return lgreatest;
        }

        /// <summary>
        /// Installs a soft mask that rises from 0 at the left edge toward 255 at the right, one
        /// byte per background pixel in the layout BlendImage and FillToFast read.
        /// </summary>
        public void MakeFackSMask()
        {
            int i, j, lInt;
            byte lValue;
            byte[] lData = new byte[m_oBackgroundRect.Width * m_oBackgroundRect.Height];
            for (j = m_oBackgroundRect.Height - 1; j >= 0; j--)
            {
                lValue = (byte)((j * 255) / m_oBackgroundRect.Height);
                lInt = m_oBackgroundRect.Width * j;
                for (i = 0; i < m_oBackgroundRect.Width; i++)
                {
                    // The value depends only on the column: on a 100-pixel-wide bitmap, column 50
                    // gets 50 * 255 / 100 = 127 and column 99 gets 252.
                    lValue = (byte)((i * 255) / m_oBackgroundRect.Width);
                    lData[lInt + i] = lValue;
                }
            }
            m_oCurrentGraphicsState.SMaskData = lData;
        }

        public void Save(string p)
        {
            m_oBackground.Save(p);
        }
        #endregion

        #region Gsave

        /// <summary>
        /// The foreground Graphics state is stored in the current state object before base.PushGS
        /// saves it, so the saved token travels with the pushed state.
        /// </summary>
        public override void PushGS(GSCloneEnum pCloneEnum)
        {

            if (m_oForegroundGraphics != null)
                ((PDFGraphicsStateGDI)m_oCurrentGraphicsState).ForegroundGraphicsState
                    = m_oForegroundGraphics.Save();

            base.PushGS(pCloneEnum);
        }

        public override void PopGS()
        {
            // The base pop runs first so m_oCurrentGraphicsState is already the restored state,
            // and it is that state's foreground token that is applied.
            base.PopGS();
            GraphicsState lForeGraphicsState
                = ((PDFGraphicsStateGDI)m_oCurrentGraphicsState).ForegroundGraphicsState;
            if (m_oForegroundGraphics != null
                && lForeGraphicsState != null)
                m_oForegroundGraphics.Restore(lForeGraphicsState);
        }
        #endregion
    }
}
