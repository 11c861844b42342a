namespace DradeZa.PDFGraphics.Line.Components {
    using DradeZa.PDFTypes;
    using DradeZa.PDFGraphics;
    using DradeZa.Util;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Allows for a space to be placed in a line as a line component
    /// </summary>
    public class SpaceComponent : ALineComponent {

        /// <summary>
        /// The width of the space
        /// </summary>
        private float mWidth;

        /// <summary>
        /// Construct a new SpaceComponent object
        /// </summary>
        /// <param name="pWidth">The width of the space (will not be scaled)</param>
        internal SpaceComponent ( float pWidth )
            : base() {
            // The width is stored as given, with no check that it is non-negative.
            mWidth = pWidth;
        }

        /// <summary>
        /// Construct a new SpaceComponent object from an XmlNode
        /// Used in deserialization
        /// </summary>
        /// <param name="pNode">The node to read all necessary data from</param>
        internal SpaceComponent ( XmlNode pNode )
            : base() {
            // Parsing uses PDFUtil.NFI so the value written by Save reads back the same on any
            // culture. A missing attribute throws.
            mWidth = float.Parse(pNode.Attributes.GetNamedItem(KEY_WIDTH).Value, PDFUtil.NFI);
        }

        /// <summary>
        /// The line component type of this line component
        /// </summary>
        public override LineStyleCustomComponentEnu Type {
            get {
                return LineStyleCustomComponentEnu.Space;
            }
        }

        /// <summary>
        /// The key to be stored into a PDFArray
        /// </summary>
        public override string Key {
            get {
                return "Space";
            }
        }

        /// <summary>
        /// Encode this line component as a part of the BS entry of a Line Annotation dictionary
        /// </summary>
        /// <returns>The encoded PDFObject</returns>
        internal override PDFObject Encode ( ) {
            // Spaces are encoded as negative numbers so they can be told apart from the zero of a
            // dot and from text arrays.
            return new PDFNumber(-mWidth);
        }

        /// <summary>
        /// Save this line component as a part of the CustomLineEnding node
        /// </summary>
        /// <param name="pXmlTextWriter">The open XmlTextWriter</param>
        internal override void Save ( XmlTextWriter pXmlTextWriter ) {
            // This uses the same number format as the XmlNode constructor so the round trip holds
            // on any culture.
            pXmlTextWriter.WriteAttributeString(KEY_WIDTH, mWidth.ToString(PDFUtil.NFI));
        }

        /// <summary>
        /// Gets the width of this line component
        /// </summary>
        public override float Width {
            get {
                return mWidth;
            }
        }

        /// <summary>
        /// Sets the width (must be non-negative)
        /// </summary>
        /// <param name="pWidth">The width to set</param>
        public void SetWidth ( float pWidth ) {
            mWidth = pWidth;
        }

        /// <summary>
        /// Draws a preview of this line component
        /// </summary>
        /// <param name="pGraphics">The graphics to draw to</param>
        /// <param name="pPen">The pen to draw with</param>
        /// <param name="pStartPoint">The start point of the line</param>
        /// <param name="pEndPoint">The end point of the line</param>
        /// <param name="pScale">The scale of the points and space</param>
        internal override void DrawPreview ( Graphics pGraphics, Pen pPen, PointF pStartPoint, PointF pEndPoint, float pScale ) {
            // Nothing to draw
        }

        /// <summary>
        /// Tries to write the points and draw the visual appearance of this line component
        /// </summary>
        /// <param name="pPCB">The content builder of the appearance stream</param>
        /// <param name="pStartPoint">The point to start drawing this line component</param>
        /// <param name="pSegments">The list of line runs up to this point (could be empty)</param>
        /// <param name="pAngle">The angle of this line component (SHOULD BE RADIANS)</param>
        /// <param name="pIsFirst">True if this is the first line component in the line</param>
        /// <param name="pIsLast">True if this is the last line component in the line</param>
        /// <param name="pClosed">True if this line being directly appended to is closed</param>
        /// <param name="pScale">The scale of the points and space</param>
        /// <param name="pNewLastPoint">The last point drawn by this line component</param>
        /// <returns>True if it succeeded</returns>
        internal override bool TryWrite ( PDFContentBuilder pPCB, PointF pStartPoint, List<LineRunLengthItem> pSegments, float pAngle, bool pIsFirst, bool pIsLast, bool pClosed, float pScale, out PointF pNewLastPoint ) {
            // A space draws nothing; the line just continues from the end of the last run, or from
            // the start point if there are no runs.
            if ( pSegments.Count > 0 ) {
                PointF[] points = pSegments[pSegments.Count - 1].Points;
                pNewLastPoint = points[points.Length - 1];
            } else {
                pNewLastPoint = pStartPoint;
            }
            return true;
        }

        /// <summary>
        /// Clone this line component
        /// </summary>
        /// <returns>The cloned line component</returns>
        protected override ALineComponent CloneData ( ) {
            return new SpaceComponent(mWidth);
        }
    }
}
