using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	/// <summary>
	/// A bitmap made of horizontal stripes, each its own IRenderableBitmapGDI. Every draw path
	/// works one stripe at a time, so no single GDI+ call has to handle the whole image.
	/// </summary>
	public class StripedBitmapGDI : StripedBitmap<IRenderableBitmapGDI>, IRenderableBitmapGDI
	{
		public StripedBitmapGDI( List<Stripe<IRenderableBitmapGDI>> stripes, int width, int height )
			: base( PDFGraphicsFactoryGDI.Instance, stripes, width, height )
		{
		}

		/// <summary>
		/// Copy constructor, used in Clone function
		/// </summary>
		private StripedBitmapGDI( StripedBitmapGDI copy )
			: base( copy )
		{ }

		/// <summary>
		/// Clone this image, used to help a downsample thread take ownership of the image
		/// </summary>
		public override IRenderableBitmap Clone( )
		{
			return new StripedBitmapGDI( this );
		}

		#region Draw

		/// <summary>
		/// Draw the bitmap in parts to prevent running out of resources (OutOfMemory on Graphics.DrawImage).
		/// </summary>
		/// <param name="pProgressUpdate">Optional callback executed after each stripe is drawn</param>
		public void Draw( Graphics pGraphics, BBRectangle pBitmapRect, Action pProgressUpdate = null, CancellationToken? pCancel = null )
		{ this.Draw( pGraphics, pBitmapRect, null, pProgressUpdate, pCancel ); }
			
		/// <summary>
		/// Draw the bitmap in parts to prevent running out of resources (OutOfMemory on Graphics.DrawImage).
		/// </summary>
		/// <param name="pProgressUpdate">Optional callback executed after each stripe is drawn</param>
		public void Draw( Graphics pGraphics, BBRectangle pBitmapRect, ImageAttributes ia, Action pProgressUpdate = null, CancellationToken? pCancel = null )
		{
			// Graphics.Transform returns a copy, so this keeps the caller's transform. The finally
			// block puts it back after a cancel, an early return or an exception.
			Matrix originalTransform = pGraphics.Transform;

			try
			{
				using( Matrix imageTransform = _transform.ToGDI( ) )
				{ pGraphics.MultiplyTransform( imageTransform ); }

				// A snapshot of the caller's transform combined with this bitmap's transform. It
				// is used only to map stripe corners for the visibility test.
				BBMatrix tempTransform;
				using( Matrix combinedTransform = pGraphics.Transform )
				{ tempTransform = new BBMatrix( combinedTransform.Elements ); }
				foreach( var stripe in _stripes )
				{
					// Checked before each stripe. Stripes already drawn stay on the surface.
					if( pCancel != null && pCancel.Value.IsCancellationRequested )
					{ return; }

					//Only draw if it pBitmapRect is empty or intersects
					if( !pBitmapRect.IsEmpty )
					{
						// The transform may rotate or skew, so the test uses the axis-aligned box
						// around the four mapped corners. A stripe whose box touches pBitmapRect
						// is drawn even if its pixels do not.
						BBPointF[] pts = stripe.DrawPoints;
						tempTransform.TransformPoints( pts );
						BBRectangleF bounds = PDFRectangle.GetBoundingRectNoneOrthogonal( pts );
						if( bounds.IntersectsWith( pBitmapRect ) )
						{
							// The stripe gets an empty rect, so it draws whole without its own
							// test; culling was already done here.
							stripe.Bitmap.Draw( pGraphics, BBRectangle.Empty, ia, pProgressUpdate, pCancel );
						}
					}
					else
					{
						stripe.Bitmap.Draw( pGraphics, BBRectangle.Empty, ia, pProgressUpdate, pCancel );
					}

					// Progress fires once per stripe, drawn or skipped. No progress is reported
					// after a cancel. The callback is also handed to each stripe's Draw, so it can
					// fire more than once per stripe.
					if( pProgressUpdate != null )
					{
						if( pCancel != null && pCancel.Value.IsCancellationRequested )
						{ return; }

						pProgressUpdate.Invoke( );
					}
				}
			}
			finally
			{
				pGraphics.Transform = originalTransform;
				originalTransform.Dispose( );
			}
		}

		/// <summary>
		/// Draw the bitmap in parts to prevent running out of resources (OutOfMemory on Graphics.DrawImage).
		/// </summary>
		/// <param name="pProgressUpdate">Optional callback executed after each stripe is drawn</param>
		public void Draw( Graphics pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null )
		{
			// Saved so the temporary placement on _position is undone even if drawing throws.
			BBPointF[] bounds = this.DrawPoints;
			try
			{
				// Corners in the order bottom-left, bottom-right, top-left (y down). For example,
				// rect 10,20,100,50 gives (10,70), (110,70), (10,20).
				_position.ResetPoints( new []
				{
					new BBPointF( pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height ),
					new BBPointF( pDrawToRect.X + pDrawToRect.Width, pDrawToRect.Y + pDrawToRect.Height ),
					new BBPointF( pDrawToRect.X, pDrawToRect.Y )
				} );

				Draw( pGraphics, pBitmapRect, pProgressUpdate, pCancel );
			}
			finally { _position.ResetPoints( bounds ); }
		}

		#endregion

		#region DrawTo

		/// <summary>
		/// Draws only one stripe. The index is clamped to 0..Count-1, so -3 draws the first stripe
		/// and Count+5 the last. At least one stripe is required.
		/// </summary>
		public void DrawToOne( APDFGraphics pPDFGraphics, float[] pElements, DimParams pDimParams, int pIndex )
		{
			if( pIndex < 0 )
			{ pIndex = 0; }
			else if( pIndex >= _stripes.Count )
			{ pIndex = _stripes.Count - 1; }
			// The caller's matrix and this bitmap's transform are combined once, and every stripe
			// draws through the result.
			float[] transform = GraphicUtil.MatrixMultiply( pElements, _transform.Elements );

			var stripe = _stripes[pIndex];

			bool doneSomething = true;

			BBRectangle[] clipRects = ( pPDFGraphics as PDFGraphicsGDI ).ClipScan;
			// Culling happens only when the clip is a single rectangle. With zero or several
			// rectangles there is no test, and the stripe is always drawn.
			if( clipRects.Length == 1 )
			{
				BBPointF[] pts = stripe.DrawPoints;
				GraphicUtil.TransformPoints( transform, pts );
				// Rounded to integer bounds so it can be compared with the integer clip rectangle.
				BBRectangle bounds = BBRectangle.Ceiling( PDFRectangle.GetBoundingRectNoneOrthogonal(pts) );

				if(!clipRects[0].IntersectsWith( bounds ) )
				{
					doneSomething = false;
				}
			}
			if(doneSomething)
			{
				stripe.Bitmap.DrawTo( pPDFGraphics, transform, pDimParams, null, CancellationToken.None, PixelSnapMode.Grow );
			}
		}

		/// <param name="pElements">Our bitmap is 0,1 (bottom left = 0,0), pElements should have been modified (downstream) to account for this</param>
		public void DrawTo( APDFGraphics pPDFGraphics, float[] pElements, DimParams pDimParams, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow )
		{
			float[] transform = GraphicUtil.MatrixMultiply( pElements, _transform.Elements );

			foreach( var stripe in _stripes )
			{
				bool doneSomething = true;

				BBRectangle[] clipRects = ( pPDFGraphics as PDFGraphicsGDI ).ClipScan;
				if( clipRects.Length == 1 )
				{
					BBPointF[] pts = stripe.DrawPoints;
					GraphicUtil.TransformPoints( transform, pts );
					BBRectangle bounds = BBRectangle.Ceiling( PDFRectangle.GetBoundingRectNoneOrthogonal( pts ) );

					if( !clipRects[0].IntersectsWith( bounds ) )
					{
						doneSomething = false;
					}
				}
				if(doneSomething)
				{
					// Cancellation is checked only before stripes that will be drawn. Culled
					// stripes cost nothing and still report progress below.
					if( pCancel != null && pCancel.Value.IsCancellationRequested )
					{ return; }

					stripe.Bitmap.DrawTo( pPDFGraphics, transform, pDimParams, pProgressUpdate, pCancel, pSnapMode );
				}

				// One progress call per stripe, including culled ones, so the count of calls
				// matches the stripe count.
				if( pProgressUpdate != null )
				{
					if( pCancel != null && pCancel.Value.IsCancellationRequested )
					{ return; }

					pProgressUpdate.Invoke( );
				}
			}
		}

		/// <param name="pDrawToRect">In prescaled PDF points</param>
		public void DrawTo( APDFGraphics pPDFGraphics, BBRectangleF pDrawToRect, DimParams pDimParams, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
		{
			// Maps the unit square (origin at bottom left) onto pDrawToRect with y flipped. For
			// rect 10,20,100,50, (0,0) goes to (10,70) and (1,1) to (110,20).
			float[] elements = new []
			{
				pDrawToRect.Width,		0,						0,
				-pDrawToRect.Height,	pDrawToRect.X,
				pDrawToRect.Y+pDrawToRect.Height 
			};

			// Prefixed with the current graphics transform, because pDrawToRect is in prescaled
			// PDF points.
			float[] transform = GraphicUtil.MatrixMultiply( pPDFGraphics.TransformElements, elements );

			DrawTo( pPDFGraphics, transform, pDimParams, pProgressUpdate, pCancel, pSnapMode );
		}

		#endregion

		#region DrawUnscaled

		/// <summary>
		/// Stripes are placed last to first, each below the ones already drawn. For heights
		/// 100,100,50, relative to pPoint the last stripe goes at y 0, the middle at 50 and the first at 150.
		/// </summary>
		public void DrawUnscaled( APDFGraphics pGraphics, BBPoint pPoint )
		{
			// Set on the caller's graphics and not restored afterwards.
			pGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
			int sumHeights = 0;
			for( int i = _stripes.Count -1; i >= 0; --i )
			{
				var stripe = _stripes[i];
				int height = stripe.Height;
			
				stripe.Bitmap.DrawUnscaled( pGraphics, new BBPoint( pPoint.X, pPoint.Y + sumHeights ) );
				sumHeights += height;
			}
		}

		/// <summary>
		/// Same stacking as DrawUnscaled, offset by point.
		/// </summary>
		public void DrawUnscaledMaskedColorDebugOnly( APDFGraphics g, BBPoint point, BBColor c )
		{
			g.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
			int sumHeights = 0;
			for( int i = _stripes.Count - 1; i >= 0; --i )
			{
				var stripe = _stripes[i];
				int height = stripe.Height;

				stripe.Bitmap.DrawUnscaledMaskedColorDebugOnly( g, new BBPoint( point.X, point.Y + sumHeights ), c );
				sumHeights += height;
			}
		}

		public void DrawUnscaledMaskedColorDebugOnly( APDFGraphics g, BBColor c )
		{
			g.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
			int sumHeights = 0;
			for( int i = _stripes.Count - 1; i >= 0; --i )
			{
				var stripe = _stripes[i];
				int height = stripe.Height;

				stripe.Bitmap.DrawUnscaledMaskedColorDebugOnly( g, new BBPoint( 0, sumHeights ), c );
				sumHeights += height;
			}
		}

		#endregion

		/// <summary>
		/// Same single-rectangle culling as DrawTo, but without cancellation or progress.
		/// </summary>
		public void DrawMask( APDFGraphics pPDFGraphics, float[] pElements )
		{
			float[] transform = GraphicUtil.MatrixMultiply( pElements, _transform.Elements );

			foreach( var stripe in _stripes )
			{
				//Make sure the mask is in the drawingrect
				bool doneSomething = true;

				BBRectangle[] clipRects = ( pPDFGraphics as PDFGraphicsGDI ).ClipScan;
				if( clipRects.Length == 1 )
				{
					BBPointF[] pts = stripe.DrawPoints;
					GraphicUtil.TransformPoints( transform, pts );
					BBRectangle bounds = BBRectangle.Ceiling( PDFRectangle.GetBoundingRectNoneOrthogonal( pts ) );

					if( !clipRects[0].IntersectsWith( bounds ) )
					{
						doneSomething = false;
					}
				}
				if(doneSomething)
				{
					stripe.Bitmap.DrawMask( pPDFGraphics, transform );
				}
			}
		}

		/// <summary>
		/// This bitmap's own transform only, without any caller matrix.
		/// </summary>
		public float[] TransformElements { get { return _transform.Elements; } }

		/// <summary>
		/// The fill colour of an image mask: entry 0 of the palette of the first stripe that is a DrawImageTiny
		/// (every stripe of a mask carries the same colour), else white.
		/// </summary>
		public int GetMaskFillColor()
		{
			foreach( var stripe in _stripes )
			{
				if( stripe.Bitmap is DrawImageTiny drawImageTiny && drawImageTiny.PaletteEntries != null )
				{
					return drawImageTiny.PaletteEntries[0];
				}
			}
			return BBColor.White.ColorInt;
		}
	}
}
