/*
 * Renders PDF drawing operations with GDI+ onto a caller-supplied bitmap, and keeps a second,
 * transparent foreground bitmap for non-normal blend modes. With the normal blend mode each
 * primitive goes straight onto the background Graphics. Otherwise it is drawn onto the foreground,
 * then Blend maps the primitive's user-space bounds to device pixels, and BlendImage merges those
 * foreground pixels into the background through ProcessColor, optionally weighted by a per-pixel
 * soft-mask byte array, and clears them again. Each transform change is applied to both Graphics
 * objects and mirrored into a six-element affine array used by the pixel-level code, and each clip
 * or transform change discards the cached clip-scan rectangles so they are rebuilt on next use.
 * EnableBlendMode must run before any non-normal-mode drawing, because those paths use the
 * foreground Graphics without a null check.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.PDFGraphicsWin
{
    /// <summary>
    /// Buffered GDI+ renderer. The background bitmap is the output surface. The foreground bitmap
    /// exists only after EnableBlendMode and acts as scratch space: pixels drawn there stay
    /// transparent until BlendImage composites them and resets them to zero. Transform, clip and
    /// quality settings are always pushed to both Graphics objects so that a primitive lands on the
    /// same pixels whichever bitmap receives it.
    /// </summary>
    public class PDFGraphicsGDIBuffered : PDFGraphicsGDI
    {
        #region Fields
        /// <summary>
        /// Multiplying degrees by this gives radians, for example 90 * PI / 180 = PI / 2;
        /// RotateTransform uses it to keep the cached matrix in step with GDI+.
        /// </summary>
        private const float RADIAN_FACTOR = (float)Math.PI / 180F;

        /// <summary>
        /// Lookup table that maps a byte to a float in [0, 1]: B2F[0] = 0, B2F[51] = 0.2, B2F[255]
        /// = 1. It is filled once by the static constructor.
        /// </summary>
        public static readonly float[] B2F;

        /// <summary>
        /// Output surface. It is taken from the render surface passed to the constructor, so the
        /// caller shares it, and Dispose frees it only when asked to.
        /// </summary>
        protected Bitmap m_oBackground;

        /// <summary>
        /// Graphics over m_oForeground. It stays null until EnableBlendMode runs, which is why
        /// every state change checks it before mirroring.
        /// </summary>
        protected Graphics m_oForegroundGraphics;

        /// <summary>
        /// Scratch bitmap of the background's size, in 32bpp ARGB. BlendModeEnabled reports whether
        /// it exists, and BlendImage zeroes each pixel it consumes, so it returns to fully
        /// transparent after each blend.
        /// </summary>
        protected Bitmap m_oForeground;

        /// <summary>
        /// Cached affine matrix in GDI+ element order [a, b, c, d, e, f], where device x = a*x +
        /// c*y + e and device y = b*x + d*y + f. Pixel-level code reads it so it need not fetch
        /// Graphics.Transform, which allocates a Matrix on each call. Every transform method must
        /// update it together with the Graphics objects.
        /// </summary>
        protected float[] m_oMatrixElements;

        /// <summary>
        /// Attributes and color matrix reused by the first two DrawRenderSurface overloads for
        /// partial opacity. Only the alpha scale Matrix33 is changed, and it is set again on each
        /// call before use.
        /// </summary>
        private ImageAttributes m_oImageAttrib;

        private ColorMatrix m_oColorMatrix;

        #endregion
        /// <summary>
        /// Fills B2F with index / 255 for all 256 byte values, so B2F[128] is about 0.502.
        /// </summary>
        static PDFGraphicsGDIBuffered()
        {
            B2F = new float[byte.MaxValue + 1];
            for (int index = 0; index <= byte.MaxValue; index++)
                B2F[index] = index / (float)byte.MaxValue;
        }
        /// <summary>
        /// Wraps an existing GDI render surface. The cast to PDFBitmapGDI throws
        /// InvalidCastException for any other surface type. The matrix cache starts as identity to
        /// match a fresh Graphics, and the background rectangle spans the whole surface from the
        /// origin.
        /// </summary>
        public PDFGraphicsGDIBuffered(PDFGraphicsTypes.IRenderSurface bitmap, APDFGraphicsType pPDFGraphicsType) : base(pPDFGraphicsType)
        {
            m_oImageAttrib = new ImageAttributes();
            m_oColorMatrix = new ColorMatrix();
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            m_oBackground = (((PDFBitmapGDI)bitmap).Bitmap);
            m_oBackgroundGraphics = Graphics.FromImage(m_oBackground);
            m_oBackgroundRect = new BBRectangle(BBPoint.Empty, bitmap.Size);
            SetupGraphicsState();
        }

        /// <summary>
        /// Creates a renderer that takes its graphics state from another renderer. The rectangle is
        /// built from the bitmap's own size rather than from the surface's Size.
        /// </summary>
        public PDFGraphicsGDIBuffered(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, PDFGraphicsTypes.IRenderSurface bitmap, APDFGraphicsType pPDFGraphicsType) : base(pPDFGraphicsType)
        {
            m_oImageAttrib = new ImageAttributes();
            m_oColorMatrix = new ColorMatrix();
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            m_oBackground = (((PDFBitmapGDI)bitmap).Bitmap);
            m_oBackgroundGraphics = Graphics.FromImage(m_oBackground);
            m_oBackgroundRect = new BBRectangle(BBPoint.Empty, m_oBackground.Size.ToBB());
            SetupGraphicsState(pBasePDFGraphics, pUsedTileGraphicsState);
            // A blend mode inherited from the base renderer would make the drawing methods use the
            // foreground at once, so the foreground is created here rather than on first use.
            if (!IsBlendModeNormal)
                EnableBlendMode();
        }

       

        /// <summary>
        /// The background bitmap belongs to whoever supplied the render surface, so it is freed
        /// only when pDisposeBackgroundImage is true. The foreground bitmap and its Graphics are
        /// created by this class and are always freed.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);
            if (pDisposeBackgroundImage)
            {
                if (m_oBackground != null)
                    m_oBackground.Dispose();
            }
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.Dispose();
            if (m_oForeground != null)
                m_oForeground.Dispose();
            m_oImageAttrib.Dispose();
        }

        /// <summary>
        /// Hands out a wrapper around the live background bitmap, so later drawing here shows up in
        /// the returned surface.
        /// </summary>
        public override PDFGraphicsTypes.IRenderSurface GetRenderSurface()
        {
            return new PDFBitmapGDI(m_oBackground);
        }

        public override bool IsBuffered
        {
            get
            {
                return true;
            }
        }
        public Bitmap BackgroundBitmap
        {
            get
            {
                return m_oBackground;
            }
        }
        protected Graphics ForegroundGraphics
        {
            get
            {
                return m_oForegroundGraphics;
            }
        }

        /// <summary>
        /// The base setter receives the value first. The foreground Graphics, if it exists, then
        /// gets the matching GDI+ mode, and any value other than Bilinear or HighQualityBicubic
        /// becomes NearestNeighbor.
        /// </summary>
        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                return base.InterpolationMode;
            }
            set
            {
                base.InterpolationMode = value;
                if (m_oForegroundGraphics != null)
                {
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
        }

        /// <summary>
        /// Same pattern as InterpolationMode: Half and Default map directly, and every other value
        /// gives the foreground PixelOffsetMode.None.
        /// </summary>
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
                {
                    switch (value)
                    {
                        case PDFPixelOffsetMode.Half:
                            m_oForegroundGraphics.PixelOffsetMode =
                                System.Drawing.Drawing2D.PixelOffsetMode.Half;
                            break;
                        case PDFPixelOffsetMode.Default:
                            m_oForegroundGraphics.PixelOffsetMode =
                                System.Drawing.Drawing2D.PixelOffsetMode.Default;
                            break;
                        default:
                            m_oForegroundGraphics.PixelOffsetMode =
                                System.Drawing.Drawing2D.PixelOffsetMode.None;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Only AntiAlias turns smoothing on for the foreground; any other value sets
        /// SmoothingMode.None.
        /// </summary>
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
                {
                    switch (value)
                    {
                        case PDFSmoothingMode.AntiAlias:
                            m_oForegroundGraphics.SmoothingMode =
                                System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            break;
                        default:
                            m_oForegroundGraphics.SmoothingMode =
                                System.Drawing.Drawing2D.SmoothingMode.None;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Flattens the whole background onto opaque white by running the static helper over
        /// m_oBackgroundRect.
        /// </summary>
        public override void RemoveTransparency()
        {
            RemoveTransparency(m_oBackground, m_oBackgroundRect);
        }

        /// <summary>
        /// Composites every pixel of pBmpRect over white in place, leaving all of them fully
        /// opaque. Alpha 255 pixels are left as they are, alpha 0 pixels become opaque white, and
        /// partial alpha mixes each channel toward white.
        /// </summary>
        public static unsafe void RemoveTransparency(Bitmap pBmp, BBRectangle pBmpRect)
        {
            // w counts bytes per row, four per ARGB pixel, so the inner loop walks bytes and steps
            // by 4. An empty rectangle returns before LockBits, which would reject a zero-sized
            // area.
            int h = pBmpRect.Height, w = pBmpRect.Width * 4;
            if (h == 0 || w == 0)
                return;
            BitmapData bOut = null;
            try
            {

                // Locking as Format32bppArgb gives B, G, R, A byte order in memory on
                // little-endian Windows, which the offsets below rely on.
                bOut = pBmp.LockBits(pBmpRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                int addOut = bOut.Stride;

                byte* pOut = (byte*)bOut.Scan0.ToPointer();
                int x;
                int aa;
                int y = h - 1;
                while (y >= 0)
                {
                    // Each row pointer is taken from Scan0 plus y times the stride, because the
                    // stride can include padding beyond w bytes.
                    pOut = (byte*)bOut.Scan0.ToPointer() + y * addOut;
                    // Index 3 is the alpha byte of the first pixel. x - 1, x - 2 and x - 3 are
                    // red, green and blue.
                    x = 3;
                    while (x < w)
                    {
                        switch (pOut[x])
                        {
                            case 255:
                                break;
                            // A fully transparent pixel has no color to keep, so all four bytes
                            // become 255: opaque white.
                            case 0:
                                pOut[x] = 255;
                                pOut[x - 1] = 255;
                                pOut[x - 2] = 255;
                                pOut[x - 3] = 255;
                                break;
                            default:
                                 // aa is the white contribution. With alpha 128 and red 200, red
                                 // becomes (200 * 128 >> 8) + 127 = 100 + 127 = 227. Shifting by 8
                                 // divides by 256, not 255, so the result is slightly darker than
                                 // exact compositing.
                                 aa = 255 - pOut[x];


                                 pOut[x - 1] = (byte)(((pOut[x - 1] * pOut[x]) >> 8) + aa);
                                 pOut[x - 2] = (byte)(((pOut[x - 2] * pOut[x]) >> 8) + aa);
                                 pOut[x - 3] = (byte)(((pOut[x - 3] * pOut[x]) >> 8) + aa);
                                 pOut[x] = 255;
                                break;
                        }
                        x += 4;
                    }
                    y--;
                }
            }
            finally
            {
                if (bOut != null)
                    pBmp.UnlockBits(bOut);
            }
        }

        /// <summary>
        /// Sets the starting clip in user space. The requested rectangle is limited to the area
        /// that maps onto the bitmap, stored as the render bounds, and applied to both Graphics
        /// objects.
        /// </summary>
        public override void InitializeClip(BBRectangleF pClipRect)
        {
            // Inverting the cached matrix maps the device-space bitmap bounds back into user
            // space, so they can be intersected with the user-space clip.
            float[] mTransformElementsInverted = m_oMatrixElements.InvertMatrix();
            BBRectangleF r = m_oBackgroundRect;
            BBRectangle rInv = BBRectangle.Round(PDFRectangle.TransformRectangle(mTransformElementsInverted,
                                                      r));
            // Growing by 2 units on each side makes up for rounding, so edge pixels of the bitmap
            // are not clipped away.
            rInv.Inflate(2, 2);
            pClipRect.Intersect(rInv);
            m_oRenderBounds = pClipRect;
            var rnew = pClipRect.ToGDI();
            m_oBackgroundGraphics.Clip = new Region(rnew);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.Clip = new Region(rnew);
            // The clip changed, so the cached device rectangles are stale. ClipScan and
            // UpdateClipScan rebuild them lazily.
            m_oClipScan = null;
        }
        /// <summary>
        /// The getter reads the background's clip only; the setter applies the same Region to both
        /// Graphics objects and drops the clip-scan cache.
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
        /// Narrows the current clip of both Graphics objects by a user-space rectangle, and drops
        /// the clip-scan cache.
        /// </summary>
        public override void IntersectClip(BBRectangleF pRect)
        {
            m_oClipScan = null;
            var r = pRect.ToGDI();
            m_oBackgroundGraphics.IntersectClip(r);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.IntersectClip(r);
        }

        /// <summary>
        /// Narrows the clip by the path's filled area. The cast means only GDI paths are accepted.
        /// </summary>
        public override void IntersectClip(PDFGraphicsTypes.IPDFGraphicsPath pPDFGraphicsPath)
        {
            m_oClipScan = null;
            Region r = new Region(((PDFGraphicsPathGDI)pPDFGraphicsPath).GraphicsPath);
            m_oBackgroundGraphics.IntersectClip(r);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.IntersectClip(r);
        }

        public override void ResetClip()
        {
            m_oBackgroundGraphics.ResetClip();
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.ResetClip();
            m_oClipScan = null;
        }

        /// <summary>
        /// Device-space rectangles covering the current clip, built by ClipProcess.Rebuild from the
        /// background clip and the cached matrix. They are computed on first read after any
        /// invalidation and then reused until the clip or transform changes again.
        /// </summary>
        public override BBRectangle[] ClipScan
        {
            get
            {
                if (m_oClipScan == null)
                    return (m_oClipScan = ClipProcess.Rebuild(m_oBackgroundGraphics.Clip, m_oMatrixElements));
                return m_oClipScan;
            }
        }
        /// <summary>
        /// Same lazy rebuild as ClipScan, for callers that then read m_oClipScan directly, as the
        /// fast FillRectangle path does.
        /// </summary>
        protected override void UpdateClipScan()
        {
            if (m_oClipScan == null)
                m_oClipScan = ClipProcess.Rebuild(m_oBackgroundGraphics.Clip, m_oMatrixElements);
        }
        /// <summary>
        /// Limits a user-space rectangle to what can appear on the bitmap. The four corners are
        /// mapped to device space, their bounding box is clipped to the bitmap size, and the result
        /// is mapped back with the inverse matrix. Under rotation the returned rectangle bounds the
        /// visible area rather than matching it exactly.
        /// </summary>
        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            BBPointF[] pts = new BBPointF[]{new BBPointF(clip.X, clip.Y),
                                      new BBPointF(clip.X + clip.Width, clip.Y),
                                      new BBPointF(clip.X, clip.Y + clip.Height),
								      new BBPointF(clip.X + clip.Width, clip.Y + clip.Height)
                                  };
            BBMatrix m = Transform;
            GraphicUtil.TransformPoints(m, pts);

            BBRectangleF bounds = pts.FindBoundingBoxPoints();
            if (m_oBackground != null)
            {
                BBRectangleF r = new BBRectangleF(BBPointF.Empty, m_oBackground.Size.ToBB());
                bounds.Intersect(r);
            }
            // Transform returns a new matrix on each read, so inverting this local copy leaves the
            // Graphics transform unchanged.
            m.Invert();
            return PDFRectangle.TransformRectangle(m, bounds);
        }

        /// <summary>
        /// The getter reads the background's transform. The setter writes it to both Graphics
        /// objects and to the element cache, and drops the clip-scan cache, because the clip's
        /// device footprint depends on the transform.
        /// </summary>
        public override BBMatrix Transform
        {
            get
            {
                return m_oBackgroundGraphics.Transform.ToBB();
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
            get
            {
                return m_oMatrixElements;
            }
        }
        /// <summary>
        /// GDI+ prepends the scale, so only the linear part of the cache changes: the first column
        /// is scaled by sx and the second by sy. From identity, ScaleTransform(2, 3) gives [2, 0,
        /// 0, 3, 0, 0]; the translation e, f is untouched.
        /// </summary>
        public override void ScaleTransform(float sx, float sy)
        {
            m_oBackgroundGraphics.ScaleTransform(sx, sy);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.ScaleTransform(sx, sy);

            m_oMatrixElements[0] *= sx;
            m_oMatrixElements[1] *= sx;
            m_oMatrixElements[2] *= sy;
            m_oMatrixElements[3] *= sy;
            m_oClipScan = null;
        }

        /// <summary>
        /// Prepends a rotation in degrees to both Graphics objects and to the cache. An angle of 0
        /// returns early, leaving the clip-scan cache intact. Exact multiples of 90 use integer
        /// matrices, so the cache avoids sin and cos rounding, such as cos 90 coming out near 6e-8
        /// instead of 0.
        /// </summary>
        public override void RotateTransform(float angle)
        {
            if (angle == 0)
                return;

            // Prepending the matrix (0, 1, -1, 0) makes the new a, b equal the old c, d and the
            // new c, d equal minus the old a, b. From identity this gives [0, 1, -1, 0, 0, 0]. The
            // copy is needed because the old values are read after some are overwritten.
            if (angle == 90)
            {
                Matrix x = new Matrix(0, 1, -1, 0, 0, 0);
                m_oBackgroundGraphics.MultiplyTransform(x);
                if (m_oForegroundGraphics != null)
                    m_oForegroundGraphics.MultiplyTransform(x);

                float[] duplicate = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = duplicate[2];
                m_oMatrixElements[1] = duplicate[3];
                m_oMatrixElements[2] = -duplicate[0];
                m_oMatrixElements[3] = -duplicate[1];
            }
            else if (angle == 180)
            {
                // A half turn negates the whole linear part and leaves the translation alone:
                // identity becomes [-1, 0, 0, -1, 0, 0].
                Matrix x = new Matrix(-1, 0, 0, -1, 0, 0);
                m_oBackgroundGraphics.MultiplyTransform(x);
                if (m_oForegroundGraphics != null)
                    m_oForegroundGraphics.MultiplyTransform(x);

                m_oMatrixElements[0] = -m_oMatrixElements[0];
                m_oMatrixElements[1] = -m_oMatrixElements[1];
                m_oMatrixElements[2] = -m_oMatrixElements[2];
                m_oMatrixElements[3] = -m_oMatrixElements[3];
            }
            else if (angle == 270)
            {
                // The inverse of the 90-degree case: the new a, b are minus the old c, d, and the
                // new c, d are the old a, b. From identity this gives [0, -1, 1, 0, 0, 0].
                Matrix x = new Matrix(0, -1, 1, 0, 0, 0);
                m_oBackgroundGraphics.MultiplyTransform(x);
                if (m_oForegroundGraphics != null)
                    m_oForegroundGraphics.MultiplyTransform(x);

                float[] duplicate = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = -duplicate[2];
                m_oMatrixElements[1] = -duplicate[3];
                m_oMatrixElements[2] = duplicate[0];
                m_oMatrixElements[3] = duplicate[1];
            }
            else
            {
                // General angles apply the rotation matrix [cos, sin, -sin, cos] on the left. At
                // 30 degrees from identity the cache becomes about [0.866, 0.5, -0.5, 0.866, 0,
                // 0], which matches what GDI+ stores.
                m_oBackgroundGraphics.RotateTransform(angle);
                if (m_oForegroundGraphics != null)
                    m_oForegroundGraphics.RotateTransform(angle);

                float radAngle = angle * RADIAN_FACTOR;
                float sin = (float)Math.Sin(radAngle);
                float cos = (float)Math.Cos(radAngle);

                float[] duplicate = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = duplicate[0] * cos + duplicate[2] * sin;
                m_oMatrixElements[1] = duplicate[1] * cos + duplicate[3] * sin;
                m_oMatrixElements[2] = -duplicate[0] * sin + duplicate[2] * cos;
                m_oMatrixElements[3] = -duplicate[1] * sin + duplicate[3] * cos;
            }
            m_oClipScan = null;
        }

        /// <summary>
        /// A prepended translation moves the origin by (dx, dy) in the current user space, so e and
        /// f grow by the linear part applied to that offset. With [2, 0, 0, 3, 10, 20],
        /// TranslateTransform(5, 1) gives e = 10 + 2*5 = 20 and f = 20 + 3*1 = 23.
        /// </summary>
        public override void TranslateTransform(float dx, float dy)
        {
            m_oBackgroundGraphics.TranslateTransform(dx, dy);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.TranslateTransform(dx, dy);

            m_oMatrixElements[4] += m_oMatrixElements[0] * dx + m_oMatrixElements[2] * dy;
            m_oMatrixElements[5] += m_oMatrixElements[1] * dx + m_oMatrixElements[3] * dy;
            m_oClipScan = null;
        }


        /// <summary>
        /// Combines m into the cache with GraphicUtil.MatrixMultiply and into both Graphics objects
        /// with GDI+'s default prepend order. The cache stays correct only while the two orders
        /// agree.
        /// </summary>
        public override void MultiplyTransform(BBMatrix m)
        {
            m_oMatrixElements = GraphicUtil.MatrixMultiply(m_oMatrixElements, m.Elements);
            Matrix mm = m.ToGDI();

            m_oBackgroundGraphics.MultiplyTransform(mm);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.MultiplyTransform(mm);
            m_oClipScan = null;
        }

        /// <summary>
        /// Resets both Graphics objects, the cache and the graphics state's CM to identity
        /// together, so later reads of any of them agree.
        /// </summary>
        public override void ResetTransform()
        {
            m_oBackgroundGraphics.ResetTransform();
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.ResetTransform();
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            m_oClipScan = null;
            m_oCurrentGraphicsState.CM = BBMatrix.Identity;
        }
        /// <summary>
        /// Applies a PDF cm operator. After the multiply, the combined matrix is read back from
        /// GDI+ and stored as both the state's CM and the element cache, so all three copies stay
        /// the same.
        /// </summary>
        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            Matrix m = pMatrix.ToGDI();
            m_oBackgroundGraphics.MultiplyTransform(m);
            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.MultiplyTransform(m);
            m_oCurrentGraphicsState.CM = m_oBackgroundGraphics.Transform.ToBB();
            m_oMatrixElements = m_oCurrentGraphicsState.CM.Elements;
            m_oClipScan = null;
            // Line widths depend on the current matrix, so the pen is adjusted after each cm
            // change.
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }
        #region Graphics operator shortcuts

        /// <summary>
        /// The point and pen-less overloads below all end in the float overload that takes a pen,
        /// where the blend and m_bOCFlag checks happen; nothing is drawn while m_bOCFlag is false.
        /// </summary>
        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            if (m_bOCFlag) DrawLine(m_oStrokePen,
                                    p1.X,
                                    p1.Y,
                                    p2.X,
                                    p2.Y);
        }
        public override void DrawLine(PDFGraphicsTypes.IPDFPen pen,
                                        BBPointF p1,
                                        BBPointF p2)
        {
            DrawLine(pen,
                     p1.X,
                     p1.Y,
                     p2.X,
                     p2.Y);
        }


        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            DrawLine(m_oStrokePen,
                     (float)p1.X,
                     (float)p1.Y,
                     (float)p2.X,
                     (float)p2.Y);
        }

        public override void DrawLine(PDFGraphicsTypes.IPDFPen pen,
                                      BBPoint p1, BBPoint p2)
        {
            DrawLine(pen,
                     (float)p1.X,
                     (float)p1.Y,
                     (float)p2.X,
                     (float)p2.Y);
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            DrawLine(m_oStrokePen, x1, y1, x2, y2);
        }

        /// <summary>
        /// Main line routine. In normal mode it draws directly onto the background; in any other
        /// mode it draws onto the foreground and blends a box around the line, padded by half the
        /// pen width.
        /// </summary>
        public override void DrawLine(PDFGraphicsTypes.IPDFPen pen, float x1, float y1,
                                      float x2, float y2)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen,
                                                       x1,
                                                       y1,
                                                       x2,
                                                       y2);
                    }
                    catch (OutOfMemoryException een)
                    {
                        // If GDI+ throws OutOfMemoryException for this pen, the line is drawn
                        // again with a solid clone of it. The line still appears, without its dash
                        // pattern, and the clone is disposed afterwards.
                        Pen p = ((PDFPenGDI)pen).Pen.Clone() as Pen;
                        p.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawLine(p,
                                                       x1,
                                                       y1,
                                                       x2,
                                                       y2);
                        p.Dispose();
                    }
                }
                else
                {
                    // Blend box for the line. For (10,10) to (30,10) with pen width 2: minX = minY
                    // = 9, width = 20 + 2 = 22, and the zero height becomes 1, then 1 + 2 = 3.
                    float minX = x1 < x2 ? x1 : x2;
                    float minY = y1 < y2 ? y1 : y2;
                    float width = x1 - x2;
                    if (width < 0)
                        width = -width;
                    float height = y1 - y2;
                    if (height < 0)
                        height = -height;

                    float wP = pen.Width;
                    float wP2 = wP / 2;
                    minX -= wP2;
                    minY -= wP2;
                    if (width == 0)
                        width = 1;
                    if (height == 0)
                        height = 1;
                    width += wP;
                    height += wP;

                    m_oForegroundGraphics.DrawLine(((PDFPenGDI)pen).Pen,
                                                   x1,
                                                   y1,
                                                   x2,
                                                   y2);
                    Blend(minX, minY, width, height);
                }
            }
        }

        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2,
                                        float y2)
        {
            DrawBezier(m_oStrokePen,
                       x1,
                       y1,
                       cx1,
                       cy1,
                       cx2,
                       cy2,
                       x2,
                       y2);
        }

        /// <summary>
        /// Cubic Bézier from (x1, y1) to (x2, y2) with control points (cx1, cy1) and (cx2, cy2),
        /// drawn on the background or, in blend modes, on the foreground and then blended.
        /// </summary>
        public override void DrawBezier(PDFGraphicsTypes.IPDFPen pen, float x1, float y1, float cx1, float cy1,
                                        float cx2,
                                        float cy2, float x2, float y2)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen,
                                                     x1,
                                                     y1,
                                                     cx1,
                                                     cy1,
                                                     cx2,
                                                     cy2,
                                                     x2,
                                                     y2);
                else
                {
                    // A cubic Bézier stays inside the convex hull of its four points, so the min
                    // and max over them bound the curve without evaluating it.
                    float minX = min(x1, x2, cx1, cx2);
                    float minY = min(y1, y2, cy1, cy2);
                    float width = max(x1, x2, cx1, cx2) - minX;
                    float height = max(y1, y2, cy1, cy2) - minY;
                    if (width == 0)
                        width++;
                    if (height == 0)
                        height++;

                    m_oForegroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen,
                                                     x1,
                                                     y1,
                                                     cx1,
                                                     cy1,
                                                     cx2,
                                                     cy2,
                                                     x2,
                                                     y2);
                    // Pads the box by a full pen width on every side, so a wide stroke at the box
                    // edge is still blended.
                    Blend(minX - pen.Width, minY - pen.Width, width + pen.Width * 2, height + pen.Width * 2);
                }
            }
        }

        public override void DrawEllipse(BBRectangle rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        /// <summary>
        /// Outline of the ellipse inscribed in rect, blended over rect grown by the pen width on
        /// each side in non-normal modes.
        /// </summary>
        public override void DrawEllipse(PDFGraphicsTypes.IPDFPen pen, BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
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

        public override void DrawEllipse(PDFGraphicsTypes.IPDFPen pen, BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
                else
                {
                    m_oForegroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
                    Blend(rect.X - pen.Width, rect.Y - pen.Width, rect.Width + pen.Width * 2, rect.Height + pen.Width * 2);
                }
            }
        }

        public override void DrawArc(BBRectangleF rect, float pStartAngle,
                                     float pSweepAngle)
        {
            DrawArc(m_oStrokePen, rect, pStartAngle, pSweepAngle);
        }

        /// <summary>
        /// Arc of the ellipse inscribed in rect, with angles in degrees as GDI+ uses them. Sweeps
        /// smaller than 1 degree in magnitude are skipped entirely.
        /// </summary>
        public override void DrawArc(PDFGraphicsTypes.IPDFPen pen, BBRectangleF rect,
                                     float pStartAngle, float pSweepAngle)
        {
            if (m_bOCFlag)
            {
                if (Math.Abs(pSweepAngle) < 1)
                    return;
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawArc(((PDFPenGDI)pen).Pen,
                                                  rect.ToGDI(),
                                                  pStartAngle,
                                                  pSweepAngle);
                else
                {
                    m_oForegroundGraphics.DrawArc(((PDFPenGDI)pen).Pen,
                                                  rect.ToGDI(),
                                                  pStartAngle,
                                                  pSweepAngle);
                    Blend(rect.X - pen.Width, rect.Y - pen.Width, rect.Width + pen.Width * 2, rect.Height + pen.Width * 2);
                }
            }
        }
        /// <summary>
        /// Strokes a GDI path with the current stroke pen. It uses the same OutOfMemoryException
        /// fallback as DrawLine, and in blend modes it blends the path bounds grown by the pen
        /// width.
        /// </summary>
        public override void DrawPath(PDFGraphicsTypes.IPDFGraphicsPath gp)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    }
                    catch (OutOfMemoryException een)
                    {
                        Pen p = ((PDFPenGDI)m_oStrokePen).Pen.Clone() as Pen;
                        p.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(p, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                        p.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    // Path bounds cover geometry only, so inflating by the pen width keeps stroke
                    // edges inside the blended area.
                    BBRectangleF bounds = gp.GetBounds();
                    float w = m_oStrokePen.Width;
                    bounds.Inflate(w, w);
                    Blend(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but strokes with the pen that is passed in.
        /// </summary>
        public override void DrawPath(PDFGraphicsTypes.IPDFPen pen, PDFGraphicsTypes.IPDFGraphicsPath gp)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawPath(((PDFPenGDI)pen).Pen,
                                                       ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    }
                    catch (OutOfMemoryException een)
                    {
                        Pen p = ((PDFPenGDI)pen).Pen.Clone() as Pen;
                        p.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(p,
                                                       ((PDFGraphicsPathGDI)gp).GraphicsPath);
                        p.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath(((PDFPenGDI)pen).Pen,
                                                   ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    BBRectangleF bounds = gp.GetBounds();
                    float w = pen.Width;
                    bounds.Inflate(w, w);
                    Blend(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
        }

        /// <summary>
        /// Draws a GDI bitmap into the user-space rectangle (x, y, width, height). Any other
        /// surface type, or a false m_bOCFlag, draws nothing.
        /// </summary>
        public override void DrawRenderSurface(PDFGraphicsTypes.IRenderSurface pPDFBitmap, float x, float y, float width, float height)
        {
            if (m_bOCFlag && pPDFBitmap is PDFBitmapGDI)
            {
                Bitmap bmp = ((PDFBitmapGDI)pPDFBitmap).Bitmap;
                // GDI+ takes three points for a parallelogram: upper-left, upper-right and
                // lower-left. The fourth corner follows from these, and the current transform is
                // applied to all of them.
                PointF[] destPoints = new PointF[]{
												  new PointF(x,y),
												  new PointF(x+width,y),
												  new PointF(x,y+height),
											  };
                if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                        m_oBackgroundGraphics.DrawImage(bmp, destPoints);
                    else
                    {
                        m_oForegroundGraphics.DrawImage(bmp, destPoints);
                        Blend(x, y, width, height);
                    }
                }
                else
                {
                    // Matrix33 scales the alpha channel. FillOpacity 128 gives 128 / 255, about
                    // 0.502, so every source pixel is drawn at roughly half its own alpha.
                    m_oColorMatrix.Matrix33 = FillOpacity / 255f;
                    m_oImageAttrib.SetColorMatrix(m_oColorMatrix);
                    RectangleF fSrc = new RectangleF(PointF.Empty, bmp.Size);
                    if (IsBlendModeNormal)
                        m_oBackgroundGraphics.DrawImage(bmp, destPoints, fSrc, GraphicsUnit.Pixel, m_oImageAttrib);
                    else
                    {
                        m_oForegroundGraphics.DrawImage(bmp, destPoints, fSrc, GraphicsUnit.Pixel, m_oImageAttrib);
                        Blend(x, y, width, height);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the whole bitmap onto the parallelogram given by three user-space points. In blend
        /// modes it blends the bounding box of those points.
        /// </summary>
        public override void DrawRenderSurface(PDFGraphicsTypes.IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            if (m_bOCFlag && pPDFBitmap is PDFBitmapGDI)
            {
                Bitmap bmp = ((PDFBitmapGDI)pPDFBitmap).Bitmap;
                if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                        m_oBackgroundGraphics.DrawImage(bmp, destPoints.ToGDI());
                    else
                    {
                        m_oForegroundGraphics.DrawImage(bmp, destPoints.ToGDI());
                        Blend(destPoints.FindBoundingBox());
                    }
                }
                else
                {
                    m_oColorMatrix.Matrix33 = FillOpacity / 255f;
                    m_oImageAttrib.SetColorMatrix(m_oColorMatrix);
                    RectangleF srcRectF = new RectangleF(PointF.Empty, bmp.Size);

                    if (IsBlendModeNormal)
                        m_oBackgroundGraphics.DrawImage(bmp,
                                                        destPoints.ToGDI(),
                                                        srcRectF,
                                                        GraphicsUnit.Pixel,
                                                        m_oImageAttrib);
                    else
                    {
                        m_oForegroundGraphics.DrawImage(bmp,
                                                        destPoints.ToGDI(),
                                                        srcRectF,
                                                        GraphicsUnit.Pixel,
                                                        m_oImageAttrib);
                        Blend(destPoints.FindBoundingBox());
                    }
                }
            }
        }
        /// <summary>
        /// Copies pSourceRect of the bitmap, in pixels, into pDestRect. Partial opacity uses a
        /// local ImageAttributes that is disposed here, rather than the shared field.
        /// </summary>
        public override void DrawRenderSurface(PDFGraphicsTypes.IRenderSurface pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
        {
            if(pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag)
                    return;
                if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                        m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, pDestRect.ToGDI(), (float)pSourceRect.X, (float)pSourceRect.Y, (float)pSourceRect.Width, (float)pSourceRect.Height, System.Drawing.GraphicsUnit.Pixel);
                    else
                    {
                        m_oForegroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, pDestRect.ToGDI(), (float)pSourceRect.X, (float)pSourceRect.Y, (float)pSourceRect.Width, (float)pSourceRect.Height, System.Drawing.GraphicsUnit.Pixel);
                        Blend(pDestRect);
                    }
                }
                else
                {
                    // The rectangle form of DrawImage has no ImageAttributes parameter, so the
                    // opacity case converts pDestRect into the three-point form.
                    ImageAttributes x = new ImageAttributes();
                    ColorMatrix cm = new ColorMatrix();
                    cm.Matrix33 = FillOpacity / 255f;
                    x.SetColorMatrix(cm);
                    PointF[] destPoints = new PointF[]{
												  new PointF(pDestRect.X, pDestRect.Y),
												  new PointF(pDestRect.X + pDestRect.Width, pDestRect.Y),
												  new PointF(pDestRect.X, pDestRect.Y+pDestRect.Height),
											  };
                    RectangleF sRect = new RectangleF(pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height);
                    if (IsBlendModeNormal)
                        m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, destPoints, sRect, GraphicsUnit.Pixel, x);
                    else
                    {
                        m_oForegroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap,
                                                        destPoints,
                                                        sRect,
                                                        GraphicsUnit.Pixel,
                                                        x);
                        Blend(pDestRect);
                    }
                    x.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws a surface stretched over pDrawToRect. DrawImageBitmap surfaces go through
        /// DrawImage. Other surfaces have the rectangle snapped to whole units with pSnapMode, then
        /// the entire surface is drawn into it.
        /// </summary>
        public override void DrawRenderSurface(PDFGraphicsTypes.IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (m_bOCFlag)
            {
                DrawImageBitmap d = pPDFBitmap as DrawImageBitmap;
                if (d != null)
                {
                    DrawImage(d.DrawImage, pDrawToRect, pCancel: CancellationToken.None, pSnapMode: pSnapMode);
                    return;
                }
                BBRectangle pDrawRect = pDrawToRect.GetBoundingRectOrthogonal(pSnapMode);
                this.DrawRenderSurface(pPDFBitmap, pDrawRect, new BBRectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height));
            }
        }

        /// <summary>
        /// Lets the bitmap render itself through this renderer, passing progress and cancellation.
        /// Bitmaps that do not implement IRenderableBitmapGDI are ignored without error.
        /// </summary>
        public override void DrawImage(PDFGraphicsTypes.IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is IRenderableBitmapGDI)
                    ((IRenderableBitmapGDI)pPDFBitmap).DrawTo(this, pDrawToRect, progressUpdate: pProgressUpdate, pCancel: pCancel, pSnapMode: pSnapMode);
            }
        }
        /// <summary>
        /// Lets the bitmap apply itself as a mask under the cached matrix. Other bitmap types throw
        /// NotImplementedException while m_bOCFlag is set.
        /// </summary>
        public override void DrawMask(PDFGraphicsTypes.IRenderableBitmap pPDFBmp)
        {
            if (m_bOCFlag)
            {
                if (pPDFBmp is IRenderableBitmapGDI)
                    ((IRenderableBitmapGDI)pPDFBmp).DrawMask(this, m_oMatrixElements);
                else
                    throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Fills the background with the color and the foreground with fully transparent black.
        /// BlendImage skips pixels whose alpha is zero, so no old foreground content can leak into
        /// a later blend.
        /// </summary>
        public override void Clear(BBColor pClearColor)
        {
            if (m_oBackgroundGraphics != null)
                m_oBackgroundGraphics.Clear(pClearColor.ToGDIColor());

            if (m_oForegroundGraphics != null)
                m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));
        }
        /// <summary>
        /// Writes the color's raw ARGB value straight into background pixels, with no clip shape,
        /// blending or opacity applied. The area is the device bounding box of pRect after
        /// intersecting it with ClipBounds.
        /// </summary>
        public override unsafe void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            pRect = BBRectangleF.Intersect(ClipBounds, pRect);
            BBPointF[] destPoints = new BBPointF[]{
                                        new BBPointF(pRect.Left, pRect.Top),
                                        new BBPointF(pRect.Right, pRect.Top),
                                        new BBPointF(pRect.Left, pRect.Bottom),
                                    };
            // Maps the three corners to device space with the cached matrix, using the same
            // formula as Blend and the fast FillRectangle path.
            for (int i = 0; i < 3; i++)
            {
                float ppx = destPoints[i].X;
                float ppy = destPoints[i].Y;

                destPoints[i].X = m_oMatrixElements[0] * ppx
                                    + m_oMatrixElements[2] * ppy
                                    + m_oMatrixElements[4];
                destPoints[i].Y = m_oMatrixElements[1] * ppx
                                    + m_oMatrixElements[3] * ppy
                                    + m_oMatrixElements[5];
            }
            BBRectangle rect;
            // Axis-aligned results are snapped with Grow so partly covered edge pixels are
            // included. Rotated or skewed results fall back to a plain bounding box.
            if (destPoints.GetOrthogonalEnum() != OrthogonalEnum.None)
                rect = destPoints.GetBoundingRectOrthogonal(PixelSnapMode.Grow);
            else
                rect = destPoints.GetBoundingRectNoneOrthogonal();
            // Limiting the area to the bitmap keeps LockBits inside the image, and an empty result
            // returns before locking.
            rect = BBRectangle.Intersect(m_oBackgroundRect, rect);
            int argb = pClearColor.ToArgb();
            int h = rect.Height, w = rect.Width;
            if (h == 0 || w == 0)
                return;
            int x;
            BitmapData bOut = null;
            try
            {
                bOut = m_oBackground.LockBits(rect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
       
                // The stride is in bytes. Shifting right by 2 turns it into a count of 32-bit
                // pixels for int pointer arithmetic.
                int addOut = bOut.Stride >> 2;
                int* pOut;
                int y = h - 1;
                while (y >= 0)
                {
                    pOut = (int*)bOut.Scan0.ToPointer() + y * addOut;
                    x = 0;
                    while (x < w)
                    {
                        pOut[x] = argb;
                        x++;
                    }
                    y--;
                }
            }
            finally
            {
                if (bOut != null)
                    m_oBackground.UnlockBits(bOut);
            }
        }
        /// <summary>
        /// Renders an image bitmap under the cached matrix, passing pDimValue on to the bitmap's
        /// DrawTo. A plain PDFBitmapGDI throws NotImplementedException, and any other type is
        /// ignored.
        /// </summary>
        public override void DrawImage(PDFGraphicsTypes.IRenderableBitmap pPDFBitmap, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is IRenderableBitmapGDI)
                    ((IRenderableBitmapGDI)pPDFBitmap).DrawTo(this, m_oMatrixElements, pDimValue, pProgressUpdate: pProgressUpdate, pCancel: pCancel);
                else if (pPDFBitmap is PDFBitmapGDI)
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Same as the overload above with a pDimValue of -1. Here any non-GDI renderable bitmap
        /// throws NotImplementedException.
        /// </summary>
        public override void DrawImage(PDFGraphicsTypes.IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is IRenderableBitmapGDI)
                    ((IRenderableBitmapGDI)pPDFBitmap).DrawTo(this, m_oMatrixElements, -1, pProgressUpdate: pProgressUpdate, pCancel: pCancel);
                else
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Draws a single strip by index from a StripedBitmapGDI. DrawImageTiny is accepted only
        /// for index 0, and all other combinations throw NotImplementedException.
        /// </summary>
        public override void DrawImageIndex(PDFGraphicsTypes.IRenderableBitmap pPDFBitmap, int pIndex, int pDimValue)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is DradeZa.PDFGraphicsWin.DrawImage.StripedBitmapGDI)
                    ((DradeZa.PDFGraphicsWin.DrawImage.StripedBitmapGDI)pPDFBitmap).DrawToOne(this, TransformElements, pDimValue, pIndex);
                else if (pPDFBitmap is DradeZa.PDFGraphicsWin.DrawImage.DrawImageTiny && pIndex == 0)
                    ((DradeZa.PDFGraphicsWin.DrawImage.DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements, pDimValue, null, CancellationToken.None);
                else
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// The same dispatch as the overload above, with a pDimValue of -1.
        /// </summary>
        public override void DrawImageIndex(PDFGraphicsTypes.IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is DradeZa.PDFGraphicsWin.DrawImage.StripedBitmapGDI)
                    ((DradeZa.PDFGraphicsWin.DrawImage.StripedBitmapGDI)pPDFBitmap).DrawToOne(this, TransformElements, -1, pIndex);
                else if (pPDFBitmap is DradeZa.PDFGraphicsWin.DrawImage.DrawImageTiny && pIndex == 0)
                    ((DradeZa.PDFGraphicsWin.DrawImage.DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements, -1, null, CancellationToken.None);
                else
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Rectangle outlines with the current pen. Blend modes blend the rectangle grown by a full
        /// pen width on every side; the overloads that follow differ only in pen source and
        /// rectangle type.
        /// </summary>
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, x, y, width, height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                        x,
                                                        y,
                                                        width,
                                                        height);
                    float w = m_oStrokePen.Width;
                    Blend(x - w, y - w, width + w * 2f, height + w * 2f);
                }
            }
        }

        public override void DrawRectangle(PDFGraphicsTypes.IPDFPen pen, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen, x, y, width, height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                        x,
                                                        y,
                                                        width,
                                                        height);

                    float w = pen.Width;
                    Blend(x - w, y - w, width + w * 2f, height + w * 2f);
                }
            }
        }
        public override void DrawRectangle(BBRectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    float w = m_oStrokePen.Width;
                    Blend(pRect.X - w, pRect.Y - w, pRect.Width + w * 2f, pRect.Height + w * 2f);
                }
            }
        }

        public override void DrawRectangle(PDFGraphicsTypes.IPDFPen pen, BBRectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                        pRect.X,
                                                        pRect.Y,
                                                        pRect.Width,
                                                        pRect.Height);

                    float w = pen.Width;

                    Blend(pRect.X - w, pRect.Y - w, pRect.Width + w * 2f, pRect.Height + w * 2f);
                }
            }
        }
        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                        pRect.X,
                                                        pRect.Y,
                                                        pRect.Width,
                                                        pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                        pRect.X,
                                                        pRect.Y,
                                                        pRect.Width,
                                                        pRect.Height);
                    float w = m_oStrokePen.Width;
                    Blend(pRect.X - w, pRect.Y - w, pRect.Width + w * 2f, pRect.Height + w * 2f);
                }
            }
        }

        public override void DrawRectangle(PDFGraphicsTypes.IPDFPen pen, BBRectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                        pRect.X,
                                                        pRect.Y,
                                                        pRect.Width,
                                                        pRect.Height);
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                        pRect.X,
                                                        pRect.Y,
                                                        pRect.Width,
                                                        pRect.Height);
                    float w = pen.Width;
                    Blend(pRect.X - w, pRect.Y - w, pRect.Width + w * 2f, pRect.Height + w * 2f);
                }
            }
        }

        /// <summary>
        /// Draws text with GDI+ at (x, y). In blend modes the blended area is the size measured for
        /// the text, anchored at (x, y).
        /// </summary>
        public override void DrawString(string text, PDFGraphicsTypes.IBBFont font, PDFGraphicsTypes.IPDFBrush brush, float x, float y)
        {
            if (m_bOCFlag)
            {
                Font f = ((BBFontGDI)font).Font;
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawString(text,
                                                     f,
                                                     ((PDFBrushGDI)brush).Brush,
                                                     x,
                                                     y);
                else
                {
                    // TextRenderer measures with GDI rather than GDI+. Its size can differ a
                    // little from what Graphics.DrawString covers, so glyph edges outside the
                    // measured box may stay unblended in the foreground.
                    var s = TextRenderer.MeasureText(m_oForegroundGraphics, text, f);
                    m_oForegroundGraphics.DrawString(text,
                                                     f,
                                                     ((PDFBrushGDI)brush).Brush,
                                                     x,
                                                     y);
                    Blend(x, y, s.Width, s.Height);
                }
            }
        }
        /// <summary>
        /// Draws text laid out in rect with a typographic format; each boolean chooses center or
        /// near alignment on its axis. The format is disposed once drawing is done.
        /// </summary>
        public override void DrawString(string text, PDFGraphicsTypes.IBBFont font, PDFGraphicsTypes.IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            if (m_bOCFlag)
            {
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.Alignment = pTextAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
                format.LineAlignment = pLineAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
                Font f = ((BBFontGDI)font).Font;
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.DrawString(text,
                                                     f,
                                                     ((PDFBrushGDI)brush).Brush, rect.ToGDI(), format);
                else
                {
                    var s = TextRenderer.MeasureText(m_oForegroundGraphics, text, f);
                    m_oForegroundGraphics.DrawString(text,
                                                     f,
                                                     ((PDFBrushGDI)brush).Brush, rect.ToGDI(), format);
                    // The blend box starts at the rectangle's corner with the measured size, which
                    // may not cover centered text offset inside rect.
                    Blend(rect.X, rect.Y, s.Width, s.Height);
                }
                format.Dispose();
            }
        }

        /// <summary>
        /// Draws text with GDI TextRenderer in the brush's color. The flags are cast directly to
        /// TextFormatFlags, so BBTextFormatFlags values must match that enum.
        /// </summary>
        public override void DrawString(string text,
											PDFGraphicsTypes.IBBFont font,
                                            PDFGraphicsTypes.IPDFBrush brush,
                                            BBRectangle rect,
                                            BBTextFormatFlags pTextFormatFlags)
        {
            if (m_bOCFlag)
            {
                Font f = ((BBFontGDI)font).Font;
                if (IsBlendModeNormal)
                    TextRenderer.DrawText(m_oBackgroundGraphics,
                                          text,
                                          f,
                                          rect.ToGDI(),
                                          brush.Color.ToGDIColor(),
                                          Color.Transparent,
                                          (TextFormatFlags)pTextFormatFlags);
                else
                {
                    TextRenderer.DrawText(m_oForegroundGraphics,
                                          text,
                                          f,
                                          rect.ToGDI(),
                                          brush.Color.ToGDIColor(),
                                          Color.Transparent,
                                          (TextFormatFlags)pTextFormatFlags);
                    Blend(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }
        /// <summary>
        /// Fills a path with the current fill brush. In blend modes it blends the path bounds,
        /// which a fill does not extend beyond.
        /// </summary>
        public override void FillPath(PDFGraphicsTypes.IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
                else
                {
                    m_oForegroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
                    var r = p.GetBounds();
                    Blend(r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        public override void FillPath(PDFGraphicsTypes.IPDFBrush brush, PDFGraphicsTypes.IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.FillPath(((PDFBrushGDI)brush).Brush,
                                                   ((PDFGraphicsPathGDI)p).GraphicsPath);
                else
                {
                    m_oForegroundGraphics.FillPath(((PDFBrushGDI)brush).Brush,
                                                   ((PDFGraphicsPathGDI)p).GraphicsPath);
                    var r = p.GetBounds();
                    Blend(r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        /// <summary>
        /// These three overloads all forward to the brush and rectangle overload, supplying the
        /// current fill brush or building the rectangle from floats.
        /// </summary>
        public override void FillRectangle(float x, float y, float width, float height)
        {
            FillRectangle(m_oFillBrush, new BBRectangleF(x, y, width, height));
        }

        public override void FillRectangle(PDFGraphicsTypes.IPDFBrush brush, float x, float y,float width, float height)
        {
            FillRectangle(brush, new BBRectangleF(x, y, width, height));
        }
        public override void FillRectangle(BBRectangleF pFillRectangle)
        {
            FillRectangle(m_oFillBrush, pFillRectangle);
        }

        /// <summary>
        /// Fills a user-space rectangle. When EnhanceThinLines is on, an axis-aligned result with a
        /// solid brush bypasses GDI+ and writes pixels directly, snapped outward so thin rectangles
        /// always cover at least one pixel. Every other case goes through GDI+ as usual.
        /// </summary>
        public override void FillRectangle(PDFGraphicsTypes.IPDFBrush pBrush, BBRectangleF pFillRectangle)
        {
            if (m_bOCFlag)
            {
                if (APreferences.Keg.EnhanceThinLines)
                {
#region orthogonal matrix pixel alignment
                    // Maps the upper-left, upper-right and lower-left corners to device space to
                    // test whether the rectangle stays axis-aligned there.
                    BBPointF[] destPoints = new BBPointF[]{
                                                  new BBPointF(pFillRectangle.Left, pFillRectangle.Top),
                                                  new BBPointF(pFillRectangle.Right, pFillRectangle.Top),
                                                  new BBPointF(pFillRectangle.Left, pFillRectangle.Bottom),
                                              };
                    for (int i = 0; i < 3; i++)
                    {
                        float ppx = destPoints[i].X;
                        float ppy = destPoints[i].Y;

                        destPoints[i].X = m_oMatrixElements[0] * ppx
                                            + m_oMatrixElements[2] * ppy
                                            + m_oMatrixElements[4];
                        destPoints[i].Y = m_oMatrixElements[1] * ppx
                                            + m_oMatrixElements[3] * ppy
                                            + m_oMatrixElements[5];
                    }
                    BBRectangle rect = destPoints.GetBoundingRectOrthogonal(PixelSnapMode.Grow);

                    // Returns early when the snapped rectangle lies completely off the bitmap. An
                    // empty background rectangle skips the test.
                    if (!m_oBackgroundRect.IsEmpty && !m_oBackgroundRect.IntersectsWith(rect))
                        return;

                    // Rotated or skewed results and non-solid brushes cannot be filled as whole
                    // pixels, so they go to GDI+ instead.
                    if (PDFRectangle.GetOrthogonalEnum(destPoints) == OrthogonalEnum.None || !pBrush.IsSolid)
#endregion
                    {
                        if (IsBlendModeNormal)
                            m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                                pFillRectangle.ToGDI());
                        else
                        {
                            m_oForegroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                                pFillRectangle.ToGDI());
                            Blend(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
                        }
                    }
                    else //orthogonal
                    {

#region One bounding rectangle
                        // The direct path writes pixels itself, so it has to apply the clip by
                        // hand, one device rectangle at a time. An empty clip scan means nothing
                        // is visible.
                        UpdateClipScan();
                        if (m_oClipScan.Length == 0)
                        {
                            return;
                        }
                        // Only a solid brush reaches this point, so casting to SolidBrush is safe;
                        // its ARGB value is written or blended per pixel.
                        int c = ((SolidBrush)((PDFBrushGDI)pBrush).Brush).Color.ToArgb();
                        BBRectangle interactiveRect = BBRectangle.Intersect(m_oBackgroundRect, rect);
                        // A single clip rectangle needs just one intersection and one fill.
                        if (m_oClipScan.Length == 1)
                        {
                            FillToFast(BBRectangle.Intersect(m_oClipScan[0], interactiveRect), c);
                            return;
                        }

                        int ctop = interactiveRect.Top;
                        int cbottom = interactiveRect.Bottom;
                        int cleft = interactiveRect.Left;
                        int cright = interactiveRect.Right;
                        // Ordering the edges lets the overlap test below work even if the
                        // rectangle came back with inverted edges.
                        if (ctop > cbottom)
                        {
                            int ctb = ctop;
                            ctop = cbottom;
                            cbottom = ctb;
                        }
                        if (cright < cleft)
                        {
                            int clr = cright;
                            cright = cleft;
                            cleft = clr;
                        }
                        int ch = interactiveRect.Height;
                        int cw = interactiveRect.Width;
                        if (!(ch == 0 || cw == 0))
                        {
                            for (int i = m_oClipScan.Length - 1; i >= 0; i--)
                            {
                                var r = m_oClipScan[i];
                                // Skips clip rectangles that do not overlap the fill area. The
                                // rest are intersected with it and filled one at a time; with
                                // non-overlapping rectangles each pixel is written once.
                                if (r.Bottom < ctop || r.Top > cbottom || r.Right < cleft || r.Left > cright)
                                    continue;
                                FillToFast(BBRectangle.Intersect(r, interactiveRect), c);
                            }
                            return;
                        }
#endregion
                    }
                }
                else
                {
                    if (IsBlendModeNormal)
                        m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                            pFillRectangle.ToGDI());
                    else
                    {
                       m_oForegroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush,
                                                            pFillRectangle.ToGDI());
                        Blend(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
                    }
                }
            }
        }
        /// <summary>
        /// Fills a device rectangle of the background with a color at pixel level, honoring the
        /// blend mode and the state's soft mask.
        /// </summary>
        private unsafe void FillToFast(BBRectangle pIntercestRect, int pColor)
        {
            int h = pIntercestRect.Height, w = pIntercestRect.Width;

            if (h == 0 || w == 0)
                return;
            int onixy;
            Bitmap b = m_oBackground;
            BitmapData bdBack = null;
            try
            {
               bdBack = b.LockBits(pIntercestRect.ToGDI(),
                                                        ImageLockMode.ReadWrite,
                                                        PixelFormat.Format32bppArgb);

                // Stride in bytes divided by 4 gives the pixel stride for int pointers, as in
                // ClearRectangle.
                int addBack = bdBack.Stride >> 2;

                GraphicsUtil.BlendModeEnum xxbmp = BlendMode;
                int* pBack;
                int y, x;
                var sMaskData = m_oCurrentGraphicsState.SMaskData;
                // With normal mode and an opaque color (top byte 255), the pixel is simply
                // replaced. This branch is taken whether or not a soft mask is set.
                if (IsBlendModeNormal && (pColor & 0xFF000000) == 0xFF000000)
                {
                    y = h - 1;
                    while (y >= 0)
                    {
                        pBack = (int*)bdBack.Scan0.ToPointer() + y * addBack;
                        x = 0;
                        while (x < w)
                        {
                            pBack[x] = pColor;
                            x++;
                        }
                        y--;
                    }
                }
                else if (sMaskData == null)
                {
                    // No soft mask: each pixel is combined with ProcessColor under the current
                    // blend mode, which also handles colors that are only partly opaque.
                    y = h - 1;
                    while (y >= 0)
                    {
                        pBack = (int*)bdBack.Scan0.ToPointer() + y * addBack;
                        x = 0;
                        while (x < w)
                        {
                            pBack[x] = ProcessColor(pBack[x], pColor, xxbmp);
                            x++;
                        }
                        y--;
                    }
                }
                else
                    if (sMaskData != null)
                    {
                        y = h - 1;
                        while (y >= 0)
                        {
                            // The soft mask holds one byte per background pixel, row-major across
                            // the full bitmap width. For a pixel at device (X + x, Y + y) its
                            // index is (Y + y) * width + X + x, so with width 1000, row Y = 5 and
                            // X = 10, column 0 reads byte 5010.
                            onixy = (pIntercestRect.Y + y) * m_oBackgroundRect.Width + pIntercestRect.X;
                            pBack = (int*)bdBack.Scan0.ToPointer() + y * addBack;
                            x = 0;
                            while (x < w)
                            {
                                pBack[x] = ProcessColor(pBack[x],
                                                        sMaskData[onixy + x],
                                                        pColor,
                                                        xxbmp);
                                x++;
                            }
                            y--;
                        }
                    }
            }
            finally
            {
                if (bdBack != null)
                    b.UnlockBits(bdBack);
            }
        }

        public override void FillEllipse(BBRectangle rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        public override void FillEllipse(PDFGraphicsTypes.IPDFBrush b, BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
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

        public override void FillEllipse(PDFGraphicsTypes.IPDFBrush b, BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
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
        /// <summary>
        /// Fills a GDI Region with the given brush. In blend modes the region bounds are measured
        /// with the foreground Graphics and used as the blend area.
        /// </summary>
        public override void FillRegion(PDFGraphicsTypes.IPDFBrush b, Region pRegion)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                    m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, pRegion);
                else
                {
                    m_oForegroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, pRegion);
                    var r = pRegion.GetBounds(m_oForegroundGraphics);
                    Blend(r.X, r.Y, r.Width, r.Height);
                }
            }
        }
        #endregion
#region others
        /// <summary>
        /// Merges a layer into this one by drawing the top layer's background bitmap over the
        /// user-space area ReClip allows. The layer count goes down even when the top layer is this
        /// renderer, which returns without drawing.
        /// </summary>
        public override void FlatenLayer(APDFGraphics topLayer,
                                         BBRectangleF pClipRect)
        {
            BBRectangleF x = ReClip(pClipRect);
            m_iLayerCount--;
            if ((Object)topLayer == this)
                return;
            // The cast throws InvalidCastException unless the top layer is also a buffered GDI
            // renderer.
            Bitmap bmp = (((PDFGraphicsGDIBuffered)topLayer).m_oBackground);
            DrawRenderSurface(new PDFBitmapGDI(bmp), x.X, x.Y, x.Width, x.Height);
        }

        /// <summary>
        /// True once EnableBlendMode has created the foreground bitmap. It never goes back to
        /// false, because nothing here sets the field back to null.
        /// </summary>
        public override bool BlendModeEnabled
        {
            get
            {
                return m_oForeground != null;
            }
        }

        /// <summary>
        /// Creates the foreground on first call and does nothing on later calls. The new Graphics
        /// copies the background's transform, clip and quality modes, so primitives land on the
        /// same pixels whichever bitmap receives them.
        /// </summary>
        public override void EnableBlendMode()
        {
            if (m_oForeground == null)
            {
                m_oForeground = new Bitmap(m_oBackground.Width, m_oBackground.Height, PixelFormat.Format32bppArgb);
                // Copying the resolution keeps DPI-dependent units such as point-sized fonts the
                // same on both bitmaps.
                m_oForeground.SetResolution(m_oBackground.HorizontalResolution, m_oBackground.VerticalResolution);
                m_oForegroundGraphics = Graphics.FromImage(m_oForeground);
                // The foreground must start fully transparent, because BlendImage treats any pixel
                // with nonzero alpha as newly drawn content.
                m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));
                Matrix backgroundTransform = m_oBackgroundGraphics.Transform;
                m_oForegroundGraphics.Transform = backgroundTransform;
                // Refreshing the cache from GDI+ here makes sure it matches the transform the
                // foreground was just given.
                m_oMatrixElements = backgroundTransform.Elements;
                m_oClipScan = null;
                m_oForegroundGraphics.Clip = m_oBackgroundGraphics.Clip;

                m_oForegroundGraphics.InterpolationMode = m_oBackgroundGraphics.InterpolationMode;
                m_oForegroundGraphics.PixelOffsetMode = m_oBackgroundGraphics.PixelOffsetMode;
                m_oForegroundGraphics.SmoothingMode = m_oBackgroundGraphics.SmoothingMode;
            }
        }
        private void Blend(BBRectangleF pRect)
        {
            Blend(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }
        /// <summary>
        /// Turns a user-space area into a device pixel rectangle and composites the foreground
        /// there. Zero or negative sizes become 1, so degenerate shapes still blend at least one
        /// unit.
        /// </summary>
        private void Blend(float zx, float zy, float width, float height)
        {
            if (width <= 0)
                width = 1;
            if (height <= 0)
                height = 1;

            //PDF to GDI coords...
            float[] t = m_oMatrixElements;


            // The three corners are mapped with the cached matrix. Their bounding box also covers
            // the fourth corner of the parallelogram, so rotated or skewed areas are fully
            // included.
            BBPointF[] xx = new BBPointF[]{
												  new BBPointF(zx,zy),
												  new BBPointF(zx+width,zy),
												  new BBPointF(zx,zy+height),
											  };

            for (int i = 0; i < 3; i++)
            {
                float ppx = xx[i].X;
                float ppy = xx[i].Y;

                xx[i].X = t[0] * ppx + t[2] * ppy + t[4];
                xx[i].Y = t[1] * ppx + t[3] * ppy + t[5];
            }

            // Growing by a pixel on each side and rounding covers antialiased edge pixels and
            // fractional positions; BlendImage clips the result to the bitmap.
            BBRectangleF r = (BBRectangleF)xx.GetBoundingRectNoneOrthogonal();
            // infalte image for rotated or skewed images....
            r.Inflate(1, 1);
            BlendImage(BBRectangle.Round(r));
        }
        /// <summary>
        /// Merges nonzero-alpha foreground pixels inside the rectangle into the background through
        /// ProcessColor and zeroes each one it reads. Pixels outside the rectangle stay in the
        /// foreground until a later blend touches them.
        /// </summary>
        private unsafe void BlendImage(BBRectangle pBlendRect)
        {
            // Clipping to the bitmap keeps LockBits in range. An empty intersection returns before
            // anything is locked.
            pBlendRect.Intersect(m_oBackgroundRect);
            if (pBlendRect.Width == 0 || pBlendRect.Height == 0)
                return;
            BitmapData bdBack = null;
            BitmapData bdFore = null;
            try
            {
                byte[] sMaskData = m_oCurrentGraphicsState.SMaskData;
                var rect = pBlendRect.ToGDI();
                bdFore = m_oForeground.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                bdBack = m_oBackground.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                int* pBack = (int*)bdBack.Scan0.ToPointer();
                int* pFore = (int*)bdFore.Scan0.ToPointer();
                int one;
                byte a;

                // The same row offset serves both buffers. This relies on both locked buffers
                // having the same stride, which holds while both are 32bpp ARGB and equally wide,
                // as EnableBlendMode ensures.
                int addFore = bdFore.Stride >> 2;

                int x, y, noutputy, nforey, color;
                GraphicsUtil.BlendModeEnum xxbmp = BlendMode;
                if (sMaskData == null)
                {
                    y = pBlendRect.Height - 1;
                    while (y >= 0)
                    {
                        nforey = y * addFore;
                        noutputy = y * addFore;
                        x = pBlendRect.Width - 1;
                        while (x >= 0)
                        {
                            // Masking with 0xFF000000 isolates alpha. Transparent foreground
                            // pixels were not drawn by the last primitive and leave the background
                            // untouched.
                            if (((color = pFore[nforey + x]) & 0xFF000000) != 0)
                            {
                                pBack[noutputy + x] = ProcessColor(pBack[noutputy + x], color, xxbmp);
                                // Resetting the pixel to transparent is what lets later primitives
                                // reuse the foreground without clearing it.
                                pFore[nforey + x] = 0;
                            }
                            x--;
                        }
                        y--;
                    }
                    return;
                }
                y = pBlendRect.Height - 1;
                while (y >= 0 && sMaskData != null)
                {
                    // Index of this row's first pixel in the full-page soft mask, computed as in
                    // FillToFast.
                    one = (pBlendRect.Y + y) * m_oBackgroundRect.Width + pBlendRect.X;
                    nforey = y * addFore;
                    noutputy = y * addFore;
                    x = pBlendRect.Width - 1;
                    while (x >= 0 && sMaskData != null)
                    {
                        a = sMaskData[one + x];
                        if (((color = pFore[nforey + x]) & 0xFF000000) != 0)
                        {
                            // A mask value of 0 hides the pixel entirely, so the background is
                            // left alone, but the foreground pixel is still cleared below.
                            if (a > 0)
                                pBack[noutputy + x] = ProcessColor(pBack[noutputy + x], a, color, xxbmp);
                            pFore[nforey + x] = 0;
                        }
                        x--;
                    }
                    y--;
                }
            }
            finally
            {
                if (bdFore != null)
                    m_oForeground.UnlockBits(bdFore);

                if (bdBack != null)
                    m_oBackground.UnlockBits(bdBack);

                bdFore = null;
                bdBack = null;
            }
        }
        /// <summary>
        /// Returns the smallest argument, or float.MaxValue if no arguments are given; used to
        /// bound Bézier control points.
        /// </summary>
        private float min(params float[] numbers)
        {
            float max = float.MaxValue;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (max > numbers[i])
                {
                    max = numbers[i];
                }
            }
            return max;
        }
        /// <summary>
        /// Returns the largest argument, or float.MinValue if no arguments are given.
        /// </summary>
        private float max(params float[] numbers)
        {
            float max = float.MinValue;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (max < numbers[i])
                {
                    max = numbers[i];
                }
            }
            return max;
        }
        #endregion
        /// <summary>
        /// Installs a soft mask of the background's size in the current graphics state. Each byte
        /// holds z * 255 / width for its column z, so every row ramps from 0 on the left toward 255
        /// on the right; with width 100, column 50 gets 127.
        /// </summary>
        public void MakeFackSMask()
        {
            int x;
            byte m_oAlpha;
            byte[] d = new byte[m_oBackgroundRect.Width * m_oBackgroundRect.Height];
            for (int y = m_oBackgroundRect.Height - 1; y >= 0; y--)
            {
                m_oAlpha = (byte)(y * 255 / m_oBackgroundRect.Height);
                x = m_oBackgroundRect.Width * y;
                for (int z = 0; z < m_oBackgroundRect.Width; z++)
                {
                    m_oAlpha = (byte)(z * 255 / m_oBackgroundRect.Width);

                    d[x + z] = m_oAlpha;
                }
            }
            m_oCurrentGraphicsState.SMaskData = d;
        }
        /// <summary>
        /// Writes the background bitmap to the path p using GDI+ Image.Save.
        /// </summary>
        public void Save(string p)
        {
            m_oBackground.Save(p);
        }


        /// <summary>
        /// Saves the foreground Graphics state into the current state object before the base class
        /// pushes, so the matching PopGS can restore it.
        /// </summary>
        public override void PushGS(GSCloneEnum pCloneEnum)
        {
            if (m_oForegroundGraphics != null)
                ((PDFGraphicsStateGDI)m_oCurrentGraphicsState).ForegroundGraphicsState = 
                    m_oForegroundGraphics.Save();
            
            base.PushGS(pCloneEnum);
        }

        /// <summary>
        /// The base pop runs first, so the foreground state read afterwards belongs to the state
        /// that is current again. That state is restored only when both it and the foreground
        /// exist.
        /// </summary>
        public override void PopGS()
        {
            base.PopGS();
            var xx = ((PDFGraphicsStateGDI)m_oCurrentGraphicsState).ForegroundGraphicsState;
            if (m_oForegroundGraphics != null && xx != null)
                m_oForegroundGraphics.Restore(xx);
        }

    }
}
