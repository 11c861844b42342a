/*
 * Turns left-button presses, moves and releases on a document canvas into the points of an arc,
 * then paints a live preview and raises OnSelectArc once the arc is fixed. The radius type picks
 * one of two flows: the three-point flow takes three points on the circle, and the other flow
 * takes a centre, a radius point and an end point. All handlers share the three point fields and
 * the state field, and each handler only acts on the states it expects. Init must run before a new
 * arc starts, because it clears the state and sets the flow that MouseDownLeft, MouseMove and
 * Paint branch on.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Windows.UI;

namespace Mirilix.Windows.View.Input
{
	using Redline = Mirilix.Framework.Redline;
	public class ArcTracker 
	{
		#region PublicEnums
		/// <summary>
		/// The values from None to CenterDrag are stored in m_eArcStatus, and the Selecting values
		/// are only ever returned by Status.
		/// </summary>
		public enum ArcCreateStatus
		{
			None,
			Point1,
			Point2,
			Point3,
			Complete,
			CenterDrag,
			SelectingPoint1,
			SelectingPoint2,
			SelectingPoint3,
			SelectingPoint4,
			SelectingAngle
		}
		#endregion

		#region PrivateConstants
		/// <summary>
		/// Largest radius, in PDF units, that TryGetMetrics and the three-point preview accept; a
		/// larger computed centre distance yields no arc.
		/// </summary>
		private const float ARC_LIMIT = 7200;
		#endregion

		#region PrivateVars
		/// <summary>
		/// Supplies the snap settings, the Shift angle snap and the selection pen used by every
		/// handler.
		/// </summary>
		private AInteraction m_oInteraction;
        /// <summary>
        /// When set, the three-point flow ignores a first press made without Alt, and it ignores
        /// any press once the arc is Complete.
        /// </summary>
        private bool m_bRequireAlt;
        /// <summary>
        /// First point on the circle in the three-point flow, and the centre in the other flow.
        /// </summary>
        private BBPointF m_oArcPoint1;
        /// <summary>
        /// Second point on the circle, or the radius point whose distance from the centre sets the
        /// radius.
        /// </summary>
        private BBPointF m_oArcPoint2;
		/// <summary>
		/// Third point on the circle, or the point whose direction from the centre sets the end
		/// angle; set to Empty whenever a new arc starts.
		/// </summary>
		private BBPointF m_oArcPoint3;
		/// <summary>
		/// Raw progress of the tracker, which moves from None through Point1 or Point2 to Point3
		/// and then Complete, with CenterDrag used only by the centre flow.
		/// </summary>
		private ArcCreateStatus m_eArcStatus = ArcCreateStatus.None;
		private RadiusTypeEnum m_eRadiusType = RadiusTypeEnum.ThreePoint;
        readonly InputManager _inputManager;
		#endregion

		#region Events
		public event ArcHandler OnSelectArc;
		#endregion

		#region Delegates

		/// <summary>
		/// In the three-point flow the angles are the degree values chosen by TryGetMetrics; in the
		/// centre flow both angles are passed as 0.
		/// </summary>
		public delegate void ArcHandler(BBPointF pCenter, float pRadius, float pAngle1, float pAngle2);
		#endregion
		
		#region Constructors
		/// <summary>
		/// The tracker starts in None with the three-point type until Init chooses another.
		/// </summary>
		internal ArcTracker(AInteraction pInteraction, bool pRequireAlt, InputManager inputManager)
		{
			this.m_oInteraction = pInteraction;
			this.m_bRequireAlt = pRequireAlt;
			this.FullCircle = false;
			_inputManager = inputManager;
		}
		#endregion

		#region Methods
		internal void Init()
		{
			this.Init(RadiusTypeEnum.ThreePoint);
		}

		/// <summary>
		/// Returning to None makes the next press start a fresh arc, and the type set here decides
		/// how every later event is routed.
		/// </summary>
		internal void Init(RadiusTypeEnum pRadiusType)
		{
			this.m_eArcStatus = ArcCreateStatus.None;
			this.m_eRadiusType = pRadiusType;
			FullCircle = false;
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// The step the user is at: the first point still to pick, the second (also while the
		/// radius is dragged from the centre), the third point on the circle or, from the centre,
		/// the end angle; Complete once the arc is made.
		/// </summary>
		public ArcCreateStatus Status
		{
			get
			{
				switch (this.m_eArcStatus)
				{
					case ArcCreateStatus.None:
						return ArcCreateStatus.SelectingPoint1;
					case ArcCreateStatus.Point1:
					case ArcCreateStatus.Point2:
					case ArcCreateStatus.CenterDrag:
						return ArcCreateStatus.SelectingPoint2;
					case ArcCreateStatus.Point3:
						return this.IsCenterOutward ? ArcCreateStatus.SelectingAngle : ArcCreateStatus.SelectingPoint3;
					default:
						return this.m_eArcStatus;
				}
			}
		}

		/// <summary>
		/// The three-point type picks three points on the circle; the others start at the centre
		/// and take the radius and the end angle.
		/// </summary>
		private bool IsCenterOutward
		{
			get
			{
				return this.m_eRadiusType != RadiusTypeEnum.ThreePoint;
			}
		}
		public BBPointF Point1
		{
			get
			{
				return this.m_oArcPoint1;
			}
		}
		public BBPointF Point2
		{
			get
			{
				return this.m_oArcPoint2;
			}
		}
		public BBPointF Point3
		{
			get
			{
				return this.m_oArcPoint3;
			}
		}
		/// <summary>
		/// Set by MouseUpLeft when the end point snaps onto the radius point, and cleared on each
		/// centre-flow press and on Init; Paint then draws a whole circle.
		/// </summary>
		public bool FullCircle
		{
			get;
			set;
		}
		#endregion

		#region Callbacks
		/// <summary>
		/// Returns false only when the Alt rule of the three-point flow refuses the press;
		/// otherwise the press is consumed.
		/// </summary>
		public bool MouseDownLeft(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			if (!this.IsCenterOutward)
				return MouseDownLeft_ThreePoint(pDocumentCanvas, e, pAnnotation);
			else
				return MouseDownLeft_CenterOutward(pDocumentCanvas, e, pAnnotation);
		}

		public bool MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			if (!this.IsCenterOutward)
				return MouseMove_ThreePoint(pDocumentCanvas, e, pAnnotation);
			else
				return MouseMove_Center(pDocumentCanvas, e, pAnnotation);
		}

		public bool MouseUpLeft(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			// A release right after the centre press, with no drag, moves on to picking the radius
			// point on the next press.
			if (m_eArcStatus == ArcCreateStatus.Point1)
            { 
                m_eArcStatus = ArcCreateStatus.Point2;
            }
			// A release that ends a centre drag treats the drag point as the radius point and
			// falls straight into the completion branch below in the same call.
			if(m_eArcStatus == ArcCreateStatus.CenterDrag)
			{
				m_eArcStatus = ArcCreateStatus.Point3;
			}
			// Only the centre flow finishes on release; in the three-point flow, Point3 is
			// finished by MouseDownLeft_ThreePoint, so this branch just repaints.
			if(this.IsCenterOutward && m_eArcStatus == ArcCreateStatus.Point3)
			{
				float fRadius = GraphicUtil.LineLength(this.m_oArcPoint1, this.m_oArcPoint2);
				
				BBPointF temp;
				// With Shift held, the cursor is first constrained to a snap angle around the
				// centre, and then it is snapped to content, markup and grid.
				if (_inputManager.SHIFTDown)
				{
					BBPointF worldPoint = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
					var basePoint = this.m_oArcPoint1;
					DradeZa.Measurement.Vector.PDFVectorDataSnapAngle snapAngle;
					var shiftPoint = m_oInteraction.GetShiftPoint(worldPoint, basePoint, out snapAngle);

					temp = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, shiftPoint, snapAngle, true, true, true);
				}
				else
				{
					temp = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
				}
				// The end angle is in radians from the centre toward the snapped release point.
				double fAngle = Math.Atan2(temp.Y - this.m_oArcPoint1.Y, temp.X - this.m_oArcPoint1.X);
                // When the release point lands on the radius point, a 0.005 radian nudge keeps the
                // end point apart from the start, and the arc is marked as a full circle.
                if (GraphicUtil.ComparePoints(m_oArcPoint2, temp))
                {
                    fAngle += .005;
                    FullCircle = true;
                }

				// The end point is projected onto the circle. For example, with centre (0,0),
				// radius point (10,0) and release at (0,5), the angle is π/2 and Point3 becomes
				// (0,10).
				double fEndX = this.m_oArcPoint1.X + fRadius * Math.Cos(fAngle);
				double fEndY = this.m_oArcPoint1.Y + fRadius * Math.Sin(fAngle);

				this.m_oArcPoint3 = new BBPointF((float) fEndX, (float) fEndY);
				this.m_eArcStatus = ArcCreateStatus.Complete;
				pDocumentCanvas.Invalidate();
				if (this.OnSelectArc != null)
				{
					// Only the centre and radius are reported in this flow; the start and end
					// angles are left for the caller to read from Point2 and Point3.
					this.OnSelectArc(this.m_oArcPoint1, fRadius, 0, 0);
				}

			    return true;
			}
			else
			{
				pDocumentCanvas.Invalidate();
                return true;
			}
            
		}
		#endregion

		#region PrivateCallbacks
		/// <summary>
		/// Each press stores the next point; the third press completes the arc and raises
		/// OnSelectArc only when TryGetMetrics finds a usable circle.
		/// </summary>
		public bool MouseDownLeft_ThreePoint(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_bRequireAlt)
			{
				// By operator precedence this reads (no Alt and None) or Complete, so with the Alt
				// rule on, a finished arc ignores further presses.
				if (!_inputManager.ALTDown && m_eArcStatus == ArcCreateStatus.None || m_eArcStatus == ArcCreateStatus.Complete)
					return false;
			}
			BBPoint oMousePosition = e.Location.ToBB();
			BBPointF oPoint;
			
			switch (m_eArcStatus)
			{
				// A press in None or Complete starts over with a new first point and skips
				// straight to Point2, so the Point1 state is never used by this flow.
				case ArcCreateStatus.None :
				case ArcCreateStatus.Complete :
					{
						this.m_oArcPoint1 = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(oMousePosition), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
						this.m_oArcPoint3 = BBPointF.Empty;
						this.m_eArcStatus = ArcCreateStatus.Point2;
						break;
					}
				case ArcCreateStatus.Point2 :
					{
						oPoint = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(oMousePosition), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
						// A press on the same spot as the first point is ignored, which leaves the
						// state at Point2.
						if(!GraphicUtil.ComparePoints(m_oArcPoint1, oPoint))
						{
							this.m_oArcPoint2 = oPoint;
							this.m_oArcPoint3 = this.m_oArcPoint2;
							// Point3 starts equal to Point2 so that TryGetMetrics and the preview
							// have no circle until the mouse moves away.
							this.m_eArcStatus = ArcCreateStatus.Point3;						
						}
						break;
					}
				case ArcCreateStatus.Point3 :
					{
						oPoint = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(oMousePosition), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
						// The third point must differ from both earlier points, or no circle could
						// pass through three distinct points.
						if(!GraphicUtil.ComparePoints(m_oArcPoint1, oPoint) && !GraphicUtil.ComparePoints(m_oArcPoint2, oPoint))
						{
							this.m_oArcPoint3 = oPoint;
					
							BBPointF oArcCenter;
							float fRadius;
							float fAngle1;
							float fAngle2;
							// If no centre is found or the radius exceeds ARC_LIMIT, the state
							// stays at Point3 and the user can press again.
							if (this.TryGetMetrics(out oArcCenter, out fRadius, out fAngle1, out fAngle2))
							{
								this.m_eArcStatus = ArcCreateStatus.Complete;
								if (this.OnSelectArc != null)
								{
									this.OnSelectArc(oArcCenter, fRadius, fAngle1, fAngle2);
								}
                                return true;
							}
						}
						break;
					}
			}
			pDocumentCanvas.Invalidate();
		    return true;
		}
		
		/// <summary>
		/// The first press fixes the centre and enters Point1; a drag or a release and second press
		/// then sets the radius point and enters Point3, and MouseUpLeft finishes the arc.
		/// </summary>
		public bool MouseDownLeft_CenterOutward(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			// Each new press clears the full-circle flag, so only the release that follows can set
			// it again.
			FullCircle = false;
			BBPointF oPoint;
			switch (m_eArcStatus)
			{
				case ArcCreateStatus.None:
				case ArcCreateStatus.Complete:
					{
						oPoint = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
						this.m_oArcPoint1 = oPoint;
						// The radius point starts on the centre, which gives a zero radius until
						// the cursor moves.
						this.m_oArcPoint2 = this.m_oArcPoint1;
						this.m_oArcPoint3 = BBPointF.Empty;
						this.m_eArcStatus = ArcCreateStatus.Point1;
						break;
					}
				// Presses in the Point1, Point3 and CenterDrag states change nothing here, and the
				// canvas is only repainted.
				case ArcCreateStatus.Point2:
					{
                        if (_inputManager.SHIFTDown)
                        {
                            BBPointF worldPoint = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                            var basePoint = this.m_oArcPoint1;
                            DradeZa.Measurement.Vector.PDFVectorDataSnapAngle snapAngle;
                            var shiftPoint = m_oInteraction.GetShiftPoint(worldPoint, basePoint, out snapAngle);

                            oPoint = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, shiftPoint, snapAngle, true, true, true);
                        }
                        else
                        {
                            oPoint = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
                        }
						// A radius point on the centre is refused, because it would give a zero
						// radius.
						if (!GraphicUtil.ComparePoints(m_oArcPoint1, oPoint))
						{
							this.m_oArcPoint2 = oPoint;
							this.m_oArcPoint3 = this.m_oArcPoint2;
							this.m_eArcStatus = ArcCreateStatus.Point3;
						}
						break;
					}
			}

			pDocumentCanvas.Invalidate();

		    return true;
		}
		
		/// <summary>
		/// This is the only place that checks the three-point circle; it fails with zeroed outputs
		/// unless the state is Point3 or Complete, the centre exists, Point2 and Point3 differ and
		/// the radius is within ARC_LIMIT.
		/// </summary>
		public bool TryGetMetrics(out BBPointF pCenter, out float pRadius, out float pAngle1, out float pAngle2)
		{
			switch(m_eArcStatus)
			{
				case ArcCreateStatus.Point3:
				case ArcCreateStatus.Complete:
				{
					if(GraphicUtil.ComparePoints(m_oArcPoint2, m_oArcPoint3))
						break;
				
					if(GraphicUtil.ArcCenter(m_oArcPoint1, m_oArcPoint2, m_oArcPoint3, out pCenter))
					{
						// The angles are converted from radians to degrees so that IsAngleBetween
						// and the painter can use them.
						float fFirst   = GraphicUtil.CircleATan(pCenter, m_oArcPoint1) * (float) ((180d / Math.PI));
						float fSecond  = GraphicUtil.CircleATan(pCenter, m_oArcPoint2) * (float) ((180d / Math.PI));
						float fThird   = GraphicUtil.CircleATan(pCenter, m_oArcPoint3) * (float) ((180d / Math.PI));

						pRadius = GraphicUtil.LineLength(m_oArcPoint1, pCenter);
						if (pRadius > ARC_LIMIT)
							break;
					
						// The angles are ordered so that sweeping upward from pAngle1 to pAngle2
						// passes the second point. For example, first 10, third 100 and second 50
						// give (10, 100), while second 200 gives (100, 10), which wraps past 360.
						if (this.IsAngleBetween(fFirst, fThird, fSecond))
						{
							pAngle1 = fFirst;
							pAngle2 = fThird;
						}
						else
						{
							pAngle1 = fThird;
							pAngle2 = fFirst;
						}
						return true;
					}
				
					break;
				}
			}
			
			pCenter = BBPointF.Empty;
			pRadius = 0;
			pAngle1 = 0;
			pAngle2 = 0;
			return false;
		}
		   
		/// <summary>
		/// Returns true when the move belongs to the tracker; states other than Point2 and Point3
		/// are left to the caller.
		/// </summary>
		public bool MouseMove_ThreePoint(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
		    switch (m_eArcStatus)
		    {
		        case ArcCreateStatus.Point2:
		            {
		                if (m_oInteraction.SupportSnapToGrid)
		                {
		                    Redline.Core.UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, true);
		                }
		                return true;
		            }
		        case ArcCreateStatus.Point3:
		            {
		                // The old arc's bounds are collected before Point3 moves, so that the
		                // preview just drawn is erased as well as the new one drawn.
		                System.Drawing.Region oRedrawRegion = null;

		                if (!m_oArcPoint3.IsEmpty)
		                {
		                    BBRectangleF rcBounds = GetArcInvalidateRect();
		                    if (!rcBounds.IsEmpty)
		                    {
		                        oRedrawRegion = new System.Drawing.Region(rcBounds.ToGDI());
		                    }
		                }

		                // The third point follows the snapped cursor, and it is committed only by
		                // the next press.
		                m_oArcPoint3 = Redline.Core.UnitsManager.GetSnapPointPDF(Redline.Core.ActiveDocumentCanvas,
		                                                            pDocumentCanvas.ScreenToPDF(
		                                                                e.Location.ToBB()),
		                                                            m_oInteraction.SupportSnapToContent,
		                                                            m_oInteraction.SupportSnapToMarkup,
		                                                            true);

		                BBRectangleF rcBounds2 = GetArcInvalidateRect();
		                if (!rcBounds2.IsEmpty)
		                {
		                    if (oRedrawRegion != null)
		                    {
		                        oRedrawRegion.Union(rcBounds2.ToGDI());
		                    }
		                    else
		                    {
		                        oRedrawRegion = new System.Drawing.Region(rcBounds2.ToGDI());
		                    }
		                }

		                // The region is disposed as soon as the canvas has been invalidated with
		                // it.
		                if (oRedrawRegion != null)
		                {
		                    pDocumentCanvas.Invalidate(oRedrawRegion);
		                    oRedrawRegion.Dispose();
		                }
		                return true;
		            }
		        default:
		            return false;
		    }

		}
		   
		/// <summary>
		/// Drives the preview of the centre flow. The radius point or the end point follows the
		/// cursor, and the canvas is invalidated around the centre.
		/// </summary>
		public bool MouseMove_Center(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			switch (m_eArcStatus)
			{
				case ArcCreateStatus.Point1:
					{
						var startSnapped = Redline.Core.UnitsManager.GetSnapPointPDF(Redline.Core.ActiveDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, true);
						// The press becomes a drag only after the snapped cursor moves more than
						// 10 PDF units on either axis. For example, centre (100,100) and cursor
						// (105,112) differ by 12 in Y, so the state turns into CenterDrag.
						if (Math.Abs(startSnapped.X - m_oArcPoint1.X) > 10 || Math.Abs(startSnapped.Y - m_oArcPoint1.Y) > 10)
						{
							m_oArcPoint2 = startSnapped;
							m_oArcPoint3 = startSnapped;
							m_eArcStatus = ArcCreateStatus.CenterDrag;
							return true;
						}
						return false;
					}
				case ArcCreateStatus.Point2:
					{
                        if (_inputManager.SHIFTDown)
                        {
                            BBPointF worldPoint = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
                            var basePoint = this.m_oArcPoint1;
                            DradeZa.Measurement.Vector.PDFVectorDataSnapAngle snapAngle;
                            var shiftPoint = m_oInteraction.GetShiftPoint(worldPoint, basePoint, out snapAngle);

                            m_oArcPoint2 = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, shiftPoint, snapAngle, true, true, true);
                        }
                        else
                        {
                            m_oArcPoint2 = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, true);
                        }
						// The rubber-band radius line is repainted inside the box spanned by its
						// two screen ends, grown by 100 pixels on each side.
						BBRectangleF oRedrawRect = GraphicUtil.FindBoundingBoxPoints(pDocumentCanvas.PDFToScreen(m_oArcPoint1), pDocumentCanvas.PDFToScreen(m_oArcPoint2));
						oRedrawRect.Inflate(100, 100);
						pDocumentCanvas.Invalidate(new System.Drawing.Region(oRedrawRect.ToGDI()));
						return true;
					}
				case ArcCreateStatus.Point3:
					{
						if (_inputManager.SHIFTDown)
						{
							BBPointF worldPoint = pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
							var basePoint = this.m_oArcPoint1;
							DradeZa.Measurement.Vector.PDFVectorDataSnapAngle snapAngle;
							var shiftPoint = m_oInteraction.GetShiftPoint(worldPoint, basePoint, out snapAngle);

							m_oArcPoint3 = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, shiftPoint, snapAngle, true, true, true);
						}
						else
						{
							m_oArcPoint3 = Redline.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, true);
						}
						// The repainted square is centred on the centre, with a half-size equal to
						// the longer of the two screen radii plus 100, so the whole circle and its
						// point markers are covered.
						var max = Math.Max(GraphicUtil.LineLength(pDocumentCanvas.PDFToScreen(m_oArcPoint1), pDocumentCanvas.PDFToScreen(m_oArcPoint2)), GraphicUtil.LineLength(pDocumentCanvas.PDFToScreen(m_oArcPoint1), pDocumentCanvas.PDFToScreen(m_oArcPoint3)));
						BBRectangleF oRedrawRect = new BBRectangleF(pDocumentCanvas.PDFToScreen(m_oArcPoint1), new BBSizeF());
						oRedrawRect.Inflate(max, max);
						oRedrawRect.Inflate(100, 100);
						pDocumentCanvas.Invalidate(new System.Drawing.Region(oRedrawRect.ToGDI()));
						return true;
					}
				// While dragging, Point2 and Point3 both follow the cursor, and Paint draws the
				// full circle through that point.
				case ArcCreateStatus.CenterDrag:
					{
						m_oArcPoint3 = m_oArcPoint2 = Redline.Core.UnitsManager.GetSnapPointPDF(Redline.Core.ActiveDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, true);
						var max = Math.Max(GraphicUtil.LineLength(pDocumentCanvas.PDFToScreen(m_oArcPoint1), pDocumentCanvas.PDFToScreen(m_oArcPoint2)), GraphicUtil.LineLength(pDocumentCanvas.PDFToScreen(m_oArcPoint1), pDocumentCanvas.PDFToScreen(m_oArcPoint3)));
						BBRectangleF oRedrawRect = new BBRectangleF(pDocumentCanvas.PDFToScreen(m_oArcPoint1), new BBSizeF());
						oRedrawRect.Inflate(max, max);
						oRedrawRect.Inflate(100, 100);
						pDocumentCanvas.Invalidate(new System.Drawing.Region(oRedrawRect.ToGDI()));
						return true;
                    }
			    default:
			        return false;
			}
		}
		   
		/// <summary>
		/// Draws the in-progress arc in screen space; it returns false only for a three-point state
		/// with nothing to show.
		/// </summary>
		public bool Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, IPDFPen pPen)
		{
			// A magenta pen is used for the cross markers on the picked points.
			IPDFPen oPointPen = pGraphics.CreatePen(PDFColors.Magenta);
			
			switch(m_eRadiusType)
			{
				case RadiusTypeEnum.ThreePoint:
					{
						switch (m_eArcStatus)
						{
							// With only one point picked, just its marker is drawn.
							case ArcCreateStatus.Point2:
								{
									BBPointF oPoint1 = this.m_oArcPoint1;
									this.DrawPoint(pGraphics, oPointPen, pDocumentCanvas.PDFToScreen(oPoint1));
									break;
								}
							case ArcCreateStatus.Point3:
							case ArcCreateStatus.Complete:
								{
									BBPointF oPoint1 = this.m_oArcPoint1;
									BBPointF oPoint2 = this.m_oArcPoint2;
									BBPointF oPoint3 = this.m_oArcPoint3;
									this.DrawPoint(pGraphics, oPointPen, pDocumentCanvas.PDFToScreen(oPoint1));
									this.DrawPoint(pGraphics, oPointPen, pDocumentCanvas.PDFToScreen(oPoint2));
									BBPointF oArcCenter;
									if (GraphicUtil.ArcCenter(oPoint1, oPoint2, oPoint3, out oArcCenter))
									{
										if (GraphicUtil.LineLength(oPoint1, oArcCenter) <= ARC_LIMIT)
										{
											float fFirst = GraphicUtil.CircleATan(oArcCenter, oPoint1) * (float) ((180d / Math.PI));
											float fSecond = GraphicUtil.CircleATan(oArcCenter, oPoint2) * (float) ((180d / Math.PI));
											float fThird = GraphicUtil.CircleATan(oArcCenter, oPoint3) * (float) ((180d / Math.PI));

											// When the second point lies on the upward angle range
											// from first to third, the arc runs that way;
											// otherwise it runs the other way round.
											bool bIsClockwise = this.IsAngleBetween(fFirst, fThird, fSecond);
											BBPointF oCenterEnd = pDocumentCanvas.PDFToScreen(oArcCenter);
											BBPointF oArcCenterScreen = pDocumentCanvas.PDFToScreen(oPoint1);
											BBPointF oCenterHinge = pDocumentCanvas.PDFToScreen(oPoint3);
											// The names are swapped in use: oCenterEnd is the
											// screen centre and oArcCenterScreen is the first
											// point, so this is the screen radius.
											float fArcRadius = GraphicUtil.LineLength(oArcCenterScreen, oCenterEnd);


											IPDFPen oSelectPen = m_oInteraction.GetSelectPen(pGraphics);
											pGraphics.DrawLine(oSelectPen, oCenterEnd, oArcCenterScreen);
											pGraphics.DrawLine(oSelectPen, oCenterEnd, oCenterHinge);
											oSelectPen.Dispose();
											
											var startAngleClock = fFirst;
											float sweepAngleClock;
											// The sweep is positive and wraps past 360 when
											// needed. For example, first 300 and third 30 give 360
											// - 300 + 30 = 90.
											if (bIsClockwise)
											{
												if(fThird > fFirst)
													sweepAngleClock = fThird - fFirst;
												else
													sweepAngleClock = (360 - fFirst + fThird);
											}
											else
											{
												// The sweep is negative otherwise. For example,
												// first 30 and third 300 give -(360 - 300) - 30 =
												// -90.
												if(fThird < fFirst)
													sweepAngleClock = fThird - fFirst;
												else
													sweepAngleClock = (360 - fThird) * -1 - fFirst;
											}
											// The start is measured from the page rotation, and
											// the sweep is negated, so the degrees computed on the
											// PDF points turn the opposite way in the screen
											// drawing.
											startAngleClock = Redline.Core.ActivePage.Rotate - startAngleClock;
											sweepAngleClock *= -1;

											pGraphics.DrawArc(pPen, new BBRectangleF(oCenterEnd.X - fArcRadius, oCenterEnd.Y - fArcRadius, fArcRadius * 2, fArcRadius * 2), startAngleClock, sweepAngleClock);
										}
									}
									break;
								}
							default:
								return false;
						}
						break;
					}
				// The Center and Diameter types share the centre-outward preview; None and Point1
				// draw nothing here.
				case RadiusTypeEnum.Center:
				case RadiusTypeEnum.Diameter:
					{
						switch (m_eArcStatus)
						{
							case ArcCreateStatus.Point2:
								{
									BBPointF oPoint1 = pDocumentCanvas.PDFToScreen(m_oArcPoint1);
									BBPointF oPoint2 = pDocumentCanvas.PDFToScreen(m_oArcPoint2);
									DrawPoint(pGraphics, oPointPen, oPoint1);
									IPDFPen oSelectPen = m_oInteraction.GetSelectPen(pGraphics);
									pGraphics.DrawLine(oSelectPen, oPoint1, oPoint2);
									oSelectPen.Dispose();
									break;
								}
							case ArcCreateStatus.Point3:
							case ArcCreateStatus.Complete:
							case ArcCreateStatus.CenterDrag:
								{
									{
										// Angles are taken at the centre toward the radius point
										// and toward the end-direction point.
										float fFirst = GraphicUtil.CircleATan(m_oArcPoint1, m_oArcPoint2) * (float) ((180d / Math.PI));
										float fSecond = GraphicUtil.CircleATan(m_oArcPoint1, m_oArcPoint3) * (float) ((180d / Math.PI));
										BBPointF oPoint1 = pDocumentCanvas.PDFToScreen(m_oArcPoint1);
										BBPointF oPoint2 = pDocumentCanvas.PDFToScreen(m_oArcPoint2);
										float fRadius = GraphicUtil.LineLength(oPoint2, oPoint1);
										DrawPoint(pGraphics, oPointPen, oPoint1);
										DrawPoint(pGraphics, oPointPen, oPoint2);
										IPDFPen oSelectPen = m_oInteraction.GetSelectPen(pGraphics);
										pGraphics.DrawLine(oSelectPen, oPoint1, oPoint2);

										float fRadius2 = GraphicUtil.LineLength(m_oArcPoint1, m_oArcPoint2);
										// The second guide line ends where the end direction meets
										// the circle, not at the cursor itself.
										double dAngle2 = Math.Atan2(m_oArcPoint3.Y - m_oArcPoint1.Y, m_oArcPoint3.X - m_oArcPoint1.X);
										double dX2 = m_oArcPoint1.X + fRadius2 * Math.Cos(dAngle2);
										double dY2 = m_oArcPoint1.Y + fRadius2 * Math.Sin(dAngle2);
										BBPointF oPoint3 = pDocumentCanvas.PDFToScreen(new BBPointF((float)dX2, (float)dY2));

										pGraphics.DrawLine(oSelectPen, oPoint1, oPoint3);

										float	fStart	= fFirst;
										float	fSweep =  fSecond - fFirst;
										
										// The drawn arc always takes the shorter way round. For
										// example, first 10 and second 350 give a sweep of 340,
										// which becomes -20, and first 350 and second 10 start at
										// 10 with the same -20.
										if (Math.Abs(fSweep) > 180)
										{
											if (fSweep < -180)
											{
												fStart = fSecond;
											}
											fSweep = ((360 - Math.Abs(fSweep))* -1);
										}
										fStart = Redline.Core.ActivePage.Rotate - fStart;
										fSweep *= -1;

										if (fRadius > 0)
										{
											pGraphics.DrawArc(pPen, new BBRectangleF(oPoint1.X - fRadius, oPoint1.Y - fRadius, fRadius * 2, fRadius * 2), fStart, fSweep);
											
											// A whole circle is drawn during a centre drag, and
											// after completion when the release landed on the
											// radius point.
											if (m_eArcStatus == ArcCreateStatus.Complete && FullCircle || m_eArcStatus == ArcCreateStatus.CenterDrag)
											{
												pGraphics.DrawEllipse(pPen, new BBRectangleF(oPoint1.X - fRadius, oPoint1.Y - fRadius, fRadius * 2, fRadius * 2));
											}
										}

										oSelectPen.Dispose();
									}
									break;
								}
						}
						break;
					}
			}

			return true;
		}
		   
		/// <summary>
		/// Draws a 6 by 6 pixel cross centred on the screen point.
		/// </summary>
		private void DrawPoint(APDFGraphics pGraphics, IPDFPen pPen, BBPointF pPoint)
		{
			pGraphics.DrawLine(pPen, pPoint.X - 3, pPoint.Y - 3, pPoint.X + 3, pPoint.Y + 3);
			pGraphics.DrawLine(pPen, pPoint.X - 3, pPoint.Y + 3, pPoint.X + 3, pPoint.Y - 3);
		}
		
		/// <summary>
		/// Returns the screen square around the three-point circle, or Empty when no centre exists;
		/// it always uses the active canvas.
		/// </summary>
		private BBRectangleF GetArcInvalidateRect()
		{
			DocumentCanvas oDocumentCanvas = Redline.Core.ActiveDocumentCanvas;

			BBPointF oArcCenter;
			
			if (GraphicUtil.ArcCenter(m_oArcPoint1, m_oArcPoint2, m_oArcPoint3, out oArcCenter))
			{
				BBPointF oScreenCenter = oDocumentCanvas.PDFToScreen(oArcCenter);

				float fRadius = GraphicUtil.LineLength(oDocumentCanvas.PDFToScreen(m_oArcPoint1), oScreenCenter);

				BBRectangleF rcRedraw = new BBRectangleF(oScreenCenter.X - fRadius, oScreenCenter.Y - fRadius, fRadius * 2, fRadius * 2);

				// The 8 pixel margin on each side keeps the stroke and the point markers inside
				// the repainted area.
				rcRedraw.Inflate(8, 8);
				return rcRedraw;
			}
		
			return BBRectangleF.Empty;
		}

		/// <summary>
		/// The ends of the range are inclusive, and when pAngle1 is greater than pAngle2 the range
		/// wraps through 360. For example, 300 to 30 contains 350 but not 100.
		/// </summary>
		private bool IsAngleBetween(float pAngle1, float pAngle2, float pTestAngle)
		{
			if (pAngle1 > pAngle2)
			{
				return (pTestAngle >= pAngle1)
					|| (pTestAngle <= pAngle2);
				
			}
			else
			{
				return (pTestAngle >= pAngle1)
					&& (pTestAngle <= pAngle2);
			}
		}
		#endregion
	}
}
