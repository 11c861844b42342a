/*
 * Counts how often each ARGB value occurs across a selection of annotations, with one dictionary
 * for each color role, and then picks the most frequent value for each role. Callers such as
 * LegendPainter.AddToColorCaches fill the five caches through AddColor. The PrimaryColors
 * constructor then reads all five caches, takes the top color of each, and fills empty roles from
 * the others in a fixed order.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.View.Input.Edit.FormatPainter
{
    internal class ColorCaches
    {
        //im caching colors by their argb integer because its faster than overriding and usign the actual
        //bbcolor as a dictionary key...moderately faster...changed now that color and alpha changes together
        internal Dictionary<int, int> ColorCache = new Dictionary<int, int>();
        internal Dictionary<int, int> FillCache = new Dictionary<int, int>();
        internal Dictionary<int, int> TextCache = new Dictionary<int, int>();
        internal Dictionary<int, int> LineEndCache = new Dictionary<int, int>();
        internal Dictionary<int, int> HatchCache = new Dictionary<int, int>();

        internal static void AddColor(Dictionary<int, int> pColorCache, BBColor pColor, bool pAllowTransparent)
        {
            int argb = pColor.ToArgb();
            
            //update #8622 now goes along with alpha (now in bbcolors)
            if (!pAllowTransparent)
            {
                if (argb == BBColor.Transparent.ToArgb())
                    return;
            }

            int colCount;
            // A missing key starts at 1 and an existing key is incremented, e.g. adding red, blue,
            // red leaves red at 2 and blue at 1.
            if (!pColorCache.TryGetValue(argb, out colCount))
                colCount = 1;
            else
                colCount++;

            pColorCache[argb] = colCount;
        } 
    }

    /// <summary>
    /// Holds the most likely primary colors for an annotation selection
    /// </summary>
    internal class PrimaryColors
    {
        public readonly BBColor? Color;
        public readonly BBColor? Fill;
        public readonly BBColor? Text;
        public readonly BBColor? LineEnd;
        public readonly BBColor? Hatch;

        public PrimaryColors(ColorCaches colorCaches)
        {
            Color = GetBestColor(colorCaches.ColorCache);
            Fill = GetBestColor(colorCaches.FillCache);
            Text = GetBestColor(colorCaches.TextCache); 
            LineEnd = GetBestColor(colorCaches.LineEndCache);
            Hatch = GetBestColor(colorCaches.HatchCache);

            //!!!!! Order is highly important for all of these member assignments
            if (Color.HasValue == false)
            {
                if (Fill.HasValue)
                    Color = Fill;
                else if (Text.HasValue)
                    Color = Text;
            }

            // Fill stays null when a hatch color exists, so a hatch-only selection gets no solid
            // fill from the text or line color.
            if (Fill.HasValue == false && Hatch.HasValue == false)
            {
                if (Text.HasValue)
                    Fill = Text;
                else if (Color.HasValue)
                    Fill = Color;
            }

            if (Text.HasValue == false)
            {
                if (Color.HasValue)
                    Text = Color;
                else if (Fill.HasValue)
                    Text = Fill;
            }

            if (!LineEnd.HasValue && Fill.HasValue)
            {
                LineEnd = Fill;
            }

            if(!Hatch.HasValue && Color.HasValue)
            {
                Hatch = Color;
            }

        }

        /// <summary>
        /// Returns true when the current color may be overwritten: always when transparency is
        /// allowed, otherwise only when that color is not Transparent.
        /// </summary>
        internal static bool CheckTransparent(BBColor pColor, bool pAllowTransparent)
        {
            if (pAllowTransparent)
                return true;
            return !(pColor.ToArgb() == BBColor.Transparent.ToArgb());
        }

        /// <summary>
        /// Returns null for an empty cache, otherwise the key with the highest count. Starting at
        /// int.MinValue makes the first key win the first comparison. The strict greater-than keeps
        /// the first-seen key on ties, so ties follow dictionary enumeration order.
        /// </summary>
        internal static BBColor? GetBestColor(Dictionary<int, int> pColorCache)
        {
            if (pColorCache.Count == 0)
                return null;

            int argb = 0;
            int count = int.MinValue;

            foreach (int col in pColorCache.Keys)
            {
                int currCount = pColorCache[col];
                if (currCount > count)
                {
                    count = currCount;
                    argb = col;
                }
            }

            return BBColor.FromArgb(argb);
        }
    }
}
