/*
 * An interaction that measures a straight distance on the active page. A left press fixes the
 * start point, pointer moves drag a rubber-band end point, and a left release far enough from the
 * press finishes the measurement. Points are held in PDF coordinates after passing through the
 * snapper and are converted to screen coordinates for drawing. Each end-point update reports
 * length and angle to the measure dock tab and invalidates the old and new line areas. When
 * GettingLine turns false, the tab's AddLength runs, and if the tab's CreateAnnotations is set, a
 * line annotation is added to the page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View.Input.Add;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.View.Input.Measure
{
	public class MeasureLength : DefaultInteraction, IAddAnnotation
	{
		private DockTabMeasure mMeasureTab;
		private PointF mPDFStartPoint;
		private PointF mPDFEndPoint;
		private PointF mScreenMousePoint;
		/// <summary>
		/// True from the starting press until a release that completes the line.
		/// </summary>
		protected bool m_bGettingLine;
		private PointF mScreenDownPoint;

		public MeasureLength(Mirilix.Redline.Redline pRedline)
			: base(pRedline)
		{
			this.m_oSelectPen.Width = 1f;
			this.m_oSelectPen.DashStyle = DashStyle.DashDot;
		}

		/// <summary>
		/// Subclasses can return false to ignore the tab's Snap; Shift alone then locks the
		/// direction.
		/// </summary>
		protected virtual bool AllowSnapLock
		{
			get => true;
		}

		public override string Message
		{
			get => Resources.LENGTH_INTERACTION_PROMPT;
		}

		protected bool GettingLine
		{
			get => this.m_bGettingLine;
			set
			{
				// Only a real change calls OnGettingLineChanged.
				var flag = value;
				if (flag != this.m_bGettingLine)
				{
					this.m_bGettingLine = flag;
					this.OnGettingLineChanged();
				}
				else
				{
					this.m_bGettingLine = flag;
				}
			}
		}

		protected virtual void OnGettingLineChanged()
		{
			var flag = this.GettingLine;
			if (!flag)
			{
				// Runs on every change to false, including Reset called mid-measurement.
				MeasureTab.AddLength();
			}
		}

		protected PointF PDFStartPoint
		{
			get => this.mPDFStartPoint;
			set
			{
				// Each start and end setter stores the snapped point, not the raw value.
				this.mPDFStartPoint = this.m_oRedline.GetSnapper().GetSnapPointPDF(base.ActiveDocumentView, value);
			}
		}

		protected PointF ScreenStartPoint
		{
			get => base.ActiveDocumentView.PDFToScreen(this.mPDFStartPoint);
			set
			{
				var activeDocumentView = base.ActiveDocumentView;
				var pDF = activeDocumentView.ScreenToPDF(value);
				this.mPDFStartPoint = this.m_oRedline.GetSnapper().GetSnapPointPDF(activeDocumentView, pDF);
			}
		}

		protected PointF PDFEndPoint
		{
			get => this.mPDFEndPoint;
			set
			{
				this.mPDFEndPoint = this.m_oRedline.GetSnapper().GetSnapPointPDF(base.ActiveDocumentView, value);
			}
		}

		protected PointF ScreenEndPoint
		{
			get => base.ActiveDocumentView.PDFToScreen(this.mPDFEndPoint);
			set
			{
				var activeDocumentView = base.ActiveDocumentView;
				var pDF = activeDocumentView.ScreenToPDF(value);
				this.mPDFEndPoint = this.m_oRedline.GetSnapper().GetSnapPointPDF(activeDocumentView, pDF);
			}
		}

		protected PointF PDFMousePoint
		{
			// Stored in screen coordinates, so the PDF value is converted on each read.
			get => base.ActiveDocumentView.ScreenToPDF(this.mScreenMousePoint);
			set
			{
				var activeDocumentView = base.ActiveDocumentView;
				var snapPointPDF = this.m_oRedline.GetSnapper().GetSnapPointPDF(activeDocumentView, value);
				this.mScreenMousePoint = activeDocumentView.PDFToScreen(snapPointPDF);
			}
		}

		protected PointF ScreenMousePoint
		{
			get => this.mScreenMousePoint;
			set
			{
				this.mScreenMousePoint = this.m_oRedline.GetSnapper().GetSnapPointScreen(base.ActiveDocumentView, value);
			}
		}

		public override void Init()
		{
			base.Init();
		}

		public override Cursor Cursor
		{
			get => this.m_oMeasureCursor;
		}

		public override void Reset()
		{
			// Fields are cleared directly, bypassing the snapping setters.
			this.mPDFStartPoint = PointF.Empty;
			this.mPDFEndPoint = PointF.Empty;
			this.mScreenMousePoint = PointF.Empty;
			this.GettingLine = false;
			this.mScreenDownPoint = Point.Empty;
			base.Reset();
		}

		public override bool AllowAnnotationSelection
		{
			get => false;
		}

		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			var flag = this.GettingLine;
			if (!flag)
			{
				// Kept so MouseUpLeft can measure how far the pointer moved.
				this.mScreenDownPoint = new PointF(e.X, e.Y);
				this.ScreenMousePoint = this.mScreenDownPoint;
				this.ScreenStartPoint = this.mScreenDownPoint;
				this.MeasureTab.SetPdfBasePoint(this.PDFStartPoint);
				this.GettingLine = true;
			}
		}

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			var flag = this.GettingLine;
			if (flag)
			{
				// A release within 6 pixels on both axes does not finish the line. For example, a
				// press at (100,100) and a release at (104,97) leaves GettingLine true, so the
				// next press is ignored and a later release away from this point ends the line.
				// This lets a click, move, click sequence work as well as a drag.
				var flag2 = Math.Abs(e.X - this.mScreenDownPoint.X) < 6f && Math.Abs(e.Y - this.mScreenDownPoint.Y) < 6f;
				if (!flag2)
				{
					// Becomes the reference for the next release if the snapped end still equals
					// the start.
					this.mScreenDownPoint = e.Location;
					var pointF = new PointF(e.X, e.Y);
					this.ScreenMousePoint = pointF;
					this.SetScreenEndPoint(pointF);
					// Snapping can pull the end back onto the start; the interaction then keeps
					// waiting.
					var flag3 = this.PDFStartPoint != this.PDFEndPoint;
					if (flag3)
					{
						this.GettingLine = false;
						// GettingLine is cleared before CreateLine, so the Reset inside CreateLine
						// does not call AddLength a second time.
						var flag4 = this.MeasureTab.CreateAnnotations;
						if (flag4)
						{
							this.CreateLine(this.PDFStartPoint, this.PDFEndPoint);
						}
					}
				}
			}
		}

		public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
		{
			var flag = this.GettingLine;
			if (flag)
			{
				var pointF = new PointF(e.X, e.Y);
				this.ScreenMousePoint = pointF;
				this.SetScreenEndPoint(pointF);
			}
		}

		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			var flag = this.GettingLine;
			if (flag)
			{
				var pointF = new PointF(e.X, e.Y);
				this.ScreenMousePoint = pointF;
				this.SetScreenEndPoint(pointF);
			}
		}

		public override void KeyUp(KeyEventArgs e)
		{
			var flag = this.GettingLine;
			if (flag)
			{
				// Repeats the end-point update at the last pointer position, so pressing or
				// releasing Shift changes the lock without moving the mouse.
				this.SetScreenEndPoint(this.ScreenMousePoint);
			}
			base.KeyUp(e);
		}

		public override void KeyDown(KeyEventArgs e)
		{
			var flag = this.GettingLine;
			if (flag)
			{
				this.SetScreenEndPoint(this.ScreenMousePoint);
			}
			base.KeyDown(e);
		}

		public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			var flag = this.GettingLine;
			if (flag)
			{
				var flag2 = this.PDFStartPoint != PointF.Empty && this.ScreenMousePoint != PointF.Empty;
				if (flag2)
				{
					var sHIFTDown = this.SHIFTDown;
					// The XOR means Snap on with Shift up locks, Snap on with Shift down frees,
					// and Snap off with Shift down locks. This reads SHIFTDown from the base
					// class, while SetScreenEndPoint reads it from the interaction manager.
					var flag3 = (this.AllowSnapLock && this.MeasureTab.Snap) ^ sHIFTDown;
					if (flag3)
					{
						pGraphics.DrawLine(this.m_oSelectPen, this.ScreenStartPoint,
							this.GetShiftPoint(this.ScreenMousePoint, this.ScreenStartPoint));
					}
					else
					{
						pGraphics.DrawLine(this.m_oSelectPen, this.ScreenStartPoint,
							this.ScreenMousePoint);
					}
				}
			}
			else
			{
				// With annotation creation off, the finished line stays drawn until Reset clears
				// the points.
				var flag4 = this.PDFStartPoint != PointF.Empty && this.PDFEndPoint != PointF.Empty;
				if (flag4)
				{
					pGraphics.DrawLine(this.m_oSelectPen, this.ScreenStartPoint, this.ScreenEndPoint);
				}
			}
		}

		protected virtual void SetScreenEndPoint(PointF endPoint)
		{
			var activeDocumentView = base.ActiveDocumentView;
			// The tab receives the raw pointer position in PDF coordinates, before any direction
			// lock.
			this.MeasureTab.PDFMousePosition = activeDocumentView.ScreenToPDF(endPoint);
			var sHIFTDown = this.m_oRedline.GetInteractionManager().SHIFTDown;
			var flag = (this.AllowSnapLock && this.MeasureTab.Snap) ^ sHIFTDown;
			if (flag)
			{
				endPoint = this.GetShiftPoint(endPoint, this.ScreenStartPoint);
			}
			// The invalid region joins the old line's box and the new one's, so the old line is
			// erased and the new one drawn.
			var region = new Region();
			// Before the first end point exists, only the new area is added.
			var flag2 = this.PDFEndPoint != PointF.Empty;
			if (flag2)
			{
				region.Union(
					activeDocumentView.PDFToScreen(new RectangleF(this.PDFStartPoint.X,
						this.PDFStartPoint.Y,
						this.PDFEndPoint.X - this.PDFStartPoint.X,
						this.PDFEndPoint.Y - this.PDFStartPoint.Y)));
			}

			// The setter converts to PDF coordinates and snaps the result.
			this.ScreenEndPoint = endPoint;
			region.Union(
				activeDocumentView.PDFToScreen(new RectangleF(this.PDFStartPoint.X,
					this.PDFStartPoint.Y,
					this.PDFEndPoint.X - this.PDFStartPoint.X,
					this.PDFEndPoint.Y - this.PDFStartPoint.Y)));
			this.MeasureTab.SetLength(this.PDFStartPoint, this.PDFEndPoint);
			this.MeasureTab.SetAngle(this.PDFStartPoint, this.PDFEndPoint);
			activeDocumentView.Invalidate(region);
			region.Dispose();
		}

		protected DockTabMeasure MeasureTab
		{
			get
			{
				// Looked up on first use and cached; a null result is retried on the next access.
				var flag = this.mMeasureTab == null;
				if (flag)
				{
					this.mMeasureTab =
						(DockTabMeasure) this.m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure));
				}

				return this.mMeasureTab;
			}
		}

		protected virtual void CreateLine(PointF a, PointF b)
		{
			var annotationLine =
				this.m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Line) as AnnotationLine;
			// Copies the temp annotation's data, so styling set by BuildTempAnnotation carries
			// over to the placed line.
			var flag = this.m_oRedline.GetTempAnnotation() is AnnotationLine;
			if (flag)
			{
				annotationLine.SetData(this.m_oRedline.GetTempAnnotation().GetData(false), false);
			}

			annotationLine.SetLinePoints(a, b);
			annotationLine.MoveToBoundingBox(annotationLine.Rect, 0f, 0f, 1f, 1f);
			annotationLine.Rebuild();
			this.m_oRedline.OnDocumentModified(annotationLine.Doc);
			// Clears the points; GettingLine is already false, so no further AddLength runs.
			this.Reset();
		}

		public void BuildTempAnnotation()
		{
			// Built only when the temp annotation is not already a line, so an existing line
			// template and its settings are kept.
			var flag = !(this.m_oRedline.GetTempAnnotation() is AnnotationLine);
			if (flag)
			{
				var annotationLine =
					this.m_oRedline.GetTempPage().AddAnnotation(AnnotationTypeEnu.Line) as AnnotationLine;
				var annotationMarkup = annotationLine;
				annotationMarkup
					.RichText
					.SetStyle(DradeZa.Fonts.RichText.PDFRichText.RichTextStyleSetEnu.Justification,
						Annotation.JustificationEnu.Center);
				annotationMarkup
					.RichText
					.SetStyle(DradeZa.Fonts.RichText.PDFRichText.RichTextStyleSetEnu.TextColor,
						Color.Red);
				annotationLine.Caption = true;
				annotationLine.BorderWidth = 1f;
				annotationLine.Color = Color.Red;
				annotationMarkup.Subject = "Length Measurement";
				this.m_oRedline.SetTempAnnotation(annotationLine);
				this.m_oRedline.GetTempAnnotation().Rebuild();
			}
		}
	}
}
