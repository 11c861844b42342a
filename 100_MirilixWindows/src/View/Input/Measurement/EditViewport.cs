/*
 * Edits the rectangle of the viewport that ActiveScaleModel has selected. The viewport can be
 * resized by dragging a corner or moved by dragging inside it. MouseDownLeft hit-tests the four
 * PDF-space corners and then the box to choose between corner mode and move mode. MouseMoveLeft
 * updates the mouse point and repaints the area covered by the preview. GetActivePDFRectangle
 * derives that preview, and Paint draws it over the viewport, its name and its scale. MouseUpLeft
 * writes the preview into the viewport inside a document transaction and reformats every
 * measurement on the page. Viewports that IsViewportViewOnly rejects are drawn without handles and
 * pass every mouse action to the base interaction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Measurement;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Core.Utilities.Collections;
using BBPDFGC = DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Measurement
{
	using PDF = DradeZa;
	using Redline = Mirilix.Framework.Redline;
	/// <summary>Interaction to edit a viewport</summary>
	public class EditViewport : AInteraction
	{
		private readonly ActiveScaleModel _activeScaleModel;

		public EditViewport(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey, ActiveScaleModel activeScaleModel)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			_activeScaleModel = activeScaleModel;
			// The subscription stays active until Dispose is called.
			_activeScaleModel.PropertyChanged += OnActiveScaleModelChanged;

			m_iActiveCorner = -1;
			m_oPDFMousePoint = BBPointF.Empty;
			m_oPDFStartPoint = BBPointF.Empty;
			m_bMoving = false;

			// Repaints at once so the overlay for the current selection appears as soon as the
			// interaction starts.
			Redline.Core.ActiveDocumentCanvas.Invalidate();
		}

		public void Dispose()
		{
			_activeScaleModel.PropertyChanged -= OnActiveScaleModelChanged;
		}

		public void OnActiveScaleModelChanged(object sender, PropertyChangedEventArgs args)
		{
			var prop = args.PropertyName;
			// A null property name is treated as all properties having changed.
			if (prop == nameof(ActiveScaleModel.SelectedViewport) || prop == null)
				Redline.Core.ActiveDocumentCanvas.Invalidate();
		}


		#region AInteraction Members

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return true;
		}


		public override Boolean AllowAnnotationSelection
		{
			get { return false; }
		}


		public override void Reset()
		{
			base.Reset();
			// Reset also clears the model's selection, which raises PropertyChanged and so
			// repaints through OnActiveScaleModelChanged.
			_activeScaleModel.SelectedViewport = null;
			m_iActiveCorner = -1;
			m_oPDFMousePoint = BBPointF.Empty;
			m_oPDFStartPoint = BBPointF.Empty;
			m_bMoving = false;
		}

		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas dc = ActiveDocumentCanvas;
			DocumentContext doc = dc.DocumentContext;
			if (doc == null) return;
			ViewPort vp = GetViewport();
			if (vp == null)
			{
				base.MouseDownLeft(e, pAnnotation);
				return;
			}
			DocSecurityFlags flags = vp.Document.DocSecurityFlags;
			if (IsViewportViewOnly(vp))
			{
				base.MouseDownLeft(e, pAnnotation);
				return;
			}

			// The zoom factors shrink the corner hit area in PDF units as the view zooms in, so it
			// keeps roughly the same size on screen.
			float scaleX = doc.Scale * Redline.BaseScaleX;
			float scaleY = doc.Scale * Redline.BaseScaleY;
			BBPointF[] vpPoints = GetPDFViewportPoints();
			BBPointF mousePt = dc.ScreenToPDF(e.Location.ToBB());

			for (int i = 0; i < vpPoints.Length; i++)
			{
				BBPointF pt = vpPoints[i];

				// Corners are tested before the box, so a click on a corner handle resizes instead
				// of moving. The first matching corner wins.
				if (GetSelectionRectangle(pt, scaleX, scaleY).Contains(mousePt))
				{
					m_iActiveCorner = i;
					m_oPDFMousePoint = mousePt;
					this.InputManager.SetDocumentViewCursor(AInteraction.CURSOR_MOVE_POINT_ALL);
					return;
				}
			}

			BBRectangleF rectfVp = GraphicUtil.FindBoundingBoxPoints(vpPoints);
			if (rectfVp.Contains(mousePt))
			{
				m_bMoving = true;
				m_oPDFMousePoint = mousePt;
				m_oPDFStartPoint = mousePt;
				this.InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
				return;
			}

			base.MouseDownLeft(e, pAnnotation);
		}


		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// The drag is committed only if MouseDownLeft entered corner or move mode.
			if (m_iActiveCorner >= 0 || m_bMoving)
			{
				m_oPDFMousePoint = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());
				BBRectangleF r = GetActivePDFRectangle();
				ViewPort viewPort = GetViewport();
				var doc = viewPort.Document;

				try
				{
					// Changing the corners and rebuilding the measurements share one transaction
					// and page rebuild. TransactionEnd in the finally block closes the transaction
					// even if a rebuild throws.
					doc.TransactionStart(CoreLoc.Translated.StrEditViewport, DocTransRebuildEnum.page);

					// The preview's minimum X and Y become the lower-left corner and its far edges
					// become the upper-right, so a corner dragged past the opposite corner still
					// gives a valid, non-inverted rectangle.
					viewPort.LowerLeftCorner = new BBPointF(r.X, r.Y);
					viewPort.UpperRightCorner = new BBPointF(r.X + r.Width, r.Y + r.Height);
					viewPort.Rebuild();

					// Every measurement markup on the page is reformatted, not only those inside
					// the viewport.
					foreach (AnnotationMarkup a in viewPort.Page.Annotations.Markups)
					{
						if (a.IsMeasure)
						{
							a.Edit();
							a.ReformatMeasure(false, false);
							a.Rebuild();
						}
					}
				}
				finally
				{
					doc.TransactionEnd();
				}

				m_iActiveCorner = -1;
				m_bMoving = false;
				((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.BBStamps);
			}
			else
			{
				if (m_bPanning)
				{
					BBPoint startPan = this.InputManager.MouseDownPoint;
					// A pan that moved under 8 pixels on both axes counts as a click on empty
					// space and returns to the default interaction instead of finishing the pan.
					if (Math.Abs(startPan.X - e.X) < 8 && Math.Abs(startPan.Y - e.Y) < 8)
					{
						this.InputManager.SetDefaultInteraction(false);
						return;
					}
				}
				base.MouseUpLeft(e, pAnnotation);
			}
		}


		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentContext doc = pDocumentCanvas.DocumentContext;
			ViewPort viewPort = GetViewport();
			if (doc == null || viewPort == null) return;

			if (IsViewportViewOnly(viewPort))
			{
				base.MouseMove(pDocumentCanvas, e, pAnnotation);
				return;
			}

			float scaleX = doc.Scale * Redline.BaseScaleX;
			float scaleY = doc.Scale * Redline.BaseScaleY;
			BBPointF[] vpPoints = GetPDFViewportPoints();
			BBPointF mousePt = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());

			// Only the cursor changes here. Drag state is set only by MouseDownLeft.
			foreach (BBPointF pt in vpPoints)
			{
				if (GetSelectionRectangle(pt, scaleX, scaleY).Contains(mousePt))
				{
					this.InputManager.SetDocumentViewCursor(AInteraction.CURSOR_MOVE_POINT_ALL);
					return;
				}
			}

			BBRectangleF rectfVp = GraphicUtil.FindBoundingBoxPoints(vpPoints);
			if (rectfVp.Contains(mousePt))
			{
				this.InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
				return;
			}
			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}


		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas dc = ActiveDocumentCanvas;
			if (m_iActiveCorner >= 0 || m_bMoving)
			{
				// The old and new preview rectangles are both inflated by 2 pixels and merged into
				// one region, so one invalidate erases the previous outline and draws the new one.
				BBRectangleF paintRect = dc.PDFToScreen(GetActivePDFRectangle());
				paintRect.Inflate(2, 2);
				m_oPDFMousePoint = dc.ScreenToPDF(e.Location.ToBB());
				BBRectangleF newrectPaint = dc.PDFToScreen(GetActivePDFRectangle());
				newrectPaint.Inflate(2, 2);

				Region paintRegion = new Region(paintRect.ToGDI());
				paintRegion.Union(newrectPaint.ToGDI());
				dc.Invalidate(paintRegion);
				paintRegion.Dispose();
			}
			else
			{
				base.MouseMoveLeft(e, pAnnotation);
			}
		}

		private BBRectangleF GetActivePDFRectangle()
		{
			if (m_iActiveCorner >= 0)
			{
				BBPointF[] vps = GetPDFViewportPoints();
				BBPointF fixedPt = BBPointF.Empty;
				// The corner opposite the dragged one stays fixed, which is index (i+2) mod 4 in
				// GetPDFViewportPoints order. For example, dragging corner 0 with corner 2 at
				// (100,200) and the mouse at (20,50) gives x=20, y=50, width 80, height 150.
				switch (m_iActiveCorner)
				{
					case 0:
						fixedPt = vps[2];
						break;
					case 1:
						fixedPt = vps[3];
						break;
					case 2:
						fixedPt = vps[0];
						break;
					case 3:
						fixedPt = vps[1];
						break;
				}
				float x = Math.Min(m_oPDFMousePoint.X, fixedPt.X);
				float y = Math.Min(m_oPDFMousePoint.Y, fixedPt.Y);
				float dX = Math.Abs(m_oPDFMousePoint.X - fixedPt.X);
				float dY = Math.Abs(m_oPDFMousePoint.Y - fixedPt.Y);
				return new BBRectangleF(x, y, dX, dY);
			}
			else if (m_bMoving)
			{
				// In move mode the box keeps its size and shifts by the mouse offset since
				// mouse-down. A start of (10,10) and a mouse at (15,4) shift it by (5,-6).
				BBRectangleF rectfPage = GraphicUtil.FindBoundingBoxPoints(GetPDFViewportPoints());
				float offsetX = m_oPDFMousePoint.X - m_oPDFStartPoint.X;
				float offsetY = m_oPDFMousePoint.Y - m_oPDFStartPoint.Y;
				rectfPage.Offset(offsetX, offsetY);
				return rectfPage;
			}
			else
			{
				return BBRectangleF.Empty;
			}
		}

		private ViewPort GetViewport()
		{
			ViewPort vp = null;
			Page page = null;
			page = Redline.Core.ActivePage;

			if (_activeScaleModel.SelectedViewport != null && page != null)
			{
				// The match is by Key against the active page's viewports, so a selection on
				// another page yields null.
				vp = page.ViewPorts.Find(arg => arg.Key == _activeScaleModel.SelectedViewport.Key);
			}
			return vp;
		}

		private BBPointF[] GetPDFViewportPoints()
		{
			BBPointF[] points = new BBPointF[4];
			ViewPort viewPort = GetViewport();
			// Without a viewport this returns four default points instead of null, so callers can
			// still loop over the result.
			if (viewPort == null) return points;

			BBPointF lowerLeftPoint = viewPort.LowerLeftCorner;
			BBPointF upperRightPoint = viewPort.UpperRightCorner;

			// The order is lower-left, lower-right, upper-right, upper-left, which is what
			// GetActivePDFRectangle's corner switch relies on.
			points[0] = new BBPointF(lowerLeftPoint.X, lowerLeftPoint.Y);
			points[1] = new BBPointF(upperRightPoint.X, lowerLeftPoint.Y);
			points[2] = new BBPointF(upperRightPoint.X, upperRightPoint.Y);
			points[3] = new BBPointF(lowerLeftPoint.X, upperRightPoint.Y);
			return points;
		}

		private BBRectangleF GetSelectionRectangle(BBPointF pPDFPoint, float pScaleX, float pScaleY)
		{
			// The scale is capped at 5, so past 5x zoom the hit box stops shrinking in PDF units.
			// With radius R and scale 2, the box extends R/2 PDF units on each side of the corner.
			float sX = Math.Min(pScaleX, 5f);
			float sY = Math.Min(pScaleY, 5f);
			return new BBRectangleF(
				pPDFPoint.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (1 / sX),
				pPDFPoint.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (1 / sY),
				ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (1 / sX) * 2,
				ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (1 / sY) * 2);
		}

		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			ViewPort viewPort = GetViewport();
			if (viewPort == null) return;

			bool viewOnly = IsViewportViewOnly(viewPort);

			BBPointF ll = pDocumentCanvas.PDFToScreen(viewPort.LowerLeftCorner);
			BBPointF ur = pDocumentCanvas.PDFToScreen(viewPort.UpperRightCorner);

			// The pushed graphics state holds the clip and text transforms. PopGS restores it
			// before the control points and preview are drawn, so those are not clipped.
			pGraphics.PushGS(PDF.PDFGraphics.GSCloneEnum.Full);
			IPDFGraphicsPath rectPath = pGraphics.CreateGraphicsPath();
			rectPath.AddLine(ll.X, ll.Y, ur.X, ll.Y);
			rectPath.AddLine(ur.X, ll.Y, ur.X, ur.Y);
			rectPath.AddLine(ur.X, ur.Y, ll.X, ur.Y);
			rectPath.AddLine(ll.X, ur.Y, ll.X, ll.Y);
			pGraphics.FillPath(pGraphics.CreateBrush(PDFColors.White), rectPath);

			if (!viewOnly)
			{
				IPDFPen pen = GetSelectPen(pGraphics);
				pGraphics.DrawPath(pen, rectPath);
			}

			pGraphics.IntersectClip(rectPath);

			IFontCache fontCache = PDFFactory.Worker.GetFontCache();
			int fontSize = 12;
			BBRectangleF rectfRect = rectPath.GetBounds();
			float x = rectfRect.X + 8;
			float y = rectfRect.Y + fontSize + 8;
			pGraphics.TranslateTransform(x, y);
			pGraphics.ScaleTransform(fontSize, fontSize);

			FontRenderer.DrawString(pGraphics, pGraphics.CreateBrush(PDFColors.Black), new FontMappedString(viewPort.Name ?? string.Empty, fontCache), fontSize);
			pGraphics.TranslateTransform(0, 1.15f);

			string displayRatio = viewPort.Measure.DisplayRatio;

			// This code swaps x and y on Displayed scale test if we are in rotation and YFormat.
			if (viewPort.Measure.YFormat != null)
			{
				// 90 and 270 only time rotation could matter.
				if (viewPort.Page.Rotate == 90 || viewPort.Page.Rotate == 270)
				{
					// A ratio made of two comma-separated parts, the first containing X and the
					// second Y, gets its letters and order swapped. For example, "a X, b Y"
					// becomes "b X, a Y". Every X or Y in a part is replaced, and any other format
					// is left unchanged.
					string[] splitScale = displayRatio.Split(new char[] { ',' });
					// first test no error
					if (splitScale.Length == 2 && splitScale[0].IndexOf('X') >= 0 && splitScale[1].IndexOf('Y') >= 0)
					{
						splitScale[0] = splitScale[0].Trim().Replace('X', 'Y');
						splitScale[1] = splitScale[1].Trim().Replace('Y', 'X');
						displayRatio = string.Format("{0}, {1}", splitScale[1], splitScale[0]);
					}
				}
			}

			FontRenderer.DrawString(pGraphics, pGraphics.CreateBrush(PDFColors.Black), new FontMappedString(displayRatio ?? string.Empty, fontCache), fontSize);
			pGraphics.PopGS();
			rectPath.Dispose();

			DrawControlPoint(pGraphics, viewPort, new BBPointF(ll.X, ll.Y));
			DrawControlPoint(pGraphics, viewPort, new BBPointF(ur.X, ll.Y));
			DrawControlPoint(pGraphics, viewPort, new BBPointF(ur.X, ur.Y));
			DrawControlPoint(pGraphics, viewPort, new BBPointF(ll.X, ur.Y));

			if (m_iActiveCorner >= 0 || m_bMoving)
			{
				BBRectangleF r = GetActivePDFRectangle();
				// The preview outline is drawn in black in screen space, on top of the viewport's
				// current rectangle.
				pGraphics.DrawRectangle(pGraphics.CreatePen(PDFColors.Black), pDocumentCanvas.PDFToScreen(r));
			}
		}


		private void DrawControlPoint(APDFGraphics pGraphics, ViewPort pViewPort, BBPointF pPoint)
		{
			if (IsViewportViewOnly(pViewPort))
				return;
			CanvasDrawingUtil.DrawControlPointSimple(pGraphics, pPoint);
		}

		private static bool IsViewportViewOnly(ViewPort viewport)
		{
			DocSecurityFlags flags = viewport.Document.DocSecurityFlags;
			var doc = viewport.Document;
			// An update is allowed only if the document is local or its remote source supports
			// calibration, and the user can either edit, or can comment without remote save. For
			// example, a local document with CanComment true and CanSaveRemote false is editable
			// unless the viewport is Readonly.
			bool viewportUpdateSupported = (doc.RemoteDocument == null || doc.RemoteDocument.SupportsCalibration) &&
										   ((!flags.CanSaveRemote && flags.CanComment) || flags.CanEdit);
			return viewport.Readonly || !viewportUpdateSupported;
		}
		#endregion AInteraction Members


		/// <summary>
		/// Index into the GetPDFViewportPoints order of the corner being dragged, or -1 when none
		/// is.
		/// </summary>
		private int m_iActiveCorner;
		private BBPointF m_oPDFMousePoint;
		/// <summary>
		/// Mouse-down point in move mode, used with m_oPDFMousePoint to compute the move offset.
		/// </summary>
		private BBPointF m_oPDFStartPoint;
		private bool m_bMoving;
	}
}
