/*
 * Rotates or flips a GDI+ image in place so that it displays upright according to its EXIF
 * orientation tag. The tag is read as an unsigned 16-bit value from the image's property items and
 * mapped to a RotateFlipType transform, which is applied only when a change is needed. Images
 * without the tag, or with value 1 or any value outside 2–8, are left unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Mirilix.Windows.Utilities.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// EXIF tag id for orientation (0x0112). The constants after it are the tag's eight defined
        /// values, named by where row 0 and column 0 of the stored pixels sit.
        /// </summary>
        private const int EXIF_ORIENTATION = 274;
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
                // Reads the first two bytes of the tag's value in the machine's byte order.
                var orientation = BitConverter.ToUInt16(image.PropertyItems.First(x => x.Id == EXIF_ORIENTATION).Value, 0);
                var rotateFlip = RotateFlipType.RotateNoneFlipNone;
                if (orientation == ORIENTATION_ROW_TOP_COLUMN_RIGHT)
                {
                    rotateFlip = RotateFlipType.RotateNoneFlipX;
                }
                else if (orientation == ORIENTATION_ROW_BOTTOM_COLUMN_RIGHT)
                {
                    rotateFlip = RotateFlipType.Rotate180FlipNone;
                }
                else if (orientation == ORIENTATION_ROW_BOTTOM_COLUMN_LEFT)
                {
                    rotateFlip = RotateFlipType.Rotate180FlipX;
                }
                else if (orientation == ORIENTATION_ROW_LEFT_COLUMN_TOP)
                {
                    // Value 5 is a transpose: a 90-degree clockwise turn followed by a horizontal
                    // flip. Value 7 below uses a 270-degree turn with a flip.
                    rotateFlip = RotateFlipType.Rotate90FlipX;
                }
                else if (orientation == ORIENTATION_ROW_RIGHT_COLUMN_TOP)
                {
                    rotateFlip = RotateFlipType.Rotate90FlipNone;
                }
                else if (orientation == ORIENTATION_ROW_RIGHT_COLUMN_BOTTOM)
                {
                    rotateFlip = RotateFlipType.Rotate270FlipX;
                }
                else if (orientation == ORIENTATION_ROW_LEFT_COLUMN_BOTTOM)
                {
                    rotateFlip = RotateFlipType.Rotate270FlipNone;
                }

                if (rotateFlip != RotateFlipType.RotateNoneFlipNone)
                {
                    // Changes the passed image in place; the method returns nothing.
                    image.RotateFlip(rotateFlip);
                }
            }
        }
    }
}
