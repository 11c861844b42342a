/*
 * Lets the user pick one straight line segment on the document canvas and reports its two ends
 * through the OnSelectLine event. The start, rubber-band end and last mouse points are stored in
 * PDF coordinates, snapped by the units manager whenever they are set, and turned back into screen
 * coordinates whenever they are read through the Screen properties. A left press sets the start,
 * each mouse move moves the end and invalidates the area the dashed line covers, and a left
 * release finishes the line once the ends are at least 6 pixels apart on either axis. A shorter
 * drag counts as a first click, and the next click ends the line. Holding SHIFT constrains the end
 * through GetShiftPoint and snaps it with the angle that call returns.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input.Edit;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.JavaScript;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Properties;
using Region = System.Drawing.Region;

namespace Mirilix.Framework.View.Input.Select
{
	/// <summary>
	/// A simple interaction for selecting a single straight line on the screen
	/// </summary>
	public class SelectLine : AInteraction
	{
        #region Fields

	    /// <summary>
		/// Raised when a line has been selected.
		/// </summary>
		public event SelectLineHandler OnSelectLine;

	    /// <summary>
	    /// True from a left press until the release that completes the line. Painting, auto-pan and
	    /// Update all check it.
	    /// </summary>
	    protected bool m_bGettingLine;
		/// <summary>
		/// Set when a release lands within 6 pixels of the start, so the next press keeps the
		/// existing start point instead of replacing it.
		/// </summary>
		protected bool m_bSingleClick;
		/// <summary>
		/// Start of the line in PDF coordinates, snapped when set.
		/// </summary>
		private BBPointF m_ptfStart;
		/// <summary>
		/// Current rubber-band end in PDF coordinates. It is the point painted and reported.
		/// </summary>
		private BBPointF m_ptfTemp;
		/// <summary>
		/// Latest snapped mouse position during a drag, kept so OnSHIFTUp can redraw to it once the
		/// constraint ends.
		/// </summary>
		private BBPointF m_ptfLast;

		/// <summary>
		/// Both arguments are screen coordinates, as passed from MouseUpLeft.
		/// </summary>
		public delegate void SelectLineHandler(BBPointF pStartPoint, BBPointF pEndPoint);

	    #endregion
		#region Screen & Pdf coords functions

        protected BBPointF PDFStartPoint
        {
            get { return m_ptfStart; }
            // Unlike the other setters, this one calls the two-argument snap overload.
            set { m_ptfStart = Redline.Core.UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value); }
        }

        /// <summary>
        /// Reading converts the stored PDF point to screen space. Writing converts to PDF and
        /// snaps, so a point read back can differ from the one written.
        /// </summary>
        protected BBPointF ScreenStartPoint
        {
            get { return ActiveDocumentCanvas.PDFToScreen(m_ptfStart); }
            set
            {
                DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
                m_ptfStart = Redline.Core.UnitsManager.GetSnapPointPDF(activeDocumentCanvas, activeDocumentCanvas.ScreenToPDF(value), true, true, false);
            }
        }

        protected BBPointF PDFTempPoint
        {
            get { return m_ptfTemp; }
            set { m_ptfTemp = Redline.Core.UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value, true, true, false); }
        }

        protected BBPointF ScreenTempPoint
        {
            get { return ActiveDocumentCanvas.PDFToScreen(m_ptfTemp); }
            set
            {
                DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
                m_ptfTemp = Redline.Core.UnitsManager.GetSnapPointPDF(activeDocumentCanvas, activeDocumentCanvas.ScreenToPDF(value), true, true, false);
            }
        }

	    protected BBPointF PDFLastPoint
        {
            get { return m_ptfLast; }
            set
            {
                m_ptfLast = Redline.Core.UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value, true, true, false);
            }
        }

        protected BBPointF ScreenLastPoint
        {
            get { return ActiveDocumentCanvas.PDFToScreen(m_ptfLast); }
            set
            {
                DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
                m_ptfLast = Redline.Core.UnitsManager.GetSnapPointPDF(activeDocumentCanvas, activeDocumentCanvas.ScreenToPDF(value), true, true, false);
            }
        }
        #endregion
        #region Ctor
        public SelectLine(string pKey) : base(pKey) {}

        /// <summary>
        /// For the program's tools, which work through the input, units and batch annotation managers they are given.
        /// </summary>
        public SelectLine(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey) {}
        #endregion

		#region AInteraction Members

		/// <summary>
		/// Clears all three points and both flags. It runs after each completed line, so the next
		/// press starts fresh.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
            PDFStartPoint = BBPointF.Empty;
            PDFTempPoint = BBPointF.Empty;
            PDFLastPoint = BBPointF.Empty;
			m_bGettingLine = false;
			m_bSingleClick = false;
		}

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{return true;}

		/// <summary>
		/// While a line is being drawn the canvas auto-pans on mouse movement. Otherwise the base
		/// behaviour applies.
		/// </summary>
		protected internal override AutoPanTypeEnu AutoPan
		{
			get
			{
				if (m_bGettingLine)
					return AutoPanTypeEnu.MouseMove;

				return base.AutoPan;
			}
		}

		public override System.Windows.Forms.Cursor Cursor
		{
			get
			{return CURSOR_CROSSHAIR;}
		}

		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Mouse Functions

		/// <summary>
		/// On a first press the start, end and last points all collapse to the snapped press
		/// position. After a short first click the earlier start is kept and this press only
		/// resumes drawing.
		/// </summary>
		public override void MouseDownLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			if (!m_bSingleClick)
			{
				ScreenStartPoint = new BBPoint(e.X, e.Y);
                PDFTempPoint = PDFStartPoint;
                PDFLastPoint = PDFStartPoint;
			}

			m_bGettingLine = true;
		}

		public override void MouseUpLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

			if (m_bGettingLine)
			{
                pDocumentCanvas.Refresh();

				// With SHIFT held, the end comes from the raw mouse position relative to the
				// start, snapped with the angle from GetShiftPoint, matching what Update shows
				// while dragging.
				if (SHIFTDown)
				{
                    BBPointF p = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
					BBPointF v = PDFStartPoint;
                    PDFVectorDataSnapAngle it;
                    BBPointF p2 = GetShiftPoint(p, v, out it);
                    m_ptfTemp = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, p2, it, true, true, true);
				}
				else
				{
                    ScreenTempPoint = new BBPoint(e.X, e.Y);
				}
			}

            // Example: start at screen (100,100) and release at (104,103) gives differences of 4
            // and 3, both under 6, so the line stays open and m_bSingleClick is set. A release at
            // (100,107) finishes it because the Y difference is 7.
            if (Math.Abs(ScreenStartPoint.X - ScreenTempPoint.X) >= 6f ||
                Math.Abs(ScreenStartPoint.Y - ScreenTempPoint.Y) >= 6f)
            {
                m_bGettingLine = false;

                // Subscribers get screen coordinates, read before Reset clears the points.
                if (OnSelectLine != null)
                    OnSelectLine(ScreenStartPoint, ScreenTempPoint);

                // Reset has to follow the event so the handler still sees the points. The view
                // refresh then removes the dashed line.
                Reset();
                Redline.Core.DoViewRefresh();
            }
            else
            {
                // The next MouseDownLeft sees this flag and keeps the start, so a second click
                // completes the line.
                m_bSingleClick = true;
            }
		}

        public override void MouseMoveLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
        {
            MouseMove(ActiveDocumentCanvas, e, pAnnotation);
        }

		public override void MouseMove(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
            Redline.Core.UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, true, true, true);

            if (m_bGettingLine)
            {
                // Saved so releasing SHIFT can redraw to the real mouse position instead of the
                // constrained end.
                ScreenLastPoint = new BBPoint(e.X, e.Y);
                Update(ScreenLastPoint);
            }
		}
        #endregion

        #region Keyboard

        protected internal override void OnSHIFTDown()
        {
            //Updates to exclude temp point offset.
            Update(ScreenTempPoint);
        }

        protected internal override void OnSHIFTUp()
        {
            //Updates to exclude angle only movement.
            Update(ScreenLastPoint);
        }

        #endregion
        #region Private Helper method

        /// <summary>
        /// Moves the rubber-band end to the given screen point and invalidates only the old and new
        /// line bounding boxes. It does nothing without a document context or when no line is in
        /// progress.
        /// </summary>
        private void Update(BBPointF ptfScreen)
        {
            DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            DocumentContext documentContext = documentCanvas.DocumentContext;
            if (documentContext == null)
            {
                return;
            }

            if (m_bGettingLine)
            {
                BBRectangleF bboxOld = BBRectangleF.Empty;

                BBPointF pointF = PDFStartPoint;
                // With no start yet, the given point becomes both start and end, and nothing is
                // invalidated.
                if (pointF.IsEmpty)
                {
                    ScreenStartPoint = ptfScreen;
                    ScreenTempPoint = ptfScreen;
                    return;
                }
                
                // The old box is taken before the end moves, so the pixels of the previous line
                // get repainted.
                bboxOld = GetBoundingBox(new BBPointF[2] { ScreenStartPoint, ScreenTempPoint });
                
                if (SHIFTDown)
                {
                    BBPointF ptfPDF = documentCanvas.ScreenToPDF(ptfScreen);
                    BBPointF vEnd = PDFStartPoint;
                    PDFVectorDataSnapAngle it;
                    BBPointF p2 = GetShiftPoint(ptfPDF, vEnd, out it);
                    m_ptfTemp = Redline.Core.UnitsManager.GetSnapPointPDF(documentCanvas, p2, it, true, true, true);
                }
                else
                {
                    ScreenTempPoint = ptfScreen;
                }

                //Get the bbox again and invalidate
                BBRectangleF bboxNew = GetBoundingBox(new BBPointF[2] { ScreenStartPoint, ScreenTempPoint });
                Region regionSave = new Region(bboxNew.ToGDI());
                // The old box is added only when the new one does not already cover it, for
                // example when the line gets shorter or turns.
                if (!bboxNew.Contains(bboxOld))
                {
                    regionSave.Union(bboxOld.ToGDI());
                }

                documentCanvas.Invalidate(regionSave);
                // The region holds a GDI resource, so it is disposed as soon as Invalidate has
                // used it.
                regionSave.Dispose();
            }
        }

        #region Paint

        /// <summary>
        /// The snap widget is drawn on every paint. The blue dashed line from start to end is drawn
        /// only while a line is in progress.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            Redline.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

			if (m_bGettingLine)
			{
                using (IPDFPen p = pGraphics.CreatePen(BBColor.Blue))
                {
                    p.SetDashPattern(PDFDashStyle.Custom);
                    pGraphics.DrawLine(p, ScreenStartPoint, ScreenTempPoint);
                }
			}
		}
        #endregion
        #endregion
	}
}
