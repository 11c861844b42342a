/*
 * Drags the control point of a measure-count annotation: while the pointer moves it keeps the
 * position in PDF coordinates and paints a filled preview of the count shape there, and on release
 * moves the annotation's center to the drop point.
 */
using System.Collections.Generic;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Plugins;
using DradeZa.Annotations;
using Mirilix.Redline.View.Input.Commands;
using DradeZa.PDFGraphics.Objects;
using DradeZa;
using Mirilix.Utilities;
using DradeZa.PDFGraphics.Parser;
using DradeZa.PDFGraphics.Resources;
using DradeZa.PDFGraphics.Content;
using DradeZa.Util;
using DradeZa.PDFGraphics.Tracker;
using DradeZa.PDFGraphics.State;
using Mirilix.Redline.View;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Redline;
using DradeZa.Text;
using Mirilix.Redline.Settings;
using Mirilix.Redline.Resources;
using Mirilix.Utilities.GUI.Controls;
using Mirilix.Redline.IconInfo;
using DradeZa.PDFGraphics;

namespace Mirilix.Redline.View.Input.Edit
{
  public class EditMeasureCount : EditMarkup
  {
    /// <summary>
    /// Last pointer position in PDF coordinates, shared by the move, invalidate and paint steps;
    /// (0,0) until the first move.
    /// </summary>
    private PointF m_iPointPDF;

    public EditMeasureCount(Redline pRedline)
      : base(pRedline) { }
    /// <summary>
    /// Invalidating before and after updating the point repaints both the old and the new preview.
    /// The control point's annotation must be an AnnotationMeasureCount.
    /// </summary>
    public override void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
    {
      AnnotationMeasureCount ann = pControlPoint.Annotation as AnnotationMeasureCount;
      InvalidateMarkup(ann);

      m_iPointPDF = ActiveDocumentView.ScreenToPDF(pScreenPoint);

      InvalidateMarkup(ann);
    }

    /// <summary>
    /// Takes the bounding box of the shape points built in PDF space, converts it to screen pixels
    /// and grows it by 2 pixels on each side.
    /// </summary>
    private void InvalidateMarkup(AnnotationMeasureCount pAnn)
    {
      List<PointF> points = AnnotationMeasureCount.BuildPoints(pAnn.CountStyle, m_iPointPDF, pAnn.Scale, pAnn.Page.Rotate);
      RectangleF screenBB = GraphicUtil.FindBoundingBoxPoints(points);
      RectangleF bbPDF = ActiveDocumentView.PDFToScreen(screenBB);
      bbPDF.Inflate(2.0f, 2.0f);

      ActiveDocumentView.Invalidate(Rectangle.Round(bbPDF));
    }
		
		
		/// <summary>
		/// The new center is set between Edit and Rebuild, then the edit session ends.
		/// </summary>
		public override void MouseUpControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
    {
      AnnotationMeasureCount a = pControlPoint.Annotation as AnnotationMeasureCount;
      a.Edit();
      a.Center = ActiveDocumentView.ScreenToPDF(pScreenPoint);
      a.Rebuild();
      m_oRedline.EditEnd();
    }
    /// <summary>
    /// Points are converted to screen coordinates, joined as lines and filled with the interior
    /// color.
    /// </summary>
    public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
    {
      DocumentView dv = ActiveDocumentView;
      AnnotationMeasureCount markup = pControlPoint.Annotation as AnnotationMeasureCount;
      List<PointF> points = AnnotationMeasureCount.BuildPoints(markup.CountStyle, m_iPointPDF, markup.Scale, markup.Page.Rotate);
      for (int i = 0; i < points.Count; i++)
        points[i] = dv.PDFToScreen(points[i]);

      System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath();
      p.AddLines(points.ToArray());
      System.Drawing.Brush b = new System.Drawing.SolidBrush(markup.InteriorColor);
      pGraphics.FillPath(b, p);
      b.Dispose();
      p.Dispose();
    }
  }
}
