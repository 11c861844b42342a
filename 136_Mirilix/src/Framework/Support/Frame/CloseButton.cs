/*
 * Draws and handles a single close button for a FormToolWindowFrame. Sizes are DPI-scaled once in
 * the static constructor. As in the caption strip, a left press and release must both land on the
 * control; the click is then passed to the parent's OnCloseButtonClick. Hover changes trigger a
 * repaint. The paint routine fills a vertical gradient (with a hover variant), outlines it, and
 * draws a white X with the same outline.
 */
#pragma warning disable 1591

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Support.Frame
{
  public class CloseButton : UserControl
  {
    /// <summary>
    /// These initial values are replaced by the static constructor before any instance exists.
    /// </summary>
    internal static int CAPTION_BUTTON_WIDTH = 42;
    internal static int CAPTION_BUTTON_HEIGHT = 16;
    internal static int CAPTION_BUTTON_GLYPH_CONTENT_WIDTH = 12;

    private FormToolWindowFrame m_parentFrame;

    private ButtonStateEnum m_hoverButton;
    private ButtonStateEnum m_initialButton;

    // required designer variable
    private IContainer components;

    /// <summary>
    /// This runs once per process, before the type is first used. It scales from literals rather
    /// than the fields, so the result never compounds. At 120 DPI: 42 becomes 52 (from 52.5), 16
    /// becomes 20, and 12 becomes 15.
    /// </summary>
    static CloseButton()
    {
      // scale the dimensions based on the current dpi
      Size dpiSize = FormsUtil.ScreenDPI;
      float dpiScaleValue = dpiSize.Width/96f;
      CAPTION_BUTTON_WIDTH = (int) (42*dpiScaleValue);
      CAPTION_BUTTON_HEIGHT = (int) (16*dpiScaleValue);
      CAPTION_BUTTON_GLYPH_CONTENT_WIDTH = (int) (12*dpiScaleValue);
    }

    public CloseButton(FormToolWindowFrame pFormToolWindowFrame)
    {
      InitializeComponent();
      m_parentFrame = pFormToolWindowFrame;

      SetStyle(ControlStyles.Opaque, true);

      // reset button states
      m_hoverButton = ButtonStateEnum.None;
      m_initialButton = ButtonStateEnum.None;
    }

    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
      Width = CAPTION_BUTTON_WIDTH;
      Height = CAPTION_BUTTON_HEIGHT;
    }

    /// <summary>
    /// The repaint happens only when the hover value actually changes.
    /// </summary>
    internal void SetHover(ButtonStateEnum pState)
    {
      if (pState != m_hoverButton)
      {
        m_hoverButton = pState;
        Invalidate();
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (!m_parentFrame.CustomFrame)
      {
        return;
      }

      if (e.Button == MouseButtons.Left)
      {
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

        // The parent decides what closing means; this control only reports the click.
        if (buttonState == m_initialButton)
        {
          switch (buttonState)
          {
            case ButtonStateEnum.Close:
              m_parentFrame.OnCloseButtonClick(new System.EventArgs());
              break;

            default:
              break;
          }
        }
      }

      // The press is cleared after every release, whatever the button or position.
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
    /// The whole client area counts as Close.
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
        return ButtonStateEnum.Close;
      }

      return ButtonStateEnum.None;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      e.Graphics.Clear(ColorUtil.BB_COLOR_TABLE.Control);

      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

      Pen borderPen = null;

      if (ColorUtil.USE_ALTERNATE_ICONS)
      {
        borderPen = new Pen(Color.FromArgb(102, 102, 102));
      }
      else
      {
        borderPen = new Pen(Color.FromArgb(68, 68, 68));
      }

      // Compute draw areas
       
      int cbX = 0;
      int cbY = 0;
      // One pixel is subtracted so that the border drawn along the right and bottom edges stays
      // inside the control.
      int cbW = Width - 1;
      int cbH = Height - 1;
      
      // Get base draw path
      GraphicsPath bp = new GraphicsPath();
      bp.AddRectangle(Rectangle.FromLTRB(cbX, cbY, cbW, cbH));

      LinearGradientBrush closeForeColor = new LinearGradientBrush(new Point(cbX, cbH),
        new Point(cbX, cbY),
        Color.FromArgb(68, 68, 68),
        Color.FromArgb(204, 204, 204));

      ColorBlend lcb = new ColorBlend();

      if (ColorUtil.USE_ALTERNATE_ICONS)
      {
        lcb.Colors = new Color[]
        {
          Color.FromArgb(132, 132, 148),
          Color.FromArgb(181, 181, 198),
          Color.FromArgb(165, 165, 181),
          Color.FromArgb(255, 255, 255),
          Color.FromArgb(198, 206, 213),
        };
      }
      else
      {
        lcb.Colors = new Color[]
        {
          Color.FromArgb(51, 51, 51),
          Color.FromArgb(68, 68, 68),
          Color.FromArgb(34, 34, 34),
          Color.FromArgb(119, 119, 119),
          Color.FromArgb(153, 153, 153),
        };
      }


      // ColorBlend needs as many positions as colours, starting at 0 and ending at 1. The gradient
      // runs from cbH up to cbY, so position 0 is the bottom edge.
      lcb.Positions = new float[]
        {
           0.0f,
           0.1011f,
           0.5225f,
           0.5337f,
           1.0000f,
        };
      closeForeColor.InterpolationColors = lcb;

      // The blend assigned below replaces the two constructor colours across the gradient.
      LinearGradientBrush normalBrush = new LinearGradientBrush(new Point(cbX, cbH),
        new Point(cbX, cbY),
        Color.FromArgb(99, 85, 34),
        Color.FromArgb(245, 225, 238));

      lcb = new ColorBlend();
      lcb.Colors = new Color[]
        {
          Color.FromArgb(91, 31, 12),
          Color.FromArgb(162, 61, 34),
          Color.FromArgb(125, 20, 22),
          Color.FromArgb(156, 63, 86),
          Color.FromArgb(245, 225, 238),
        };

      lcb.Positions = new float[]
        {
           0.0f,
           0.1011f,
           0.5225f,
           0.5337f,
           1.0000f,
        };
      normalBrush.InterpolationColors = lcb;

      LinearGradientBrush redHover = new LinearGradientBrush(new Point(cbX, cbH),
        new Point(cbX, cbY),
        Color.FromArgb(91, 31, 12),
        Color.FromArgb(238, 210, 230));

      lcb = new ColorBlend();
      lcb.Colors = new Color[]
        {
          Color.FromArgb(99, 85, 34),
          Color.FromArgb(187, 161, 48),
          Color.FromArgb(156, 49, 32),
          Color.FromArgb(171, 99, 78),
          Color.FromArgb(245, 225, 238),
        };

      lcb.Positions = new float[]
        {
           0.0f,
           0.1011f,
           0.5225f,
           0.5337f,
           1.0000f,
        };
      redHover.InterpolationColors = lcb;

      Brush br = normalBrush;

      // The hover gradient is used only while the pointer is over the control.
      e.Graphics.FillPath(m_hoverButton == ButtonStateEnum.Close ? redHover : br, bp);

      // Smoothing is turned off so the one-pixel border stays sharp.
      e.Graphics.SmoothingMode = SmoothingMode.None;
      e.Graphics.DrawPath(borderPen, bp);
      bp.Dispose();
      closeForeColor.Dispose();
      normalBrush.Dispose();
      redHover.Dispose();

      // Draw X --------------------------------------------------------------------
      float ye = (float) (CAPTION_BUTTON_HEIGHT/2);
      float gcw = CAPTION_BUTTON_GLYPH_CONTENT_WIDTH*0.875f; // Slimmer View on the X

      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

      float texty = cbY + (ye/2f); // there is no height - this is just to center the glyph
      // Centring uses CAPTION_BUTTON_WIDTH, not Width. With 42 and gcw 10.5, xrX is 15.75.
      float xrX = cbX + (CAPTION_BUTTON_WIDTH - gcw) / 2f;
      float xsize = (float) (gcw/3.0);
      float xosize = xsize/2;
      GraphicsPath p = new GraphicsPath();
      p.AddLines(new PointF[]
        {
          new PointF(xrX, texty),
          new PointF(xrX + xsize, texty),
          new PointF(xrX + gcw / 2f, cbY + (ye - xosize)),
          new PointF(xrX + xsize * 2, texty),
          new PointF(xrX + xsize * 3, texty),
          new PointF(xrX + gcw / 2f + xosize, cbY + ye),

          new PointF(xrX + xsize * 3, texty + ye),
          new PointF(xrX + xsize * 2, texty + ye),
          new PointF(xrX + gcw / 2f, cbY + (ye + xosize)),
          new PointF(xrX + xsize, texty + ye),
          new PointF(xrX, texty + ye),
          new PointF(xrX + gcw / 2f - xosize, cbY + ye),
        });
      p.CloseFigure();

      // The X is filled white, then outlined with the border pen so it stands out on the gradient.
      e.Graphics.FillPath(Brushes.White, p);
      e.Graphics.DrawPath(borderPen, p);

      p.Dispose();
      borderPen.Dispose();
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

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }
    #endregion

    /// <summary>
    /// Only None and Close exist, because the whole control is one button.
    /// </summary>
    internal enum ButtonStateEnum
    {
      None,
      Close
    };
  }
}
