using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Mirilix.Windows.Support.Units;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support;
using DradeZa.Annotations;
using DradeZa.Security;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.Helpers;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.View.Input.Select
{
    public class SelectRectangle : AInteraction
    {

        #region Fields
        public delegate void SelectRectangleHandler(BBRectangleF pRectangle, bool pRightToLeft);
        public event SelectRectangleHandler OnSelectRectangle;
        private bool m_bAllowDimensionlessRect;
        private bool m_bAllowRotation;
        private bool m_bSkipNextMouseMove;
        private BBPointF m_oPDFRectangleMousePostion; // The anchor point of the rectangle
        private BBPointF m_oPDFTempPoint; // The floating point of the rectangle

        protected BBRectangleF m_oPDFRectangle; // This is in PDF points
        protected bool m_bGettingRectangle;
        protected bool m_bSingleClick;
        private float m_fRotation;
        protected bool m_bCenterMode;
        #endregion

        #region Methods

        #region Interface: AInteraction

        public override void Init()
        {
            base.Init();
            m_fRotation = 0; // degrees
            InitializeRectangleState();
            m_bCenterMode = false;

        }

        #region converion of screen to PDF Rect

        /// <summary>
        /// Converts the two opposite corners one at a time and does not normalize the result. If
        /// the PDF y axis runs opposite to the screen, the result can have a negative width or
        /// height.
        /// </summary>
        private BBRectangleF ScreenToPdfUnnormalized(BBRectangleF rectScreen)
        {
            BBPointF ptUpperLeftPdf = ActiveDocumentCanvas.ScreenToPDF(rectScreen.Location);
            BBPointF ptInMotionPdf = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(rectScreen.X + rectScreen.Width, rectScreen.Y + rectScreen.Height));
            BBRectangleF rectPdf = new BBRectangleF(ptUpperLeftPdf.X, ptUpperLeftPdf.Y, ptInMotionPdf.X - ptUpperLeftPdf.X, ptInMotionPdf.Y - ptUpperLeftPdf.Y);
            return rectPdf;
        }

        /// <summary>
        /// Inverse of ScreenToPdfUnnormalized. A negative width or height that was stored in PDF
        /// space comes back as a screen rectangle in the same orientation.
        /// </summary>
        private BBRectangleF PdfToScreenUnnormalized(BBRectangleF rectPdf)
        {
            BBPointF ptUpperLeftPdf = ActiveDocumentCanvas.PDFToScreen(rectPdf.Location);
            BBPointF ptInMotionPdf = ActiveDocumentCanvas.PDFToScreen(new BBPointF(rectPdf.X + rectPdf.Width, rectPdf.Y + rectPdf.Height));
            BBRectangleF rectScreen = new BBRectangleF(ptUpperLeftPdf.X, ptUpperLeftPdf.Y, ptInMotionPdf.X - ptUpperLeftPdf.X, ptInMotionPdf.Y - ptUpperLeftPdf.Y);
            return rectScreen;
        }

        #endregion

        /// <summary>
        /// The rectangle is stored only in PDF points. Screen values are derived from it on each
        /// access, so a rectangle that was set earlier stays attached to the page when the view
        /// pans or zooms.
        /// </summary>
        private BBRectangleF ScreenRectangle
        {
            get
            {
                return PdfToScreenUnnormalized(m_oPDFRectangle);
            }
            set
            {
                m_oPDFRectangle = ScreenToPdfUnnormalized(value);
            }
        }


        protected void DoSelectRectangle()
        {
            // Right to left means the floating point is left of the anchor on screen.
            if (OnSelectRectangle != null)
                OnSelectRectangle(GetRectangle(), ScreenTempPoint.X < ScreenRectangleMousePosition.X);
        }

        public BBPointF PDFRectangleMousePosition
        {
            get
            {
                return m_oPDFRectangleMousePostion;
            }
            set
            {
                m_oPDFRectangleMousePostion = value;
                // Every change of a point rebuilds the stored rectangle, so the two points and the
                // rectangle stay consistent.
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        // the point at which the floating corner of the input rectangle is currently located
        public BBPointF PDFTempPoint
        {
            get
            {
                return m_oPDFTempPoint;
            }
            set
            {
                m_oPDFTempPoint = value;
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        protected BBPointF ScreenRectangleMousePosition
        {
            //Inverts the MousePosition and returns it in terms of the screenPixels. Invert = change its frame of reference, from PDF to Screen or Screen to PDF. 
            get
            {
                return ActiveDocumentCanvas.PDFToScreen(m_oPDFRectangleMousePostion);
            }
            set
            {
                m_oPDFRectangleMousePostion = ActiveDocumentCanvas.ScreenToPDF(value);
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        protected virtual BBPointF ScreenTempPoint
        {
            get
            {
                return ActiveDocumentCanvas.PDFToScreen(m_oPDFTempPoint);
            }
            set
            {
                m_oPDFTempPoint = ActiveDocumentCanvas.ScreenToPDF(value);
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        public bool IsGettingRectangle
        {
            get
            {
                return m_bGettingRectangle;
            }
        }

        protected virtual void MousePointUpdated(BBPointF pPDFMousePoint)
        {
        }

        public SelectRectangle(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, bool pAllowDimensionlessRect = false, bool pAllowRotation = false)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_bAllowDimensionlessRect = pAllowDimensionlessRect;
            m_bAllowRotation = pAllowRotation;
            m_fRotation = 0; // degrees
            m_bCenterMode = false;
            InitializeRectangleState();
        }

        //Used to stop the next mouse move event from being processed by the select rectangle. Useful for cases where we dont want the rectangle to follow the mouse for the next movement.
        public void SkipNextMouseMove()
        {
            m_bSkipNextMouseMove = true;
        }

        public bool AllowRotation
        {
            get { return m_bAllowRotation; }
        }

        // when true, the rectangle will be centered at the initial mouse point and will 
        // expand symetrically in all directions until the mouse button is released
        public bool CenterMode
        {
            get
            {
                return m_bCenterMode;
            }
            set
            {
                m_bCenterMode = value;
                // A rebuild happens only when a rectangle exists. This avoids creating one from a
                // point that was never initialized.
                if (!ScreenRectangle.IsEmpty)
                {
                    ScreenRectangle = DeriveRectangleFromInteractionState();
                }
            }
        }

        //Always returns true. This is because the user isnt working with anything in the current state. As a result of this, they will always 
        //pass the test fo security.
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true; //We don't care here, annotations will check security
        }

        protected internal override AutoPanTypeEnu AutoPan
        {
            get
            {
                // Pans automatically on mouse move only while dragging.
                if (m_bGettingRectangle)
                {
                    return AutoPanTypeEnu.MouseMove;
                }
                return base.AutoPan;
            }
        }

        public override void Reset()
        {
            m_bGettingRectangle = false;
            m_bSingleClick = false;
            m_fRotation = 0; // degrees
            m_bCenterMode = false;
            InitializeRectangleState();
            base.Reset();
        }

        protected virtual bool SupportRightButton
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportSHIFT
        {
            get
            {
                return true;
            }
        }

        protected internal override void OnSHIFTDown()
        {
            if (SupportSHIFT)
            {
                // The old area is invalidated before MouseMoveLeft moves the corner. If the order
                // were reversed, the old outline would stay on screen when the new shape is
                // smaller.
                BBRectangle invalid = InvalidRectangle; // we need to invalid first and then update snap points
                ActiveDocumentCanvas.Invalidate(invalid.ToGDI());
                // A synthetic move at the current floating point, so the square constraint is
                // applied at once without the mouse moving.
                MouseMoveLeft(new System.Windows.Forms.MouseEventArgs(MouseButtons.Left, 1, (int)ScreenTempPoint.X, (int)ScreenTempPoint.Y, 0), null);
            }
        }

        // Given an axis-aligned rectangle and a rotation, computes the location of that rectangle's vertices after
        // rotating about the rectangle's center. This returned set of points always forms a polygon in the clockwise direction starting
        // with the top-left vertex.
        protected BBPointF[] GetVerticesFromRotatedRect(BBRectangleF r, float rotation)
        {
            BBPointF[] rVerts = new BBPointF[] { new BBPointF(r.X, r.Y),
                new BBPointF(r.X + r.Width, r.Y),
                new BBPointF(r.X + r.Width, r.Y + r.Height),
                new BBPointF(r.X, r.Y + r.Height) };

            if (m_bAllowRotation)
            {
                BBMatrix rot = BBMatrix.Identity;
                rot.RotateAt(rotation, r.CenterPoint);
                rot.TransformPoints(rVerts);
            }
            return rVerts;
        }

        protected BBPointF[] Vertices
        {
            get
            {
                return GetVerticesFromRotatedRect(GetRectangle(), m_fRotation);
            }
        }

        /// <summary>
        /// The verts array must not be empty, because Min and Max throw on an empty sequence.
        /// </summary>
        protected static BBRectangleF GetBoundsFromVerts(BBPointF[] verts)
        {
            float minX = verts.Select(pt => pt.X).Min();
            float minY = verts.Select(pt => pt.Y).Min();
            float maxX = verts.Select(pt => pt.X).Max();
            float maxY = verts.Select(pt => pt.Y).Max();

            return new BBRectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Axis-aligned, bounding rectangle of this SelectRectangle, incorporating rotation.
        /// </summary>
        protected BBRectangleF BoundingRectangle
        {
            get
            {
                BBRectangleF boundingRect;

                if (!m_bAllowRotation)
                {
                    boundingRect = GetRectangle();
                }
                else
                {
                    boundingRect = GetBoundsFromVerts(Vertices);
                }
                return boundingRect;
            }
        }

        protected BBPointF GetUpperLeftPoint(float rotation)
        {
            return GetVerticesFromRotatedRect(GetRectangle(), rotation)[0];
        }

        protected BBPointF UpperLeftPoint
        {
            get
            {
                // The upper left is defined as the first vertex in the rect vertex list
                return GetUpperLeftPoint(Rotation);
            }
        }

        protected BBPointF CenterPoint
        {
            get
            {
                BBPointF[] verts = Vertices;

                // the center is the midpoint of the top left vertex...
                float left = verts[0].X;
                float top = verts[0].Y;
                // ... and the bottom right vertex
                float right = verts[2].X;
                float bottom = verts[2].Y;

                return new BBPointF((left + right) / 2f, (top + bottom) / 2f);
            }
        }

        protected BBPointF LowerRightPoint
        {
            get
            {
                // The lower right is defined as the third vertex in the rect vertex list
                return Vertices[2];
            }
        }

        protected virtual BBRectangle InvalidRectangle
        {
            get
            {
                BBRectangle rect = BBRectangle.Round(BoundingRectangle);
                // A line with zero width or height is returned without inflating it.
                if (m_bAllowDimensionlessRect)
                {
                    if (rect.Width == 0 || rect.Height == 0)
                        return rect;
                }
                // Inflated so the outline pen, which extends past the rectangle edge, is fully
                // redrawn.
                rect.Inflate(InvalidRectInflationValue, InvalidRectInflationValue);
                return rect;
            }
        }

        protected internal override void OnSHIFTUp()
        {
            if (SupportSHIFT)
            {
                BBRectangle invalid = InvalidRectangle;
                // A zero-size area means nothing is drawn yet, so there is nothing to redraw or
                // re-snap.
                if (invalid.Width == 0 || invalid.Height == 0)
                {
                    return;
                }
                ActiveDocumentCanvas.Invalidate(invalid.ToGDI());
                MouseMoveLeft(new System.Windows.Forms.MouseEventArgs(MouseButtons.Left, 1, (int)ScreenTempPoint.X, (int)ScreenTempPoint.Y, 0), null);
            }
        }


        public float Rotation
        {
            get
            {
                return m_fRotation;
            }
            protected set
            {
                m_fRotation = value;
            }
        }

        #region Dimension conversions

        /// <summary>
        /// Converts a size rather than a point. It adds the PDF position of the screen origin, so
        /// that only scale and direction come through the mapping, without the pan offset.
        /// </summary>
        protected BBSizeF ConvertPdfDimensionsToScreen(BBSizeF value)
        {
            BBPointF oPDFSizePoint = new BBPointF(value.Width, value.Height);
            BBPointF pdfOrigin = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(0, 0));
            oPDFSizePoint = ActiveDocumentCanvas.PDFToScreen(new BBPointF(oPDFSizePoint.X + pdfOrigin.X, oPDFSizePoint.Y + pdfOrigin.Y));
            return new BBSizeF(oPDFSizePoint.X, oPDFSizePoint.Y);
        }

        public BBSizeF PdfDimensions
        {
            get
            {
                // Same idea in reverse. The origin's PDF position is subtracted so that the size
                // does not include the page offset.
                BBPointF pdfSummative = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(Dimensions.Width, Dimensions.Height));
                BBPointF pdfOrigin = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(0, 0));
                return new BBSizeF(pdfSummative.X - pdfOrigin.X, pdfSummative.Y - pdfOrigin.Y);
            }
            set
            {
                Dimensions = ConvertPdfDimensionsToScreen(value);
            }
        }

        #endregion

        /// <summary>Gets the new temp point for a given size.</summary>
        /// <param name="value">The screen size.</param>
        /// <param name="pRotation">The rotation.  This will be used instead of the stored rotation.</param>
        /// <returns>The new temp point.</returns>
        protected BBPointF GetNewTempPointFromDimensions(BBSizeF value, float pRotation, bool pCenterMode)
        {
            BBPointF upperLeft;
            BBPointF lowerRight;

            if (!pCenterMode)
            {
                upperLeft = m_bAllowRotation ? GetUpperLeftPoint(pRotation) : ScreenRectangleMousePosition;
                lowerRight = new BBPointF(upperLeft.X + value.Width, upperLeft.Y + value.Height);

                BBMatrix rotate = BBMatrix.Identity;
                rotate.RotateAt(pRotation, upperLeft);

                return rotate.TransformPoint(lowerRight); // Rotate the point (shifting about the fixed point) by the angle specified by the rotation. 
            }
            else
            {
                BBPointF ctr = CenterPoint;
                BBPointF ptFinal = new BBPointF(ctr.X + value.Width / 2, ctr.Y + value.Height / 2);

                BBMatrix rotate = BBMatrix.Identity;
                rotate.RotateAt(pRotation, ctr);

                return rotate.TransformPoint(ptFinal);
            }

        }

        public BBSizeF Dimensions
        {
            get
            {
                BBRectangleF rect = ScreenRectangle;
                return rect.Size;
            }
            set
            {
                // Sizes are set by moving the floating point. The anchor and the rotation stay
                // unchanged.
                ScreenTempPoint = GetNewTempPointFromDimensions(value, Rotation, CenterMode);
            }
        }

        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            // The right button behaves like the left one only when the subclass allows it.
            if (SupportRightButton)
            {
                MouseDownLeft(e, pAnnotation);
            }
            else
            {
                base.MouseDownRight(e, pAnnotation);
            }
        }

        protected void BypassMouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDownLeft(e, pAnnotation);
        }

        protected void BypassMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMoveLeft(e, pAnnotation);
        }

        protected void BypassMouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseUpLeft(e, pAnnotation);
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Convert the mouse point to a BBPoint object which has floats as its constructors rather than ints (which would eventually get messy).
            BBPointF ptScreen = new BBPointF(e.X, e.Y);

            if (!IsValidPoint(null, ptScreen))
            {
                return;
            }
            if (SupportSnapToGrid)
            {
                ptScreen = UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, ptScreen,
                                    SupportSnapToContent, SupportSnapToMarkup,
                                    false);
            }
            // The snapped point is not used for a double click, because DoubleClick receives only
            // the raw event.
            if (e.Clicks == 2)
            {
                DoubleClick(e);
                return;
            }

            // While a single click is pending, the next press does not start a new rectangle. The
            // pending one keeps its anchor.
            if (!m_bSingleClick)
            {
                // Initialize the rectangle to its default state, where the anchor point and floating point are in the
                // same position.

                // For the rectangle, this takes the point returned by the mouse (in terms of the Screen view) and finds
                // its location in terms of the PDF. 
                InitializeRectangleState(ptScreen);

                // Then, we simply change the rectanglestate variable to 'true', indicating that we're now selecting a rectangle.
                m_bGettingRectangle = true;
            }
        }

        public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
        {
            if (SupportRightButton)
            {
                MouseUpLeft(e, pAnnotation);
            }
            else
            {
                base.MouseUpRight(e, pAnnotation);
            }
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
            if (m_bGettingRectangle)
            {

                // A release over an invalid point still reports the current rectangle, flagged
                // right to left. There is no null check here, so a listener must be attached on
                // this path.
                if (!IsValidPoint(null, new BBPointF(e.X, e.Y)))
                {
                    if (!m_bSingleClick)
                    {
                        OnSelectRectangle(GetRectangle(), true);
                    }
                    return;
                }

                // The release goes through the same snapping as a move, so the final point matches
                // what was last drawn.
                if (SupportSHIFT && SHIFTDown)
                {
                    BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                    BBPointF pdfRectMousePos = pDocumentCanvas.ScreenToPDF(ScreenRectangleMousePosition);

                    PDFVectorDataSnapAngle snapAngle;
                    BBPointF pdfShiftPoint = GetShiftPoint(pdfPoint, pdfRectMousePos, out snapAngle);

                    if (SupportSnapToGrid)
                        ScreenTempPoint = pDocumentCanvas.PDFToScreen(UnitsManager.GetSnapPointPDF(pDocumentCanvas, pdfShiftPoint, snapAngle, SupportSnapToContent, SupportSnapToMarkup, true));
                    else
                        ScreenTempPoint = pDocumentCanvas.PDFToScreen(pdfShiftPoint);
                }
                else if (SupportSnapToGrid)
                {
                    ScreenTempPoint = UnitsManager.GetSnapPointScreen(pDocumentCanvas, new BBPointF(e.X, e.Y), SupportSnapToContent, SupportSnapToMarkup, true);
                }
                else
                {
                    ScreenTempPoint = new BBPoint(e.X, e.Y);
                }

                // The rectangle was dragged right to left if the floating point ended up left of the anchor point.
                bool m_bRightToLeft = ScreenTempPoint.X < ScreenRectangleMousePosition.X;

                // The value is taken once before the try block, because GetRectangle can rewrite
                // the stored rectangle.
                BBRectangleF rectangle = GetRectangle(); // We store this in here so we dont calculate anything with GetRectangle() in the try statement, which would lead to possible undesired effects

                try
                {
                    // The rectangle must be big enough, and unless empty rectangles are allowed, neither its Width nor its Height may be zero.
                    if ((System.Math.Abs(rectangle.Width) >= 6 || System.Math.Abs(rectangle.Height) >= 6)
                        && (m_bAllowDimensionlessRect || (!BBMath.IsZero(rectangle.Width) && !BBMath.IsZero(rectangle.Height))))
                    {
                        // Notify the listeners, if there are any.
                        if (OnSelectRectangle != null)
                        {
                            OnSelectRectangle(rectangle, m_bRightToLeft);
                        }
                    }
                    else
                    {
                        // Otherwise the input is treated as a single click.
                        m_bSingleClick = true;
                        // The selection ends only when SingleClick returns true. Otherwise
                        // m_bSingleClick stays set, and MouseMove keeps dragging the floating
                        // corner until the next release.
                        if (SingleClick(e))
                        {
                            m_bSingleClick = false;
                            m_bGettingRectangle = false;
                            pDocumentCanvas.Refresh();
                        }
                        return;
                    }
                }
                finally
                {
                    // Runs on both the notify path and the click path, including the early return.
                    // This means the snap state is always cleared after a release.
                    UnitsManager.Reset(pDocumentCanvas);
                }

                m_bSingleClick = false;
                m_bGettingRectangle = false;
                pDocumentCanvas.Refresh();
            }
        }

        public virtual void DoubleClick(MouseEventArgs e)
        {
        }

        public virtual bool SingleClick(MouseEventArgs e)
        {
            return false;
        }

        public override void MouseMoveRight(MouseEventArgs e, Annotation pAnnotation)
        {
            if (SupportRightButton)
            {
                MouseMoveLeft(e, pAnnotation);
            }
            else
            {
                base.MouseMoveRight(e, pAnnotation);
            }
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            ProcessMoveLeft(e, pAnnotation, true);
        }

        protected virtual bool IsValidPoint(DocumentCanvas canvas, BBPointF pt)
        {
            return true;
        }

        /// <summary>The code for tracking the mouse position. Is called when the mouse moves.</summary>
        /// <param name="pDocumentCanvas">The document canvas.</param>
        /// <param name="e">what the mouse event is.</param>
        /// <param name="pAnnotation">The annotation.</param>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            // The flag applies to one event only and is cleared here.
            if (m_bSkipNextMouseMove)
            {
                m_bSkipNextMouseMove = false;
                return;
            }

            if (!IsValidPoint(pDocumentCanvas, new BBPointF(e.X, e.Y)))
            {
                return;
            }

            if (!m_bGettingRectangle)
            {
                // Report where the mouse is while no rectangle is being dragged.
                BBPointF pPDFMousePoint = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                MousePointUpdated(pPDFMousePoint);
            }

            // A pending single click lets the corner follow the mouse even with no button pressed.
            if (m_bSingleClick)
            {
                ProcessMoveLeft(e, pAnnotation, true);
            }
            else
            {
                // The return value is not used. The call refreshes the snap indicator state for
                // painting.
                UnitsManager.GetSnapPointScreen(pDocumentCanvas, new BBPointF(e.X, e.Y), SupportSnapToContent, SupportSnapToMarkup, true);
                base.MouseMove(pDocumentCanvas, e, pAnnotation);
            }
        }

        #endregion


        #region Implementation

        // True if the rectangle has neither width nor height.
        public bool IsEmptyRectangle
        {
            get
            {
                return m_oPDFRectangle.Width == 0 && m_oPDFRectangle.Height == 0;
            }
        }

        private void InitializeRectangleState(BBPointF ptScreen)
        {
            BBPointF pdfQuadPoint = ActiveDocumentCanvas.ScreenToPDF(ptScreen);
            m_oPDFRectangleMousePostion = pdfQuadPoint;
            m_oPDFTempPoint = pdfQuadPoint;
            m_oPDFRectangle = new BBRectangleF(pdfQuadPoint, new BBSizeF(0, 0));
        }

        /// <summary>
        /// Places both points at the MediaBox origin of the active page, with zero size. It is
        /// skipped when no canvas or context exists yet, as during construction.
        /// </summary>
        private void InitializeRectangleState()
        {
            // This may be called when the Document Canvas or Document Context don't exist, because
            // the constructor to this class doesn't check them before calling it. We can simply exit
            // early.
            if (ActiveDocumentCanvas == null ||
                ActiveDocumentCanvas.DocumentContext == null)
                return;

            // If the MouseMove causes a selection rectangle to start, we'll generally want that to be 
            // set at the upper left of the current page. This a) saves us from a zero size selection, and b) we
            // don't really want an operation occuring across multiple pages anyway. Note: Only do this
            // if the DocumentContext exists (e.g. it doesn't before it is initialized for the first time).
            float pdfx = ActiveDocumentCanvas.DocumentContext.ActivePage.MediaBox.X;
            float pdfy = ActiveDocumentCanvas.DocumentContext.ActivePage.MediaBox.Y;
            m_oPDFRectangleMousePostion = new BBPointF(pdfx, pdfy);
            m_oPDFTempPoint = new BBPointF(pdfx, pdfy);
            m_oPDFRectangle = new BBRectangleF(pdfx, pdfy, 0, 0);
        }

        protected virtual BBRectangle ProcessMoveLeft(MouseEventArgs e, Annotation pAnnotation, bool pInvalidate)
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
            if (m_bGettingRectangle)
            {
                if (!IsValidPoint(null, new BBPointF(e.X, e.Y)))
                {
                    return BBRectangle.Empty;
                }

                BBRectangle oOldRect = BBRectangle.Empty;


                // Check if the rectangle position is (0,0), which it should only be if it's been initialized as a dummy object.
                if (ScreenRectangleMousePosition == BBPoint.Empty)
                {
                    BBPointF ptScreen = new BBPointF(e.X, e.Y);
                    if (SupportSnapToGrid)
                    {
                        ptScreen = UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, ptScreen,
                                            SupportSnapToContent, SupportSnapToMarkup,
                                            true);
                    }
                    InitializeRectangleState(ptScreen);

                    return BBRectangle.Empty;
                }

                // Get the rectangle in terms of the rectangle's old location in terms of Screen points.
                oOldRect = InvalidRectangle;

                if (SupportSHIFT && SHIFTDown)
                {
                    BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                    BBPointF pdfRectMousePos = pDocumentCanvas.ScreenToPDF(ScreenRectangleMousePosition);

                    PDFVectorDataSnapAngle snapAngle;
                    BBPointF pdfShiftPoint = GetShiftPoint(pdfPoint, pdfRectMousePos, out snapAngle);

                    if (SupportSnapToGrid)
                        ScreenTempPoint = pDocumentCanvas.PDFToScreen(UnitsManager.GetSnapPointPDF(pDocumentCanvas, pdfShiftPoint, snapAngle, SupportSnapToContent, SupportSnapToMarkup, true));
                    else
                        ScreenTempPoint = pDocumentCanvas.PDFToScreen(pdfShiftPoint);
                }
                else if (SupportSnapToGrid)
                {
                    ScreenTempPoint = pDocumentCanvas.PDFToScreen(UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y)), SupportSnapToContent, SupportSnapToMarkup, true));
                }
                else
                {
                    ScreenTempPoint = new BBPoint(e.X, e.Y);
                }

                // Subclasses receive the floating point in PDF space after snapping.
                MousePointUpdated(m_oPDFTempPoint);
                // The m_oPDFTempPoint point is used as the 'floating point' that moves around on the Mouse movement event after we click the mouse once,
                // completing the process of creating the rectangle (i.e. it's the point at the other side of the rectangle that you can move around to configure the rectangle)

                BBRectangle pdfInvalidate = InvalidRectangle;

                if (pInvalidate)
                {

                    // Refresh both the old and the new rectangle to show the changes we've just made to Rectangle
                    pDocumentCanvas.Invalidate(oOldRect.ToGDI());
                    pDocumentCanvas.Invalidate(pdfInvalidate.ToGDI());
                }
            }
            return BBRectangle.Empty;
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (SupportSnapToContent || SupportSnapToMarkup)
            {
                UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
            }
            if (m_bGettingRectangle)
            {
                if (!m_bAllowRotation)
                {
                    pGraphics.DrawRectangle(GetSelectPen(pGraphics), GetRectangle());
                }
                else
                {
                    BBPointF[] pts = Vertices;
                    // Starts from the last vertex so that the loop also draws the closing edge.
                    BBPointF prevPt = pts[3];
                    foreach (BBPointF pt in pts)
                    {
                        pGraphics.DrawLine(GetSelectPen(pGraphics), prevPt, pt);
                        prevPt = pt;
                    }
                }
            }
        }

        protected virtual int InvalidRectInflationValue
        {
            get
            {
                return FormsUtil.ScaleUIHiRes(2);
            }
        }

        protected virtual void ConstrainDimensions(ref float width, ref float height)
        {
        }

        /// <summary>
        /// Non-rotated rectangle with the two points as opposite corners. Both points are first
        /// rotated back by -rotation about their midpoint, which gives the width and height. The
        /// result is centered on that midpoint, so it stays right even if ConstrainDimensions
        /// changes the size. Example: points (0,0) and (10,4) at rotation 0 give midpoint (5,2),
        /// width 10, height 4, left 0, top 0.
        /// </summary>
        private BBRectangleF DeriveRectangleFromPoints(BBPointF ptFixed, BBPointF ptInMotion, float rotation)
        {
            // Remove the rotation from both of our persistent points
            BBPointF[] ptRotated = new BBPointF[] { ptFixed, ptInMotion };
            BBMatrix rot = BBMatrix.Identity;
            BBPointF ptRotationCenter = new BBPointF(ptRotated.Select(pt => pt.X).Average(),
                ptRotated.Select(pt => pt.Y).Average());
            rot.RotateAt(-rotation, ptRotationCenter);
            rot.TransformPoints(ptRotated);

            float width = ptRotated[1].X - ptRotated[0].X;
            float height = ptRotated[1].Y - ptRotated[0].Y;

            ConstrainDimensions(ref width, ref height);

            float left = ptRotationCenter.X - width / 2;
            float top = ptRotationCenter.Y - height / 2;
            return new BBRectangleF(left, top, width, height);
        }

        /// <summary>
        /// The rotated path keeps the first vertex, or the center in center mode, fixed as taken
        /// from the current rectangle. That vertex and center come from GetRectangle, so the stored
        /// rectangle must already hold the previous state.
        /// </summary>
        protected BBRectangleF DeriveRectangleFromInteractionState(BBPointF ptScreenTemp, float rotation, bool pCenterMode)
        {
            if (!pCenterMode)
            {
                return DeriveRectangleFromPoints(GetUpperLeftPoint(rotation), ptScreenTemp, rotation);
            }
            else
            {
                return DeriveRectfromPointsInCenterMode(CenterPoint, ptScreenTemp, rotation);
            }
        }

        /// <summary>
        /// Without rotation, the rectangle is always normalized. X and Y are the smaller
        /// coordinates of the anchor and the floating point, and width and height are their
        /// absolute differences. The result is in screen units, and the callers store it through
        /// ScreenRectangle.
        /// </summary>
        protected BBRectangleF DeriveRectangleFromInteractionState()
        {
            if (!m_bAllowRotation)
            {
                BBPointF ptScreenTemp = ScreenTempPoint;

                // This section gets the screen-distance from both temp points, and if their certain Width or Height is negative, it makes them positive.
                float width = 0;
                float height = 0;
                // The anchor is read from ScreenRectangleMousePosition again on each access. That
                // converts it from PDF space every time, so it always follows the current canvas
                // transform.
                float x = Math.Min(ScreenRectangleMousePosition.X, ptScreenTemp.X);
                float y = Math.Min(ScreenRectangleMousePosition.Y, ptScreenTemp.Y);
                width = Math.Abs(ptScreenTemp.X - ScreenRectangleMousePosition.X);
                height = Math.Abs(ptScreenTemp.Y - ScreenRectangleMousePosition.Y);
                return new BBRectangleF(x, y, width, height);
            }
            else
            {
                return DeriveRectangleFromInteractionState(ScreenTempPoint, m_fRotation, CenterMode);
            }
        }

        /// <summary>
        /// Same as DeriveRectangleFromPoints, except the center stays fixed and the moving point is
        /// a corner. So each size is twice the point's offset from the center. Example: center
        /// (5,5) and moving point (8,7) at rotation 0 give width 6, height 4, left 2, top 3.
        /// </summary>
        private BBRectangleF DeriveRectfromPointsInCenterMode(BBPointF ptCenter, BBPointF ptInMotion, float rotation)
        {
            // Remove the rotation from both of our persistent points
            BBMatrix rot = BBMatrix.Identity;
            rot.RotateAt(-rotation, ptCenter);
            BBPointF ptInMotionUnrotated = rot.TransformPoint(ptInMotion);

            // Width and height can come out negative when the moving point is left of or above the
            // center. They are not made positive here.
            float width = 2 * (ptInMotionUnrotated.X - ptCenter.X);
            float height = 2 * (ptInMotionUnrotated.Y - ptCenter.Y);

            ConstrainDimensions(ref width, ref height);

            float left = ptCenter.X - width / 2;
            float top = ptCenter.Y - height / 2;
            return new BBRectangleF(left, top, width, height);
        }

        /// <summary>
        /// A zero-size rectangle is reset to sit at the anchor point. This means the notified
        /// rectangle, the painted rectangle and the vertices never refer to a stale location. The
        /// getter has a side effect on m_oPDFRectangle.
        /// </summary>
        protected BBRectangleF GetRectangle()
        {
            // If the rectangle was initialized as empty, or is currently empty (not fully selected)
            // set it to the initial anchor point.
            if (IsEmptyRectangle)
            {
                ScreenRectangle = new BBRectangleF(ScreenRectangleMousePosition, new BBSizeF(0, 0));
            }
            return ScreenRectangle;
        }

        /// <summary>
        /// Moves pPoint so the drag from pStartPoint becomes a square. Each side is the smaller of
        /// the two absolute offsets, with each offset keeping its own sign. Example: start (0,0)
        /// and point (10,-4) give (4,-4) with Angle135. The angle is Angle45 when both offsets have
        /// the same sign, and Angle135 otherwise.
        /// </summary>
        public override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            float width = pPoint.X - pStartPoint.X;
            float height = pPoint.Y - pStartPoint.Y;
            float minDimension = Math.Min(Math.Abs(width), Math.Abs(height));

            // A zero offset counts as positive. So a purely vertical or horizontal drag gives a
            // square of side 0 at the start point.
            if (width < 0)
            {
                width = -minDimension;
                if (height < 0)
                {
                    height = -minDimension;
                    pSnapAngle = PDFVectorDataSnapAngle.Angle45;
                }
                else
                {
                    height = minDimension;
                    pSnapAngle = PDFVectorDataSnapAngle.Angle135;
                }
            }
            else
            {
                width = minDimension ;
                if (height < 0)
                {
                    height = -minDimension;
                    pSnapAngle = PDFVectorDataSnapAngle.Angle135;
                }
                else
                {
                    height = minDimension ;
                    pSnapAngle = PDFVectorDataSnapAngle.Angle45;
                }
            }

            return new BBPointF(pStartPoint.X + width, pStartPoint.Y + height);
        }

        #endregion

        #endregion

    }
}
