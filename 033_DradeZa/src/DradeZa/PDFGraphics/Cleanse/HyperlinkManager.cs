using System;
using System.Collections.Generic;
using System.Drawing;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// General information about hyperlinks that we need to post time information after cleansing.
    /// </summary>
    public class HyperlinkInfo
    {
        // The page that this hyperlink goes on. Page may be 0 if unknown.
        public int Page;

        // Whether this hyperlink should be dropped
        public bool Drop;

        // The location of this hyperlink. Note that if we know the page to which this hyperlink points,
        // we can actually compute this directly from a matrix.
        public RectangleF Location;

        // The target of this hyperlink.
        public string Url;

        // The color that the hyperlink to be modified passes through on its way to its destination page
        // If no link, then this is HyperlinkInfo.ColorNone
        public Color TargetColor;

        // The color that the hyperlink to be modified is restored to on its way to its destination page
        // If no link, then this is HyperlinkInfo.ColorNone
        public Color RestoreColor;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public HyperlinkInfo()
        {
            this.Page = 0;
            Drop = false;
            Location = new RectangleF();
            Url = string.Empty;
            TargetColor = ColorNone;
            RestoreColor = ColorNone;
        }

        /// <summary>
        /// Convenience constructor.
        /// </summary>
        public HyperlinkInfo(int pPage, RectangleF pLocation, string pUrl, Color pTargetColor, Color pRestoreColor, bool pDrop)
        {
            this.Page = pPage;
            Drop = pDrop;
            Location = pLocation;
            Url = pUrl;
            TargetColor = pTargetColor;
            RestoreColor = pRestoreColor;
        }

        /// <summary>
        /// Static utility to get the color we use to indicate no hyperlink target or restore color.
        /// That is, we use the color white for this. There is nothing actually special about white as
        /// a color (e.g, Color.White has identical rgb values to Color.FromArgb(255, 255, 255)), but
        /// this is conveniently a static so that callers can use this tricky detail without adding a 
        /// dependency on System.Drawing.Color.
        /// </summary>
        public static Color ColorNone
        {
            get { return Color.White; }
        }
    }

    /// <summary>
    /// A class to manage PDF hyperlinks. The hyperlinks are found in a pre-processing pipeline,
    /// the results of which are used in various backends to get hyperlink data at time.
    /// </summary>
    public class HyperlinkManager
    {
        private Dictionary<Color, HyperlinkInfo> _Hyperlinks;       // hyperlink map from color to info
        private Dictionary<Color, HyperlinkInfo> _HyperlinkTargets; // hyperlink target map from color to info

        // These properties are tracked by the manager because they are crucial to making sense of the
        // hyperlinks. The page by color information is only maintained by the manager as a member.
        // Similarly, the current page is only maintained by the manager rather than per hyperlink.
        private int _CurrentPage;

        /// <summary>
        /// Property getter for _CurrentPage.
        /// </summary>
        public int CurrentPage { get { return _CurrentPage; } set { _CurrentPage = value; } }

        /// <summary>
        /// HyperlinkManager constructor.
        /// </summary>
        public HyperlinkManager()
        {
            _Hyperlinks = new Dictionary<Color, HyperlinkInfo>();
            _HyperlinkTargets = new Dictionary<Color, HyperlinkInfo>();
            CurrentPage = 0;
        }

        /// <summary>
        /// Set the hyperlink map from the results of a pre-processing pipeline.
        /// </summary>
        public void SetHyperlinks(Dictionary<Color, HyperlinkInfo> pHyperlinks)
        {
            _Hyperlinks = pHyperlinks;
        }

        /// <summary>
        /// Set the hyperlink target map from the results of a pre-processing pipeline.
        /// </summary>
        public void SetHyperlinkTargets(Dictionary<Color, HyperlinkInfo> pHyperlinkTargets)
        {
            _HyperlinkTargets = pHyperlinkTargets;
        }

        /// <summary>
        /// Update the hyperlink at a given color to reflect any new info we know about it
        /// based on information about a hyperlink color encountered while rendering.
        /// </summary>
        public void UpdateHyperlink(Color pColor, RectangleF pRectangleF)
        {
            if (_Hyperlinks.ContainsKey(pColor))
            {
                _Hyperlinks[pColor].Page = CurrentPage;
                if (_Hyperlinks[pColor].Location.Width == 0.0)
                {
                    _Hyperlinks[pColor].Location = pRectangleF;
                }
                else
                {
                    // we only actually get a non-empty rectangle if the lines were marked as highlight annotations.
                    // Otherwise, we get an empty rectangle and have to use the PDF's specified rectangle. Since we're
                    // transforming points here, we don't know when an empty rectangle was sent to us, and so I'm just
                    // going to keep the source PDF rectangle if the transformed rectangle is uninitialized.
                    if (_Hyperlinks[pColor].Location.Location != pRectangleF.Location)
                    {
                        _Hyperlinks[pColor].Location = RectangleF.Union(_Hyperlinks[pColor].Location, pRectangleF);
                    }
                }
            }
            if (_HyperlinkTargets.ContainsKey(pColor))
            {
                _HyperlinkTargets[pColor].Page = CurrentPage;
            }
        }

        /// <summary>
        /// Return hyperlink information, if any, that applies to a given color.
        /// </summary>
        public HyperlinkInfo GetHyperlinkInfo(Color pColor)
        {
            HyperlinkInfo hyperlinkInfo = new HyperlinkInfo();
            if (_Hyperlinks.ContainsKey(pColor))
            {
                hyperlinkInfo = _Hyperlinks[pColor];
            }
            else if (_HyperlinkTargets.ContainsKey(pColor))
            {
                hyperlinkInfo = _HyperlinkTargets[pColor];
            }
            return hyperlinkInfo;
        }

        /// <summary>
        /// Perform any post-processing we can do on the hyperlinks now that we've rendered successfully.
        /// </summary>
        public bool PostProcessHyperlinks()
        {
            // If we don't have any hyperlinks, we don't need to post-process them.
            return _Hyperlinks.Count > 0;
        }

        /// <summary>
        /// The shade of the hyperlink colors on the targets sometimes changes shade.
        /// Using a double-sized grid and rounding to the nearest instance on the new grid
        /// normalizes the value within an acceptable range. For instance:
        ///  (255 * 0.6) -> 153 - > (2 * Round(153/2)) -> 152
        ///  (255 * 0.2) -> 51  - > (2 * Round(51/2))  -> 52  -> ties round to the even value
        /// </summary>
        public static int GetHyperlinkColorComponent(float pComponent)
        {
            var component = (int) (2 * Math.Round((255 * pComponent) / 2));
            return Math.Min(255, component);
        }

        /// <summary>
        /// The shade of the hyperlink colors on the targets sometimes changes shade.
        /// Use the utility function to normalize the value.
        /// </summary>
        public static Color HyperlinkColor(float pRed, float pGreen, float pBlue)
        {
            var red = GetHyperlinkColorComponent(pRed);
            var green = GetHyperlinkColorComponent(pGreen);
            var blue = GetHyperlinkColorComponent(pBlue);
            return Color.FromArgb(red, green, blue);
        }
    }
}
