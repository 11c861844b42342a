/*
 * Holds the options for a visual search: vector color use, image scale, filter and tuning
 * switches, histogram bounds, a color list with a selection flag per color, and a length limit.
 * The constructor sets the defaults. GetSelectedColors reduces the color list to the set of
 * flagged colors. Clone produces an independent copy, and it can optionally turn on the flag of
 * every color in that copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DradeZa.PDFGraphics.Search
{
    public class VisualSearchConfig
    {
        //Vector settings
        public bool UseVectorColors { get; set; }

        //Image Settings
        public bool HasImage { get; set; }
        public float Scale { get; set; }

        //Advanced Configuration
        public bool FilterLargeObjects { get; set; }
        public bool FilterColors { get; set; }
        public bool FineTune { get; set; }
        public bool SearchMarkups { get; set; }
        public bool SearchRotatedSymbols { get; set; }

        public int HistogramLeft { get; set; }
        public int HistogramRight { get; set; }

        /// <summary>
        /// Each entry pairs a color with whether it is selected; GetSelectedColors treats a null
        /// list and an empty list the same way.
        /// </summary>
        public List<Tuple<Color, bool>> SelectedColorsVectorSpace { get; set; }

        //Search Stop
        public float MaxLength { get; set; }

        
        public VisualSearchConfig()
        {
            UseVectorColors = true;
            HasImage = false;
            Scale = 1;
            FineTune = false;
            SearchMarkups = true;

            FilterColors = false;
            FilterLargeObjects = false;

            SearchRotatedSymbols = false;


            HistogramLeft = 0;
            HistogramRight = 0;

            SelectedColorsVectorSpace = null;
            // Starts at float.MaxValue, the largest value this field can hold.
            MaxLength = float.MaxValue;
        }

        /// <summary>
        /// Returns null rather than an empty set when the list is null, is empty, or has no entry
        /// flagged true. For example, [(Red,true),(Blue,false),(Red,true)] yields {Red}, because
        /// the HashSet drops the repeated color.
        /// </summary>
        public HashSet<Color> GetSelectedColors()
        {
            if (SelectedColorsVectorSpace == null || SelectedColorsVectorSpace.Count == 0) return null;
            HashSet<Color> selectedColors = new HashSet<Color>();

            int z = SelectedColorsVectorSpace.Count;
            for (int i = 0; i < z; i++)
            {
                if (SelectedColorsVectorSpace[i].Item2)
                {
                    selectedColors.Add(SelectedColorsVectorSpace[i].Item1);
                }
            }

            if (selectedColors.Count == 0) return null;
            return selectedColors;
        }

        /// <summary>
        /// Copies every property into a new instance and rebuilds the color list from new tuples,
        /// so changing the clone's list never touches this one. With setAllColors true, every flag
        /// in the copy becomes true, so (Blue,false) becomes (Blue,true). A null list stays null
        /// either way.
        /// </summary>
        public VisualSearchConfig Clone(bool setAllColors = false)
        {
            VisualSearchConfig x = new VisualSearchConfig();
            x.UseVectorColors = UseVectorColors;

            //Image Settings
            x.HasImage = HasImage;
            x.Scale = Scale;

            //Advanced Configuration
            x.FilterLargeObjects = FilterLargeObjects;
            x.FilterColors = FilterColors;
            x.FineTune = FineTune;
            x.SearchMarkups = SearchMarkups;
            x.SearchRotatedSymbols = SearchRotatedSymbols;

            x.HistogramLeft = HistogramLeft;
            x.HistogramRight = HistogramRight;
           
            x.MaxLength = MaxLength;

            if (SelectedColorsVectorSpace == null)
            {
                x.SelectedColorsVectorSpace = null;
            }
            else
            {
                bool b;
                Tuple<Color, bool> tNew;
                x.SelectedColorsVectorSpace = new List<Tuple<Color, bool>>();
                foreach (var t in SelectedColorsVectorSpace)
                {
                    b = t.Item2;
                    if (setAllColors)
                    {
                        b = true;
                    }
                    tNew = new Tuple<Color, bool>(t.Item1, b);
                    x.SelectedColorsVectorSpace.Add(tNew);


                }
            }

            return x;
        }
        

    }
}
