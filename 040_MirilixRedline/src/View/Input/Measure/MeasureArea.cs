/*
 * Measures the area of a polygon or dragged rectangle, feeding live length, angle, perimeter and
 * area figures to the Measure dock tab as the mouse moves. The base selection class reports each
 * finished outline through OnSelectPolygon, which records area and perimeter in the tab. When the
 * tab asks for annotations, it also adds an area annotation styled from the temporary annotation
 * that BuildTempAnnotation keeps. The Snap setting of the tab flips the meaning of the Shift key.
 */
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Redline.DockTabs;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;

using DradeZa.Util;

namespace Mirilix.Redline.View.Input.Measure
{
	/// <summary>
	/// Measure a polygon
	/// </summary>
	internal class MeasureArea : Select.SelectPolyOrRectangle, Add.IAddAnnotation
	{
		/// <summary>
		/// Filled lazily and cached by MeasureTab; read the tab through that property.
		/// </summary>
		private DockTabMeasure m_oMeasureTab;

		/// <summary>
		/// Initializes an area measuring object
		/// </summary>
		/// <param name="pRedline"></param>
		public MeasureArea(Redline pRedline) : base(pRedline)
		{
			// Reset also clears the Measure tab, so the tool starts with empty figures.
			Reset();
			m_oSelectPen.Width = 1;
			m_oSelectPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
			OnSelectPolygon += new SelectPolygonHandler(OnPolygonSelected);
		}

		protected override bool SHIFTDown
		{
			get
			{
				// Snap on with Shift up reads as Shift down, and Snap on with Shift held reads as
				// up; with Snap off the key is used as is.
				return base.SHIFTDown ^ MeasureTab.Snap;
			}
		}

		public override string Message
		{
			get { return Properties.Resources.MeasureAreaInstruction(); }
		}

		public override bool AllowAnnotationSelection
		{
            get { return false; }
		}

		public override void Reset()
		{
			MeasureTab.Clear();
			base.Reset();
		}

		public override Cursor Cursor
		{
			get { return m_oMeasureCursor; }
		}

		protected override void MousePointUpdated(PointF pPDFMousePoint)
		{
			MeasureTab.PDFMousePosition = pPDFMousePoint;
			if(m_bGettingLine)
			{
				MeasureTab.RecalcPerimeter(pPDFMousePoint);
				if(m_oPDFVerts.Count > 0)
				{
					MeasureTab.SetLength(LastPDFVert, pPDFMousePoint);
					// With one vertex the angle comes from that single segment; with more, it is
					// the angle at the last vertex between the previous segment and the segment to
					// the mouse.
					if(m_oPDFVerts.Count == 1)
					{
                        MeasureTab.SetAngle(LastPDFVert, pPDFMousePoint);
					}
					else
					{
						MeasureTab.SetAngle(m_oPDFVerts[m_oPDFVerts.Count - 2], LastPDFVert, pPDFMousePoint);
					}
				}
			}
			else if(m_bDraggingArea)
			{
				MeasureTab.SetArea(LastPDFVert, pPDFMousePoint);
			}
		}

		protected override void BeginGettingLine()
		{
			MeasureTab.Reset();			
			if(m_oPDFVerts.Count > 0)
			{
				DocumentView oDocumentView = ActiveDocumentView;
				RectangleF rRect = GraphicUtil.FindBoundingBoxPoints(m_oPDFVerts);
				RectangleF rRectS = oDocumentView.PDFToScreen(rRect);
				// The screen box around the vertices already placed, grown by 2 pixels on each
				// side, is invalidated so that area is repainted.
				rRectS.Inflate(2, 2);			
				using (Region oRegion = new Region(rRectS))
				{
					oDocumentView.Invalidate(oRegion);
				}
			}
		}

		protected override void VertAdded(PointF pPoint)
		{
			MeasureTab.SetPdfBasePoint(pPoint);
			MeasureTab.AddPoint(pPoint);
		}

		private void OnPolygonSelected(System.Collections.Generic.List<PointF> pList)
		{
			MeasureTab.SetArea(pList);
			MeasureTab.AddArea();
			MeasureTab.AddPerimeter();

			DocumentView oDocumentView = ActiveDocumentView;

			// When no annotation is wanted, the figures stay in the tab and only the view is
			// repainted.
			if (MeasureTab.CreateAnnotations)
			{
				AnnotationMeasureArea oAnnotation = (AnnotationMeasureArea)m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Measurement3D);
				if (m_oRedline.TempAnnot is AnnotationMeasureArea)
				{
					oAnnotation.SetData(m_oRedline.TempAnnot.GetData(false), false);
				}
				System.Collections.Generic.List<PointF> pPointsPDF = new System.Collections.Generic.List<PointF>();
				foreach (PointF pPoint in pList)
				{
					// Each outline point passes through the snap manager before it is stored in
					// the annotation.
					pPointsPDF.Add(m_oRedline.SnapManager.GetSnapPointPDF(oDocumentView, pPoint));
				}
				oAnnotation.Points = pPointsPDF;
				oAnnotation.Subject = AnnotationPolygon.MEASUREMENT_AREA;
				oAnnotation.Contents = MeasureTab.AreaStr;
				oAnnotation.Rebuild();
				// Reset clears the tab, so Contents has to be taken from AreaStr before this call.
				Reset();
				m_oRedline.AddAnnotToDocToUndo(oAnnotation.Doc);
			}
			else
			{
				oDocumentView.Invalidate();
			}
		}

		private DockTabMeasure MeasureTab
		{
			get
			{
				if (m_oMeasureTab == null)
				{
					m_oMeasureTab = (DockTabMeasure)m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure));
				}
				return m_oMeasureTab;
			}
		}

		public void BuildTempAnnotation()
		{
			// The temporary annotation holds the style copied into each area annotation in
			// OnPolygonSelected; a new one is built only when the current one is not already an
			// area annotation.
			if (!(m_oRedline.TempAnnot is AnnotationMeasureArea))
			{
				AnnotationMeasureArea oAnnotation = m_oRedline.Doc.AddAnnotation(AnnotationTypeEnu.Measurement3D) as AnnotationMeasureArea;
				oAnnotation.Subject = AnnotationPolygon.MEASUREMENT_AREA;
				oAnnotation.Rebuild();
				m_oRedline.TempAnnot = oAnnotation;
				if (oAnnotation != null)
				{
					m_oRedline.TempAnnot.Rebuild();
				}
			}
		}
	}
}
