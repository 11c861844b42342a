/*
 * Represents one page-size group in the batch sign preview: its width and height in points, the
 * pages that share that size, and the signature, seal and date positions for them. ToString shows
 * the size in the application's units. Two items are equal when their sizes match within a
 * tolerance and their page order and positions match exactly.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Framework.Support.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public class BatchSignPreviewItem
    {
        private readonly UnitsManager _unitsManager;
        public float PageWidth { get; }
        public float PageHeight { get; }
        public List<Page> Pages { get; }
        public BBPoint SignaturePos { get; set; }
        public BBPoint SealPos { get; set; }
        public BBPoint DatePos { get; set; }

        /// <summary>
        /// Equals allows this float slack, so GetHashCode hashes only the page contents.
        /// </summary>
        private const float TOLERANCE = 0.001f;

        public BatchSignPreviewItem(float pWidth, float pHeight, List<Page> pPages, UnitsManager pUnitsManager)
        {
            _unitsManager = pUnitsManager;
            PageWidth = pWidth;
            PageHeight = pHeight;
            Pages = pPages;
        }

        public override string ToString()
        {
            // Sizes are stored in points and converted only for display; a converted width of 8.5
            // prints as 8.50.
            float width = _unitsManager.ConvertPointsToUnits(PageWidth);
            float height = _unitsManager.ConvertPointsToUnits(PageHeight);
            return width.ToString("0.00") + " x " + height.ToString("0.00") + " " + APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;
            var item = (BatchSignPreviewItem)obj;
            // Pages must match in the same order, because SequenceEqual compares element by
            // element.
            if (Math.Abs(item.PageHeight - PageHeight) < TOLERANCE && Math.Abs(item.PageWidth - PageWidth) < TOLERANCE && item.Pages.SequenceEqual(Pages))
            {
                if (item.SignaturePos.Equals(SignaturePos))
                {
                    if (item.SealPos.Equals(SealPos))
                        return item.DatePos.Equals(DatePos);
                }
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Starts at 17 and folds each page hash in as hash * 31 + h, wrapping on overflow; an
            // empty list hashes to 17 and a null page adds 0.
            return Pages.Aggregate(17, (hash, page) => unchecked(hash * 31 + (page?.GetHashCode() ?? 0)));
        }

    }
}
