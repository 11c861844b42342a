/*
 * Draws a raster image onto a Direct2D device context through SharpDX, on top of the storage,
 * cloning and bitmap conversion inherited from DrawImageTiny. Draw turns the image into a
 * temporary SharpDX bitmap and measures how many device pixels one image pixel covers under the
 * current transform. From that scale it picks nearest-neighbour, linear or high-quality cubic
 * interpolation. When the orthogonal type of the draw points is not None, the bitmap fills their
 * bounding rectangle. Otherwise the context transform is briefly replaced by one that maps the
 * image rectangle onto the points. The context transform and the temporary bitmap are restored and
 * released in finally blocks.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;

using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX;

using SharpDX;
using SharpDX.Direct2D1;

using Bitmap = System.Drawing.Bitmap;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Rectangle = System.Drawing.Rectangle;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		private int ColIndexCount;
		private int _lastPALIndex;
		private int[] _palIndexes;

		/// <summary>
		/// Initializes a DrawImageNormal2 object.
		/// </summary>
		/// <param name="pWidth">The width.</param>
		/// <param name="pHeight">The height.</param>
		/// <param name="pPixelFormat">The pixel format.</param>
		public DrawImageNormal2(int pWidth, int pHeight, PixelFormat pPixelFormat) : base(pWidth, pHeight, pPixelFormat) 
        { 
        }

		public DrawImageNormal2(int pWidth, int pHeight, int pStride, PixelFormat pPixelFormat, int[] pPalette, byte[] pData)
			: base(pWidth, pHeight, pStride, pPixelFormat, pPalette, pData)
		{ 
		}

		public static DrawImageNormal2 FromBitmap(Bitmap pBitmap)
		{
			return new DrawImageNormal2(pBitmap);
		}

		// Created from pBitmap
		protected DrawImageNormal2(Bitmap pBitmap) : base(pBitmap) { }

		public DrawImageNormal2(DrawImageNormal2 pDitSource, bool pFullClone)
			: base(pDitSource, pFullClone)
		{
		}

		/// <summary>
		/// Passes false for pFullClone, so this copy follows the base copy constructor's non-full
		/// path; use Clone(true) for a full copy.
		/// </summary>
		public override object Clone()
		{
			return new DrawImageNormal2(this, false);
		}

		public override ADrawImage Clone(bool pFullClone)
		{
			return new DrawImageNormal2(this, pFullClone);
		}

		public override void UnlockBits()
		{
			base.UnlockBits();
		}

        public override void Draw(DeviceContext pGraphics, Rectangle pBitmapRect)
        {
            OrthogonalEnum eOrthogonalType = PDFRectangle.GetOrthogonalEnum(m_oDrawPoints);

            Bitmap1 sharpDXImageRef = GetSharpDXImage(pGraphics, eOrthogonalType);
            if (sharpDXImageRef != null)
            {
                try
                {
                    // The draw points are mapped to device space so the scale reflects the current
                    // zoom. As the placement matrix below uses them, point 1 lies along the image
                    // width from point 0 and point 2 along its height.
                    Matrix3x2 m = pGraphics.Transform;
                    Vector2 v1 = Matrix3x2.TransformPoint(m, new Vector2(m_oDrawPoints[0].X, m_oDrawPoints[0].Y));
                    Vector2 v2 = Matrix3x2.TransformPoint(m, new Vector2(m_oDrawPoints[1].X, m_oDrawPoints[1].Y));
                    Vector2 v3 = Matrix3x2.TransformPoint(m, new Vector2(m_oDrawPoints[2].X, m_oDrawPoints[2].Y));

                    float diff1 = Vector2.Distance(v1, v2);
                    float diff2 = Vector2.Distance(v1, v3);
                    // Scale along the longer image side, in device pixels per image pixel. For
                    // example, a 100x50 image whose width edge spans 150 device pixels gives 150 /
                    // 100 = 1.5.
                    float minDiff = m_iWidth > m_iHeight ? diff1 / m_iWidth : diff2 / m_iHeight;

                    if (eOrthogonalType != OrthogonalEnum.None)
                    {
                        SharpDX.RectangleF oDestinationRect = SharpDXUtil.GetBoundingRect(m_oDrawPoints);
                        // An exact 1:1 scale or an upscale of 2 or more keeps hard pixel edges.
                        // Scales above 1 and below 2, such as 1.5, use linear filtering, and
                        // downscales use cubic filtering. A NaN scale matches no branch and draws
                        // nothing.
                        if (minDiff == 1 || minDiff >= 2)
                        {
                            pGraphics.DrawBitmap(sharpDXImageRef, oDestinationRect, 1f, InterpolationMode.NearestNeighbor, null, null);
                        }
                        // Antialias
                        else if (minDiff > 1)
                        {
                            pGraphics.DrawBitmap(sharpDXImageRef, oDestinationRect, 1f, InterpolationMode.Linear, null, null);
                        }
                        else if (minDiff < 1)
                        {
                            pGraphics.DrawBitmap(sharpDXImageRef, oDestinationRect, 1f, InterpolationMode.HighQualityCubic, null, null);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Builds the affine map that sends the corners of the 0,0,width,height
                            // rectangle to draw points 0, 1 and 2, which covers rotation and skew.
                            System.Drawing.Drawing2D.Matrix oPlacement = new System.Drawing.Drawing2D.Matrix(new System.Drawing.RectangleF(0f, 0f, m_iWidth, m_iHeight), m_oDrawPoints);
                            float[] elements = oPlacement.Elements;
                            oPlacement.Dispose();
                            // Near-zero entries are snapped to exactly 0 so that rounding noise
                            // does not add a tiny rotation or offset. The six elements follow the
                            // same m11, m12, m21, m22, dx, dy order the Matrix3x2 constructor
                            // expects.
                            for (int i = 0; i < 6; i++)
                            {
                                if (Math.Abs(elements[i]) < 1e-05)
                                {
                                    elements[i] = 0f;
                                }
                            }
                            Matrix3x2 oImageTransform = new Matrix3x2(elements);
                            // Multiplying in this order applies the image placement first and then
                            // the existing page transform.
                            pGraphics.Transform = oImageTransform * m;

                            if (minDiff == 1 || minDiff >= 2)
                            {
                                pGraphics.DrawImage(sharpDXImageRef, InterpolationMode.NearestNeighbor, CompositeMode.SourceOver);
                            }
                            // Antialias
                            else if (minDiff > 1)
                            {
                                pGraphics.DrawImage(sharpDXImageRef, InterpolationMode.Linear, CompositeMode.SourceOver);
                            }
                            else if (minDiff < 1)
                            {
                                pGraphics.DrawImage(sharpDXImageRef, InterpolationMode.HighQualityCubic, CompositeMode.SourceOver);
                            }
                        }
                        finally
                        {
                            // Restores the caller's transform even if drawing throws, so later
                            // drawing on this context is not placed with the image matrix.
                            pGraphics.Transform = m;
                        }
                    }
                }
                finally
                {
                    // The SharpDX bitmap is created for each Draw call and released here,
                    // including when drawing fails.
                    sharpDXImageRef.Dispose();
                }
            }
        }

	}
}
