/*
 * Measures an angle from three picked points, using the segment-measuring base. The constructor
 * hooks OnSelectPolygon: once at least three points are chosen, it updates the measure tab's
 * readings. If the tab is set to create annotations, it also adds an angle annotation on the
 * active page, fills in its points, subject, label, measure and formatted angle text, and resets
 * for the next angle. While points are being picked, MousePointUpdated feeds the tab live segment
 * lengths and angle readings. BuildTempAnnotation creates a captioned angle annotation as the
 * input annotation unless an angle annotation is already selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa.Annotations;
using DradeZa.Actions;
using DradeZa.Util;
using Mirilix.Utilities.Logger;
using Mirilix.Redline.View.Controls;
using Mirilix.Redline.View.Input.Add;

namespace Mirilix.Redline.View.Input.Measurement
{
  public class MeasureAngle : MeasureSegmentsInteraction, IAddAnnotation
  {
    public MeasureAngle(Redline pRedline)
      : base(pRedline)
    {
      // Reset runs before the handler is attached, so picking starts from a clean state.
      Reset();
      OnSelectPolygon += ( PolyPoints ) => {
        // Fewer than three points are ignored; the view uses the first three, but the whole list
        // becomes angle.Points.
        if ( PolyPoints.Count < 3 ) return;
        MeasureTab.SetMeasureView( PolyPoints[0].Point, PolyPoints[1].Point, PolyPoints[2].Point );
        MeasureTab.SetPolyPointData();
        MeasureTab.UpdateLabelView();

        if ( MeasureTab.CreateAnnotations )
        {
          var angle = m_oRedline.ActivePage.AddAnnotation( AnnotationTypeEnu.MeasureAngle ) as AnnotationMeasureAngle;

          // If an angle annotation is selected, its data is copied onto the new one, so the new
          // angle takes on its settings.
          if ( m_oRedline.SelectedAnnotation is AnnotationMeasureAngle )
            angle.SetData( m_oRedline.SelectedAnnotation.GetData( false ), false );

          angle.Points = PolyPoints;

          if ( MeasureTab.UseSubject )
            angle.Subject = MeasureTab.Subject;

          if ( MeasureTab.UseLabel )
            angle.Label = MeasureTab.Label;

          angle.Measure = m_oSourceMeasure;

          if ( !angle.Measure.HasAngleFormat )
          {
            // If no angle format exists, one is created with a scale of 10 to the distance
            // precision; a RawDistancePrecision of 2 gives 100.
            angle.Measure.SetAngleFormat( 1.0f, (int)Math.Pow( 10, m_oSourceMeasure.RawDistancePrecision ) );
          }

          // The contents hold the angle formatted from the annotation's own points.
          angle.Contents = angle.Measure.FormatAngle( angle.GetAngle() );
          angle.Rebuild();
          // Reset comes before the added event, so the next three clicks start a new angle.
          Reset();

          // inform the that a new annotation has been created
          m_oRedline.InvokeAnnotationAdded( angle.Doc );
        }
      };
    }

    /// <summary>
    ///  Measure angle allows self-intersection of the polyline segments.
    /// </summary>
    override protected bool AllowSelfIntersection
    {
      get { return true; }
    }

    /// <summary>
    /// Measure angle doesn't support curved segments.
    /// </summary>
    override protected bool AllowCurves
    {
      get { return false; }
    }

    /// <summary>
    /// Measure angle supports unclosed polylines.
    /// </summary>
    override protected bool AllowUnclosed
    {
      get { return true; }
    }

    /// <summary>
    /// We need 3 points.
    /// </summary>
    override protected int PointCountRequired
    {
      get {return 3;}
    }

    /// <summary>
    /// We want shift to mean polygon closed.
    /// </summary>
    override protected bool InvertShift
    {
      get{return false;}
    }

    /// <summary>
    /// Angle format message.
    /// </summary>
    public override String Message
    {
      get
      {
        return Mirilix.Redline.Properties.Resources.ANGLE_MEASUREMENT_FORMAT_MESSAGE;
      }
    }

    /// <summary>
    /// We don't want to snap to angles while drawing.
    /// </summary>
    /// <param name="pPDFMousePoint"></param>
    override protected void MousePointUpdated( PointF pPDFMousePoint )
    {
      if ( m_bGettingLine )
      {
        MeasureTab.SetMouseLabel( pPDFMousePoint );

        if ( m_oPDFVerts.Count > 0 )
        {
          // The segment length is skipped while the pointer sits exactly on the last vertex, so a
          // zero-length segment is never shown.
          if ( !GraphicUtil.ComparePoints( LastPDFVert, pPDFMousePoint ) )
          {
            // segment length
            MeasureTab.SetMeasureView( LastPDFVert, pPDFMousePoint );
          }

          // set angle
          if ( m_oPDFVerts.Count == 1 )
          {
            MeasureTab.SetAngleMeasureView( LastPDFVert, pPDFMousePoint );
          }
          else
          {
            MeasureTab.SetMeasureView( m_oPDFVerts[m_oPDFVerts.Count - 2].Point, LastPDFVert, pPDFMousePoint );
          }
        }
      }

      // The label view is refreshed on every update, even when no line is being picked.
      MeasureTab.UpdateLabelView();
    }

    #region IAddAnnotation Members

    void IAddAnnotation.BuildTempAnnotation()
    {
      // When an angle annotation is already selected, no temporary one is made, so the selected
      // one is used instead.
      if (!(m_oRedline.SelectedAnnotation is AnnotationMeasureAngle))
      {
        AnnotationMeasureAngle angle = 
          m_oRedline.ActivePage.AddAnnotation( AnnotationTypeEnu.MeasureAngle )
          as AnnotationMeasureAngle;

        m_oRedline.SetInputAnnotation( angle );

        if ( angle != null )
        {
          angle.Caption = true;
          m_oRedline.SelectedAnnotation.Rebuild();
        }
      }
    }

    #endregion
  }
}
