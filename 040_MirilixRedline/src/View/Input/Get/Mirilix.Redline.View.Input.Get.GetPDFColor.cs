/*
 * Eyedropper interaction mode that reads the screen color under the cursor and shows it in a
 * swatch near the view's bottom-right corner. Init starts a pick by setting InProgress. While the
 * pick is in progress, mouse moves update the color and redraw the swatch, and a left click sets
 * Complete. Closing, switching to a tab with another document, switching interaction mode, or
 * calling AquireColor sets Cancelled.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Redline.View.Input.Get
{
  public class GetPDFColor : DefaultInteraction, IGetPDF
  {
    /// <summary>
    /// Swatch side length and its gap from the view's right and bottom edges, in pixels.
    /// </summary>
    private Int32 m_iSize = 64;
    private Int32 m_iPadding = 16;

    private GetStatusEnu m_eStatus;
    private Color m_oPDFColor;

    private Cursor m_eyeDroper;

    public GetPDFColor(Redline pRedline) : base(pRedline)
    {
      m_eyeDroper = DefaultInteraction.LoadCursor("EyeDropper.cur");
      // Cancels an active pick when the application closes.
      m_oRedline.OnRedlineClosing += _OnRedlineClosing;
    }

    public override Cursor Cursor
    {
      get
      {
        return m_eyeDroper;
      }
    }

    public override string Message
    {
      get { return Resources.COLOR_PICKER_SELECT_COLOR_MSG_INTERACTION; }
    }

    public override bool AllowAnnotationSelection
    {
      get
      {
        return false;
      }
    }

    private void _OnRedlineClosing()
    {
      if (m_eStatus == GetStatusEnu.InProgress)
      {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void OnBeforeDocumentTabSwitch(ADocumentTab pOldDocumentTab, ADocumentTab pNewDocumentTab)
    {
      PDFDocumentTab old = pOldDocumentTab as PDFDocumentTab;
      PDFDocumentTab New = pNewDocumentTab as PDFDocumentTab;

      //If both PDF tabs have the same document, don't cancel this operation.
      if (old != null && New != null && old.Document == New.Document)
        return;

      if (m_eStatus == GetStatusEnu.InProgress)
      {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void OnBeforeInterractionModeSwitch(InteractionModeEnu pOldMode, InteractionModeEnu pNewMode)
    {
      if (m_eStatus == GetStatusEnu.InProgress)
      {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
    {
      // Redraws only when the color changes; the swatch area grows by 8 pixels so its outline is
      // repainted too.
      if (m_eStatus == GetStatusEnu.InProgress && PixelColor(e.X, e.Y).ToArgb() != m_oPDFColor.ToArgb())
      {
        m_oPDFColor = PixelColor(e.X, e.Y);

        RectangleF oRect = ColorBounds();
        oRect.Inflate(8, 8);

        pDocumentView.Invalidate(Rectangle.Round(oRect));
      }
    }

    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
    {
      if (m_eStatus == GetStatusEnu.InProgress)
      {
        m_oPDFColor = PixelColor(e.X, e.Y);
        m_eStatus = GetStatusEnu.Complete;
      }
    }

    /// <summary>
    /// Reads the pixel through a GDI device context of the view and converts the Win32 COLORREF to
    /// a Color. With no view, or a point within 2 pixels of the swatch, it gives Transparent so the
    /// swatch never samples itself.
    /// </summary>
    private Color PixelColor(int inX, int inY)
    {
      DocumentView view = this.ActiveDocumentView;

      if (view == null)    //No document so no Color
        return System.Drawing.Color.Transparent;

      RectangleF oVisualRectangle = ColorBounds();

      //don't allow the status color bar to select itself with the cursor
      oVisualRectangle.Inflate(2, 2);

      if (oVisualRectangle.Contains(inX, inY))
        return Color.Transparent;
      
      Graphics g = view.CreateGraphics();
      IntPtr hdc = g.GetHdc();

      uint uiColor = Mirilix.Utilities.Interop.GDI32.GetPixel(hdc, inX, inY);

      Color outColor = ColorTranslator.FromWin32((int)uiColor);

      g.ReleaseHdc(hdc);
      g.Dispose();

      return outColor;
    }

    private RectangleF ColorBounds()
    {
      DocumentView view = this.ActiveDocumentView;

      if (view == null)    //No document so no color
        return RectangleF.Empty;

      Rectangle displayRect = view.Bounds;

      // For an 800x600 view this gives the square (720, 520, 64, 64).
      return new RectangleF(displayRect.Width - m_iPadding - m_iSize,
                             displayRect.Height - m_iPadding - m_iSize,
                             m_iSize, m_iSize);
    }

    public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
    {
      pGraphics.SmoothingMode = SmoothingMode.HighQuality;

      SolidBrush brush = new SolidBrush(m_oPDFColor);

      // Fills a rounded rectangle with corner radius 6 in the current color and outlines it in
      // black.
      GraphicsPath path = Mirilix.Utilities.GUI.Support.DrawingUtil.BuildRoundedRectangle(ColorBounds(), 6);

      pGraphics.FillPath(brush, path);
      pGraphics.DrawPath(Pens.Black, path);

      brush.Dispose();
      path.Dispose();
    }

    public override void Init()
    {
      m_oPDFColor = Color.Transparent;
      m_eStatus = GetStatusEnu.InProgress;
    }

    public GetStatusEnu Status
    {
      get
      {
        return m_eStatus;
      }
    }

    public Color AquireColor()
    {
      // Reading the color sets the status to Cancelled, so Status no longer shows Complete
      // afterwards.
      this.m_eStatus = GetStatusEnu.Cancelled;
      return m_oPDFColor;
    }
  }
}
