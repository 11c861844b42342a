/*
 * Reads an image's EXIF orientation tag and rotates or flips the image in place so it displays
 * upright; the Image passed in is changed, not copied.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Mirilix.Core.Utilities.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Property id of the EXIF orientation tag; the eight constants below are its values 1 to
        /// 8.
        /// </summary>
        private const int EXIF_ORIENTATION = 0x0112;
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
            // Images without the tag are left untouched.
            if (image.PropertyIdList.Contains(EXIF_ORIENTATION) == true)
            {

                // The tag's raw value is read from offset 0 as an unsigned 16-bit integer in the
                // machine's byte order; First cannot miss here because the Contains check above
                // found the id.
                var orientation = BitConverter.ToUInt16(image.PropertyItems.First(x => x.Id == EXIF_ORIENTATION).Value, 0);

                // Value 1, and any value outside 2 to 8, keeps this default and causes no change.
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
                    // Values 5 and 7 need a quarter turn plus a mirror; for example, 6 alone is a
                    // 90-degree clockwise turn, while 5 adds a horizontal flip to it.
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

                // RotateFlip runs only when a change is needed, so upright images keep their
                // pixels as they are.
                if (rotateFlip != RotateFlipType.RotateNoneFlipNone)
                {
                    image.RotateFlip(rotateFlip);
                }
            }
        }
    }
}
