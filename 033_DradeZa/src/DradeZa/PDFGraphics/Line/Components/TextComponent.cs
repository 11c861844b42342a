namespace DradeZa.PDFGraphics.Line.Components {
    using DradeZa.PDFTypes;
    using DradeZa.Fonts.Cache.FontItem;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using System.Collections.Generic;
    using System.Xml;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Allows for a text string to be placed in a line as a line component
    /// </summary>
    public class TextComponent : ALineComponent {

        /// <summary>
        /// The font of the text (for encoding and serializing)
        /// </summary>
        private AFontItem mFontItem;

        /// <summary>
        /// The size of the text
        /// </summary>
        private float mSize;

        /// <summary>
        /// The width of the entire string when drawn horizontally
        /// </summary>
        private float mWidth;

        /// <summary>
        /// The text in the string
        /// </summary>
        private string mText;

        /// <summary>
        /// True if the text is upright
        /// </summary>
        private bool mUpright;

        /// <summary>
        /// List of all letter points in order with the appropriate angles for them to be drawn
        /// </summary>
        private List<TextPositionItem> mTextPositions;

        /// <summary>
        /// The font for drawing
        /// </summary>
        private PDFFontItem mPDFFontItem;

        /// <summary>
        /// Construct a new TextComponent object
        /// </summary>
        /// <param name="pFontItem">The font item to use for the text</param>
        /// <param name="pText">The text to draw</param>
        internal TextComponent ( AFontItem pFontItem, string pText )
            : base() {
            mFontItem = pFontItem;
            // The default size is 4, the same default the deserializers use when no size is
            // stored.
            mSize = 4.0f;
            // MeasureStringWidth is given the size truncated to an int and the result is
            // multiplied by the float size; for size 4 the width is four times the per-unit
            // measure.
            mWidth = FontRenderer.MeasureStringWidth(pFontItem.Font, pText, (int)mSize) * mSize;
            mText = pText;
            mUpright = true;
            mTextPositions = new List<TextPositionItem>();
            mPDFFontItem = null;
        }

        /// <summary>
        /// Construct a new TextComponent object
        /// </summary>
        /// <param name="pText">The text to draw</param>
        internal TextComponent ( string pText )
            : base() {
            // Without a running core, a fresh Documents supplies the font cache, so this also
            // works outside the application.
            Documents documents = ( Framework.Redline.Core != null ) ? Framework.Redline.Core.Documents : new Documents();
            mFontItem = documents.FontCache.Helvetica;
            mSize = 4.0f;
            mWidth = FontRenderer.MeasureStringWidth(mFontItem.Font, pText, (int)mSize) * mSize;
            mText = pText;
            mUpright = true;
            mTextPositions = new List<TextPositionItem>();
            mPDFFontItem = null;
        }

        /// <summary>
        /// Construct a new TextComponent object (copy constructor)
        /// </summary>
        /// <param name="pCopyFrom">TextComponent to copy fields from</param>
        internal TextComponent ( TextComponent pCopyFrom )
            : base() {
            mFontItem = pCopyFrom.mFontItem;
            mSize = pCopyFrom.mSize;
            mWidth = pCopyFrom.mWidth;
            mText = pCopyFrom.mText;
            mUpright = pCopyFrom.mUpright;
            // Text positions and the embedded font are not copied; the copy must go through
            // Init(FormObject) before it is written.
            mTextPositions = new List<TextPositionItem>();
            mPDFFontItem = null;
        }

        /// <summary>
        /// Construct a new TextComponent object from a PDFArray
        /// Used in deserialization
        /// </summary>
        /// <param name="pArray">The array to read all necessary data from</param>
        internal TextComponent ( PDFArray pArray )
            : base() {
            mTextPositions = new List<TextPositionItem>();
            mPDFFontItem = null;
            Init(pArray);
        }

        /// <summary>
        /// Construct a new TextComponent object from an XmlNode
        /// Used in deserialization
        /// </summary>
        /// <param name="pNode">The node to read all necessary data from</param>
        internal TextComponent ( XmlNode pNode )
            : base() {
            mTextPositions = new List<TextPositionItem>();
            mPDFFontItem = null;
            Init(pNode);
        }

        /// <summary>
        /// Gets or sets the text string
        /// </summary>
        public string Text {
            // The requested text
            get {
                return mText;
            }
            // Replace existing text
            set {
                // Determine whether we need to do work
                if ( mText == value ) {
                    return;
                }
                
                // Set the new text
                mText = value;
                if ( mText == null ) {
                    // Null is stored as empty text so the loop and the measurement below never see
                    // null.
                    mText = string.Empty;
                }

                // Get a reference to the new working font cache and create our existing working font cache
                Documents documents = ( Framework.Redline.Core != null ) ? Framework.Redline.Core.Documents : new Documents();

                // Find the best working font cache for the new text string
                HashSet<char> chars = new HashSet<char>();
                // Each distinct character may switch the font to one that covers it better. A
                // later character can replace the font chosen for an earlier one.
                foreach ( char letter in mText ) {
                    if ( chars.Contains(letter) ) {
                        continue;
                    }
                    chars.Add(letter);
                    AFontItem fontItem;
                    if ( documents.FontCache.TryFindBetterFont(mFontItem, letter, out fontItem) ) {
                        mFontItem = fontItem;
                    }
                }

                // Compute the new width of the text
                mWidth = FontRenderer.MeasureStringWidth(mFontItem.Font, mText, (int)mSize) * mSize;
            }
        }

        /// <summary>
        /// Gets or sets the text font
        /// Only inputs accepted are those returned by AFontItem.FindBestAvailableFont()
        /// </summary>
        public AFontItem Font {
            get {
                return mFontItem;
            }
            set {
                mFontItem = value;
                // Font, Size and Text all measure the width again, so Width always matches the
                // current font, size and text.
                mWidth = FontRenderer.MeasureStringWidth(mFontItem.Font, mText, (int)mSize) * mSize;
            }
        }

        /// <summary>
        /// Gets or sets the size (must be non-negative)
        /// </summary>
        public float Size {
            get {
                return mSize;
            }
            set {
                mSize = value;
                mWidth = FontRenderer.MeasureStringWidth(mFontItem.Font, mText, (int)mSize) * mSize;
            }
        }

        /// <summary>
        /// Gets or sets whether the text must be upright
        /// </summary>
        public bool Upright {
            get {
                return mUpright;
            }
            set {
                mUpright = value;
            }
        }

        /// <summary>
        /// True if this line component requires a fill color
        /// </summary>
        internal override bool RequiresFillColor {
            get {
                return true;
            }
        }

        /// <summary>
        /// Initialize this object from a PDFArray
        /// </summary>
        /// <param name="pArray">The PDFArray which contains the text string</param>
        private void Init ( PDFArray pArray ) {
            // Element 0 is always the text. The six-element form adds font name, size, bold,
            // italic and upright; any other length falls back to the defaults.
            mText = new PDFTextString(pArray[0] as PDFString).Value;
            Documents documents = ( Framework.Redline.Core != null ) ? Framework.Redline.Core.Documents : new Documents();
            if ( pArray.Length == 6 ) {
                string fontName = new PDFTextString(pArray[1] as PDFString).Value;
                mSize = (pArray[2] as PDFNumber).ValueFloat;
                bool bold = (pArray[3] as PDFBool).Value;
                bool italic = (pArray[4] as PDFBool).Value;
                mUpright = (pArray[5] as PDFBool).Value;

                string fontStyle = italic ? "italic" : "normal";
                string fontWeight = bold ? "bold" : "normal";

                bool matchFamily, matchBoldItalic, italicized;
                // MatchFont may return null; that case is handled below by falling back to
                // Helvetica.
                mFontItem = documents.FontCache.MatchFont(null, fontStyle, fontWeight, fontName, out matchFamily, out matchBoldItalic, out italicized);
            } else {
                mSize = 4.0f;
                mUpright = true;
            }

            // Catch any possible missing font items and replace with Helvetica
            if ( mFontItem == null ) {
                // This guarantees mFontItem is non-null, which MinY, MaxY and the drawing code all
                // depend on.
                mFontItem = documents.FontCache.Helvetica;
            }

            mWidth = FontRenderer.MeasureStringWidth(mFontItem.Font, mText, (int)mSize) * mSize;
        }

        /// <summary>
        /// Initialize this object from an XmlNode
        /// </summary>
        /// <param name="pNode">The XmlNode which contains the text string</param>
        private void Init ( XmlNode pNode ) {
            mText = pNode.Attributes.GetNamedItem("Text").Value;
            Documents documents = ( Framework.Redline.Core != null ) ? Framework.Redline.Core.Documents : new Documents();

            XmlNode xmlNode = pNode.SelectSingleNode("Font");
            if ( xmlNode != null ) {
                // Bold and Italic are read only when a Font node is present, matching Save, which
                // writes all three together.
                string fontName = xmlNode.FirstChild.Value;

                xmlNode = pNode.SelectSingleNode("Bold");
                bool bold = ( xmlNode != null ) ? bool.Parse(xmlNode.FirstChild.Value) : false;
                xmlNode = pNode.SelectSingleNode("Italic");
                bool italic = ( xmlNode != null ) ? bool.Parse(xmlNode.FirstChild.Value) : false;

                string fontStyle = italic ? "italic" : "normal";
                string fontWeight = bold ? "bold" : "normal";

                bool matchFamily, matchBoldItalic, italicized;
                mFontItem = documents.FontCache.MatchFont(null, fontStyle, fontWeight, fontName, out matchFamily, out matchBoldItalic, out italicized);
            }

            xmlNode = pNode.SelectSingleNode("Size");
            // A missing Size or Upright falls back to 4 and true, the same defaults the
            // constructors use.
            mSize = ( xmlNode != null ) ? float.Parse(xmlNode.FirstChild.Value, PDFUtil.NFI) : 4.0f;
            xmlNode = pNode.SelectSingleNode("Upright");
            mUpright = ( xmlNode != null ) ? bool.Parse(xmlNode.FirstChild.Value) : true;

            // Catch any possible missing font items and replace with Helvetica
            if ( mFontItem == null ) {
                mFontItem = documents.FontCache.Helvetica;
            }

            mWidth = FontRenderer.MeasureStringWidth(mFontItem.Font, mText, (int)mSize) * mSize;
        }

        /// <summary>
        /// Initialize any PDFObjects used by this line component to be placed on the specified FormObject
        /// </summary>
        /// <param name="pFormObject">The FormObject which may have PDFObjects initialized to it to be used by this and future line components</param>
        public override void Init ( FormObject pFormObject ) {
            // Text positions from an earlier write are discarded so each FormObject gets only its
            // own text.
            mTextPositions = new List<TextPositionItem>();
            HashSet<char> chars = new HashSet<char>();
            foreach ( char letter in mText ) {
                if ( chars.Contains(letter) ) {
                    continue;
                }
                chars.Add(letter);
            }
            // Only the characters used in the text are passed when embedding, and each is passed
            // once. Flush needs mPDFFontItem, so Init must run before Flush.
            mPDFFontItem = pFormObject.EmbedFont(mFontItem, chars);
        }

        /// <summary>
        /// The line component type of this line component
        /// </summary>
        public override LineStyleCustomComponentEnu Type {
            get {
                return LineStyleCustomComponentEnu.Text;
            }
        }

        /// <summary>
        /// The key to be stored into a PDFArray
        /// </summary>
        public override string Key {
            get {
                return "Text";
            }
        }

        /// <summary>
        /// Encode this line component as a part of the BS entry of a Line Annotation dictionary
        /// </summary>
        /// <returns>The encoded PDFObject</returns>
        internal override PDFObject Encode ( ) {
            PDFArray array = new PDFArray();
            // The six-element layout written here is the one Init(PDFArray) reads back.
            array.Add(new PDFTextString(mText).Encode());
            
            if ( mFontItem != null ) {
                array.Add(new PDFTextString(mFontItem.FamilyName).Encode());
                array.Add(new PDFNumber(mSize));
                array.Add(new PDFBool(mFontItem.Bold));
                array.Add(new PDFBool(mFontItem.Italic));
                array.Add(new PDFBool(mUpright));
            }

            return array;
        }

        /// <summary>
        /// Save this line component as a part of the CustomLineEnding node
        /// </summary>
        /// <param name="pXmlTextWriter">The open XmlTextWriter</param>
        internal override void Save ( XmlTextWriter pXmlTextWriter ) {
            pXmlTextWriter.WriteAttributeString("Text", mText);

            if ( mFontItem != null ) {
                // Font, Bold and Italic go out together, because the loader reads Bold and Italic
                // only when Font exists.
                pXmlTextWriter.WriteElementString("Font", mFontItem.FamilyName);
                pXmlTextWriter.WriteElementString("Bold", mFontItem.Bold.ToString());
                pXmlTextWriter.WriteElementString("Italic", mFontItem.Italic.ToString());
            }

            // Size uses PDFUtil.NFI so the value reads back with the same parser on any culture.
            pXmlTextWriter.WriteElementString("Size", mSize.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Upright", mUpright.ToString());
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
        /// Gets the minimum distance from (0.0f, 0.0f) in which a point may be used by this line object
        /// </summary>
        public override float MinY {
            get {
                // Ascent and Descent are in thousandths of the em, so dividing by 1000 and
                // multiplying by size gives page units. With Descent -200 and size 4, MinY is
                // -0.8.
                return mFontItem.Descent / 1000.0f * mSize;
            }
        }

        /// <summary>
        /// Gets the maximum distance from (0.0f, 0.0f) in which a point may be used by this line object
        /// </summary>
        public override float MaxY {
            get {
                return mFontItem.Ascent / 1000.0f * mSize;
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
            float size = mSize * pScale;
            float length = GraphicUtil.LineLength(pStartPoint, pEndPoint);

            // Text longer than the line is not previewed. The 0.003 tolerance lets text that
            // exactly fits still draw despite float rounding.
            if ( mWidth * pScale - 0.003f > length ) {
                return;
            }

            Matrix originalTransform = pGraphics.Transform;
            SmoothingMode originalSmoothing = pGraphics.SmoothingMode;
            pGraphics.SmoothingMode = SmoothingMode.HighQuality;
            PointF midPoint = GraphicUtil.MidPoint(pStartPoint, pEndPoint);
            
            // Align properly along horizontal line
            float baselineAlignment = mFontItem.Ascent / 1000.0f * size;

            // The text is centred at the midpoint of the line: the start x is the midpoint minus
            // half the scaled width.
            float x = midPoint.X - ( mWidth * pScale ) / 2.0f;
            float y = midPoint.Y + baselineAlignment / 2.0f;
            pGraphics.TranslateTransform(x, y);
            // Glyphs are drawn in unit space and scaled by size. The transform and smoothing are
            // restored afterwards so the caller's Graphics is left unchanged.
            pGraphics.ScaleTransform(size, size);

            SolidBrush brush = new SolidBrush(pPen.Color);
            FontRenderer.DrawString(pGraphics, mFontItem.Font, brush, mText, (int)size, false, false);
            brush.Dispose();

            pGraphics.SmoothingMode = originalSmoothing;
            pGraphics.Transform = originalTransform;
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
            // With no runs, nothing is recorded and the start point is passed through, so text
            // does not appear on an empty line.
            if ( pSegments.Count > 0 ) {
                PointF[] points = pSegments[pSegments.Count - 1].Points;
                PointF endPoint = points[points.Length - 1];
                if ( pSegments.Count == 1 ) {
                    // One run that is shorter than the scaled text width is rejected, so the text
                    // is never squeezed.
                    if ( pSegments[0].Length < mWidth * pScale ) {
                        pNewLastPoint = PointF.Empty;
                        return false;
                    }
                } else {
                    // Across several runs, each run must have exactly three points with no
                    // zero-length end pieces, and consecutive runs must join in one straight line.
                    // Otherwise the text is rejected.
                    for ( int i = 1; i < pSegments.Count; i++ ) {
                        PointF[] p0 = pSegments[i - 1].Points;
                        PointF[] p1 = pSegments[i].Points;
                        if ( p0.Length != 3 || p1.Length != 3 ) {
                            pNewLastPoint = PointF.Empty;
                            return false;
                        }
                        if ( GraphicUtil.ComparePoints(p0[1], p0[2]) ) {
                            pNewLastPoint = PointF.Empty;
                            return false;
                        }
                        if ( GraphicUtil.ComparePoints(p1[2], p1[0]) ) {
                            pNewLastPoint = PointF.Empty;
                            return false;
                        }
                        if ( !GraphicUtil.IsColiniear(new PointF[] { p0[1], p0[2], p1[0] }) ) {
                            pNewLastPoint = PointF.Empty;
                            return false;
                        }
                    }
                }
                // Text is stored as a start and end pair and drawn later by Flush at the midpoint,
                // following the line's direction.
                mTextPositions.Add(new TextPositionItem(pStartPoint, endPoint));
                pNewLastPoint = endPoint;
            } else {
                pNewLastPoint = pStartPoint;
            }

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
            if ( mTextPositions.Count > 0 ) {
                foreach ( TextPositionItem item in mTextPositions ) {
                    PointF start = item.StartPoint;
                    PointF end = item.EndPoint;
                    float angle = GraphicUtil.CircleATan(start, end);
                    float fixupAngle = angle;
                    // The page rotation is added to the angle so the upright test uses the angle
                    // as seen by the reader. With a 90 rotation, an angle of pi becomes pi/2.
                    switch ( pPage.Rotate ) {
                        case 90:
                            fixupAngle = AddAngles(fixupAngle, -1.5707964f);
                            break;
                        case 180:
                            fixupAngle = AddAngles(fixupAngle, 3.1415927f);
                            break;
                        case 270:
                            fixupAngle = AddAngles(fixupAngle, 1.5707964f);
                            break;
                        default: // 0
                            break;
                    }
                    bool verticalLine = PDFNumber.Compare(fixupAngle, 1.5707964f) == 0;
                    bool otherVerticalLine = PDFNumber.Compare(fixupAngle, 4.712389f) == 0;
                    if ( mUpright ) {
                        // Text reading right to left is flipped by swapping the ends, so it reads
                        // left to right. Exactly vertical lines are kept at pi/2 and flipped at
                        // 3pi/2, so vertical text always reads one way.
                        if ( fixupAngle > 1.5707963267948966 && fixupAngle < 4.71238898038469 && !verticalLine || otherVerticalLine ) {
                            PointF temp = start;
                            start = end;
                            end = temp;
                            angle = GraphicUtil.CircleATan(start, end);
                        }
                    }
                    PointF midPoint = GraphicUtil.MidPoint(start, end);

                    float cos = (float)System.Math.Cos(angle);
                    float sin = (float)System.Math.Sin(angle);
                    // These values form a rotation matrix by angle; the names tan and cos2 are
                    // only its third and fourth entries.
                    float tan = -(float)System.Math.Sin(angle);
                    float cos2 = (float)System.Math.Cos(angle);

                    Matrix matrix = new Matrix(cos, sin, tan, cos2, 0.0f, 0.0f);
                    PointF[] points = new PointF[] { new PointF(midPoint.X, midPoint.Y) };
                    // Rotating the midpoint and then shifting back by the difference keeps the
                    // rotation centred on the midpoint, not on the page origin.
                    GraphicUtil.TransformPoints(matrix, points);
                    matrix.Dispose();

                    float alignX = midPoint.X - points[0].X;
                    float alignY = midPoint.Y - points[0].Y;

                    pPCB.Push();
                    pPCB.TransformMatrix(cos, sin, tan, cos2, alignX, alignY);

                    pPCB.BeginText();
                    // mPDFFontItem is set only by Init(FormObject). Flush with text positions but
                    // without Init throws here.
                    pPCB.SetTextFont(mPDFFontItem.ResourceName, mSize * pScale);

                    // Align properly along horizontal line
                    float baselineAlignment = mFontItem.Ascent / 1000.0f * mSize * pScale;
                    
                    float x = midPoint.X - ( mWidth * pScale ) / 2.0f;
                    // In PDF, y points up, so the half-ascent offset is subtracted here, while the
                    // preview adds it in screen space with y pointing down.
                    float y = midPoint.Y - baselineAlignment / 2.0f;
                    pPCB.TextStartLine(x, y);
                    // Encode text to be drawn
                    pPCB.TextShow(mPDFFontItem.EncodeStringForContentStream(mText));
                    pPCB.EndText();

                    pPCB.Pop();
                }
            }
        }

        /// <summary>
        /// Adds two angles, making sure the result is between 0 and 2 pi
        /// </summary>
        /// <param name="pAngle1">Initial angle</param>
        /// <param name="pAngle2">Angle to add to initial angle</param>
        /// <returns>Resulting angle between 0 and 2 pi</returns>
        protected float AddAngles ( float pAngle1, float pAngle2 ) {
            // The result is wrapped into 0 to 2pi. Exactly 2pi is kept as is, not set to 0.
            float angle = pAngle1 + pAngle2;
            float pi2 = 6.2831855f;
            if ( angle > pi2 ) {
                while ( angle > pi2 ) {
                    angle -= pi2;
                } // Bring it to [0, 2pi]

                return angle;
            } else {
                if ( angle < 0.0f ) {
                    while ( angle < 0.0f ) {
                        angle += pi2;
                    } // Bring it to [0, 2pi]
                }

                return angle;
            }
        }

        /// <summary>
        /// Clone this line component
        /// </summary>
        /// <returns>The cloned line component</returns>
        protected override ALineComponent CloneData ( ) {
            // The copy constructor gives the clone empty positions and no embedded font.
            return new TextComponent(this);
        }

        /// <summary>
        /// Data stored of each letter
        /// </summary>
        private class TextPositionItem {

            /// <summary>
            /// The start point of the letter
            /// </summary>
            private PointF mStartPoint;

            /// <summary>
            /// The end point of the letter
            /// </summary>
            private PointF mEndPoint;

            /// <summary>
            /// Construct a new TextPostionItem object
            /// </summary>
            /// <param name="pStartPoint">The start point of the text</param>
            /// <param name="pEndPoint">The end point of the text</param>
            public TextPositionItem ( PointF pStartPoint, PointF pEndPoint ) {
                this.StartPoint = pStartPoint;
                this.EndPoint = pEndPoint;
            }

            /// <summary>
            /// Gets or sets the start point of the text position item
            /// </summary>
            public PointF StartPoint {
                get {
                    return mStartPoint;
                }
                private set {
                    mStartPoint = value;
                }
            }

            /// <summary>
            /// Gets or sets the end point of the text position item
            /// </summary>
            public PointF EndPoint {
                get {
                    return mEndPoint;
                }
                private set {
                    mEndPoint = value;
                }
            }
        }
    }
}
