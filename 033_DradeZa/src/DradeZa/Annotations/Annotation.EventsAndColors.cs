/*
 * Holds the Annotation's helpers for geometry, events, colours, line ends and cloudy borders.
 * Points, paths, regions and rectangles are mapped through the Matrix or BackMatrix of the
 * FormObject behind AP.Content, and each mapper returns early when there is no content. Focus and
 * trigger events are first handed to AP; the result then sets this.bol or State and is reported to
 * the owning document through m_oDoc. Colours are turned into PDF number arrays with components
 * from 0 to 1 and read back into System.Drawing colours. Line ends are drawn either as
 * content-builder operators or on an APDFGraphics surface, and in both cases a Polygon of the same
 * outline is returned. Edit uses the shared counter m_iUpdateSectionCount so that only the first
 * dirty edit notifies the document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Actions;
using DradeZa.Util;


using DradeZa.PDFTypes.Encryption;
using DradeZa.Util.Clipping;



namespace DradeZa.Annotations {
    /// <summary>
    /// The core of the PDF Annotation. Common functionality is defined here.
    /// </summary>
    public partial class Annotation : DocObject {
        #region Draw Helpers

        /// <summary>
        /// Wraps the single point in a one-element array so it goes through the array overload. The
        /// result keeps integer coordinates, and it comes back unchanged when AP has no content.
        /// </summary>
        public Point ThroughTheAAMatrix(Point pPoint) {
            Point[] points = new Point[] { pPoint };

            this.ThroughTheAAMatrix(points);

            return points[0];
        }

        /// <summary>
        /// Changes the caller's array in place, using the Matrix of the FormObject behind
        /// AP.Content. The code reads Matrix straight from the cast result, so the content's
        /// DocObject must be a FormObject. With no content the points are left as they were.
        /// </summary>
        public void ThroughTheAAMatrix(Point[] pPoints) {
            PDFContent content = AP.Content;

            if (content == null)
                return;

            FormObject formObj = content.DocObject as FormObject;

            Matrix mat = formObj.Matrix;

            mat.TransformPoints(pPoints);
        }

        /// <summary>
        /// Transforms the caller's path in place with the same form Matrix as the point overloads,
        /// so paths and points mapped here stay in one coordinate space.
        /// </summary>
        public void ThroughTheAAMatrix(GraphicsPath pGraphicsPath) {
            PDFContent content = AP.Content;

            if (content == null)
                return;

            FormObject formObj = content.DocObject as FormObject;

            Matrix mat = formObj.Matrix;

            pGraphicsPath.Transform(mat);
        }

        /// <summary>
        /// Transforms the caller's region in place with the form Matrix. Without content the region
        /// is not touched.
        /// </summary>
        public void ThroughTheAAMatrix(Region pRegion) {
            PDFContent content = AP.Content;

            if (content == null)
                return;

            FormObject formObj = content.DocObject as FormObject;

            Matrix mat = formObj.Matrix;

            pRegion.Transform(mat);
        }

        /// <summary>
        /// Goes through the PointF array overload; with no appearance content the input point is
        /// returned as it was.
        /// </summary>
        public PointF BackThroughTheAAMatrix(PointF pPoint) {
            PointF[] points = new PointF[] { pPoint };

            this.BackThroughTheAAMatrix(points);

            return points[0];
        }

        /// <summary>
        /// Looks up the form the same way as ThroughTheAAMatrix but reads BackMatrix, and applies
        /// it through GraphicUtil.TransformPoints, which changes the array in place.
        /// </summary>
        public void BackThroughTheAAMatrix(PointF[] pPoints) {
            PDFContent content = AP.Content;

            if (content == null)
                return;

            FormObject formObj = content.DocObject as FormObject;

            Matrix mat = formObj.BackMatrix;

            GraphicUtil.TransformPoints(mat, pPoints);
        }

        /// <summary>
        /// Each PolyPointItem transforms itself by BackMatrix, so the items in the list change
        /// while the list itself is not replaced. An empty list does nothing.
        /// </summary>
        public void BackThroughTheAAMatrix(List<PolyPointItem> pPoints) {
            PDFContent content = AP.Content;

            if (content == null)
                return;

            FormObject formObj = content.DocObject as FormObject;

            Matrix mat = formObj.BackMatrix;

            foreach (PolyPointItem point in pPoints)
                point.Transform(mat);
        }

        /// <summary>
        /// Maps the points made from the rectangle through the form matrix and returns their
        /// bounding box, so a rotated rectangle yields the axis-aligned box around it. With no
        /// content, the box of the untransformed points comes back.
        /// </summary>
        public RectangleF ThroughTheAAMatrixBounding(RectangleF pRectangle) {
            PointF[] pointsIn = PDFRectangle.RectangleFToPointFArray(pRectangle);

            this.ThroughTheAAMatrix(pointsIn);

            return GraphicUtil.FindBoundingBoxPoints(pointsIn);
        }

        #endregion

        #region Events

        /// <summary>
        /// Dirty is read once at the start, so the whole call works from the state as it was on
        /// entry.
        /// </summary>
        public void Edit() {
            bool isEditted = Dirty;

            // Only while the counter is zero is the document told. It gets an AnnotationEdit call
            // when the annotation is dirty, and an InvokeAnnoted call with this.Type in every
            // case.
            if (m_iUpdateSectionCount == 0) {
                if (isEditted)
                    m_oDoc.Documents.AnnotationEdit(this);

                m_oDoc.InvokeAnnoted(this.Type);
            }

            // Counts only dirty edits. After the first dirty Edit the counter is 1, so later
            // calls, dirty or not, skip both notifications until something else sets the counter
            // back to zero.
            if (isEditted)
                m_iUpdateSectionCount++;
        }

        /// <summary>
        /// The annotation is first removed from its page and only then reported as cancelled, so
        /// handlers of AnnotationCanceled no longer find it on the page.
        /// </summary>
        public void CancelAdd() {
            this.Page.DeleteAnnotation(this);

            m_oDoc.Documents.AnnotationCanceled(this);
        }

        /// <summary>
        /// Records focus in this.bol: Focused on gain and None on loss. Then it lets AP react with
        /// the same modifier keys and finally raises InvokeFocused on the document. ProcessTrigger
        /// reads bol later to choose between MouseUp and MouseOver.
        /// </summary>
        public void ProcessFocus(bool pGotFocus, bool pSHIFTDown, bool pCTRLDown, bool pALTDown) {
            if (pGotFocus)
                this.bol = ActivationStateEnu.Focused;
            else
                this.bol = ActivationStateEnu.None;

            AP.ProcessFocus(pGotFocus, pSHIFTDown, pCTRLDown, pALTDown);

            m_oDoc.InvokeFocused(this);
        }

        /// <summary>
        /// A hidden annotation returns None at once. Its State is not reset and AP never sees the
        /// trigger.
        /// </summary>
        public TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation,
            float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly,
            bool pSHIFTDown, bool pCTRLDown, bool pALTDown) {

            if (this.Hidden)
                return TriggerReturnEnu.None;

            // The public entry always passes true for pFireActions; only callers inside the class
            // hierarchy can reach the overload that takes false.
            return this.ProcessTrigger(
                pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, true);
        }

        /// <summary>
        /// AP decides whether the trigger hits the appearance, and that answer drives State.
        /// Subclasses may override this to add their own handling around it.
        /// </summary>
        protected virtual TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation,
            float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly,
            bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions) {

            TriggerReturnEnu retVal = AP.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY,
                pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, pFireActions);

            switch (retVal) {
                case TriggerReturnEnu.Enter:
                case TriggerReturnEnu.Inside:

                    // When the left button is down, only MouseDown and MouseUp triggers change
                    // State. Any other trigger type with the left button, such as a move while it
                    // is held, leaves State as it was.
                    if ((pTrigger.MouseEventArgs.Button & MouseButtons.Left) == MouseButtons.Left) {
                        if (pTrigger.Type == TriggerItem.TriggerItemEnu.MouseDown)
                            this.State = AnnotationStateEnu.MouseDown;
                        else if (pTrigger.Type == TriggerItem.TriggerItemEnu.MouseUp)
                            this.State = AnnotationStateEnu.MouseUp;
                    } else if (this is AnnotationWidget && (this as AnnotationWidget).FormField != null) {
                        // Without the left button, a widget that has a form field settles in
                        // MouseUp instead of MouseOver.
                        this.State = AnnotationStateEnu.MouseUp;
                    } else {
                        // For other annotations, a focused one shows MouseUp while the pointer is
                        // over it, and an unfocused one shows MouseOver.
                        if (this.bol == ActivationStateEnu.Focused) {
                            this.State = AnnotationStateEnu.MouseUp;
                        } else {
                            this.State = AnnotationStateEnu.MouseOver;
                        }
                    }

                    break;
                // None and Exit both reset State to Normal. Any other TriggerReturnEnu value
                // leaves State unchanged.
                case TriggerReturnEnu.None:
                case TriggerReturnEnu.Exit:
                    this.State = AnnotationStateEnu.Normal;

                    break;
            }

            // Hands back AP's result unchanged, so callers see the same hit answer that chose the
            // State.
            return retVal;
        }

        /// <summary>
        /// Empty hooks; a subclass that does not override them gets no reaction to these events.
        /// </summary>
        internal virtual void OnFocus() { }
        internal virtual void OnFocusLost() { }
        internal virtual void OnMouseDown() { }
        internal virtual void OnMouseUp() { }
        internal virtual void OnMouseEnter() { }
        internal virtual void OnMouseLeave() { }

        #endregion

        #region Drawing Methods

        /// <summary>
        /// Adds two angles and wraps the sum into the range 0 to 2π. For example, 5 + 2 = 7 is
        /// above 6.2832, so one turn is removed and 0.7168 is returned. A sum of -1 gets one turn
        /// added and becomes 5.2832. Because the test is strictly greater, a sum of exactly 2π is
        /// returned as 2π.
        /// </summary>
        protected float AddAngles(float pAngle1, float pAngle2) {
            float angle1 = pAngle1;
            float angle2 = pAngle2;

            // The sum of the angles
            float angleSum = angle1 + angle2;
            // Most angles are in radians. 2PI = 360 degrees
            float maxAngle = (float)(Math.PI * 2);

            // If the angle is greater than 360
            if (angleSum > maxAngle) {
                // Keep droping off entire revolutions until it is in the 0 - 360 range
                while (angleSum > maxAngle) {
                    angleSum -= maxAngle;
                }

                // Return the result
                return angleSum;
            }
            // If the angle is negative
            else if (angleSum < 0) {
                // Keep adding entire revolutions until it is in the 0 - 360 range
                while (angleSum < 0) {
                    angleSum += maxAngle;
                }
            }

            // A sum already inside the range, or one lifted out of the negatives, falls through to
            // this return unchanged.
            return angleSum;
        }

        #endregion

        #region Text Encoding and Decoding
        /// <summary>
        /// Turns each lone carriage return into CR LF, and turns null into an empty string. For
        /// example, "a\rb" becomes "a\r\nb".
        /// </summary>
        public string ProcessTextIn(string pString) {
            if (pString == null) {
                return "";
            }
            return pString.Replace("\r", "\r\n");
        }

        /// <summary>
        /// The reverse of ProcessTextIn: each CR LF pair becomes a single CR, so "a\r\nb" goes back
        /// to "a\rb". Here null stays null rather than becoming empty.
        /// </summary>
        public string ProcessTextOut(string pString) {
            if (pString == null)
                return null;

            return pString.Replace("\r\n", "\r");
        }
        #endregion

        /// <summary>
        /// Creates a translation matrix that moves the rectangle's origin to zero
        /// </summary>
        internal PDFArray BBoxMatrix(RectangleF pRectangle) {
            // The six numbers are in PDF a b c d e f order. For a rectangle at (10, 20) this gives
            // [1 0 0 1 -10 -20], a pure translation.
            return new PDFArray {
                new PDFNumber(1),
                new PDFNumber(0),
                new PDFNumber(0),
                new PDFNumber(1),
                new PDFNumber(-pRectangle.X),
                new PDFNumber(-pRectangle.Y)
            };
        }

        /// <summary>
        /// Builds a rotate-and-translate matrix for a bounding box. The rotation is the page's
        /// Rotate plus pAngle, and the translation depends on whether the page stands upright or on
        /// its side.
        /// </summary>
        internal PDFArray BBoxMatrix(RectangleF pRectangle, float pAngle) {
            float flipY = 0f, flipX = 0f;
            // C#'s % keeps the sign, so a Rotate of -90 gives -90 and matches no case. Any value
            // that does not match leaves both offsets at zero.
            switch (m_oPage.Rotate % 360) {
                case 0:
                case 180:
                    flipX = -pRectangle.X;
                    flipY = -pRectangle.Y;
                    break;
                case 90:
                case 270:
                    flipY = -pRectangle.X;
                    // For a sideways page the axes swap. With X = 10, Y = 20 and Height = 30,
                    // flipX is 50 and flipY is -10.
                    flipX = pRectangle.Height + pRectangle.Y;
                    break;
            }

            // Rotate is in degrees and is converted to radians. pAngle is added to it directly, so
            // pAngle must already be in radians.
            double pageRotAngle = m_oPage.Rotate * (Math.PI / 180);
            double totalAngle = pageRotAngle + pAngle;
            float sin = (float)Math.Sin(totalAngle);
            float cos = (float)Math.Cos(totalAngle);

            // Pairs cos, sin, -sin, cos with the offsets. With Rotate 90 and pAngle 0 this is
            // about [0 1 -1 0 flipX flipY]; the float cosine is a tiny nonzero value, not exactly
            // 0.
            return new PDFArray {
                new PDFNumber(cos),
                new PDFNumber(sin),
                new PDFNumber(-sin),
                new PDFNumber(cos),
                new PDFNumber(flipX),
                new PDFNumber(flipY)
            };
        }

        /// <summary>
        /// Rotates the rectangle about the origin by the page rotation plus pAngle, with no
        /// translation, and returns the rectangle spanned by the two rotated points.
        /// </summary>
        internal RectangleF AANormalized(RectangleF pRectangle, float pAngle) {
            double pageRotAngle = m_oPage.Rotate * (Math.PI / 180);
            double totalAngle = pageRotAngle + pAngle;
            float sin = (float)Math.Sin(totalAngle);
            float cos = (float)Math.Cos(totalAngle);

            Matrix m = new Matrix(cos, sin, -sin, cos, 0, 0);

            // Only the location and the opposite far point are rotated, not all four corners.
            PointF aPoint = pRectangle.Location;
            PointF bPoint = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);

            PointF[] points = new[] { aPoint, bPoint };

            GraphicUtil.TransformPoints(m, points);

            // With Rotate 90 and the rectangle (0, 0, 10, 20), the points become (0, 0) and about
            // (-20, 10), and GetRectangle builds the result from that pair.
            RectangleF r = PDFRectangle.GetRectangle(points[0], points[1]);

            return r;
        }

        #region Line End Helpers

        /// <summary>
        /// Any string that matches no constant, null included, maps to None, so unknown line-end
        /// names never raise an error.
        /// </summary>
        public LineEndEnum LineEndStrToEnum(string pLineEnd) {
            switch (pLineEnd) {
                case LE_SQUARE: return LineEndEnum.Square;
                case LE_CIRCLE: return LineEndEnum.Circle;
                case LE_DIAMOND: return LineEndEnum.Diamond;
                case LE_OPEN_ARROW: return LineEndEnum.OpenArrow;
                case LE_CLOSED_ARROW: return LineEndEnum.ClosedArrow;
                case LE_BUTT: return LineEndEnum.Butt;
                case LE_R_OPEN_ARRROW: return LineEndEnum.ROpenArrow;
                case LE_R_CLOSED_ARROW: return LineEndEnum.RClosedArrow;
                case LE_SLASH: return LineEndEnum.Slash;
                default: break;
            }

            // LE_NONE
            return LineEndEnum.None;
        }

        /// <summary>
        /// The reverse mapping; None and any value not listed give LE_NONE.
        /// </summary>
        public string LineEndEnumToStr(LineEndEnum pLineEnd) {
            switch (pLineEnd) {
                case LineEndEnum.Square: return LE_SQUARE;
                case LineEndEnum.Circle: return LE_CIRCLE;
                case LineEndEnum.Diamond: return LE_DIAMOND;
                case LineEndEnum.OpenArrow: return LE_OPEN_ARROW;
                case LineEndEnum.ClosedArrow: return LE_CLOSED_ARROW;
                case LineEndEnum.Butt: return LE_BUTT;
                case LineEndEnum.ROpenArrow: return LE_R_OPEN_ARRROW;
                case LineEndEnum.RClosedArrow: return LE_R_CLOSED_ARROW;
                case LineEndEnum.Slash: return LE_SLASH;
                default: break;
            }

            return LE_NONE;
        }

        #endregion

        /// <summary>
        /// Compares packed ARGB values rather than using Color equality, which also compares the
        /// colour's name. So a colour built with FromArgb that has the same value as Transparent
        /// still counts as transparent, but other colours with zero alpha do not.
        /// </summary>
        public static bool IsColorTransparent(Color pColor) {
            return (pColor.ToArgb() == Color.Transparent.ToArgb());
        }

        #region PDF Color Helpers

        /// <summary>
        /// Scales each 0–255 channel to 0–1 and drops alpha; 128 becomes about 0.502.
        /// </summary>
        internal PDFArray RGBColorConstruct(Color pColor) {
            return new PDFArray {
                new PDFNumber(((float)pColor.R)/255f),
                new PDFNumber(((float)pColor.G)/255f),
                new PDFNumber(((float)pColor.B)/255f)
            };
        }

        /// <summary>
        /// One component gives a single entry taken from the red channel only. Any other count,
        /// including 4, gives the three RGB entries.
        /// </summary>
        internal PDFArray ColorArrayConstruct(Color pColor, int pNumOfColorComps) {
            switch (pNumOfColorComps) {
                case 1:
                    return new PDFArray() {
                        new PDFNumber(((float)pColor.R)/255f)
                    };

                default:
                    return new PDFArray() {
                        new PDFNumber(((float)pColor.R)/255f),
                        new PDFNumber(((float)pColor.G)/255f),
                        new PDFNumber(((float)pColor.B)/255f)
                    };
            }
        }

        /// <summary>
        /// Needs a non-null array of exactly three entries; anything else gives Black.
        /// </summary>
        internal Color RGBColorConstruct(PDFArray pRGBArray) {
            if (pRGBArray != null && pRGBArray.Length == 3) {
                // Each component is scaled by 255 and truncated, not rounded, so 0.5 becomes 127.
                int r = (int)((pRGBArray[0] as PDFNumber).ValueFloat * 255f);
                int g = (int)((pRGBArray[1] as PDFNumber).ValueFloat * 255f);
                int b = (int)((pRGBArray[2] as PDFNumber).ValueFloat * 255f);

                return Color.FromArgb(r, g, b);
            }

            return Color.Black;
        }

        /// <summary>
        /// The array length must equal colorCompNum, or Black is returned. With one component, that
        /// value becomes red, green and blue alike.
        /// </summary>
        internal Color ColorConstruct(PDFArray cArray, int colorCompNum) {
            if ((cArray != null) && cArray.Length == colorCompNum) {
                switch (colorCompNum) {
                    case 1: // G
                        int g = (int)((cArray[0] as PDFNumber).ValueFloat * 255f);
                        return Color.FromArgb(g, g, g);

                    default: // RGB
                        // Any count other than 1, such as 4 with a four-entry array, reads only
                        // the first three entries as RGB.
                        int r = (int)((cArray[0] as PDFNumber).ValueFloat * 255f);
                        int gr = (int)((cArray[1] as PDFNumber).ValueFloat * 255f);
                        int b = (int)((cArray[2] as PDFNumber).ValueFloat * 255f);
                        return Color.FromArgb(r, gr, b);
                }
            }

            return Color.Black;
        }

        #endregion

        #region Line End Construction

        /// <summary>
        /// Writes the line-end shape at pEndPoint into the content stream and returns a Polygon of
        /// the outline drawn. pBeforeEndPoint gives the direction of the line for the arrow, butt
        /// and slash shapes.
        /// </summary>
        internal Polygon LineEndConstruct(
            PDFContentBuilder pContentBuilder,
            PointF pEndPoint,
            PointF pBeforeEndPoint,
            LineEndEnum pEnd,
            float pDrawSize,
            Color pBrush) {

            // Square, circle and diamond sit centred on the end point and reach pDrawSize out on
            // each axis; with size 3 at (10, 10) they span 7 to 13.
            switch (pEnd) {
                case LineEndEnum.Square: {
                        float xPlus = pEndPoint.X + pDrawSize;
                        float xNeg = pEndPoint.X - pDrawSize;
                        float yPlus = pEndPoint.Y + pDrawSize;
                        float yNeg = pEndPoint.Y - pDrawSize;

                        pContentBuilder.MoveTo(xPlus, yPlus);
                        pContentBuilder.LineTo(xNeg, yPlus);
                        pContentBuilder.LineTo(xNeg, yNeg);
                        pContentBuilder.LineTo(xPlus, yNeg);

                        // Closed shapes are filled and stroked unless the brush is exactly
                        // Color.Transparent, in which case they are only closed and stroked.
                        if (!Annotation.IsColorTransparent(pBrush)) {
                            pContentBuilder.CloseFillStroke();
                        } else {
                            pContentBuilder.CloseStroke();
                        }

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(xPlus, yPlus, xNeg, yPlus);
                        p.AddLine(xNeg, yPlus, xNeg, yNeg);
                        p.AddLine(xNeg, yNeg, xPlus, yNeg);

                        return new Polygon(p);
                    }

                case LineEndEnum.Circle: {
                        float xPlus = pEndPoint.X + pDrawSize;
                        float yPlus = pEndPoint.Y + pDrawSize;
                        float xNeg = pEndPoint.X - pDrawSize;
                        float yNeg = pEndPoint.Y - pDrawSize;

                        RectangleF r = PDFRectangle.GetRectangle(new PointF(xPlus, yPlus), new PointF(xNeg, yNeg));

                        pContentBuilder.Ellipse(r);

                        if (!Annotation.IsColorTransparent(pBrush)) {
                            pContentBuilder.CloseFillStroke();
                        } else {
                            pContentBuilder.CloseStroke();
                        }

                        // The returned Polygon is built from the ellipse's bounding rectangle, not
                        // from the curve.
                        return new Polygon(r);
                    }

                case LineEndEnum.Diamond: {
                        float xPlus = pEndPoint.X + pDrawSize;
                        float yPlus = pEndPoint.Y + pDrawSize;
                        float xNeg = pEndPoint.X - pDrawSize;
                        float yNeg = pEndPoint.Y - pDrawSize;

                        // The diamond's tips lie on the horizontal and vertical lines through the
                        // end point.
                        pContentBuilder.MoveTo(xPlus, pEndPoint.Y);
                        pContentBuilder.LineTo(pEndPoint.X, yPlus);
                        pContentBuilder.LineTo(xNeg, pEndPoint.Y);
                        pContentBuilder.LineTo(pEndPoint.X, yNeg);

                        if (!Annotation.IsColorTransparent(pBrush)) {
                            pContentBuilder.CloseFillStroke();
                        } else {
                            pContentBuilder.CloseStroke();
                        }

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(xPlus, pEndPoint.Y, pEndPoint.X, yPlus);
                        p.AddLine(pEndPoint.X, yPlus, xNeg, pEndPoint.Y);
                        p.AddLine(xNeg, pEndPoint.Y, pEndPoint.X, yNeg);

                        return new Polygon(p);
                    }

                case LineEndEnum.OpenArrow: {
                        // Both arrow points use an offset of -2.6 × size and differ only in the
                        // sign of the 1.5 × size offset. With size 2 these are -5.2 and ±3.
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        pContentBuilder.MoveTo(normalPoint1);
                        pContentBuilder.LineTo(pEndPoint);
                        pContentBuilder.LineTo(normalPoint2);
                        // Open arrows are only stroked and never filled, whatever pBrush is.
                        pContentBuilder.Stroke();

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(normalPoint1, pEndPoint);
                        p.AddLine(pEndPoint, normalPoint2);

                        return new Polygon(p);
                    }

                case LineEndEnum.ClosedArrow: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        // A closed arrow uses the same points as the open one, but its outline is
                        // closed and may be filled.
                        pContentBuilder.MoveTo(normalPoint1);
                        pContentBuilder.LineTo(pEndPoint);
                        pContentBuilder.LineTo(normalPoint2);

                        if (!Annotation.IsColorTransparent(pBrush)) {
                            pContentBuilder.CloseFillStroke();
                        } else {
                            pContentBuilder.CloseStroke();
                        }

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(normalPoint1, pEndPoint);
                        p.AddLine(pEndPoint, normalPoint2);

                        return new Polygon(p);
                    }

                case LineEndEnum.Butt: {
                        // Butt uses the three-argument overload with ±pDrawSize and strokes a
                        // single segment between the two points.
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, pDrawSize);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, -pDrawSize);

                        pContentBuilder.MoveTo(normalPoint1);
                        pContentBuilder.LineTo(normalPoint2);
                        pContentBuilder.Stroke();

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(normalPoint1, normalPoint2);

                        return new Polygon(p);
                    }

                case LineEndEnum.ROpenArrow: {
                        // The reversed arrows use +2.6 × size where the forward ones use -2.6 ×
                        // size; everything else matches their forward forms.
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        pContentBuilder.MoveTo(normalPoint1);
                        pContentBuilder.LineTo(pEndPoint);
                        pContentBuilder.LineTo(normalPoint2);
                        pContentBuilder.Stroke();

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(normalPoint1, pEndPoint);
                        p.AddLine(pEndPoint, normalPoint2);

                        return new Polygon(p);
                    }

                case LineEndEnum.RClosedArrow: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        pContentBuilder.MoveTo(normalPoint1);
                        pContentBuilder.LineTo(pEndPoint);
                        pContentBuilder.LineTo(normalPoint2);

                        if (!Annotation.IsColorTransparent(pBrush)) {
                            pContentBuilder.CloseFillStroke();
                        } else {
                            pContentBuilder.CloseStroke();
                        }

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(normalPoint1, pEndPoint);
                        p.AddLine(pEndPoint, normalPoint2);

                        return new Polygon(p);
                    }

                case LineEndEnum.Slash: {
                        // Slash uses (1.5, 1.5) and (-1.5, -1.5) times the size and strokes a
                        // polyline from one point through the end point to the other.
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, pDrawSize * 1.5f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, -pDrawSize * 1.5f, -pDrawSize * 1.5f);

                        pContentBuilder.MoveTo(normalPoint1);
                        pContentBuilder.LineTo(pEndPoint);
                        pContentBuilder.LineTo(normalPoint2);
                        pContentBuilder.Stroke();

                        GraphicsPath p = new GraphicsPath();

                        p.AddLine(normalPoint1, pEndPoint);
                        p.AddLine(pEndPoint, normalPoint2);

                        return new Polygon(p);
                    }

                // None and any other value write nothing and return null, so callers must allow
                // for a null Polygon.
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Builds the same shapes as a GraphicsPath and draws them on pGfx with the given pen and
        /// brush, returning a Polygon of the path or null for None.
        /// </summary>
        internal Polygon LineEndConstruct(
            APDFGraphics pGfx,
            PointF pEndPoint,
            PointF pBeforeEndPoint,
            LineEndEnum pEnd,
            float pDrawSize,
            PDFGraphicsTypes.IPDFPen pPen,
            PDFGraphicsTypes.IPDFBrush pBrush) {

            GraphicsPath p = null;

            switch (pEnd) {
                case LineEndEnum.Square: {
                        float xPlus = pEndPoint.X + pDrawSize;
                        float yPlus = pEndPoint.Y + pDrawSize;
                        float xNeg = pEndPoint.X - pDrawSize;
                        float yNeg = pEndPoint.Y - pDrawSize;

                        p = new GraphicsPath();
                        p.AddLines(new PointF[]{
                            new PointF(xPlus, yPlus), 
                            new PointF(xNeg, yPlus), 
                            new PointF(xNeg, yNeg),
                            new PointF(xPlus, yNeg)
                        });
                        // CloseFigure closes the square, diamond and both closed arrows so that
                        // filling and stroking treat them as closed outlines.
                        p.CloseFigure();
                        
                        break;
                    }

                case LineEndEnum.Circle: {
                        float xPlus = pEndPoint.X + pDrawSize;
                        float yPlus = pEndPoint.Y + pDrawSize;
                        float xNeg = pEndPoint.X - pDrawSize;
                        float yNeg = pEndPoint.Y - pDrawSize;

                        p = new GraphicsPath();
                        p.AddEllipse(PDFRectangle.GetRectangle(
                            new PointF(xPlus, yPlus), new PointF(xNeg, yNeg)));

                        break;
                    }

                case LineEndEnum.Diamond: {
                        float xPlus = pEndPoint.X + pDrawSize;
                        float yPlus = pEndPoint.Y + pDrawSize;
                        float xNeg = pEndPoint.X - pDrawSize;
                        float yNeg = pEndPoint.Y - pDrawSize;

                        p = new GraphicsPath();
                        p.AddLines(new PointF[] {
                            new PointF(xPlus, pEndPoint.Y), 
                            new PointF(pEndPoint.X, yPlus), 
                            new PointF(xNeg, pEndPoint.Y),
                            new PointF(pEndPoint.X, yNeg)
                        });
                        p.CloseFigure();

                        break;
                    }

                case LineEndEnum.OpenArrow: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        p = new GraphicsPath();
                        p.AddLines(new PointF[]{
                            normalPoint1,
                            pEndPoint,
                            normalPoint2
                        });

                        // Setting pBrush to null here affects only this call. It keeps open shapes
                        // (the open arrows, butt and slash) from being filled below.
                        pBrush = null;

                        break;
                    }

                case LineEndEnum.ClosedArrow: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            -pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        p = new GraphicsPath();
                        p.AddLines(new PointF[]{
                            normalPoint1,
                            pEndPoint,
                            normalPoint2
                        });
                        p.CloseFigure();

                        break;
                    }

                case LineEndEnum.Butt: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, pDrawSize);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, -pDrawSize);

                        p = new GraphicsPath();
                        p.AddLines(new PointF[] { normalPoint1, normalPoint2 });

                        pBrush = null;

                        break;
                    }

                case LineEndEnum.ROpenArrow: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        p = new GraphicsPath();
                        p.AddLines(new PointF[]{
                            normalPoint1,
                            pEndPoint,
                            normalPoint2
                        });

                        pBrush = null;

                        break;
                    }

                case LineEndEnum.RClosedArrow: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                             pDrawSize * 2.6f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint, pBeforeEndPoint,
                            pDrawSize * 2.6f, -pDrawSize * 1.5f);

                        p = new GraphicsPath();
                        p.AddLines(new PointF[]{
                            normalPoint1, pEndPoint, normalPoint2
                        });
                        p.CloseFigure();

                        break;
                    }

                case LineEndEnum.Slash: {
                        PointF normalPoint1 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, pDrawSize * 1.5f, pDrawSize * 1.5f);
                        PointF normalPoint2 = GraphicUtil.GetNormalFromLine(pEndPoint,
                            pBeforeEndPoint, -pDrawSize * 1.5f, -pDrawSize * 1.5f);

                        p = new GraphicsPath();
                        p.AddLines(new PointF[]{
                            normalPoint1, pEndPoint, normalPoint2
                        });

                        pBrush = null;

                        break;
                    }

                default:
                    break;
            }

            // The fill is drawn before the outline so the pen stroke lies on top of it. A null
            // brush, whether passed in or cleared above, gives a stroke only.
            if (p != null) {
                PDFGraphicsTypes.IPDFGraphicsPath gfxP = pGfx.CreateGraphicsPath(p);

                if (pBrush != null)
                    pGfx.FillPath(pBrush, gfxP);

                pGfx.DrawPath(pPen, gfxP);

                return new Polygon(p);
            }

            return null;
        }

        #endregion

        #region Cloudy

        /// <summary>
        /// Builds the rectangle's four corners in the order top-left, top-right, bottom-right,
        /// bottom-left, starting from its location, and passes them on to GetCloudyPath.
        /// </summary>
        internal PointF[] GetCloudyBounding(RectangleF pRectangle, float pInterval,
            bool pInverted, out float rScaleFactor, bool pDoublePoints) {

            PointF[] drawPoints = new PointF[4];
            drawPoints[0] = new PointF(pRectangle.X, pRectangle.Y);
            drawPoints[1] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
            drawPoints[2] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);
            drawPoints[3] = new PointF(pRectangle.X, pRectangle.Y + pRectangle.Height);

            return this.GetCloudyPath(
                drawPoints, pInterval, pInverted,
                out rScaleFactor, pDoublePoints);
        }

        internal PointF[] GetCloudyPath(PointF[] pPathPoints, float pInterval, bool pInverted,
            out float rScaleFactor, bool pDoublePoints) {

            // A negative interval is clamped to 0 before the points are built; rScaleFactor is
            // passed straight through from CloudPoint.GetCloudyPoints.
            if (pInterval < 0)
                pInterval = 0;

            PointF[] cloudPoints = CloudPoint.GetCloudyPoints(
                pPathPoints, pInterval, pInverted, out rScaleFactor, pDoublePoints);

            return cloudPoints;
        }

        /// <summary>
        /// Uses the same four corners, in the same order, as GetCloudyBounding and writes the
        /// cloudy outline into the content builder through CloudyPath. This overload takes no
        /// pDoublePoints argument.
        /// </summary>
        internal void CloudyBounding(PDFContentBuilder pContentBuilder,
            RectangleF pRectangle, float pInterval, bool pInverted, Color pBrushColor,
            bool pCloseFill, bool pUse64BitApproximate) {

            PointF[] drawPoints = new PointF[4];
            drawPoints[0] = new PointF(pRectangle.X, pRectangle.Y);
            drawPoints[1] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
            drawPoints[2] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);
            drawPoints[3] = new PointF(pRectangle.X, pRectangle.Y + pRectangle.Height);

            this.CloudyPath(pContentBuilder, drawPoints, pInterval, pInverted,
                pBrushColor, pCloseFill, pUse64BitApproximate);
        }

        /// <summary>
        /// The drawing-surface version of CloudyBounding. It uses the same corner order and also
        /// passes a pen colour and pDoublePoints on to CloudyPath.
        /// </summary>
        internal void CloudyBounding(APDFGraphics pGfx,
            RectangleF pRectangle, float pInterval, bool pInverted,
            Color pPenColor, Color pBrushColor,
            bool pUse64BitApproximate, bool pDoublePoints) {

            PointF[] drawPoints = new PointF[4];
            drawPoints[0] = new PointF(pRectangle.X, pRectangle.Y);
            drawPoints[1] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
            drawPoints[2] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);
            drawPoints[3] = new PointF(pRectangle.X, pRectangle.Y + pRectangle.Height);

            this.CloudyPath(pGfx, drawPoints, pInterval, pInverted,
                pPenColor, pBrushColor, pUse64BitApproximate, pDoublePoints);
        }

        #endregion
    }
}
