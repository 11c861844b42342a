using System;
using System.Drawing;

namespace Mirilix.Core.Utilities.Extensions
{
	public static class RectangleFExtensions
	{
		// Reference points
		public static PointF CenterPoint(this RectangleF source)
		{
			var result = new PointF()
			{
				X = source.Left + source.Width / 2,
				Y = source.Top + source.Height / 2
			};
			return result;
		}

		public static PointF TopLeft(this RectangleF source)
		{
			var result = new PointF()
			{
				X = source.Left,
				Y = source.Top
			};
			return result;
		}

		public static PointF TopRight(this RectangleF source)
		{
			var result = new PointF()
			{
				X = source.Right,
				Y = source.Top
			};
			return result;
		}

		public static PointF BottomRight(this RectangleF source)
		{
			var result = new PointF()
			{
				X = source.Right,
				Y = source.Bottom
			};
			return result;
		}

		public static PointF BottomLeft(this RectangleF source)
		{
			var result = new PointF()
			{
				X = source.Left,
				Y = source.Bottom
			};
			return result;
		}
		
		// Determines how much the bounds of the rectangle should be moved/resized on a specific axis
		// positive value = movement to left/top, negative value = movement to right/bottom
		public static RectangleF ExtendRight(this RectangleF source, float changeInWidth)
		{
			RectangleF result = source;
			result.Inflate(changeInWidth / 2, (float)0);
			result.Offset(changeInWidth / 2, (float)0);
			return result;
		}

		public static RectangleF ContractRight(this RectangleF source, float changeInWidth)
		{
			RectangleF result = source;
			result.Inflate(-changeInWidth / 2, (float)0);
			result.Offset(-changeInWidth / 2, (float)0);
			return result;
		}

		public static RectangleF ExtendLeft(this RectangleF source, float changeInWidth)
		{
			RectangleF result = source;
			result.Inflate(changeInWidth / 2, (float)0);
			result.Offset(-changeInWidth / 2, (float)0);
			return result;
		}

		public static RectangleF ContractLeft(this RectangleF source, float changeInWidth)
		{
			RectangleF result = source;
			result.Inflate(-changeInWidth / 2, (float)0);
			result.Offset(changeInWidth / 2, (float)0);
			return result;
		}


		// Determines how much the bounds of the rectangle should be moved/resized on a specific axis
		// positive value = movement to left/top, negative value = movement to right/bottom
		public static RectangleF ExtendTop(this RectangleF source, float changeInHeight)
		{
			RectangleF result = source;
			result.Inflate(0, changeInHeight / 2);
			result.Offset(0, -changeInHeight / 2);
			return result;
		}

		public static RectangleF ContractTop(this RectangleF source, float changeInHeight)
		{
			RectangleF result = source;
			result.Inflate(0, -changeInHeight / 2);
			result.Offset(0, changeInHeight / 2);
			return result;
		}

		public static RectangleF ExtendBottom(this RectangleF source, float changeInHeight)
		{
			RectangleF result = source;
			result.Inflate(0, changeInHeight / 2);
			result.Offset(0, changeInHeight / 2);
			return result;
		}

		public static RectangleF ContractBottom(this RectangleF source, float changeInHeight)
		{
			RectangleF result = source;
			result.Inflate(0, -changeInHeight / 2);
			result.Offset(0, -changeInHeight / 2);
			return result;
		}

		// Determines how much to scale the rectangle by (relative to existing rectangle).
		// Scaling is with respect to the axial orientation.  
		// Scale of 1 means zoom back to original size.
		// Scale of .5 means to zoom to half the width/height
		public static RectangleF ScaleAtCenter(this RectangleF source, float scale)
		{
			RectangleF result = source;
			var deltaWidth = result.Width * Math.Abs(scale - 1);
			var deltaHeight = result.Height * Math.Abs(scale - 1);
			var inflateWidth = deltaWidth / 2;
			var inflateHeight = deltaHeight / 2;
			if (scale < 1)
			{
				inflateHeight *= -1;
				inflateWidth *= -1;
			}
			result.Inflate(inflateWidth, inflateHeight);
			return result;
		}

		public static RectangleF ScaleAtTopLeft(this RectangleF source, float scale)
		{
			var originalTopLeft = source.TopLeft();
			var newRectangle = source.ScaleAtCenter(scale);
			var newTopLeft = newRectangle.TopLeft();
			var offsetFromTopLeft = new PointF()
			{
				X = originalTopLeft.X - newTopLeft.X,
				Y = originalTopLeft.Y - newTopLeft.Y
			};
			newRectangle.Offset(offsetFromTopLeft);
			return newRectangle;
		}

		public static RectangleF CreateCenteredRectangleFrom(this RectangleF source, SizeF size)
		{
			var centerPoint = source.CenterPoint();
			var result = new RectangleF(centerPoint, SizeF.Empty);	// by default, these are going to be sized to 0x0
			result.Inflate(size.Width / 2, size.Height / 2);		// must inflate to fit above 'size'
			return result;		
		}
	}
}
