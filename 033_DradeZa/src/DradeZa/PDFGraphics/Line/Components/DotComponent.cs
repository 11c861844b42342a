namespace DradeZa.PDFGraphics.Line.Components {
    using DradeZa.PDFTypes;
    using DradeZa.PDFGraphics;
    using System.Xml;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections.Generic;

    /// <summary>
    /// Allows for dots to be placed in a line as a line component
    /// </summary>
    public class DotComponent : ALineComponent {

        /// <summary>
        /// List of all points that have been appended thus far
        /// </summary>
        private List<PointF> mPoints;

        /// <summary>
        /// Construct a new DotComponent object
        /// </summary>
        internal DotComponent ()
            : base() {
            // Points collected by TryWrite are kept until Init or Flush draws them; a new instance
            // always starts with none.
            mPoints = new List<PointF>();
        }

        /// <summary>
        /// Initialize any PDFObjects used by this line component to be placed on the specified FormObject
        /// </summary>
        /// <param name="pFormObject">The FormObject which may have PDFObjects initialized to it to be used by this and future line components</param>
        public override void Init ( FormObject pFormObject ) {
            // Init resets the collected points so dots from an earlier appearance on another
            // FormObject are not drawn again.
            mPoints = new List<PointF>();
        }

        /// <summary>
        /// The line component type of this line component
        /// </summary>
        public override LineStyleCustomComponentEnu Type {
            get {
                return LineStyleCustomComponentEnu.Dot;
            }
        }

        /// <summary>
        /// The key to be stored into a PDFArray
        /// </summary>
        public override string Key {
            get {
                return "Dot";
            }
        }

        /// <summary>
        /// Encode this line component as a part of the BS entry of a Line Annotation dictionary
        /// </summary>
        /// <returns>The encoded PDFObject</returns>
        internal override PDFObject Encode ( ) {
            // A dot is encoded as a zero-length entry, which sets it apart from a space, encoded
            // as a negative number.
            return new PDFNumber(0.0f);
        }

        /// <summary>
        /// Save this line component as a part of the CustomLineEnding node
        /// </summary>
        /// <param name="pXmlTextWriter">The open XmlTextWriter</param>
        internal override void Save ( XmlTextWriter pXmlTextWriter ) {
            // Nothing to save
        }

        /// <summary>
        /// Gets the width of this line component
        /// </summary>
        public override float Width {
            get {
                // A dot takes up no length along the line, so the components around it are placed
                // as if it were absent.
                return 0.0f;
            }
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
            SmoothingMode mode = pGraphics.SmoothingMode;
            // The smoothing mode is restored at the end so later drawing on the same Graphics is
            // unaffected.
            pGraphics.SmoothingMode = SmoothingMode.HighQuality;
            SolidBrush brush = new SolidBrush(pPen.Color);
            // The dot diameter equals pScale; with pScale 4 the radius is 2 and the dot spans 4
            // pixels.
            float radius = 0.5f * pScale;
            pGraphics.FillEllipse(brush, new RectangleF(pStartPoint.X - radius, pStartPoint.Y - radius, radius * 2.0f, radius * 2.0f));
            brush.Dispose();
            pGraphics.SmoothingMode = mode;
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
            // Only the position is recorded here; the dot is drawn later by Flush. Writing never
            // fails, and the line does not advance.
            mPoints.Add(pStartPoint);
            pNewLastPoint = pStartPoint;
            return true;
        }

        /// <summary>
        /// Flushes all the points that were created which exist in the state before this method was called
        /// This means that points created AFTER this method was called, even if they have already been created, are not be flushed
        /// </summary>
        /// <param name="pPage">The Page object that this line belongs to</param>
        /// <param name="pFormObject">The FormObject to which all fonts should be added to (if any)</param>
        /// <param name="pPCB">The PDFCotentBuilder to write to</param>
        /// <param name="pColor">The color of the line</param>
        /// <param name="pClosed">True if this line being appended to is closed</param>
        /// <param name="pScale">The scale of the points and space</param>
        public override void Flush ( Page pPage, FormObject pFormObject, PDFContentBuilder pPCB, Color pColor, bool pClosed, float pScale ) {
            // Push and Pop keep the fill colour from reaching whatever is drawn after the dots.
            pPCB.Push();
            pPCB.SetFillRGB(pColor);
            foreach ( PointF point in mPoints ) {
                // The radius is half of pScale, the same as in the preview, so on-screen and
                // written dots are the same size.
                pPCB.Ellipse(point, pScale / 2.0f);
                pPCB.Fill();
            }
            pPCB.Pop();
        }

        /// <summary>
        /// Clone this line component
        /// </summary>
        /// <returns>The cloned line component</returns>
        protected override ALineComponent CloneData ( ) {
            // Collected points are not copied, so the clone starts with no pending dots.
            return new DotComponent();
        }
    }
}
