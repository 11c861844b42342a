/*
 * Defines serializable entities located by a box. EntityData holds the bounding box, corner points
 * and view flags and can clip itself to a viewport, and HyperLinkData adds a URL plus factories
 * that build one from two corners. Only [DataMember] members are serialized, so Layout is not
 * written.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Mirilix.Windows.Utilities.Plugin
{
    [DataContract(Name = "EntityData", Namespace = "http://Mirilix.DataContract.Types")]
    public class EntityData
    {
        [DataMember]
        public RectangleF BoundingBox { get; set; }
        [DataMember]
        public PointF LowerLeft { get; set; }
        [DataMember]
        public PointF UpperRight { get; set; }
        /// <summary>
        /// Without DataMember it is lost on serialization and reads back as null.
        /// </summary>
        public string Layout { get; set; }
        [DataMember]
        public bool IsOnModelSpace { get; set; }
        [DataMember]
        public float ViewportRotation { get; set; }

        /// <summary>
        /// An empty intersection yields RectangleF.Empty. LowerLeft takes the smaller Y, so box
        /// (10,20,30,40) gives LowerLeft (10,20) and UpperRight (40,60).
        /// </summary>
        public virtual void Intersect(RectangleF viewport)
        {
            this.BoundingBox = RectangleF.Intersect(this.BoundingBox, viewport);
            this.LowerLeft = new PointF(this.BoundingBox.X, this.BoundingBox.Y);
            this.UpperRight = new PointF(this.BoundingBox.X + this.BoundingBox.Width, this.BoundingBox.Y + this.BoundingBox.Height);
        }
    }

    [DataContract(Name = "HyperLinkData", Namespace = "http://Mirilix.DataContract.Types")]
    public class HyperLinkData : EntityData
    {
        [DataMember]
        public string URL { get; set; }

        /// <summary>
        /// URL starts empty rather than null; inherited members keep their defaults.
        /// </summary>
        public HyperLinkData()
        {
            URL = String.Empty;
        }

        /// <summary>
        /// Reads indices 0 and 1 of each array, so shorter arrays throw IndexOutOfRangeException.
        /// </summary>
        public static HyperLinkData CreateHyperLink(double[] lowerLeft, double[] upperRight, string link, string layout)
        {
            HyperLinkData oResult = new HyperLinkData();

            // Math.Abs keeps the size non-negative for either corner order, and the origin is
            // the smaller of each coordinate. For example, (5,8) and (2,3) give box (2,3,3,5).
            float dHeight = (float)Math.Abs(upperRight[1] - lowerLeft[1]);
            float dWidth = (float)Math.Abs(upperRight[0] - lowerLeft[0]);

            oResult.BoundingBox = new RectangleF((float)Math.Min(lowerLeft[0], upperRight[0]), (float)Math.Min(lowerLeft[1], upperRight[1]), dWidth, dHeight);
            // The corner points keep the caller's order, unlike the normalized box, so swapped
            // inputs give a LowerLeft above or to the right of UpperRight.
            oResult.LowerLeft = new PointF((float)lowerLeft[0], (float)lowerLeft[1]);
            oResult.UpperRight = new PointF((float)upperRight[0], (float)upperRight[1]);
            oResult.URL = link;
            oResult.Layout = layout;
            return oResult;
        }

        /// <summary>
        /// Packs the coordinates into two-element arrays and defers to the array overload, so the
        /// same box normalization applies: (5,8,2,3) gives box (2,3,3,5).
        /// </summary>
        public static HyperLinkData CreateHyperLink(double pX1, double pY1, double pX2, double pY2, string link, string pLayout)
        {
            HyperLinkData oResult = new HyperLinkData();

            double[] LLrr = { 0.0, 0.0 };
            double[] URrr = { 0.0, 0.0 };

            LLrr[0] = pX1;
            LLrr[1] = pY1;
            URrr[0] = pX2;
            URrr[1] = pY2;

            oResult = CreateHyperLink(LLrr, URrr, link, pLayout);

            return oResult;
        }
    }
}
