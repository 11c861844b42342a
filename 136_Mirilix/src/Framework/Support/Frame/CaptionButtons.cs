/*
 * Draws and handles a strip of three caption buttons (minimize, maximize/restore and close) for a
 * FormCustomFrame. The button sizes are static fields, scaled to the screen DPI by the first
 * instance constructed. Mouse down records which third of the control was pressed. Mouse up acts
 * only if the release lands on that same third. Mouse moves update the hovered third, which
 * triggers a repaint. The paint routine fills the hovered third, draws a top highlight bar while
 * the frame is not maximized, and draws the three glyphs. All mouse handling is ignored while the
 * parent's CustomFrame is false.
 */
#pragma warning disable 1591

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Support.Frame
{
  public class CaptionButtons : UserControl
  {
    /// <summary>
    /// These sizes are mutable and DPI-scaled in the constructor, all except
    /// CAPTION_BUTTON_HIGHLIGHT_HEIGHT. For example, at 144 DPI (scale 1.5) the width 72 becomes
    /// 108, the height 16 becomes 24 and the glyph width 12 becomes 18.
    /// </summary>
    internal static int CAPTION_BUTTON_WIDTH = 72;
    internal static int CAPTION_BUTTON_HEIGHT = 16;
    internal static int CAPTION_BUTTON_GLYPH_CONTENT_WIDTH = 12;
    internal static int CAPTION_BUTTON_GLYPH_CONTENT_HEIGHT = 16;
    internal static int CAPTION_BUTTON_HIGHLIGHT_HEIGHT = 3;

    // The static sizes above are scaled once for the process, not per instance.
    private static bool s_dpiScaled;
    // Space between the buttons and the frame's right edge while the frame is restored: its border.
    internal static int _captionRightOffsetY = 3;

    /// <summary>
    /// The parent frame is read for CustomFrame, WindowState, SolidMenuColor and IsActivated, and
    /// is minimized, maximized, restored or closed on a click.
    /// </summary>
    private FormCustomFrame m_parentFrame;

    /// <summary>
    /// m_hoverButton selects which third is filled and which glyph turns white in OnPaint.
    /// m_initialButton holds the button under a left press, so a click can require press and
    /// release on the same button.
    /// </summary>
    private ButtonStateEnum m_hoverButton;
    private ButtonStateEnum m_initialButton;

    // required designer variable
    private IContainer components;

    public CaptionButtons(FormCustomFrame pFrame)
    {
      m_parentFrame = pFrame;
      InitializeComponent();

      // With the Opaque style, OnPaint must cover the whole surface itself, which it does through
      // Graphics.Clear.
      SetStyle(ControlStyles.Opaque, true);

      // scale the dimensions based on the current dpi
      Size dpiSize = FormsUtil.ScreenDPI;
      // Scale is the horizontal DPI over 96; for example, 120 DPI gives 1.25. It is computed for
      // every instance but applied only once.
      float dpiScaleValue = dpiSize.Width / 96f;
      if (!s_dpiScaled)
      {
        // The flag is set before scaling, so later instances keep the already-scaled values
        // instead of multiplying them again.
        s_dpiScaled = true;
        CAPTION_BUTTON_WIDTH = (int)(CAPTION_BUTTON_WIDTH * dpiScaleValue);
        CAPTION_BUTTON_HEIGHT = (int)(CAPTION_BUTTON_HEIGHT * dpiScaleValue);
        CAPTION_BUTTON_GLYPH_CONTENT_WIDTH = (int)(CAPTION_BUTTON_GLYPH_CONTENT_WIDTH * dpiScaleValue);
        CAPTION_BUTTON_GLYPH_CONTENT_HEIGHT = (int)(CAPTION_BUTTON_GLYPH_CONTENT_HEIGHT * dpiScaleValue);
      }

      // reset button states
      m_hoverButton = ButtonStateEnum.None;
      m_initialButton = ButtonStateEnum.None;
    }

    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
      // Size comes from the scaled statics, so the hit-test and paint math below follow the DPI.
      Width = CAPTION_BUTTON_WIDTH;
      Height = CAPTION_BUTTON_HEIGHT;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (!m_parentFrame.CustomFrame)
      {
        return;
      }

      if (e.Button == MouseButtons.Left)
      {
        // A press outside the button area records None, so no action can follow from it.
        m_initialButton = GetButtonFromPoint(e.Location);
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (!m_parentFrame.CustomFrame)
      {
        return;
      }

      if (e.Button == MouseButtons.Left)
      {
        ButtonStateEnum buttonState = GetButtonFromPoint(e.Location);

        // A click needs release over the same button that was pressed. Dragging off a button
        // before releasing cancels it. If both are None, the default case does nothing.
        if (buttonState == m_initialButton)
        {
          switch (buttonState)
          {
            case ButtonStateEnum.Minimize:
              // Hover is reset before the window state changes, so the next paint draws this
              // button unhighlighted.
              m_hoverButton = ButtonStateEnum.None;
              m_parentFrame.WindowState = FormWindowState.Minimized;
              break;

            case ButtonStateEnum.Maximize:
              m_hoverButton = ButtonStateEnum.None;
              if (m_parentFrame.WindowState == FormWindowState.Maximized)
              {
                m_parentFrame.WindowState = FormWindowState.Normal;
              }
              else
              {
                m_parentFrame.WindowState = FormWindowState.Maximized;
              }
              break;

            case ButtonStateEnum.Close:
              Focus();
              m_parentFrame.Close();
              break;

            default:
              break;
          }
        }
      }

      // This runs for every button release, even a mismatched or non-left one, so a stale press
      // can never pair with a later release.
      m_initialButton = ButtonStateEnum.None;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (!m_parentFrame.CustomFrame)
      {
        return;
      }

      SetHover(GetButtonFromPoint(e.Location));
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
      if (!m_parentFrame.CustomFrame)
      {
        return;
      }

      SetHover(ButtonStateEnum.None);
    }

    /// <summary>
    /// This method repaints only when the hovered button changes, not on every mouse move. It is
    /// internal so the parent frame can also set the hover state.
    /// </summary>
    internal void SetHover(ButtonStateEnum pState)
    {
      if (pState != m_hoverButton)
      {
        m_hoverButton = pState;
        Invalidate();
      }
    }

    /// <summary>
    /// The hit-test splits the control into thirds by CAPTION_BUTTON_WIDTH rather than Width. With
    /// width 72, the third is 24: x from 0 to 23 is Minimize, 24 to 47 is Maximize, and 48 or more
    /// is Close. Points outside the client area give None.
    /// </summary>
    private ButtonStateEnum GetButtonFromPoint(System.Drawing.Point pPoint)
    {
      int x = 0;
      int y = 0;
      int w = Width;
      int h = Height;

      if ((pPoint.X >= x) &&
          (pPoint.X < w) &&
          (pPoint.Y >= y) &&
          (pPoint.Y < h))
      {
        // Round(72 * 0.333333333) is Round(23.99999998), which gives 24, so the thirds land on
        // whole pixels.
        int buttonWidth = (int) System.Math.Round(CAPTION_BUTTON_WIDTH*0.333333333f);

        if (pPoint.X < x + buttonWidth)
        {
          return ButtonStateEnum.Minimize;
        }
        else if (pPoint.X < x + buttonWidth*2)
        {
          return ButtonStateEnum.Maximize;
        }
        else
        {
          return ButtonStateEnum.Close;
        }
      }

      return ButtonStateEnum.None;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      e.Graphics.SmoothingMode = SmoothingMode.None;
      // The background colour depends on the parent's SolidMenuColor.
      e.Graphics.Clear(m_parentFrame.SolidMenuColor ? ColorUtil.BB_COLOR_TABLE.FrameBackground : ColorUtil.BB_COLOR_TABLE.InactiveBar);

      // Compute draw areas
      int cbX = 0;
      int cbY = 0;
      int cbW = Width;
      int cbH = Height;
      // The minimize and maximize areas are each a rounded third of Width. The close area takes
      // the remainder: for a Width of 73 that is 24, 24 and 25.
      int mW = (int)System.Math.Round(cbW * 0.333333333f); int mH = cbH;
      int rW = mW; int rH = cbH;
      int fW = cbW - (mW + rW); int fH = cbH;

      // Get base draw path
      GraphicsPath mp = new GraphicsPath();
      mp.AddRectangle(Rectangle.FromLTRB(cbX, cbY, cbX + mW, cbY + mH));
      GraphicsPath rp = new GraphicsPath();
      rp.AddRectangle(Rectangle.FromLTRB(cbX + mW, cbY, cbX + mW + rW, cbY + rH));
      GraphicsPath fp = new GraphicsPath();
      fp.AddRectangle(Rectangle.FromLTRB(cbX + mW + rW, cbY, cbX + mW + rW + fW, cbY + fH));

      SolidBrush hoverBrushBlue = new SolidBrush(ColorUtil.BB_BLUE10);
      SolidBrush hoverBrushRed = new SolidBrush(Color.FromArgb(191, 30, 46));

      // Only the hovered third is filled: blue for minimize or maximize, red for close. None
      // leaves the background as it is.
      switch (m_hoverButton)
      {
        case ButtonStateEnum.Minimize:
          e.Graphics.FillPath(hoverBrushBlue, mp);
          break;

        case ButtonStateEnum.Maximize:
          e.Graphics.FillPath(hoverBrushBlue, rp);
          break;

        case ButtonStateEnum.Close:
          e.Graphics.FillPath(hoverBrushRed, fp);
          break;
      }

      mp.Dispose();
      rp.Dispose();
      fp.Dispose();
      hoverBrushBlue.Dispose();
      hoverBrushRed.Dispose();

      // While not maximized, a strip across the top is filled and cbY moves below it, so the
      // glyphs centre in the remaining height.
      if (m_parentFrame.WindowState != FormWindowState.Maximized)
      {
        cbY = CAPTION_BUTTON_HIGHLIGHT_HEIGHT;
        SolidBrush highlightBrush = new SolidBrush(ColorUtil.BB_BLUE10);
        e.Graphics.FillRectangle(highlightBrush, 0, 0, Width, CAPTION_BUTTON_HIGHLIGHT_HEIGHT);
        highlightBrush.Dispose();
      }

      // This is integer division before conversion. With Height 16 and cbY 3, hy = 13 / 2 = 6.
      // Likewise, gch below is 16 / 2 = 8.
      float hy = (Height - cbY) / 2;

      float gch = CAPTION_BUTTON_GLYPH_CONTENT_HEIGHT / 2; // glyph content height
      float gcw = CAPTION_BUTTON_GLYPH_CONTENT_WIDTH; // glyph content width

      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

      // Glyphs are grey when the parent is not activated, and white on the hovered button.
      Brush sidecoText = m_parentFrame.IsActivated ? ColorUtil.BB_COLOR_TABLE.BrushForeColor : SystemBrushes.GrayText;
      Brush sideHover = Brushes.White;

      // texty is the top of the glyph box. For the unscaled restored case it is 3 + 6 - 4 = 5.
      float texty = cbY + hy - gch / 2f;

      // Draw minimize (line on bottom) --------------------------------------------------
      GraphicsPath p = new GraphicsPath();
      // The minimize bar is gcw by gch/2 (12 by 4), with its top at the vertical centre and x
      // offset (24 - 12) / 2 = 6 within its third.
      p.AddRectangle(new RectangleF(cbX + (mW - gcw) / 2f, cbY + hy, gcw, gch / 2f));
      e.Graphics.FillPath(m_hoverButton == ButtonStateEnum.Minimize ? sideHover : sidecoText, p);
      p.Dispose();


      // Draw maximize -----------------------------------------------------------
      float mom = (float) (gcw*0.5);
      float mos = (float) (gcw*0.25);
      float move = (rW - gcw)/2f;
      p = new GraphicsPath();

      // When maximized, the restore glyph is drawn: a closed six-point outline for the back
      // window, then two nested rectangles for the front one. The default alternate fill mode
      // leaves the inner rectangle hollow.
      if (m_parentFrame.WindowState == FormWindowState.Maximized)
      {
        // With gcw 12: wi = 9, ui = 7.5, i = 1.5, while mom = 6 and mos = 3.
        float wi = (float) (gcw*0.75);
        float ui = (float) (gcw*0.625);
        float i = (float) (gcw*0.125);

        p.AddLines(new PointF[]
          {
            new PointF(cbX + mW + move + mos, texty - i),
            new PointF(cbX + mW + move + gcw, texty - i),
            new PointF(cbX + mW + move + gcw, texty + mom),
            new PointF(cbX + mW + move + mom, texty + mom),
            new PointF(cbX + mW + move + mom, texty + i),
            new PointF(cbX + mW + move + mos, texty + i),
          });
        p.CloseFigure();

        e.Graphics.FillPath(m_hoverButton == ButtonStateEnum.Maximize ? sideHover : sidecoText, p);
        p.Dispose();

        // Inner Element
        p = new GraphicsPath();
        p.AddRectangle(new RectangleF(cbX + mW + move, texty + i, wi, ui));
        p.AddRectangle(new RectangleF(cbX + mW + move + mos, texty + i + mos, wi - mom, ui - mom));
        e.Graphics.FillPath(m_hoverButton == ButtonStateEnum.Maximize ? sideHover : sidecoText, p);
      }
      else
      {
        // The restored maximize glyph is an outer gcw by gch rectangle with one inset by mos on
        // each side. The alternate fill turns the pair into a frame.
        p.AddRectangle(new RectangleF(cbX + mW + move, texty, gcw, gch));
        p.AddRectangle(new RectangleF(cbX + mW + move + mos, texty + mos, gcw - mos * 2, gch - mos * 2));
        e.Graphics.FillPath(m_hoverButton == ButtonStateEnum.Maximize ? sideHover : sidecoText, p);
      }

      // In the maximized branch, the first path was already disposed and replaced, so this
      // disposes the inner-element path.
      p.Dispose();

      // Draw X --------------------------------------------------------------------
      gcw = gcw*0.875f; // Slimmer View on the X
      // mW + mW is the left edge of the close area, since rW equals mW. The X is centred inside
      // fW.
      float xrX = cbX + mW + mW + (fW - gcw) / 2f;
      float xsize = (float) (gcw/3.0);
      float xosize = xsize/2;
      p = new GraphicsPath();
      // These twelve points outline the X: notches at the top and bottom edges meet diagonals that
      // cross at cbY + hy. With gcw 10.5, xsize is 3.5 and xosize is 1.75.
      p.AddLines(new PointF[]
        {
          new PointF(xrX, texty),
          new PointF(xrX + xsize, texty),
          new PointF(xrX + gcw / 2f, cbY + hy - xosize),
          new PointF(xrX + xsize * 2, texty),
          new PointF(xrX + xsize * 3, texty),
          new PointF(xrX + gcw / 2f + xosize, cbY + hy),

          new PointF(xrX + xsize * 3, texty + gch),
          new PointF(xrX + xsize * 2, texty + gch),
          new PointF(xrX + gcw / 2f, cbY + hy + xosize),
          new PointF(xrX + xsize, texty + gch),
          new PointF(xrX, texty + gch),
          new PointF(xrX + gcw / 2f - xosize, cbY + hy),
        });
      p.CloseFigure();

      e.Graphics.FillPath(m_hoverButton == ButtonStateEnum.Close ? sideHover : sidecoText, p);
      p.Dispose();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer Generated Code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // CaptionButtons
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.DoubleBuffered = true;
      this.Name = "CaptionButtons";
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Values other than None follow the left-to-right order of the thirds in GetButtonFromPoint.
    /// </summary>
    internal enum ButtonStateEnum
    {
      None,
      Minimize,
      Maximize,
      Close
    };
  }
}
