/*
 * Renders PDF drawing operations through System.Drawing onto a background bitmap, adding a second
 * transparent foreground bitmap when a non-normal blend mode is in effect. In normal blend mode
 * every draw or fill goes straight to the background Graphics; otherwise the shape is drawn into
 * the foreground, and MaskForeground then composites the touched device-space rectangle into the
 * background with BlendPixel (optionally weighted by m_oSMaskData) and clears those foreground
 * pixels. Transform and clip changes are applied to both Graphics objects and mirrored into
 * m_oMatrixElements, and each change drops the cached m_oClipScan. Pixel-level paths
 * (ClearRectangle, FillRectangleDirect, RemoveTransparency, MaskForeground) lock bitmap bits as
 * 32bpp ARGB and write through unsafe pointers. EnableBlendMode must run before any non-normal
 * blend draw, because only it creates the foreground bitmap and Graphics.
 */
using System;
using Mirilix.Utilities.Redline;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa.Extended;
using DradeZa.PDFGraphics.DrawImage;
using Mirilix.NORTEVEX.RenderEngine.Graphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Primitives;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering
{
	//////////////////////////////////////////////////////////////////////////
	///
	/// CLASS	:	GDIPDFGraphicsBuffered
	/// DESC	:	PDFGraphics implementation for GDI
	///
	//////////////////////////////////////////////////////////////////////////
	public class GDIPDFGraphicsBuffered : APDFGraphics
	{
		#region Lookup Tables
		/// <summary>
		/// Lookup table from a byte channel value to a float in 0..1, built once by the static
		/// constructor; for example B2F[51] is 0.2 and B2F[255] is 1.0.
		/// </summary>
		public static readonly float[] B2F;

        static GDIPDFGraphicsBuffered()
        {
            // Index i holds i / 255, so all 256 possible byte values have an entry and any byte
            // can index the table directly.
            B2F = new float[256];
            for (int i = 0; i < 256; i++)
            {
                B2F[i] = (float)(i / 255.0f);
            }
        }

		/// <summary>
		/// Shared attributes reused by the opacity path of DrawImage(Image, float, float, float,
		/// float); its color matrix is overwritten on each such call, so its state only reflects
		/// the latest draw.
		/// </summary>
		private ImageAttributes m_oImageAttr = new ImageAttributes();
		private ColorMatrix m_oColorMatrix = new ColorMatrix();
		#endregion

		#region Foreground Members

		/// <summary>
		/// Transparent scratch bitmap for non-normal blend modes, created by EnableBlendMode with
		/// the background's size and resolution; it stays null until then, which is why every
		/// foreground call elsewhere is guarded by a null check.
		/// </summary>
		protected internal Bitmap m_oForeground;
		protected internal Graphics m_oForegroundGraphics;
		protected Graphics ForegroundGraphics
		{
			get
			{
				return m_oForegroundGraphics;
			}
		}

		/// <summary>
		/// Six affine elements in System.Drawing Matrix.Elements order (m11, m12, m21, m22, dx, dy)
		/// kept in step with the Graphics transform, so pixel code can map points to device space
		/// without querying Graphics.Transform.
		/// </summary>
		protected internal float[] m_oMatrixElements;
		#endregion

		#region Graphics State

		/// <summary>
		/// Limits the requested clip to the area that can actually reach the background bitmap,
		/// expressed in current user coordinates, and applies it to both Graphics objects.
		/// </summary>
		public override void InitializeClip(RectangleF pClipRect)
		{
			// The background rectangle is in device pixels, so the inverse of the current
			// transform maps it back into the user space in which pClipRect is given.
			float[] matrixElements = GraphicUtil.InvertMatrix(m_oMatrixElements);
			RectangleF bRect = m_oBackgroundRect; //Mult by reals is faster than by int. Ugly, but faster.
			Rectangle aaClippingBox = Rectangle.Round(PDFRectangle.TransformRectangle(matrixElements,bRect));
			
			// Clip rect can slightly overlap the image
			aaClippingBox.Inflate(2,2);

			// After this intersection the clip never extends more than the two-pixel margin beyond
			// the visible bitmap, however large the requested rectangle is.
			pClipRect.Intersect(aaClippingBox);
			// Reseting clip
			m_oClipScan = null;
			// The region is disposed right after being assigned to both Graphics objects; each
			// assignment happens first, so both receive it before disposal.
			Region reg = new Region(pClipRect);
			m_oBackgroundGraphics.Clip = reg;
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.Clip = reg;
			reg.Dispose();
		}
		/// <summary>
		/// Reads come from the background only, while writes go to both Graphics objects so the
		/// foreground clips exactly like the background when blending.
		/// </summary>
		public override Region Clip
		{
			// Only background need to be set
			get { return m_oBackgroundGraphics.Clip;}
			set
			{
				// Reseting clip
				m_oClipScan = null;

				m_oBackgroundGraphics.Clip = value;
				if(m_oForegroundGraphics != null) m_oForegroundGraphics.Clip = value;
			}
		}

		/// <summary>
		/// Both overloads intersect with the existing clip rather than replacing it, so successive
		/// calls can only shrink the drawable area; ResetClip is the way to widen it again.
		/// </summary>
		public override void SetClip(GraphicsPath pPath)
		{
			// Reseting clip
			m_oClipScan = null;

			m_oBackgroundGraphics.SetClip(pPath, CombineMode.Intersect);
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.SetClip(pPath, CombineMode.Intersect);
		}

		public override void SetClip(RectangleF pRect)
		{
			// Reseting clip
			m_oClipScan = null;

			m_oBackgroundGraphics.SetClip(pRect, CombineMode.Intersect);
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.SetClip(pRect, CombineMode.Intersect);
		}

		/// <summary>
		/// This and the PixelOffsetMode and SmoothingMode properties below read from the background
		/// and write to both Graphics, keeping foreground rasterization identical to the
		/// background.
		/// </summary>
		public override InterpolationMode InterpolationMode
		{
			get { return m_oBackgroundGraphics.InterpolationMode; }
			set
			{
				m_oBackgroundGraphics.InterpolationMode = value;
				if(m_oForegroundGraphics != null)
					m_oForegroundGraphics.InterpolationMode = value;
			}
		}
        					
		public override Matrix Transform
		{
			get
			{
				return m_oBackgroundGraphics.Transform;
			}
			set
			{
				// Reseting clip
				m_oClipScan = null;

				// The element array is refreshed from the assigned matrix before GDI+ is updated,
				// so later pixel code sees the same transform that GDI+ uses.
				m_oMatrixElements = value.Elements;
				m_oBackgroundGraphics.Transform = value;
				if(m_oForegroundGraphics != null) m_oForegroundGraphics.Transform = value;
			}
		}

		public override float[] TransformElements
		{
			get{ return m_oMatrixElements; }
		}

		public override PixelOffsetMode PixelOffsetMode
		{
			get{ return m_oBackgroundGraphics.PixelOffsetMode; }
			set
			{
				m_oBackgroundGraphics.PixelOffsetMode = value;
				if(m_oForegroundGraphics != null)
					m_oForegroundGraphics.PixelOffsetMode = value;
			}
		}

		public override SmoothingMode SmoothingMode
		{
			get{ return m_oBackgroundGraphics.SmoothingMode; }
			set
			{
				m_oBackgroundGraphics.SmoothingMode = value;
				if(m_oForegroundGraphics != null)
					m_oForegroundGraphics.SmoothingMode = value;
			}
		}
		#endregion

		#region Constructor Deconstructor

		/// <summary>
		/// Both constructors seed m_oMatrixElements with the identity; this one passes a null
		/// bitmap to the base, the other passes the supplied bitmap.
		/// </summary>
		private GDIPDFGraphicsBuffered(APDFGraphicsType pPDFGraphicsType) :
			base(pPDFGraphicsType,null)
		{
			m_oMatrixElements = new float[6] {1.0f,0.0f,0.0f,1.0f,0.0f,0.0f};
		}

		internal GDIPDFGraphicsBuffered(Bitmap bm, APDFGraphicsType pPDFGraphicsType) :
			base(pPDFGraphicsType,bm)
		{
			m_oMatrixElements = new float[6] {1.0f,0.0f,0.0f,1.0f,0.0f,0.0f};
		}

		/// <summary>
		/// The base disposal runs first; the foreground Graphics is disposed before its bitmap, and
		/// both are skipped when blend mode was never enabled.
		/// </summary>
		public override void Dispose(bool pDisposeBackgroundImage)
		{
			base.Dispose(pDisposeBackgroundImage);

			if(m_oForegroundGraphics != null) m_oForegroundGraphics.Dispose();
			if(m_oForeground != null) m_oForeground.Dispose();
			m_oImageAttr.Dispose();
		}
		#endregion

		#region Drawing Methods
		internal override RectangleF GetBounds(Region pRegion)
		{
			return pRegion.GetBounds(m_oBackgroundGraphics);
		}

		/// <summary>
		/// MinOf and MaxOf scan their arguments linearly; with no arguments they return
		/// float.MaxValue and float.MinValue respectively.
		/// </summary>
		private float MinOf(params float[] pFloats)
		{
			float min = float.MaxValue;
			for(int i=0; i<pFloats.Length;i++)
				if(min > pFloats[i])
					min = pFloats[i];
			return min;
		}
		private float MaxOf(params float[] pFloats)
		{
			float max = float.MinValue;
			for(int i=0; i<pFloats.Length;i++)
				if(max < pFloats[i])
					max = pFloats[i];
			return max;
		}

		/// <summary>
		/// In normal blend mode the line goes directly onto the background; otherwise it is drawn
		/// into the foreground and the enclosing box, widened by the pen, is blended back.
		/// </summary>
		public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			// When m_bOCFlag is false the call draws nothing; the same check opens most drawing
			// and filling methods here.
			if(m_bOCFlag == false) return;

			if(IsBlendModeNormal)
			{
				try
				{
					m_oBackgroundGraphics.DrawLine(pen, x1,y1,x2,y2);
				}
				catch(OutOfMemoryException)//This hack is to use the dashed array length and dashed array limiter in xpdf
				{
					// GDI+ can throw OutOfMemoryException for some dash settings; the retry uses a
					// solid clone so the line is still drawn without its dash pattern, and the
					// caller's pen is left unchanged.
					Pen bug_pen = (Pen)pen.Clone();
					bug_pen.DashStyle = DashStyle.Solid;
					m_oBackgroundGraphics.DrawLine(bug_pen, x1,y1,x2,y2);
					bug_pen.Dispose();
				}
			}
			else
			{
				// Example: a line from (10,20) to (10,50) with a 4-unit pen gives xp 8, yp 18,
				// width 0 raised to 1 then plus 4 giving 5, and height 30 plus 4 giving 34.
				float xp = x1 < x2 ? x1 : x2;
				float yp = y1 < y2 ? y1 : y2;
				float width = x1 - x2;
				float height = y1 - y2;
				if (width < 0) width = -width;
				if (height < 0) height = -height;
				float lineWidth = pen.Width;
				float halfLineWidth = lineWidth/2f;
				xp -= halfLineWidth;
				yp -= halfLineWidth;
				if(width == 0)width = 1;
				if(height == 0)height = 1;
				width += lineWidth;
				height += lineWidth;

				// The box passed to MaskForeground is in user space; MaskForeground applies the
				// current transform before touching pixels.
				m_oForegroundGraphics.DrawLine(pen, x1,y1,x2,y2);
				MaskForeground(xp, yp, width, height);
			}

		}

		public override void DrawBezier(Pen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			if(m_bOCFlag == false) return;

			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawBezier(pen, x1,y1,cx1,cy1,cx2,cy2,x2,y2);
			}
			else
			{
				// The curve lies inside the convex hull of its four points, so their min and max
				// bound it; a full pen width is then added on every side.
				float ox = MinOf(x1,x2,cx1,cx2);
				float oy = MinOf(y1,y2,cy1,cy2);
				float width = MaxOf(x1,x2,cx1,cx2) - ox;
				float height = MaxOf(y1,y2,cy1,cy2) - oy;
				if(width == 0) width = 1;
				if(height == 0) height = 1;
				m_oForegroundGraphics.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
				float penWidth = pen.Width;
				MaskForeground(ox-penWidth,oy-penWidth,width+penWidth*2,height+penWidth*2);
			}
		}

		/// <summary>
		/// Both ellipse overloads, like the arc and rectangle methods, mask the shape's rectangle
		/// widened by one full pen width on every side.
		/// </summary>
		public override void DrawEllipse(Pen pen, Rectangle rect)
		{
			if(m_bOCFlag == false) return;

			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawEllipse(pen, rect);
			}
			else
			{
				m_oForegroundGraphics.DrawEllipse(pen, rect);
				float penWidth = pen.Width;
				MaskForeground(rect.X-penWidth, rect.Y-penWidth, rect.Width+penWidth*2, rect.Height+penWidth*2);
			}
		}

		public override void DrawEllipse(Pen pen, RectangleF rect)
		{
			if(m_bOCFlag == false) return;

			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawEllipse(pen, rect);
			}
			else
			{
				m_oForegroundGraphics.DrawEllipse(pen, rect);
				float penWidth = pen.Width;
				MaskForeground(rect.X-penWidth, rect.Y-penWidth, rect.Width+penWidth*2, rect.Height+penWidth*2);
			}
		}

		/// <summary>
		/// A sweep smaller than one degree in either direction is skipped entirely, so nothing is
		/// drawn or masked for it.
		/// </summary>
		public override void DrawArc(Pen pen, RectangleF rect, float pStartAngle, float pSweepAngle)
		{
			if(m_bOCFlag == false) return;

			// If pSweepAngle is to small, the transform throw a unhandled exception
			if(Math.Abs(pSweepAngle) < 1) return;

			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawArc(pen, rect, pStartAngle, pSweepAngle);
			}
			else
			{
				m_oForegroundGraphics.DrawArc(pen, rect, pStartAngle, pSweepAngle);
				float penWidth = pen.Width;
				MaskForeground(rect.X-penWidth, rect.Y-penWidth, rect.Width+penWidth*2, rect.Height+penWidth*2);
			}
		}

		public override void DrawPath(Pen pen, GraphicsPath gp)
		{
			if(m_bOCFlag == false) return;

			if(IsBlendModeNormal)
			{
				try
				{
					m_oBackgroundGraphics.DrawPath(pen, gp);
				}
				catch(OutOfMemoryException)//This hack is to use the dashed array length and dashed array limiter in xpdf
				{
					Pen bug_pen = pen.Clone() as Pen;
					bug_pen.DashStyle = DashStyle.Solid;
					m_oBackgroundGraphics.DrawPath(bug_pen, gp);
					bug_pen.Dispose();
				}
			}
			else
			{
				m_oForegroundGraphics.DrawPath(pen, gp);

                // GetBounds without a matrix returns the path's own coordinates, matching the user
                // space that MaskForeground expects; it is inflated by the pen width on each side.
                RectangleF gp_recF = gp.GetBounds();
				float penWidth = pen.Width;
				gp_recF.Inflate(penWidth, penWidth);
				MaskForeground(gp_recF.X, gp_recF.Y, gp_recF.Width, gp_recF.Height);
			}
		}

		/// <summary>
		/// The three destination points are the upper-left, upper-right and lower-left corners, the
		/// parallelogram form GDI+ uses for DrawImage.
		/// </summary>
		public override void DrawImage(Image image, float x, float y, float width, float height)
		{
			if(m_bOCFlag == false) return;
            if (image == null) return;
			
			PointF[] destPoints = new PointF[]
			{
				new PointF(x,y),
				new PointF(x+width,y),
				new PointF(x,y+height)
			};
			// Full opacity uses the plain overload; any lower value scales image alpha through the
			// shared color matrix instead.
			if(m_iFillOpacity == 255)
			{
				if(IsBlendModeNormal)
				{
					m_oBackgroundGraphics.DrawImage(image,destPoints);
				}
				else
				{
					m_oForegroundGraphics.DrawImage(image,destPoints);
					MaskForeground(x, y, width, height);
				}
			}
			else
			{
				// Matrix33 multiplies source alpha; for example an opacity of 128 gives 128 / 255,
				// about 0.502, so a fully opaque pixel is drawn at roughly half alpha.
				m_oColorMatrix.Matrix33 = (float) m_iFillOpacity/255;
				m_oImageAttr.SetColorMatrix(m_oColorMatrix);

				// The source rectangle covers the whole image in pixels, so the entire image is
				// mapped onto the three destination points.
				RectangleF srcRect = new RectangleF(PointF.Empty,image.Size);

				if(IsBlendModeNormal)
				{
					m_oBackgroundGraphics.DrawImage(image,destPoints,srcRect,GraphicsUnit.Pixel, m_oImageAttr);
				}
				else
				{
					m_oForegroundGraphics.DrawImage(image,destPoints,srcRect,GraphicsUnit.Pixel, m_oImageAttr);
					MaskForeground(x, y, width, height);
				}
			}
		}

		/// <summary>
		/// The destination rectangle is the area masked in blend mode; the source coordinates only
		/// choose which part of the image is drawn.
		/// </summary>
		public override void DrawImage (Image image, Rectangle rect, float x, float y, float width, float height, GraphicsUnit gu, ImageAttributes ia)
		{
			if(m_bOCFlag == false) return;
			if(image == null) return;
			
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawImage(image,rect, x, y, width, height, gu, ia);
			}
			else
			{
				m_oForegroundGraphics.DrawImage(image,rect, x, y, width, height, gu, ia);
				MaskForeground((float) rect.X, (float) rect.Y, (float) rect.Width, (float) rect.Height );
			}
		}

		/// <summary>
		/// The full image is mapped onto the rectangle's three corners with the caller's
		/// attributes, and the same rectangle is masked when blending.
		/// </summary>
		public override void DrawImage(Image image, RectangleF rect, ImageAttributes ia)
		{
			if(m_bOCFlag == false) return;
			if(image == null) return;

			PointF[] destPoints = new PointF[]
			{
				new PointF(rect.X, rect.Y),
				new PointF(rect.X + rect.Width, rect.Y),
				new PointF(rect.X, rect.Y + rect.Height)
			};
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawImage(
					image,
					destPoints, 
					new RectangleF(0, 0, image.Width, image.Height),
					System.Drawing.GraphicsUnit.Pixel, ia);
			}
			else
			{
				m_oForegroundGraphics.DrawImage(
					image,
					destPoints, 
					new RectangleF(0, 0, image.Width, image.Height),
					System.Drawing.GraphicsUnit.Pixel, ia);
				MaskForeground((float) rect.X, (float) rect.Y, (float) rect.Width, (float) rect.Height);
			}
		}

		public override void DrawImage(Image image, PointF[] destPoints)
		{
			if(m_bOCFlag == false) return;
			if (image == null) return;

			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawImage(image,destPoints);
			}
			else
			{
				m_oForegroundGraphics.DrawImage(image,destPoints);
				// Destination points may describe a rotated or skewed parallelogram, so their
				// axis-aligned bounding box is what gets masked.
				RectangleF r = PDFRectangle.FindBoundingBox(destPoints);
				MaskForeground(r.X, r.Y, r.Width, r.Height);
			}
		}


		/// <summary>
		/// Drawing is delegated to the image object, which receives this instance and the current
		/// element array.
		/// </summary>
		public override void DrawMask(ADrawImage pDrawImage)
		{
			if(m_bOCFlag == false) return;

			pDrawImage.DrawMask(this, m_oMatrixElements);
		}

		/// <summary>
		/// The background is filled with the requested color, while the foreground is always reset
		/// to fully transparent so no pending blend content survives.
		/// </summary>
		public override void Clear(Color pClearColor)
		{	
			if(m_oBackgroundGraphics != null)
				m_oBackgroundGraphics.Clear(pClearColor);
			if(m_oForegroundGraphics != null)
				m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));
		}


		/// <summary>
		/// Writes the color straight into background pixels, covering the device-space box of the
		/// transformed rectangle; it goes through no Graphics object, so neither the clip nor the
		/// blend mode affects it.
		/// </summary>
		public unsafe override void ClearRectangle(Color pClearColor, RectangleF pRect)
		{
			PointF[] destPoints = new PointF[]{
				new PointF(pRect.Left,pRect.Top),
				new PointF( pRect.Right, pRect.Top),
				new PointF(pRect.Left,pRect.Bottom)};
			int i;
			float x;
			float y;
			// Each corner is mapped with x' = m11*x + m21*y + dx and y' = m12*x + m22*y + dy; with
			// a scale of 2 and offset 10, the point (3,4) becomes (16,18).
			for (i = 0; i < 3; i++)
			{	
				x = destPoints[i].X;
				y = destPoints[i].Y;
				destPoints[i].X = (m_oMatrixElements[0] * x + m_oMatrixElements[2] * y) + m_oMatrixElements[4];
				destPoints[i].Y = (m_oMatrixElements[1] * x + m_oMatrixElements[3] * y) + m_oMatrixElements[5];	
			}

			// The bounding method depends on whether the mapped corners stay axis-aligned; both
			// produce an integer pixel rectangle.
			OrthogonalEnum orthogonal = PDFRectangle.GetOrthogonalEnum(destPoints);
			Rectangle updatedRect;
			if(orthogonal != OrthogonalEnum.None)
				updatedRect = PDFRectangle.GetBoundingRectOrthogonal(destPoints);
			else
				updatedRect = PDFRectangle.GetBoundingRectNoneOrthogonal(destPoints);

			// Clamping to the bitmap keeps LockBits inside the image; a rectangle wholly outside
			// yields zero size and the method returns before locking.
			updatedRect = Rectangle.Intersect(m_oBackgroundRect, updatedRect);
			int color = pClearColor.ToArgb();

			int height = updatedRect.Height;
			int width = updatedRect.Width;
			if (height == 0 || width == 0)
				return;
				
			int stride = 0;
			BitmapData bmData = null;
			try
			{
				// The lock uses the clamped rectangle, so Scan0 is its top-left pixel and rows
				// below it are one stride apart.
				bmData = m_oBackground.LockBits(updatedRect, ImageLockMode.ReadWrite,PixelFormat.Format32bppArgb);
				stride = bmData.Stride;
				int strideInPointerSize = stride >> 2;
				
				for (int line = height - 1; line >= 0; line--)
				{
				
					// The stride is in bytes, so dividing it by four gives the row step in 32-bit
					// pixels for the int pointer.
					int* row = (int*)(void*)bmData.Scan0 + (line * strideInPointerSize);
					for (int col = 0; col < width; col++)
					{
						row[col] = color;
					}
				}

			}
			finally
			{
				if (bmData != null) m_oBackground.UnlockBits(bmData);
			}
			
		}
		
		/// <summary>
		/// Runs the static overload over the whole background bitmap.
		/// </summary>
		public void RemoveTransparency()
		{
			RemoveTransparency(m_oBackground, m_oBackgroundRect);
		}

		/// <summary>
		/// Flattens every pixel in the rectangle onto an opaque result: fully transparent pixels
		/// become opaque white, opaque ones are left as they are, and partial ones are mixed toward
		/// white by their alpha.
		/// </summary>
		public unsafe static void RemoveTransparency(Bitmap pBmp, Rectangle pBmpRect)
		{
			int height = pBmpRect.Height;
			int width = pBmpRect.Width * 4;
			if (height == 0 || width == 0)
				return;
				
			int stride = 0;
			BitmapData bmData = null;
			try
			{
				bmData = pBmp.LockBits(pBmpRect, ImageLockMode.ReadWrite,PixelFormat.Format32bppArgb);
				stride = bmData.Stride;
				int strideInPointerSize = stride;
				
				for (int line = height - 1; line >= 0; line--)
				{
					int alpha;
					int alphaNot;
					byte* row = (byte*)(void*)bmData.Scan0 + ((long)line * (long)strideInPointerSize);
					// The byte walk starts at offset 3, the alpha byte of each 4-byte pixel in
					// memory order blue, green, red, alpha, and steps one pixel at a time.
					for (int col = 3; col < width; col+=4)
					{					
						switch(row[col])
						{
						// Zero alpha sets all four bytes to 255, giving opaque white whatever the
						// color bytes held.
						case 0:
							row[col] = 255;
							row[col - 1] = 255;
							row[col - 2] = 255;
							row[col - 3]= 255;
							break;
						case 255:
							break;
						// Each channel becomes channel * alpha / 256 plus (255 - alpha); for alpha
						// 128 and a channel of 200 that is 25600 >> 8 = 100, plus 127, giving 227,
						// and alpha is then forced to 255.
						default:
							alpha = row[col];
							alphaNot = 255 - alpha;
							row[col - 1] = (byte) ((row[col - 1] * alpha >> 8) + alphaNot);
							row[col - 2] = (byte) ((row[col - 2] * alpha >> 8) + alphaNot);
							row[col - 3] = (byte) ((row[col - 3] * alpha >> 8) + alphaNot);
							row[col] = 255;
							break;
						}	
					}
				}
			}
			finally
			{
				if (bmData != null) pBmp.UnlockBits(bmData);
			}
		}

		/// <summary>
		/// These overloads forward to the image object with the current elements; where no dim
		/// value is given they pass -1, and the rectangle overload passes the target rectangle
		/// instead of the matrix.
		/// </summary>
		public override void DrawImage(ADrawImage pDrawImage,ImageAttributes ia, int pDimValue )
		{
			if(m_bOCFlag == false) return;
			pDrawImage.DrawTo(this, m_oMatrixElements,pDimValue);
		}
		public override void DrawImage(ADrawImage pDrawImage)
		{
			if(m_bOCFlag == false) return;
			pDrawImage.DrawTo(this, m_oMatrixElements,-1);
		}

		public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect)
		{
			if(m_bOCFlag == false) return;
			pDrawImage.DrawTo(this, pDrawToRect, -1);
		}
		
		/// <summary>
		/// The DrawImageIndex overloads mirror the DrawImage forwarding but call DrawToOne with the
		/// given index.
		/// </summary>
		public void DrawImageIndex(DrawImageLarge2 pDrawImage,int pIndex,ImageAttributes ia, int pDimValue )
		{
			if(m_bOCFlag == false) return;
			pDrawImage.DrawToOne(this, m_oMatrixElements,pDimValue,pIndex);
		}
		public void DrawImageIndex(DrawImageLarge2 pDrawImage,int pIndex)
		{
			if(m_bOCFlag == false) return;
			pDrawImage.DrawToOne(this, m_oMatrixElements,-1,pIndex);
		}

		public void DrawImageIndex(DrawImageLarge2 pDrawImage,int pIndex, RectangleF pDrawToRect)
		{
			if(m_bOCFlag == false) return;
			pDrawImage.DrawToOne(this, pDrawToRect,-1,pIndex);
		}

		/// <summary>
		/// Both unscaled overloads draw without the m_bOCFlag check and without a foreground
		/// branch; the Image overload does nothing for a null image.
		/// </summary>
		public override void DrawImageUnscaled(Image image, Point point)
		{
			if(image != null)
				m_oBackgroundGraphics.DrawImageUnscaled(image,new Rectangle(point,image.Size));
		}
		public override void DrawImageUnscaled(ADrawImage pDrawImage, Point point)
		{
			if(pDrawImage != null)
				pDrawImage.DrawUnscaled(this,point);
		}

		public override void DrawRectangle(Pen pen, float x, float y, float width, float height) 
		{
			if(m_bOCFlag == false) return;
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawRectangle(pen, x, y, width, height);
			}
			else
			{
				m_oForegroundGraphics.DrawRectangle(pen, x, y, width, height);
				float penWidth = pen.Width;
				MaskForeground(x-penWidth, y-penWidth, width+penWidth*2, height+penWidth*2);
			}
		}

		public override void DrawRectangle(Pen pen, Rectangle pRect)
		{
			if(m_bOCFlag == false) return;

			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawRectangle(pen, pRect);
			}
			else
			{
				m_oForegroundGraphics.DrawRectangle(pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
				float penWidth = pen.Width;
				MaskForeground(pRect.X-penWidth, pRect.Y-penWidth, pRect.Width+penWidth*2, pRect.Height+penWidth*2);
			}
		}

		public override void DrawRectangle(Pen pen, RectangleF pRect)
		{
			if(m_bOCFlag == false) return;
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawRectangle(pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
			}
			else
			{
				m_oForegroundGraphics.DrawRectangle(pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
				float penWidth = pen.Width;
				MaskForeground(pRect.X-penWidth, pRect.Y-penWidth, pRect.Width+penWidth*2, pRect.Height+penWidth*2);
			}
		}

		public override void DrawString(string text, Font font, Brush brush, float x, float y)
		{
			if(m_bOCFlag == false) return;
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawString(text,font,brush,x,y);
			}
			else
			{
				// In blend mode the masked area is the TextRenderer measurement placed at the
				// drawing origin, since the text's extent is needed for the blend.
				Size tmpSize = TextRenderer.MeasureText((ForegroundGraphics as IDeviceContext), text, font);
				m_oForegroundGraphics.DrawString(text,font,brush,x,y);
				MaskForeground(x,y, tmpSize.Width, tmpSize.Height);
			}
		}

		public override void DrawString(string text, Font font, Brush brush, Rectangle rect, StringFormat pStringFormat)
		{
			if(m_bOCFlag == false) return;
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.DrawString(text,font,brush,rect,pStringFormat);
			}
			else
			{
				Size tmpSize = TextRenderer.MeasureText((ForegroundGraphics as IDeviceContext), text, font);
				m_oForegroundGraphics.DrawString(text,font,brush,rect,pStringFormat);
				MaskForeground(rect.X,rect.Y, tmpSize.Width, tmpSize.Height);
			}
		}
		#endregion

		#region Filling Methods

		/// <summary>
		/// The path's untransformed bounds are masked with no pen padding; MaskForeground's own
		/// one-pixel inflation is the only margin.
		/// </summary>
		public override void FillPath(Brush brush, GraphicsPath p)
		{
			if(m_bOCFlag == false) return;

			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.FillPath(brush, p);
			}
			else
			{
				m_oForegroundGraphics.FillPath(brush, p);
				RectangleF r_ = p.GetBounds();
				MaskForeground(r_.X, r_.Y, r_.Width, r_.Height);
			}
		}

		/// <summary>
		/// The float overload wraps its values in a RectangleF so both overloads share one
		/// implementation.
		/// </summary>
		public override void FillRectangle(Brush brush, float x, float y, float width, float height)
		{
			FillRectangle(brush, new RectangleF(x,y,width,height));
		}

		/// <summary>
		/// With EnhanceThinLines on, solid fills under an axis-aligned transform bypass GDI+ and
		/// write pixels directly, one clip-scan rectangle at a time; any other brush or transform,
		/// or the setting being off, falls back to GDI+.
		/// </summary>
		public override unsafe void FillRectangle(Brush pBrush, RectangleF pFillRectangle)
		{
			
			if(m_bOCFlag == false) return;

			// Corners are mapped to device space first, because both the early rejection and the
			// direct fill work in bitmap pixels.
			if (PreferenceKeg.EnhanceThinLines)
			{
				// We're going to need to see whether this is orthogonal, and are going to end up
				// using the bounding rect for everything - so let's just do this netrual to the three branches.

                PointF[] destPoints = new PointF[] {
                    new PointF(pFillRectangle.Left,pFillRectangle.Top), 
                    new PointF(pFillRectangle.Right,pFillRectangle.Top),
                    new PointF(pFillRectangle.Left,pFillRectangle.Bottom)
                };
				int i;
				float x;
				float y;
				for (i = 0; i < 3; i++)
				{	
					x = destPoints[i].X;
					y = destPoints[i].Y;
					destPoints[i].X = (m_oMatrixElements[0] * x + m_oMatrixElements[2] * y) + m_oMatrixElements[4];
					destPoints[i].Y = (m_oMatrixElements[1] * x + m_oMatrixElements[3] * y) + m_oMatrixElements[5];	
				}

                // now we're going to completely ignore the arbitrary transform and use the orthogonal bounding box of it
                Rectangle fillRect = PDFRectangle.GetBoundingRectOrthogonal(destPoints);

				// A fill entirely outside a non-empty background rectangle returns before any
				// drawing or clip-scan work.
				if ((!m_oBackgroundRect.IsEmpty) && (!m_oBackgroundRect.IntersectsWith(fillRect)))
					return;

				// and we're only actually have to check orthogonality to see if it just ignored a rotated transform.
				OrthogonalEnum orthogonal = PDFRectangle.GetOrthogonalEnum(destPoints);

				// If it's a zero or rotated transform (distorted transform, really, but we're not dealing with those)
				if ((orthogonal == OrthogonalEnum.None)  || !(pBrush is SolidBrush))
				{
					// This fallback is taken for non-solid brushes or transforms whose mapped
					// corners are not axis-aligned, and behaves like the branch taken when
					// EnhanceThinLines is off.
					if(IsBlendModeNormal)
						m_oBackgroundGraphics.FillRectangle(pBrush, pFillRectangle);
					else
					{
						m_oForegroundGraphics.FillRectangle(pBrush, pFillRectangle);
						MaskForeground(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
					}
					return;
				}
				
				// Otherwise we're going to use the pretty fill loop, which uses fast fills
				UpdateClipScan();

				// check this * after * we've updated the clip scan in case we have a wild clip.
				if(m_oClipScan.Length == 0) return;


				// ToArgb gives the packed 32-bit value, matching the int layout of a locked 32bpp
				// ARGB row.
				int color = ((SolidBrush)pBrush).Color.ToArgb();
				
				// Clamping the device box to the bitmap keeps every later LockBits rectangle
				// inside the image.
				Rectangle newRect = Rectangle.Intersect(m_oBackgroundRect, fillRect);

				int length = m_oClipScan.Length;
				// With a single clip rectangle the fill is just its intersection with the clamped
				// box; an empty intersection makes FillRectangleDirect return early.
				if (length == 1)
				{	// A simple transform without rotation or that intersected the
					// clip scan safely (ie.. the rectangles don't overlap at all)
					Rectangle r_ = Rectangle.Intersect(m_oClipScan[0],newRect);
					FillRectangleDirect(r_, color);
				}
				else
				{
					// prong analysis, on the cheap (the windows method)
					int rectTop     = newRect.Top;
					int rectBottom  = newRect.Bottom;
					int rectLeft    = newRect.Left;
					int rectRight   = newRect.Right;
					int swapper;

					// The swaps ensure top is at most bottom and left at most right, which the
					// overlap test below relies on.
					if (rectTop > rectBottom) 
					{
						// screen coords - bottom is actually higher numbers
						swapper = rectTop;
						rectTop = rectBottom;
						rectBottom = swapper;
					}
					if (rectRight < rectLeft) 
					{
						// in the opposite non-expected order, right is actually right
						swapper = rectRight;
						rectRight = rectLeft;
						rectLeft = swapper;
					}

					// fills only - so getting rid of empty rects here.
					int rectHeight = newRect.Height;
					int rectWidth = newRect.Width;

					if ((rectHeight != 0) && (rectWidth != 0))
					{
						Rectangle newRect2;

						for (int k = m_oClipScan.Length - 1; k >= 0; k--)
						{
							newRect2 = m_oClipScan[k];
							// The overlap test uses inclusive comparisons, so rectangles that only
							// touch pass it; their intersection then has zero size and
							// FillRectangleDirect returns without locking.
							if (	(newRect2.Bottom >= rectTop) && 
									(newRect2.Top <= rectBottom) &&
									(newRect2.Right >= rectLeft) && 
									(newRect2.Left <= rectRight) 
								)
							{
								Rectangle r_ = Rectangle.Intersect(newRect2,newRect);
								FillRectangleDirect(r_, color);
							}
						}
					}
				}
				return;
			}
			else
			{
				// With EnhanceThinLines off every fill goes through GDI+, onto the background or
				// into the foreground followed by a mask.
				if(IsBlendModeNormal)
					m_oBackgroundGraphics.FillRectangle(pBrush, pFillRectangle);
				else
				{
					m_oForegroundGraphics.FillRectangle(pBrush, pFillRectangle);
					MaskForeground(pFillRectangle.X, pFillRectangle.Y, pFillRectangle.Width, pFillRectangle.Height);
				}
			}
		}

		/// <summary>
		/// Fills a device-space rectangle of the background by one of three pixel loops: plain
		/// overwrite, BlendPixel with the current blend mode, or BlendPixel weighted by the
		/// soft-mask byte.
		/// </summary>
		private unsafe void FillRectangleDirect(Rectangle pFillRectangle, int color)
		{
			int height = pFillRectangle.Height;
			int width = pFillRectangle.Width;
			if (height == 0 || width == 0)
				return;
			int stride = 0;
			Bitmap bitmap = m_oBackground;
			BitmapData bmData = null;
			try
			{
				bmData = bitmap.LockBits(pFillRectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				stride = bmData.Stride;
				int strideInPointerSize = stride >> 2;
				int line;
				BlendModeEnum bm = BlendMode;
				// Overwriting is used only in normal blend mode with a fully opaque color, meaning
				// the top alpha byte is 0xFF; any translucency or other mode goes through
				// BlendPixel.
				if(IsBlendModeNormal && ((color & 0xff000000) == 0xff000000))
				{
					for (line = height - 1; line >= 0; line--)
					{
						int* row = (int*)(void*)bmData.Scan0 + (line * strideInPointerSize);
						for (int col = 0; col < width; col++)
						{
							row[col] = color;
						}
					}
				}
				else if(m_oSMaskData == null)
				{
					// Without soft-mask data each pixel is blended with the fill color using the
					// blend mode captured before the loop.
					for (line = height - 1; line >= 0; line--)
					{
						int* row = (int*)(void*)bmData.Scan0 + (line * strideInPointerSize);
						for (int col = 0; col < width; col++)
						{
							row[col] = BlendPixel(row[col], color, bm);
						}
					}
				}
				else if(m_oSMaskData != null)
				{
					// With soft-mask data BlendPixel also receives one mask byte per pixel, looked
					// up in m_oSMaskData for the pixel's row and column.
					for (line = height - 1; line >= 0; line--)
					{
						int p = ((pFillRectangle.Y+line)*strideInPointerSize)+pFillRectangle.X;
						int* row = (int*)(void*)bmData.Scan0 + (line * strideInPointerSize);
						for (int col = 0; col < width; col++)
						{
							row[col] = BlendPixel(row[col], m_oSMaskData[p+col],color, bm,-1);
						}
					}
				}
			}
			finally
			{
				if (bmData != null) bitmap.UnlockBits(bmData);
			}
		}

		/// <summary>
		/// Ellipse and region fills mask the shape's rectangle or bounds with no pen padding.
		/// </summary>
		public override void FillEllipse(Brush b, Rectangle rect)
		{
			if(m_bOCFlag == false) return;
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.FillEllipse(b, rect);
			}
			else
			{
				m_oForegroundGraphics.FillEllipse(b, rect);
				MaskForeground((float) rect.X, (float) rect.Y, (float) rect.Width, (float) rect.Height);
			}
		}

		public override void FillEllipse(Brush b, RectangleF rect)
		{
			if(m_bOCFlag == false) return;
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.FillEllipse(b, rect);
			}
			else
			{
				m_oForegroundGraphics.FillEllipse(b, rect);
				MaskForeground(rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		public override void FillRegion(Brush b, Region reg)
		{
			if(m_bOCFlag == false) return;
			if(IsBlendModeNormal)
			{
				m_oBackgroundGraphics.FillRegion(b, reg);
			}
			else
			{
				m_oForegroundGraphics.FillRegion(b, reg);
				// The bounds come from the foreground Graphics so they are measured in that
				// object's settings before being mapped by MaskForeground.
				RectangleF r_ = reg.GetBounds(m_oForegroundGraphics);
				MaskForeground(r_.X, r_.Y, r_.Width, r_.Height);
			}
		}
		#endregion

		#region Transform

		/// <summary>
		/// Creates the foreground once; later calls do nothing, so the foreground keeps the
		/// settings copied at creation and relies on the synchronized setters after that.
		/// </summary>
		public override void EnableBlendMode()
		{
			if(m_oForeground == null)
			{
				// Same pixel size and resolution as the background, so a pixel rectangle addresses
				// the same area in both bitmaps.
				m_oForeground = new Bitmap(m_oBackground.Width, m_oBackground.Height, PixelFormat.Format32bppArgb);
				m_oForeground.SetResolution(m_oBackground.HorizontalResolution, m_oBackground.VerticalResolution);

				m_oForegroundGraphics = Graphics.FromImage(m_oForeground);
				m_oForegroundGraphics.Clear(Color.FromArgb(0, 0, 0, 0));

				// The element array is reloaded from the background's transform and the clip scan
				// dropped, resyncing both before any blended drawing.
				Matrix matrix = m_oBackgroundGraphics.Transform;
				m_oForegroundGraphics.Transform = matrix;
				m_oMatrixElements = matrix.Elements;
				m_oClipScan = null;

				// Copying clip and rendering modes makes the foreground rasterize exactly where
				// and how the background would.
				m_oForegroundGraphics.Clip = m_oBackgroundGraphics.Clip;
				m_oForegroundGraphics.InterpolationMode = m_oBackgroundGraphics.InterpolationMode;
				m_oForegroundGraphics.PixelOffsetMode = m_oBackgroundGraphics.PixelOffsetMode;
				m_oForegroundGraphics.SmoothingMode = m_oBackgroundGraphics.SmoothingMode;
			}
		}

		/// <summary>
		/// Maps a user-space box to device pixels and composites that area of the foreground into
		/// the background.
		/// </summary>
		private void MaskForeground(float x, float y, float width, float height)
		{
			// Zero or negative sizes become 1, so even a degenerate shape yields at least a
			// one-unit area to blend.
			if(width <= 0) width = 1;
			if(height <= 0) height = 1;

			float[] el = m_oMatrixElements;
			PointF[] destPoints = new PointF[]
			{
				new PointF(x, y),
				new PointF(x+width, y),
				new PointF(x, y+height)
			};
			for (int i = 0; i < 3; i++)
			{
				float x_ = destPoints[i].X;
				float y_ = destPoints[i].Y;
				destPoints[i].X = (el[0] * x_ + el[2] * y_) + el[4];
				destPoints[i].Y = (el[1] * x_ + el[3] * y_) + el[5];	
			}

			// The mapped corners may be rotated, so their bounding box is taken and inflated by
			// one pixel on each side to cover antialiased edges; example: (8,18,5,34) under the
			// identity becomes 7,17,7,36.
			RectangleF tmpRect = PDFRectangle.GetBoundingRectNoneOrthogonal(destPoints);
			tmpRect.Inflate(1,1);
			MaskForeground(Rectangle.Round(tmpRect));
		}

		/// <summary>
		/// Blends each foreground pixel with non-zero alpha into the background and resets it to 0,
		/// leaving the foreground transparent again for the next blended operation.
		/// </summary>
		private unsafe void MaskForeground(Rectangle pForegroundRect)
		{
			// Clamping to the bitmap keeps both locks inside the image; a rectangle outside it
			// becomes empty and returns before locking.
			pForegroundRect.Intersect(m_oBackgroundRect);

			if(pForegroundRect.Width == 0 || pForegroundRect.Height == 0) return;
			BitmapData bmDataBackground = null;
			BitmapData bmDataForeground = null;
			try
			{
				// Both bitmaps are locked over the same rectangle as 32bpp ARGB, so a single
				// stride and offset p address matching pixels in each.
				bmDataForeground = m_oForeground.LockBits(pForegroundRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);	
				bmDataBackground = m_oBackground.LockBits(pForegroundRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				
				int* bScan0 = (int*) (void*) bmDataBackground.Scan0;
				int* fScan0 = (int*) (void*) bmDataForeground.Scan0;
				// The byte stride is divided by four to step rows with the int pointers.
				int stride = bmDataForeground.Stride >> 2;
				int i;
				int j;
				int w = pForegroundRect.Width -1;
				int hw;
				int fPixel;
				BlendModeEnum bm = BlendMode;
				// The blend mode is read once into a local before the loops rather than per pixel.
				if(m_oSMaskData == null)
				{
					for(j = pForegroundRect.Height-1;j>=0;j--)
					{
						hw = j*stride;
						for (i=w;i>=0;i--)
						{
							int p = hw+i;
							// Pixels the shape never touched have zero alpha and are skipped, so
							// the background outside the drawn shape is unchanged.
							if(((fPixel = fScan0[p]) & 0xff000000) != 0)
							{
								bScan0[p] = BlendPixel(bScan0[p], fPixel,bm);					
								fScan0[p] = 0;
							}
						}		
					}
				}
				else
				{
					for(j = pForegroundRect.Height-1;j>=0;j--)
					{
						// The soft mask covers the whole background with one byte per pixel, so
						// its row offset uses the background width and the rectangle's absolute
						// position, not the locked stride.
						int offset = ((pForegroundRect.Y+j)*m_oBackgroundRect.Width)+pForegroundRect.X;
						hw = j*stride;
						for (i=w;i>=0;i--)
						{
							int p = hw+i;
							byte alpha = m_oSMaskData[offset+i];
							// A zero mask value skips the blend, but the pixel is still
							// cleared from the foreground.
							if(((fPixel = fScan0[p]) & 0xff000000) != 0)
							{
								if(alpha > 0)
									bScan0[p] = BlendPixel(bScan0[p],alpha, fPixel,bm,-1);
								fScan0[p] = 0;
							}
						}		
					}
				}
			}
			finally
			{		
				if(bmDataForeground != null) m_oForeground.UnlockBits(bmDataForeground);
				if(bmDataBackground != null) m_oBackground.UnlockBits(bmDataBackground);
				bmDataForeground = null;
				bmDataBackground = null;
			}
		}

		/// <summary>
		/// The element updates match the prepend order GDI+ uses by default; Scale(2,3) on the
		/// identity gives [2,0,0,3,0,0].
		/// </summary>
		public override void ScaleTransform(float sx, float sy)
		{
			m_oBackgroundGraphics.ScaleTransform(sx, sy);
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.ScaleTransform(sx, sy);
			// Prepending a scale multiplies the first basis row (m11, m12) by sx and the second
			// (m21, m22) by sy while the offset stays put.
			m_oMatrixElements[0] *= sx;
			m_oMatrixElements[1] *= sx;
			m_oMatrixElements[2] *= sy;
			m_oMatrixElements[3] *= sy;
			m_oClipScan = null;
		}

		/// <summary>
		/// Prepends a rotation by the given degrees to both Graphics and to the element array.
		/// </summary>
		public override void RotateTransform(float angle)
		{
			m_oBackgroundGraphics.RotateTransform(angle);
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.RotateTransform(angle);
			// Degrees are turned into radians for Math.Sin and Math.Cos; 90 degrees gives sin 1
			// and cos 0.
			float rad = (float) (angle / 180 * Math.PI);
			float sin = (float) Math.Sin(rad);
			float cos = (float) Math.Cos(rad);
			// A copy is taken because each new element reads old values that earlier assignments
			// would otherwise overwrite.
			float[] temp = (float[]) m_oMatrixElements.Clone();
			m_oMatrixElements[0] = (temp[0] * cos) + (temp[2] * sin);
			m_oMatrixElements[1] = (temp[1] * cos) + (temp[3] * sin);
			m_oMatrixElements[2] = (-temp[0] * sin) + (temp[2] * cos);
			m_oMatrixElements[3] = (-temp[1] * sin) + (temp[3] * cos);
			m_oClipScan = null;
		}

		/// <summary>
		/// Continuing the scale example [2,0,0,3,0,0], TranslateTransform(5,1) sets dx to 2*5 = 10
		/// and dy to 3*1 = 3, since the offset is mapped through the existing basis.
		/// </summary>
		public override void TranslateTransform(float dx, float dy)
		{
			m_oBackgroundGraphics.TranslateTransform(dx, dy);
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.TranslateTransform(dx, dy);
			m_oMatrixElements[4] += (m_oMatrixElements[0] * dx) + (m_oMatrixElements[2] * dy);
			m_oMatrixElements[5] += (m_oMatrixElements[1] * dx) + (m_oMatrixElements[3] * dy);	
			m_oClipScan = null;
		}

		/// <summary>
		/// The elements are recomputed with GraphicUtil.MatrixMultiply before the same matrix is
		/// multiplied into both Graphics objects.
		/// </summary>
		public override void MultiplyTransform(Matrix m)
		{
			m_oMatrixElements = GraphicUtil.MatrixMultiply(m_oMatrixElements, m.Elements);
			m_oBackgroundGraphics.MultiplyTransform( m );
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.MultiplyTransform( m );
			m_oClipScan = null;
		}

		/// <summary>
		/// Resets both Graphics and replaces the element array with a fresh identity array.
		/// </summary>
		public override void ResetTransform()
		{
			m_oBackgroundGraphics.ResetTransform();
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.ResetTransform();
			m_oMatrixElements = new float[] {1.0f,0.0f,0.0f,1.0f,0.0f,0.0f};
			m_oClipScan = null;
		}

		/// <summary>
		/// Removes the clip on both Graphics and drops the cached clip scan so it is rebuilt from
		/// the unclipped state.
		/// </summary>
		public override void ResetClip()
		{
			m_oBackgroundGraphics.ResetClip();
			if(m_oForegroundGraphics != null) m_oForegroundGraphics.ResetClip();
			m_oClipScan = null;
		}

		/// <summary>
		/// Builds the clip scan from the background clip and the current elements on first read
		/// after any invalidation and caches it until the next clip or transform change.
		/// </summary>
		internal override Rectangle[] ClipScan
		{
			get
			{
				if(m_oClipScan == null)
				{
					return m_oClipScan = ClipProcess.GetClipScan(m_oBackgroundGraphics.Clip, m_oMatrixElements);
				}
				else
				{
					return m_oClipScan;
				}
			}
		}

		/// <summary>
		/// Same lazy rebuild as the ClipScan getter, used where only the cached field is needed.
		/// </summary>
		protected override void UpdateClipScan()
		{
			if(m_oClipScan == null)
			{
				m_oClipScan = ClipProcess.GetClipScan(m_oBackgroundGraphics.Clip, m_oMatrixElements);
			}
		}

		#endregion

		#region Interops

		/// <summary>
		/// Raw access and device contexts always come from the background Graphics; the foreground
		/// is never exposed here.
		/// </summary>
		public override Graphics RawGraphics
		{
			get
			{
				return m_oBackgroundGraphics;
			}
		}

		/// <summary>
		/// GetHdc must be followed by ReleaseHdc with the returned handle before the background
		/// Graphics is used for drawing again.
		/// </summary>
		public override IntPtr GetHdc()
		{
			return m_oBackgroundGraphics.GetHdc();
		}

		public override void ReleaseHdc(IntPtr pHdc)
		{
			m_oBackgroundGraphics.ReleaseHdc(pHdc);
		}
		#endregion

		/// <summary>
		/// Replaces m_oSMaskData with a full-size horizontal ramp: each byte is column * 255 /
		/// width, so a 100-pixel-wide bitmap stores 127 at column 50, and every row holds the same
		/// values.
		/// </summary>
		public void MakeFackSMask()
		{
			m_oSMaskData = new byte[m_oBackgroundRect.Width * m_oBackgroundRect.Height];

			for(int y = m_oBackgroundRect.Height -1;y >=0;y--)
			{
				byte c = (byte)((y* 255)/m_oBackgroundRect.Height);
				int offset = m_oBackgroundRect.Width * y;
				for(int x=0;x<m_oBackgroundRect.Width;x++)
				{
					c = (byte)((x* 255)/m_oBackgroundRect.Width);
					m_oSMaskData[offset+x] = c;
				}
			}
			
		}
	}
}
