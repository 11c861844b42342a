/*
 * Lets the user pick a colour from the screen with an eyedropper. While the status is InProgress,
 * mouse movement samples the pixel under the cursor into m_oColor, and Paint draws that colour as
 * a rounded swatch in the canvas's bottom-right corner. Init must run first to reset the colour
 * and set InProgress. A left click sets Complete, while closing the redline, moving to another
 * document or switching interaction mode sets Cancelled. When crosshairs are drawn under the Skia
 * engine, the pixel is read in a paint-done callback after the canvas repaints; otherwise it is
 * read directly on each move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.Security;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.View.Input.Get {

  public class GetPDFColor : AInteraction, IGetPDF {

    private GetStatusEnu m_eStatus;
    private BBColor m_oColor;
    /// <summary>
    /// Canvas that currently holds the PaintDone callback, kept so the callback can be unhooked
    /// when the cursor moves to another canvas or on Reset.
    /// </summary>
    private DocumentCanvas _canvas;
    /// <summary>
    /// Swatch side and its gap from the canvas's right and bottom edges, in canvas pixels.
    /// </summary>
    private int PREVIEW_SIZE = 64;
    private int PREVIEW_OFFSET = 16;
    /// <summary>
    /// Cursor position saved by MouseMove so that PaintDone can sample it after the repaint.
    /// </summary>
    private Point _lastPoint = Point.Empty;


    public GetPDFColor(InputManager pInputManager, Mirilix.Windows.Support.Units.UnitsManager pUnitsManager, Mirilix.Windows.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey) {
      Redline.Core.OnRedlineClosing += new Handler(m_oRedline_OnRedlineClosing);
    }

    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags) {
      return true;
    }

    public override Cursor Cursor {
      get {
        return CursorManager.EyeDropper;
      }
    }

    public override string Message {
      get {
        return Core.Localization.CoreLoc.Translated.StrSelectColor;
      }
    }

    public override bool AllowAnnotationSelection {
      get {
        return false;
      }
    }

    public override bool SupportsTempAnnotations {
      get {
        return true;
      }
    }

    public bool AllowDocumentSwitching {
      get {
        return false;
      }
    }

    private void m_oRedline_OnRedlineClosing() {
      // check this when redline closes instead of the global c_oRedline_OnRedlineClosing which may occur before this gets checked
      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void OnBeforeDocumentContextSwitch(Core.Framework.DocumentView.IDocumentContextCore pDocumentContextOld, Core.Framework.DocumentView.IDocumentContextCore pDocumentContextNew) {
      // A switch between contexts of the same document keeps the pick going. A switch where either
      // context is null, or where the documents differ, cancels it.
      if (pDocumentContextOld != null && pDocumentContextNew != null && pDocumentContextOld.Document == pDocumentContextNew.Document) {
        return;
      }

      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush) {
      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, PDF.Annotations.Annotation pAnnotation) {
      if (m_eStatus != GetStatusEnu.InProgress) {
        return;
      }
      BBColor color = GetColor(e.X, e.Y);
      // In this path the colour is not stored here. The position is recorded and the swatch area
      // invalidated, and PaintDone reads the pixel once painting finishes.
      if (Revu.Application.DrawCrosshairs && PDF.APreferences.Keg.RenderEngineIsSKia) {
        // force paint to invalidate last point when cursor moves
        // _canvas can be null in some circumstances, not sure why
        if (_canvas != null && _canvas != pDocumentCanvas) {
          _canvas.OnPaintDoneCallback = null;
        }
        // PaintDone is hooked only when the canvas has no callback yet, so repeated moves do not
        // add it again. The canvas is remembered so it can be unhooked later.
        if (pDocumentCanvas.OnPaintDoneCallback == null) {
          pDocumentCanvas.OnPaintDoneCallback += PaintDone;
          _canvas = pDocumentCanvas;
        }
        _lastPoint = e.Location;
        InvalidateRect(pDocumentCanvas);
      } else {
        // GDI can use direct pixel read
        if (color.ToArgb() != m_oColor.ToArgb()) {
          m_oColor = color;
          InvalidateRect(pDocumentCanvas);
        }
      }
    }

    private void PaintDone(DocumentCanvas pDocumentCanvas) {
      BBColor color = GetColor(_lastPoint.X, _lastPoint.Y);
      // SKia inverting for dark mode, 
      if (PDF.APreferences.Keg.RenderEngine == PDF.APreferences.RenderingEngine2D.SkiaDark) {
        // XOR with 0xFFFFFF flips the red, green and blue bytes and leaves alpha unchanged,
        // undoing the dark-mode inversion; for example ARGB FF102030 becomes FFEFDFCF.
        color = Color.FromArgb(color.ToArgb() ^ 0xFFFFFF).ToBBColor();
      }
      m_oColor = color;
    }

    private void InvalidateRect(DocumentCanvas pDocumentCanvas) {
      RectangleF rect = PreviewRect.ToGDI();
      // Widening by 8 pixels on each side makes the repaint also cover the area just around the
      // swatch, including its outline.
      rect.Inflate(8, 8);
      pDocumentCanvas.Invalidate(Rectangle.Round(rect));
    }

    public override void MouseDownLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation) {
      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Complete;
      }
    }

    /// <summary>
    /// Returns Transparent when there is no active canvas, or when the point lies within 2 pixels
    /// of the swatch, so the swatch never samples itself. Otherwise the pixel is read through a GDI
    /// device context, and the Win32 COLORREF is converted with ColorTranslator.FromWin32.
    /// </summary>
    private BBColor GetColor(int pX, int pY) {
      DocumentCanvas activeCanvas = this.ActiveDocumentCanvas;
      if (activeCanvas == null) {
        return BBColor.Transparent;
      }
      BBRectangleF rect = this.PreviewRect;
      rect.Inflate(2f, 2f);
      if (rect.Contains((float)pX, (float)pY)) {
        return BBColor.Transparent;
      }
      Graphics graphics = activeCanvas.CreateGraphics();
      IntPtr hdc = graphics.GetHdc();
      Color c = ColorTranslator.FromWin32((int)GDI32.GetPixel(hdc, pX, pY));
      // The HDC obtained from GetHdc has to be released before the Graphics is disposed.
      graphics.ReleaseHdc(hdc);
      graphics.Dispose();
      return c.ToBBColor();
    }

    /// <summary>
    /// Square in the bottom-right corner of the canvas. For an 800 by 600 canvas it is 64 by 64 at
    /// (720, 520), since 800 - 16 - 64 = 720 and 600 - 16 - 64 = 520. It is Empty when there is no
    /// active canvas.
    /// </summary>
    private BBRectangleF PreviewRect {
      get {
        DocumentCanvas activeCanvas = this.ActiveDocumentCanvas;
        if (activeCanvas == null) {
          return BBRectangleF.Empty;
        }
        return new BBRectangleF(
            (float)(activeCanvas.Width - PREVIEW_OFFSET - PREVIEW_SIZE),
            (float)(activeCanvas.Height - PREVIEW_OFFSET - PREVIEW_SIZE),
            PREVIEW_SIZE,
            PREVIEW_SIZE);
      }
    }

    /// <summary>
    /// Fills the swatch with the last sampled colour, which is Transparent until a sample exists,
    /// and outlines it in white with corners rounded by 6.
    /// </summary>
    public override void Paint(DocumentCanvas pDocumentCanvas, PDF.PDFGraphics.Rendering.APDFGraphics pGraphics) {
      pGraphics.SmoothingMode = PDF.PDFGraphics.Rendering.PDFSmoothingMode.HighQuality;
      var brush = pGraphics.CreateBrush(m_oColor);
      var path = pGraphics.CreateGraphicsPathRoundedRectangle(PreviewRect, 6);
      pGraphics.FillPath(brush, path);
      var pen = pGraphics.CreatePen(PDF.PDFGraphics.Rendering.PDFColors.White);
      pGraphics.DrawPath(pen, path);
      pen.Dispose();
      path.Dispose();
      brush.Dispose();
    }

    public override void Init() {
      m_oColor = BBColor.Transparent;
      m_eStatus = GetStatusEnu.InProgress;
    }

    public GetStatusEnu Status {
      get {
        return m_eStatus;
      }
    }

    /// <summary>
    /// Returns the last sampled colour and sets the status to Cancelled.
    /// </summary>
    public BBColor AquireColor() {
      m_eStatus = GetStatusEnu.Cancelled;
      return m_oColor;
    }

    /// <summary>
    /// Unhooks PaintDone from the remembered canvas so that sampling stops once the interaction
    /// resets.
    /// </summary>
    public override void Reset() {
      base.Reset();
      if (_canvas != null) {
        _canvas.OnPaintDoneCallback = null;
      }
      _canvas = null;
    }
  }
}
