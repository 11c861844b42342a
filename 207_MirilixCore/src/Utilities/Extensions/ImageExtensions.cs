/*
 * Extensions for System.Drawing images: RotateBasedOnOrientation reads the image's orientation
 * property and rotates or flips the image in place to match it, and Is360Image tests for a frame
 * twice as wide as it is high.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Mirilix.Core.Utilities.Extensions
{
	public static class ImageExtensions
	{
		public const int RESOLUTION_HIGH = 1280;
		public const int RESOLUTION_MEDIUM = 640;
		public const int RESOLUTION_LOW = 320;

		private const int EXIF_ORIENTATION = 0x112;
		
		private const int ORIENTATION_ROW_TOP_COLUMN_LEFT = 1;
		private const int ORIENTATION_ROW_TOP_COLUMN_RIGHT = 2;
		private const int ORIENTATION_ROW_BOTTOM_COLUMN_RIGHT = 3;
		private const int ORIENTATION_ROW_BOTTOM_COLUMN_LEFT = 4;
		private const int ORIENTATION_ROW_LEFT_COLUMN_TOP = 5;
		private const int ORIENTATION_ROW_RIGHT_COLUMN_TOP = 6;
		private const int ORIENTATION_ROW_RIGHT_COLUMN_BOTTOM = 7;
		private const int ORIENTATION_ROW_LEFT_COLUMN_BOTTOM = 8;

		public static void RotateBasedOnOrientation(this Image image)
		{
			if (image.PropertyIdList.Contains(EXIF_ORIENTATION))
			{
				// The first two bytes of the property value are read as a UInt16 in the machine's
				// byte order; the Contains check above keeps First from throwing.
				var orientation = BitConverter.ToUInt16(image.PropertyItems.First(x => x.Id == ImageExtensions.EXIF_ORIENTATION).Value, 0);
				// Value 1 and any value not listed below leave this unchanged, so RotateFlip is
				// skipped.
				var rotateFlipType = RotateFlipType.RotateNoneFlipNone;

				if (orientation == ORIENTATION_ROW_TOP_COLUMN_RIGHT)
				{
					rotateFlipType = RotateFlipType.RotateNoneFlipX;
				}
				else if (orientation == ORIENTATION_ROW_BOTTOM_COLUMN_RIGHT)
				{
					rotateFlipType = RotateFlipType.Rotate180FlipNone;
				}
				else if (orientation == ORIENTATION_ROW_BOTTOM_COLUMN_LEFT)
				{
					rotateFlipType = RotateFlipType.Rotate180FlipX;
				}
				else if (orientation == ORIENTATION_ROW_LEFT_COLUMN_TOP)
				{
					rotateFlipType = RotateFlipType.Rotate90FlipX;
				}
				else if (orientation == ORIENTATION_ROW_RIGHT_COLUMN_TOP)
				{
					rotateFlipType = RotateFlipType.Rotate90FlipNone;
				}
				else if (orientation == ORIENTATION_ROW_RIGHT_COLUMN_BOTTOM)
				{
					rotateFlipType = RotateFlipType.Rotate270FlipX;
				}
				else if (orientation == ORIENTATION_ROW_LEFT_COLUMN_BOTTOM)
				{
					rotateFlipType = RotateFlipType.Rotate270FlipNone;
				}

				if (rotateFlipType != RotateFlipType.RotateNoneFlipNone)
					image.RotateFlip(rotateFlipType);
			}
		}

		public static bool Is360Image(this Image pImg)
		{
			// Needs width of at least 320 and exactly twice the height: 640x320 is true, 300x150
			// fails on width and 640x300 fails on ratio.
			return pImg.Width >= RESOLUTION_LOW && (pImg.Height * 2 == pImg.Width);
		}
	}
}
