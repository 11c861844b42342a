/*
 * Holds the option flags and values for a visual search, with defaults set in the constructor. The
 * colour list is reduced to a set of active colours by GetSelectedColors, and Clone makes an
 * independent copy of the list, with the option to switch every colour on. Each entry pairs a
 * colour with an active flag, so inactive colours remain in the list and can be re-enabled later.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.Core.Application.Rendering.VisualSearch
{
    public class VisualSearchConfig
    {
        public bool UseVectorColors { get; set; }
        public bool HasImage { get; set; }
        public float Scale { get; set; }
        public bool FilterLargeObjects { get; set; }
        public bool FilterColors { get; set; }
        public bool FineTune { get; set; }
        public bool SearchMarkups { get; set; }
        public bool SearchRotatedSymbols { get; set; }
        /// <summary>
        /// Both histogram bounds default to 0; this class stores them but does not use them itself.
        /// </summary>
        public int HistogramLeft { get; set; }
        public int HistogramRight { get; set; }

        // This list has two values in the tuple: 
        // first: the vector space color
        // second: a bool value for whether the vector color is active or not
        // we still need to keep the color in this list even if it isn't active
        public List<System.Tuple<BBColor, bool>> SelectedColorsVectorSpace { get; set; }
        /// <summary>
        /// Defaults to float.MaxValue; the constructor sets no other bound.
        /// </summary>
        public float MaxLength { get; set; }

        public VisualSearchConfig()
        {
            UseVectorColors = true;
            HasImage = false;
            Scale = 1.0f;
            FineTune = false;
            SearchMarkups = true;
            FilterColors = false;
            FilterLargeObjects = false;
            SearchRotatedSymbols = false;
            HistogramLeft = 0;
            HistogramRight = 0;
            SelectedColorsVectorSpace = null;
            MaxLength = float.MaxValue;
        }

        /// <summary>
        /// Returns null, never an empty set, when the list is null or empty or when no entry is
        /// active, so callers must check for null. Duplicate colours collapse according to
        /// BBColor's equality.
        /// </summary>
        public HashSet<BBColor> GetSelectedColors()
        {
            if (SelectedColorsVectorSpace == null || SelectedColorsVectorSpace.Count == 0)
            {
                return null;
            }
            else
            {
                HashSet<BBColor> hashSet = new HashSet<BBColor>();
                // The count is read once into i before the loop, and j walks the entries in list
                // order.
                for (int i = SelectedColorsVectorSpace.Count, j = 0; j < i; j++)
                {
                    if (SelectedColorsVectorSpace[j].Item2)
                    {
                        hashSet.Add(SelectedColorsVectorSpace[j].Item1);
                    }
                }
                if (hashSet.Count == 0)
                {
                    return null;
                }
                return hashSet;
            }
        }

        /// <summary>
        /// Copies every property into a new config. The colour list is rebuilt with new tuples, so
        /// adding, removing or toggling entries in the clone leaves this instance unchanged.
        /// </summary>
        public VisualSearchConfig Clone(bool setAllColors = false)
        {
            VisualSearchConfig visualSearchConfig = new VisualSearchConfig();
            visualSearchConfig.UseVectorColors = UseVectorColors;
            visualSearchConfig.HasImage = HasImage;
            visualSearchConfig.Scale = Scale;
            visualSearchConfig.FilterLargeObjects = FilterLargeObjects;
            visualSearchConfig.FilterColors = FilterColors;
            visualSearchConfig.FineTune = FineTune;
            visualSearchConfig.SearchMarkups = SearchMarkups;
            visualSearchConfig.SearchRotatedSymbols = SearchRotatedSymbols;
            visualSearchConfig.HistogramLeft = HistogramLeft;
            visualSearchConfig.HistogramRight = HistogramRight;
            visualSearchConfig.MaxLength = MaxLength;

            if (SelectedColorsVectorSpace == null)
            {
                visualSearchConfig.SelectedColorsVectorSpace = null;
            }
            else
            {
                visualSearchConfig.SelectedColorsVectorSpace = new List<System.Tuple<BBColor, bool>>();
                foreach (System.Tuple<BBColor, bool> tuple in SelectedColorsVectorSpace)
                {
                    bool isEnabled = tuple.Item2;
                    // With setAllColors, [(red, false), (blue, true)] becomes [(red, true), (blue,
                    // true)], so GetSelectedColors on the clone returns both colours.
                    if (setAllColors)
                    {
                        isEnabled = true;
                    }
                    System.Tuple<BBColor, bool> tuple2 = new System.Tuple<BBColor, bool>(tuple.Item1, isEnabled);
                    visualSearchConfig.SelectedColorsVectorSpace.Add(tuple2);
                }
            }
            return visualSearchConfig;
        }

    }
}
