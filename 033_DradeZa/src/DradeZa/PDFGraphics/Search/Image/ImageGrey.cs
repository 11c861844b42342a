/*
 * Holds an 8-bit greyscale raster in one byte array whose rows are padded to a multiple of four
 * bytes, plus a table of row start offsets that every pixel routine uses to reach a row. The
 * transforms (quarter turns, mirror, flip, transpose, crop, 2x downsample and a plus-shaped
 * minimum filter) each build and return a new instance and leave this one unchanged. Arbitrary
 * rotation chains ShearScale passes on rows, with Transpose between them so that the next pass
 * works on the other axis. Conversion to a 32-bit Bitmap is what file saving uses. Lower byte
 * values are darker, and 255 is the background that Clear, Dilation and ShearScale start from.
 */
using System;

namespace DradeZa.PDFGraphics.Search.Image
{
	public class ImageGrey
	{
		private int _Width;
		private int _Height;
		/// <summary>
		/// Row stride in bytes: Width rounded up to a multiple of four, so any bytes past Width in
		/// a row are padding.
		/// </summary>
		private int _ByteWidth;
		/// <summary>
		/// Null when Width or Height is zero; otherwise ByteWidth*Height bytes, with row y starting
		/// at RowsIndexes[y].
		/// </summary>
		private byte[] _Data;
		private int _DataSize;
		/// <summary>
		/// Byte offset of each row's first pixel in Data, filled by BuildRowsIndexes.
		/// </summary>
		private int[] _RowsIndexes;

		public static byte WHITE = 254;

		public int Width
		{
			get
			{
				return this._Width;
			}
			protected set
			{
				this._Width = value;
			}
		}

		public int Height
		{
			get
			{
				return this._Height;
			}
			protected set
			{
				this._Height = value;
			}
		}

		public int ByteWidth
		{
			get
			{
				return this._ByteWidth;
			}
			protected set
			{
				this._ByteWidth = value;
			}
		}

		public byte[] Data
		{
			get
			{
				return this._Data;
			}
			protected set
			{
				this._Data = value;
			}
		}

		public int DataSize
		{
			get
			{
				return this._DataSize;
			}
			protected set
			{
				this._DataSize = value;
			}
		}

		public int[] RowsIndexes
		{
			get
			{
				return this._RowsIndexes;
			}
			protected set
			{
				this._RowsIndexes = value;
			}
		}

		public ImageGrey(int width, int height)
		{
			// Negative sizes are clamped to zero rather than rejected.
			this.Width = ((width < 0) ? 0 : width);
			this.Height = ((height < 0) ? 0 : height);
			// Rounds up to a whole number of 4-byte groups, e.g. width 5 gives (5+3)/4*4 = 8 and
			// width 8 stays 8.
			this.ByteWidth = (this.Width + 3) / 4 * 4;
			this.DataSize = this.ByteWidth * this.Height;
			this.Data = null;
			if (this.DataSize > 0)
			{
				this.Data = new byte[this.ByteWidth * this.Height];
			}
			// Must run after ByteWidth and Height are set, because it reads both.
			this.BuildRowsIndexes();
		}

		public void Clear()
		{
			this.SetToValue(255);
		}

		/// <summary>
		/// Writes only the first Width bytes of each row and leaves the padding bytes as they were.
		/// </summary>
		public unsafe void SetToValue(byte val)
		{
			fixed (byte* ptr = this.Data)
			{
				int width = this.Width;
				int height = this.Height;
				for (int i = 0; i < height; i++)
				{
					byte* ptr2 = ptr + this.RowsIndexes[i];
					for (int j = 0; j < width; j++)
					{
						byte* ptr3 = ptr2;
						ptr2 = ptr3 + 1;
						*ptr3 = val;
					}
				}
			}
		}

		/// <summary>
		/// Copies each grey byte into blue, green and red with full alpha. The destination pointer
		/// advances by the bitmap's Stride, which need not equal ByteWidth. The caller owns the
		/// returned Bitmap and must dispose it, as SaveImage does.
		/// </summary>
		public unsafe System.Drawing.Bitmap Image2Bitmap()
		{
			int width = this.Width;
			int height = this.Height;
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			byte* ptr;
			byte* ptr2 = ptr = (byte*)(void*)bitmapData.Scan0;
			fixed (byte* ptr3 = this.Data)
			{
				for (int i = 0; i < height; i++)
				{
					byte* ptr4 = ptr3 + this.RowsIndexes[i];
					byte* ptr5 = ptr2;
					for (int j = 0; j < width; j++)
					{
						byte* ptr6 = ptr4;
						ptr4 = ptr6 + 1;
						byte b = *ptr6;
						// Format32bppArgb stores bytes in memory as B, G, R, A, so offset 3 is
						// alpha.
						ptr5[3] = 255;
						ptr5[2] = b;
						ptr5[1] = b;
						*ptr5 = b;
						ptr5 = ptr5 + 4;
					}
					ptr2 += bitmapData.Stride;
				}
			}
			bitmap.UnlockBits(bitmapData);
			return bitmap;
		}

		public void SaveImage(string fileName)
		{
			System.Drawing.Bitmap bitmap = this.Image2Bitmap();
			try
			{
				bitmap.Save(fileName);
			}
			finally
			{
				bitmap.Dispose();
			}
		}

		/// <summary>
		/// Source row i goes to output row height-1-i and is written from its right end backwards,
		/// so pixel (x, y) lands at (Width-1-x, Height-1-y).
		/// </summary>
		public unsafe ImageGrey Rotate180()
		{
			ImageGrey imageGrey = new ImageGrey(this.Width, this.Height);
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				int width = this.Width;
				int height = this.Height;
				int i = 0;
				int num = height - 1;
				while (i < height)
				{
					byte* ptr3 = ptr + this.RowsIndexes[i];
					// Starts one past the row's last pixel because the pointer is decremented
					// before each write.
					byte* ptr4 = ptr2 + imageGrey.RowsIndexes[num] + width;
					for (int j = 0; j < width; j++)
					{
						byte* ptr5 = --ptr4;
						byte* ptr6 = ptr3;
						ptr3 = ptr6 + 1;
						*ptr5 = *ptr6;
					}
					i++;
					num--;
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// The output is Height wide and Width tall; source (x, y) goes to output row x, column
		/// Height-1-y. For example, in a 3x2 image pixel (0, 0) lands at row 0, column 1 (top
		/// right), which is a clockwise quarter turn with y pointing down.
		/// </summary>
		public unsafe ImageGrey Rotate90()
		{
			ImageGrey imageGrey = new ImageGrey(this.Height, this.Width);
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				int width = this.Width;
				int height = this.Height;
				int num = 0;
				int num2 = height - 1;
				while (num < height)
				{
					byte* ptr3 = ptr + this.RowsIndexes[num];
					int num3 = 0;
					int num4 = 0;
					while (num3 < width)
					{
						byte* ptr4 = ptr2 + imageGrey.RowsIndexes[num4];
						ptr4[num2] = ptr3[num3];
						num3++;
						num4++;
					}
					num++;
					num2--;
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// Source (x, y) goes to output row Width-1-x, column y. For example, in a 3x2 image pixel
		/// (0, 0) lands at row 2, column 0 (bottom left), which is a counterclockwise quarter turn.
		/// </summary>
		public unsafe ImageGrey Rotate270()
		{
			ImageGrey imageGrey = new ImageGrey(this.Height, this.Width);
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				int width = this.Width;
				int height = this.Height;
				int num = 0;
				int num2 = 0;
				while (num < height)
				{
					byte* ptr3 = ptr + this.RowsIndexes[num];
					int num3 = 0;
					int num4 = width - 1;
					while (num3 < width)
					{
						byte* ptr4 = ptr2 + imageGrey.RowsIndexes[num4];
						ptr4[num2] = ptr3[num3];
						num3++;
						num4--;
					}
					num++;
					num2++;
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// Reverses pixel order within each row and keeps row order, so (x, y) goes to (Width-1-x,
		/// y).
		/// </summary>
		public unsafe ImageGrey Mirror()
		{
			ImageGrey imageGrey = new ImageGrey(this.Width, this.Height);
			int height = this.Height;
			int width = this.Width;
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				for (int i = 0; i < height; i++)
				{
					byte* ptr3 = ptr + this.RowsIndexes[i];
					byte* ptr4 = ptr2 + imageGrey.RowsIndexes[i] + width;
					for (int j = 0; j < width; j++)
					{
						byte* ptr5 = --ptr4;
						byte* ptr6 = ptr3;
						ptr3 = ptr6 + 1;
						*ptr5 = *ptr6;
					}
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// Copies each row unchanged to row height-1-i, so (x, y) goes to (x, Height-1-y).
		/// </summary>
		public unsafe ImageGrey Flip()
		{
			ImageGrey imageGrey = new ImageGrey(this.Width, this.Height);
			int height = this.Height;
			int width = this.Width;
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				for (int i = 0; i < height; i++)
				{
					byte* ptr3 = ptr + this.RowsIndexes[i];
					byte* ptr4 = ptr2 + imageGrey.RowsIndexes[height - 1 - i];
					for (int j = 0; j < width; j++)
					{
						byte* ptr5 = ptr4;
						ptr4 = ptr5 + 1;
						byte* ptr6 = ptr3;
						ptr3 = ptr6 + 1;
						*ptr5 = *ptr6;
					}
				}
			}
			return imageGrey;
		}

		public unsafe ImageGrey Cut(System.Drawing.Rectangle pRect)
		{
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
			// Clipping to the image means a rectangle that lies partly outside gives a smaller
			// result. With no overlap the intersection is Rectangle.Empty and the result is a 0x0
			// image with null Data.
			rectangle = System.Drawing.Rectangle.Intersect(rectangle, pRect);
			int width = rectangle.Width;
			int height = rectangle.Height;
			int x = rectangle.X;
			int y = rectangle.Y;
			ImageGrey imageGrey = new ImageGrey(width, height);
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				for (int i = 0; i < height; i++)
				{
					// Output pixel (j, i) comes from source pixel (x+j, y+i).
					byte* ptr3 = ptr + this.RowsIndexes[i + y];
					byte* ptr4 = ptr2 + imageGrey.RowsIndexes[i];
					for (int j = 0; j < width; j++)
					{
						ptr4[j] = ptr3[x + j];
					}
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// Copies whole rows four bytes at a time, padding included. This relies on ByteWidth being
		/// a multiple of four and on both images sharing it; e.g. width 5 copies at j=0 and j=4, 8
		/// bytes, which equals ByteWidth.
		/// </summary>
		public unsafe ImageGrey Clone()
		{
			ImageGrey imageGrey = new ImageGrey(this.Width, this.Height);
			int width = this.Width;
			int height = this.Height;
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				for (int i = 0; i < height; i++)
				{
					int* ptr3 = (int*)(ptr + this.RowsIndexes[i]);
					int* ptr4 = (int*)(ptr2 + imageGrey.RowsIndexes[i]);
					int j = 0;
					while (j < width)
					{
						int* ptr5 = ptr4;
						ptr4 = ptr5 + 1;
						int* ptr6 = ptr3;
						ptr3 = ptr6 + 1;
						*ptr5 = *ptr6;
						j += 4;
					}
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// Only y passes through an array lookup that rejects out-of-range values; x is added as a
		/// raw offset, so the caller must keep it in 0..Width-1.
		/// </summary>
		public unsafe byte GetPixel(int x, int y)
		{
			byte result = default(byte);
			fixed (byte* ptr = this.Data)
			{
				byte* ptr2 = ptr + this.RowsIndexes[y];
				result = ptr2[x];
			}
			return result;
		}

		/// <summary>
		/// Same bounds rule as GetPixel; returns the value just written.
		/// </summary>
		public unsafe byte SetPixel(int x, int y, byte val)
		{
			fixed (byte* ptr = this.Data)
			{
				byte* ptr2 = ptr + this.RowsIndexes[y];
				ptr2[x] = val;
			}
			return val;
		}

		/// <summary>
		/// Each output pixel becomes the minimum of its source value and the source values of its
		/// left, right, upper and lower neighbours, so dark areas grow by one pixel in a plus
		/// shape. It works by scattering: the output starts at 255, and each source pixel is folded
		/// by Math.Min into its own position and its neighbours. Interior pixels are handled first,
		/// then the borders in separate passes.
		/// </summary>
		public unsafe ImageGrey Dilation()
		{
			int width = this.Width;
			int height = this.Height;
			ImageGrey imageGrey = new ImageGrey(width, height);
			imageGrey.SetToValue(255);
			byte[] array = new byte[512];
			array[0] = 0;
			for (int i = 1; i < 512; i++)
			{
				array[i] = 255;
			}
			fixed (byte* data = this.Data, ptr = imageGrey.Data)
			{
				byte* ptr2 = data;
				byte* ptr3 = ptr;
				int num2;
				for (num2 = 1; num2 < height - 1; num2++)
				{
					// The three output row pointers (above, current, below) start at column 1
					// beside the source pointer, so ptr5[-1] and ptr5[1] reach columns num-1 and
					// num+1.
					byte* ptr4 = ptr3 + imageGrey.RowsIndexes[num2 - 1] + 1;
					byte* ptr5 = ptr3 + imageGrey.RowsIndexes[num2] + 1;
					byte* ptr6 = ptr3 + imageGrey.RowsIndexes[num2 + 1] + 1;
					byte* ptr7 = ptr2 + this.RowsIndexes[num2] + 1;
					for (int num = 1; num < width - 1; num++)
					{
						*ptr5 = Math.Min(*ptr5, *ptr7);
						ptr5[-1] = Math.Min(ptr5[-1], *ptr7);
						ptr5[1] = Math.Min(ptr5[1], *ptr7);
						*ptr4 = Math.Min(*ptr4, *ptr7);
						*ptr6 = Math.Min(*ptr6, *ptr7);
						ptr4++;
						ptr5++;
						ptr6++;
						ptr7++;
					}
				}
				// Top and bottom rows spread horizontally here; their spread into the neighbouring
				// rows follows after the corners.
				int num4 = height - 1;
				byte* ptr8 = ptr + 1;
				byte* ptr9 = ptr + imageGrey.RowsIndexes[num4] + 1;
				byte* ptr10 = data + 1;
				byte* ptr11 = data + this.RowsIndexes[num4] + 1;
				for (num2 = 1; num2 < width - 1; num2++)
				{
					*ptr8 = Math.Min(*ptr8, *ptr10);
					ptr8[-1] = Math.Min(ptr8[-1], *ptr10);
					ptr8[1] = Math.Min(ptr8[1], *ptr10);
					*ptr9 = Math.Min(*ptr9, *ptr11);
					ptr9[-1] = Math.Min(ptr9[-1], *ptr11);
					ptr9[1] = Math.Min(ptr9[1], *ptr11);
					ptr8++;
					ptr9++;
					ptr10++;
					ptr11++;
				}
				// First and last columns spread vertically into the rows above and below here;
				// their inward spread follows after the corners.
				int num3 = width - 1;
				for (int i = 1; i < height - 1; i++)
				{
					ptr2 = data + this.RowsIndexes[i];
					ptr3 = ptr + imageGrey.RowsIndexes[i];
					*ptr3 = Math.Min(*ptr3, *ptr2);
					ptr3[num3] = Math.Min(ptr3[num3], ptr2[num3]);
					ptr3 = ptr + imageGrey.RowsIndexes[i - 1];
					*ptr3 = Math.Min(*ptr3, *ptr2);
					ptr3[num3] = Math.Min(ptr3[num3], ptr2[num3]);
					ptr3 = ptr + imageGrey.RowsIndexes[i + 1];
					*ptr3 = Math.Min(*ptr3, *ptr2);
					ptr3[num3] = Math.Min(ptr3[num3], ptr2[num3]);
				}
				// The four corner pixels take the minimum with their own source value here.
				ptr2 = data;
				ptr3 = ptr;
				*ptr3 = Math.Min(*ptr3, *ptr2);
				ptr3[num3] = Math.Min(ptr3[num3], ptr2[num3]);
				ptr3 = ptr + imageGrey.RowsIndexes[num4];
				ptr2 = data + this.RowsIndexes[num4];
				*ptr3 = Math.Min(*ptr3, *ptr2);
				ptr3[num3] = Math.Min(ptr3[num3], ptr2[num3]);

				// Edge pixels also spread into their inner neighbours.
				if (width > 1)
				{
					for (int i = 0; i < height; i++)
					{
						ptr2 = data + this.RowsIndexes[i];
						ptr3 = ptr + imageGrey.RowsIndexes[i];
						ptr3[1] = Math.Min(ptr3[1], *ptr2);
						ptr3[num3 - 1] = Math.Min(ptr3[num3 - 1], ptr2[num3]);
					}
				}
				// Guarded like the width pass above: with a single row, RowsIndexes[1] and
				// RowsIndexes[num4-1] would fall outside the table.
				if (height > 1)
				{
					byte* ptr12 = ptr + imageGrey.RowsIndexes[1];
					byte* ptr13 = ptr + imageGrey.RowsIndexes[num4 - 1];
					byte* ptr14 = data + this.RowsIndexes[num4];
					for (int j = 0; j < width; j++)
					{
						ptr12[j] = Math.Min(ptr12[j], data[j]);
						ptr13[j] = Math.Min(ptr13[j], ptr14[j]);
					}
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// The output is ceil(Width/2) by ceil(Height/2), and each 2x2 block becomes its truncated
		/// average, e.g. 10, 20, 30, 41 gives 101/4 = 25.
		/// </summary>
		public unsafe ImageGrey Downsample()
		{
			int width = this.Width;
			int height = this.Height;
			// Rounds up, e.g. width 5 gives 2+1 = 3 output columns.
			int num = width / 2 + ((width % 2 != 0) ? 1 : 0);
			int num2 = height / 2 + ((height % 2 != 0) ? 1 : 0);
			ImageGrey imageGrey = new ImageGrey(num, num2);
			int num3 = this.Height / 2;
			int num4 = this.Width / 2;
			bool flag = this.Width % 2 == 1;
			bool flag2 = this.Height % 2 == 1;
			fixed (byte* data = this.Data, ptr = imageGrey.Data)
			{
				for (int i = 0; i < num3; i++)
				{
					byte* ptr2 = data + this.RowsIndexes[2 * i];
					byte* ptr3 = data + this.RowsIndexes[2 * i + 1];
					byte* ptr4 = ptr + imageGrey.RowsIndexes[i];
					int j = 0;
					while (j < num4)
					{
						int num5 = *ptr2 + ptr2[1] + *ptr3 + ptr3[1];
						byte* ptr5 = ptr4;
						ptr4 = ptr5 + 1;
						*ptr5 = (byte)(num5 / 4);
						ptr2 += 2;
						ptr3 += 2;
						j++;
					}
					// With an odd width, the last output column averages the two vertically
					// stacked pixels of the leftover source column.
					if (flag)
					{
						*ptr4 = (byte)((*ptr2 + *ptr3) / 2);
					}
				}
				// With an odd height, the last source row is averaged in horizontal pairs; when
				// both sizes are odd, the final corner pixel is copied as is.
				if (flag2)
				{
					byte* ptr2 = data + this.RowsIndexes[2 * num3];
					byte* ptr4 = ptr + imageGrey.RowsIndexes[num3];
					for (int j = 0; j < num4; j++)
					{
						byte* ptr5 = ptr4;
						ptr4 = ptr5 + 1;
						*ptr5 = (byte)((*ptr2 + ptr2[1]) / 2);
						ptr2 += 2;
					}
					if (flag)
					{
						*ptr4 = *ptr2;
					}
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// Output row i, column j takes source pixel (x=i, y=j), so rows become columns. RotateCos
		/// relies on this so that the row-based ShearScale can act on the other axis.
		/// </summary>
		public unsafe ImageGrey Transpose()
		{
			int height = this.Height;
			int width = this.Width;
			ImageGrey imageGrey = new ImageGrey(height, width);
			fixed (byte* ptr = this.Data, ptr2 = imageGrey.Data)
			{
				for (int i = 0; i < width; i++)
				{
					byte* ptr3 = ptr2 + imageGrey.RowsIndexes[i];
					for (int j = 0; j < height; j++)
					{
						byte* ptr4 = ptr + this.RowsIndexes[j] + i;
						byte* ptr5 = ptr3;
						ptr3 = ptr5 + 1;
						*ptr5 = *ptr4;
					}
				}
			}
			return imageGrey;
		}

		/// <summary>
		/// Converts degrees to radians, e.g. 90 gives pi/2.
		/// </summary>
		public ImageGrey Rotate(double dAngle, double dScaleFactor)
		{
			double dAngleRad = dAngle / 180.0 * 3.1415926535897931;
			return this.RotateRadian(dAngleRad, dScaleFactor);
		}

		public ImageGrey RotateRadian(double dAngleRad, double dScaleFactor)
		{
			double cosAlpha = Math.Cos(dAngleRad);
			double sinAlpha = Math.Sin(dAngleRad);
			return this.RotateCos(cosAlpha, sinAlpha, dScaleFactor);
		}

		/// <summary>
		/// Rotates by shearing and scaling: one pass on rows, a Transpose, a second pass on what
		/// were columns, and then possibly a Transpose back.
		/// </summary>
		public ImageGrey RotateCos(double dCosAlpha, double dSinAlpha, double dScaleFactor)
		{
			ImageGrey result = null;
			try
			{
				// The branch divides by whichever of cos and sin has the larger magnitude, so the
				// second pass never divides by the smaller one. The sin-dominant branch also
				// negates the first scale and ends with the axes still swapped by one Transpose.
				if (Math.Abs(dCosAlpha) < Math.Abs(dSinAlpha))
				{
					result = this.ShearScale(-dSinAlpha, dCosAlpha);
					result = result.Transpose();
					result = result.ShearScale(1.0 / dSinAlpha * dScaleFactor, -dCosAlpha / dSinAlpha * dScaleFactor);
				}
				else
				{
					// At 0 degrees this runs ShearScale(1, 0), Transpose, ShearScale(dScaleFactor,
					// 0), Transpose, so dScaleFactor scales only the axis that the second pass
					// handles.
					result = this.ShearScale(dCosAlpha, dSinAlpha);
					result = result.Transpose();
					result = result.ShearScale(1.0 / dCosAlpha * dScaleFactor, -dSinAlpha / dCosAlpha * dScaleFactor);
					result = result.Transpose();
				}
			}
			catch (Exception)
			{
			}
			// Any exception in the passes, including a null from ShearScale that reaches
			// Transpose, leaves the result null.
			return result;
		}

		/// <summary>
		/// Returns the bounding box of the four rotated corners, with inclusive +1 sizes. For
		/// example, (0,0,10,5) with cos 0 and sin 1 gives corners (0,0), (0,10), (-5,10), (-5,0)
		/// and so Rectangle(-5, 0, 6, 11).
		/// </summary>
		protected System.Drawing.Rectangle RotateRectangle(System.Drawing.Rectangle inputRectangle, double cosAlpha, double sinAlpha)
		{
			System.Drawing.Point inputPoint = new System.Drawing.Point(inputRectangle.X, inputRectangle.Y);
			inputPoint = this.RotatePoint(inputPoint, cosAlpha, sinAlpha);
			System.Drawing.Point inputPoint2 = new System.Drawing.Point(inputRectangle.X + inputRectangle.Width, inputRectangle.Y);
			inputPoint2 = this.RotatePoint(inputPoint2, cosAlpha, sinAlpha);
			System.Drawing.Point inputPoint3 = new System.Drawing.Point(inputRectangle.X + inputRectangle.Width, inputRectangle.Y + inputRectangle.Height);
			inputPoint3 = this.RotatePoint(inputPoint3, cosAlpha, sinAlpha);
			System.Drawing.Point inputPoint4 = new System.Drawing.Point(inputRectangle.X, inputRectangle.Y + inputRectangle.Height);
			inputPoint4 = this.RotatePoint(inputPoint4, cosAlpha, sinAlpha);
			int num = Math.Min(Math.Min(inputPoint.X, inputPoint2.X), Math.Min(inputPoint3.X, inputPoint4.X));
			int num2 = Math.Min(Math.Min(inputPoint.Y, inputPoint2.Y), Math.Min(inputPoint3.Y, inputPoint4.Y));
			int num3 = Math.Max(Math.Max(inputPoint.X, inputPoint2.X), Math.Max(inputPoint3.X, inputPoint4.X));
			int num4 = Math.Max(Math.Max(inputPoint.Y, inputPoint2.Y), Math.Max(inputPoint3.Y, inputPoint4.Y));
			return new System.Drawing.Rectangle(num, num2, num3 - num + 1, num4 - num2 + 1);
		}

		/// <summary>
		/// Rotates about the origin; the int casts truncate toward zero, e.g. -4.7 becomes -4.
		/// </summary>
		protected System.Drawing.Point RotatePoint(System.Drawing.Point inputPoint, double cosAlpha, double sinAlpha)
		{
			int x = (int)(cosAlpha * (double)inputPoint.X - sinAlpha * (double)inputPoint.Y);
			int y = (int)(sinAlpha * (double)inputPoint.X + cosAlpha * (double)inputPoint.Y);
			return new System.Drawing.Point(x, y);
		}

		/// <summary>
		/// Each output row is the source row stretched horizontally by dScaleFactor (a negative
		/// value reverses it) and shifted by about row*dShearFactor pixels. Positions are fixed
		/// point with 8 fractional bits (values times 256). The output keeps Height rows, takes its
		/// width from ComputeShearBounds and starts at 255.
		/// </summary>
		public unsafe ImageGrey ShearScale(double dScaleFactor, double dShearFactor)
		{
			ImageGrey imageGrey = null;
			try
			{
				bool flag = dScaleFactor < 0.0;
				int width = this.Width;
				int height = this.Height;
				// Holds width+1 column edges, so source column k spans array[k] to array[k+1].
				int[] array = new int[width + 1];
				int[] array2 = new int[height];
				int num = 0;
				int num2 = 0;
				fixed (int* pTable = array, ptr = array2)
				{
					this.ScaleTable(pTable, (long)(width + 1), 0L, dScaleFactor);
					this.ScaleTable(ptr, (long)height, 0L, dShearFactor);
					// Example: width 100, height 50, scale 1, shear 0.5 gives row 0 spanning 0..99
					// and row 49 spanning 24..123, so num=0, num2=123 and the output is 124 wide.
					this.ComputeShearBounds(width, height, pTable, ptr, flag, ref num, ref num2);
				}
				// Returns null when the computed output would be empty.
				if (num > num2)
				{
					return null;
				}
				int num3 = num2 - num + 1;
				imageGrey = new ImageGrey(num3, height);
				imageGrey.Clear();
				int[] array3 = new int[width + 1];
				int num4 = 0;
				fixed (byte* data = this.Data, ptr2 = imageGrey.Data)
				{
					fixed (int* ptr3 = array3, ptr4 = array, ptr5 = array2)
					{
						for (int i = 0; i < width; i++)
						{
							// Turns fractional edge spans into whole pixel counts and carries the
							// remainder forward. With factor 1.5 the edges are 0, 384, 768: 384>>8
							// = 1 with 128 left over, then 384+128 = 512 gives 2 with 0 left over,
							// so columns alternate between 1 and 2 pixels. Negative spans floor
							// through the arithmetic shift, and &255 keeps the remainder
							// non-negative.
							int num5 = ptr4[i + 1] - ptr4[i] + num4;
							ptr3[i] = num5 >> 8;
							num4 = (num5 & 255);
						}
						for (long num6 = 0L; num6 < (long)height; num6 += 1L)
						{
							byte* ptr6 = data + this.RowsIndexes[num6];
							byte* ptr7 = ptr2 + imageGrey.RowsIndexes[num6];
							// The row's start column is its whole-pixel shear minus num, so the
							// leftmost row begins at output column 0.
							int num7 = ptr5[num6];
							// In the reversed case the counts are negative; they are negated and
							// pixels are written leftward from the start column, stopping before
							// column 0.
							if (flag)
							{
								int j = 0;
								j = (num7 >> 8) - num;
								for (int k = 0; k < width; k++)
								{
									int num8 = ptr3[k];
									num8 *= -1;
									while (num8 != 0 && j >= 0)
									{
										ptr7[j--] = ptr6[k];
										num8--;
									}
								}
							}
							else
							{
								long num9 = 0L;
								num9 = (long)((num7 >> 8) - num);
								for (int k = 0; k < width; k++)
								{
									// Pixels that would fall at or past the output width num3 are
									// dropped.
									for (long num10 = (long)ptr3[k]; num10 != 0L && num9 < (long)num3; num10 -= 1L)
									{
										ptr7[num9++] = ptr6[k];
									}
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				imageGrey = null;
			}
			return imageGrey;
		}

		/// <summary>
		/// Entry k is (int)(256*factor*(k+offset)). Two entries are filled per loop, and a trailing
		/// entry is added when the size is odd; e.g. factor 0.5 with size 3 gives 0, 128, 256.
		/// </summary>
		protected unsafe void ScaleTable(int* pTable, long tableSize, long offset, double factor)
		{
			double num = 256.0 * factor;
			long num2;
			for (num2 = 0L; num2 < tableSize - 1L; num2 += 2L)
			{
				double num3 = num * (double)(num2 + offset);
				pTable[num2] = (int)num3;
				pTable[num2 + 1L] = (int)(num3 + num);
			}
			if (num2 == tableSize - 1L)
			{
				pTable[num2] = (int)(num * (double)(num2 + offset));
			}
		}

		/// <summary>
		/// For each row, one end comes from the shear alone (scaleTable[0] is 0 when the offset is
		/// 0) and the other from the edge at width. With a negative scale the far end lies to the
		/// left, so the roles of min and max swap. A height of 0 leaves MaxValue and MinValue,
		/// which makes the caller return null.
		/// </summary>
		private unsafe void ComputeShearBounds(int width, int height, int* scaleTable, int* shearTable, bool reversed, ref int minPos, ref int maxPos)
		{
			minPos = int.MaxValue;
			maxPos = int.MinValue;
			for (int i = 0; i < height; i++)
			{
				int num = 0;
				int num3 = shearTable[i];
				int num4 = scaleTable[num] + num3 >> 8;
				// Uses the edge at width, so the final column's extent is included.
				int num5 = (num3 >> 8) + (scaleTable[width] >> 8) + (reversed ? 1 : -1);
				if (reversed)
				{
					if (minPos > num5)
					{
						minPos = num5;
					}
					if (maxPos < num4)
					{
						maxPos = num4;
					}
				}
				else
				{
					if (minPos > num4)
					{
						minPos = num4;
					}
					if (maxPos < num5)
					{
						maxPos = num5;
					}
				}
			}
		}

		/// <summary>
		/// Row i starts at i*ByteWidth, e.g. ByteWidth 8 and height 3 give 0, 8, 16.
		/// </summary>
		protected void BuildRowsIndexes()
		{
			int num = 0;
			this.RowsIndexes = new int[this.Height];
			for (int i = 0; i < this.Height; i++)
			{
				this.RowsIndexes[i] = num;
				num += this.ByteWidth;
			}
		}
	}
}
