/*
 * Converts lengths between PDF points and the user's chosen inch or centimeter units, and snaps
 * positions either to nearby page content or to a regular grid. Snapping works on PDF-space points
 * and rectangles and on screen-space Point, PointF or MouseEventArgs values, and each call returns
 * its input unchanged when the view is not a PDF tab or CTRL is held. A content hit is kept in the
 * _lastSnapContent fields, which DrawSnapContentWidget reads to paint a marker. Every snap call
 * reads the same fields first, so it can repaint the old marker area together with the new one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.Support.Units
{
	public class UnitsManager
	{
		/// <summary>
		/// Owning application object, read for the current interaction mode and for whether CTRL is
		/// held.
		/// </summary>
		private Redline _redline;
	  /// <summary>
	  /// Per-manager content-snap switch, on by default, honoured only in measuring and calibrating
	  /// modes when the global SnapToContent preference is off.
	  /// </summary>
	  private bool _snapToContentMeasurement;
		/// <summary>
		/// True only while the most recent content-snap attempt hit something; every grid or
		/// no-snap path clears it, and the marker is drawn only while it is set.
		/// </summary>
		private bool _lastSnapContent;
		/// <summary>
		/// PDF-space position of the last content hit; it is kept after the flag is cleared, so it
		/// is meaningful only while _lastSnapContent is true.
		/// </summary>
		private PointF _lastSnapContentPDFPoint;
		/// <summary>
		/// Whether the last content hit was an end point; this selects the filled form of the
		/// marker.
		/// </summary>
		private bool _lastSnapContentEndPoint;

		public UnitsManager(Redline pRedline)
		{
			this._redline = pRedline;
			this._snapToContentMeasurement = true;
			this._lastSnapContent = false;
			this._lastSnapContentPDFPoint = PointF.Empty;
			this._lastSnapContentEndPoint = false;
		}

		/// <summary>
		/// Uses the application-wide unit preference; for example 144 points gives 2 inches, or
		/// 5.08 centimeters under Metric, from 72 points per inch and 2.54 cm per inch; any other
		/// unit value is treated as inches.
		/// </summary>
		public float ConvertPointsToUnits(float pPoints)
		{
			switch (PreferenceKeg.ApplicationUnits)
			{
			case PreferenceKeg.UnitsEnu.Imperial:
				return pPoints * (1f / 72f);
			case PreferenceKeg.UnitsEnu.Metric:
				return pPoints * (2.54f / 72f);
			default:
				return pPoints * (1f / 72f);
			}
		}

		/// <summary>
		/// Same conversion as the preference-based overload, but for an explicit unit, so a caller
		/// can convert without changing the global setting.
		/// </summary>
		public float ConvertPointsToUnits(PreferenceKeg.UnitsEnu pUnits, float pPoints)
		{
      switch (pUnits)
			{
			case PreferenceKeg.UnitsEnu.Imperial:
				return pPoints * (1f / 72f);
			case PreferenceKeg.UnitsEnu.Metric:
				return pPoints * (2.54f / 72f);
			default:
				return pPoints * (1f / 72f);
			}
		}

		/// <summary>
		/// Inverse of ConvertPointsToUnits; for example 2.54 in Metric gives 72 points, and 1.5 in
		/// Imperial gives 108.
		/// </summary>
		public float ConvertUnitsToPoints(float pUnits)
		{
			switch (PreferenceKeg.ApplicationUnits)
			{
			case PreferenceKeg.UnitsEnu.Imperial:
				return pUnits * 72f;
			case PreferenceKeg.UnitsEnu.Metric:
				return pUnits * (72f / 2.54f);
			default:
				return pUnits * 72f;
			}
		}

		/// <summary>
		/// Explicit-unit inverse conversion; an unknown unit value falls back to inches, as in the
		/// other converters.
		/// </summary>
		public float ConvertUnitsToPoints(PreferenceKeg.UnitsEnu pUnits, float pValue)
		{
			switch (pUnits)
			{
			case PreferenceKeg.UnitsEnu.Imperial:
				return pValue * 72f;
			case PreferenceKeg.UnitsEnu.Metric:
				return pValue * (72f / 2.54f);
			default:
				return pValue * 72f;
			}
		}

		/// <summary>
		/// Returns null when there is no content snap, so callers must handle an empty result. The
		/// 11x11 box around the point is grown to 13x13 so the repaint covers the marker. The
		/// marker is drawn shifted one pixel right and down, and its top edge starts one pixel left
		/// of the box.
		/// </summary>
		private Region _getSnapContentInvalidationRectangle(DocumentView pDocumentView)
		{
			Region region = null;
			if (this._lastSnapContent)
			{
				// The stored PDF point is mapped to screen pixels at the current zoom, so this box
				// must be taken before the stored point is replaced, or the old marker would not
				// be erased.
				Point point = Point.Round(pDocumentView.PDFToScreen(this._lastSnapContentPDFPoint));
				Rectangle rectangle = (new Rectangle(point.X - 5, point.Y - 5, 11, 11));
				rectangle.Inflate(1, 1);
				region = new Region(rectangle);
			}
			return region;
		}

		public bool LastSnapContent
		{
			get
			{
				return this._lastSnapContent;
			}
		}

		public PointF LastSnapContentPDFPoint
		{
			get
			{
				return this._lastSnapContentPDFPoint;
			}
		}

		public bool LastSnapContentEndPoint
		{
			get
			{
				return this._lastSnapContentEndPoint;
			}
		}

		/// <summary>
		/// Paints nothing unless the last snap attempt hit content, so it can be called on every
		/// paint without checking state.
		/// </summary>
		public void DrawSnapContentWidget(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			if (this._lastSnapContent)
			{
				Point point = Point.Round(pDocumentView.PDFToScreen(this._lastSnapContentPDFPoint));
				point.X = point.X + 1;
				point.Y = point.Y + 1;
				Rectangle rectangle = new Rectangle(point.X - 5, point.Y - 5, 10, 10);
				Rectangle rectangle2 = rectangle;
				rectangle2.Inflate(-1, -1);
				// Anti-aliasing is switched off so the one-pixel lines fall on whole pixels, and
				// the previous mode is put back at the end so later drawing on the same graphics
				// is unaffected.
				SmoothingMode smoothingMode = pGraphics.SmoothingMode;
				pGraphics.SmoothingMode = SmoothingMode.None;
				pGraphics.DrawRectangle(Pens.White, rectangle2);
				// An end-point hit is shown by filling the whole box with the selection brush,
				// drawn over the white inner outline.
				if (this._lastSnapContentEndPoint)
				{
					pGraphics.FillRectangle(GraphicUtil.SELECT_BRUSH, rectangle);
				}
				// The pen is created from the current preference on every paint and disposed
				// below, so a colour change takes effect on the next repaint.
				Pen pen = new Pen(PreferenceKeg.SnapColor);
				pGraphics.DrawLine(pen, (float)(rectangle.Left - 1), (float)rectangle.Top, (float)rectangle.Right, (float)rectangle.Top);
				pGraphics.DrawLine(pen, (float)rectangle.Right, (float)rectangle.Top, (float)rectangle.Right, (float)rectangle.Bottom);
				pGraphics.DrawLine(pen, (float)rectangle.Right, (float)rectangle.Bottom, (float)rectangle.Left, (float)rectangle.Bottom);
				pGraphics.DrawLine(pen, (float)rectangle.Left, (float)rectangle.Bottom, (float)rectangle.Left, (float)rectangle.Top);
				// Four short ticks point toward the centre from each side and stop short of it,
				// leaving the snapped pixel itself uncovered.
				pGraphics.DrawLine(pen, (float)point.X, (float)(point.Y - 5), (float)point.X, (float)(point.Y - 2));
				pGraphics.DrawLine(pen, (float)(point.X + 1), (float)point.Y, (float)(point.X + 5), (float)point.Y);
				pGraphics.DrawLine(pen, (float)point.X, (float)(point.Y + 1), (float)point.X, (float)(point.Y + 5));
				pGraphics.DrawLine(pen, (float)(point.X - 2), (float)point.Y, (float)(point.X - 5), (float)point.Y);
				pen.Dispose();
				pGraphics.SmoothingMode = smoothingMode;
			}
		}

		/// <summary>
		/// Toggle for content snapping during measurement; it has no effect when the global
		/// SnapToContent preference is already on.
		/// </summary>
		public bool SnapToContentMeasurement
		{
			get
			{
				return this._snapToContentMeasurement;
			}
			set
			{
				this._snapToContentMeasurement = value;
			}
		}

		/// <summary>
		/// The global preference wins outright; otherwise content snapping depends on this
		/// manager's toggle, and only in measurement and calibration modes.
		/// </summary>
		private bool _snapToContentMeasurementEnabled()
		{
			if (PreferenceKeg.SnapToContent)
			{
				return true;
			}
			InteractionModeEnu currentInteractionMode = this._redline.CurrentInteractionMode;
			// Any mode outside the measuring tools and Calibrate turns content snapping off,
			// whatever the toggle says.
			if (currentInteractionMode != InteractionModeEnu.MeasureAngle && currentInteractionMode != InteractionModeEnu.MeasureArea && currentInteractionMode != InteractionModeEnu.MeasureDiameter && currentInteractionMode != InteractionModeEnu.MeasureLength && currentInteractionMode != InteractionModeEnu.MeasurePerimeter && currentInteractionMode != InteractionModeEnu.MeasureVolume && currentInteractionMode != InteractionModeEnu.MeasureCount && currentInteractionMode != InteractionModeEnu.Calibrate)
			{
				return false;
			}
			return this._snapToContentMeasurement;
		}

		/// <summary>
		/// Grid spacing is stored in the user's units and converted here on each read; for example
		/// 0.5 inch gives 36 points, and 1 cm gives about 28.35 points.
		/// </summary>
		public float GridSpacingInPoints
		{
			get
			{
				switch (PreferenceKeg.ApplicationUnits)
				{
				case PreferenceKeg.UnitsEnu.Imperial:
					return PreferenceKeg.GridSpacing * 72f;
				case PreferenceKeg.UnitsEnu.Metric:
					return PreferenceKeg.GridSpacing * (72f / 2.54f);
				default:
					return PreferenceKeg.GridSpacing * 72f;
				}
			}
		}

		/// <summary>
		/// Wraps the page's content search; the scale passed is tab zoom times the base X scale,
		/// and the base X scale is also passed on its own.
		/// </summary>
		private bool _getSnapContentPDFPoint(Page pPage, PointF pPDFPoint, PDFVectorDataSnapAngle pSnapAngle, int rotation, float pScale, float pScaleX)
		{
			PointF snapPoint;
			bool isEndPoint;
			// On a hit, all three snap fields are updated together, so the flag, point and
			// end-point marker always describe the same hit.
			if (pPage.TrySnapContent(pPDFPoint, pSnapAngle, rotation, pScale, pScaleX, out snapPoint, out isEndPoint))
			{
				this._lastSnapContent = true;
				this._lastSnapContentPDFPoint = snapPoint;
				this._lastSnapContentEndPoint = isEndPoint;
				return true;
			}
			// A miss leaves the stored state untouched; each caller clears _lastSnapContent itself
			// on that path.
			return false;
		}

		/// <summary>
		/// Grid-only snapping in PDF space, with no content snapping, no angle constraint and no
		/// repaint.
		/// </summary>
		public PointF GetSnapPointPDF(DocumentView pDocumentView, PointF pPoint)
		{
			return this.GetSnapPointPDF(pDocumentView, pPoint, PDFVectorDataSnapAngle.None, false, false);
		}

		public PointF GetSnapPointPDF(DocumentView pDocumentView, PointF pPoint, bool pAllowSnapContent, bool pInvalidate)
		{
			return this.GetSnapPointPDF(pDocumentView, pPoint, PDFVectorDataSnapAngle.None, pAllowSnapContent, pInvalidate);
		}

		/// <summary>
		/// Snaps a PDF-space point: content snapping first when allowed, otherwise the grid,
		/// otherwise the point unchanged; pSnapAngle is passed only to the content search.
		/// </summary>
		public PointF GetSnapPointPDF(DocumentView pDocumentView, PointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pAllowSnapContent, bool pInvalidate)
		{
			Region region = null;
			// The old marker area is taken before anything changes the stored point, so the
			// finally block can erase the old marker even when this call finds no content.
			if (pInvalidate)
			{
				region = this._getSnapContentInvalidationRectangle(pDocumentView);
			}
			PointF result;
			try
			{
				PDFDocumentTab pdfDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
				// Holding CTRL bypasses all snapping and leaves the stored snap state as it is.
				if (pdfDocumentTab == null || this._redline.ModifierKeyHelper.CTRLDown)
				{
					result = pPoint;
				}
				else
				{
					Page currentPage = pdfDocumentTab.TabInfo.CurrentPage;
					if (pAllowSnapContent && this._snapToContentMeasurementEnabled() && this._getSnapContentPDFPoint(currentPage, pPoint, pSnapAngle, pdfDocumentTab.TabInfo.Rotation, pdfDocumentTab.TabInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
					{
						// The new marker area is merged with the old one and the extra Region is
						// disposed, so a single Invalidate covers both.
						if (pInvalidate)
						{
							Region source = this._getSnapContentInvalidationRectangle(pDocumentView);
							if (region == null)
							{
								region = source;
							}
							else
							{
								region.Union(source);
								source.Dispose();
							}
						}
						result = this._lastSnapContentPDFPoint;
					}
					else
					{
						// Clearing the flag here hides the marker on the next paint, and the old
						// area queued above gets repainted.
						this._lastSnapContent = false;
						if (PreferenceKeg.SnapToGrid)
						{
							float gridSpacing = this.GridSpacingInPoints;
							RectangleF cropBox = currentPage.CropBox;
							float offsetY = 0f;
							float offsetX;
							float pageWidth;
							float pageHeight;
							// The grid is anchored to a different page edge for each rotation;
							// values other than 0, 90, 180 and 270, including negative remainders,
							// use no offset.
							switch (currentPage.Rotate % 360)
							{
							case 0:
								pageHeight = currentPage.Height;
								offsetX = 0f;
								// This offset differs from the page height by a whole number of
								// spacings, so a grid line falls on the top edge; for example
								// height 800 and spacing 72 gives 800 - 792 - 72 = -64, and 800 +
								// 64 = 12 * 72.
								offsetY = pageHeight - (float)((int)(pageHeight / gridSpacing)) * gridSpacing - gridSpacing;
								break;
							case 90:
								offsetX = 0f;
								offsetY = 0f;
								break;
							case 180:
								pageWidth = currentPage.Width;
								// Same edge alignment along X, putting a grid line on the right
								// edge of the page width.
								offsetX = pageWidth - (float)((int)(pageWidth / gridSpacing)) * gridSpacing - gridSpacing;
								offsetY = 0f;
								break;
							case 270:
								pageWidth = currentPage.Width;
								pageHeight = currentPage.Height;
								offsetX = pageWidth - (float)((int)(pageWidth / gridSpacing)) * gridSpacing - gridSpacing;
								offsetY = pageHeight - (float)((int)(pageHeight / gridSpacing)) * gridSpacing - gridSpacing;
								break;
							default:
								offsetX = 0f;
								offsetY = 0f;
								break;
							}
							// Adding half a spacing before the int cast rounds to the nearest
							// line; for example spacing 72 with zero offset and crop origin maps X
							// = 100 to (100 + 36) / 72 = 1.89, which becomes 1 and so 72.
							float x = (float)((int)((pPoint.X - cropBox.X - offsetX + gridSpacing / 2f) / gridSpacing)) * gridSpacing + offsetX + cropBox.X;
							float y = (float)((int)((pPoint.Y - cropBox.Y - offsetY + gridSpacing / 2f) / gridSpacing)) * gridSpacing + offsetY + cropBox.Y;
							result = new PointF(x, y);
						}
						else
						{
							result = pPoint;
						}
					}
				}
			}
			finally
			{
				// Repainting happens in finally, so both the old and new marker areas are
				// invalidated even if snapping throws, and the Region is always disposed.
				if (pInvalidate && region != null)
				{
					pDocumentView.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Grid-only rectangle snapping, with no content snapping and no repaint.
		/// </summary>
		public RectangleF GetSnapRectanglePDF(DocumentView pDocumentView, RectangleF pRectangle)
		{
			return this.GetSnapRectanglePDF(pDocumentView, pRectangle, false, false);
		}

		/// <summary>
		/// Snaps the two opposite corners separately and then rebuilds a rectangle from them.
		/// </summary>
		public RectangleF GetSnapRectanglePDF(DocumentView pDocumentView, RectangleF pRectangle, bool pAllowSnapContent, bool pInvalidate)
		{
			PDFDocumentTab pdfDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
			RectangleF result;
			if (pdfDocumentTab == null || this._redline.ModifierKeyHelper.CTRLDown)
			{
				result = pRectangle;
			}
			else
			{
				// Each corner is a full snap call; with pInvalidate set, each call repaints its
				// own marker areas.
				PointF snapPointPDF = this.GetSnapPointPDF(pDocumentView, pRectangle.Location, pAllowSnapContent, pInvalidate);
				PointF snapPointPDF2 = this.GetSnapPointPDF(pDocumentView, new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height), pAllowSnapContent, pInvalidate);
				// _lastSnapContent now reflects only the second corner, so a content hit there is
				// enough to use the snapped corners even with the grid off.
				if (PreferenceKeg.SnapToGrid || this._lastSnapContent)
				{
					// Min and Abs give a rectangle with non-negative size even when snapping swaps
					// the corners' order.
					float x = Math.Min(snapPointPDF.X, snapPointPDF2.X);
					float y = Math.Min(snapPointPDF.Y, snapPointPDF2.Y);
					result = new RectangleF(x, y, Math.Abs(snapPointPDF.X - snapPointPDF2.X), Math.Abs(snapPointPDF.Y - snapPointPDF2.Y));
				}
				else
				{
					result = pRectangle;
				}
			}
			return result;
		}

		/// <summary>
		/// Grid-only snapping of an integer screen point, with no repaint.
		/// </summary>
		public Point GetSnapPointScreen(DocumentView pDocumentView, Point pPoint)
		{
			return this.GetSnapPointScreen(pDocumentView, pPoint, false, false);
		}

		/// <summary>
		/// Screen-space snapping: the point is mapped to PDF space for the content search, while
		/// the grid is computed in screen pixels from the tab's display size and offset.
		/// </summary>
		public Point GetSnapPointScreen(DocumentView pDocumentView, Point pPoint, bool pAllowSnapContent, bool pInvalidate)
		{
			Region region = null;
			if (pInvalidate)
			{
				region = this._getSnapContentInvalidationRectangle(pDocumentView);
			}
			Point result;
			try
			{
				PDFDocumentTab pdfDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
				if (pdfDocumentTab == null || this._redline.ModifierKeyHelper.CTRLDown)
				{
					result = pPoint;
				}
				else
				{
					PDFTabInfo tabInfo = pdfDocumentTab.TabInfo;
					if (pAllowSnapContent && this._snapToContentMeasurementEnabled())
					{
						Page currentPage = tabInfo.CurrentPage;
						if (this._getSnapContentPDFPoint(currentPage, pDocumentView.ScreenToPDF(new PointF(pPoint.X, pPoint.Y)), PDFVectorDataSnapAngle.None, pdfDocumentTab.TabInfo.Rotation, pdfDocumentTab.TabInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
						{
							if (pInvalidate)
							{
								Region source = this._getSnapContentInvalidationRectangle(pDocumentView);
								if (region == null)
								{
									region = source;
								}
								else
								{
									region.Union(source);
									source.Dispose();
								}
							}
							// The content hit is mapped back to the screen and rounded to whole
							// pixels.
							result = Point.Round(pDocumentView.PDFToScreen(this._lastSnapContentPDFPoint));
							return result;
						}
					}
					// Reached on a content miss and whenever content snapping is not allowed, so
					// the marker is always cleared before grid snapping.
					this._lastSnapContent = false;
					if (PreferenceKeg.SnapToGrid)
					{
						// Display size is the rendered page size in pixels; at 90 and 270 degrees
						// the page's width and height are swapped to match it.
						float displayWidth = tabInfo.GetDisplayWidth();
						float displayHeight = tabInfo.GetDisplayHeight();
						float originX = tabInfo.Offset.X;
						float originY = tabInfo.Offset.Y;
						float pageWidth;
						float pageHeight;
						switch (tabInfo.Rotation % 360)
						{
						case 90:
						case 270:
							pageWidth = (float)tabInfo.CurrentPage.Height;
							pageHeight = (float)tabInfo.CurrentPage.Width;
							break;
						default:
							pageWidth = (float)tabInfo.CurrentPage.Width;
							pageHeight = (float)tabInfo.CurrentPage.Height;
							break;
						}
						float columns = pageWidth / this.GridSpacingInPoints;
						float rows = pageHeight / this.GridSpacingInPoints;
						// Pixels per grid spacing: display width divided by the number of spacings
						// across the page; the same cell size is then used on the Y axis.
						float cellSize = displayWidth / (pageWidth / this.GridSpacingInPoints);
						// Remainders are the pixels left after the last whole cell; for example
						// display width 600 over 8.5 spacings gives cells of 70.59 and a remainder
						// of 600 - 8 * 70.59 = 35.3.
						float remainderX = displayWidth - (float)((int)columns) * cellSize;
						float remainderY = displayHeight - (float)((int)rows) * cellSize;
						// For some rotations the origin moves by the remainder, so the grid lines
						// up with the far edge of the page rather than the tab offset.
						switch (tabInfo.Rotation % 360)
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
						// The int cast truncates toward zero, so the half cell is added on the
						// positive side and subtracted on the other to round to the nearest line;
						// for example cell 20 at origin 0 maps 13 to 20 and -13 to -20.
						if (pPoint.X > originX)
						{
							snappedX = (int)((float)((int)(((float)pPoint.X - originX + cellSize / 2f) / cellSize)) * cellSize + originX);
						}
						else
						{
							// A point exactly at the origin takes this branch: (-10) / 20 = -0.5
							// truncates to 0, so it stays on the origin.
							snappedX = (int)((float)((int)(((float)pPoint.X - originX + -cellSize / 2f) / cellSize)) * cellSize + originX);
						}
						int snappedY;
						if (pPoint.Y > originY)
						{
							snappedY = (int)((float)((int)(((float)pPoint.Y - originY + cellSize / 2f) / cellSize)) * cellSize + originY);
						}
						else
						{
							snappedY = (int)((float)((int)(((float)pPoint.Y - originY + -cellSize / 2f) / cellSize)) * cellSize + originY);
						}
						result = new Point(snappedX, snappedY);
					}
					else
					{
						result = pPoint;
					}
				}
			}
			finally
			{
				if (pInvalidate && region != null)
				{
					pDocumentView.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		public PointF GetSnapPointScreen(DocumentView pDocumentView, PointF pPoint)
		{
			return this.GetSnapPointScreen(pDocumentView, pPoint, false, false);
		}

		/// <summary>
		/// Float counterpart of the integer screen snap; it uses the same steps but does not round,
		/// so results may fall between pixels.
		/// </summary>
		public PointF GetSnapPointScreen(DocumentView pDocumentView, PointF pPoint, bool pAllowSnapContent, bool pInvalidate)
		{
			Region region = null;
			if (pInvalidate)
			{
				region = this._getSnapContentInvalidationRectangle(pDocumentView);
			}
			PointF result;
			try
			{
				PDFDocumentTab pdfDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
				if (pdfDocumentTab == null || this._redline.ModifierKeyHelper.CTRLDown)
				{
					result = pPoint;
				}
				else
				{
					PDFTabInfo tabInfo = pdfDocumentTab.TabInfo;
					if (pAllowSnapContent && this._snapToContentMeasurementEnabled())
					{
						Page currentPage = tabInfo.CurrentPage;
						if (this._getSnapContentPDFPoint(currentPage, pDocumentView.ScreenToPDF(new PointF(pPoint.X, pPoint.Y)), PDFVectorDataSnapAngle.None, pdfDocumentTab.TabInfo.Rotation, pdfDocumentTab.TabInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
						{
							if (pInvalidate)
							{
								Region source = this._getSnapContentInvalidationRectangle(pDocumentView);
								if (region == null)
								{
									region = source;
								}
								else
								{
									region.Union(source);
									source.Dispose();
								}
							}
							// Unlike the integer overload, the content hit is returned without
							// rounding.
							result = pDocumentView.PDFToScreen(this._lastSnapContentPDFPoint);
							return result;
						}
					}
					this._lastSnapContent = false;
					if (PreferenceKeg.SnapToGrid)
					{
						float displayWidth = tabInfo.GetDisplayWidth();
						float displayHeight = tabInfo.GetDisplayHeight();
						float originX = tabInfo.Offset.X;
						float originY = tabInfo.Offset.Y;
						float pageWidth;
						float pageHeight;
						switch (tabInfo.Rotation % 360)
						{
						case 90:
						case 270:
							pageWidth = (float)tabInfo.CurrentPage.Height;
							pageHeight = (float)tabInfo.CurrentPage.Width;
							break;
						default:
							pageWidth = (float)tabInfo.CurrentPage.Width;
							pageHeight = (float)tabInfo.CurrentPage.Height;
							break;
						}
						float columns = pageWidth / this.GridSpacingInPoints;
						float rows = pageHeight / this.GridSpacingInPoints;
						float cellSize = displayWidth / (pageWidth / this.GridSpacingInPoints);
						float remainderX = displayWidth - (float)((int)columns) * cellSize;
						float remainderY = displayHeight - (float)((int)rows) * cellSize;
						switch (tabInfo.Rotation % 360)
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
							snappedX = (float)((int)((pPoint.X - originX + cellSize / 2f) / cellSize)) * cellSize + originX;
						}
						else
						{
							snappedX = (float)((int)((pPoint.X - originX + -cellSize / 2f) / cellSize)) * cellSize + originX;
						}
						float snappedY;
						if (pPoint.Y > originY)
						{
							snappedY = (float)((int)((pPoint.Y - originY + cellSize / 2f) / cellSize)) * cellSize + originY;
						}
						else
						{
							snappedY = (float)((int)((pPoint.Y - originY + -cellSize / 2f) / cellSize)) * cellSize + originY;
						}
						result = new PointF(snappedX, snappedY);
					}
					else
					{
						result = pPoint;
					}
				}
			}
			finally
			{
				if (pInvalidate && region != null)
				{
					pDocumentView.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		public MouseEventArgs GetSnapPointScreen(DocumentView pDocumentView, MouseEventArgs e)
		{
			return this.GetSnapPointScreen(pDocumentView, e, false, false);
		}

		/// <summary>
		/// Snaps the position in a mouse event and returns a new MouseEventArgs; the button, click
		/// count and wheel delta are copied from the original.
		/// </summary>
		public MouseEventArgs GetSnapPointScreen(DocumentView pDocumentView, MouseEventArgs e, bool pAllowSnapContent, bool pInvalidate)
		{
			Region region = null;
			if (pInvalidate)
			{
				region = this._getSnapContentInvalidationRectangle(pDocumentView);
			}
			MouseEventArgs result;
			try
			{
				PDFDocumentTab pdfDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
				if (pdfDocumentTab == null || this._redline.ModifierKeyHelper.CTRLDown)
				{
					result = e;
				}
				else
				{
					PDFTabInfo tabInfo = pdfDocumentTab.TabInfo;
					if (pAllowSnapContent && this._snapToContentMeasurementEnabled())
					{
						Page currentPage = tabInfo.CurrentPage;
						if (this._getSnapContentPDFPoint(currentPage, pDocumentView.ScreenToPDF(new PointF((float)e.X, (float)e.Y)), PDFVectorDataSnapAngle.None, pdfDocumentTab.TabInfo.Rotation, pdfDocumentTab.TabInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
						{
							if (pInvalidate)
							{
								Region source = this._getSnapContentInvalidationRectangle(pDocumentView);
								if (region == null)
								{
									region = source;
								}
								else
								{
									region.Union(source);
									source.Dispose();
								}
							}
							Point point = Point.Round(pDocumentView.PDFToScreen(this._lastSnapContentPDFPoint));
							// A new event object is built because the MouseEventArgs position is
							// read-only; the original e is returned only when nothing snaps.
							result = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
							return result;
						}
					}
					this._lastSnapContent = false;
					if (PreferenceKeg.SnapToGrid)
					{
						float displayWidth = tabInfo.GetDisplayWidth();
						float displayHeight = tabInfo.GetDisplayHeight();
						float originX = tabInfo.Offset.X;
						float originY = tabInfo.Offset.Y;
						float pageWidth;
						float pageHeight;
						switch (tabInfo.Rotation % 360)
						{
						case 90:
						case 270:
							pageWidth = (float)tabInfo.CurrentPage.Height;
							pageHeight = (float)tabInfo.CurrentPage.Width;
							break;
						default:
							pageWidth = (float)tabInfo.CurrentPage.Width;
							pageHeight = (float)tabInfo.CurrentPage.Height;
							break;
						}
						float columns = pageWidth / this.GridSpacingInPoints;
						float rows = pageHeight / this.GridSpacingInPoints;
						float cellSize = displayWidth / (pageWidth / this.GridSpacingInPoints);
						float remainderX = displayWidth - (float)((int)columns) * cellSize;
						float remainderY = displayHeight - (float)((int)rows) * cellSize;
						switch (tabInfo.Rotation % 360)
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
							snappedX = (int)((float)((int)(((float)e.X - originX + -cellSize / 2f) / cellSize)) * cellSize + originX);
						}
						int snappedY;
						if ((float)e.Y > originY)
						{
							snappedY = (int)((float)((int)(((float)e.Y - originY + cellSize / 2f) / cellSize)) * cellSize + originY);
						}
						else
						{
							snappedY = (int)((float)((int)(((float)e.Y - originY + -cellSize / 2f) / cellSize)) * cellSize + originY);
						}
						// Grid-snapped coordinates are already whole pixels here, because each was
						// cast to int above.
						result = new MouseEventArgs(e.Button, e.Clicks, snappedX, snappedY, e.Delta);
					}
					else
					{
						result = e;
					}
				}
			}
			finally
			{
				if (pInvalidate && region != null)
				{
					pDocumentView.Invalidate(region);
					region.Dispose();
				}
			}
			return result;
		}

		/// <summary>
		/// Converts a PDF rectangle to user units, with Y measured from the page height minus Y;
		/// width and height are only scaled.
		/// </summary>
		public RectangleF GetPDFToUnits(Page pPage, RectangleF pRectangle)
		{
			float num = 1f;

		  // The factors are 1/72 for inches and 2.54/72 for centimeters; any other unit leaves the
		  // factor at 1, so values stay in points.
		  switch (PreferenceKeg.ApplicationUnits)
		  {
		    case PreferenceKeg.UnitsEnu.Imperial:
		      num = 0.013888889f;
		      break;
		    case PreferenceKeg.UnitsEnu.Metric:
              num = 0.035277776f;
		      break;
		  }

		  float x = pRectangle.X * num;
			// For example, on a 792-point page in Imperial, Y = 72 gives (792 - 72) / 72 = 10.
			float y = ((float)pPage.Height - pRectangle.Y) * num;
			float width = pRectangle.Width * num;
			float height = pRectangle.Height * num;
			return new RectangleF(x, y, width, height);
		}
	}
}
