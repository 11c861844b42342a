/*
 * Renders PDF content with GDI+ onto a caller-supplied bitmap (the background) and, once a
 * non-normal blend mode is enabled, onto a transparent bitmap of the same size (the foreground).
 * In normal mode each draw call goes straight to the background Graphics. Otherwise it draws into
 * the foreground and then AddBlendRect merges the touched device-space area into the background
 * through APDFGraphics.ProcessColor, optionally weighted by soft mask bytes, and clears those
 * foreground pixels. Both Graphics share transform, clip and quality modes, and m_oMatrixElements
 * mirrors the transform. Each transform or clip change empties the m_oClipScan cache.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;

#endregion

namespace Mirilix.Windows.PDF.PDFGraphicsWin
{
    /// <summary>
    /// Class PDFGraphicsGDIBuffered
    /// </summary>
    public class PDFGraphicsGDIBuffered : PDFGraphicsGDI
    {
        #region Public Fields

        /// <summary>
        /// Lookup table from a byte value to a float in the range 0 to 1, filled once by the static
        /// constructor; for example B2F[0] is 0, B2F[51] is 0.2 and B2F[255] is 1.
        /// </summary>
        public static readonly float[] B2F;

        #endregion Public Fields

        #region Protected Fields

        /// <summary>
        /// The background
        /// </summary>
        protected Bitmap m_oBackground;

        /// <summary>
        /// Graphics for m_oForeground. It stays null until EnableBlendMode runs, so methods that
        /// mirror state onto it check for null first, while the non-normal blend branches of the
        /// draw methods use it without a check and need it to exist already.
        /// </summary>
        protected Graphics
            m_oForegroundGraphics;

        /// <summary>
        /// The foreground
        /// </summary>
        protected Bitmap m_oForeground;

        /// <summary>
        /// Copy of the world transform as six floats in GDI+ order m11, m12, m21, m22, dx, dy, kept
        /// in step with both Graphics transforms by the transform methods. A point (x, y) maps to
        /// (m11*x + m21*y + dx, m12*x + m22*y + dy), which is how ClearRectangle, FillRectangle and
        /// AddBlendRect use it.
        /// </summary>
        protected float[] m_oMatrixElements;

        #endregion Protected Fields

        #region Private Fields

        /// <summary>
        /// Shared by the two DrawImage overloads that apply fill opacity; its color matrix is set
        /// again before each such draw, and it is disposed in Dispose.
        /// </summary>
        private readonly ImageAttributes m_oImageAttributes;

        /// <summary>
        /// Starts as the identity color matrix; only Matrix33, the alpha scale, is overwritten with
        /// FillOpacity / 255 before a translucent draw, so colors pass through unchanged and only
        /// alpha is scaled.
        /// </summary>
        private readonly ColorMatrix m_oColorMatrix;

        #endregion Private Fields

        #region Static Constructor

        /// <summary>
        /// Initializes static members of the <see cref="PDFGraphicsGDIBuffered"/> class.
        /// </summary>
        static PDFGraphicsGDIBuffered()
        {
            B2F = new float[256]; 
            for (int i = 0; i < 256; i++) {
                B2F[i] = i / 255.0f;
            }
        }
        #endregion Static Constructor

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFGraphicsGDIBuffered" /> class.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="pPDFGraphicsType">Type of the p PDF graphics.</param>
        public PDFGraphicsGDIBuffered(IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicsType)
            : base(pPDFGraphicsType)
        {
            this.m_oImageAttributes = new ImageAttributes();
            this.m_oColorMatrix = new ColorMatrix();

            // Starts as the identity, matching a freshly created Graphics, so the float mirror
            // agrees with the GDI+ transform before any transform call.
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };

            // bitmap must be a PDFBitmapGDI: for any other IPDFBitmap the as-cast yields null and
            // reading Bitmap throws NullReferenceException.
            m_oBackground = (bitmap as PDFBitmapGDI).Bitmap;
            m_oBackgroundGraphics = Graphics.FromImage(m_oBackground);
            // The background rectangle is the whole bitmap in device pixels with its origin at
            // zero; clipping, pixel locking and soft mask indexing all rely on that origin.
            m_oBackgroundRect = new BBRectangle(BBPoint.Empty, bitmap.Size);

            // No foreground is created here; it appears only when EnableBlendMode is called.
            this.SetupGraphicsState();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFGraphicsGDIBuffered"/> class.
        /// </summary>
        /// <param name="pBasePDFGraphics">The p base PDF graphics.</param>
        /// <param name="pUsedTileGraphicsState">if set to <c>true</c> [p used tile graphics state].</param>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="pPDFGraphicsType">Type of the p PDF graphics.</param>
        public PDFGraphicsGDIBuffered(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicsType)
            : base(pPDFGraphicsType)
        {
            this.m_oImageAttributes = new ImageAttributes();
            this.m_oColorMatrix = new ColorMatrix();

            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };

            m_oBackground = (bitmap as PDFBitmapGDI).Bitmap;
            m_oBackgroundGraphics = Graphics.FromImage(m_oBackground);
            // Here the bounds come from the GDI bitmap's own size, and the graphics state is
            // copied from pBasePDFGraphics through the base class.
            m_oBackgroundRect = new BBRectangle(BBPoint.Empty, m_oBackground.Size.ToBB());
            base.SetupGraphicsState(pBasePDFGraphics, pUsedTileGraphicsState);

            // If the inherited state carries a non-normal blend mode, the foreground must exist
            // before the first draw call, because those branches draw into m_oForegroundGraphics
            // without a null check.
            if (IsBlendModeNormal == false) {
                EnableBlendMode();
            }
        }
         #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Disposes of this graphics object.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            // The base class releases its own resources first. The background bitmap is disposed
            // only when pDisposeBackgroundImage is true, while the foreground bitmap, its Graphics
            // and the shared ImageAttributes are released on every call.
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
            m_oImageAttributes.Dispose();
        }

        /// <summary>
        /// Gets the current render p buffer.
        /// </summary>
        /// <returns>DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap.</returns>
        public override IPDFBitmap GetBackgroundBuffer()
        {
            // Wraps the live background bitmap in a new PDFBitmapGDI with 1f as the second
            // argument, so everything drawn so far is reachable through the result.
            return new PDFBitmapGDI(m_oBackground, 1f);
        }

        /// <value><c>true</c>, this graphics object is buffered.</value>
        public override bool IsBuffered
        {
            get
            {
                return true;
            }
        }

        /// <value>The background bitmap.</value>
        public Bitmap BackgroundBitmap
        {
            get
            {
                // Returns the same bitmap instance that receives all drawing, so a caller sees
                // later changes to it.
                return m_oBackground;
            }
        }

        /// <value>The foreground graphics.</value>
        protected Graphics ForegroundGraphics
        {
            get
            {
                return m_oForegroundGraphics;
            }
        }

        /// <value>The interpolation mode.</value>
        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                return base.InterpolationMode;
            }
            set
            {
                // The base setter handles the background side; an existing foreground Graphics
                // then gets the matching GDI+ mode, with any value other than Bilinear or
                // HighQualityBicubic mapped to NearestNeighbor. A foreground created later copies
                // the modes from the background Graphics in EnableBlendMode.
                base.InterpolationMode = value;
                
                if (m_oForegroundGraphics != null)
                {
                    switch (value)
                    {
                        case PDFInterpolationMode.Bilinear:
                            m_oForegroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                            break;
                        case PDFInterpolationMode.HighQualityBicubic:
                            m_oForegroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            break;
                        default:
                            m_oForegroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor; 
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as InterpolationMode: the base class stores the value, then an existing
        /// foreground Graphics is matched, with any value other than Default or Half becoming
        /// PixelOffsetMode.None.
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
        }
        
        /// <summary>
        /// Only AntiAlias is carried to the foreground as antialiasing; every other
        /// PDFSmoothingMode value turns smoothing off there.
        /// </summary>
        public override PDFSmoothingMode SmoothingMode
        {
            get { return base.SmoothingMode; }
            set 
            { 
                base.SmoothingMode = value;
                
                if (m_oForegroundGraphics != null)
                {
                    switch (value)
                    {
                        case PDFSmoothingMode.AntiAlias:
                            m_oForegroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            break;
                        default:
                            m_oForegroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the transparency.
        /// </summary>
        public override void RemoveTransparency()
        {
            // Works on the whole background bitmap; the foreground is left as it is.
            RemoveTransparency(m_oBackground, m_oBackgroundRect);
        }

        /// <summary>
        /// Flattens each pixel of pBmp inside pBmpRect onto white and makes it opaque, working on
        /// raw bytes through LockBits. In Format32bppArgb memory each pixel is stored as blue,
        /// green, red, alpha, so the loop steps to each alpha byte and reaches the color bytes at
        /// offsets -1 to -3. pBmpRect must lie inside the bitmap, or LockBits throws.
        /// </summary>
        public static unsafe void RemoveTransparency(Bitmap pBmp, BBRectangle pBmpRect)
        {
            int height = pBmpRect.Height;
            // Row length in bytes at four per pixel; for a 100 pixel wide rectangle the inner loop
            // visits alpha bytes 3, 7, and so on up to 399.
            int width = pBmpRect.Width * 4;


            // An empty rectangle returns before any lock is taken.
            if (height == 0 || width == 0)
            {
                return;
            }
            
            int stride = 0;
            BitmapData bData = null;

            try
            {
                // Locks only pBmpRect as 32-bit ARGB, converting if the bitmap uses another
                // format; the changed bytes are written back when UnlockBits runs in the finally
                // block.
                bData = pBmp.LockBits(pBmpRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                stride = bData.Stride;
                // Locked rows are stride bytes apart, which can be more than width bytes because
                // of padding, so rows are addressed by stride rather than by width.
                int offset = stride;
                for (int row = height - 1; row >= 0; row--)
                {
                    // Rows are visited from last to first; each pixel is handled on its own, so
                    // the order does not change the result.
                    byte* row_ptr = (byte*)((IntPtr)bData.Scan0 + row * offset);
                    
                    for (int col = 3 /* 4 bytes per pixel, but beginning at the alpha byte*/; col < width; col += 4)
                    {
                        byte a = *(row_ptr + col);
                        switch (a)
                        {
                            // A fully transparent pixel becomes opaque white, which is what
                            // compositing nothing over white gives.
                            case 0:
                                *(row_ptr + col) = (byte)255;
                                *(row_ptr + col - 1) = (byte)255;
                                *(row_ptr + col - 2) = (byte)255;
                                *(row_ptr + col - 3) = (byte)255;
                                continue;
                            case 255:
                                // We can skip because the pixel value already has no transparency.
                                continue;
                        }
                        byte ai = *(row_ptr + col);
                        // A partly transparent channel c becomes (c * a >> 8) + (255 - a),
                        // compositing over white with a shift by 8 in place of a division by 255.
                        // For a = 128 and c = 200: 200 * 128 = 25600, shifted gives 100, plus 127
                        // gives 227; alpha is then set to 255.
                        int af = 255 - ai;
                        *(row_ptr + col - 1) = (byte)((*(row_ptr + col - 1) * ai >> 8) + af);
                        *(row_ptr + col - 2) = (byte)((*(row_ptr + col - 2) * ai >> 8) + af);
                        *(row_ptr + col - 3) = (byte)((*(row_ptr + col - 3) * ai >> 8) + af);
                        *(row_ptr + col) = (byte)255;
                    }
                }
            }
            finally
            {
                // UnlockBits runs even if the loop throws, and only if LockBits succeeded and
                // returned data.
                if (bData != null)
                {
                    pBmp.UnlockBits(bData);
                }
            }
        }

        /// <summary>
        /// Initializes the clip.
        /// </summary>
        /// <param name="pClipRect">The p clip rect.</param>
        public override void InitializeClip(BBRectangleF pClipRect)
        {
            // Maps the bitmap rectangle back into user space with the inverse transform so that it
            // can be compared with pClipRect, which is in user coordinates.
            var invertedMat = GraphicUtil.InvertMatrix(m_oMatrixElements);
            BBRectangleF dRect = (BBRectangleF)m_oBackgroundRect;
            BBRectangle r = BBRectangle.Round(PDFRectangle.TransformRectangle(invertedMat, dRect));
            // Rounding plus a margin of 2 on each side keeps edge pixels inside the limit; a
            // bitmap that maps to user rectangle 0, 0, 100, 50 gives the limit -2, -2, 104, 54.
            r.Inflate(2, 2);
            // The requested clip is cut to the area the bitmap can show, which keeps the GDI+
            // region and the derived ClipScan within the pixels that exist.
            pClipRect.Intersect((BBRectangleF)r);

            // The cut rectangle becomes both the render bounds and the graphics state's clip path,
            // and that path's region is then applied to both Graphics.
            m_oRenderBounds = pClipRect;
            m_oCurrentGraphicsState.ClipPath = CreateClipPath(pClipRect);
            // CreateClipPath has to return a PDFClipPathGDI here, since its Region is read without
            // a null check.
            PDFClipPathGDI clipPath = (m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI);
            m_oBackgroundGraphics.Clip = clipPath.Region;
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.Clip = clipPath.Region;
            }
            // The clip changed, so the cached device rectangles are dropped and rebuilt on next
            // use.
            m_oClipScan = null;
        }

        /// <value>The clip path.</value>
        public override IPDFClipPath ClipPath
        {
            get
            {
                // Graphics.Clip returns a new Region each time it is read, so the returned wrapper
                // holds the clip as it is now and does not follow later changes.
                return new PDFClipPathGDI(this, m_oBackgroundGraphics.Clip);
            }
            set
            {
                // value must be a PDFClipPathGDI; it becomes the graphics state's clip and its
                // region is applied to both Graphics.
                m_oClipScan = null;
                m_oCurrentGraphicsState.ClipPath = value;
                m_oBackgroundGraphics.Clip = (value as PDFClipPathGDI).Region;
                if (m_oForegroundGraphics != null)
                {
                    m_oForegroundGraphics.Clip = (value as PDFClipPathGDI).Region;
                }
            }
        }

        public override void ClipPathIntersect(BBRectangleF pRect)
        {
            m_oClipScan = null;
            // Narrows the stored clip path, then sets its region on the Graphics again, since each
            // Graphics keeps its own copy of the clip.
            m_oCurrentGraphicsState.ClipPath.Intersect(pRect);
            m_oBackgroundGraphics.Clip = (m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI).Region;
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.Clip = (m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI).Region;
            }
        }

        public override void ClipPathIntersect(IPDFGraphicsPath pPDFGraphicsPath)
        {
            m_oClipScan = null;
            // Same steps as the rectangle overload, but the clip is intersected with a path, so
            // the region can become non-rectangular and ClipScan can hold several rectangles.
            m_oCurrentGraphicsState.ClipPath.Intersect(pPDFGraphicsPath);
            m_oBackgroundGraphics.Clip = (m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI).Region;
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.Clip = (m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI).Region;
            }
        }

        /// <summary>
        /// Resets the clipping region of this. <see cref="IPDFGraphics" /> to an infinite region.
        /// </summary>
        public override void ResetClip()
        {
            // Both GDI+ clips become infinite and the clip scan cache is dropped.
            m_oBackgroundGraphics.ResetClip();
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.ResetClip();
            }
            m_oClipScan = null;
        }

        /// <summary>
        /// Device-space rectangles covering the current clip, built lazily by ClipProcess.Rebuild
        /// from the background clip region and m_oMatrixElements and kept until the next clip or
        /// transform change. The direct pixel path of FillRectangle fills only inside these
        /// rectangles.
        /// </summary>
        public override BBRectangle[] ClipScan
        {
            get
            {
                if (m_oClipScan == null)
                {
                    // The assignment stores the rebuilt array and returns it in one step.
                    return m_oClipScan = ClipProcess.Rebuild(m_oBackgroundGraphics.Clip, m_oMatrixElements);
                }
                return m_oClipScan;
            }
        }

        /// <summary>
        /// Fills the cache without returning it; FillRectangle calls this before reading
        /// m_oClipScan directly.
        /// </summary>
        protected override void UpdateClipScan()
        {
            if (m_oClipScan == null)
            {
                m_oClipScan = ClipProcess.Rebuild(m_oBackgroundGraphics.Clip, m_oMatrixElements);
            }
        }


        /// <summary>
        /// Reclips inside of the bitmap.
        /// </summary>
        /// <param name="clip">The clip.</param>
        /// <returns>BBRectangleF.</returns>
        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            // Maps the four corners of clip into device space, takes their bounding box, cuts it
            // to the bitmap and maps that box back into user space, giving the part of clip that
            // can reach the bitmap.
            var points = new BBPointF[]{
                new BBPointF(clip.X, clip.Y),
                new BBPointF(clip.X + clip.Width, clip.Y),
                new BBPointF(clip.X, clip.Y + clip.Height),
                new BBPointF(clip.X + clip.Width, clip.Y + clip.Height)
            };

            // Transform builds the matrix from the background Graphics, whose Transform getter
            // returns a copy, so inverting it further down leaves the drawing transform unchanged.
            var matrix = Transform;
            GraphicUtil.TransformPoints(matrix, points);
            BBRectangleF newClip = GraphicUtil.FindBoundingBoxPoints(points);

            if (m_oBackground != null)
            {
                BBRectangleF bitmapRect = new BBRectangleF(BBPointF.Empty, (BBSizeF)m_oBackground.Size.ToBB());
                newClip.Intersect(bitmapRect);
            }

            matrix.Invert();
            
            return PDFRectangle.TransformRectangle(matrix, newClip);
        }

        /// <value>The transform.</value>
        public override BBMatrix Transform
        {
            get
            {
                // Read from the background Graphics rather than from m_oMatrixElements.
                return m_oBackgroundGraphics.Transform.ToBB();
            }
            set
            {
                // Keeps the three copies of the transform aligned: the float mirror, the
                // background Graphics and, if present, the foreground Graphics; the clip scan
                // depends on the transform and is dropped.
                m_oClipScan = null;
                m_oMatrixElements = value.Elements;
                m_oBackgroundGraphics.Transform = value.ToGDI();
                if (m_oForegroundGraphics != null)
                {
                    m_oForegroundGraphics.Transform = value.ToGDI();
                }
            }
        }

        /// <value>The transform elements.</value>
        public override float[] TransformElements
        {
            get
            {
                // Returns the field array itself. ScaleTransform, RotateTransform and
                // TranslateTransform change it in place, so a caller holding it sees those
                // changes, while MultiplyTransform, PDFMultiplyTransform, ResetTransform and the
                // Transform setter replace the field.
                return m_oMatrixElements;
            }
        }

        /// <summary>
        /// Scales the transform.
        /// </summary>
        /// <param name="sx">The sx.</param>
        /// <param name="sy">The sy.</param>
        public override void ScaleTransform(float sx, float sy)
        {
            // GDI+ ScaleTransform prepends the scale by default, which multiplies the first row
            // (m11, m12) by sx and the second row (m21, m22) by sy and leaves the translation
            // alone; the mirror repeats that. From the identity, sx = 2 and sy = 3 give 2, 0, 0,
            // 3, 0, 0.
            m_oBackgroundGraphics.ScaleTransform(sx, sy);
            if (m_oForegroundGraphics != null)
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
        /// Rotates the transform.
        /// </summary>
        /// <param name="angle">The angle.</param>
        public override void RotateTransform(float angle)
        {
            // Angles are in degrees. Quarter turns use exact matrices, so common page rotations
            // carry no sine or cosine rounding and the transform stays exactly axis-aligned for
            // the orthogonality checks in FillRectangle and ClearRectangle.
            if (angle == 0)
            {
                // A zero angle changes nothing, so even the clip scan cache stays valid.
                return;
            }
            else if (angle == 90)
            {
                //Sets the world transformation in this Graphics to the product of the
                //transformation represented by matrix and the current world transformation.
                var rot90 = new System.Drawing.Drawing2D.Matrix(0, 1, -1, 0, 0, 0);
                m_oBackgroundGraphics.MultiplyTransform(rot90);
                if (m_oForegroundGraphics != null)
                {
                    m_oForegroundGraphics.MultiplyTransform(rot90);
                }

                // Prepending [0, 1, -1, 0] makes the new first row the old second row and the new
                // second row the negated old first row; the clone keeps the old values while the
                // array is overwritten. From the identity this gives 0, 1, -1, 0.
                var v = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = v[2];
                m_oMatrixElements[1] = v[3];
                m_oMatrixElements[2] = -v[0];
                m_oMatrixElements[3] = -v[1];
            }
            else if (angle == 180)
            {
                var rot180 = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, 0, 0);
                m_oBackgroundGraphics.MultiplyTransform(rot180);
                if (m_oForegroundGraphics != null)
                {
                    m_oForegroundGraphics.MultiplyTransform(rot180);
                }

                // A half turn negates both rows of the linear part; the translation stays.
                m_oMatrixElements[0] = -m_oMatrixElements[0];
                m_oMatrixElements[1] = -m_oMatrixElements[1];
                m_oMatrixElements[2] = -m_oMatrixElements[2];
                m_oMatrixElements[3] = -m_oMatrixElements[3];
            }
            else if (angle == 270)
            {
                var rot270 = new System.Drawing.Drawing2D.Matrix(0, -1, 1, 0, 0, 0);
                m_oBackgroundGraphics.MultiplyTransform(rot270);
                if (m_oForegroundGraphics != null)
                {
                    m_oForegroundGraphics.MultiplyTransform(rot270);
                }

                // Prepending [0, -1, 1, 0] makes the first row the negated old second row and the
                // second row the old first row.
                var v = (float[])m_oMatrixElements.Clone();
                m_oMatrixElements[0] = -v[2];
                m_oMatrixElements[1] = -v[3];
                m_oMatrixElements[2] = v[0];
                m_oMatrixElements[3] = v[1];
            }
            else
            {
                m_oBackgroundGraphics.RotateTransform(angle);
                if (m_oForegroundGraphics != null)
                {
                    m_oForegroundGraphics.RotateTransform(angle);
                }

                // 0.017453292 is pi / 180, converting degrees to radians.
                float radAngle = angle * 0.017453292f;
                float vsin = (float)Math.Sin(radAngle);
                float vcos = (float)Math.Cos(radAngle);

                var v = (float[])m_oMatrixElements.Clone();
                // Prepends [cos, sin, -sin, cos] as GDI+ RotateTransform does by default: new row
                // 1 = cos * row 1 + sin * row 2, new row 2 = -sin * row 1 + cos * row 2. For 30
                // degrees from the identity this gives about 0.866, 0.5, -0.5, 0.866.
                m_oMatrixElements[0] = v[0] * vcos + v[2] * vsin;
                m_oMatrixElements[1] = v[1] * vcos + v[3] * vsin;
                m_oMatrixElements[2] = -v[0] * vsin + v[2] * vcos;
                m_oMatrixElements[3] = -v[1] * vsin + v[3] * vcos;
            }
            m_oClipScan = null;
        }

        /// <summary>
        /// Translates the transform.
        /// </summary>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        public override void TranslateTransform(float dx, float dy)
        {
            m_oBackgroundGraphics.TranslateTransform(dx, dy);
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.TranslateTransform(dx, dy);
            }

            // A prepended translation moves the origin in user units, so the device offset grows
            // by the linear part applied to (dx, dy). With 2, 0, 0, 3, 10, 20 and dx = 5, dy = 1
            // the offset becomes 10 + 2 * 5 = 20 and 20 + 3 * 1 = 23.
            m_oMatrixElements[4] += m_oMatrixElements[0] * dx + m_oMatrixElements[2] * dy;
            m_oMatrixElements[5] += m_oMatrixElements[1] * dx + m_oMatrixElements[3] * dy;
            m_oClipScan = null;
        }

        /// <summary>
        /// Multiplies the transform.
        /// </summary>
        /// <param name="m">The m.</param>
        public override void MultiplyTransform(BBMatrix m)
        {
            // The mirror is updated by GraphicUtil.MatrixMultiply apart from the GDI+ multiply, so
            // its operand order has to give the same product as Graphics.MultiplyTransform, which
            // prepends m by default.
            m_oMatrixElements = GraphicUtil.MatrixMultiply(m_oMatrixElements, m.Elements);
            var matrix = m.ToGDI();
            m_oBackgroundGraphics.MultiplyTransform(matrix);
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.MultiplyTransform(matrix);
            }
            m_oClipScan = null;
        }

        /// <summary>
        /// Resets the transform.
        /// </summary>
        public override void ResetTransform()
        {
            // Besides returning both Graphics to the identity, this resets the graphics state: CM
            // becomes the identity, the clip CM is released, and the clip path is rebuilt from the
            // background Graphics clip after the reset.
            m_oBackgroundGraphics.ResetTransform();
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.ResetTransform();
            }
            m_oMatrixElements = new float[] { 1, 0, 0, 1, 0, 0 };
            m_oClipScan = null;

            m_oCurrentGraphicsState.CM = BBMatrix.Identity;
            m_oCurrentGraphicsState.DisposeClipCM();
            m_oCurrentGraphicsState.ClipPath = new PDFClipPathGDI(this, m_oBackgroundGraphics.Clip);
        }

        /// <summary>
        /// Transform a matrix
        /// </summary>
        /// <param name="pMatrix">The matrix</param>
        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            // Releases the clip CM, multiplies both Graphics by pMatrix and then reads the product
            // back from GDI+, so CM and m_oMatrixElements come from the real device transform
            // instead of a separate calculation.
            m_oCurrentGraphicsState.DisposeClipCM();

            var matrix = pMatrix.ToGDI();
            m_oBackgroundGraphics.MultiplyTransform(matrix);
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.MultiplyTransform(matrix);
            }

            m_oCurrentGraphicsState.CM = m_oBackgroundGraphics.Transform.ToBB();
            m_oMatrixElements = m_oCurrentGraphicsState.CM.Elements;
            m_oClipScan = null;

            // The clip path is rebuilt from the background clip after the transform change so the
            // stored clip matches the Graphics again.
            m_oCurrentGraphicsState.ClipPath = new PDFClipPathGDI(this, m_oBackgroundGraphics.Clip);
        }
        #endregion Public Methods

        #region Public Drawing Methods

        /// <summary>
        /// Draws a line connecting two points.
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            // m_bOCFlag gates the draw and fill methods; when it is false the call draws nothing.
            if (m_bOCFlag)
            {
                DrawLine(m_oStrokePen, p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Draws a line connecting two points.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Draws a line connecting two points.
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
             // Has no m_bOCFlag check of its own and relies on the one in the pen overload.
             DrawLine(m_oStrokePen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Draws a line connecting two points.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Draws a line connecting two points.
        /// </summary>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            DrawLine(m_oStrokePen, x1, y1, x2, y2);
        }

        /// <summary>
        /// Draws a line connecting two points.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            // In normal blend mode the line goes straight to the background; otherwise it is drawn
            // into the foreground and its bounds are merged by AddBlendRect.
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawLine((pen as PDFPenGDI).Pen, x1, y1, x2, y2);
                    }
                    catch (OutOfMemoryException)
                    {
                        // If GDI+ throws OutOfMemoryException for this pen, the line is drawn
                        // again with a solid clone of the pen, so only the dash pattern is lost;
                        // the clone is disposed afterwards.
                        Pen newPen = (pen as PDFPenGDI).Pen.Clone() as Pen;
                        newPen.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawLine(newPen, x1, y1, x2, y2);
                        newPen.Dispose();
                    }
                }
                else
                {
                    // User-space bounds of the line: top-left at the smaller coordinates, size
                    // from the absolute differences.
                    float x = x1 < x2 ? x1 : x2;
                    float y = y1 < y2 ? y1 : y2;
                    float w = x1 - x2;
                    float h = y1 - y2;
                    if (w < 0)
                    {
                        w = -w;
                    }
                    if (h < 0)
                    {
                        h = -h;
                    }
                    float widthPlus = pen.Width;
                    // The box starts half a pen width before the line and grows by one full pen
                    // width, so the stroke's width is inside it. For (10, 10) to (10, 50) with
                    // width 2: x = 9, y = 9, w = 0 raised to 1 plus 2 = 3, h = 40 + 2 = 42.
                    float widthOffset = widthPlus / 2.0f;
                    x -= widthOffset;
                    y -= widthOffset;
                    // A horizontal or vertical line has no extent in one direction; it is raised
                    // to 1 so the box is not empty.
                    if (w == 0)
                    {
                        w = 1;
                    }
                    if (h == 0)
                    {
                        h = 1;
                    }
                    w += widthPlus;
                    h += widthPlus;

                    // Draw first, then merge: AddBlendRect moves the freshly drawn foreground
                    // pixels into the background.
                    m_oForegroundGraphics.DrawLine((pen as PDFPenGDI).Pen, x1, y1, x2, y2);
                    AddBlendRect(x, y, w, h);
                }
            }
        }

        /// <summary>
        /// Draws a Bezier spline defined by four ordered pairs which represent points.
        /// </summary>
        /// <param name="x1">A <see cref="System.Single"/> that represents the x-coordinate of the starting point of the curve.</param>
        /// <param name="y1">A <see cref="System.Single"/> that represents the y-coordinate of the starting point of the curve.</param>
        /// <param name="cx1">A <see cref="System.Single"/> that represents the x-coordinate of the first control point of the curve.</param>
        /// <param name="cy1">A <see cref="System.Single"/> that represents the y-coordinate of the first control point of the curve.</param>
        /// <param name="cx2">A <see cref="System.Single"/> that represents the x-coordinate of the second control point of the curve.</param>
        /// <param name="cy2">A <see cref="System.Single"/> that represents the y-coordinate of the second control point of the curve.</param>
        /// <param name="x2">A <see cref="System.Single"/> that represents the x-coordinate of the endpoint of the curve.</param>
        /// <param name="y2">A <see cref="System.Single"/> that represents the y-coordinate of the endpoint of the curve.</param>
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            DrawBezier(m_oStrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        /// <summary>
        /// Draws a Bezier spline defined by four ordered pairs which represent points using a given Pen.
        /// </summary>
        /// <param name="pen">The Pen that determines the color, width, and style of the curve.</param>
        /// <param name="x1">A <see cref="System.Single"/> that represents the x-coordinate of the starting point of the curve.</param>
        /// <param name="y1">A <see cref="System.Single"/> that represents the y-coordinate of the starting point of the curve.</param>
        /// <param name="cx1">A <see cref="System.Single"/> that represents the x-coordinate of the first control point of the curve.</param>
        /// <param name="cy1">A <see cref="System.Single"/> that represents the y-coordinate of the first control point of the curve.</param>
        /// <param name="cx2">A <see cref="System.Single"/> that represents the x-coordinate of the second control point of the curve.</param>
        /// <param name="cy2">A <see cref="System.Single"/> that represents the y-coordinate of the second control point of the curve.</param>
        /// <param name="x2">A <see cref="System.Single"/> that represents the x-coordinate of the endpoint of the curve.</param>
        /// <param name="y2">A <see cref="System.Single"/> that represents the y-coordinate of the endpoint of the curve.</param>
        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawBezier((pen as PDFPenGDI).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
                }
                else
                {
                    // A Bezier curve lies inside the convex hull of its end and control points, so
                    // the box around all four contains the curve's centre line; a zero width or
                    // height becomes 1.
                    float x = GetMinimum(x1, x2, cx1, cx2);
                    float y = GetMinimum(y1, y2, cy1, cy2);
                    float w = GetMaximum(x1, x2, cx1, cx2) - x;
                    float h = GetMaximum(y1, y2, cy1, cy2) - y;
                    if (w == 0)
                    {
                        w++;
                    }
                    if (h == 0)
                    {
                        h++;
                    }

                    m_oForegroundGraphics.DrawBezier((pen as PDFPenGDI).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
                    AddBlendRect(x, y, w, h);
                }
            }
        }

        /// <summary>
        /// Draws the ellipse.
        /// </summary>
        /// <param name="rect">The rect.</param>
        public override void DrawEllipse(BBRectangle rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        /// <summary>
        /// Draws the ellipse.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="rect">The rect.</param>
        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawEllipse((pen as PDFPenGDI).Pen, rect.ToGDI());
                }
                else
                {
                    // The ellipse's bounding rectangle is merged.
                    m_oForegroundGraphics.DrawEllipse((pen as PDFPenGDI).Pen, rect.ToGDI());
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws the ellipse.
        /// </summary>
        /// <param name="rect">The rect.</param>
        public override void DrawEllipse(BBRectangleF rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        /// <summary>
        /// Draws the ellipse.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="rect">The rect.</param>
        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawEllipse((pen as PDFPenGDI).Pen, rect.ToGDI());
                }
                else
                {
                    // Same merge as the integer overload, with float bounds.
                    m_oForegroundGraphics.DrawEllipse((pen as PDFPenGDI).Pen, rect.ToGDI());
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws the arc.
        /// </summary>
        /// <param name="rect">The rect.</param>
        /// <param name="pStartAngle">The start angle.</param>
        /// <param name="pSweepAngle">The sweep angle.</param>
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            DrawArc(m_oStrokePen, rect, pStartAngle, pSweepAngle);
        }

        /// <summary>
        /// Draws the arc.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="pStartAngle">The start angle.</param>
        /// <param name="pSweepAngle">The sweep angle.</param>
        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (m_bOCFlag)
            {
                // If the sweep angle is below one degree there is no need to draw the arc graphic
                if (Math.Abs(pSweepAngle) < 1f)
                {
                    return;
                }

                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawArc((pen as PDFPenGDI).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
                }
                else
                {
                    m_oForegroundGraphics.DrawArc((pen as PDFPenGDI).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
                    // The whole ellipse rectangle is merged, which contains any arc of it.
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws the path.
        /// </summary>
        /// <param name="gp">The gp.</param>
        public override void DrawPath(IPDFGraphicsPath gp)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        // Strokes with the current stroke pen m_oStrokePen.
                        m_oBackgroundGraphics.DrawPath((m_oStrokePen as PDFPenGDI).Pen, (gp as PDFGraphicsPathGDI).GraphicsPath);
                    }
                    catch (OutOfMemoryException)
                    {
                        Pen newPen = (m_oStrokePen as PDFPenGDI).Pen.Clone() as Pen;
                        newPen.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(newPen, (gp as PDFGraphicsPathGDI).GraphicsPath);
                        newPen.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath((m_oStrokePen as PDFPenGDI).Pen, (gp as PDFGraphicsPathGDI).GraphicsPath);
                    // The path bounds grow by the full pen width on every side before merging; a 2
                    // unit pen on bounds 0, 0, 10, 10 gives -2, -2, 14, 14.
                    BBRectangleF rect = gp.GetBounds();
                    float p = m_oStrokePen.Width;
                    rect.Inflate(p, p);
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws the path.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="gp">The gp.</param>
        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    try
                    {
                        m_oBackgroundGraphics.DrawPath((pen as PDFPenGDI).Pen, (gp as PDFGraphicsPathGDI).GraphicsPath);
                    }
                    catch (OutOfMemoryException)
                    {
                        Pen newPen = (pen as PDFPenGDI).Pen.Clone() as Pen;
                        newPen.DashStyle = DashStyle.Solid;
                        m_oBackgroundGraphics.DrawPath(newPen, (gp as PDFGraphicsPathGDI).GraphicsPath);
                        newPen.Dispose();
                    }
                }
                else
                {
                    m_oForegroundGraphics.DrawPath((pen as PDFPenGDI).Pen, (gp as PDFGraphicsPathGDI).GraphicsPath);
                    BBRectangleF rect = gp.GetBounds();
                    // Same as the stroke pen overload, but the growth uses the given pen's width.
                    float p = pen.Width;
                    rect.Inflate(p, p);
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="pPDFBitmap">The p PDF bitmap.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public override void DrawImage(IPDFBitmap pPDFBitmap, float x, float y, float width, float height)
        {
            // Only PDFBitmapGDI images are drawn; any other bitmap type draws nothing here.
            if (m_bOCFlag && pPDFBitmap is PDFBitmapGDI)
            {
                var image = (pPDFBitmap as PDFBitmapGDI).Bitmap;
                // GDI+ reads three destination points as upper-left, upper-right and lower-left
                // corners and derives the fourth, so the image is mapped onto the rectangle under
                // the current transform.
                var points = new PointF[]{
                    new PointF(x, y),
                    new PointF(x + width, y),
                    new PointF(x, y + height)
                };

                // At full opacity no image attributes are needed; otherwise the alpha of each
                // source pixel is scaled.
                if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.DrawImage(image, points);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage(image, points);
                        AddBlendRect(x, y, width, height);
                    }
                }
                else
                {
                    // Sets only the alpha scale of the shared color matrix; FillOpacity 64
                    // multiplies each source alpha by about 0.251.
                    m_oColorMatrix.Matrix33 = FillOpacity / 255.0f;
                    m_oImageAttributes.SetColorMatrix(m_oColorMatrix);

                    // The ImageAttributes overload of DrawImage needs a source rectangle; it is
                    // the whole image in pixels.
                    var rect = new RectangleF(PointF.Empty, image.Size);
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.DrawImage(image, points, rect, GraphicsUnit.Pixel, m_oImageAttributes);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage(image, points, rect, GraphicsUnit.Pixel, m_oImageAttributes);
                        AddBlendRect(x, y, width, height);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="pPDFBitmap">The p PDF bitmap.</param>
        /// <param name="destPoints">The dest points.</param>
        public override void DrawImage(IPDFBitmap pPDFBitmap, BBPointF[] destPoints)
        {
            if (m_bOCFlag && pPDFBitmap is PDFBitmapGDI)
            {
                Bitmap image = (pPDFBitmap as PDFBitmapGDI).Bitmap;
                if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.DrawImage(image, destPoints.ToGDI());
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage(image, destPoints.ToGDI());
                        // The merged area is the bounding box of the destination points.
                        AddBlendRect(destPoints.FindBoundingBox());
                    }
                }
                else
                {
                    // Same opacity handling as the rectangle overload, applied to the caller's
                    // destination points.
                    m_oColorMatrix.Matrix33 = FillOpacity / 255.0f;
                    m_oImageAttributes.SetColorMatrix(m_oColorMatrix);

                    var rect = new RectangleF(PointF.Empty, image.Size);
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.DrawImage(image, destPoints.ToGDI(), rect, GraphicsUnit.Pixel, m_oImageAttributes);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage(image, destPoints.ToGDI(), rect, GraphicsUnit.Pixel, m_oImageAttributes);
                        AddBlendRect(destPoints.FindBoundingBox());
                    }
                }
            }
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="pPDFBitmap">The p PDF bitmap.</param>
        /// <param name="pDestRect">The p dest rect.</param>
        /// <param name="pSourceRect">The p source rect.</param>
        public override void DrawImage(IPDFBitmap pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
        {
            // The type check comes before m_bOCFlag here, but the outcome matches the other
            // overloads: other bitmap types and hidden content both draw nothing.
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag)
                {
                    return;
                }

                if (FillOpacity == 255)
                {
                    if (IsBlendModeNormal)
                    {
                        // pSourceRect is in pixels of the source image, pDestRect in user space.
                        m_oBackgroundGraphics.DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap, pDestRect.ToGDI(), pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height, GraphicsUnit.Pixel);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap, pDestRect.ToGDI(), pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height, GraphicsUnit.Pixel);
                        AddBlendRect((BBRectangleF)pDestRect);
                    }
                }
                else
                {
                    // A new attribute set is made here instead of the shared one. It is
                    // disposed after drawing.
                    ImageAttributes imageAttributes = new ImageAttributes();
                    ColorMatrix colorMatrix = new ColorMatrix();
                    colorMatrix.Matrix33 = FillOpacity / 255.0f;
                    imageAttributes.SetColorMatrix(colorMatrix);

                    // The integer destination rectangle is expressed as three corner points for
                    // the ImageAttributes overload, with the source given as a float rectangle.
                    var points = new PointF[]{
                        new PointF(pDestRect.X, pDestRect.Y), 
                        new PointF(pDestRect.X + pDestRect.Width, pDestRect.Y), 
                        new PointF(pDestRect.X, pDestRect.Y + pDestRect.Height)
                    };

                    var rect = new RectangleF(pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height);
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap, points, rect, GraphicsUnit.Pixel, imageAttributes);
                    }
                    else
                    {
                        m_oForegroundGraphics.DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap, points, rect, GraphicsUnit.Pixel, imageAttributes);
                        AddBlendRect((BBRectangleF)pDestRect);
                    }
                    imageAttributes.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="pPDFBitmap">The p PDF bitmap.</param>
        /// <param name="pDrawToRect">The p draw to rect.</param>
        /// <param name="pWidenRect">if set to <c>true</c> [p widen rect].</param>
        public override void DrawImage(IPDFBitmap pPDFBitmap, BBRectangleF pDrawToRect, bool pWidenRect = true)
        {
            if (m_bOCFlag)
            {
                // ADrawImage objects draw themselves through DrawTo with -1 as the dim argument;
                // other bitmaps are placed in the integer rectangle around pDrawToRect with the
                // whole bitmap as source.
                if (pPDFBitmap is ADrawImage)
                {
                    (pPDFBitmap as ADrawImage).DrawTo(this, pDrawToRect, -1, pWidenRect);
                }
                else
                {
                    // GetBoundingRectOrthogonal turns the float rectangle into integer pixels,
                    // passing pWidenRect on.
                    BBRectangle resultRect = pDrawToRect.GetBoundingRectOrthogonal(pWidenRect);
                    DrawImage(pPDFBitmap, resultRect, (BBRectangleF)new BBRectangle(0, 0, pPDFBitmap.Width, pPDFBitmap.Height));
                }
            }
        }

        /// <summary>
        /// Draws the mask.
        /// </summary>
        /// <param name="pPDFBmp">The p PDF BMP.</param>
        public override void DrawMask(IPDFBitmap pPDFBmp)
        {
            if (m_bOCFlag)
            {
                // Only ADrawImage masks are handled, and they receive the current transform as the
                // six-float mirror.
                if (pPDFBmp is ADrawImage)
                {
                    (pPDFBmp as ADrawImage).DrawMask(this, m_oMatrixElements);
                }
            }
        }

        /// <summary>
        /// Clear the bitmap
        /// </summary>
        /// <param name="pClearColor">The p clear color.</param>
        public override void Clear(BBColor pClearColor)
        {
            // The background gets the requested color; the foreground is reset to fully
            // transparent, because any pixel left there would be merged by a later AddBlendRect.
            if (m_oBackgroundGraphics != null)
            {
                m_oBackgroundGraphics.Clear(pClearColor.ToGDIColor());
            }
            if (m_oForegroundGraphics != null)
            {
                m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));
            }
        }

        /// <summary>
        /// Writes pClearColor directly into the background pixels under pRect, with no clip, blend
        /// mode or alpha handling; the foreground is left as it is. The three corners are first
        /// mapped to device space, so the area follows the current transform.
        /// </summary>
        public override unsafe void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            BBPointF[] p = new BBPointF[] { pRect.Location, new BBPointF(pRect.Right, pRect.Top), new BBPointF(pRect.Left, pRect.Bottom) };
            
            for (int i = 0; i < 3; i++)
            {
                var ptX = p[i].X;
                var ptY = p[i].Y;
                p[i].X = m_oMatrixElements[0] * ptX + m_oMatrixElements[2] * ptY + m_oMatrixElements[4];
                p[i].Y = m_oMatrixElements[1] * ptX + m_oMatrixElements[3] * ptY + m_oMatrixElements[5];
            }

            // Axis-aligned corners use the orthogonal bounding routine with widening; any rotation
            // or skew takes the general bounding box of the points.
            OrthogonalEnum orthogonalEnum = p.GetOrthogonalEnum();
            
            BBRectangle boundingBox;
            if (orthogonalEnum != OrthogonalEnum.None)
            {
                boundingBox = p.GetBoundingRectOrthogonal(true);
            }
            else
            {
                boundingBox = p.GetBoundingRectNoneOrthogonal();
            }
            // Cut to the bitmap so LockBits gets a valid rectangle; if nothing remains, the width
            // or height is zero and the method returns.
            boundingBox = BBRectangle.Intersect(m_oBackgroundRect, boundingBox);

            int ncolor = pClearColor.ToArgb();
            int height = boundingBox.Height;
            int width = boundingBox.Width;

            if (height == 0 || width == 0)
            {
                return;
            }

            int stride = 0;
            BitmapData bData = null;

            try
            {
                bData = m_oBackground.LockBits(boundingBox.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                stride = bData.Stride;
                // Stride is in bytes; shifting by 2 turns it into 32-bit pixels, so a 400 pixel
                // wide bitmap with stride 1600 gives 400 ints per row and row * offset points at
                // each row start.
                int offset = stride >> 2;
                for (int row = height - 1; row >= 0; row--)
                {
                    int* row_ptr = (int*)((IntPtr)bData.Scan0) + row * offset;
                    for (int col = 0; col < width; col++)
                    {
                        // Each int holds one pixel in the ARGB layout that Color.ToArgb produces,
                        // so the value is stored as it is.
                        row_ptr[col] = ncolor;
                    }
                }
            }
            finally
            {
                if (bData != null)
                {
                    m_oBackground.UnlockBits(bData);
                }
            }
        }

        /// <summary>
        /// Draws the image
        /// </summary>
        /// <param name="pPDFBitmap">The image to draw</param>
        /// <param name="pDimValue">The dim value</param>
        public override void DrawImage(IPDFBitmap pPDFBitmap, int pDimValue)
        {
            if (m_bOCFlag)
            {
                // Only ADrawImage bitmaps are drawn; pDimValue goes to DrawTo together with the
                // transform mirror.
                if (pPDFBitmap is ADrawImage)
                {
                    (pPDFBitmap as ADrawImage).DrawTo(this, m_oMatrixElements, pDimValue, true);
                }
            }
        }

        /// <summary>
        /// Draws the image
        /// </summary>
        /// <param name="pPDFBitmap">The image to draw</param>
        public override void DrawImage(IPDFBitmap pPDFBitmap)
        {
            if (m_bOCFlag)
            {
                // Same as the dim overload with -1 as the dim value.
                if (pPDFBitmap is ADrawImage)
                {
                    (pPDFBitmap as ADrawImage).DrawTo(this, m_oMatrixElements, -1, true);
                }
            }
        }

        /// <summary>
        /// Draws the image index.
        /// </summary>
        /// <param name="pPDFBitmap">The p PDF bitmap.</param>
        /// <param name="pIndex">The index.</param>
        /// <param name="pDimValue">The dim value.</param>
        public override void DrawImageIndex(IPDFBitmap pPDFBitmap, int pIndex, int pDimValue)
        {
            if (m_bOCFlag)
            {
                // DrawImageLarge2 is tested first so it draws only part pIndex through DrawToOne;
                // any other ADrawImage draws in full when pIndex is 0 and draws nothing for any
                // other index.
                if (pPDFBitmap is DrawImageLarge2)
                {
                    var drawImage = (pPDFBitmap as DrawImageLarge2);
                    drawImage.DrawToOne(this, TransformElements, pDimValue, pIndex);
                }
                else if (pPDFBitmap is ADrawImage)
                {
                    var drawImage = (pPDFBitmap as ADrawImage);
                    if (pIndex == 0)
                    {
                        drawImage.DrawTo(this, TransformElements, pDimValue, true);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the image index.
        /// </summary>
        /// <param name="pPDFBitmap">The p PDF bitmap.</param>
        /// <param name="pIndex">The index.</param>
        public override void DrawImageIndex(IPDFBitmap pPDFBitmap, int pIndex)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is DrawImageLarge2)
                {
                    DrawImageLarge2 drawImage = (pPDFBitmap as DrawImageLarge2);
                    drawImage.DrawToOne(this, TransformElements, -1, pIndex);
                }
                else if (pPDFBitmap is ADrawImage)
                {
                    ADrawImage drawImage = (pPDFBitmap as ADrawImage);
                    if (pIndex == 0)
                    {
                        drawImage.DrawTo(this, TransformElements, -1, true);
                    }
                }
            }
        }

        /// <summary>
        /// Not an override: draws part pIndex of pDrawImage into pDrawToRect, with -1 as the dim
        /// value.
        /// </summary>
        public void DrawImageIndex(DrawImageLarge2 pDrawImage, int pIndex, BBRectangleF pDrawToRect)
        {
            if (m_bOCFlag)
            {
                pDrawImage.DrawToOne(this, pDrawToRect, -1, pIndex);
            }
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle((m_oStrokePen as PDFPenGDI).Pen, x, y, width, height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle((m_oStrokePen as PDFPenGDI).Pen, x, y, width, height);
                    // The merged area is the rectangle grown by one full pen width on each side;
                    // 10, 10, 20, 20 with width 2 gives 8, 8, 24, 24.
                    float widthPlus = m_oStrokePen.Width;
                    AddBlendRect(x - widthPlus, y - widthPlus, width + widthPlus * 2.0f, height + widthPlus * 2.0f);
                }
            }
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle((pen as PDFPenGDI).Pen, x, y, width, height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle((pen as PDFPenGDI).Pen, x, y, width, height);
                    // Same growth by the given pen's width as in the stroke pen overload.
                    float widthPlus = pen.Width;
                    AddBlendRect(x - widthPlus, y - widthPlus, width + widthPlus * 2.0f, height + widthPlus * 2.0f);
                }
            }
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="pRect">The p rect.</param>
        public override void DrawRectangle(BBRectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle((m_oStrokePen as PDFPenGDI).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle((m_oStrokePen as PDFPenGDI).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    // Integer rectangle variant of the same merge; the growth is in float, so
                    // fractional pen widths are kept.
                    float widthPlus = m_oStrokePen.Width;
                    AddBlendRect(pRect.X - widthPlus, pRect.Y - widthPlus, pRect.Width + widthPlus * 2.0f, pRect.Height + widthPlus * 2.0f);
                }
            }
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="pRect">The p rect.</param>
        public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle((pen as PDFPenGDI).Pen, pRect.ToGDI());
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle((pen as PDFPenGDI).Pen, pRect.ToGDI());
                    float widthPlus = pen.Width;
                    AddBlendRect(pRect.X - widthPlus, pRect.Y - widthPlus, pRect.Width + widthPlus * 2.0f, pRect.Height + widthPlus * 2.0f);
                }
            }
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="pRect">The p rect.</param>
        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle((m_oStrokePen as PDFPenGDI).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle((m_oStrokePen as PDFPenGDI).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    // The stroke pen's width is read through its PDFPenGDI cast; the growth
                    // matches the other overloads.
                    float widthPlus = (m_oStrokePen as PDFPenGDI).Width;
                    AddBlendRect(pRect.X - widthPlus, pRect.Y - widthPlus, pRect.Width + widthPlus * 2.0f, pRect.Height + widthPlus * 2.0f);
                }
            }
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="pRect">The p rect.</param>
        public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawRectangle((pen as PDFPenGDI).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                }
                else
                {
                    m_oForegroundGraphics.DrawRectangle((pen as PDFPenGDI).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
                    float widthPlus = pen.Width;
                    AddBlendRect(pRect.X - widthPlus, pRect.Y - widthPlus, pRect.Width + widthPlus * 2.0f, pRect.Height + widthPlus * 2.0f);
                }
            }
        }

        /// <summary>
        /// Draws the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            if (m_bOCFlag)
            {
                // font must be a BBFontGDI and brush a PDFBrushGDI; the as-casts return null for
                // other types.
                Font tmpFont = (font as BBFontGDI).Font;

                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawString(text, tmpFont, (brush as PDFBrushGDI).Brush, x, y);
                }
                else
                {
                    // The merged area starts at (x, y) and takes its size from
                    // TextRenderer.MeasureText on the foreground Graphics, measured before
                    // drawing.
                    var measureSize = TextRenderer.MeasureText(m_oForegroundGraphics, text, tmpFont);
                    m_oForegroundGraphics.DrawString(text, tmpFont, (brush as PDFBrushGDI).Brush, x, y);
                    AddBlendRect(x, y, measureSize.Width, measureSize.Height);
                }
            }
        }

        /// <summary>
        /// Draws the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="pTextAlignmentCenter">if set to <c>true</c> [p text alignment center].</param>
        /// <param name="pLineAlignmentCenter">if set to <c>true</c> [p line alignment center].</param>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            if (m_bOCFlag)
            {
                // A copy of GenericTypographic, so setting the alignments does not change the
                // shared static format; it is disposed at the end.
                var sf = new StringFormat(StringFormat.GenericTypographic);
                sf.Alignment = pTextAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
                sf.LineAlignment = pLineAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
                Font tmpFont = (font as BBFontGDI).Font;

                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.DrawString(text, tmpFont, (brush as PDFBrushGDI).Brush, rect.ToGDI(), sf);
                }
                else
                {
                    var measureSize = TextRenderer.MeasureText(m_oForegroundGraphics, text, tmpFont);
                    m_oForegroundGraphics.DrawString(text, tmpFont, (brush as PDFBrushGDI).Brush, rect.ToGDI(), sf);
                    // The merged area starts at the rectangle's top-left corner and has the
                    // measured text size, whichever alignment was chosen.
                    AddBlendRect(rect.X, rect.Y, measureSize.Width, measureSize.Height);
                }
                sf.Dispose();
            }
        }

        /// <summary>
        /// Draws the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="pTextFormatFlags">The p text format flags.</param>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
        {
            if (m_bOCFlag)
            {
                Font tmpFont = (font as BBFontGDI).Font;

                if (IsBlendModeNormal)
                {
                    // TextRenderer draws with GDI using only the brush's color and a transparent
                    // background; pTextFormatFlags is cast straight to TextFormatFlags, so the two
                    // enums have to share values.
                    TextRenderer.DrawText(this.m_oBackgroundGraphics, text, tmpFont, rect.ToGDI(), brush.Color.ToGDIColor(), Color.Transparent, (TextFormatFlags)pTextFormatFlags);
                }
                else
                {
                    TextRenderer.DrawText(m_oForegroundGraphics, text, tmpFont, rect.ToGDI(), brush.Color.ToGDIColor(), Color.Transparent, (TextFormatFlags)pTextFormatFlags);
                    // The whole layout rectangle is merged.
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        #endregion Public Drawing Methods

        #region Public Filling Methods

        /// <summary>
        /// Fills the path.
        /// </summary>
        /// <param name="p">The p.</param>
        public override void FillPath(IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    // Fills with the current fill brush m_oFillBrush.
                    m_oBackgroundGraphics.FillPath((m_oFillBrush as PDFBrushGDI).Brush, (p as PDFGraphicsPathGDI).GraphicsPath);
                }
                else
                {
                    m_oForegroundGraphics.FillPath((m_oFillBrush as PDFBrushGDI).Brush, (p as PDFGraphicsPathGDI).GraphicsPath);
                    // The path bounds are merged as they are, since a fill has no pen width.
                    BBRectangleF rect = p.GetBounds();
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Fills the path.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <param name="p">The p.</param>
        public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillPath((brush as PDFBrushGDI).Brush, (p as PDFGraphicsPathGDI).GraphicsPath);
                }
                else
                {
                    m_oForegroundGraphics.FillPath((brush as PDFBrushGDI).Brush, (p as PDFGraphicsPathGDI).GraphicsPath);
                    BBRectangleF rect = p.GetBounds();
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Fills the rectangle.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public override void FillRectangle(float x, float y, float width, float height)
        {
            // The float overloads all end in FillRectangle(IPDFBrush, BBRectangleF).
            FillRectangle(m_oFillBrush, new BBRectangleF(x, y, width, height));
        }

        /// <summary>
        /// Fills the rectangle.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height)
        {
            FillRectangle(brush, new BBRectangleF(x, y, width, height));
        }

        /// <summary>
        /// Fills the rectangle.
        /// </summary>
        /// <param name="pFillRectangle">The p fill rectangle.</param>
        public override void FillRectangle(BBRectangleF pFillRectangle)
        {
            FillRectangle(m_oFillBrush, pFillRectangle);
        }

        /// <summary>
        /// Fills the rectangle.
        /// </summary>
        /// <param name="pBrush">The p brush.</param>
        /// <param name="pFillRectangle">The p fill rectangle.</param>
        public override void FillRectangle(IPDFBrush pBrush, BBRectangleF pFillRectangle)
        {
            if (m_bOCFlag)
            {
                // With APreferences.Keg.EnhanceThinLines set, solid axis-aligned fills skip GDI+
                // and write pixels inside the clip scan; without it GDI+ fills the rectangle.
                if (APreferences.Keg.EnhanceThinLines)
                {
                    // Three corners are enough: under an affine transform they fix the fourth.
                    BBPointF[] p = new BBPointF[] { pFillRectangle.Location, new BBPointF(pFillRectangle.Right, pFillRectangle.Top), new BBPointF(pFillRectangle.Left, pFillRectangle.Bottom) };

                    for (int i = 0; i < 3; i++)
                    {
                        var ptX = p[i].X;
                        var ptY = p[i].Y;
                        p[i].X = m_oMatrixElements[0] * ptX + m_oMatrixElements[2] * ptY + m_oMatrixElements[4];
                        p[i].Y = m_oMatrixElements[1] * ptX + m_oMatrixElements[3] * ptY + m_oMatrixElements[5];
                    }

                    // Integer device box with widening, used both to reject fills outside the
                    // bitmap and as the pixel area to write.
                    BBRectangle boundingBox = p.GetBoundingRectOrthogonal(true);

                    // An empty background rectangle skips this rejection test.
                    if (!m_oBackgroundRect.IsEmpty && !m_oBackgroundRect.IntersectsWith(boundingBox))
                    {
                        return;
                    }

                    OrthogonalEnum orthogonalEnum = p.GetOrthogonalEnum();
                    // Rotated or skewed rectangles and brushes that are not solid cannot be
                    // written as pixel boxes, so they go to GDI+ in either blend mode.
                    if (orthogonalEnum == OrthogonalEnum.None || !pBrush.IsSolid)
                    {
                        if (IsBlendModeNormal)
                        {
                            m_oBackgroundGraphics.FillRectangle((pBrush as PDFBrushGDI).Brush, pFillRectangle.ToGDI());
                        }
                        else
                        {
                            m_oForegroundGraphics.FillRectangle((pBrush as PDFBrushGDI).Brush, pFillRectangle.ToGDI());
                            AddBlendRect(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
                        }
                        return;
                    }

                    // The direct path honours the clip only through m_oClipScan, so the cache is
                    // built here; an empty list means the clip hides everything.
                    UpdateClipScan();

                    if (m_oClipScan.Length == 0)
                    {
                        return;
                    }

                    // When IsSolid is true the GDI+ brush is cast to SolidBrush to get one ARGB
                    // value for every pixel.
                    int ncolor = ((pBrush as PDFBrushGDI).Brush as SolidBrush).Color.ToArgb();
                    BBRectangle rectIntersc = BBRectangle.Intersect(m_oBackgroundRect, boundingBox);

                    int nClipScanLen = m_oClipScan.Length;
                    // A single clip rectangle needs one intersection and one lock.
                    if (nClipScanLen == 1)
                    {
                        DoLockFillRect(BBRectangle.Intersect(m_oClipScan[0], rectIntersc), ncolor);
                    }
                    else
                    {
                        int top = rectIntersc.Top;
                        int bottom = rectIntersc.Bottom;
                        int left = rectIntersc.Left;
                        int right = rectIntersc.Right;
                        int tmp;
                        // Top and bottom, left and right are put in order before the overlap test
                        // against each clip rectangle.
                        if (top > bottom)
                        {
                            tmp = top;
                            top = bottom;
                            bottom = tmp;
                        }
                        if (right < left)
                        {
                            tmp = right;
                            right = left;
                            left = tmp;
                        }
                        int height = rectIntersc.Height;
                        int width = rectIntersc.Width;
                        if (height != 0 && width != 0)
                        {
                            for (int i = m_oClipScan.Length - 1; i >= 0; i--)
                            {
                                BBRectangle rc = m_oClipScan[i];
                                // Overlap test with inclusive edges; rectangles that only touch
                                // pass, their intersection has zero size, and DoLockFillRect
                                // returns on it.
                                if (rc.Bottom >= top && rc.Top <= bottom && rc.Right >= left && rc.Left <= right)
                                {
                                    DoLockFillRect(BBRectangle.Intersect(rc, rectIntersc), ncolor);
                                }
                            }
                        }
                        return;
                    }
                }
                else
                {
                    if (IsBlendModeNormal)
                    {
                        m_oBackgroundGraphics.FillRectangle((pBrush as PDFBrushGDI).Brush, pFillRectangle.ToGDI());
                    }
                    else
                    {
                        m_oForegroundGraphics.FillRectangle((pBrush as PDFBrushGDI).Brush, pFillRectangle.ToGDI());
                        AddBlendRect(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
                    }
                }             
            }
        }

        /// <summary>
        /// Does the lock fill rect.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="ncolor">The ncolor.</param>
        private unsafe void DoLockFillRect(BBRectangle b, int ncolor)
        {
            // Fills rectangle b of the background with ncolor directly in memory and applies the
            // blend mode and soft mask itself, so this path never uses the foreground. b must
            // already lie inside the bitmap.
            int height = b.Height;
            int width = b.Width;
            if (height == 0 || width == 0)
            {
                return;
            }

            int offset2 = 0;
            int stride = 0;
            BitmapData bData = null;


            try
            {
                bData = m_oBackground.LockBits(b.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                stride = bData.Stride;
                int offset = stride >> 2;
                var blendMode = this.BlendMode;
                int col;
                int row;
                var smask = m_oCurrentGraphicsState.SMaskData;
                int* row_ptr;
                // Normal mode with an opaque color is a plain overwrite; the test reads the top
                // byte, so 0xFF336699 passes and 0x80336699 does not.
                if (IsBlendModeNormal && ((ncolor & 0xFF000000) == 0xFF000000))
                {
                    for (row = height - 1; row >= 0; row--)
                    {
                        row_ptr = (int*)((IntPtr)bData.Scan0) + row * offset;
                        for (col = 0; col < width; col++)
                        {
                            row_ptr[col] = ncolor;
                        }
                    }
                }
                else if (smask == null)
                {
                    // Without a soft mask each pixel is combined with ncolor by
                    // APDFGraphics.ProcessColor under the current blend mode; this also covers
                    // normal mode with a translucent color.
                    for (row = height - 1; row >= 0; row--)
                    {
                        row_ptr = (int*)((IntPtr)bData.Scan0) + row * offset;

                        for (col = 0; col < width; col++)
                        {
                            row_ptr[col] = APDFGraphics.ProcessColor(row_ptr[col], ncolor, blendMode);
                        }
                    }
                }
                else
                {
                    for (row = height - 1; row >= 0; row--)
                    {
                        // The soft mask index uses page coordinates, with rows as long as the
                        // background width.
                        offset2 = (b.Y + row) * m_oBackgroundRect.Width + b.X;
                        row_ptr = (int*)((IntPtr)bData.Scan0) + row * offset;

                        for (col = 0; col < width; col++)
                        {
                            // The pixel's mask byte is passed with the destination and source
                            // colors; with a background 800 wide, pixel (5, 2) of a box at (100,
                            // 50) reads mask index 52 * 800 + 105 = 41705.
                            row_ptr[col] = APDFGraphics.ProcessColor(row_ptr[col], smask[offset2 + col], ncolor, blendMode, -1);
                        }
                    }
                }
            }
            finally
            {
                if (bData != null)
                {
                    m_oBackground.UnlockBits(bData);
                }
            }
        }

        /// <summary>
        /// Fills the ellipse.
        /// </summary>
        /// <param name="rect">The rect.</param>
        public override void FillEllipse(BBRectangle rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        /// <summary>
        /// Fills the ellipse.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="rect">The rect.</param>
        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillEllipse((b as PDFBrushGDI).Brush, rect.ToGDI());
                }
                else
                {
                    m_oForegroundGraphics.FillEllipse((b as PDFBrushGDI).Brush, rect.ToGDI());
                    // The ellipse's bounding rectangle is merged.
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Fills the ellipse.
        /// </summary>
        /// <param name="rect">The rect.</param>
        public override void FillEllipse(BBRectangleF rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        /// <summary>
        /// Fills the ellipse.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="rect">The rect.</param>
        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    m_oBackgroundGraphics.FillEllipse((b as PDFBrushGDI).Brush, rect.ToGDI());
                }
                else
                {
                    m_oForegroundGraphics.FillEllipse((b as PDFBrushGDI).Brush, rect.ToGDI());
                    // Same merge as the integer overload, with float bounds.
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Fills the region.
        /// </summary>
        /// <param name="pPath">The p path.</param>
        public override void FillRegion(IPDFClipPath pPath)
        {
            FillRegion(m_oFillBrush, pPath);
        }

        /// <summary>
        /// Fills the region.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="pPath">The p path.</param>
        public override void FillRegion(IPDFBrush b, IPDFClipPath pPath)
        {
            if (m_bOCFlag)
            {
                if (IsBlendModeNormal)
                {
                    // pPath must be a PDFClipPathGDI; its GDI+ region is filled.
                    m_oBackgroundGraphics.FillRegion((b as PDFBrushGDI).Brush, (pPath as PDFClipPathGDI).Region);
                }
                else
                {

                    m_oForegroundGraphics.FillRegion((b as PDFBrushGDI).Brush, (pPath as PDFClipPathGDI).Region);
                    // The region's bounds come from the clip path wrapper.
                    BBRectangleF rect = pPath.GetBounds();
                    AddBlendRect(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Merges a layer back into this one. The clip is first limited to the visible bitmap area
        /// by ReClip and the layer count goes down even when topLayer is this object, in which case
        /// nothing is drawn. Otherwise topLayer must be a PDFGraphicsGDIBuffered, and its whole
        /// background bitmap is stretched into the reclipped rectangle under the current fill
        /// opacity and blend mode.
        /// </summary>
        public override void FlatenLayer(APDFGraphics topLayer, BBRectangleF pClipRect)
        {
            var rect = ReClip(pClipRect);
            m_iLayerCount--;
            if (topLayer == this)
            {
                return;
            }
            var bitmap = (topLayer as PDFGraphicsGDIBuffered).m_oBackground;
            this.DrawImage(new PDFBitmapGDI(bitmap, 1f), rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Creates the foreground once; later calls do nothing. It gets the background's size and
        /// resolution so the same rectangles and strides address both bitmaps, and starts fully
        /// transparent so only pixels drawn afterwards get merged.
        /// </summary>
        public override void EnableBlendMode()
        {
            if (m_oForeground == null)
            {
                m_oForeground = new Bitmap(m_oBackground.Width, m_oBackground.Height, PixelFormat.Format32bppArgb);
                m_oForeground.SetResolution(m_oBackground.HorizontalResolution,
                                            m_oBackground.VerticalResolution);
                m_oForegroundGraphics = Graphics.FromImage(m_oForeground);
                m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));
                // The foreground takes over the background's transform, clip and quality modes so
                // shapes land on the same pixels in both bitmaps; the float mirror is refreshed
                // from the same matrix and the clip scan dropped.
                var matrix = m_oBackgroundGraphics.Transform;
                m_oForegroundGraphics.Transform = matrix;
                m_oMatrixElements = matrix.Elements;
                m_oClipScan = null;
                m_oForegroundGraphics.Clip = m_oBackgroundGraphics.Clip;
                m_oForegroundGraphics.InterpolationMode = m_oBackgroundGraphics.InterpolationMode;
                m_oForegroundGraphics.PixelOffsetMode = m_oBackgroundGraphics.PixelOffsetMode;
                m_oForegroundGraphics.SmoothingMode = m_oBackgroundGraphics.SmoothingMode;
            }
        }
        #endregion Public Filling Methods

        #region Private Methods

        /// <summary>
        /// Unpacks a float rectangle for the user-space overload.
        /// </summary>
        private void AddBlendRect(BBRectangleF r)
        {
            AddBlendRect(r.X, r.Y, r.Width, r.Height);
        }

        /// <summary>
        /// Turns a user-space area into device pixels and merges it: a zero or negative size
        /// becomes 1, three corners are mapped by m_oMatrixElements, their bounding box is grown by
        /// one pixel on each side to include edge pixels, and the rounded result goes to the
        /// integer overload.
        /// </summary>
        private void AddBlendRect(float x, float y, float width, float height)
        {
            if (width <= 0)
            {
                width = 1.0f;
            }
            if (height <= 0)
            {
                height = 1.0f;
            }

            var matrix = m_oMatrixElements;

            var pt = new BBPointF[] { 
                new BBPointF(x, y),
                new BBPointF(x + width, y),
                new BBPointF(x, y + height)
            };

            int i;
            for (i = 0; i < 3; i++)
            {
                var ptX = pt[i].X;
                var ptY = pt[i].Y;
                pt[i].X = matrix[0] * ptX + matrix[2] * ptY + matrix[4];
                pt[i].Y = matrix[1] * ptX + matrix[3] * ptY + matrix[5];
            }
            // With elements 2, 0, 0, 2, 100, 0 and area 10, 20, 5, 5 the points are (120, 40),
            // (130, 40) and (120, 50), the box is 120, 40, 10, 10, and after inflating it is 119,
            // 39, 12, 12.
            var r = (BBRectangleF)pt.GetBoundingRectNoneOrthogonal();
            r.Inflate(1.0f, 1.0f);
            AddBlendRect(BBRectangle.Round(r));
        }

        /// <summary>
        /// Composites foreground pixels into the background inside rectBounds, given in device
        /// pixels, and clears them in the foreground. The rectangle is first cut to the bitmap;
        /// nothing happens if it becomes empty.
        /// </summary>
        private unsafe void AddBlendRect(BBRectangle rectBounds)
        {
            rectBounds.Intersect(m_oBackgroundRect);
            if (rectBounds.Width == 0 || rectBounds.Height == 0)
            {
                return;
            }

            IntPtr ptr1;
            BitmapData oBackgroundData = null;
            BitmapData oForegroundData = null;
            try
            {
                var maskData = m_oCurrentGraphicsState.SMaskData;

                var gdiRect = rectBounds.ToGDI();

                // Both bitmaps are locked with the same rectangle as 32-bit ARGB; because they
                // have the same width their strides match, so the foreground stride indexes both
                // buffers.
                oForegroundData = m_oForeground.LockBits(gdiRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                oBackgroundData = m_oBackground.LockBits(gdiRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                ptr1 = oBackgroundData.Scan0;
                var p1 = (int*)ptr1;

                ptr1 = oForegroundData.Scan0;
                int* p2 = (int*)ptr1;
                int stride2 = oForegroundData.Stride;
                int stride2_int = stride2 >> 2;

                int offset;

                var blendMode = this.BlendMode;

                if (maskData == null)
                {
                    // Rows and columns run backwards; each pixel is independent, so the order does
                    // not change the result.
                    for (int row = rectBounds.Height - 1; row >= 0; row--)
                    {
                        int row_ptr2 = row * stride2_int;
                        for (int col = rectBounds.Width - 1; col >= 0; col--)
                        {
                            int col_ptr = row_ptr2 + col;

                            int col2 = p2[col_ptr];
                            // Only pixels with nonzero alpha were painted; they are combined by
                            // the blend mode and then cleared, so a later merge over the same area
                            // does not apply them twice.
                            if ((col2 & 0xFF000000) != 0)
                            {
                                p1[col_ptr] = APDFGraphics.ProcessColor(p1[col_ptr], col2, blendMode);
                                p2[col_ptr] = 0x00000000;
                            }
                        }
                    }
                }
                else
                {
                    byte value;
                    for (int row = rectBounds.Height - 1; row >= 0; row--)
                    {
                        // Soft mask bytes are stored one per page pixel with rows
                        // m_oBackgroundRect.Width long, so the index uses absolute coordinates,
                        // not the locked rectangle; a zero mask byte leaves both bitmaps unchanged
                        // for that pixel.
                        offset = (rectBounds.Y + row) * m_oBackgroundRect.Width + rectBounds.X;
                        int row_ptr2 = row * stride2_int;
                        for (int col = rectBounds.Width - 1; col >= 0; col--)
                        {
                            int col_ptr = row_ptr2 + col;
                            value = maskData[offset + col];
                            if (value <= 0)
                            {
                                continue;
                            }

                            var pv = p2[col_ptr];
                            if ((pv & 0xFF000000) != 0)
                            {
                                // The mask byte weights the blend of foreground into background;
                                // -1 is passed on to ProcessColor as its last argument.
                                p1[col_ptr] = APDFGraphics.ProcessColor(p1[col_ptr], value, pv, blendMode, -1);
                                p2[col_ptr] = 0;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (oForegroundData != null)
                {
                    m_oForeground.UnlockBits(oForegroundData);
                }

                if (oBackgroundData != null)
                {
                    m_oBackground.UnlockBits(oBackgroundData);
                }

                oForegroundData = null;
                oBackgroundData = null;
            }
        }

        /// <summary>
        /// Gets the minimum from params.
        /// </summary>
        /// <param name="numbers">The numbers.</param>
        /// <returns>System.Single.</returns>
        private float GetMinimum(params float[] numbers)
        {
            // Returns float.MaxValue for an empty list; a NaN never replaces the current minimum,
            // because comparisons with NaN are false.
            var min = float.MaxValue;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (min > numbers[i])
                {
                    min = numbers[i];
                }
            }
            return min;
        }

        /// <summary>
        /// Gets the maximum from params.
        /// </summary>
        /// <param name="numbers">The numbers.</param>
        /// <returns>System.Single.</returns>
        private float GetMaximum(params float[] numbers)
        {
            // Mirror of GetMinimum, starting from float.MinValue.
            var max = float.MinValue;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (max < numbers[i])
                {
                    max = numbers[i];
                }
            }
            return max;
        }

        /// <summary>
        /// Replaces the graphics state's soft mask with a new array of one byte per background
        /// pixel, each set to (col * 255) / Width: a ramp from 0 at the left edge towards 255 at
        /// the right, the same on every row. For a width of 200, column 100 gets 127.
        /// </summary>
        public void MakeFackSMask()
        {
            int row_ptr2;
            byte c;
            byte[] smask2 = new byte[m_oBackgroundRect.Width * m_oBackgroundRect.Height];
            for (int row = m_oBackgroundRect.Height - 1; row >= 0; row--)
            {
                c = (byte)((row * 255) / m_oBackgroundRect.Height);
                row_ptr2 = m_oBackgroundRect.Width * row;
                for (int col = 0; col < m_oBackgroundRect.Width; col++)
                {
                    c = (byte)((col * 255) / m_oBackgroundRect.Width);
                    smask2[row_ptr2 + col] = c;
                }
            }
            // AddBlendRect and DoLockFillRect read this array by page coordinates, so its size has
            // to match m_oBackgroundRect.
            m_oCurrentGraphicsState.SMaskData = smask2;
        }
        #endregion Private Methods
    }
}
