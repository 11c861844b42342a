using System.Linq;
using System;

using Mirilix.Core.Graphics;
using System.Globalization;


namespace DradeZa.Tags
{
    /// <summary>
    /// Holds a tag area in the page's unrotated, uncropped space together with the size of the page
    /// it came from.
    /// </summary>
    public class TagRegion
    {
        public BBRectangleF Rect;
        public BBSizeF SourcePageSz;

        public TagRegion(BBRectangleF rect, Page srcPage)
        {
            Rect = NormalizeRectangle(srcPage, rect);
            SourcePageSz = new BBSizeF(srcPage.Width, srcPage.Height);
        }

        private TagRegion(BBRectangleF rect, BBSizeF srcPageSz)
        {
            this.Rect = rect;
            this.SourcePageSz = srcPageSz;
        }

        public override string ToString()
        {
            // The text form is "x y w h | pageW pageH". The numbers are written and read back
            // with the invariant culture.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} | {4} {5}", this.Rect.X, this.Rect.Y, this.Rect.Width, this.Rect.Height, this.SourcePageSz.Width, this.SourcePageSz.Height);
        }

        public static TagRegion FromString(string str)
        {
            var tokens = str.Split('|');
            if (tokens.Count() != 2) throw new ArgumentException();

            // A comma decimal separator in the stored text makes float.Parse throw here.
            var rectTokens = tokens[0].Trim().Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();
            var szTokens = tokens[1].Trim().Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();

            if (rectTokens.Count != 4 || szTokens.Count != 2) throw new ArgumentException();

            BBRectangleF rect = new BBRectangleF(rectTokens[0], rectTokens[1], rectTokens[2], rectTokens[3]);
            BBSizeF sz = new BBSizeF(szTokens[0], szTokens[1]);

            return new TagRegion(rect, sz);
        }

        public TagRegion Clone()
        {
            return FromString(this.ToString());
        }

        /// <summary>
        /// Algorithm: Take the image space rect (with the crop offset applied - so this already starts at 0,0 in very top left of the view)
        /// 
        /// 1. Swap coordinates based on the current rotation, so we're always rotating to 0
        /// 2. Offset by the Crop Box position
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static BBRectangleF NormalizeRectangle(Page pPage, BBRectangleF pRect)
        {
            var cropBox = pPage.CropBox;
            BBPointF pos;
            BBSizeF sz = pRect.Size;

            // Rotation values other than 90, 180 and 270 modulo 360, including negative ones, fall
            // to the unrotated case.
            switch(pPage.Rotate%360)
            {
                case 90:
                    pos = new BBPointF(pRect.Y, pPage.Height - pRect.X - pRect.Width);
                    pos = new BBPointF(pos.X - cropBox.Y, pos.Y + cropBox.X);
                    // A quarter turn swaps width and height.
                    sz = new BBSizeF(pRect.Height, pRect.Width);
                    break;
                case 180:
                    pos = new BBPointF(pPage.Width - pRect.X - pRect.Width, pPage.Height - pRect.Y - pRect.Height);
                    pos = new BBPointF(pos.X + cropBox.X, pos.Y + cropBox.Y);
                    break;
                case 270:
                    pos = new BBPointF(pPage.Width - pRect.Y - pRect.Height, pRect.X);
                    pos = new BBPointF(pos.X + cropBox.Y, pos.Y - cropBox.X);
                    sz = new BBSizeF(pRect.Height, pRect.Width);
                    break;
                case 0:
                default:
                    pos = pRect.Location;
                    pos = new BBPointF(pos.X - cropBox.X, pos.Y - cropBox.Y);
                    break;
            }

            return new BBRectangleF(pos, sz);
        }
    }
}
