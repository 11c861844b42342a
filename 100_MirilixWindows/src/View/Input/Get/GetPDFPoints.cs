/*
 * Collects a set number of PDF-space points from left clicks, snapping each click through the
 * UnitsManager. Init clears the list and sets InProgress, and reaching PointCount points sets
 * Complete. When PointCount is 3, a press-and-drag builds a rectangle instead: the first click
 * anchors point one, the drag fills points two and three with a computed corner and the current
 * position, and releasing the button completes. Backspace, Delete or Ctrl+Z removes the last
 * point. Paint can mark current points in red and earlier OldPoints in gray, each numbered from 1.
 * Redline close, a mode switch or a disallowed document switch cancels an in-progress pick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Security;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.View.Input.Get {

  public class GetPDFPoints : AInteraction, IGetPDF {

    /// <summary>
    /// Minimum separation on each axis that a drag must exceed before the 3-point rectangle is
    /// formed. It is scaled once for high-DPI displays.
    /// </summary>
    private static float MIN_DISTANCE = FormsUtil.ScaleUIHiRes(10);

    private GetStatusEnu m_eStatus;
    /// <summary>
    /// Points in PDF coordinates, in the order they were taken. In 3-point mode, index 0 is the
    /// anchor, 1 the computed corner and 2 the drag point.
    /// </summary>
    private List<BBPointF> m_oPoints;
    /// <summary>
    /// Points from an earlier pick. They are drawn in gray, rotated to the current page rotation
    /// using m_iOldRotation.
    /// </summary>
    private List<BBPointF> m_oOldPoints;
    private int m_iOldRotation;
    private int m_iPointCount;
    private bool m_bAllowDocumentSwitching;
    /// <summary>
    /// Screen area from the last repaint request, kept so the next request also clears whatever was
    /// drawn there.
    /// </summary>
    private Rectangle m_oPreviousInvalidateRect;


    public GetPDFPoints(InputManager pInputManager, Mirilix.Windows.Support.Units.UnitsManager pUnitsManager, Mirilix.Windows.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey) {
      m_eStatus = GetStatusEnu.Cancelled;
      m_oPoints = new List<BBPointF>();
      m_oOldPoints = null;
      m_iOldRotation = 0;
      // A single click completes the pick unless PointCount is changed before picking starts.
      m_iPointCount = 1; // default value
      m_bAllowDocumentSwitching = false;
      Redline.Core.OnRedlineClosing += new Handler(m_oRedline_OnRedlineClosing);
    }

    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags) {
      return true;
    }

    public override Cursor Cursor {
      get {
        return CursorManager.CrossHair;
      }
    }

    public override string Message {
      get {
        return Core.Localization.CoreLoc.Translated.StrSelectPoints;
      }
    }

    public override bool AllowAnnotationSelection { get { return false; } }

    public int PointCount {
      get { return m_iPointCount; }
      set { m_iPointCount = value; }
    }

    public bool AllowDocumentSwitching {
      get {
        return m_bAllowDocumentSwitching;
      }
      set {
        m_bAllowDocumentSwitching = value;
      }
    }

    public List<BBPointF> OldPoints {
      get { return m_oOldPoints; }
      // Assigning a non-null list repaints the whole canvas so the gray points appear; assigning
      // null triggers no repaint.
      set {
        m_oOldPoints = value;
        if (m_oOldPoints != null) {
          ActiveDocumentCanvas.Invalidate();
        }
      }
    }

    public int OldRotation {
      get { return m_iOldRotation; }
      set { m_iOldRotation = value; }
    }

    public override bool SupportSnapToContent { get { return true; } }

    public bool DrawPoints { get; set; }

    // When the redline closes, our text box may lose focus which can lead to a deadlock if we are waiting on 
    // a mutex on a different thread to update our status. To prevent this, we must listen for the redline closing
    // to make sure our status gets cancelled.
    private void m_oRedline_OnRedlineClosing() {
      // check this when redline closes instead of the global c_oRedline_OnRedlineClosing which may occur before this gets checked
      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void OnBeforeDocumentContextSwitch(Core.Framework.DocumentView.IDocumentContextCore pDocumentContextOld, Core.Framework.DocumentView.IDocumentContextCore pDocumentContextNew) {
      // The pick survives a document switch only when switching is allowed and no point has been
      // taken yet. Otherwise a switch within the same document is ignored, and any other switch,
      // including one with a null context, cancels an in-progress pick.
      if (!m_bAllowDocumentSwitching || m_oPoints.Count > 0) {
        if (pDocumentContextOld != null && pDocumentContextNew != null && pDocumentContextOld.Document == pDocumentContextNew.Document) {
          return;
        }

        if (m_eStatus == GetStatusEnu.InProgress) {
          m_eStatus = GetStatusEnu.Cancelled;
        }
      }
    }

    public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush) {
      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override bool KeyDown(KeyEventArgs e) {
      switch (e.KeyData) {
        case Keys.Back:
        case Keys.Delete:
        // Each of these keys removes the newest point. The area around that point is saved first,
        // in screen pixels, so that InvalidateSelectedRect erases its marker. base.KeyDown still
        // runs for every key.
        case Keys.Control | Keys.Z:
          if (m_oPoints.Count > 0) {
            BBPointF point = ActiveDocumentCanvas.PDFToScreen(m_oPoints[m_oPoints.Count - 1]);
            int size = FormsUtil.ScaleUIHiRes(30);
            int offset = FormsUtil.ScaleUIHiRes(5);
            // The square is 30 pixels, DPI-scaled, and starts 5 scaled pixels up and left of the
            // removed point.
            m_oPreviousInvalidateRect = new Rectangle((int)point.X - offset, (int)point.Y - offset, size, size);
            m_oPoints.RemoveAt(m_oPoints.Count - 1);
          }
          InvalidateSelectedRect();
          break;

      }
      return base.KeyDown(e);
    }

    public override void MouseDownLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation) {
      if (m_eStatus == GetStatusEnu.InProgress) {
        var docCanvas = this.ActiveDocumentCanvas;
        // if we are snapping to a pdf point, use those coords
        BBPointF point = this.UnitsManager.GetSnapPointPDF(docCanvas, docCanvas.ScreenToPDF(e.Location.ToBB()), true, false, true);
        m_oPoints.Add(point);

        // Completes exactly when the count reaches PointCount. In 3-point mode the second and
        // third points normally come from dragging, and MouseUpLeft completes the pick.
        if (m_oPoints.Count == m_iPointCount) {
          m_eStatus = GetStatusEnu.Complete;
        }

        // Repaints a 30-pixel square, not DPI-scaled here, starting 5 pixels up and left of the
        // click.
        Rectangle rect = new Rectangle(e.Location.X - 5, e.Location.Y - 5, 30, 30);
        docCanvas.Invalidate(rect);
      }
    }

    public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, PDF.Annotations.Annotation pAnnotation) {
      base.MouseMove(pDocumentCanvas, e, pAnnotation);
      // Runs the snap lookup for the cursor position; the returned point is not kept.
      UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, true, false, snapToRedPreferences: true);
    }

    public override void MouseMoveLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation) {

      // 3 point mode
      if (m_iPointCount == 3) {
        // Acts only while one point exists (just clicked) or three points exist (a drag in
        // progress).
        if (m_oPoints?.Count == 1 || m_oPoints?.Count == 3) {
          var docCanvas = this.ActiveDocumentCanvas;
          BBPointF point = this.UnitsManager.GetSnapPointPDF(docCanvas, docCanvas.ScreenToPDF(e.Location.ToBB()), true, false, true);

          BBPointF delta = point - m_oPoints[0];
          // Both axes must exceed MIN_DISTANCE. For example, a drag of 50 by 5 units keeps, or
          // returns to, a single point.
          if (Math.Abs(delta.X) > MIN_DISTANCE && Math.Abs(delta.Y) > MIN_DISTANCE) {
            switch (m_oPoints.Count) {
              case 0:
                break;
              case 1:
                // The first move that is far enough adds the corner and the drag point, giving
                // three points.
                m_oPoints.Add(GetMiddlePoint(docCanvas.DocumentContext?.ActivePage, m_oPoints[0], point));
                m_oPoints.Add(point);
                break;
              default: // 3
                // Later moves replace the corner and the drag point in place.
                m_oPoints[1] = GetMiddlePoint(docCanvas.DocumentContext?.ActivePage, m_oPoints[0], point);
                m_oPoints[2] = point;
                break;
            }
          } else {
            // Moving back within MIN_DISTANCE on either axis removes both added points, leaving
            // only the anchor.
            if (m_oPoints.Count == 3) {
              // we got too close to starting point
              m_oPoints.RemoveAt(2);
              m_oPoints.RemoveAt(1);
            }
          }

          this.InvalidateSelectedRect();
        }
      }
    }

    /// <summary>
    /// Picks one of the two remaining corners of the axis-aligned rectangle whose diagonal runs
    /// from p1 to p2. Rotation is normalised, so -90 becomes 270. At rotation 0, with p1 (10,10)
    /// and p2 (50,80), p1.X - p2.X is negative, so the result is (50,10); at 90 or 180 the same
    /// inputs give (10,80). Any rotation other than 90 or 180 takes the default branch.
    /// </summary>
    BBPointF GetMiddlePoint(Page pPage, BBPointF p1, BBPointF p2) {
      var rotate = ((pPage?.Rotate ?? 0) + 360) % 360;
      switch (rotate) {
        case 90:
        case 180: {
            if (p1.X - p2.X < 0) {
              return new BBPointF(p1.X, p2.Y);
            }
            return new BBPointF(p2.X, p1.Y);
          }
        default: // 0 & 270
          {
            if (p1.X - p2.X < 0) {
              return new BBPointF(p2.X, p1.Y);
            }
            return new BBPointF(p1.X, p2.Y);
          }
      }
    }

    public override void MouseUpLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation) {
      base.MouseUpLeft(e, pAnnotation);

      // In 3-point mode, the pick completes on release once three points exist. A release with
      // only the anchor leaves the pick in progress.
      if (m_oPoints?.Count >= 3 && m_iPointCount == 3) {
        m_eStatus = GetStatusEnu.Complete;
        this.InvalidateSelectedRect();
      }
    }

    /// <summary>
    /// Repaints both the previous area and a new one. With three or more points, the new area is
    /// the screen rectangle between points 0 and 2, grown by 30 scaled pixels on each side. With
    /// one point, it is a square extending right and down from that point. Otherwise it is an empty
    /// rectangle, so only the old area is cleared.
    /// </summary>
    private void InvalidateSelectedRect() {
      Rectangle rect = new Rectangle();
      int size = FormsUtil.ScaleUIHiRes(30);

      if (m_oPoints?.Count >= 3) {
        BBPointF p1 = ActiveDocumentCanvas.PDFToScreen(m_oPoints[0]);
        BBPointF p2 = ActiveDocumentCanvas.PDFToScreen(m_oPoints[2]);
        var r = new BBRectangleF(p1, p2);
        r.Inflate(size, size);
        rect = BBRectangle.Round(r).ToGDI();
      } else if (m_oPoints?.Count == 1) {
        BBPointF point = ActiveDocumentCanvas.PDFToScreen(m_oPoints[0]);
        rect = new Rectangle((int)point.X, (int)point.Y, size, size);
      }

      ActiveDocumentCanvas.Invalidate(m_oPreviousInvalidateRect);
      m_oPreviousInvalidateRect = rect;
      ActiveDocumentCanvas.Invalidate(rect);
    }

    public override void Init() {
      m_eStatus = GetStatusEnu.InProgress;
      // Clears the points from any earlier pick; PointCount, OldPoints and OldRotation are kept.
      m_oPoints.Clear();
    }

    public GetStatusEnu Status {
      get {
        return m_eStatus;
      }
    }

    public BBPointF[] AquirePoints() {
      // Returns a copy of the points in the order taken, without changing the status.
      return m_oPoints.ToArray();
    }

    /// <summary>
    /// True when no two points have exactly equal X and Y; an empty or single-point list gives
    /// true.
    /// </summary>
    public bool PointsUnique() {
      var duplicateKeys = m_oPoints.GroupBy(pt => new { pt.X, pt.Y })
          .Where(group => group.Count() > 1)
          .Select(group => group.Key);
      return duplicateKeys.ToList().Count == 0;
    }

    public override void Paint(DocumentCanvas pDocumentCanvas, PDF.PDFGraphics.Rendering.APDFGraphics pGraphics) {
      UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

      if (this.DrawPoints) {
        //gray oldpoints
        if (m_oOldPoints != null && m_oOldPoints.Count > 0) {
          // in pages without matrix, d.TransformPoints() along with point.Rotate()
          // return wrong point, DradeZa.Util.GraphicUtil.Rotate may workaround
          PaintPoints(pDocumentCanvas, pGraphics, m_oOldPoints, Redline.Core.ActivePage.Rotate - m_iOldRotation, BBColor.Gray);
        }
      }

      //draw the selection rectangle
      if (m_oPoints?.Count == 3) {
        // The outline between points 0 and 2 is drawn only when exactly three points exist.
        using (this.GetSelectPen(pGraphics)) {
          BBPointF p1 = pDocumentCanvas.PDFToScreen(m_oPoints[0]);
          BBPointF p2 = pDocumentCanvas.PDFToScreen(m_oPoints[2]);
          pGraphics.DrawRectangle(this.GetSelectPen(pGraphics), new BBRectangleF(p1, p2));
        }
      }

      if (this.DrawPoints) {
        // Current points are drawn with no extra rotation.
        PaintPoints(pDocumentCanvas, pGraphics, m_oPoints, 0, BBColor.Red);
      }
    }

    private void PaintPoints(DocumentCanvas pDocumentCanvas, PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, List<BBPointF> pPoints, int pRotation, BBColor pColor) {
      var pen = pGraphics.CreatePen(pColor);
      var brush = pGraphics.CreateBrush(pColor);

      var page = pDocumentCanvas.DocumentContext?.ActivePage;
      BBMatrix m = BBMatrix.Identity;
      // Rotation is applied in PDF space about the centre of the page's crop box, before
      // conversion to screen coordinates.
      m.RotateAt(pRotation, PDF.Util.GraphicUtil.FindCenter(page.CropBox));

      float offset = FormsUtil.ScaleUIHiRes(5f);

      BBPointF[] pt = new BBPointF[1];
      for (var i = 0; i < pPoints.Count; i++) {
        pt[0] = pPoints[i];
        // The single-element array holds the point being transformed, and the result is read back
        // from pt[0].
        m.TransformPoints(pt);
        BBPointF point = pDocumentCanvas.PDFToScreen(pt[0]);
        // Two diagonals reaching offset from the point in each direction draw an X centred on it.
        pGraphics.DrawLine(pen, point.X - offset, point.Y - offset, point.X + offset, point.Y + offset);
        pGraphics.DrawLine(pen, point.X + offset, point.Y - offset, point.X - offset, point.Y + offset);

        // draw the number above and to the right
        float x = point.X + FormsUtil.ScaleUIHiRes(10f);
        float y = point.Y + FormsUtil.ScaleUIHiRes(20f);
        var font = PDF.Dependencies.PDFFactory.Worker.GetFontCache().Helvetica.Font;

        int size = FormsUtil.ScaleUIHiRes(16);
        // The transform is saved before each label and restored after it; otherwise the translate
        // and scale would carry over to the next point.
        var transform = pGraphics.Transform;
        pGraphics.TranslateTransform(x, y);
        pGraphics.ScaleTransform(size, size);
        // Labels are numbered from 1 in the order the points were taken.
        PDF.PDFGraphics.Rendering.FontRenderer.DrawString(
            pGraphics,
            font,
            brush,
            (i + 1).ToString(),
            size
            );
        pGraphics.Transform = transform;
      }

      pen.Dispose();
      brush.Dispose();
    }
  }
}
