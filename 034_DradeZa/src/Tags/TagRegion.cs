/*
 * Stores a tag's area on a page: a rectangle remapped by the page's rotation and shifted by its
 * crop box, plus the size of the page it came from. The text form, "X Y W H | PW PH" in the
 * invariant culture, is written by ToString and read by FromString, which also gives Clone its
 * copy.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using System.Linq;

namespace DradeZa.Tags
{
    /// <summary>
    /// Represents the placement of a tag by an area on a page
    /// </summary>
    public class TagRegion
    {
        public BBRectangleF Rect;
        public BBSizeF SourcePageSz;

        public TagRegion(BBRectangleF rect, Page srcPage)
        {
            this.Rect = TagRegion.NormalizeRectangle(srcPage, rect);
            this.SourcePageSz = new BBSizeF(srcPage.Width, srcPage.Height);
        }

        /// <summary>
        /// Used by FromString, whose text already holds a remapped rectangle, so no second remap is
        /// applied.
        /// </summary>
        private TagRegion(BBRectangleF rect, BBSizeF srcPageSz)
        {
            this.Rect = rect;
            this.SourcePageSz = srcPageSz;
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3} | {4} {5}",
                Rect.X, Rect.Y, Rect.Width, Rect.Height,
                SourcePageSz.Width, SourcePageSz.Height);
        }

        public static TagRegion FromString(string str)
        {
            // Split our two fields.  Basically that's Rect | SourcePageSz
            string[] strs = str.Split('|');
            // Text with no '|' or with more than one is rejected.
            if (strs.Count() != 2)
                throw new ArgumentException();

            // now split on the spaces
            List<float> rectVals = strs[0].Trim().Split(' ').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            List<float> szVals = strs[1].Trim().Split(' ').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToList();

            // Example: "10 20 30 40 | 612 792" gives a 30 by 40 rectangle at (10, 20) taken from a
            // 612 by 792 page.
            if (rectVals.Count != 4 || szVals.Count != 2)
                throw new ArgumentException();

            return new TagRegion(new BBRectangleF(rectVals[0], rectVals[1], rectVals[2], rectVals[3]), 
                                  new BBSizeF(szVals[0], szVals[1]));
        }

        /// <summary>
        /// Round-trips through text; ToString and FromString both use the invariant culture.
        /// </summary>
        public TagRegion Clone()
        {
            return TagRegion.FromString(this.ToString());
        }

        public static BBRectangleF NormalizeRectangle(Page pPage, BBRectangleF pRect)
        {
            BBRectangleF oCrop = pPage.CropBox;
            BBPointF oPoint;
            BBSizeF oSize = pRect.Size;

            // Rotations above 360 wrap, so 450 takes the 90 case; values that are not a multiple
            // of 90 take the default branch.
            switch (pPage.Rotate % 360)
            {
                case 90:
                    // Example: height 792 and rect (100, 50, 200, 30) give the point (50, 492) and
                    // size 30 by 200, before the crop offset.
                    oPoint = new BBPointF(pRect.Y, pPage.Height - pRect.X - pRect.Width);
                    oPoint = new BBPointF(oPoint.X - oCrop.Y, oPoint.Y + oCrop.X);
                    oSize = new BBSizeF(pRect.Height, pRect.Width);
                    break;
                case 180:
                    oPoint = new BBPointF(pPage.Width - pRect.X - pRect.Width, pPage.Height - pRect.Y - pRect.Height);
                    oPoint = new BBPointF(oPoint.X + oCrop.X, oPoint.Y + oCrop.Y);
                    break;
                case 270:
                    // Example: width 612 and the same rect give (612 - 50 - 30, 100) = (532, 100).
                    oPoint = new BBPointF(pPage.Width - pRect.Y - pRect.Height, pRect.X);
                    oPoint = new BBPointF(oPoint.X + oCrop.Y, oPoint.Y - oCrop.X);
                    oSize = new BBSizeF(pRect.Height, pRect.Width);
                    break;
                case 0:
                default:
                    oPoint = pRect.Location;
                    // Pages with no rotation only shift by the crop box origin.
                    oPoint = new BBPointF(oPoint.X - oCrop.X, oPoint.Y - oCrop.Y);
                    break;
            }

            return new BBRectangleF(oPoint, oSize);
        }
    }
}
