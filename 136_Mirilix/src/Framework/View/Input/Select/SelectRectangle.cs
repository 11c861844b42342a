using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Framework.View.Input.Select
{
    /// <summary>
    /// Base for all Redline interactions that use the mouse and simple rectangles.
    ///  This is a base class;
    ///  See CreateRect for a simple rectangle or see CreateTextHighlight for an example of a usage.
    /// </summary>
	public class SelectRectangle : AInteraction
	{
		/// <summary>
        /// This Delegate is called at the end of an interaction. 
		/// </summary>
		/// <param name="pRectangle">pRectangle selected by this interaction.</param>
		/// <param name="pRightToLeft">True if dragged right to left</param>
		public delegate void SelectRectangleHandler(BBRectangleF pRectangle, bool pRightToLeft);

		/// <summary>
		/// This event is triggered when a rectangle has been selected.
		/// </summary>
		public event SelectRectangleHandler OnSelectRectangle;

        /// <summary>
        /// Initializes the interaction state.
        /// </summary>
        public override void Init()
        {
            base.Init();
            m_Rotation = 0.0f;
            InitEmptyRectangle();
            m_bCenterMode = false;
        }

        /// <summary>
        /// Converts a rectangle in screen space to PDF space.
        /// </summary>
        private BBRectangleF ScreenToPDFRectangle(BBRectangleF pRectangle)
        {
            BBPointF ptLocation = ActiveDocumentCanvas.ScreenToPDF(pRectangle.Location);
            BBPointF ptFar = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height));
            // The width and height are the difference between the far corner and the location
            // after conversion, so a flipped axis can make them negative.
            return new BBRectangleF(ptLocation.X, ptLocation.Y, ptFar.X - ptLocation.X, ptFar.Y - ptLocation.Y);
        }

        /// <summary>
        /// Converts a rectangle in PDF space to screen space.
        /// </summary>
        private BBRectangleF PDFToScreenRectangle(BBRectangleF pRectangle)
        {
            BBPointF ptLocation = ActiveDocumentCanvas.PDFToScreen(pRectangle.Location);
            BBPointF ptFar = ActiveDocumentCanvas.PDFToScreen(new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height));
            return new BBRectangleF(ptLocation.X, ptLocation.Y, ptFar.X - ptLocation.X, ptFar.Y - ptLocation.Y);
        }

        /// <summary>
        /// The current rectangle in screen space.
        /// </summary>
        private BBRectangleF ScreenRectangle
        {
            // Only the PDF-space rectangle is stored. The screen value is recomputed on each read,
            // so it stays correct after zoom or scroll, but each read also runs two coordinate
            // conversions.
            get { return PDFToScreenRectangle(m_oPDFRectangle); }
            set { m_oPDFRectangle = ScreenToPDFRectangle(value); }
        }

        /// <summary>
        /// Notifies listeners of the current rectangle.
        /// </summary>
        protected void DoSelectRectangle()
        {
            if (OnSelectRectangle != null)
                OnSelectRectangle(GetRectangle(), ScreenTempPoint.X < ScreenRectangleMousePosition.X);
        }

        /// <summary>
        /// Starting mouse position in PDF points.
        /// </summary>
        public BBPointF PDFRectangleMousePosition
        {
            get { return m_BBPDFMousePosition; }
            set
            {
                m_BBPDFMousePosition = value;
                // Every point setter re-derives the rectangle at once, so the stored rectangle
                // always matches the latest start and temp points.
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        /// <summary>
        /// Current temp point in PDF points.
        /// </summary>
        public BBPointF PDFTempPoint
        {
            get { return m_BBPDFTempPoint; }
            set
            {
                m_BBPDFTempPoint = value;
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        /// <summary>
        /// Starting mouse position in screen space.
        /// </summary>
        protected BBPointF ScreenRectangleMousePosition
        {
            get { return ActiveDocumentCanvas.PDFToScreen(m_BBPDFMousePosition); }
            set
            {
                m_BBPDFMousePosition = ActiveDocumentCanvas.ScreenToPDF(value);
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        /// <summary>
        /// Current temp point in screen space.
        /// </summary>
        protected virtual BBPointF ScreenTempPoint
        {
            get { return ActiveDocumentCanvas.PDFToScreen(m_BBPDFTempPoint); }
            set
            {
                // The point is stored in PDF space before the rectangle is derived, because the
                // derivation reads ScreenTempPoint back through this property.
                m_BBPDFTempPoint = ActiveDocumentCanvas.ScreenToPDF(value);
                ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        /// <summary>
        /// True while the rectangle is being dragged.
        /// </summary>
        public bool IsGettingRectangle
        {
            get { return m_bGettingRectangle; }
        }

        /// <summary>
        /// Called when the mouse point has been updated.
        /// </summary>
        /// <param name="pPDFMousePoint">The mouse point in PDF points.</param>
        protected virtual void MousePointUpdated(BBPointF pPDFMousePoint)
        {
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pKey">The interactions key, this is used for resource lookup.</param>
        public SelectRectangle(string pKey, bool pAllowDimensionlessRect = false, bool pAllowRotation = false) : this(null, null, null, pKey, pAllowDimensionlessRect, pAllowRotation)
		{
		}

        public SelectRectangle(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey, bool pAllowDimensionlessRect, bool pAllowRotation) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
            m_AllowDimensionlessRect = pAllowDimensionlessRect;
            m_AllowRotation = pAllowRotation;
            m_Rotation = 0.0f;
            m_bCenterMode = false;
            InitEmptyRectangle();
		}

        /// <summary>
        /// SkipNextMouseMove - call this to skip processing the next mouse-move call
        /// </summary>
        public void SkipNextMouseMove()
        {
            m_bSkipNextMouseMove = true;
        }

        /// <summary>
        /// AllowRotation - if true, this rectangle supports rotation.  This determines
        /// whether or not to draw resulting bounding rectangles as rotated shapes.
        /// </summary>
        public bool AllowRotation
        {
            get { return m_AllowRotation; }
        }

        /// <summary>
        /// Indicates whether drawing takes place from center or upper-left point.
        /// </summary>
        public bool CenterMode
        {
            get { return m_bCenterMode; }
            set
            {
                m_bCenterMode = value;

                // Recalculate the rectangle based on the new mode.
                if (!ScreenRectangle.IsEmpty)
                    ScreenRectangle = DeriveRectangleFromInteractionState();
            }
        }

        /// <summary>
        /// ValidateSecurity - overridden to turn off security checking.
        /// </summary>
        /// <param name="pDocSecurityFlags">DocSecurityFlags</param>
        /// <returns>Always returns True.</returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Starting a selection needs no document permission, because this check never refuses.
            return true;
        }

        protected internal override AutoPanTypeEnu AutoPan
        {
            get
            {
                // Auto-panning follows the mouse only while a drag is in progress.
                if ( m_bGettingRectangle )
                    return AutoPanTypeEnu.MouseMove;
                else
                    return base.AutoPan;
            }
        }

		/// <summary>
		/// Abort this interaction.  For instance if you were interacting with this interaction by mouse
		/// and pressed a keyboard key or someuser input issue happened, this method gives you the opportunity
		/// to abort.
		/// </summary>
		public override void Reset()
		{
			// Reset the flags.
			m_bGettingRectangle = false;
			m_bSingleClick = false;

            // Reset any new member variables.
            m_Rotation = 0.0f;
            // Centre mode and rotation are cleared along with the drag state, so the next
            // interaction starts unrotated and corner-anchored.
            m_bCenterMode = false;
            InitEmptyRectangle();

			// Let our base handle the rest.
			base.Reset();
		}

		/// <value>Support right mouse button as left mouse button.</value>
		protected virtual bool SupportRightButton
		{
			get { return false; }
		}

        /// <summary>
        /// Base Class should set this to false if it's not applicable.  Default is true.
        /// </summary>
        public virtual bool SupportSHIFT
		{
            get { return true; }
		}

		/// <summary>
		/// The SHIFT key has been pressed so redraw the rectangle with a new aspect ratio.
		/// </summary>
		protected internal override void OnSHIFTDown()
		{
            if (SupportSHIFT)
            {
                // Invalidate the old rect.
                BBRectangle rectIn = this.InvalidRectangle;			
                // The current outline area is invalidated before the constrained redraw, so any
                // part of the old shape outside the new one is erased.
                ActiveDocumentCanvas.Invalidate(rectIn.ToGDI());

                // Remove the shift key from the argument list. Note that we pass
                // null for the annotation, which is fine as we are using a current
                // mouse location, which thus means MouseMoveLeft will not be calling
                // for help on how to draw the indicator.
                MouseMoveLeft(new MouseEventArgs(MouseButtons.Left, 1, (Int32)this.ScreenTempPoint.X, (Int32)this.ScreenTempPoint.Y, 0), null);
            }

		}

        /// <summary>
        /// Retrieves a 4-point array of points representing the vertices of the rotated
        /// rectangle described by the given rectangle and rotation angle.  The array
        /// returned starts with the upper left point of the rectangle.
        /// </summary>
        /// <param name="r">A rectangle.</param>
        /// <param name="rotation">The rotation angle to apply to the given rectangle.</param>
        protected BBPointF[] GetVerticesFromRotatedRect(BBRectangleF r, float rotation)
        {
            var verts = new BBPointF[]
            {
                    new BBPointF(r.X, r.Y),
                    new BBPointF(r.X + r.Width, r.Y),
                    new BBPointF(r.X + r.Width, r.Y + r.Height),
                    new BBPointF(r.X, r.Y + r.Height)
            };

            // Without rotation support the angle is ignored and the vertices stay axis-aligned.
            // Vertex order is upper-left, upper-right, lower-right, lower-left.
            if (AllowRotation)
            {
                var m = BBMatrix.Identity;
                m.RotateAt(rotation, r.CenterPoint);
                m.TransformPoints(verts);
            }

            return verts;
        }

        /// <summary>
        /// The vertices of the rectangle described by the current bounds and rotation angle.
        /// The points are ordered starting with index 0 and going counter-clockwise around
        /// the rectangle.
        /// </summary>
        protected BBPointF[] Vertices
        {
            get
            {
                return this.GetVerticesFromRotatedRect(this.GetRectangle(), this.m_Rotation);
            }
        }

        /// <summary>
        /// Retrieves the bounding rectangle for the given vertices.
        /// </summary>
        /// <param name="verts">A list of vertices describing a polygon.</param>
        protected static BBRectangleF GetBoundsFromVerts(BBPointF[] verts)
        {
            float left = verts.Select(v => v.X).Min();
            float top = verts.Select(v => v.Y).Min();
            float right = verts.Select(v => v.X).Max();
            float bottom = verts.Select(v => v.Y).Max();
            return new BBRectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// The bounding rectangle for a potentially rotated shape described by this interaction.
        /// </summary>
        protected BBRectangleF BoundingRectangle
        {
            get
            {
                BBRectangleF boundingRect;
                if ( !AllowRotation )
                    boundingRect = GetRectangle();
                else
                    boundingRect = GetBoundsFromVerts(Vertices);
                return boundingRect;
            }
        }

        /// <summary>
        /// Retrieves the upper-left point for a rectangle rotated by the given amount.
        /// </summary>
        /// <param name="rotation">A rotation angle.</param>
        protected BBPointF GetUpperLeftPoint(float rotation)
        {
            BBPointF point = GetVerticesFromRotatedRect(GetRectangle(), rotation)[0];
            return point;
        }

        /// <summary>
        /// The shape's upper-left point.  This is updated as the rotation angle changes.
        /// </summary>
        protected BBPointF UpperLeftPoint
        {
            get
            {
                return GetUpperLeftPoint(Rotation);
            }
        }

        /// <summary>
        /// The center point for the potentially rotated rectangle described by these vertices.
        /// </summary>
        protected BBPointF CenterPoint
        {
            get
            {
                var verts = Vertices;
                var x1 = verts[0].X;
                var y1 = verts[0].Y;
                var x2 = verts[2].X;
                var y2 = verts[2].Y;
                // The centre is the midpoint of diagonal vertices 0 and 2, which is correct for
                // any rotation angle.
                return new BBPointF((x1 + x2) / 2, (y1 + y2) / 2);
            }
        }
       
        /// <summary>
        /// The lower-right point for the potentially rotated rectangle described by these vertices.
        /// </summary>
        protected BBPointF LowerRightPoint
        {
            get
            {
                return Vertices[2];
            }
        }

		/// <value>Invalid rectangle for this interaction: the rounded bounding rectangle, inflated
		/// unless it is dimensionless and dimensionless rectangles are allowed.</value>
        protected virtual BBRectangle InvalidRectangle
        {
            get {
                BBRectangle rectangle = BBRectangle.Round(this.BoundingRectangle);

                // A rectangle that is flat on one axis is returned without inflation when
                // dimensionless rectangles are allowed.
                if (m_AllowDimensionlessRect)
                {
                    if (rectangle.Width == 0 || rectangle.Height == 0)
                    {
                        return rectangle;
                    }
                }

                // The rectangle grows on every side by InvalidRectInflationValue, so anti-aliased
                // or rounded edges of the outline are also repainted.
                rectangle.Inflate(InvalidRectInflationValue, InvalidRectInflationValue);

                return rectangle;
            }
        }

		/// <summary>
		/// The SHIFT key is up.
		/// </summary>
		protected internal override void OnSHIFTUp()
		{
            if (SupportSHIFT)
            {
                // During the drag operation, it might not be possible to determine the rectangle
                // when only a single click has occurred.  In that case just return.
                BBRectangle rectIn = this.InvalidRectangle;
                // A rounded zero width or height means there is nothing to redraw yet, for example
                // after a bare click.
                if (rectIn.Width == 0 || rectIn.Height == 0)
                {
                    return;
                }

                // Invalidate the old rectangle.                
                ActiveDocumentCanvas.Invalidate(rectIn.ToGDI());

                // Remove the shift key from the argument list. Note that we pass
                // null for the annotation, which is fine as we are using a current
                // mouse location, which thus means MouseMoveLeft will not be calling
                // for help on how to draw the indicator.
                MouseMoveLeft(new MouseEventArgs(MouseButtons.Left, 1, (int)ScreenTempPoint.X, (int)ScreenTempPoint.Y, 0), null);
            }

		}

        private float m_Rotation;
        /// <summary>
        /// Rotation - The shape's rotation angle (in degrees).
        /// <remarks>Please note this is measured counter-clockwise.  Do not use the Rotation property
        /// of BBRectangle for properly displaying a shape with this value; instead use GetVerticesFromRotatedRect.</remarks>
        /// </summary>
        public float Rotation
        {
            get { return m_Rotation; }
            protected set { m_Rotation = value; }
        }

        /// <summary>
        /// Converts the given dimensions in PDF format to screen format.
        /// </summary>
        /// <param name="value">Size shape dimensions in PDF coordinates.</param>
        protected BBSizeF ConvertPdfDimensionsToScreen(BBSizeF value)
        {
            // Convert the given dimensions to a point representing how far from the origin
            // the actual size would be if the size were represented as points and then
            // add this new vector perturbation to a 'zero-point' corresponding
            // to a zero-value coordinate mapped into screen coordinates.
            var ptPdf = new BBPointF(value.Width, value.Height);
            // Size conversion works as a vector, not a point. The screen origin is mapped into PDF
            // space, the size is added to it, and the sum is mapped to screen space. Because of
            // this, page offset and scroll cancel out and only scale remains.
            var origin = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(0, 0));                                                                         
            ptPdf = ActiveDocumentCanvas.PDFToScreen(new BBPointF(ptPdf.X + origin.X, ptPdf.Y + origin.Y));
            return new BBSizeF(ptPdf.X, ptPdf.Y);
        }

        /// <summary>
        /// Dimensions of the rectangle in PDF units.
        /// </summary>
        public BBSizeF PdfDimensions
        {
            get
            {
                // Convert the given dimensions to screen coordinates, and then subtract the difference
                // between a zero-point in PDF space and a zero-point in screen space.
                var ptScreen = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(this.Dimensions.Width, this.Dimensions.Height));
                var origin = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(0, 0));
                
                // Calculate the vector perturbation and convert to PDF dimensions.
                return new BBSizeF(ptScreen.X - origin.X, ptScreen.Y - origin.Y);
            }
            set
            {
                this.Dimensions = ConvertPdfDimensionsToScreen(value);
            }
        }

        /// <summary>
        /// Computes a temp point given shape dimensions.
        /// </summary>
        /// <param name="value">Shape dimensions.</param>
        /// <value>The temp point is found by rotating the vertices in the proper direction around the correct point (upper-left or center).</value>
        protected BBPointF GetNewTempPointFromDimensions(BBSizeF value, float pRotation, bool pCenterMode)
        {
            BBPointF tempPt;
            BBMatrix  m;

            if (!pCenterMode)
            {
                // The mouse mode is upper-left mode.
                BBPointF vec_upperLeft = m_AllowRotation ? GetUpperLeftPoint(pRotation) : ScreenRectangleMousePosition;

                // The unrotated far corner is upper-left plus the size. It is then rotated about
                // the upper-left vertex so that it lies in the shape's own frame.
                tempPt = new BBPointF(vec_upperLeft.X + value.Width, vec_upperLeft.Y + value.Height);

                // Rotate the tempPoint about the upper left point.
                m = BBMatrix.Identity;
                m.RotateAt(pRotation, vec_upperLeft);  // counter-clockwise

                return m.TransformPoint(tempPt);
            }
            else
            {
                // The mouse mode is center mode.
                var center = CenterPoint;

                // In centre mode the temp point sits half the size away from the centre, matching
                // the doubling in DeriveRectangleFromCenterAndRotation.
                tempPt = new BBPointF(center.X + value.Width / 2, center.Y + value.Height / 2);

                // Rotate the tempPoint about the CenterPoint point.
                m = BBMatrix.Identity;
                m.RotateAt(pRotation, center);  // counter-clockwise

                return m.TransformPoint(tempPt);
            }
        }

        /// <summary>
        /// Dimensions of the rectangle in screen units.
        /// </summary>
        public BBSizeF Dimensions
        {
            get
            {
                return this.ScreenRectangle.Size;
            }
            set
            {
                // Compute the proper temp point.
                this.ScreenTempPoint = GetNewTempPointFromDimensions(value, Rotation, CenterMode);
            }
        }

		/// <summary>
		/// Handle when a right mouse button goes down.
		/// </summary>
		/// <remarks>
		/// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
		/// </remarks>
		/// <param name="e"> Mouse Event Information </param>
		/// <param name="pAnnotation"></param>
		public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
		{
			// Delegate or use default.
			if (SupportRightButton)
				MouseDownLeft(e, pAnnotation);
			else
				base.MouseDownRight(e, pAnnotation);
		}

        /// <summary>
        /// Used in subclasses to call into the base MouseDownLeft
        /// </summary>
        /// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
        /// </remarks>
        /// <param name="e"> Mouse Event Information </param>
        /// <param name="pAnnotation"></param>
        protected void BypassMouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// Used in subclasses to call into the base MouseMoveLeft
        /// </summary>
        /// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
        /// </remarks>
        /// <param name="e"> Mouse Event Information </param>
        /// <param name="pAnnotation"></param>
        protected void BypassMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMoveLeft(e, pAnnotation);
        }

        /// <summary>
        /// Used in subclasses to call into the base MouseUpLeft
        /// </summary>
        /// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
        /// </remarks>
        /// <param name="e"> Mouse Event Information </param>
        /// <param name="pAnnotation"></param>
        protected void BypassMouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseUpLeft(e, pAnnotation);
        }

		/// <summary>
		/// Handle when a left mouse button goes down.
		/// </summary>
		/// <remarks>
		/// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
		/// </remarks>
		/// <param name="e"> Mouse Event Information </param>
		/// <param name="pAnnotation"></param>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// See if the point is valid according to subclass (if any) requirements.
            BBPointF pt = new BBPointF(e.X, e.Y);
            if (!IsValidPoint(null, pt))
				return;

			// Snap the point if supported.
            if (SupportSnapToGrid)
                pt = Redline.Core.UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, pt, SupportSnapToContent, SupportSnapToMarkup, false);

            // If this was a double - click, notify subclasses and exit.
            if (e.Clicks == 2)
            {
                DoubleClick(e);
                return;
            }

            // Handle special single-click mode logic, otherwise kick off a rectangle drag.
            if (!m_bSingleClick)
            {
                // Initialize other members.
                InitEmptyRectangle(pt);

                // We are now getting the rectangle.
                m_bGettingRectangle = true;
            }
		}

		/// <summary>
		/// Handle when a right mouse button goes up.
		/// </summary>
		/// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
		/// </remarks>
		/// <param name="e"> Mouse Event Information </param>
		/// <param name="pAnnotation"></param>
		public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
		{
			// Delegate or use default.
			if (SupportRightButton)
				MouseUpLeft(e, pAnnotation);
			else
				base.MouseUpRight(e, pAnnotation);
		}

		/// <summary>
		/// Creation of the 'rectangle' ends by the left button being 
		/// released.  So we need to dispatch the selection and stop 
		/// the move/resize processing.
		/// </summary>
		/// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
		/// </remarks>
		/// <param name="e"> Mouse Event Information </param>
		/// <param name="pAnnotation"></param>
		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas docCanvas = ActiveDocumentCanvas;

			// Check if this was a valid single click situation.
            if ( m_bGettingRectangle )
            {
                // Make sure the mouse position was valid, if not then just notify interested parties and exit.
                if (!IsValidPoint(null, new BBPointF(e.X, e.Y)))
                {
                    // When the release point is invalid, listeners get the current rectangle,
                    // always flagged as right-to-left. The dragging flags are left unchanged.
                    if (!m_bSingleClick && OnSelectRectangle != null)
                        OnSelectRectangle(GetRectangle(), true);
                    return;
                }

                if (SupportSHIFT && SHIFTDown)
                {
                    BBPointF ptPDF = docCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                    BBPointF ptStart = docCanvas.ScreenToPDF(this.ScreenRectangleMousePosition);
                    PDFVectorDataSnapAngle angle;
                    BBPointF ptPDFShift = GetShiftPoint(ptPDF, ptStart, out angle);
                    if (SupportSnapToGrid)
                        this.ScreenTempPoint = docCanvas.PDFToScreen(
                            Redline.Core.UnitsManager.GetSnapPointPDF(docCanvas, ptPDFShift, angle, SupportSnapToContent, SupportSnapToMarkup, true));
                    else
                        this.ScreenTempPoint = docCanvas.PDFToScreen(ptPDFShift);
                }
                else if (SupportSnapToGrid)
                    this.ScreenTempPoint = Redline.Core.UnitsManager.GetSnapPointScreen(docCanvas, new BBPointF(e.X, e.Y), SupportSnapToContent, SupportSnapToMarkup, true);
                else
                    this.ScreenTempPoint = new BBPoint(e.X, e.Y);

                // The direction is taken after snapping and Shift constraints, so it reflects the
                // final temp point.
                var pRightToLeft = this.ScreenTempPoint.X < this.ScreenRectangleMousePosition.X;

                BBRectangleF rect = GetRectangle();
                try
                {
                    // A drag under 6 screen units on both axes counts as a click. When
                    // dimensionless rectangles are not allowed, a zero width or height also counts
                    // as a click. Example: 4x5 is a click, 4x10 is a selection.
                    if ((Math.Abs(rect.Width) < 6 && Math.Abs(rect.Height) < 6) ||
                        (!AllowDimensionlessRect && (BBMath.IsZero(rect.Width) || BBMath.IsZero(rect.Height))))
                    {
                        // The single-click flag stays set when SingleClick returns false. The
                        // interaction then keeps m_bGettingRectangle true, and later moves are
                        // tracked through MouseMove, so the user can still drag out a rectangle.
                        m_bSingleClick = true;
                        if (SingleClick(e))
                        {
                            m_bSingleClick = false;
                            m_bGettingRectangle = false;
                            docCanvas.Refresh();
                        }
                        return;
                    }

                    if (OnSelectRectangle != null)
                        OnSelectRectangle(rect, pRightToLeft);
                }
                finally
                {
                    // The snapping state is reset whether the selection handler finishes normally
                    // or throws.
                    Redline.Core.UnitsManager.Reset(docCanvas);
                }

                // We are done
                m_bSingleClick = false;
                m_bGettingRectangle = false;
                // Force a redraw.
                docCanvas.Refresh();
            }
		}

        /// <summary>
        /// OnDoubleClick - This method is called when the user double-clicks.
        /// </summary>
        /// <param name="e">Mouse Event Information</param>
        public virtual void DoubleClick(MouseEventArgs e)
        {
            // NO-OP
        }

        /// <summary>
        /// OnSingleClick - This method is called when the user single-clicks to allow single-click shortcuts.
        /// <remarks>
        /// Returns:  True to allow single-click behavior (operation will immediately cease after method returns).
        ///           False to denote that single-click shortcut was not satisfied and rubber-rect select should occur.
        /// </remarks>
        /// </summary>
        /// <param name="e">Mouse Event Information</param>
        public virtual bool SingleClick(MouseEventArgs e)
        {
            return false;
        }
        
        /// <summary>
        /// Handle when a right mouse button moves.
        /// </summary>
        /// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
        /// </remarks>
        /// <param name="e"> Mouse Event Information </param>
        /// <param name="pAnnotation"></param>
		public override void MouseMoveRight(MouseEventArgs e, Annotation pAnnotation)
		{
			// Delegate or use default.
			if (SupportRightButton)
				MouseMoveLeft(e, pAnnotation);
			else
				base.MouseMoveRight(e, pAnnotation);
		}

        /// <summary>
        /// Handle when a left mouse button moves.
        /// </summary>
        /// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
        /// </remarks>
        /// <param name="e"> Mouse Event Information </param>
        /// <param name="pAnnotation"></param>
		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
            ProcessMoveLeft(e, pAnnotation, true);
		}


        protected virtual bool IsValidPoint(DocumentCanvas canvas, BBPointF pt)
        {
            return true;
        }
        /// <summary>
        /// The mouse is moving.
        /// </summary>
        /// <remarks>
        /// If ValidateSecurity fails for the action initiating this you are assumed to have permission to modify the file.
        /// </remarks>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="e"> Mouse Event Information </param>
        /// <param name="pAnnotation"></param>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
            // The flag is consumed by exactly one move event, whether or not that event would
            // otherwise have been processed.
            if (m_bSkipNextMouseMove)
            {
                m_bSkipNextMouseMove = false;
                return;
            }

            // See if the point is valid according to subclass (if any) requirements.
            if (!IsValidPoint(pDocumentCanvas, new BBPointF(e.X, e.Y)))
                return;

            // Let the child class know the mouse updated, this will cause it to refresh.
            if (m_bGettingRectangle == false)
            {
                BBPointF pdfMousePos = this.ActiveDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                MousePointUpdated(pdfMousePos);
            }

            // Call the base, this will update the highlighting state and allow hover behavior.
            if ( m_bSingleClick )
            {
                ProcessMoveLeft(e, pAnnotation, true);
                return;
            }
            else
            {
                // Hover also updates the snap state, so the snap indicator follows the cursor even
                // when no drag is in progress.
                Redline.Core.UnitsManager.GetSnapPointScreen(pDocumentCanvas, new BBPointF(e.X, e.Y), SupportSnapToContent, SupportSnapToMarkup, true);
            }
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}

		/// <summary>
        /// Indicates whether the rectangle is empty (distinct from an empty rectangle, in
        /// that an empty rectangle has 0 width and height but can be located anywhere on the page).
		/// </summary>
        public bool IsEmptyRectangle
        {
            get
            {
                return m_oPDFRectangle.Width == 0 && m_oPDFRectangle.Height == 0;
            }
        }

		/// <summary>
		/// Initializes an empty rectangle based on the given mouse position.
		/// </summary>
		/// <param name="pMousePosition"></param>
        private void InitEmptyRectangle(BBPointF pMousePosition)
        {
			BBPointF pPDFMousePosition = ActiveDocumentCanvas.ScreenToPDF(pMousePosition);
			m_BBPDFMousePosition = pPDFMousePosition;
			m_BBPDFTempPoint = pPDFMousePosition;
			// Start, temp point and rectangle begin as the same point, so the first move produces
			// a rectangle measured from the press.
			m_oPDFRectangle = new BBRectangleF(pPDFMousePosition, new BBSizeF(0, 0));
        }

        private void InitEmptyRectangle()
        {
            // The resting state is a zero-size rectangle at the active page's MediaBox origin.
            float x = ActiveDocumentCanvas.DocumentContext.ActivePage.MediaBox.X;
            float y = ActiveDocumentCanvas.DocumentContext.ActivePage.MediaBox.Y;
            m_BBPDFMousePosition = new BBPointF(x, y);
            m_BBPDFTempPoint = new BBPointF(x, y);
            m_oPDFRectangle = new BBRectangleF(x, y, 0, 0);
        }

		/// <summary>
		/// Handle ProcessMoveLeft, common to MouseMove and MouseMoveLeft
		/// </summary>
		/// <param name="e"></param>
		/// <param name="pAnnotation"></param>
		/// <param name="pInvalidate">Indicates whether the screen should be invalidated</param>
		/// <returns>Always returns an empty rectangle</returns>
        protected virtual BBRectangle ProcessMoveLeft(MouseEventArgs e, Annotation pAnnotation, bool pInvalidate)
        {
            // Get access to the active document canvas.
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

            // Only track while getting the rectangle.
            if (m_bGettingRectangle)
            {
				// See if the point is valid according to subclass (if any) requirements.
                if (!IsValidPoint(null, new BBPointF(e.X, e.Y)))
					return BBRectangle.Empty;

				// Keep track of the invalid rectangle.
                BBRectangle oldInvalidRect = BBRectangle.Empty;
                
                // If there was no screen rectangle mouse position, then give up
                if (this.ScreenRectangleMousePosition == BBPoint.Empty)
                {
                    // However we still need to set the temp mouse position
                    // Convert the given coordinate to screen units.
                    BBPointF ptScreen = new BBPointF(e.X, e.Y);

                    // If we are attempting to snap to grid, then get a snapped point
                    // based on the point in the current screen coordinate space.
                    if (SupportSnapToGrid)
                        ptScreen = Redline.Core.UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, ptScreen, SupportSnapToContent, SupportSnapToMarkup, true);

                    // Initialize based on the determined screen point.
                    InitEmptyRectangle(ptScreen);

                    return BBRectangle.Empty;
                }

                // Get rectangle dirty bits.
                oldInvalidRect = this.InvalidRectangle;

                // If the SHIFT key is down and this class supports shift, constraint the point to the proper aspect ratio.
                if (SupportSHIFT && SHIFTDown)
                {
                    BBPointF ptPDF = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                    BBPointF ptStart = pDocumentCanvas.ScreenToPDF(this.ScreenRectangleMousePosition);
                    PDFVectorDataSnapAngle angle;
                    BBPointF ptPDFShift = this.GetShiftPoint(ptPDF, ptStart, out angle);
                    if (SupportSnapToGrid)
                        this.ScreenTempPoint = pDocumentCanvas.PDFToScreen(Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, ptPDFShift, angle, SupportSnapToContent, SupportSnapToMarkup, true));
                    else
                        this.ScreenTempPoint = pDocumentCanvas.PDFToScreen(ptPDFShift);
                }
                else
                {
                    if (SupportSnapToGrid)
                    {
                        UnitsManager unitsManager = Redline.Core.UnitsManager;
                        BBPointF ptPDF = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                        this.ScreenTempPoint = pDocumentCanvas.PDFToScreen(unitsManager.GetSnapPointPDF(pDocumentCanvas, ptPDF, SupportSnapToContent, SupportSnapToMarkup, true));
                    }
                    else
                        this.ScreenTempPoint = new BBPoint(e.X, e.Y);
                }

                // Call the Virtual method so the subclass can do any drawing it wants.
                MousePointUpdated(m_BBPDFTempPoint);

                // Get new rectangle dirty bits.
                BBRectangle newInvalidRect = this.InvalidRectangle;

                // Call out to invalidate the new rectangle. When the new area does not contain
                // the old one, the old area is invalidated as well.
                if ( pInvalidate )
                {
                    if (!newInvalidRect.Contains(oldInvalidRect))
                        pDocumentCanvas.Invalidate(oldInvalidRect.ToGDI());
                    pDocumentCanvas.Invalidate(newInvalidRect.ToGDI());
                }
			}
            return BBRectangle.Empty;
        }

		/// <summary>
		/// Paint the tracking rectangle.
		/// </summary>
        /// <param name="pDocumentCanvas">DocumentCanvas to use for drawing the tracking rectangle</param>
		/// <param name="pGraphics">Graphics object to use to draw the rectangle</param>
		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
            // Draw the snap indicator when snapping to content or markup.
            if (SupportSnapToContent || SupportSnapToMarkup)
                Redline.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

			if (m_bGettingRectangle)
            {
                if ( !AllowRotation )
				    pGraphics.DrawRectangle(GetSelectPen(pGraphics), GetRectangle());
                else
                {
                    var vertices = Vertices;
                    // Starting from the last vertex closes the outline: the first segment drawn
                    // runs from vertex 3 back to vertex 0.
                    var lastVertex = vertices[3];
                    foreach (var vertex in vertices)
                    {
                        pGraphics.DrawLine(GetSelectPen(pGraphics), lastVertex, vertex);
                        lastVertex = vertex;
                    }
                }
            }
		}

        /// <summary>
        /// The amount by which to inflate the invalid rectangle.
        /// </summary>
        protected virtual int InvalidRectInflationValue
        {
            get
            {
                // Changing this to anything other than 2, could cause drawing issues due to rounding errors.
                return 2;
            }
        }

        /// <summary>
        /// A subclass should call this method to allow itself to apply constraints
        /// to width and height values.  The main toolset uses this to implement
        /// fixed-width-height mouse mode.
        /// </summary>
        protected virtual void ConstrainDimensions(ref float width, ref float height)
        {
            // Empty implementation.
        }

        /// <summary>
        /// Derives a screen space dimensions rectangle from the given vertices and rotation angle.
        /// </summary>
        /// <param name="v1">One of two 2D points describing a hypothetical rectangle.</param>
        /// <param name="v2">One of two 2D points describing a hypothetical rectangle.</param>
        /// <param name="rotation">A rotation angle.</param>
        private BBRectangleF DeriveRectangleFromInteractionState(BBPointF v1, BBPointF v2, float rotation)
        {
            // Retrieve average points for each axis to determine
            // the correct point to use in the transform (as standard MATH rotations occur about the origin).
            var verts = new BBPointF[] { v1, v2 };
            var m = BBMatrix.Identity;
            var avgX = verts.Select(p => p.X).Average();
            var avgY = verts.Select(p => p.Y).Average();
            // The two points are rotated by the negative angle about their midpoint, which undoes
            // the shape's rotation. After that the corner-to-corner difference gives the unrotated
            // width and height. The sign here must stay opposite to the one used in
            // GetVerticesFromRotatedRect.
            m.RotateAt(-rotation, new BBPointF(avgX, avgY));
            m.TransformPoints(verts);

            // The points are now in the correct space for determining the position
            // of the rectangle's upper-left corner after a counter-clockwise rotation;
            // any constrains that exist can be applied now.
            var width = verts[1].X - verts[0].X;
            var height = verts[1].Y - verts[0].Y;
            ConstrainDimensions(ref width, ref height);

            // Finally, after constraining the width and height, retrieve the final point,
            // which is the new upper-left bound of the projected rectangle.
            var x = avgX - width / 2;
            var y = avgY - height / 2;

            return new BBRectangleF(x, y, width, height);
        }

        /// <summary>
        /// Derives a screen space dimensions rectangle from a temp point, a rotation value, and a pCenterMode.
        /// </summary>
        /// <param name="ptScreenTemp">The temp point.</param>
        /// <param name="rotation">The angle of rotation in degrees.</param>
        /// <param name="pCenterMode">True if center mode is on.</param>
        protected BBRectangleF DeriveRectangleFromInteractionState(BBPointF ptScreenTemp, float rotation, bool pCenterMode)
        {
            if (!pCenterMode)
            {
                // The anchor is the current rectangle's upper-left vertex, not the stored start
                // point. The derived shape therefore depends on the rectangle as it was before
                // this update.
                var topLeftPoint = GetUpperLeftPoint(rotation);

                // Use a helper method to determine the new upper-left point and dimensions
                // of the rectangle based on its rotation, then update the rectangle itself.
                return DeriveRectangleFromInteractionState(topLeftPoint, ptScreenTemp, rotation);
            }
            else
            {
                // The mouse mode is center mode.
                var centerPoint = CenterPoint;

                // Use a helper method to determine the new upper-left point and dimensions
                // of the rectangle based on its rotation, then update the rectangle itself.
                return DeriveRectangleFromCenterAndRotation(centerPoint, ptScreenTemp, rotation);
            }
         
        }

        /// <summary>
        /// Derives a screen space dimensions rectangle from the current interaction state (temp point and rotation).
        /// </summary>
        /// <value>The temp point, rotation value, and the current mouse point are used to determine the desired rectangle.</value>
        protected BBRectangleF DeriveRectangleFromInteractionState()
        {
            // Without rotation the rectangle is normalized: the corner is the per-axis minimum and
            // the sizes are absolute. Example: start (50,80) and temp (20,100) give (20,80,30,20).
            if (!m_AllowRotation)
            {
                // Check to see which pt is the most upper-left point, then choose that for the actual xy value
                // and calc width and height.

                BBPointF pt = this.ScreenTempPoint;
                float Xwidth = 0;
                float Xheight = 0;

                // Update the upperleftpoint.
                float Xleft = Math.Min(this.ScreenRectangleMousePosition.X, pt.X);
                float Xtop = Math.Min(this.ScreenRectangleMousePosition.Y, pt.Y);

                // Finally update the dimensions themselves by retrieving the absolute value
                // of the temp point and mouse position.
                Xwidth = Math.Abs(pt.X - this.ScreenRectangleMousePosition.X);
                Xheight = Math.Abs(pt.Y - this.ScreenRectangleMousePosition.Y);

                return new BBRectangleF(Xleft, Xtop, Xwidth, Xheight);
            }
            else
            {
                // With rotation the result can have a negative width or height, unlike the
                // unrotated branch.
                return DeriveRectangleFromInteractionState(this.ScreenTempPoint, m_Rotation, CenterMode);
            }
        }

        /// <summary>
        /// Derives a screen space dimensions rectangle from two given vertices and a rotation angle.
        /// </summary>
        /// <param name="v1">One of two 2D points describing a hypothetical rectangle.</param>
        /// <param name="v2">One of two 2D points describing a hypothetical rectangle.</param>
        /// <param name="rotation">A rotation angle.</param>
        private BBRectangleF DeriveRectangleFromCenterAndRotation(BBPointF v1, BBPointF v2, float rotation)
        {
            // v1 - the center - is treated as a fixed point here and the Z rotation
            // by the given rotation angle as applied to v2 is used to determine the 'distance'
            // from v1 to v2.
            var m = BBMatrix.Identity;
            m.RotateAt(-rotation, v1);
            var ptRotatedTempPointX = m.TransformPoint(v2);

            // The temp point is rotated back by the shape's angle about the centre, so its offset
            // from the centre is half the unrotated size; doubling gives full width and height.
            // Example: centre (100,100), rotated temp point (130,120) gives width 60 and height
            // 40.
            var width = 2 * (ptRotatedTempPointX.X - v1.X);
            var height = 2 * (ptRotatedTempPointX.Y - v1.Y);
            ConstrainDimensions(ref width, ref height);

            // Compute the upper-left corner from the center.
            var x = v1.X - width / 2;
            var y = v1.Y - height / 2;

            return new BBRectangleF(x, y, width, height);
        }

		/// <summary>
		/// Get the rectangle represented by the current rubber band.
		/// </summary>
        /// <value>The rectangle represented by the current rubber band with the top-left 
        /// corner always the minimum x and the min y.  In other words a normalized rectangle.</value>
        protected BBRectangleF GetRectangle()
        {
            // Before any drag extent exists, the stored rectangle is moved to the start point.
            // Callers then get a zero-size rectangle at the start point rather than at a stale
            // location.
            if (this.IsEmptyRectangle)
                this.ScreenRectangle = new BBRectangleF(this.ScreenRectangleMousePosition, new BBSizeF(0, 0));
            
            // This getter converts from PDF space on every call, so the screen result follows the
            // current zoom and scroll.
            return this.ScreenRectangle;
        }

		/// <summary>
		/// Override to implement any swapping of the parameters
		/// <remarks>The left/right or right/left swapping is handled automatically,</remarks>
		/// </summary>
		/// <param name="pPoint">Point to move</param>
		/// <param name="pStartPoint">Starting point for drawing</param>
		/// <returns>The potentially swapped point</returns>
		public override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
		{
			float fXDiff = pPoint.X - pStartPoint.X;
            float fYDiff = pPoint.Y - pStartPoint.Y;
			
            // Shift forces a square. Both offsets take the smaller magnitude and keep their own
            // signs. Example: offsets (30,-12) become (12,-12).
            float fDiff = Math.Min(Math.Abs(fXDiff), Math.Abs(fYDiff));
            if (fXDiff < 0)
            {
                // Only the x sign picks between NorthWest and SouthWest. A positive x with a
                // negative y also reports SouthWest.
                fXDiff = -fDiff;
                if (fYDiff < 0)
                { 
                    fYDiff = -fDiff;
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                }
                else
                {
                    fYDiff = fDiff;
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                }
            }
            else
            {
                fXDiff = fDiff;
                if (fYDiff < 0)
                {
                    fYDiff = -fDiff;
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                }
                else
                {
                    fYDiff = fDiff;
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                }
            }


			// Normalize
			return new BBPointF(pStartPoint.X + fXDiff, pStartPoint.Y + fYDiff);
		}

        #region Members data
        private bool m_AllowDimensionlessRect = false;
        /// <summary>
        /// If true, then it is OK to select shapes that have a 0 width and height.
        /// <remarks>Note that these shapes are actually valid and might have valid
        /// coordinates that are not normalized (have only a 0 width and height) from
        /// the start point to the end point).  Setting this property to True allows
        /// those shapes to be selected so that they can be modified (or deleted).</remarks>
        /// </summary>
        public bool AllowDimensionlessRect
        {
            get { return m_AllowDimensionlessRect; }
        }

        private bool m_AllowRotation;
		protected bool m_bGettingRectangle = false;
		protected bool m_bSingleClick = false;
		private bool m_bSkipNextMouseMove = false;

        // PDF Points.
		private BBPointF m_BBPDFMousePosition;			// Starting mouse position in PDF points.  Not to change during a move operation.
		private BBPointF m_BBPDFTempPoint;				// Current temp point in PDF points.  May change during a move operation.
		protected BBRectangleF m_oPDFRectangle;	// Current rectangle in PDF points.  May change during a move operation.
        
        // Flags common to most interactions inheriting from this class.
        protected bool m_bCenterMode;
        #endregion
    }
}
