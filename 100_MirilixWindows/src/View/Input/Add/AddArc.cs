/*
 * Runs the interaction that draws arc markups in two ways: by dragging a rectangle, or by picking
 * three points through an ArcTracker. On a rectangle drag, the corner where the drag started
 * decides which quarter of an ellipse becomes the arc; ProcessArc works this out for both the live
 * preview and the final shape. On the three-point path, the tracker reports a centre, a radius and
 * two angles. Both paths end in CreateArc, which adds the arc to the active page using the
 * temporary arc as a template. Mouse and paint events go to the tracker first, and the rectangle
 * logic runs only when the tracker leaves an event unhandled.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;

using Mirilix.Windows.UI.Utilities;
using Mirilix.Core.Localization;
using DradeZa.Security;
using Mirilix.Framework.View.Input.Select;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.View;

using Revu = Mirilix.Windows.Revu;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;
    /// <summary>
    /// Arc add interaction
    /// </summary>
    public class AddArc : SelectRectangle, Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add.IAddAnnotation
    {
		/// <summary>
        /// Object that helps track 3-point arc
        /// </summary>
		private ArcTracker m_oArcTracker;


		/// <summary>
        /// Initialize the Add Arc interaction
        /// </summary>
        /// <param name="pInputManager">The InputManager</param>
        /// <param name="pUnitsManager">The UnitsManager</param>
        /// <param name="pBatchAnnotationManager">The BatchAnnotationManager</param>
        /// <param name="pKey">The key that identifies this interaction</param>
        public AddArc
        (
            InputManager pInputManager,
            UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager,
            string pKey
        )
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
        {
            // The base SelectRectangle raises OnSelectRectangle when a drag finishes; the tracker
            // raises OnSelectArc when its three-point arc is complete.
            OnSelectRectangle += new SelectRectangleHandler(AddArc_OnSelectRectangle);
			m_oArcTracker = new ArcTracker(this, true, this.InputManager);
			m_oArcTracker.OnSelectArc += new ArcTracker.ArcHandler(m_oArcTracker_OnSelectArc);
        }

        #region Overrides

        /// <summary>
        /// Validate whether this interaction Can be run
        /// </summary>
        /// <param name="pDocSecurityFlags">PDF security flags</param>
        /// <returns>True if the document security permits this interaction</returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Missing flags deny the interaction; otherwise only comment permission is checked.
            if (pDocSecurityFlags == null)
            {
                return false;
            }
            return pDocSecurityFlags.CanComment;
        }

		/// <summary>
		/// This interaction's mouse cursor.
		/// </summary>
		public override Cursor Cursor
		{
			get { return CursorManager.CrossHair; }
		}

        /// <summary>
        /// Get or set the message associated with the interaction.
        /// </summary>
		public override string Message
		{
			get { return CoreLoc.Translated.StrSelectRegionToPlaceArc; }
		}

        // ability to add markups on canvas with 3D content
        public override bool IsMarkupIn3DContent(BBRectangleF pBBox) => true;

        /// <summary>
        /// True if this interaction draws a type of markup on the document.
        /// </summary>
        public override bool IsMarkup
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates if this interaction supports grid snapping
        /// </summary>
        public override bool SupportSnapToGrid
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates if this interaction supports content snapping
        /// </summary>
        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        /// <summary>
        /// Returns false indicating that this interaction does not  
        /// support editing of existing annotations.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When a rectangle is selected the arc is created.
        /// </summary>
        private void AddArc_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            // Snaps both the dragged rectangle and the drag start point before ProcessArc turns
            // them into a quarter-ellipse box and angles. The half-line offset is not applied on
            // this path.
            var lActiveDocumentCanvas = ActiveDocumentCanvas;
            var rPDFRect = UnitsManager.GetSnapRectanglePDF(
                lActiveDocumentCanvas,
                lActiveDocumentCanvas.ScreenToPDF(pRectangle)
            );
            var lStartPoint = UnitsManager.GetSnapPointPDF(
                lActiveDocumentCanvas,
                this.PDFRectangleMousePosition
            );

            float lAngle1, lAngle2;
            ProcessArc(lStartPoint, ref rPDFRect, out lAngle1, out lAngle2);
            CreateArc(rPDFRect, lAngle1, lAngle2, false);
        }

        /// <summary>
        /// Resets the tracker so the next click starts a new arc, then builds a square box around
        /// the centre; for example, centre (100,50) with radius 20 gives the rectangle
        /// (80,30,40,40).
        /// </summary>
        private void m_oArcTracker_OnSelectArc(BBPointF pCenter, float pRadius, float pAngle1, float pAngle2)
        {
            m_oArcTracker.Init();
            var rPDFRect = new BBRectangleF(pCenter.X - pRadius, pCenter.Y - pRadius, pRadius * 2, pRadius * 2);
            CreateArc(rPDFRect, pAngle1, pAngle2, true);
        }

        private void CreateArc(BBRectangleF pRectangle, float pAngle1, float pAngle2, bool pHalfLineOffset)
        {
            var lContext = ActiveDocumentCanvas.DocumentContext;
            // Returns without adding anything when there is no document context.
            if (lContext is null)
            {
                return;
            }
            
            // The temporary arc is passed as the template; the as-cast yields null if the
            // temporary annotation is not an arc.
            var lArc = lContext.ActivePage.Annotations.Add(
                    AnnotationTypeEnu.Arc,
                    Redline.Core.TempAnnotation as AnnotationArc
                ) as AnnotationArc;

            // Only the three-point path grows the box, by half the arc's border width.
            if (pHalfLineOffset)
            {
                pRectangle.Inflate(lArc.BorderWidth / 2, lArc.BorderWidth / 2);
            }

            lArc.SetArc(pRectangle, pAngle1, pAngle2);
            // Rebuild is called only after SetArc has applied the final box and angles.
            lArc.Rebuild();

            // With dynamic defaults on, the new arc becomes the default annotation for later
            // markups.
            if (Revu.Application.DynamicDefault)
            {
                Revu.Application.DefaultsManager.SetDefaultAnnotation(lArc);
            }

            // Outside sticky mode, the new arc is selected and the default interaction takes over.
            // In sticky mode, this interaction stays active, the arc is selected and the view is
            // refreshed.
            if (!this.InputManager.StickyInterractionMode)
            {
                lContext.ActiveAnnotation = lArc;
                this.InputManager.SetDefaultInteraction(false);
            }
            else
            {
                lContext.ActiveAnnotation = lArc;
                (Redline.Core as IRefreshView).DoViewRefresh(lContext.Document, Core.Utilities.GraphicsUtil.RefreshFlags.MarkupNoUpdate);
            }

            // Records which line style item, if any, the new arc's style matches.
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(lArc), lArc, "AddMarkupWithLineStyle");
        }


        /// <summary>
        /// Initializes the AddArc interaction
        /// </summary>
        public override void Init()
        {
			// Clears the tracker's state so the interaction starts with no points picked.
			m_oArcTracker.Init();
        }

        /// <summary>
        /// Left mouse button was pressed over the markup
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="pAnnotation">Annotation that was pressed on or null if none</param>
        public override void MouseDownLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation)
        {
			// The tracker gets the first chance at the click; rectangle selection in the base
			// class runs only when the tracker returns false.
			if (!m_oArcTracker.MouseDownLeft(this.ActiveDocumentCanvas, e, pAnnotation))
			{
				base.MouseDownLeft(e, pAnnotation);
			}
        }

        /// <summary>
        /// Sixteen pixels, scaled for high-DPI screens, used as the inflation value for invalidated
        /// rectangles.
        /// </summary>
        protected override int InvalidRectInflationValue
        {
            get
            {
                return FormsUtil.ScaleUIHiRes(16);
            }
        }


        /// <summary>
        /// Mouse moved over the markup.
        /// </summary>
        /// <param name="pDocumentCanvas">Reference to the document canvas this message originated from</param>
        /// <param name="e">Mouse event argument associated with this message</param>
        /// <param name="pAnnotation">Annotation the mouse is over or null if none</param>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
			// Same order as MouseDownLeft: the tracker first, and the base rectangle tracking only
			// when the tracker declines the move.
			if (!m_oArcTracker.MouseMove(pDocumentCanvas, e, pAnnotation))
			{
				base.MouseMove(pDocumentCanvas, e, pAnnotation);
			}
        }

        /// <summary>
        /// Draw the temporary markup as it is being constructed on screen
        /// </summary>
        /// <param name="pDocumentCanvas">Document canvas to draw the markup on</param>
        /// <param name="pGraphics">Reference to the graphics device</param>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // The snap widget is drawn first, so it still shows when the tracker handles the rest
            // of the painting.
            UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

			// Red with a 1-unit pen is the fallback when there is no temporary arc to supply a
			// colour.
			BBColor lLineColor = BBColor.Red;
			var lAnnotation = Redline.Core.TempAnnotation as AnnotationArc;

			if (lAnnotation != null)
			{
				lLineColor = lAnnotation.Color;
			}

			using (var lPen = pGraphics.CreatePen(lLineColor, 1))
			{
				// A true result means the tracker painted its own preview, and the rectangle
				// preview is skipped.
				if (m_oArcTracker.Paint(pDocumentCanvas, pGraphics, lPen))
				{
					return;
				}

                // While dragging, builds a normalised rectangle from the snapped start and current
                // points; for example, start (10,40) and current (30,20) give (10,20,20,20).
                if (m_bGettingRectangle)
                {
                    var lStartPoint = UnitsManager.GetSnapPointPDF(pDocumentCanvas, PDFRectangleMousePosition);
                    var lTempPoint = UnitsManager.GetSnapPointPDF(pDocumentCanvas, PDFTempPoint);

                    float lAngle1, lAngle2;
                    var lMinX = Math.Min(lStartPoint.X, lTempPoint.X);
                    var lMinY = Math.Min(lStartPoint.Y, lTempPoint.Y);
                    var lWidth = Math.Abs(lStartPoint.X - lTempPoint.X);
                    var lHeight = Math.Abs(lStartPoint.Y - lTempPoint.Y);

                    var lRect = new BBRectangleF(lMinX, lMinY, lWidth, lHeight);
                    // ProcessArc moves and doubles lRect. ArcBuilder then takes its centre, but it
                    // is given the original drag width and height.
                    ProcessArc(lStartPoint, ref lRect, out lAngle1, out lAngle2);
                
                    // Skips drawing when ProcessArc left the angles equal, for example when the
                    // rectangle is empty and both angles stay 0.
                    if (!lRect.IsEmpty && lAngle1 != lAngle2)
                    {
                        var lBuilder = new ArcBuilder(GraphicUtil.FindCenter(lRect), lWidth, lHeight, lAngle1, lAngle2);
                        var lLastPoint = BBPointF.Empty;
                        // The first callback supplies the start point; the second supplies each
                        // cubic segment's two control points and end point. Each segment is drawn
                        // in screen space from the previous end point.
                        lBuilder.BuildPath((BBPointF p1) =>
                        {
                            lLastPoint = pDocumentCanvas.PDFToScreen(p1);
                        }, (BBPointF p2, BBPointF p3, BBPointF p4) =>
                        {
                            var lCurve1 = pDocumentCanvas.PDFToScreen(p2);
                            var lCurve2 = pDocumentCanvas.PDFToScreen(p3);
                            var lLast = pDocumentCanvas.PDFToScreen(p4);
                            pGraphics.DrawBezier(lPen, lLastPoint.X, lLastPoint.Y, lCurve1.X, lCurve1.Y, lCurve2.X, lCurve2.Y, lLast.X, lLast.Y);
                            lLastPoint = lLast;
                        });
                    }
                }
			}
        }

        /// <summary>
        /// Finds the drag-start corner by comparing the start point with the rectangle's X and Y
        /// within 1 unit. It then replaces the rectangle with one twice as wide and tall that has
        /// the start point on an edge midpoint. Example at rotation 0: start (10,40) and rect
        /// (10,20,20,20) match on X but not on Y, giving rect (10,20,40,40) and angles 180 to 270.
        /// </summary>
        private void ProcessArc(BBPointF pStartPoint, ref BBRectangleF pRect, out float pAngle1, out float pAngle2)
		{
			pAngle1 = 0;
			pAngle2 = 0;
			// An empty rectangle leaves both angles at 0 and the rectangle unchanged.
			if (!pRect.IsEmpty)
			{
				var lWidth = pRect.Width;
				var lHeight = pRect.Height;
				// A rotation of 450 is treated as 90. Any other remainder, including negative
				// ones, matches no case and leaves the angles at 0.
				switch (Redline.Core.ActivePage.Rotate % 360)
				{
					case 0:
					case 180:
						// At 0 and 180 degrees, the new box stays centred vertically on the start
						// point: it starts at the start point when the drag began on the left, or
						// ends there when the drag began on the right.
						if (Math.Abs(pStartPoint.X - pRect.X) < 1)
						{
							if (Math.Abs(pStartPoint.Y - pRect.Y) < 1)
							{
								pRect = new BBRectangleF(pStartPoint.X, pStartPoint.Y - lHeight, lWidth * 2, lHeight * 2);
								pAngle1 = 90;
								pAngle2 = 180;
							}
							else
							{
								pRect = new BBRectangleF(pStartPoint.X, pStartPoint.Y - lHeight, lWidth * 2, lHeight * 2);
								pAngle1 = 180;
								pAngle2 = 270;
							}
						}
						else if (Math.Abs(pStartPoint.Y - pRect.Y) < 1)
						{
							pRect = new BBRectangleF(pStartPoint.X - 2 * lWidth, pStartPoint.Y - lHeight, lWidth * 2, lHeight * 2);
							pAngle1 = 0;
							pAngle2 = 90;
						}
						else
						{
							pRect = new BBRectangleF(pStartPoint.X - 2 * lWidth, pStartPoint.Y - lHeight, lWidth * 2, lHeight * 2);
							pAngle1 = 270;
							pAngle2 = 360;
						}
						break;
					case 90:
					case 270:
						// At 90 and 270 degrees, the new box stays centred horizontally on the
						// start point, and the Y check decides whether the box starts or ends at
						// the start point.
						if (Math.Abs(pStartPoint.X - pRect.X) < 1)
						{
							if (Math.Abs(pStartPoint.Y - pRect.Y) < 1)
							{
								pRect = new BBRectangleF(pStartPoint.X - lWidth, pStartPoint.Y, lWidth * 2, lHeight * 2);
								pAngle1 = 270;
								pAngle2 = 360;
							}
							else
							{
								pRect = new BBRectangleF(pStartPoint.X - lWidth, pStartPoint.Y - 2 * lHeight, lWidth * 2, lHeight * 2);
								pAngle1 = 0;
								pAngle2 = 90;
							}
						}
						else
						{
							if (Math.Abs(pStartPoint.Y - pRect.Y) < 1)
							{
								pRect = new BBRectangleF(pStartPoint.X - lWidth, pStartPoint.Y, lWidth * 2, lHeight * 2);
								pAngle1 = 180;
								pAngle2 = 270;
							}
							else
							{
								pRect = new BBRectangleF(pStartPoint.X - lWidth, pStartPoint.Y - 2 * lHeight, lWidth * 2, lHeight * 2);
								pAngle1 = 90;
								pAngle2 = 180;
							}
						}
						break;
				}

			}
		}
		#endregion       

        /// <summary>
        /// Creates a fresh arc on the temporary page only when CheckCleanTempAnnotation returns
        /// true; Rebuild is skipped if the cast produced null.
        /// </summary>
        public void BuildTempAnnotation()
        {            
            if(CheckCleanTempAnnotation<AnnotationArc>())
            {
                Redline.Core.TempAnnotation = 
                    Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Arc, null) as AnnotationArc;
                if (Redline.Core.TempAnnotation != null)
                {
                    Redline.Core.TempAnnotation.Rebuild();
                }
            }
        }

        public bool ShowTempAnnotationInProperties
        {
            get { return true; }
        }
    }
}
