namespace Mirilix.Utilities.Plugin
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    using Mirilix.COM.Interfaces;

    [DataContract(Name = "HyperLinkData", Namespace = "http://Mirilix.DataContract.Types")]
    [ProgId("Mirilix.Utilities.Plugin.HyperLinkData")]
    [Guid("AF022EE3-34BE-4227-A6C9-9509B266B07F")]
    public class HyperLinkData : EntityData, IHyperLinkData
    {
        /// <summary>
        ///  The URL of the hyper link.
        /// </summary>
        [DataMember]
        public string URL { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public HyperLinkData()
        {
            this.URL = string.Empty;
        }

        /// <summary>
        /// Creates an HyperLinkData object from link parameters
        /// </summary>
        /// <param name="lowerLeft">x,y coordinates of the lower left of the hyperlink's bounds</param>
        /// <param name="upperRight">x,y coordinates of the upper right of the hyperlink's bounds</param>
        /// <param name="link">target url of the hyperlink</param>
        /// <param name="layout">active layout object of the link</param>
        /// <returns>An HyperLinkData object representing a link in the drawing</returns>
        public static HyperLinkData CreateHyperLink(double[] lowerLeft, double[] upperRight, string link, string layout)
        {
            var info = new HyperLinkData();
            // Absolute values accept corners in any order, and the box origin is the smaller of
            // each coordinate, so swapped corners give the same box.
            float height = (float)Math.Abs(upperRight[1] - lowerLeft[1]);
            float width = (float)Math.Abs(upperRight[0] - lowerLeft[0]);
            // Points (1,2) and (4,6) give a box at (1,2) of width 3 and height 4.
            info.BoundingBox = new RectangleF((float)Math.Min(lowerLeft[0], upperRight[0]), (float)Math.Min(lowerLeft[1], upperRight[1]), width, height);
            info.LowerLeft = new PointF((float)lowerLeft[0], (float)lowerLeft[1]);
            info.UpperRight = new PointF((float)upperRight[0], (float)upperRight[1]);
            info.URL = link;
            info.Layout = layout;
            return info;
        }

        /// <summary>
        /// Creates an HyperLinkData object from link parameters
        /// </summary>
        /// <param name="pX1">Lower left X-coordinate of the hyperlink's bounds</param>
        /// <param name="pY1">Lower left Y-coordinate of the hyperlink's bounds</param>
        /// <param name="pX2">Upper right X-coordinate of the hyperlink's bounds</param>
        /// <param name="pY2">Upper right Y-coordinate of the hyperlink's bounds</param>
        /// <param name="link">target url of the hyperlink</param>
        /// <param name="pLayout">active layout object of the link</param>
        /// <returns>An HyperLinkData object representing a link in the drawing</returns>
        public static HyperLinkData CreateHyperLink(double pX1, double pY1, double pX2, double pY2, string link, string pLayout)
        {
            var info = new HyperLinkData();
            // Packs the coordinates into arrays so both overloads build the object in one place.
            double[] lowerLeft = new double[2], upperRight = new double[2];

            lowerLeft[0] = pX1;
            lowerLeft[1] = pY1;

            upperRight[0] = pX2;
            upperRight[1] = pY2;

            return HyperLinkData.CreateHyperLink(lowerLeft, upperRight, link, pLayout);
        }
    }
}
