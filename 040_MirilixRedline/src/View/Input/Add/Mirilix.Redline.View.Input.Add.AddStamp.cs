/*
 * Interaction mode that places a stamp annotation by clicking or dragging a rectangle on the
 * active page. A left mouse press records the size of the default stamp and loads the default
 * stamp file first when that size is empty. The recorded size then sets the aspect-ratio
 * constraint in GetShiftPoint, centers the rectangle on a single click, and gives the scale
 * factors once the rectangle is chosen. The selection path adds a stamp to the page, copies the
 * default stamp's data into it, snaps its rectangle to the grid, then either keeps sticky mode or
 * makes the new stamp active and returns to the default mode.
 */
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input.Select;
using Mirilix.Utilities.Stamp;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Redline.View.Input.Add
{
  public class AddStamp : SelectRectangle, IAddAnnotation
  {
    /// <summary>
    /// Unscaled size of the default stamp, taken on a left mouse press; an empty size turns off the
    /// aspect constraint and the scaling.
    /// </summary>
    private SizeF m_oOriginalStampSize;
    private Cursor m_cursor;

    public AddStamp(Redline pRedline) : base(pRedline)
    {
      m_cursor = DefaultInteraction.LoadCursor("Stamp.cur");
      OnSelectRectangle += new SelectRectangleHandler(_OnSelectRectangle);
      m_oOriginalStampSize = SizeF.Empty;
    }


    public override System.Windows.Forms.Cursor Cursor { get { return m_cursor; } }

    internal override bool SupportSHIFT
    {
      get { return true; }
    }

    protected override bool SHIFTDown
    {
      get
      {
        // Inverts the base Shift state, so the base's held-Shift behavior, the aspect-ratio
        // constraint here, applies while Shift is up.
        return !base.SHIFTDown;
      }
    }

    public override String Message
    {
      get { return Resources.ADD_STAMP_MESSAGE; }
    }

    /// <summary>
    /// Projects the cursor onto a line through the start point whose slope is the stamp's
    /// height/width ratio, so the dragged rectangle keeps the stamp's proportions.
    /// </summary>
    protected override PointF GetShiftPoint(PointF pPoint, PointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
    {
      pSnapAngle = PDFVectorDataSnapAngle.Simple;
      PDFDocumentTab oTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
      if (oTab == null)
        return PointF.Empty;

      if (m_oOriginalStampSize.IsEmpty)
        return pPoint;

      float fPerpecdAngle = (float)m_oOriginalStampSize.Height / m_oOriginalStampSize.Width;

      //Update for page rotation.
      if (m_oRedline.ActivePage.Rotate % 180 == 90)
        fPerpecdAngle = 1 / fPerpecdAngle;

      float ex = (float)pPoint.X - pStartPoint.X;
      float ey = (float)pPoint.Y - pStartPoint.Y;

      // Gives the slope the sign that puts the line in the cursor's quadrant: positive when ex and
      // ey share a sign, negative otherwise, with ey equal to 0 counting as negative.
      if (ex > 0)
      {
        if (ey <= 0)
          fPerpecdAngle = -fPerpecdAngle;
      }
      else
      {
        if (ey > 0)
          fPerpecdAngle = -fPerpecdAngle;
      }


      // Orthogonal projection onto y - sy = m(x - sx). Example: a 200x100 stamp gives m = 0.5;
      // start (0,0) and cursor (10,10) give X = 15/1.25 = 12 and Y = 7.5/1.25 = 6, a 2:1 point.
      float fFinalX = (fPerpecdAngle * fPerpecdAngle * pStartPoint.X + pPoint.X - fPerpecdAngle * pStartPoint.Y + fPerpecdAngle * pPoint.Y)
                        / (1 + fPerpecdAngle * fPerpecdAngle);
      float fFinalY = (-fPerpecdAngle * pStartPoint.X + fPerpecdAngle * pPoint.X + pStartPoint.Y + fPerpecdAngle * fPerpecdAngle * pPoint.Y)
                        / (1 + fPerpecdAngle * fPerpecdAngle);

      return new PointF(fFinalX, fFinalY);
    }

    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
    {
      AnnotationBRXStamp oStamp = m_oRedline.DefaultAnnotation as AnnotationBRXStamp;
      if (oStamp != null)
      {
        m_oOriginalStampSize = oStamp.BBox.Size;

        if (m_oOriginalStampSize.IsEmpty)
        {
          //If the stamp is empty, then we really need it to have a default file set.
          String stampDefaultedTo = StampUtil.GetDefaultStamp();

          if (stampDefaultedTo != null && stampDefaultedTo.Length > 0)
          {
            oStamp.Edit();
            oStamp.BRXFileName = stampDefaultedTo;

            oStamp.Rebuild();
            m_oOriginalStampSize = oStamp.BBox.Size;
          }
          else
          {
            // Returns without calling the base, so no rectangle selection starts when there is no
            // stamp to place.
            m_oRedline.DoErrorMessage(Resources.STAMPS_NO_DEFAULT_ERROR);

            return;
          }
        }
      }
      else
      {
        m_oOriginalStampSize = SizeF.Empty;
      }
      base.MouseDownLeft(e, pAnnotation);
    }

    private void _OnSelectRectangle(Rectangle pRectangle, Boolean pIsMouseClick)
    {
      // Drag selections reach the shared handler as not a single click.
      _OnSelectRectangle((RectangleF)pRectangle, false);
    }

    public override Boolean SingleClick(MouseEventArgs e)
    {
      DocumentView oDocumentView = ActiveDocumentView;

      PointF oPoint = oDocumentView.ScreenToPDF(e.Location);

      // PDF-space rectangle of the unscaled stamp size centered on the click; it goes to screen
      // space because the handler converts it back to PDF.
      RectangleF oRect = new RectangleF(oPoint.X - m_oOriginalStampSize.Width / 2f, oPoint.Y - m_oOriginalStampSize.Height / 2f,
        m_oOriginalStampSize.Width, m_oOriginalStampSize.Height);

      _OnSelectRectangle(oDocumentView.PDFToScreen(oRect), true);

      return true;
    }

    private void _OnSelectRectangle(RectangleF pRectangle, Boolean pSingleClick)
    {
      DocumentView oDocumentView = ActiveDocumentView;
      PDFDocumentTab oTab = oDocumentView.DocumentTab as PDFDocumentTab;
      if (oTab == null)
        return;

      AnnotationBRXStamp oStamp = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;

      //Copy the content over if it's a strip, to use it as a template.
      if (m_oRedline.DefaultAnnotation is AnnotationBRXStamp)
        oStamp.SetData(m_oRedline.DefaultAnnotation.GetData(false), false);

      RectangleF oSnapToRect = m_oRedline.GridUtil.GetSnapRectanglePDF(oDocumentView, oDocumentView.ScreenToPDF(pRectangle));
      oStamp.RectangleF = oSnapToRect;

      if (!m_oOriginalStampSize.IsEmpty)
      {
        float fWidth = oSnapToRect.Width;
        float fHeight = oSnapToRect.Height;

        //If rotation is +90 or -90, then we want to switch the width/height for our purposes.
        if (!pSingleClick)
        {
          Int32 iRotation = oStamp.Page.Rotate % 360;
          if (iRotation == 90 || iRotation == 270)
          {
            float iTemp = fWidth;
            fWidth = fHeight;
            fHeight = iTemp;
          }
        }

        // Scale is snapped size over original size, for example 300x150 over 200x100 giving 1.5
        // and 1.5.
        float fScaleX = fWidth / m_oOriginalStampSize.Width;
        float fScaleY = fHeight / m_oOriginalStampSize.Height;

        oStamp.ScaleX = fScaleX;
        oStamp.ScaleY = fScaleY;
      }

      oStamp.Rebuild();

      if (m_oRedline.DefaultAnnotationLocked) { m_oRedline.ActiveDocumentView.SetDefaultAnnotation(oStamp); }

      // Outside sticky mode the new stamp becomes the active annotation and the default
      // interaction mode takes over; in sticky mode this mode stays on for further stamps.
      if (!m_oRedline.GetInStickyMode())
      {
        oTab.TabPageAnnotationManager.ActiveAnnotation = oStamp;
        m_oRedline.CurrentInteractionMode = m_oRedline.CommandManager.DefaultInterractionMode;
      }
      else
      {
        m_oRedline.RefreshStickyMode();
      }
    }


    public override Boolean AllowAnnotationSelection
    {
      get
      {
        return false;
      }
    }

    public void BuildTempAnnotation()
    {
      // Makes sure the default annotation is a stamp, so MouseDownLeft can read its size.
      if (!(m_oRedline.DefaultAnnotation is AnnotationBRXStamp))
      {
        m_oRedline.AddDefaultAnnotation(m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Stamp));
        m_oRedline.DefaultAnnotation.Rebuild();
      }
    }
  }
}
