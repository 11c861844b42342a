/*
 * Wraps a GDI+ brush for the renderer and records whether this wrapper owns it. A colour builds a
 * new SolidBrush that the wrapper owns, and a Brush argument is taken unowned unless
 * pManageDisposal says otherwise. A PDFColors value picks a shared stock, system or table brush
 * that is never disposed here. The Color property reads and writes only solid brushes.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI {
 public class PDFBrushGDI : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush, System.IDisposable {
  /// <summary>
  /// Both selection brushes are created on first use by the PDFColors constructor and are then
  /// shared by every wrapper that picks them.
  /// </summary>
  public static System.Drawing.Brush SELECT_BRUSH;
  public static System.Drawing.Brush SELECT_BRUSH_LIGHT;
  /// <summary>
  /// When true, Dispose disposes the brush. It must stay false for shared brushes, because
  /// disposing one would break every other user of it.
  /// </summary>
  protected bool m_bBrushDisposable;
  private System.Drawing.Brush m_Brush;
  public System.Drawing.Brush Brush {
   get {
    return this.m_Brush;
   }
   protected set {
    this.m_Brush = value;
   }
  }
  public PDFBrushGDI(Mirilix.Core.Graphics.BBColor pColor) {
   this.m_bBrushDisposable = true;
   this.Brush = new System.Drawing.SolidBrush(pColor.ToGDIColor());
  }
  public PDFBrushGDI(System.Drawing.Brush pBrush) {
   this.m_bBrushDisposable = false;
   this.Brush = pBrush;
  }
  public PDFBrushGDI(System.Drawing.Brush pBrush, bool pManageDisposal) {
   this.m_bBrushDisposable = pManageDisposal;
   this.Brush = pBrush;
  }
  /// <summary>
  /// Every brush chosen here is shared, so ownership stays false; values with no case fall back to
  /// black.
  /// </summary>
  public PDFBrushGDI(DradeZa.PDFGraphics.Rendering.PDFColors pColor) {
   this.m_bBrushDisposable = false;
   switch (pColor)
   {
    case DradeZa.PDFGraphics.Rendering.PDFColors.White:
     this.Brush = System.Drawing.Brushes.White;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Black:
     this.Brush = System.Drawing.Brushes.Black;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Gray:
     this.Brush = System.Drawing.Brushes.Gray;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.LightGray:
     this.Brush = System.Drawing.Brushes.LightGray;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.DarkGray:
     this.Brush = System.Drawing.Brushes.DarkGray;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Red:
     this.Brush = System.Drawing.Brushes.Red;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Green:
     this.Brush = System.Drawing.Brushes.Green;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Blue:
     this.Brush = System.Drawing.Brushes.Blue;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.DarkBlue:
     this.Brush = System.Drawing.Brushes.DarkBlue;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Cyan:
     this.Brush = System.Drawing.Brushes.Cyan;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Magenta:
     this.Brush = System.Drawing.Brushes.Magenta;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Yellow:
     this.Brush = System.Drawing.Brushes.Yellow;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.AliceBlue:
     this.Brush = System.Drawing.Brushes.AliceBlue;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Transparent:
     this.Brush = System.Drawing.Brushes.Transparent;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Window:
     this.Brush = System.Drawing.SystemBrushes.Window;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.Control:
     this.Brush = System.Drawing.SystemBrushes.Control;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.ControlDark:
     this.Brush = System.Drawing.SystemBrushes.ControlDark;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.BlueDark:
     this.Brush = Mirilix.Utilities.GUI.Support.ColorUtil.BB_BLUE10_BRUSH;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.PDF_FOREGROUND:
     if (Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBrushGDI.SELECT_BRUSH == null) {
      Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBrushGDI.SELECT_BRUSH = new System.Drawing.SolidBrush(DradeZa.Util.GraphicUtil.SELECT_COLOR.ToGDIColor());
     }
     this.Brush = Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBrushGDI.SELECT_BRUSH;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.PDF_FOREGROUND_LIGHT:
     if (Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBrushGDI.SELECT_BRUSH_LIGHT == null) {
      Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBrushGDI.SELECT_BRUSH_LIGHT = new System.Drawing.SolidBrush(DradeZa.Util.GraphicUtil.SELECT_COLOR.ToGDIColor());
     }
     this.Brush = Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBrushGDI.SELECT_BRUSH_LIGHT;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.FORECOLOR:
     this.Brush = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushForeColor;
     return;
    case DradeZa.PDFGraphics.Rendering.PDFColors.DARKDARKLINE:
     this.Brush = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark;
     return;
    default:
     this.Brush = System.Drawing.Brushes.Black;
     return;
   }
  }
  /// <summary>
  /// Disposes only an owned brush, but drops the reference either way, so afterwards IsSolid
  /// reports false and Color returns black; a second call does nothing.
  /// </summary>
  public virtual void Dispose() {
   if (this.Brush != null && this.m_bBrushDisposable) {
    this.Brush.Dispose();
   }
   this.Brush = null;
  }
  public bool IsSolid {
   get {
    return this.Brush is System.Drawing.SolidBrush;
   }
  }
  /// <summary>
  /// Non-solid brushes read as black and ignore writes. Writing to a stock brush from Brushes or
  /// SystemBrushes throws, because System.Drawing marks those brushes immutable, so only owned or
  /// caller-made solid brushes accept a new colour.
  /// </summary>
  public virtual Mirilix.Core.Graphics.BBColor Color {
   get {
    if (this.Brush is System.Drawing.SolidBrush) {
     return Mirilix.Core.Graphics.BBColor.FromArgb((this.Brush as System.Drawing.SolidBrush).Color.ToArgb());
    }
    return Mirilix.Core.Graphics.BBColor.Black;
   }
   set {
    if (this.Brush is System.Drawing.SolidBrush) {
     (this.Brush as System.Drawing.SolidBrush).Color = value.ToGDIColor();
    }
   }
  }
 }
}
