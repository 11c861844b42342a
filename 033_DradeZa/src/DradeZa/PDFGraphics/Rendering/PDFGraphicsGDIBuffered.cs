using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.PDFGraphics.Transparency;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.Window;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics;
using System.Windows.Forms;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// A buffered PDF graphics class for GDI
    /// </summary>
    public class PDFGraphicsGDIBuffered : PDFGraphicsGDI
    {
        #region Constructor
        /// <summary>
        /// Builds the byte-to-unit lookup once per type. For example, B2F[0] = 0, B2F[51] = 0.2 and
        /// B2F[255] = 1.
        /// </summary>
        static PDFGraphicsGDIBuffered()
        {
            B2F = new float[256];
            for (int i = 0; i < 256; i++)
            {
                B2F[i] = i / 255f;
            }
        }

        /// <summary>
        /// The caller owns the bitmap. Dispose only releases it when asked to. Every later draw,
        /// clip and transform goes through the Graphics created over it.
        /// </summary>
        internal PDFGraphicsGDIBuffered(Bitmap bitmap, APDFGraphicsType pPDFGraphicsType)
            : base(pPDFGraphicsType)
        {
            m_oBackground = bitmap;
            // Everything drawn in Normal blend mode lands directly on this bitmap. The foreground
            // layer is only created later, by EnableBlendMode.
            m_oBackgroundGraphics = System.Drawing.Graphics.FromImage(bitmap);
            // Device-space bounds of the whole surface. Clears, fast fills and blends are
            // intersected with this rectangle so LockBits never gets an area outside the bitmap.
            m_oBackgroundRect = new Rectangle(Point.Empty, bitmap.Size);
            SetupGraphicsState();
        }

        /// <summary>
        /// Same as the other constructor, but the graphics state is set up from an existing
        /// graphics object instead of from defaults.
        /// </summary>
        internal PDFGraphicsGDIBuffered(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, Bitmap bitmap, APDFGraphicsType pPDFGraphicsType)
            : base(pPDFGraphicsType)
        {
            m_oBackground = bitmap;
            m_oBackgroundGraphics = System.Drawing.Graphics.FromImage(bitmap);
            m_oBackgroundRect = new Rectangle(Point.Empty, bitmap.Size);
            SetupGraphicsState(pBasePDFGraphics, pUsedTileGraphicsState);
        }

        /// <summary>
        /// Disposes the graphics, the foreground layer and optionally the background image
        /// </summary>
        /// <param name="pDisposeBackgroundImage">True to also dispose the background image</param>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            // The base is disposed first. After that the foreground bitmap and its Graphics are
            // released, and the background only if requested.
            base.Dispose(pDisposeBackgroundImage);
            if (pDisposeBackgroundImage && m_oBackground != null)
            {
                m_oBackground.Dispose();
            }
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.Dispose();
            }
            if (m_oForeground != null)
            {
                m_oForeground.Dispose();
            }
            if (m_oImageAttributes != null)
            {
                m_oImageAttributes.Dispose();
            }
        }

        #endregion

        #region Member Variables
        /// <summary>
        /// Maps a byte value to a float in the range 0 to 1
        /// </summary>
        public static readonly float[] B2F;

        /// <summary>
        /// Background image of the graphic
        /// </summary>
        protected Bitmap m_oBackground;

        /// <summary>
        /// Foreground image of the graphic, used to draw on if
        /// blend mode isn't Normal
        /// </summary>
        protected Graphics m_oForegroundGraphics;

        /// <summary>
        /// Foreground image of the graphic
        /// </summary>
        protected Bitmap m_oForeground;

        /// <summary>
        /// Caches the matrix elements from the Transform graphics property so that
        /// they don't need to be obtained every time the Transform matrix is needed
        /// </summary>
        protected float[] m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };

        /// <summary>
        /// Image attributes used to draw images with opacity
        /// </summary>
        private ImageAttributes m_oImageAttributes = new ImageAttributes();

        /// <summary>
        /// Color matrix used to draw images with opacity
        /// </summary>
        private ColorMatrix m_oColorMatrix = new ColorMatrix();
        #endregion

        #region Properties

        /// <summary>
        /// The backing bitmap
        /// </summary>
        /// <remarks> Don't expose publicly, don't mess with backing based on if layer count is not 0 </remarks>
        internal Bitmap GetBackgroundBitmap()
        {
            // Returns the live bitmap, not a copy. While a layer is pushed, writing to it bypasses
            // the layer bookkeeping.
            return m_oBackground;
        }

        /// <summary>
        /// Optional - The backing graphics for the blend mode
        /// </summary>
        protected Graphics ForegroundGraphics
        {
            get
            {
                return m_oForegroundGraphics;
            }
        }

        #endregion

        #region Override properties

        /// <summary>
        /// Gets or sets the interpolation mode of the graphics.
        /// </summary>
        public override InterpolationMode InterpolationMode
        {
            get
            {
                return m_oBackgroundGraphics.InterpolationMode;
            }
            set
            {
                // Each rendering setting is mirrored onto the foreground layer when it exists.
                // Without this, shapes drawn in a blend mode would be smoothed or sampled
                // differently from shapes drawn in Normal mode.
                m_oBackgroundGraphics.InterpolationMode = value;
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.InterpolationMode = value;
                }
            }
        }

        /// <summary>Gets a value specifying how pixels are offset during rendering. (Inherited from <see cref="T:System.Drawing.Graphics" />.)</summary>
        /// <returns>One of the <see cref="T:System.Drawing.Drawing2D.PixelOffsetMode" /> values specifying how pixels are offset.</returns>
        public override PixelOffsetMode PixelOffsetMode
        {
            get
            {
                return m_oBackgroundGraphics.PixelOffsetMode;
            }
            set
            {
                m_oBackgroundGraphics.PixelOffsetMode = value;
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.PixelOffsetMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value specifying the rendering quality of this Graphics. 
        /// </summary>
        /// <value>The smoothing mode.</value>
        /// <returns>One of the 
        /// <see cref="T:System.Drawing.Drawing2D.SmoothingMode" /> 
        /// values.</returns>
        public override SmoothingMode SmoothingMode
        {
            get
            {
                return m_oBackgroundGraphics.SmoothingMode;
            }
            set
            {
                m_oBackgroundGraphics.SmoothingMode = value;
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.SmoothingMode = value;
                }
            }
        }
        #endregion

        #region Override public methods

        /// <summary>
        /// Removes the trasnparency, making any semitransparent pixels fully opaque
        /// </summary>
        public void RemoveTransparency()
        {
            // Flattens the whole background onto white in place.
            RemoveTransparency(m_oBackground, m_oBackgroundRect);
        }

        /// <summary>
        /// Removes the transparency, making any semitransparent pixels fully opaque
        /// </summary>
        /// <param name="pBmp">The image</param>
        /// <param name="pBmpRect">The bitmap rectangle</param>
        public static unsafe void RemoveTransparency(Bitmap pBmp, Rectangle pBmpRect)
        {
            // An empty rectangle returns before LockBits, because locking a zero-sized area
            // throws.
            int height = pBmpRect.Height;
            // Row length in bytes: 32bpp ARGB uses 4 bytes per pixel.
            int pBmpWidth = pBmpRect.Width * 4;
            if (height == 0 || pBmpWidth == 0)
            {
                return;
            }
            int stride = 0;
            BitmapData bmpData = null;

            try
            {
                // Lock bits
                bmpData = pBmp.LockBits(pBmpRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                // Vairables
                stride = bmpData.Stride;
                int bmpDataStride = stride;

                int x;
                // Rows are addressed through Stride, because a row can be padded beyond Width * 4
                // bytes.
                for (int y = height - 1; y >= 0; y--)
                {
                    byte* pPixel = (byte*)((long)bmpData.Scan0 + (long)y * bmpDataStride);
                    // x always points at an alpha byte. x - 1, x - 2 and x - 3 are R, G and B.
                    for (x = 3; x < pBmpWidth; x = x + 4)
                    {
                        byte alpha = *(pPixel + x);
                        switch (alpha)
                        {
                            // Pixels that are already opaque are left unchanged.
                            case 255:
                                continue;

                            // A fully transparent pixel can hold any color bits. It becomes plain
                            // opaque white rather than being composited.
                            case 0:
                                {
                                    // Standard white
                                    *(pPixel + x) = (byte)0xFF;
                                    *(pPixel + x - 1) = (byte)0xFF;
                                    *(pPixel + x - 2) = (byte)0xFF;
                                    *(pPixel + x - 3) = (byte)0xFF;
                                    continue;
                                }
                        }

                        // a = alpha / 255
                        // Color(255, a * R + (1 - a) * 255, a * G + (1 - a) * 255, a * B + (1 - a) * 255)
                        int a = *(pPixel + x);
                        // Composites the pixel over white, using >> 8 as a cheap divide by 256.
                        // Example: alpha 128 with R 200 gives (200 * 128 >> 8) + 127 = 100 + 127 =
                        // 227. The largest possible result, 255 * 254 >> 8 plus 1, is 254, so the
                        // byte cast never wraps.
                        int b = 255 - a;
                        *(pPixel + x - 1) = (byte)(((*(pPixel + x - 1)) * a >> 8) + b);
                        *(pPixel + x - 2) = (byte)(((*(pPixel + x - 2)) * a >> 8) + b);
                        *(pPixel + x - 3) = (byte)(((*(pPixel + x - 3)) * a >> 8) + b);
                        *(pPixel + x) = (byte)0xFF;
                    }
                }
            }
            finally
            {
                // Unlocks even if the loop throws; a bitmap left locked fails on every later draw.
                if (bmpData != null) pBmp.UnlockBits(bmpData);
            }
        }

        /// <summary>
        /// Note: The passed in clip rectangle will be updated to the actual intersectted rectangle.
        /// </summary>
        /// <param name="pClipRect"></param>
        public override void InitializeClip(RectangleF pClipRect)
        {
            // The inverse matrix maps the bitmap rectangle back into user space, so the requested
            // clip can be limited to the part of the page that is actually visible.
            float[] lInvert = GraphicUtil.InvertMatrix(m_oMatrixElements);
            RectangleF lClippedBitmapSize = (RectangleF)m_oBackgroundRect;

            //Due to stroking, a larger rectangle may be needed.
            Rectangle lStrokeRectangle = Rectangle.Round(PDFRectangle.TransformRectangle(lInvert, lClippedBitmapSize));
            // Grows the visible area by 2 units on each side, so strokes centered on the bitmap
            // edge are not cut off.
            lStrokeRectangle.Inflate(2, 2);
            // pClipRect is a value copy, so the narrowing only affects the clip built here.
            pClipRect.Intersect(lStrokeRectangle);

            m_oCurrentGraphicsState.ClipPath = CreateClipPath(pClipRect);
            // The clip is kept in three places that must agree: the graphics state, the background
            // Graphics and the foreground Graphics.
            m_oBackgroundGraphics.Clip = ((PDFClipPathGDI)m_oCurrentGraphicsState.ClipPath).Region;
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.Clip = ((PDFClipPathGDI)m_oCurrentGraphicsState.ClipPath).Region;
            }

            // Any clip change makes the cached device-space clip scan stale. It is rebuilt lazily
            // on the next fast fill.
            m_oClipScan = null;
        }

        /// <summary>
        /// The current clipping path
        /// </summary>
        public override IPDFClipPath ClipPath
        {
            get
            {
                // Wraps the Region returned by Graphics.Clip, which GDI+ hands out as a new object
                // on every read.
                return new PDFClipPathGDI(this, m_oBackgroundGraphics.Clip);
            }
            set
            {
                // Invalidates the cached scan before the new clip is applied, so no fill can use
                // the old clip.
                m_oClipScan = null;
                m_oCurrentGraphicsState.ClipPath = value;
                m_oBackgroundGraphics.Clip = ((PDFClipPathGDI)value).Region;
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.Clip = ((PDFClipPathGDI)value).Region;
                }
            }
        }

        /// <summary>
        /// Updates the clip to be the intersecction of the current clip with the
        /// specified Rectangle
        /// </summary>
        /// <param name="pRect">The rectangle</param>
        public override void ClipPathIntersect(RectangleF pRect)
        {
            m_oClipScan = null;
            // Intersects the state's clip first, then pushes the result to both Graphics objects
            // so the layers stay in sync.
            m_oCurrentGraphicsState.ClipPath.Intersect(pRect);
            m_oBackgroundGraphics.Clip = ((PDFClipPathGDI)(m_oCurrentGraphicsState.ClipPath)).Region;
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.Clip = ((PDFClipPathGDI)(m_oCurrentGraphicsState.ClipPath)).Region;
            }
        }

        /// <summary>
        /// Updates the clip to be the intersecction of the current clip with the
        /// specified Graphics Path
        /// </summary>
        /// <param name="pPDFGraphicsPath">The Graphics Path</param>
        public override void ClipPathIntersect(IPDFGraphicsPath pPDFGraphicsPath)
        {
            m_oClipScan = null;
            m_oCurrentGraphicsState.ClipPath.Intersect(pPDFGraphicsPath);
            m_oBackgroundGraphics.Clip = ((PDFClipPathGDI)(m_oCurrentGraphicsState.ClipPath)).Region;
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.Clip = ((PDFClipPathGDI)(m_oCurrentGraphicsState.ClipPath)).Region;
            }
        }

        /// <summary>
        /// Resets the Clip
        /// </summary>
        public override void ResetClip()
        {
            // ResetClip leaves the graphics-state clip as it is and only clears the device clip
            // and the cached scan.
            m_oBackgroundGraphics.ResetClip();
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.ResetClip();
            }
            m_oClipScan = null;
        }

        /// <summary>
        /// The clipping scan - used for quick clipping of filled rectangles
        /// </summary>
        public override Rectangle[] ClipScan
        {
            get
            {
                // The scan is built from the current clip and matrix on first use and cached.
                // Every transform or clip change sets it back to null.
                if (m_oClipScan == null)
                {
                    // Create clip scan
                    return m_oClipScan = ClipProcess.ᐁ(m_oBackgroundGraphics.Clip, m_oMatrixElements);
                }
                else
                {
                    return m_oClipScan;
                }
            }
        }

        /// <summary>
        /// Ensures that the clip scan is created.
        /// </summary>
        protected override void UpdateClipScan()
        {
            // Same lazy construction as ClipScan, for callers that read m_oClipScan directly
            // afterwards.
            if (m_oClipScan == null)
            {
                // Create clip scan
                m_oClipScan = ClipProcess.ᐁ(m_oBackgroundGraphics.Clip, m_oMatrixElements);
            }
        }

        /// <summary>
        /// Sets the clipping region of this Graphics to the result of the specified operation combining 
        /// the specified rectangle with the current clipping region.
        /// </summary>
        /// <param name="clip">Input rectangle
        /// </param>
        public override RectangleF ReClip(RectangleF clip)
        {
            // All four corners are transformed, because under rotation or shear any corner can be
            // an extreme of the device-space box.
            PointF[] lAllFourCorners = new PointF[] {
                            new PointF(clip.X, clip.Y),
                            new PointF(clip.X + clip.Width, clip.Y),
                            new PointF(clip.X, clip.Y + clip.Height),
                            new PointF(clip.X + clip.Width, clip.Y + clip.Height) };

            // Graphics.Transform returns a copy, so inverting it below does not change the live
            // transform.
            Matrix lTransform = Transform;
            GraphicUtil.TransformPoints(lTransform, lAllFourCorners);
            RectangleF tmpClip = lAllFourCorners.FindBoundingBoxPoints();

            //Intersect with current bitmap rect because when deshearing, the 
            //bounding rect might not cover all the pixel in the input rect
            if (m_oBackground != null)
            {
                RectangleF lCurrentRect = new RectangleF(PointF.Empty, m_oBackground.Size);
                tmpClip.Intersect(lCurrentRect);
            }
            // Maps the clipped device box back into user space for the caller.
            lTransform.Invert();

            return PDFRectangle.TransformRectangle(lTransform, tmpClip);
        }

        /// <summary>
        /// The current graphics transform
        /// </summary>
        public override Matrix Transform
        {
            get
            {
                // Returns a fresh Matrix from GDI+. Changing it has no effect until it is assigned
                // back.
                Matrix transform = m_oBackgroundGraphics.Transform;
                return transform;
            }

            set
            {
                m_oClipScan = null;
                // Elements is cached here so per-pixel code can transform points without asking
                // GDI+ for the matrix each time.
                m_oMatrixElements = value.Elements;
                m_oBackgroundGraphics.Transform = value;
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.Transform = value;
                }
            }
        }

        /// <summary>
        /// The current transformation matrix elements
        /// </summary>
        /// <value>The transform elements.</value>
        public override float[] TransformElements
        {
            // Returns the cached array itself. Callers that change it also change this surface's
            // idea of the transform.
            get
            {
                return m_oMatrixElements;
            }
        }

        /// <summary>
        /// Applies the specified scaling operation to the transformation matrix of this Graphics 
        /// by prepending it to the object's transformation matrix. 
        /// </summary>
        /// <param name="sx">Scale factor in the x direction</param>
        /// <param name="sy">Scale factor in the y direction</param>
        public override void ScaleTransform(float sx, float sy)
        {
            // GDI+ prepends by default. Prepending a scale multiplies the first row (elements 0
            // and 1) by sx and the second row (elements 2 and 3) by sy. The offsets (elements 4
            // and 5) stay the same.
            m_oBackgroundGraphics.ScaleTransform(sx, sy);
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.ScaleTransform(sx, sy);
            }
            m_oMatrixElements[0] *= sx;
            m_oMatrixElements[1] *= sx;
            m_oMatrixElements[2] *= sy;
            m_oMatrixElements[3] *= sy;
            m_oClipScan = null;
        }

        /// <summary>
        /// Applies the specified clockwise rotation about the origin to the transformation matrix of this Graphics 
        /// by prepending the rotation to the transformation matrix. 
        /// </summary>
        /// <param name="angle">Angle of clockwize rotation.</param>
        public override void RotateTransform(float angle)
        {
            // Phantom rotation - do nothing
            if (angle == 0)
            {
                // A zero angle returns early and leaves the clip scan valid.
                return;
            }
            else if (angle == 90) // Cheaper 90-degree rotation
            {
                // Exact matrix for a 90 degree rotation. It avoids the rounding that Sin and Cos
                // give at 90 degrees.
                Matrix mDoubleRotation = new Matrix(0, 1, -1, 0, 0, 0);

                m_oBackgroundGraphics.MultiplyTransform(mDoubleRotation);
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.MultiplyTransform(mDoubleRotation);
                }

                // Prepending the 90 degree rotation gives new row 0 = old row 1 and new row 1 =
                // minus old row 0. For example, identity becomes 0, 1, -1, 0.
                float[] elm = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = elm[2];
                m_oMatrixElements[1] = elm[3];
                m_oMatrixElements[2] = -elm[0];
                m_oMatrixElements[3] = -elm[1];
            }
            else if (angle == 180) // Cheaper 180-degree rotation
            {
                // 180 degrees negates all four linear elements and leaves the translation
                // unchanged.
                Matrix mDoubleRotation = new Matrix(-1, 0, 0, -1, 0, 0);

                m_oBackgroundGraphics.MultiplyTransform(mDoubleRotation);
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.MultiplyTransform(mDoubleRotation);
                }

                m_oMatrixElements[0] = -m_oMatrixElements[0];
                m_oMatrixElements[1] = -m_oMatrixElements[1];
                m_oMatrixElements[2] = -m_oMatrixElements[2];
                m_oMatrixElements[3] = -m_oMatrixElements[3];
            }
            else if (angle == 270) // Like 90-degree rotation, but other way
            {
                Matrix mDoubleRotation = new Matrix(0, -1, 1, 0, 0, 0);

                m_oBackgroundGraphics.MultiplyTransform(mDoubleRotation);
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.MultiplyTransform(mDoubleRotation);
                }

                // Inverse of the 90 degree case: new row 0 = minus old row 1 and new row 1 = old
                // row 0.
                float[] elm = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = -elm[2];
                m_oMatrixElements[1] = -elm[3];
                m_oMatrixElements[2] = elm[0];
                m_oMatrixElements[3] = elm[1];
            }
            else // Don't have better solution - do real rotation
            {
                m_oBackgroundGraphics.RotateTransform(angle);
                if (null != m_oForegroundGraphics)
                {
                    m_oForegroundGraphics.RotateTransform(angle);
                }

                // 0.017453292 is pi / 180, converting degrees to radians. The element updates
                // mirror the rotation that GDI+ prepends on the live Graphics.
                float radians = angle * 0.017453292f;
                float dSin = (float)System.Math.Sin(radians);
                float dCos = (float)System.Math.Cos(radians);
                // The old values are copied first, because every new element depends on elements
                // that are being overwritten.
                float[] elm = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = elm[0] * dCos + elm[2] * dSin;
                m_oMatrixElements[1] = elm[1] * dCos + elm[3] * dSin;
                m_oMatrixElements[2] = (-elm[0]) * dSin + elm[2] * dCos;
                m_oMatrixElements[3] = (-elm[1]) * dSin + elm[3] * dCos;
            }

            m_oClipScan = null;
        }

        /// <summary>
        /// Applies the specified translation to the transformation matrix of this Graphics 
        /// by prepending the translation to the transformation matrix.
        /// </summary>
        /// <param name="dx">x-coordinate of the translation</param>
        /// <param name="dy">y-coordinate of the translation</param>
        public override void TranslateTransform(float dx, float dy)
        {
            m_oBackgroundGraphics.TranslateTransform(dx, dy);
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.TranslateTransform(dx, dy);
            }
            // Prepend (multiply by the left).
            m_oMatrixElements[4] += m_oMatrixElements[0] * dx + m_oMatrixElements[2] * dy;
            // Prepending a translation moves the offset by the current linear part times (dx, dy).
            // Example: with matrix 2, 0, 0, 3, 10, 20 and dx = 1, dy = 1, the offset becomes (12,
            // 23).
            m_oMatrixElements[5] += m_oMatrixElements[1] * dx + m_oMatrixElements[3] * dy;

            m_oClipScan = null;
        }

        /// <summary>
        /// Multiplies the world transformation of this Graphics and 
        /// update the World transform
        /// </summary>
        /// <param name="m">3x3 Matrix by which to multiply the transform[world] 
        /// of this (System.Drawing.Graphics).</param>
        public override void MultiplyTransform(Matrix m)
        {
            // The cached elements are updated with GraphicUtil.MatrixMultiply, in the same operand
            // order used elsewhere, so the cache follows the prepend done by GDI+.
            m_oMatrixElements = GraphicUtil.MatrixMultiply(m_oMatrixElements, m.Elements);
            m_oBackgroundGraphics.MultiplyTransform(m);
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.MultiplyTransform(m);
            }
            m_oClipScan = null;
        }

        /// <summary>
        /// Resets the Transformation matrix
        /// </summary>
        public override void ResetTransform()
        {
            m_oBackgroundGraphics.ResetTransform();
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.ResetTransform();
            }
            // A new array is assigned, not reset in place, because TransformElements may have
            // handed the old array to a caller.
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            m_oClipScan = null;
        }

        /// <summary>
        /// Multiplies the current Transformation Matrix by the specified Matrix
        /// </summary>
        /// <param name="pMatrix">The matrix to multiply by</param>
        public override void PDFMultiplyTransform(Matrix pMatrix)
        {
            // Multiply the graphic with the matrix
            m_oCurrentGraphicsState.DisposeClipCM();
            // Both layers receive the same matrix, so content from either layer lines up when
            // blended.
            m_oBackgroundGraphics.MultiplyTransform(pMatrix);
            if (null != m_oForegroundGraphics)
            {
                m_oForegroundGraphics.MultiplyTransform(pMatrix);
            }
            // Record the new matrix with the graphics state
            m_oCurrentGraphicsState.CM = m_oBackgroundGraphics.Transform;
            // Store the new cached matrix elements
            m_oMatrixElements = m_oCurrentGraphicsState.CM.Elements;
            m_oClipScan = null;

            // Multiply the matrix on the clip
            m_oCurrentGraphicsState.ClipPath = new PDFClipPathGDI(this, m_oBackgroundGraphics.Clip);
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        public override void DrawLine(PointF p1, PointF p2)
        {
            // m_bOCFlag gates every draw: when it is false, nothing is drawn on either layer.
            if (m_bOCFlag)
            {
                DrawLine(m_oStrokePen, p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        /// <param name="pen">Pen to the String with.</param>
        public override void DrawLine(IPDFPen pen, PointF p1, PointF p2)
        {
            DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        public override void DrawLine(Point p1, Point p2)
        {
            DrawLine(m_oStrokePen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        public override void DrawLine(IPDFPen pen, Point p1, Point p2)
        {
            DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="x1">The x coordinate of point 1</param>
        /// <param name="y1">The y coordinate of point 1</param>
        /// <param name="x2">The x coordinate of point 2</param>
        /// <param name="y2">The y coordinate of point 2</param>
        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            DrawLine(m_oStrokePen, x1, y1, x2, y2);
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="x1">The x coordinate of point 1</param>
        /// <param name="y1">The y coordinate of point 1</param>
        /// <param name="x2">The x coordinate of point 2</param>
        /// <param name="y2">The y coordinate of point 2</param>
        /// <param name="pen">Pen to the String with.</param>
        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        // GDI+ can throw OutOfMemoryException for some dashed pens. The retry
                        // draws the same line as a solid line on a cloned pen, so the pen that was
                        // passed in is never changed.
                        m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, x1, y1, x2, y2);
                    }
                    catch (OutOfMemoryException)
                    {
                        Pen lPen = ((PDFPenGDI)pen).Pen.Clone() as Pen;
                        lPen.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawLine(lPen, x1, y1, x2, y2);
                        lPen.Dispose();
                    }
                }
                else
                {
                    // In blend modes, the line is drawn on the foreground layer, and only its
                    // bounding box, padded by half the pen width, is merged back.
                    float lOffsetX = x1 < x2 ? x1 : x2;
                    float lOffsetY = y1 < y2 ? y1 : y2;

                    float lWidth = (x1 - x2);
                    float lHeight = (y1 - y2);

                    if (lWidth < 0) { lWidth = -lWidth; }
                    if (lHeight < 0) { lHeight = -lHeight; }

                    float lPenWidth = pen.Width;
                    float lHalfPenWidth = lPenWidth / 2;

                    lOffsetX = lOffsetX - lHalfPenWidth;
                    lOffsetY = lOffsetY - lHalfPenWidth;

                    // A horizontal or vertical line has a zero extent. It is widened to 1 unit so
                    // BlendArea still covers it. Example: a line from (10, 5) to (10, 20) with pen
                    // width 2 blends the area (9, 4), 3 wide and 17 high.
                    if (lWidth == 0) { lWidth = 1; } //Make 1 unit wide so the blended area is not empty.
                    if (lHeight == 0) { lHeight = 1; }

                    lWidth = lWidth + lPenWidth;
                    lHeight = lHeight + lPenWidth;

                    m_oForegroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, x1, y1, x2, y2);

                    BlendArea(lOffsetX, lOffsetY, lWidth, lHeight);
                }
            }
        }

        /// <summary>
        /// Draws a bezier curve path.
        /// </summary>
        /// <param name="x1">The x coordinate of the starting bezier point</param>
        /// <param name="y1">The y coordinate of the starting bezier point</param>
        /// <param name="cx1">The x coordinate of the first bezier control point</param>
        /// <param name="cy1">The y coordinate of the first bezier control point</param>
        /// <param name="cx2">The x coordinate of the second bezier control point</param>
        /// <param name="cy2">The y coordinate of the second bezier control point</param>
        /// <param name="x2">The x coordinate of the ending bezier point</param>
        /// <param name="y2">The y coordinate of the ending bezier point</param>
        public override void DrawBezier(float x1, float y1, float cx1, float cy1,
                                        float cx2, float cy2, float x2, float y2)
        {
            DrawBezier(m_oStrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        /// <summary>
        /// Draws a bezier curve path.
        /// </summary>
        /// <param name="x1">The x coordinate of the starting bezier point</param>
        /// <param name="y1">The y coordinate of the starting bezier point</param>
        /// <param name="cx1">The x coordinate of the first bezier control point</param>
        /// <param name="cy1">The y coordinate of the first bezier control point</param>
        /// <param name="cx2">The x coordinate of the second bezier control point</param>
        /// <param name="cy2">The y coordinate of the second bezier control point</param>
        /// <param name="x2">The x coordinate of the ending bezier point</param>
        /// <param name="y2">The y coordinate of the ending bezier point</param>
        /// <param name="pen">Pen to the Ellipse with.</param>

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1,
                                        float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen,
                                                x1, y1, cx1, cy1,
                                                cx2, cy2, x2, y2);
                }
                else
                {
                    // A Bezier curve always stays inside the box around its end points and control
                    // points, so that box is a safe blend area.
                    float lOffsetX = Min(x1, x2, cx1, cx2);
                    float lOffsetY = Min(y1, y2, cy1, cy2);

                    float lWidth = Max(x1, x2, cx1, cx2) - lOffsetX;
                    float lHeight = Max(y1, y2, cy1, cy2) - lOffsetY;

                    if (0 == lWidth) { lWidth++; } //Make 1 unit wide so the blended area is not empty
                    if (0 == lHeight) { lHeight++; }

                    m_oForegroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen,
                                                x1, y1, cx1, cy1,
                                                cx2, cy2, x2, y2);

                    BlendArea(lOffsetX, lOffsetY, lWidth, lHeight);
                }
            }
        }

        /// <summary>
        /// Draws the specified ellipse.
        /// </summary>
        /// <param name="rect">X and Y radii of the ellipse</param>
        public override void DrawEllipse(Rectangle rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        /// <summary>
        /// Draws the specified ellipse.
        /// </summary>
        /// <param name="pen">Pen to the Ellipse with.</param>
        /// <param name="rect">X and Y radii of the ellipse</param>
        public override void DrawEllipse(IPDFPen pen, Rectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect);
                }
                else
                {
                    m_oForegroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect);

                    // The blend area is the ellipse box without pen padding. BlendArea itself adds
                    // one device pixel on each side.
                    BlendArea(rect.X, rect.Y,
                                rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws the specified ellipse.
        /// </summary>
        /// <param name="rect">X, Y, X and Y radii of the ellipse</param>
        public override void DrawEllipse(RectangleF rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        /// <summary>
        /// Draws the specified ellipse.
        /// </summary>
        /// <param name="rect">X, Y, X and Y radii of the ellipse</param>
        /// <param name="pen">Pen to the Ellipse with.</param>
        public override void DrawEllipse(IPDFPen pen, RectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect);
                }
                else
                {
                    m_oForegroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect);

                    BlendArea(rect.X, rect.Y,
                                rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws the specified arc.
        /// </summary>
        /// <param name="pStartAngle">Starting angle in degrees from positive x-axis</param>
        /// <param name="pSweepAngle">Sweep angle in degrees</param>
        /// <param name="rect">arc rectangle</param>
        public override void DrawArc(RectangleF rect, float pStartAngle, float pSweepAngle)
        {
            DrawArc(m_oStrokePen, rect, pStartAngle, pSweepAngle);
        }

        /// <summary>
        /// Draws the specified arc.
        /// </summary>
        /// <param name="pen">Pen to the arc with.</param>
        /// <param name="pStartAngle">Starting angle in degrees from positive x-axis</param>
        /// <param name="pSweepAngle">Sweep angle in degrees</param>
        /// <param name="rect">arc rectangle</param>
        public override void DrawArc(IPDFPen pen, RectangleF rect,
                            float pStartAngle, float pSweepAngle)
        {
            if (m_bOCFlag)
            {
                // Sweeps smaller than 1 degree are skipped entirely, in both modes.
                if (Math.Abs(pSweepAngle) < 1)
                {
                    return;
                }
                else if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawArc(((PDFPenGDI)pen).Pen, rect, pStartAngle, pSweepAngle);
                }
                else
                {
                    m_oForegroundGraphics.DrawArc(((PDFPenGDI)pen).Pen, rect, pStartAngle, pSweepAngle);

                    BlendArea(rect.X, rect.Y,
                            rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws a path.
        /// </summary>
        /// <param name="gp">GraphicsPath.</param>
        public override void DrawPath(IPDFGraphicsPath gp)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen,
                                                    ((PDFGraphicsPathGDI)gp).GraphicsPath);
                    }
                    catch (OutOfMemoryException)
                    {
                        Pen lPen = ((PDFPenGDI)m_oStrokePen).Pen.Clone() as Pen;
                        lPen.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(lPen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                        lPen.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen,
                                                    ((PDFGraphicsPathGDI)gp).GraphicsPath);

                    // The path bounds are grown by the full stroke width, which is twice the
                    // minimum needed, so caps and joins are covered.
                    RectangleF lSize = gp.GetBounds();
                    float lStrokeWidth = m_oStrokePen.Width;

                    lSize.Inflate(lStrokeWidth, lStrokeWidth);

                    BlendArea(lSize.X, lSize.Y,
                                lSize.Width, lSize.Height);
                }
            }
        }

        /// <summary>
        /// Draws a path.
        /// </summary>
        /// <param name="pen">Pen to the Path with.</param>
        /// <param name="gp">GraphicsPath.</param>
        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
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
                    catch (OutOfMemoryException)
                    {
                        Pen lPen = ((PDFPenGDI)pen).Pen.Clone() as Pen;
                        lPen.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(lPen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
                        lPen.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath(((PDFPenGDI)pen).Pen,
                                                   ((PDFGraphicsPathGDI)gp).GraphicsPath);

                    RectangleF lSize = gp.GetBounds();
                    float lStrokeWidth = pen.Width;

                    lSize.Inflate(lStrokeWidth, lStrokeWidth);
                    BlendArea(lSize.X, lSize.Y,
                                lSize.Width, lSize.Height);
                }
            }
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="image">The supplied image.</param>
        /// <param name="x">Image x-coordinate.</param>
        /// <param name="y">Image y-coordinate.</param>
        /// <param name="width">Desired pixel width of the resulting image.</param>
        /// <param name="height">Desired pixel height of the resulting image.</param>
        public override void DrawImage(Image image, float x, float y, float width, float height)
        {
            if (m_bOCFlag && image != null)
            {
                PointF[] destPoints = new PointF[] {
                            new PointF(x,y),
                            new PointF(x+width,y),
                            new PointF(x,y+height)};

                // Fully opaque fills use the plain DrawImage, which avoids going through
                // ImageAttributes.
                if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.DrawImage(image, destPoints);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage(image, destPoints);

                        BlendArea(x, y, width, height);
                    }
                }
                else
                {
                    // Matrix33 scales the alpha channel. For example, FillOpacity 128 gives a
                    // factor of about 0.502. The same matrix and attributes objects are reused, so
                    // this call is not reentrant.
                    m_oColorMatrix.Matrix33 = FillOpacity / 255f;
                    m_oImageAttributes.SetColorMatrix(m_oColorMatrix);

                    // The source rectangle is the whole image, in pixels.
                    var lSrcRect = new RectangleF(PointF.Empty, image.Size);
                    if (IsBlendModeNormal)
                    {

                        m_oBackgroundGraphics.DrawImage(image, destPoints, lSrcRect, GraphicsUnit.Pixel, m_oImageAttributes);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage(image, destPoints, lSrcRect, GraphicsUnit.Pixel, m_oImageAttributes);

                        BlendArea(x, y, width, height);
                    }
                }
            }
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="image">The supplied image.</param>
        /// <param name="destPoints">Points where the image's corners will appear.</param>
        public override void DrawImage(Image image, PointF[] destPoints)
        {
            if (m_bOCFlag && image != null)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawImage(image, destPoints);
                }
                else
                {
                    m_oForegroundGraphics.DrawImage(image, destPoints);

                    // Three destination points define a parallelogram. Its bounding box is the
                    // area to blend.
                    RectangleF rect = destPoints.FindBoundingBox();
                    BlendArea(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }


        public override void DrawMask(ADrawImage pDrawImage)
        {
            if (m_bOCFlag)
            {
                // The mask draws itself through this surface, using the cached user-to-device
                // matrix.
                pDrawImage.DrawMask(this, m_oMatrixElements);
            }
        }

        /// <summary>
        /// Clears the entire drawing surface and fills it with the specified background color.
        /// </summary>
        /// <param name="pClearColor">The color to fill the background with.</param>
        public override void Clear(Color pClearColor)
        {
            if (m_oBackgroundGraphics != null)
            {
                m_oBackgroundGraphics.Clear(pClearColor);
            }

            if (m_oForegroundGraphics != null)
            {
                // The foreground is reset to fully transparent, because BlendDeviceRectangle only
                // merges pixels whose alpha is not zero.
                m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));
            }
        }

        /// <summary>
        /// Fills an arbitrary oriented rectangle with a specified color
        /// </summary>
        /// <param name="pClearColor">The color to fill the cleared rectangle with.</param>
        /// <param name="pRect">rectangle to be cleared</param>
        public override unsafe void ClearRectangle(Color pClearColor, RectangleF pRect)
        {
            // Three corners are enough: the fourth corner of a transformed rectangle follows from
            // these three.
            PointF[] points = new PointF[]
			{
				new PointF(pRect.Left, pRect.Top),
				new PointF(pRect.Right, pRect.Top),
				new PointF(pRect.Left, pRect.Bottom)
			};



            //Transform to device space
            for (int i = 0; i < 3; ++i)
            {
                float x = points[i].X;
                float y = points[i].Y;
                points[i].X = m_oMatrixElements[0] * x + m_oMatrixElements[2] * y + m_oMatrixElements[4];
                points[i].Y = m_oMatrixElements[1] * x + m_oMatrixElements[3] * y + m_oMatrixElements[5];
            }

            //Determine bounds
            OrthogonalEnum lOrthogonal = PDFRectangle.GetOrthogonalEnum(points);
            Rectangle lGrownRectangle;

            // Axis-aligned results get extra growth, to cover padding such as the padding around
            // text. Rotated or sheared results use the plain bounding box.
            if (lOrthogonal != OrthogonalEnum.None)
            {
                //Grow rectangle to cover padded areas such as of text.
                lGrownRectangle = PDFRectangle.GetBoundingRectOrthogonal(points, true);
            }
            else
            {
                lGrownRectangle = PDFRectangle.GetBoundingRectNoneOrthogonal(points);
            }

            //Intersect with bitmap rect
            lGrownRectangle = Rectangle.Intersect(m_oBackgroundRect, lGrownRectangle);

            //Begin filling
            int iFillColor = pClearColor.ToArgb();

            int iRectHeight = lGrownRectangle.Height;
            int iRectWidth = lGrownRectangle.Width;

            // Returns when the area lies fully outside the bitmap, because LockBits rejects an
            // empty rectangle.
            if (0 == iRectHeight || 0 == iRectWidth)
                return;

            int iStride = 0;
            BitmapData lBitmapData = null;
            try
            {
                // Lock bits
                lBitmapData = m_oBackground.LockBits(lGrownRectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                iStride = lBitmapData.Stride;
                // 'Stride' is the number of bytes per pixel line; as 32 bit pixels it is stride / 4.
                int iPixelStride = iStride >> 2;

                for (int iVert = iRectHeight - 1; iVert >= 0; --iVert)
                {
                    int* iPelPtr = (int*)lBitmapData.Scan0
                                                    + iVert * iPixelStride;
                    for (int iHoriz = 0; iHoriz < iRectWidth; ++iHoriz)
                        iPelPtr[iHoriz] = iFillColor;
                }


            }
            finally
            {
                if (lBitmapData != null)
                    m_oBackground.UnlockBits(lBitmapData);
            }
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="pDrawImage">ADrawImage that contains the image.</param>
        /// <param name="ia">The image attributes.</param>
        /// <param name="pDimValue">The Dim value, 0-255.</param>
        public override void DrawImage(ADrawImage pDrawImage, ImageAttributes ia, int pDimValue)
        {
            if (m_bOCFlag)
            {
                // -1 is passed as the dim value when no dimming is given. These overloads hand the
                // drawing over to the image object.
                pDrawImage.DrawTo(this, m_oMatrixElements, pDimValue, true);
            }
        }
        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="pDrawImage">ADrawImage that contains the image.</param>
        public override void DrawImage(ADrawImage pDrawImage)
        {
            if (m_bOCFlag)
            {
                pDrawImage.DrawTo(this, m_oMatrixElements, -1, true);
            }
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="pDrawImage">ADrawImage that contains the image.</param>
        /// <param name="pDrawToRect">
        /// The source rectangle of the image is fitted to within this aligned rectangle.
        /// Which means the centermost point of the passed rectangle will become the center
        /// of the drawn image.
        /// The size of the rectangle will decide the maximum size of the image.
        /// </param>
        /// <param name="pWidenRect">Whether the target rectangle may be widened.</param>
        public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect, bool pWidenRect = true)
        {
            if (m_bOCFlag)
            {
                pDrawImage.DrawTo(this, pDrawToRect, -1, pWidenRect);
            }
        }

        /// <summary>
        /// Draws the image at index of the DrawImageLarge2 at the given index.
        /// </summary>
        /// <param name="pDrawImage">The DrawImageLarge2 object.</param>
        /// <param name="pIndex">The index.</param>
        /// <param name="ia">The image attributes.</param>
        /// <param name="pDimValue">The dim value.</param>
        public void DrawImageIndex(DrawImageLarge2 pDrawImage, int pIndex, ImageAttributes ia, int pDimValue)
        {
            if (m_bOCFlag)
            {
                pDrawImage.DrawToOne(this, m_oMatrixElements, pDimValue, pIndex);
            }
        }

        /// <summary>
        /// Draws the image at index of the DrawImageLarge2 at the given index.
        /// </summary>
        /// <param name="pDrawImage">The DrawImageLarge2 object.</param>
        /// <param name="pIndex">The index.</param>
        public void DrawImageIndex(DrawImageLarge2 pDrawImage, int pIndex)
        {
            if (m_bOCFlag)
            {
                pDrawImage.DrawToOne(this, m_oMatrixElements, -1, pIndex);
            }
        }

        /// <summary>
        /// Draws the image at index of the DrawImageLarge2 at the given index.
        /// </summary>
        /// <param name="pDrawImage">The DrawImageLarge2 object.</param>
        /// <param name="pIndex">The index.</param>
        /// <param name="pDrawToRect">
        /// The source rectangle of the image is fitted to within this aligned rectangle.
        /// Which means the centermost point of the passed rectangle will become the center
        /// of the drawn image.
        /// The size of the rectangle will decide the maximum size of the image.
        /// </param>
        public void DrawImageIndex(DrawImageLarge2 pDrawImage, int pIndex, RectangleF pDrawToRect)
        {
            if (m_bOCFlag)
            {
                pDrawImage.DrawToOne(this, pDrawToRect, -1, pIndex);
            }
        }

        /// <summary>
        /// Draws an image at a point without doing any scaling.  The upper
        /// left corner of the image will be at the specified point.
        /// </summary>
        /// <param name="image">The image to draw</param>
        /// <param name="point">The (x,y) coordinate to draw it.</param>
        public override void DrawImageUnscaled(Image image, Point point)
        {
            if (image != null)
            {
                // Draws at 1:1 on the background only, whatever the blend mode.
                m_oBackgroundGraphics.DrawImageUnscaled(image, new Rectangle(point, image.Size));
            }
        }

        /// <summary>
        /// Draws an image at a point without doing any scaling.  The upper
        /// left corner of the image will be at the specified point.
        /// </summary>
        /// <param name="pDrawImage">ADrawImage containing the image.</param>
        /// <param name="point">The (x,y) coordinate to draw it.</param>
        public override void DrawImageUnscaled(ADrawImage pDrawImage, Point point)
        {
            if (pDrawImage != null)
            {
                pDrawImage.DrawUnscaled(this, point);
            }
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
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

                    float lPenWidth = m_oStrokePen.Width;
                    // Grows the blend area by the full pen width on every side, since the stroke
                    // is centered on the outline.
                    BlendArea(x - lPenWidth, y - lPenWidth,
                                width + lPenWidth * 2, height + lPenWidth * 2);
                }
            }
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pen">Pen to the Rectangle with.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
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

                    float lPenWidth = pen.Width;
                    BlendArea(x - lPenWidth, y - lPenWidth,
                                width + lPenWidth * 2, height + lPenWidth * 2);
                }
            }
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pRect">The rectangle to draw</param>
        public override void DrawRectangle(Rectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                        pRect.X, pRect.Y,
                                                        pRect.Width, pRect.Height);

                    float lPenWidth = m_oStrokePen.Width;
                    BlendArea(pRect.X - lPenWidth, pRect.Y - lPenWidth,
                                pRect.Width + lPenWidth * 2, pRect.Height + lPenWidth * 2);
                }
            }
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pen">Pen to the Rectangle with.</param>
        /// <param name="pRect">The rectangle to draw</param>
        public override void DrawRectangle(IPDFPen pen, Rectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen, pRect);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                        pRect.X, pRect.Y,
                                                        pRect.Width, pRect.Height);

                    float lPenWidth = pen.Width;
                    BlendArea(pRect.X - lPenWidth, pRect.Y - lPenWidth,
                                pRect.Width + lPenWidth * 2, pRect.Height + lPenWidth * 2);
                }
            }
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pRect">The rectangle to draw</param>
        public override void DrawRectangle(RectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                        pRect.X, pRect.Y,
                                                        pRect.Width, pRect.Height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen,
                                                        pRect.X, pRect.Y,
                                                        pRect.Width, pRect.Height);

                    float lPenWidth = ((PDFPenGDI)m_oStrokePen).Width;
                    BlendArea(pRect.X - lPenWidth, pRect.Y - lPenWidth,
                                pRect.Width + lPenWidth * 2, pRect.Height + lPenWidth * 2);
                }
            }
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pen">Pen to the Rectangle with.</param>
        /// <param name="pRect">The rectangle to draw</param>
        public override void DrawRectangle(IPDFPen pen, RectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                        pRect.X, pRect.Y,
                                                        pRect.Width, pRect.Height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle(((PDFPenGDI)pen).Pen,
                                                        pRect.X, pRect.Y,
                                                        pRect.Width, pRect.Height);

                    float lPenWidth = pen.Width;
                    BlendArea(pRect.X - lPenWidth, pRect.Y - lPenWidth,
                                pRect.Width + lPenWidth * 2, pRect.Height + lPenWidth * 2);
                }
            }
        }

        /// <summary>
        /// Draws the specified text string at the specified location with the specified Brush and Font objects.
        /// </summary>
        /// <param name="text">String to draw.</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="brush">Brush that determines the color and texture of the drawn text.</param>
        /// <param name="x">x-coordinate of the upper-left corner of the drawn text</param>
        /// <param name="y">y-cooridnate of the upper-left corner of the drawn text</param>
        public override void DrawString(string text, Font font, IPDFBrush brush, float x, float y)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawString(text, font, ((PDFBrushGDI)brush).Brush, x, y);
                }
                else
                {
                    //After drawing markups with blend mode, markups' fonts jump
                    Size lSize = TextRenderer.MeasureText(m_oForegroundGraphics, text, font);
                    m_oForegroundGraphics.DrawString(text, font, ((PDFBrushGDI)brush).Brush, x, y);
                    BlendArea(x, y, lSize.Width, lSize.Height);
                }
            }
        }

        /// <summary>
        /// Draws the specified text string at the specified location with the specified Brush and Font objects.
        /// </summary>
        /// <param name="text">String to draw.</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="brush">Brush that determines the color and texture of the drawn text.</param>
        /// <param name="rect">
        /// Rectangle that specifies the location and width of the drawn text.
        /// Text with negative size still won't be drawn.
        /// </param>
        /// <param name="pStringFormat">Where to cut text at the end if too large.</param>
        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, StringFormat pStringFormat)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawString(text, font, ((PDFBrushGDI)brush).Brush, rect, pStringFormat);
                }
                else
                {
                    // Only the measured text size is blended, starting at the rectangle origin.
                    // Text wrapped outside that size is cleared from the foreground only when a
                    // later blend covers it.
                    Size lSize = TextRenderer.MeasureText(m_oForegroundGraphics, text, font);
                    m_oForegroundGraphics.DrawString(text, font, ((PDFBrushGDI)brush).Brush, rect, pStringFormat);
                    BlendArea(rect.X, rect.Y, lSize.Width, lSize.Height);
                }
            }
        }

        /// <summary>
        /// Draws the specified text string at the specified location with the specified Brush and Font objects.
        /// </summary>
        /// <param name="text">String to draw.</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="brush">Brush that determines the color and texture of the drawn text.
        /// This function uses the foreground color in brush.</param>
        /// <param name="rect">
        /// Rectangle that specifies the location and width of the drawn text.
        /// Text with negative size still won't be drawn.
        /// </param>
        /// <param name="pTextFormatFlags">Specifies how basic text is formatted.</param>
        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, TextFormatFlags pTextFormatFlags)
        {
            //Support drawing the text marker and text selector into the render 
            //image with transparent background by default.
            //GDI+ doesn't support the transparent backgrounds on GDI HDC.
            //So we have to use the TextRenderer.DrawText instead of the Graphics.DrawString.
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    // TextRenderer draws with GDI, which can use a transparent background here,
                    // unlike Graphics.DrawString on a GDI device context.
                    TextRenderer.DrawText(m_oBackgroundGraphics, text, font, rect, brush.Color, Color.Transparent, pTextFormatFlags);
                }
                else
                {
                    TextRenderer.DrawText(m_oForegroundGraphics, text, font, rect, brush.Color, Color.Transparent, pTextFormatFlags);
                    BlendArea(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Fills the interior of a path.
        /// </summary>
        /// <param name="p">Path for the rectangle</param>
        public override void FillPath(IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
                }
                else
                {
                    m_oForegroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);

                    RectangleF lSize = p.GetBounds();
                    BlendArea(lSize.X, lSize.Y, lSize.Width, lSize.Height);
                }
            }
        }

        /// <summary>
        /// Fills the interior of a path.
        /// </summary>
        /// <param name="brush">Brush to fill the path with.</param>
        /// <param name="p">Path for the rectangle</param>
        public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillPath(((PDFBrushGDI)brush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
                }
                else
                {
                    m_oForegroundGraphics.FillPath(((PDFBrushGDI)brush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);

                    RectangleF lSize = p.GetBounds();
                    BlendArea(lSize.X, lSize.Y, lSize.Width, lSize.Height);
                }
            }
        }

        /// <summary>
        /// Fills the interior of a rectangle.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        public override void FillRectangle(float x, float y, float width, float height)
        {
            FillRectangle(m_oFillBrush, new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Fills the interior of a rectangle.
        /// </summary>
        /// <param name="brush">Brush to fill the path with.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height)
        {
            FillRectangle(brush, new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Fills the interior of a rectangle.
        /// </summary>
        /// <param name="pFillRectangle">Rectangle for to fill.</param>
        public override void FillRectangle(RectangleF pFillRectangle)
        {
            FillRectangle(m_oFillBrush, pFillRectangle);
        }

        /// <summary>
        /// Fills the interior of a rectangle.
        /// </summary>
        /// <param name="pBrush">Brush to fill the rectangle with.</param>
        /// <param name="pFillRectangle">Rectangle for to fill.</param>
        public override void FillRectangle(IPDFBrush pBrush, RectangleF pFillRectangle)
        {
            // Returns immediately when m_bOCFlag is false, like every other draw call.
            if (!m_bOCFlag)
                return;

            // With EnhanceThinLines on, axis-aligned solid fills bypass GDI+ and are written pixel
            // by pixel through the clip scan.
            if (PreferenceKeg.EnhanceThinLines)
            {
                PointF[] points = new PointF[]
                    {
                        new PointF(pFillRectangle.Left, pFillRectangle.Top),
                        new PointF(pFillRectangle.Right, pFillRectangle.Top),
                        new PointF(pFillRectangle.Left, pFillRectangle.Bottom)
                    };

                //Transform to device space
                for (int i = 0; i < 3; ++i)
                {
                    float x = points[i].X;
                    float y = points[i].Y;
                    points[i].X = m_oMatrixElements[0] * x + m_oMatrixElements[2] * y + m_oMatrixElements[4];
                    points[i].Y = m_oMatrixElements[1] * x + m_oMatrixElements[3] * y + m_oMatrixElements[5];
                }

                // Device-space box of the fill, including the growth used for orthogonal shapes.
                Rectangle lFillRectangle = PDFRectangle.GetBoundingRectOrthogonal(points, true);

                // Fills that fall completely outside the bitmap are dropped before any work is
                // done.
                if (false == m_oBackgroundRect.IsEmpty
                    && false == m_oBackgroundRect.IntersectsWith(lFillRectangle))
                    return;

                OrthogonalEnum lOrtho = PDFRectangle.GetOrthogonalEnum(points);

                //Non-orthogonal filled squares are rare, most non-orthoginals are linework/pens.

                if (lOrtho == OrthogonalEnum.None
                    || false == pBrush.IsSolid)
                {
                    //Super slow...
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush, pFillRectangle);
                    }
                    else
                    {
                        //The transparent text background rect can draw to foeground graphic.
                        //So we need to also update on foreground.
                        m_oForegroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush, pFillRectangle);

                        BlendArea(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
                    }
                }
                else
                {
                    //Fast...
                    UpdateClipScan();

                    // An empty clip scan means nothing is visible, so nothing is filled.
                    if (m_oClipScan.Length == 0)
                    {
                        return;
                    }

                    // This cast is only reached when IsSolid is true, so the brush is expected to
                    // be a SolidBrush.
                    int iFillColor = (((PDFBrushGDI)pBrush).Brush as SolidBrush).Color.ToArgb();

                    lFillRectangle = Rectangle.Intersect(m_oBackgroundRect, lFillRectangle);
                    int iScanLength = m_oClipScan.Length;
                    // A single clip rectangle is filled directly, with no per-rectangle tests.
                    if (iScanLength == 1)
                    {
                        FillDeviceRectangle(Rectangle.Intersect(m_oClipScan[0], lFillRectangle), iFillColor);
                        return;
                    }

                    //Must clip path to received rectangle
                    int iMinReceivedY = lFillRectangle.Top;
                    int iMaxReceivedY = lFillRectangle.Bottom;
                    int iMinReceivedX = lFillRectangle.Left;
                    int iMaxReceivedX = lFillRectangle.Right;

                    int tmp;

                    // Min and max are swapped if needed, so the rejection test below works
                    // whatever the order.
                    if (iMinReceivedY > iMaxReceivedY)
                    {
                        tmp = iMinReceivedY;
                        iMinReceivedY = iMaxReceivedY;
                        iMaxReceivedY = tmp;
                    }

                    if (iMaxReceivedX < iMinReceivedX)
                    {
                        tmp = iMaxReceivedX;
                        iMaxReceivedX = iMinReceivedX;
                        iMinReceivedX = tmp;
                    }

                    int iRectHeight = lFillRectangle.Height;
                    int iRectWidth = lFillRectangle.Width;
                    if (0 == iRectHeight || 0 == iRectWidth)
                        return;

                    for (int i = iScanLength - 1; i >= 0; --i)
                    {
                        Rectangle lHit = m_oClipScan[i];
                        // Quick rejection of clip rectangles that do not touch the fill. Edge
                        // contact is treated as a hit; such pairs intersect to an empty area,
                        // which FillDeviceRectangle ignores.
                        if (lHit.Bottom < iMinReceivedY ||
                                lHit.Top > iMaxReceivedY ||
                                lHit.Right < iMinReceivedX ||
                                lHit.Left > iMaxReceivedX)
                        {
                            continue;
                        }

                        Rectangle lIntersect = Rectangle.Intersect(lHit, lFillRectangle);

                        FillDeviceRectangle(lIntersect, iFillColor);
                    }
                }

                return;
            }

            if (IsBlendModeNormal)
            {
                m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush, pFillRectangle);
            }
            else
            {
                m_oForegroundGraphics.FillRectangle(((PDFBrushGDI)pBrush).Brush, pFillRectangle);

                BlendArea(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
            }
        }

        /// <summary>
        /// Fills a device space rectangle of the background directly with a color,
        /// blending it if needed
        /// </summary>
        /// <param name="pRect">The device space rectangle</param>
        /// <param name="pColor">The ARGB color</param>
        private unsafe void FillDeviceRectangle(Rectangle pRect, int pColor)
        {
            int lHeight = pRect.Height;
            int lWidth = pRect.Width;
            if (lHeight == 0 || lWidth == 0)
            {
                return;
            }
            int lMaskIndex, lStride = 0;
            Bitmap lBitmap = m_oBackground;
            BitmapData lBitmapData = null;
            try
            {
                lBitmapData = lBitmap.LockBits(pRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                lStride = lBitmapData.Stride;
                int lPixelStride = lStride >> 2;
                BlendModeEnum lBlendMode = BlendMode;
                int x, y;
                byte[] lSMask = m_oCurrentGraphicsState.SMaskData;

                // An opaque color in Normal mode is a plain overwrite. Any transparency, another
                // blend mode or a soft mask needs per-pixel compositing.
                if (IsBlendModeNormal && (pColor & 0xFF000000) == 0xFF000000)
                {
                    for (y = lHeight - 1; y >= 0; y--)
                    {
                        int* lRow = (int*)lBitmapData.Scan0 + y * lPixelStride;
                        for (x = 0; x < lWidth; x++)
                        {
                            lRow[x] = pColor;
                        }
                    }
                }
                else if (lSMask == null)
                {
                    for (y = lHeight - 1; y >= 0; y--)
                    {
                        int* lRow = (int*)lBitmapData.Scan0 + y * lPixelStride;
                        for (x = 0; x < lWidth; x++)
                        {
                            lRow[x] = ᐁ(lRow[x], pColor, lBlendMode);
                        }
                    }
                }
                else if (lSMask != null)
                {
                    for (y = lHeight - 1; y >= 0; y--)
                    {
                        // The row's start index in the soft mask is computed from the absolute
                        // device position, not from the offset inside the locked rectangle.
                        lMaskIndex = ((pRect.Y + y) * m_oBackgroundRect.Width) + pRect.X;
                        int* lRow = (int*)lBitmapData.Scan0 + y * lPixelStride;
                        for (x = 0; x < lWidth; x++)
                        {
                            lRow[x] = ᐁ(lRow[x], lSMask[lMaskIndex + x], pColor, lBlendMode, -1);
                        }
                    }
                }
            }
            finally
            {
                if (lBitmapData != null)
                {
                    lBitmap.UnlockBits(lBitmapData);
                }
            }
        }

        /// <summary>
        /// Fills the interior of a Eclipse.
        /// </summary>
        /// <param name="rect">Output rect for the ellipse.</param>
        public override void FillEllipse(Rectangle rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        /// <summary>
        /// Fills the interior of a Ellipse.
        /// </summary>
        /// <param name="b">Brush to fill the Ellipse with.</param>
        /// <param name="rect">Rectangle for the ellipse.</param>
        public override void FillEllipse(IPDFBrush b, Rectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect);
                }
                else
                {
                    m_oForegroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect);
                    BlendArea(rect.X, rect.Y,
                                rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Fills the interior of a Ellipse.
        /// </summary>
        /// <param name="rect">Output rect for the ellipse.</param>
        public override void FillEllipse(RectangleF rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        /// <summary>
        /// Fills the interior of a Ellipse.
        /// </summary>
        /// <param name="b">Brush to fill the Ellipse with.</param>
        /// <param name="rect">Rectangle for the ellipse.</param>
        public override void FillEllipse(IPDFBrush b, RectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect);
                }
                else
                {
                    m_oForegroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect);
                    BlendArea(rect.X, rect.Y,
                                rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Fills the interior of a Region in the m_oFillBrush.
        /// </summary>
        /// <param name="pPath">PDFClipPath for the region.</param>
        public override void FillRegion(IPDFClipPath pPath)
        {
            FillRegion(m_oFillBrush, pPath);
        }

        /// <summary>
        /// Fills the interior of a Region in the Brush.
        /// </summary>
        /// <param name="b">Brush to fill the Ellipse with.</param>
        /// <param name="pPath">PDFClipPath for the region.</param>
        public override void FillRegion(IPDFBrush b, IPDFClipPath pPath)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, ((PDFClipPathGDI)pPath).Region);
                }
                else
                {
                    m_oForegroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, ((PDFClipPathGDI)pPath).Region);
                    RectangleF lFillArea = pPath.GetBounds();
                    BlendArea(lFillArea.X, lFillArea.Y, lFillArea.Width, lFillArea.Height);
                }
            }
        }

        /// <summary>
        /// Copies the contents of the top layer into the background below, and then restores the state.
        /// Essentially this is a PopLayer() + DrawImage();
        /// </summary>
        public override void FlatenLayer(APDFGraphics topLayer, System.Drawing.RectangleF pClipRect)
        {
            RectangleF lClippedBitmapSize = ReClip(pClipRect);

            m_iLayerCount--;

            // If it doesn't need flattening, it needs nothing - the parent will do it on it's own?
            if (topLayer == this)
                return;

            Image topImage = ((PDFGraphicsGDIBuffered)topLayer).m_oBackground;

            DrawImage(topImage, lClippedBitmapSize.X, lClippedBitmapSize.Y, lClippedBitmapSize.Width, lClippedBitmapSize.Height);
        }

        /// <summary>
        /// Inherited from APDFGraphic to initialize the foreground layer used
        /// for blending.
        /// </summary>
        public override void EnableBlendMode()
        {
            // The layer is created only once. Later calls leave the existing layer and its
            // contents as they are.
            if (m_oForeground == null)
            {
                m_oForeground = new Bitmap(
                    m_oBackground.Width,
                    m_oBackground.Height,
                    PixelFormat.Format32bppArgb);
                // The foreground must match the background's size and DPI, so the same device
                // rectangle covers the same pixels in both.
                m_oForeground.SetResolution(m_oBackground.HorizontalResolution, m_oBackground.VerticalResolution);

                m_oForegroundGraphics = Graphics.FromImage(m_oForeground);
                // Starts the layer fully transparent, so only pixels drawn later are merged.
                m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));

                // Copies transform, clip and rendering settings from the background, so shapes
                // rasterize identically on both layers.
                Matrix m_oMatrix = m_oBackgroundGraphics.Transform;
                m_oForegroundGraphics.Transform = m_oMatrix;
                m_oMatrixElements = m_oMatrix.Elements;
                // Do not create clip scan? Harmless to do so. Well unless we later draw on the non-blend layer A
                m_oClipScan = null;
                m_oForegroundGraphics.Clip = m_oBackgroundGraphics.Clip;
                m_oForegroundGraphics.InterpolationMode = m_oBackgroundGraphics.InterpolationMode;
                m_oForegroundGraphics.PixelOffsetMode = m_oBackgroundGraphics.PixelOffsetMode;
                m_oForegroundGraphics.SmoothingMode = m_oBackgroundGraphics.SmoothingMode;
            }
        }
        #endregion Override public methods

        #region Private methods
        /// <summary>
        /// Blends the foreground layer into the background within the given user space area
        /// </summary>
        /// <param name="pLeft">The left of the area</param>
        /// <param name="pTop">The top of the area</param>
        /// <param name="pWidth">The width of the area</param>
        /// <param name="pHeight">The height of the area</param>
        private void BlendArea(float pLeft, float pTop, float pWidth, float pHeight)
        {
            //Adding 1 so that non-captured pixles are captured.  This is a small extra burden,
            //covers stroking and non-int coords.
            if (pWidth <= 0)
                pWidth = 1;

            if (pHeight <= 0)
                pHeight = 1;

            // The bounds are mapped with the cached matrix, so they must be in the same user space
            // as the drawing call.
            float[] lMatrix = m_oMatrixElements;

            PointF[] points = new PointF[3];
            points[0] = new PointF(pLeft, pTop);
            points[1] = new PointF(pLeft + pWidth, pTop);
            points[2] = new PointF(pLeft, pTop + pHeight);

            //Transform to device space
            for (int i = 0; i < 3; ++i)
            {
                float x = points[i].X;
                float y = points[i].Y;
                points[i].X = lMatrix[0] * x + lMatrix[2] * y + lMatrix[4];
                points[i].Y = lMatrix[1] * x + lMatrix[3] * y + lMatrix[5];
            }

            // A rotated box is covered by its axis-aligned device bounds. These may include pixels
            // that were never drawn; those are skipped because their alpha is zero.
            RectangleF lBounds = PDFRectangle.GetBoundingRectNoneOrthogonal(points);

            //Grow by a pixel to cover the stroking
            lBounds.Inflate(1, 1);

            // Rounding can lose half a pixel at the edges. The 1-pixel inflation above covers
            // that.
            BlendDeviceRectangle(Rectangle.Round(lBounds));
        }

        /// <summary>
        /// Blends the foreground layer into the background within the given device space
        /// rectangle and clears the blended foreground pixels
        /// </summary>
        /// <param name="pRect">The device space rectangle</param>
        private unsafe void BlendDeviceRectangle(Rectangle pRect)
        {
            // Restricted to the bitmap, because LockBits throws for areas outside it.
            pRect.Intersect(m_oBackgroundRect);

            if (pRect.Width == 0 || pRect.Height == 0)
            {
                return;
            }

            BitmapData lBackData = null;
            BitmapData lForeData = null;

            try
            {
                //Outside the loop potentially (though no range check, so an exception would occur).
                byte[] sMask = m_oCurrentGraphicsState.SMaskData;

                // Both bitmaps are locked over the same rectangle in the same format, so a single
                // stride and pixel index are valid for both.
                lForeData = m_oForeground.LockBits(pRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                lBackData = m_oBackground.LockBits(pRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                int* lBackBuffer = (int*)lBackData.Scan0;
                int* lBuffer = (int*)lForeData.Scan0;

                int lMaskIndex;
                byte lMaskValue;
                int lStride = lForeData.Stride >> 2;
                int x, y, z, lPixel, lLayer;
                BlendModeEnum lBlendMode = BlendMode;

                if (sMask == null)
                {
                    for (y = pRect.Height - 1; y >= 0; y--)
                    {
                        z = y * lStride;
                        for (x = pRect.Width - 1; x >= 0; x--)
                        {
                            lPixel = z + x;
                            // Only pixels with alpha other than zero were drawn on. They are
                            // merged into the background, then cleared, so a later overlapping
                            // blend does not apply them twice.
                            if (((lLayer = lBuffer[lPixel]) & unchecked((int)0xFF000000)) != 0)
                            {
                                // Blend it in
                                lBackBuffer[lPixel] = ᐁ(lBackBuffer[lPixel], lLayer, lBlendMode);
                                // Clear the layer
                                lBuffer[lPixel] = 0;
                            }
                        }
                    }
                }
                else
                {
                    for (y = pRect.Height - 1; y >= 0; y--)
                    {
                        // The soft mask holds one byte per bitmap pixel, row after row across the
                        // full bitmap width. The index is absolute: row (pRect.Y + y) and column
                        // pRect.X.
                        lMaskIndex = ((pRect.Y + y) * m_oBackgroundRect.Width) + pRect.X;
                        z = y * lStride;
                        for (x = pRect.Width - 1; x >= 0; x--)
                        {
                            lPixel = z + x;
                            lMaskValue = sMask[lMaskIndex + x];
                            // A zero mask value hides the pixel. Its foreground content is left in
                            // place, uncleared.
                            if (lMaskValue > 0)
                            {
                                if (((lLayer = lBuffer[lPixel]) & unchecked((int)0xFF000000)) != 0)
                                {
                                    // Blend it in
                                    lBackBuffer[lPixel] = ᐁ(lBackBuffer[lPixel], lMaskValue, lLayer, lBlendMode, -1);
                                    // Clear the layer
                                    lBuffer[lPixel] = 0;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lForeData != null)
                {
                    m_oForeground.UnlockBits(lForeData);
                }
                if (lBackData != null)
                {
                    m_oBackground.UnlockBits(lBackData);
                }
                // The lock handles are cleared after unlocking, so they are not used again.
                lForeData = null;
                lBackData = null;
            }
        }

        /// <summary>
        /// Returns min float from those provided
        /// </summary>
        /// <param name="pValues"></param>
        /// <returns>The min number provided to the function</returns>
        private float Min(params float[] pValues)
        {
            // With no arguments, Min returns float.MaxValue, and Max returns float.MinValue.
            float min = float.MaxValue;
            for (int i = 0; i < pValues.Length; ++i)
            {
                if (min > pValues[i])
                    min = pValues[i];
            }

            return min;
        }

        /// <summary>
        /// Returns max float from those provided
        /// </summary>
        /// <param name="nums"></param>
        /// <returns>The max number provided to the function</returns>
        private float Max(params float[] nums)
        {
            float max = float.MinValue;
            for (int i = 0; i < nums.Length; ++i)
            {
                if (max < nums[i])
                    max = nums[i];
            }

            return max;
        }

        /// <summary>
        /// Creates a test SMask that fades horizontally from left to right
        /// </summary>
        public void MakeFackSMask()
        {
            int i;
            byte lValue;

            // One mask byte per bitmap pixel, in rows of the bitmap width, matching the indexing
            // in BlendDeviceRectangle.
            byte[] r = new byte[m_oBackgroundRect.Width * m_oBackgroundRect.Height];
            for (int y = m_oBackgroundRect.Height - 1; y >= 0; y--)
            {
                lValue = (byte)(y * 255 / m_oBackgroundRect.Height);
                i = m_oBackgroundRect.Width * y;
                for (int x = 0; x < m_oBackgroundRect.Width; x++)
                {
                    // Each column gets x * 255 / Width, so the value rises from 0 at the left edge
                    // to just under 255 at the right. The per-row value computed above is always
                    // overwritten here.
                    lValue = (byte)(x * 255 / m_oBackgroundRect.Width);
                    r[i + x] = lValue;
                }
            }
            m_oCurrentGraphicsState.SMaskData = r;
        }
        #endregion private methods
    }
}
