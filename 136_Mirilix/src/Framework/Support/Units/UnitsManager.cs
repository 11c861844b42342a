/*
 * Converts lengths between PDF points and the application's chosen unit, picks a ruler painter for
 * that unit, and snaps pointer positions to the page grid, to vector page content or to markup.
 * Every snap entry point follows the same path: skip snapping when there is no document or CTRL is
 * held, round to the grid when grid snapping is on, then let _TrySnap ask the page for a content
 * snap or, failing that, a markup snap. The snap flags and last snap points are shared state.
 * LastSnapPDFPoint, DrawSnapContentWidget and GetSnapContentWidgetRegion read that state, so they
 * reflect whichever snap call ran last.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Framework.View;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.Support.Units
{
	public partial class UnitsManager
	{
		/// <summary>
		/// Each multiplier turns a value in points into the named unit. With 72 points to an inch,
		/// inches use 1/72, picas 1/12, centimeters 2.54/72 and millimeters 25.4/72. Turning units
		/// back into points divides by the same multiplier.
		/// </summary>
		public const float PT_MULT = 1f;

		public const float PC_MULT = 0.083333336f;

		public const float IN_MULT = 0.013888889f;

		public const float CM_MULT = 0.035277776f;

		public const float MM_MULT = 0.35277778f;

		/// <summary>
		/// _TrySnap sets this flag or _markupSnapped, never both, and the snap methods and Reset
		/// clear both when nothing snaps, so at most one is true at a time. The flags decide which
		/// point LastSnapPDFPoint reports and which widget is drawn and invalidated.
		/// </summary>
		private bool _contentSnapped;

		private BBPointF _lastContentSnapPDFPoint = BBPointF.Empty;

		/// <summary>
		/// Holds the guide-points result of the last content snap; when true, DrawSnapContentWidget
		/// fills the widget square red.
		/// </summary>
		private bool _lastContentSnapGuidePoints;

		private bool _markupSnapped;

		private BBPointF _lastMarkupSnapPDFPoint = BBPointF.Empty;

		/// <summary>
		/// Points from TrySnapAnnotation that each get a dashed line drawn from the markup snap
		/// point; Reset sets it to null.
		/// </summary>
		private List<BBPointF> _lastMarkupSnapSegmentPoints;

		/// <summary>
		/// Extra candidate points that only TrySnapAnnotation receives. The caller's list is stored
		/// as given, and Reset or ClearAdditionalSnapPoints sets it back to null.
		/// </summary>
		private List<PolyPointItem> _additionalSnapPoints;

		/// <summary>
		/// Last grid-rounded position in PDF space. Every grid-snapping call writes it, even when a
		/// content or markup snap then wins, but a CTRL-held or document-less call leaves it alone.
		/// </summary>
		private BBPointF _lastSnapGridPDFPoint = BBPointF.Empty;

		/// <summary>
		/// Picks the winning snap: content first, then markup, then the grid point. When nothing
		/// has snapped and no grid point was stored, it returns BBPointF.Empty.
		/// </summary>
		public BBPointF LastSnapPDFPoint
		{
			get
			{
				if (this._contentSnapped)
				{
					return this._lastContentSnapPDFPoint;
				}
				if (this._markupSnapped)
				{
					return this._lastMarkupSnapPDFPoint;
				}
				return this._lastSnapGridPDFPoint;
			}
		}

		/// <summary>
		/// Uses the unit from application preferences.
		/// </summary>
		internal RulerPainter GetRulerPainter(Ruler pOwner)
		{
			return this.GetRulerPainter(APreferences.Keg.ApplicationUnits, pOwner);
		}

		/// <summary>
		/// Inches get the imperial painter, centimeters and millimeters share the metric painter,
		/// and points, picas and any other value fall to the print painter.
		/// </summary>
		internal RulerPainter GetRulerPainter(Mirilix.Types.Core.Enums.UnitsEnu pUnits, Ruler pOwner)
		{
			switch (pUnits)
			{
			case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
				return new ImperialPainter(pOwner);
			case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
			case Mirilix.Types.Core.Enums.UnitsEnu.Millimeters:
				return new MetricPainter(pOwner);
			default:
				return new PrintPainter(pOwner);
			}
		}

		/// <summary>
		/// Inches become points (times 72) and then the current unit. For example, 2 inches with
		/// centimeters selected gives 2 * 72 * 0.035277776 = 5.08.
		/// </summary>
		public float ConvertFromInches(float pValueInches)
		{
			float unitMultiplier = this.GetUnitMultiplier();
			return pValueInches * 72f * unitMultiplier;
		}

		/// <summary>
		/// Reads the unit from application preferences at each call, so a change of preference
		/// takes effect on the next conversion.
		/// </summary>
		public float GetUnitMultiplier()
		{
			return this.GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
		}

		/// <summary>
		/// The literals match the *_MULT constants above. Any enum value not listed falls back to
		/// the inches multiplier.
		/// </summary>
		public float GetUnitMultiplier(Mirilix.Types.Core.Enums.UnitsEnu pUnits)
		{
			switch (pUnits)
			{
			case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
				return 0.013888889f;
			case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
				return 0.035277776f;
			case Mirilix.Types.Core.Enums.UnitsEnu.Millimeters:
				return 0.35277778f;
			case Mirilix.Types.Core.Enums.UnitsEnu.Points:
				return 1f;
			case Mirilix.Types.Core.Enums.UnitsEnu.Picas:
				return 0.083333336f;
			}
			return 0.013888889f;
		}

		/// <summary>
		/// Multiplies by the current unit's multiplier. For example, 36 points in inches gives 36 *
		/// 0.013888889 = 0.5.
		/// </summary>
		public float ConvertPointsToUnits(float pPoints)
		{
			return pPoints * this.GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
		}

		public float ConvertPointsToUnits(Mirilix.Types.Core.Enums.UnitsEnu pUnits, float pPoints)
		{
			return pPoints * this.GetUnitMultiplier(pUnits);
		}

		/// <summary>
		/// Divides by the multiplier, the inverse of ConvertPointsToUnits. For example, 0.5 inch
		/// gives 0.5 / 0.013888889 = 36 points.
		/// </summary>
		public float ConvertUnitsToPoints(float pUnits)
		{
			return pUnits / this.GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
		}

		public float ConvertUnitsToPoints(Mirilix.Types.Core.Enums.UnitsEnu pUnits, float pValue)
		{
			return pValue / this.GetUnitMultiplier(pUnits);
		}

		/// <summary>
		/// The widget region is taken before the flags are cleared, because
		/// GetSnapContentWidgetRegion builds it from those flags and would return null afterwards.
		/// The grid point is cleared even when nothing had snapped.
		/// </summary>
		public void Reset(DocumentCanvas pDocumentCanvas)
		{
			if (this._contentSnapped || this._markupSnapped)
			{
				pDocumentCanvas.Invalidate(this.GetSnapContentWidgetRegion(pDocumentCanvas));
				this._contentSnapped = false;
				this._lastContentSnapPDFPoint = BBPointF.Empty;
				this._lastContentSnapGuidePoints = false;
				this._markupSnapped = false;
				this._lastMarkupSnapPDFPoint = BBPointF.Empty;
				this._lastMarkupSnapSegmentPoints = null;
				this._additionalSnapPoints = null;
			}
			this._lastSnapGridPDFPoint = BBPointF.Empty;
		}

		/// <summary>
		/// Draws only what the last snap call recorded, using the canvas transform at paint time.
		/// If the view changed since the snap, the widget moves with the PDF point.
		/// </summary>
		public void DrawSnapContentWidget(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			if (this._contentSnapped)
			{
				// The widget is drawn one pixel right and down of the rounded point, which the
				// 2-pixel inflation in GetSnapContentWidgetRegion still covers.
				BBPoint bbpoint = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastContentSnapPDFPoint));
				bbpoint.X++;
				bbpoint.Y++;
				BBRectangle bbrectangle = new BBRectangle(bbpoint.X - 5, bbpoint.Y - 5, 10, 10);
				// The smoothing mode is saved here and restored at the end so the caller's
				// graphics state is left as it was.
				PDFSmoothingMode smoothingMode = pGraphics.SmoothingMode;
				pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
				BBRectangle bbrectangle2 = bbrectangle;
				// The black outline sits one pixel inside the colored frame.
				bbrectangle2.Inflate(-1, -1);
				IPDFPen blackPen = pGraphics.CreatePen(PDFColors.Black);
				pGraphics.DrawRectangle(blackPen, bbrectangle2);
				blackPen.Dispose();
				// The red fill covers the whole 10x10 square and is painted after the black
				// outline, so it hides that outline.
				if (this._lastContentSnapGuidePoints)
				{
					IPDFBrush redBrush = pGraphics.CreateBrush(PDFColors.Red);
					pGraphics.FillRectangle(redBrush, bbrectangle);
					redBrush.Dispose();
				}
				float width = 1f;
				IPDFPen ipdfpen = pGraphics.CreatePen(APreferences.Keg.SnapColor, width);
				// The top edge starts one pixel left of the square so its corner joins the left
				// edge.
				pGraphics.DrawLine(ipdfpen, (float)(bbrectangle.Left - 1), (float)bbrectangle.Top, (float)bbrectangle.Right, (float)bbrectangle.Top);
				pGraphics.DrawLine(ipdfpen, (float)bbrectangle.Right, (float)bbrectangle.Top, (float)bbrectangle.Right, (float)bbrectangle.Bottom);
				pGraphics.DrawLine(ipdfpen, (float)bbrectangle.Right, (float)bbrectangle.Bottom, (float)bbrectangle.Left, (float)bbrectangle.Bottom);
				pGraphics.DrawLine(ipdfpen, (float)bbrectangle.Left, (float)bbrectangle.Bottom, (float)bbrectangle.Left, (float)bbrectangle.Top);
				// Four crosshair arms run from the frame toward the center and stop short of it,
				// leaving a gap around the snap point.
				pGraphics.DrawLine(ipdfpen, (float)bbpoint.X, (float)(bbpoint.Y - 5), (float)bbpoint.X, (float)(bbpoint.Y - 2));
				pGraphics.DrawLine(ipdfpen, (float)(bbpoint.X + 1), (float)bbpoint.Y, (float)(bbpoint.X + 5), (float)bbpoint.Y);
				pGraphics.DrawLine(ipdfpen, (float)bbpoint.X, (float)(bbpoint.Y + 1), (float)bbpoint.X, (float)(bbpoint.Y + 5));
				pGraphics.DrawLine(ipdfpen, (float)(bbpoint.X - 2), (float)bbpoint.Y, (float)(bbpoint.X - 5), (float)bbpoint.Y);
				ipdfpen.Dispose();
				pGraphics.SmoothingMode = smoothingMode;
			}
			if (this._markupSnapped)
			{
				// Draws a dashed line, 3 on and 2 off, from the markup snap point to each stored
				// segment point.
				PDFSmoothingMode smoothingMode2 = pGraphics.SmoothingMode;
				pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
				BBPoint bbpoint2 = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastMarkupSnapPDFPoint));
				IPDFPen ipdfpen2 = pGraphics.CreatePen(APreferences.Keg.SnapColor, 1f);
				ipdfpen2.SetDashPattern(new float[]
				{
					3f,
					2f
				});
				foreach (BBPointF pdfpoint in this._lastMarkupSnapSegmentPoints)
				{
					BBPoint bbpoint3 = BBPoint.Round(pDocumentCanvas.PDFToScreen(pdfpoint));
					pGraphics.DrawLine(ipdfpen2, bbpoint2, bbpoint3);
				}
				ipdfpen2.Dispose();
				pGraphics.SmoothingMode = smoothingMode2;
			}
		}

		/// <summary>
		/// The region must cover everything DrawSnapContentWidget paints so that invalidating it
		/// erases the old widget. The content square is grown by 2 pixels, and each markup line's
		/// bounding box by 6. It returns null when nothing has snapped, and callers check for that
		/// before using it.
		/// </summary>
		public Region GetSnapContentWidgetRegion(DocumentCanvas pDocumentCanvas)
		{
			Region result = null;
			if (this._contentSnapped)
			{
				BBPoint bbpoint = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastContentSnapPDFPoint));
				BBRectangle bbrectangle = new BBRectangle(bbpoint.X - 5, bbpoint.Y - 5, 10, 10);
				bbrectangle.Inflate(2, 2);
				result = new Region(bbrectangle.ToGDI());
			}
			// The null check guards the loop for the case where a markup snap returned no segment
			// points.
			if (this._markupSnapped && this._lastMarkupSnapSegmentPoints != null)
			{
				BBPoint bbpoint2 = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastMarkupSnapPDFPoint));
				foreach (BBPointF pdfpoint in this._lastMarkupSnapSegmentPoints)
				{
					BBPoint bbpoint3 = BBPoint.Round(pDocumentCanvas.PDFToScreen(pdfpoint));
					BBRectangle bbrectangle2 = GraphicUtil.FindBoundingBoxPoints(new BBPoint[]
					{
						bbpoint2,
						bbpoint3
					});
					bbrectangle2.Inflate(6, 6);
					if (result == null)
					{
						result = new Region(bbrectangle2.ToGDI());
					}
					else
					{
						// Union merges each line's box into one region so the caller makes a
						// single Invalidate call.
						result.Union(bbrectangle2.ToGDI());
					}
				}
			}
			return result;
		}

		/// <summary>
		/// True when either content or markup snapping is on, by preference or by an override.
		/// </summary>
		private bool _usingSnapping
		{
			get
			{
				return this._usingContentSnapping || this._usingMarkupSnapping;
			}
		}

		private bool _usingContentSnapping
		{
			get
			{
				// The container override can turn on content snapping even when the preference is
				// off.
				return APreferences.Keg.SnapToContent || Redline.Core.Container.SnapToContentOverride;
			}
		}

		private bool _usingMarkupSnapping
		{
			get
			{
				// The current interaction's override can turn on markup snapping even when the
				// preference is off.
				return APreferences.Keg.SnapToMarkup || Redline.Core.InputManager.CurrentInteraction.SnapToMarkupOverride;
			}
		}

		/// <summary>
		/// Read from the current interaction at each use, so the type follows whatever interaction
		/// is active.
		/// </summary>
		private SnapData.SnapTypeEnum _snapTypeMarkup
		{
			get
			{
				return Redline.Core.InputManager.CurrentInteraction.SnapToMarkupType;
			}
		}

		/// <summary>
		/// The list is kept by reference until cleared, so later changes the caller makes to it are
		/// seen by later snaps.
		/// </summary>
		public void SetAdditionalSnapPoints(List<PolyPointItem> pPoints)
		{
			this._additionalSnapPoints = pPoints;
		}

		public void ClearAdditionalSnapPoints()
		{
			this._additionalSnapPoints = null;
		}

		/// <summary>
		/// Clears only the grid point; the content and markup snap state stay as they are.
		/// </summary>
		public void ClearLastSnapGridPoint()
		{
			this._lastSnapGridPDFPoint = BBPointF.Empty;
		}

		/// <summary>
		/// The grid spacing preference is in application units. For example, 0.5 with inches
		/// selected gives 36 points. The grid formulas divide by this value, so it must be nonzero.
		/// </summary>
		public float GridSpacingInPoints
		{
			get
			{
				return this.ConvertUnitsToPoints(APreferences.Keg.GridSpacing);
			}
		}

		/// <summary>
		/// Convenience overload that drops the pIsCenter result and uses the default center point.
		/// </summary>
		private bool _TrySnap(Page pPage, bool pContentSnapping, bool pMarkupSnapping, BBPointF pSourcePDFPoint, BBPointF pSnapPDFPoint, PDFVectorDataSnapAngle pSnapAngle, int pRotate, float pWidgetSize, float pScale)
		{
			return this._TrySnap(pPage, pContentSnapping, pMarkupSnapping, pSourcePDFPoint, pSnapPDFPoint, pSnapAngle, pRotate, pWidgetSize, pScale, out _);
		}

		/// <summary>
		/// pIsCenter tells whether the markup snap landed on pCenterPoint, the center of the markup
		/// being moved; a content snap leaves it false.
		/// </summary>
		private bool _TrySnap(Page pPage, bool pContentSnapping, bool pMarkupSnapping, BBPointF pSourcePDFPoint, BBPointF pSnapPDFPoint, PDFVectorDataSnapAngle pSnapAngle, int pRotate, float pWidgetSize, float pScale, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
		{
			pIsCenter = false;
			bool useContentSnapping = this._usingContentSnapping && pContentSnapping;
			bool useMarkupSnapping = this._usingMarkupSnapping && pMarkupSnapping;
			// Markup segments are passed to the content search only for the Markup snap type.
			// Other markup types are handled by TrySnapAnnotation.
			bool pIncludeSegments = useMarkupSnapping && this._snapTypeMarkup == SnapData.SnapTypeEnum.Markup;
			BBPointF pSnapResult;
			bool pGuidePoints;
			// Content snapping is tried first. When it succeeds, markup snapping is not attempted
			// for this call.
			if (pPage.TrySnapContent(pSourcePDFPoint, pSnapAngle, useContentSnapping, pIncludeSegments, pRotate, pWidgetSize, pScale, out pSnapResult, out pGuidePoints))
			{
				// The flags are set so that only one is true, which LastSnapPDFPoint and the
				// widget code rely on.
				this._markupSnapped = false;
				this._contentSnapped = true;
				this._lastContentSnapPDFPoint = pSnapResult;
				this._lastContentSnapGuidePoints = pGuidePoints;
				return true;
			}
			List<BBPointF> list = null;
			// TrySnapAnnotation gets the raw pointer point and the grid-rounded point, along with
			// any additional snap points. pIsCenter is written only here.
			if (useMarkupSnapping && pPage.TrySnapAnnotation(this._snapTypeMarkup, pSnapAngle, this._additionalSnapPoints, pSourcePDFPoint, pSnapPDFPoint, pWidgetSize, out pSnapResult, out list, out pIsCenter, pCenterPoint))
			{
				this._contentSnapped = false;
				this._markupSnapped = true;
				this._lastMarkupSnapPDFPoint = pSnapResult;
				this._lastMarkupSnapSegmentPoints = list;
				return true;
			}
			// On failure the flags are left untouched, and each caller clears them itself.
			return false;
		}

		/// <summary>
		/// Passes no content or markup permission, so only grid snapping, when its preference is
		/// on, can change the point, and nothing is invalidated.
		/// </summary>
		public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint)
		{
			return this.GetSnapPointPDF(pDocumentCanvas, pPoint, PDFVectorDataSnapAngle.None, false, false, false);
		}

		public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
		{
			return this.GetSnapPointPDF(pDocumentCanvas, pPoint, PDFVectorDataSnapAngle.None, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
		}

		public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
		{
			return this.GetSnapPointPDF(pDocumentCanvas, pPoint, pSnapAngle, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate, out _);
		}

		public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
		{
			return this.GetSnapPointPDF(pDocumentCanvas, pPoint, PDFVectorDataSnapAngle.None, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate, out pIsCenter, pCenterPoint);
		}

		/// <summary>
		/// Returns the pointer point in PDF space after grid rounding and, when allowed, a content
		/// or markup snap, which takes precedence over the grid result. With pInvalidate, the old
		/// and new widget areas are repainted.
		/// </summary>
		public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
		{
			pIsCenter = false;
			Region region = null;
			// The region is captured before snapping so the old widget area is repainted even if
			// this call snaps elsewhere or not at all.
			if (pInvalidate)
			{
				region = this.GetSnapContentWidgetRegion(pDocumentCanvas);
			}
			BBPointF result;
			try
			{
				DocumentContext documentContext = pDocumentCanvas.DocumentContext;
				// With CTRL held, or with no document, the point comes back unchanged and no
				// stored snap state is touched.
				if (documentContext == null || Redline.Core.InputManager.CTRLDown)
				{
					result = pPoint;
				}
				else
				{
					Page activePage = documentContext.ActivePage;
					BBPointF bbpointF = pPoint;
					if (APreferences.Keg.SnapToGrid)
					{
						float gridSpacing = this.GridSpacingInPoints;
						BBRectangleF mediaBox = activePage.CropBox;
						float pageHeight;
						float pageWidth;
						float offsetX;
						float offsetY;
						// For rotations 0, 180 and 270, the grid is offset so that its lines line
						// up with the page edge named in each case; for 90 and any other value, it
						// starts at the crop box corner.
						switch (activePage.Rotate % 360)
						{
						case 0:
							pageHeight = (float)activePage.Height;
							offsetX = 0f;
							// Places a grid line one spacing beyond the last whole cell measured
							// from the page top. For example, with height 792 and spacing 10: 792
							// - 790 - 10 = -8, so lines fall at ..., 92, 102, 112.
							offsetY = pageHeight - (float)((int)(pageHeight / gridSpacing) * gridSpacing) - gridSpacing;
							break;
						case 90:
							offsetX = 0f;
							offsetY = 0f;
							break;
						case 180:
							pageWidth = (float)activePage.Width;
							offsetX = pageWidth - (float)((int)(pageWidth / gridSpacing) * gridSpacing) - gridSpacing;
							offsetY = 0f;
							break;
						case 270:
							pageWidth = (float)activePage.Width;
							pageHeight = (float)activePage.Height;
							offsetX = pageWidth - (float)((int)(pageWidth / gridSpacing) * gridSpacing) - gridSpacing;
							offsetY = pageHeight - (float)((int)(pageHeight / gridSpacing) * gridSpacing) - gridSpacing;
							break;
						default:
							offsetX = 0f;
							offsetY = 0f;
							break;
						}
						// Adds half a spacing and truncates to round to the nearest grid line. For
						// example, with spacing 10, Y 103, crop Y 0 and offset -8: (103 + 8 + 5) /
						// 10 = 11.6 truncates to 11, and 110 - 8 gives 102.
						float snappedX = (float)((int)((pPoint.X - mediaBox.X - offsetX + gridSpacing / 2f) / gridSpacing) * gridSpacing) + offsetX + mediaBox.X;
						float snappedY = (float)((int)((pPoint.Y - mediaBox.Y - offsetY + gridSpacing / 2f) / gridSpacing) * gridSpacing) + offsetY + mediaBox.Y;
						bbpointF = new BBPointF(snappedX, snappedY);
						this._lastSnapGridPDFPoint = bbpointF;
					}
					if (pAllowSnapContent || pAllowSnapToMarkup)
					{
						// The raw pPoint is the search source and bbpointF is the grid-rounded
						// candidate. The widget size passed is the document scale times
						// BaseScaleX.
						if (this._usingSnapping && this._TrySnap(activePage, pAllowSnapContent, pAllowSnapToMarkup, pPoint, bbpointF, pSnapAngle, documentContext.Rotation, documentContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX, out pIsCenter, pCenterPoint))
						{
							if (pInvalidate)
							{
								// After a snap the new widget area is joined to the old one, and
								// the temporary region is disposed once it has been merged.
								Region snapContentWidgetRegion = this.GetSnapContentWidgetRegion(pDocumentCanvas);
								if (region == null)
								{
									region = snapContentWidgetRegion;
								}
								else
								{
									region.Union(snapContentWidgetRegion);
									snapContentWidgetRegion.Dispose();
								}
							}
							if (this._contentSnapped)
							{
								result = this._lastContentSnapPDFPoint;
								return result;
							}
							result = this._lastMarkupSnapPDFPoint;
							return result;
						}
					}
					// Clearing the flags when nothing snaps hides the widget on the next paint,
					// and the old region captured above erases it.
					this._contentSnapped = false;
					this._markupSnapped = false;
					result = bbpointF;
				}
			}
			finally
			{
				// Invalidation runs in finally so that the early returns after a successful snap
				// still repaint and dispose the region.
				if (pInvalidate && region != null)
				{
					pDocumentCanvas.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Passes no content or markup permission, so only the grid can move the corners.
		/// </summary>
		public BBRectangleF GetSnapRectanglePDF(DocumentCanvas pDocumentCanvas, BBRectangleF pRectangle)
		{
			return this.GetSnapRectanglePDF(pDocumentCanvas, pRectangle, false, false, false);
		}

		public BBRectangleF GetSnapRectanglePDF(DocumentCanvas pDocumentCanvas, BBRectangleF pRectangle, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
		{
			DocumentContext documentContext = pDocumentCanvas.DocumentContext;
			if (documentContext == null || Redline.Core.InputManager.CTRLDown)
			{
				return pRectangle;
			}
			// The two opposite corners are snapped by separate calls, so the flags checked below
			// come from the second corner's call.
			BBPointF pPoint = this.GetSnapPointPDF(pDocumentCanvas, pRectangle.Location, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
			BBPointF pPoint2 = this.GetSnapPointPDF(pDocumentCanvas, new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height), pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
			// When the grid is off and no snap happened, the original rectangle comes back
			// exactly, without rebuilding it.
			if (!APreferences.Keg.SnapToGrid && !this._contentSnapped && !this._markupSnapped)
			{
				return pRectangle;
			}
			// The rectangle is rebuilt with Min and Abs so that it keeps a positive size even if
			// snapping swapped the corners' order.
			float x = Math.Min(pPoint.X, pPoint2.X);
			float y = Math.Min(pPoint.Y, pPoint2.Y);
			return new BBRectangleF(x, y, Math.Abs(pPoint.X - pPoint2.X), Math.Abs(pPoint.Y - pPoint2.Y));
		}

		public BBPoint GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPoint pPoint)
		{
			return this.GetSnapPointScreen(pDocumentCanvas, pPoint, false, false, false);
		}

		/// <summary>
		/// Same flow as the PDF version, but the grid is laid out in screen pixels and the result
		/// is whole pixels.
		/// </summary>
		public BBPoint GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPoint pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
		{
			Region region = null;
			if (pInvalidate)
			{
				region = this.GetSnapContentWidgetRegion(pDocumentCanvas);
			}
			BBPoint result;
			try
			{
				DocumentContext documentContext = pDocumentCanvas.DocumentContext;
				if (documentContext == null || Redline.Core.InputManager.CTRLDown)
				{
					result = pPoint;
				}
				else
				{
					BBPoint bbpoint = pPoint;
					if (APreferences.Keg.SnapToGrid)
					{
						// For 90 and 270 degrees, the page width and height are swapped so that
						// they match the rotated on-screen page.
						float scaledWidth = documentContext.GetScaledWidth();
						float scaledHeight = documentContext.GetScaledHeight();
						float originX = documentContext.Offset.X;
						float originY = documentContext.Offset.Y;
						float pageWidth;
						float pageHeight;
						switch (documentContext.Rotation % 360)
						{
						case 90:
						case 270:
							pageWidth = (float)documentContext.ActivePage.Height;
							pageHeight = (float)documentContext.ActivePage.Width;
							break;
						default:
							pageWidth = (float)documentContext.ActivePage.Width;
							pageHeight = (float)documentContext.ActivePage.Height;
							break;
						}
						float pointSpacing = this.GridSpacingInPoints;
						float columnCount = pageWidth / pointSpacing;
						float rowCount = pageHeight / pointSpacing;
						// Cell size in pixels is the scaled width divided by the column count. For
						// example, a 612-point page shown 1224 pixels wide with 72-point spacing
						// gives 8.5 columns and 144-pixel cells, so 8 whole cells span 1152 pixels
						// and the remainder is 72.
						float cellSize = scaledWidth / (pageWidth / pointSpacing);
						float wholeCellsWidth = (float)((int)columnCount) * cellSize;
						float wholeCellsHeight = (float)((int)rowCount) * cellSize;
						float remainderX = scaledWidth - wholeCellsWidth;
						float remainderY = scaledHeight - wholeCellsHeight;
						// For some rotations, the grid origin moves by the leftover partial cell
						// so the grid stays anchored to the page edge named in each case.
						switch (documentContext.Rotation % 360)
						{
						case 90:
							originX += remainderX;
							break;
						case 180:
							originX += remainderX;
							originY += remainderY;
							break;
						case 270:
							originY += remainderY;
							break;
						}
						int snappedX;
						// Two branches round to the nearest cell on both sides of the origin,
						// because the int cast truncates toward zero. With origin 100 and cell 20:
						// X 115 gives 1.25 truncated to 1, so 120; X 85 gives -1.25 truncated to
						// -1, so 80.
						if ((float)pPoint.X > originX)
						{
							snappedX = (int)((float)((int)(((float)pPoint.X - originX + cellSize / 2f) / cellSize)) * cellSize + originX);
						}
						else
						{
							snappedX = (int)((float)((int)(((float)pPoint.X - originX + -(cellSize / 2f)) / cellSize)) * cellSize + originX);
						}
						int snappedY;
						if ((float)pPoint.Y > originY)
						{
							snappedY = (int)((float)((int)(((float)pPoint.Y - originY + cellSize / 2f) / cellSize)) * cellSize + originY);
						}
						else
						{
							snappedY = (int)((float)((int)(((float)pPoint.Y - originY + -(cellSize / 2f)) / cellSize)) * cellSize + originY);
						}
						bbpoint = new BBPoint(snappedX, snappedY);
						// The grid result is stored in PDF space so that LastSnapPDFPoint is
						// independent of the view.
						this._lastSnapGridPDFPoint = pDocumentCanvas.ScreenToPDF(bbpoint);
					}
					if (pAllowSnapContent || pAllowSnapToMarkup)
					{
						if (this._usingSnapping)
						{
							Page activePage = documentContext.ActivePage;
							// The raw pointer and the grid point are converted to PDF space,
							// because the page snap searches work there.
							if (this._TrySnap(activePage, pAllowSnapContent, pAllowSnapToMarkup, pDocumentCanvas.ScreenToPDF(pPoint), pDocumentCanvas.ScreenToPDF(bbpoint), PDFVectorDataSnapAngle.None, documentContext.Rotation, documentContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
							{
								if (pInvalidate)
								{
									Region snapContentWidgetRegion = this.GetSnapContentWidgetRegion(pDocumentCanvas);
									if (region == null)
									{
										region = snapContentWidgetRegion;
									}
									else
									{
										region.Union(snapContentWidgetRegion);
										snapContentWidgetRegion.Dispose();
									}
								}
								if (this._contentSnapped)
								{
									// PDF snap points are rounded to the nearest pixel because
									// this overload returns integer coordinates.
									result = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastContentSnapPDFPoint));
									return result;
								}
								result = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastMarkupSnapPDFPoint));
								return result;
							}
						}
					}
					this._contentSnapped = false;
					this._markupSnapped = false;
					result = bbpoint;
				}
			}
			finally
			{
				if (pInvalidate && region != null)
				{
					pDocumentCanvas.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		public BBPointF GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPointF pPoint)
		{
			return this.GetSnapPointScreen(pDocumentCanvas, pPoint, false, false, false);
		}

		public BBPointF GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
		{
			return this.GetSnapPointScreen(pDocumentCanvas, pPoint, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate, out _);
		}

		/// <summary>
		/// Same as the integer version, but the grid result keeps fractional pixels and the snap
		/// result is not rounded.
		/// </summary>
		public BBPointF GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
		{
			pIsCenter = false;
			Region region = null;
			if (pInvalidate)
			{
				region = this.GetSnapContentWidgetRegion(pDocumentCanvas);
			}
			BBPointF result;
			try
			{
				DocumentContext documentContext = pDocumentCanvas.DocumentContext;
				if (documentContext == null || Redline.Core.InputManager.CTRLDown)
				{
					result = pPoint;
				}
				else
				{
					BBPointF bbpointF = pPoint;
					if (APreferences.Keg.SnapToGrid)
					{
						float scaledWidth = documentContext.GetScaledWidth();
						float scaledHeight = documentContext.GetScaledHeight();
						float originX = documentContext.Offset.X;
						float originY = documentContext.Offset.Y;
						float pageWidth;
						float pageHeight;
						switch (documentContext.Rotation % 360)
						{
						case 90:
						case 270:
							pageWidth = (float)documentContext.ActivePage.Height;
							pageHeight = (float)documentContext.ActivePage.Width;
							break;
						default:
							pageWidth = (float)documentContext.ActivePage.Width;
							pageHeight = (float)documentContext.ActivePage.Height;
							break;
						}
						float pointSpacing = this.GridSpacingInPoints;
						float columnCount = pageWidth / pointSpacing;
						float rowCount = pageHeight / pointSpacing;
						float cellSize = scaledWidth / (pageWidth / pointSpacing);
						float wholeCellsWidth = (float)((int)columnCount) * cellSize;
						float wholeCellsHeight = (float)((int)rowCount) * cellSize;
						float remainderX = scaledWidth - wholeCellsWidth;
						float remainderY = scaledHeight - wholeCellsHeight;
						switch (documentContext.Rotation % 360)
						{
						case 90:
							originX += remainderX;
							break;
						case 180:
							originX += remainderX;
							originY += remainderY;
							break;
						case 270:
							originY += remainderY;
							break;
						}
						float snappedX;
						if (pPoint.X > originX)
						{
							snappedX = (float)((int)((pPoint.X - originX + cellSize / 2f) / cellSize) * cellSize + originX);
						}
						else
						{
							snappedX = (float)((int)((pPoint.X - originX + -(cellSize / 2f)) / cellSize) * cellSize + originX);
						}
						float snappedY;
						if (pPoint.Y > originY)
						{
							snappedY = (float)((int)((pPoint.Y - originY + cellSize / 2f) / cellSize) * cellSize + originY);
						}
						else
						{
							snappedY = (float)((int)((pPoint.Y - originY + -(cellSize / 2f)) / cellSize) * cellSize + originY);
						}
						bbpointF = new BBPointF(snappedX, snappedY);
						this._lastSnapGridPDFPoint = pDocumentCanvas.ScreenToPDF(bbpointF);
					}
					if (pAllowSnapContent || pAllowSnapToMarkup)
					{
						if (this._usingSnapping)
						{
							Page activePage = documentContext.ActivePage;
							if (this._TrySnap(activePage, pAllowSnapContent, pAllowSnapToMarkup, pDocumentCanvas.ScreenToPDF(pPoint), pDocumentCanvas.ScreenToPDF(bbpointF), PDFVectorDataSnapAngle.None, documentContext.Rotation, documentContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX, out pIsCenter, pCenterPoint))
							{
								if (pInvalidate)
								{
									Region snapContentWidgetRegion = this.GetSnapContentWidgetRegion(pDocumentCanvas);
									if (region == null)
									{
										region = snapContentWidgetRegion;
									}
									else
									{
										region.Union(snapContentWidgetRegion);
										snapContentWidgetRegion.Dispose();
									}
								}
								if (this._contentSnapped)
								{
									result = pDocumentCanvas.PDFToScreen(this._lastContentSnapPDFPoint);
									return result;
								}
								result = pDocumentCanvas.PDFToScreen(this._lastMarkupSnapPDFPoint);
								return result;
							}
						}
					}
					this._contentSnapped = false;
					this._markupSnapped = false;
					result = bbpointF;
				}
			}
			finally
			{
				if (pInvalidate && region != null)
				{
					pDocumentCanvas.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Passes no content or markup permission, so only grid snapping applies to the mouse
		/// event.
		/// </summary>
		public MouseEventArgs GetSnapPointScreen(DocumentCanvas pDocumentCanvas, MouseEventArgs e)
		{
			return this.GetSnapPointScreen(pDocumentCanvas, e, false, false, false);
		}

		/// <summary>
		/// Returns a new MouseEventArgs with the snapped position and the original button, clicks
		/// and delta. The original event comes back when there is no document, CTRL is held, or
		/// neither grid nor snap changed the point.
		/// </summary>
		public MouseEventArgs GetSnapPointScreen(DocumentCanvas pDocumentCanvas, MouseEventArgs e, bool pAllowSnapContent, bool pAllowSnapMarkup, bool pInvalidate)
		{
			Region region = null;
			if (pInvalidate)
			{
				region = this.GetSnapContentWidgetRegion(pDocumentCanvas);
			}
			MouseEventArgs result;
			try
			{
				DocumentContext documentContext = pDocumentCanvas.DocumentContext;
				if (documentContext == null || Redline.Core.InputManager.CTRLDown)
				{
					result = e;
				}
				else
				{
					BBPoint bbpoint = e.Location.ToBB();
					if (APreferences.Keg.SnapToGrid)
					{
						float scaledWidth = documentContext.GetScaledWidth();
						float scaledHeight = documentContext.GetScaledHeight();
						float originX = documentContext.Offset.X;
						float originY = documentContext.Offset.Y;
						float pageWidth;
						float pageHeight;
						switch (documentContext.Rotation % 360)
						{
						case 90:
						case 270:
							pageWidth = (float)documentContext.ActivePage.Height;
							pageHeight = (float)documentContext.ActivePage.Width;
							break;
						default:
							pageWidth = (float)documentContext.ActivePage.Width;
							pageHeight = (float)documentContext.ActivePage.Height;
							break;
						}
						float pointSpacing = this.GridSpacingInPoints;
						float columnCount = pageWidth / pointSpacing;
						float rowCount = pageHeight / pointSpacing;
						float cellSize = scaledWidth / (pageWidth / pointSpacing);
						float wholeCellsWidth = (float)((int)columnCount) * cellSize;
						float wholeCellsHeight = (float)((int)rowCount) * cellSize;
						float remainderX = scaledWidth - wholeCellsWidth;
						float remainderY = scaledHeight - wholeCellsHeight;
						switch (documentContext.Rotation % 360)
						{
						case 90:
							originX += remainderX;
							break;
						case 180:
							originX += remainderX;
							originY += remainderY;
							break;
						case 270:
							originY += remainderY;
							break;
						}
						int snappedX;
						if ((float)e.X > originX)
						{
							snappedX = (int)((float)((int)(((float)e.X - originX + cellSize / 2f) / cellSize)) * cellSize + originX);
						}
						else
						{
							snappedX = (int)((float)((int)(((float)e.X - originX + -(cellSize / 2f)) / cellSize)) * cellSize + originX);
						}
						int snappedY;
						if ((float)e.Y > originY)
						{
							snappedY = (int)((float)((int)(((float)e.Y - originY + cellSize / 2f) / cellSize)) * cellSize + originY);
						}
						else
						{
							snappedY = (int)((float)((int)(((float)e.Y - originY + -(cellSize / 2f)) / cellSize)) * cellSize + originY);
						}
						bbpoint = new BBPoint(snappedX, snappedY);
						this._lastSnapGridPDFPoint = pDocumentCanvas.ScreenToPDF(bbpoint);
					}
					if (pAllowSnapContent || pAllowSnapMarkup)
					{
						if (this._usingSnapping)
						{
							Page activePage = documentContext.ActivePage;
							// The raw event position, not the grid point, is the source for the
							// content and markup search.
							if (this._TrySnap(activePage, pAllowSnapContent, pAllowSnapMarkup, pDocumentCanvas.ScreenToPDF(new BBPointF((float)e.X, (float)e.Y)), pDocumentCanvas.ScreenToPDF(bbpoint), PDFVectorDataSnapAngle.None, documentContext.Rotation, documentContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
							{
								if (pInvalidate)
								{
									Region snapContentWidgetRegion = this.GetSnapContentWidgetRegion(pDocumentCanvas);
									if (region == null)
									{
										region = snapContentWidgetRegion;
									}
									else
									{
										region.Union(snapContentWidgetRegion);
										snapContentWidgetRegion.Dispose();
									}
								}
								if (this._contentSnapped)
								{
									BBPoint bbpoint2 = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastContentSnapPDFPoint));
									result = new MouseEventArgs(e.Button, e.Clicks, bbpoint2.X, bbpoint2.Y, e.Delta);
									return result;
								}
								BBPoint bbpoint3 = BBPoint.Round(pDocumentCanvas.PDFToScreen(this._lastMarkupSnapPDFPoint));
								result = new MouseEventArgs(e.Button, e.Clicks, bbpoint3.X, bbpoint3.Y, e.Delta);
								return result;
							}
						}
					}
					this._contentSnapped = false;
					this._markupSnapped = false;
					// Without grid snapping, the untouched event is returned instead of a copy at
					// the same position.
					result = ((!APreferences.Keg.SnapToGrid) ? e : new MouseEventArgs(e.Button, e.Clicks, (int)bbpoint.X, (int)bbpoint.Y, e.Delta));
				}
			}
			finally
			{
				if (pInvalidate && region != null)
				{
					pDocumentCanvas.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Converts a PDF rectangle into the current unit. X, width and height are scaled, and Y is
		/// first measured down from the page top.
		/// </summary>
		public BBRectangleF GetPDFToUnits(Page pPage, BBRectangleF pRectangle)
		{
			float unitMultiplier = this.GetUnitMultiplier();
			float x = pRectangle.X * unitMultiplier;
			// Y is flipped against the page height. For example, height 792 and Y 692 in inches
			// give (792 - 692) * 0.013888889, about 1.389.
			float y = ((float)pPage.Height - pRectangle.Y) * unitMultiplier;
			float width = pRectangle.Width * unitMultiplier;
			float height = pRectangle.Height * unitMultiplier;
			return new BBRectangleF(x, y, width, height);
		}
	}
}
