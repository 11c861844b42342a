using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// This class will use the graphics object passed in to it, and will execute all rendering commands instantly on the graphics object.
    /// This is not useful with regard to OC layers, and the user will not be able to control layer vibility with this renderer.
    /// </summary>
    internal class GDIPDFGraphicsUnbuffered : APDFGraphics
    {
        protected Graphics m_oGraphics;

        internal GDIPDFGraphicsUnbuffered(Graphics g, APDFGraphicsType pPDFGraphicsType)
            : base(pPDFGraphicsType)
        {
            m_oGraphics = g;
        }

        public override void EnableBlendMode()
        {
            //NOT IN USE
        }

        #region Bounds
        internal override RectangleF GetBounds(Region pRegion)
        {
            return pRegion.GetBounds(this.m_oGraphics);
        }
        #endregion

        #region Graphic Pointer Getter/Setter behaviors
        public override System.Drawing.Graphics RawGraphics
        {
            get { return m_oGraphics; }
        }
        #endregion

        #region Begin/End/NewPath Operators

        public override System.IntPtr GetHdc()
        {
            return m_oGraphics.GetHdc();
        }

        public override void ReleaseHdc(System.IntPtr pHdc)
        {
            m_oGraphics.ReleaseHdc(pHdc);
        }
        #endregion

        #region Clipping operators
        public override void InitializeClip(RectangleF pClipRect)
        {
            // This replaces any existing clip outright, unlike SetClip, which intersects with it.
            m_oGraphics.Clip = new Region(pClipRect);
        }

        public override System.Drawing.Region Clip
        {
            get
            {
                return m_oGraphics.Clip;
            }
            set
            {
                m_oGraphics.Clip = value;
            }
        }

        public override void SetClip(System.Drawing.Drawing2D.GraphicsPath pPath)
        {
            // Intersect means each call can only shrink the clip. To widen it again, call
            // ResetClip or set Clip to a saved region.
            m_oGraphics.SetClip(pPath, System.Drawing.Drawing2D.CombineMode.Intersect);
        }

        public override void SetClip(System.Drawing.RectangleF pRect)
        {
            m_oGraphics.SetClip(pRect, System.Drawing.Drawing2D.CombineMode.Intersect);
        }
        #endregion

        #region Transformations
        //Setting the Transform overwrites the old transform.  It is quicker to 
        //use ScaleTransform, RotateTransform, etc to do multiple transforms 
        //instead of setting as many transforms as you calculate.

        public override System.Drawing.Drawing2D.Matrix Transform
        {
            // Graphics.Transform returns a copy, so changes to the returned Matrix are only seen
            // once it is assigned back.
            get { return m_oGraphics.Transform; }
            set { m_oGraphics.Transform = value; }
        }

        public override float[] TransformElements
        {
            // Each get returns a fresh copy of the matrix, so changing the returned array has no
            // effect on the surface.
            get { return m_oGraphics.Transform.Elements; }
        }
        #endregion

        #region Context Operators
        public override System.Drawing.Drawing2D.PixelOffsetMode PixelOffsetMode
        {
            get { return this.m_oGraphics.PixelOffsetMode; }
            set { this.m_oGraphics.PixelOffsetMode = value; }
        }

        public override System.Drawing.Drawing2D.SmoothingMode SmoothingMode
        {
            get { return this.m_oGraphics.SmoothingMode; }
            set { this.m_oGraphics.SmoothingMode = value; }
        }

        public override System.Drawing.Drawing2D.InterpolationMode InterpolationMode
        {
            get { return this.m_oGraphics.InterpolationMode; }
            set { this.m_oGraphics.InterpolationMode = value; }
        }
        #endregion

        #region Graphic Primitives
        public override void DrawLine(System.Drawing.Pen pen, System.Single x1, System.Single y1, System.Single x2, System.Single y2)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        public override void DrawRectangle(Pen p, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawRectangle(p, x, y, width, height);
            }
        }

        public override void DrawRectangle(Pen p, Rectangle pRect)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawRectangle(p, pRect);
            }
        }

        public override void DrawRectangle(Pen p, System.Drawing.RectangleF pRect)
        {
            if (m_bOCFlag)
            {
                this.m_oGraphics.DrawRectangle(p, pRect.X, pRect.Y, pRect.Width, pRect.Height);
            }
        }

        public override void DrawString(string text, Font font, Brush brush, System.Single x, System.Single y)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawString(text, font, brush, x, y);
            }
        }

        public override void DrawString(string text, Font font, Brush brush, Rectangle rect, StringFormat pStringFormat)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawString(text, font, brush, rect, pStringFormat);
            }
        }


        public override void DrawBezier(System.Drawing.Pen pen, System.Single x1, System.Single y1, System.Single cx1, System.Single cy1, System.Single cx2, System.Single cy2, System.Single x2, System.Single y2)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            }
        }

        public override void DrawEllipse(System.Drawing.Pen pen, System.Drawing.Rectangle rect)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawEllipse(pen, rect);
            }
        }

        public override void DrawEllipse(System.Drawing.Pen pen, System.Drawing.RectangleF rect)
        {
            if (m_bOCFlag)
            {
                this.m_oGraphics.DrawEllipse(pen, rect);
            }
        }

        public override void DrawArc(System.Drawing.Pen pen, System.Drawing.RectangleF rect, System.Single pStartAngle, System.Single pSweepAngle)
        {
            // Sweeps of under one degree either way draw nothing, even when the current layer is
            // visible.
            if (System.Math.Abs(pSweepAngle) < 1.0f)
            {
                return;
            }
            if (m_bOCFlag)
            {
                this.m_oGraphics.DrawArc(pen, rect, pStartAngle, pSweepAngle);
            }
        }

        public override void DrawPath(System.Drawing.Pen pen, System.Drawing.Drawing2D.GraphicsPath gp)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawPath(pen, gp);
            }
        }
        #endregion

        #region Drawing Images

        /// <summary>
        /// This will place a system.drawing.image on the 
        /// canvas
        /// </summary>
        /// <param name="image">The image to place on the canvas</param>
        /// <param name="x">The x coordinate</param>
        /// <param name="y">the y conddination</param>
        /// <param name="width">The width of the image on canvas size to scale to</param>
        /// <param name="height">the height of the image on canvas to size to</param>
        /// 
        public override void DrawImage(System.Drawing.Image image, System.Single x, System.Single y, System.Single width, System.Single height)
        {
            // m_bOCFlag is false while the current content layer is hidden, so every drawing call
            // in this class does nothing then.
            if (!m_bOCFlag)
            {
                return;
            }
            
            // Full opacity takes the plain overload. Below that, the alpha row of the colour
            // matrix scales each pixel's alpha, so an opacity of 128 gives 128 / 255, about 0.5.
            if (m_iFillOpacity == 255)
            {
                this.m_oGraphics.DrawImage(image, x, y, width, height);
            }
            else
            {
                // ImageAttributes is disposable and is disposed when this block ends.
                using (ImageAttributes imageAttributes = new ImageAttributes())
                {
                ColorMatrix colorMatrix = new ColorMatrix();
                colorMatrix.Matrix33 = ((float)this.m_iFillOpacity) / 255;
                imageAttributes.SetColorMatrix(colorMatrix);
                // GDI+ reads three points as upper left, upper right and lower left, and it works
                // out the fourth corner.
                PointF[] destPoints = new PointF[]{
                                    new PointF(x, y),
                                    new PointF(x + width, y),
                                    new PointF(x, y + height)};
                RectangleF srcRect = new RectangleF(0, 0, image.Width, image.Height);
                this.m_oGraphics.DrawImage(image, destPoints, srcRect, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                }
            }
        }

        /// <summary>
        /// This will place a system.drawing.image on the 
        /// canvas
        /// </summary>
        /// <param name="image">The image to place on the canvas</param>
        /// <param name="rect">The bounding box to place the image in</param>
        /// <param name="x">The x coordinate of source image to start the clipping at</param>
        /// <param name="y">The y coordinate of source image to start the clipping at</param>
        /// <param name="width">The width of the image to clip to, start at x</param>
        /// <param name="height">The height of the image to clip to, start at y</param>
        /// <param name="gu">The unit of measure of the source values</param>
        /// 
        public override void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle rect, System.Single x, System.Single y,
            System.Single width, System.Single height, GraphicsUnit gu, ImageAttributes ia)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.DrawImage(image, rect, x, y, width, height, gu, ia);
            }
        }

        /// <summary>
        /// This will place a system.drawing.image on the 
        /// canvas
        /// </summary>
        /// <param name="image">The image to place on the canvas</param>
        /// <param name="rect">The bounding box to place the image in</param>
        public override void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF rect, ImageAttributes ia)
        {
            if (this.m_bOCFlag)
            {
                // The box is mapped through the current transform by hand and then drawn with the
                // identity matrix, so the transform is applied only once. The finally block puts
                // the caller's transform back even if drawing throws.
                Matrix origtransform = this.Transform;
                try
                {
                    this.Transform = new Matrix();
                    PointF[] destPoints = new PointF[]{
                                        new PointF(rect.X, rect.Y),
                                        new PointF(rect.X + rect.Width, rect.Y),
                                        new PointF(rect.X, rect.Y + rect.Height)};
                    // destPoints is a local array here, so only this copy is changed.
                    origtransform.TransformPoints(destPoints);
                    RectangleF srcRect = new RectangleF(0, 0, image.Width, image.Height);
                    if (ia != null)
                    {
                        m_oGraphics.DrawImage(image, destPoints, srcRect, System.Drawing.GraphicsUnit.Pixel, ia);
                    }
                    else
                    {
                        m_oGraphics.DrawImage(image, destPoints, srcRect, System.Drawing.GraphicsUnit.Pixel);
                    }
                }
                finally
                {
                    this.Transform = origtransform;
                }
            }
        }

        /// <summary>
        /// this will draw a parallelogram using the destPoints which 
        /// define the parallelogram.  There are 3 points
        /// </summary>
        /// <param name="image">This image to draw</param>
        /// <param name="destPoints">The 3 points that define the parallelogram. only three points must be used.  they are lower left, upper left, upper right.
        /// the fourth point of the 4-sided parallelogram is implicitly defined.</param>
        public override void DrawImage(Image image, PointF[] destPoints)
        {
            if (m_bOCFlag)
            {
                var enclosinggraphicscontaininer = this.Transform;
                try
                {
                    this.Transform = new Matrix();
                    // TransformPoints changes the caller's array in place, so the points passed in
                    // come back in device coordinates.
                    enclosinggraphicscontaininer.TransformPoints(destPoints);
                    RectangleF srcRect = new RectangleF(0, 0, image.Width, image.Height);
                    // The whole source image is drawn, and with no ImageAttributes, so the current
                    // fill opacity is not applied.
                    m_oGraphics.DrawImage(image, destPoints, srcRect, System.Drawing.GraphicsUnit.Pixel);
                }
                finally
                {
                    this.Transform = enclosinggraphicscontaininer;
                }
            }
        }

        public override void DrawImage(ADrawImage pDrawImage, System.Drawing.Imaging.ImageAttributes ia, int pDimValue)
        {
            if (m_bOCFlag)
            {
                // pDimValue is not used by this method.
                pDrawImage.Draw(m_oGraphics, m_oBackgroundRect, ia);
            }
        }

        public override void DrawImage(ADrawImage pDrawImage)
        {
            if (m_bOCFlag)
            {
                pDrawImage.Draw(m_oGraphics, m_oBackgroundRect);
            }
        }

        public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect)
        {
            if (m_bOCFlag)
            {
                pDrawImage.Draw(m_oGraphics, m_oBackgroundRect, pDrawToRect);
            }
        }


        /// <summary>
        /// This draws on m_oGraphics and, like the other drawing calls, draws nothing while the
        /// layer is hidden.
        /// </summary>
        public override void DrawImageUnscaled(Image image, Point point)
        {
            if (null != image && m_bOCFlag)
            {
                // The destination rectangle has the image's own pixel size, so nothing is scaled.
                this.m_oGraphics.DrawImageUnscaled(image, new Rectangle(point, image.Size));
            }
        }

        public override void DrawImageUnscaled(ADrawImage pDrawImage, Point point)
        {
            if (null != pDrawImage)
            {
                // The draw is handed back to the image with this renderer; a null image is skipped
                // without any report.
                pDrawImage.DrawUnscaled(this, point);
            }
        }

        /// <summary>
        /// This renderer cannot apply masks, so the call only logs a silent message and draws
        /// nothing.
        /// </summary>
        public override void DrawMask(ADrawImage pDrawImage)
        {
            DradeZa.Util.PDFUtil.Report.MsgSilent("GDIPDFGraphicsUnbuffered", "ApplyMask failed");
        }
        #endregion

        #region Fill Primitives

        public override void FillPath(System.Drawing.Brush b, System.Drawing.Drawing2D.GraphicsPath p)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.FillPath(b, p);
            }
        }

        public override void FillRectangle(Brush b, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.FillRectangle(b, x, y, width, height);
            }
        }

        public override void FillRectangle(Brush brush, System.Drawing.RectangleF rect)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.FillRectangle(brush, rect);
            }
        }

        public override void FillEllipse(System.Drawing.Brush b, System.Drawing.Rectangle rect)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.FillEllipse(b, rect);
            }
        }

        public override void FillEllipse(System.Drawing.Brush b, System.Drawing.RectangleF rect)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.FillEllipse(b, rect);
            }
        }

        public override void FillRegion(System.Drawing.Brush b, System.Drawing.Region reg)
        {
            if (m_bOCFlag)
            {
                m_oGraphics.FillRegion(b, reg);
            }
        }
        #endregion

        #region Transform methods
        /// <summary>
        /// These transform methods, along with the clip and mode setters, ignore m_bOCFlag, so
        /// state keeps updating while the layer is hidden.
        /// </summary>
        public override void ScaleTransform(float sx, float sy)
        {
            this.m_oGraphics.ScaleTransform(sx, sy);
        }

        public override void RotateTransform(float angle)
        {
            this.m_oGraphics.RotateTransform(angle);
        }

        public override void TranslateTransform(float dx, float dy)
        {
            this.m_oGraphics.TranslateTransform(dx, dy);
        }
        public override void MultiplyTransform(System.Drawing.Drawing2D.Matrix m)
        {
            this.m_oGraphics.MultiplyTransform(m);
        }

        public override void ResetTransform()
        {
            this.m_oGraphics.ResetTransform();
        }
        #endregion

        #region Clip Methods
        public override void ResetClip()
        {
            this.m_oGraphics.ResetClip();
        }


        #endregion
    }
}
