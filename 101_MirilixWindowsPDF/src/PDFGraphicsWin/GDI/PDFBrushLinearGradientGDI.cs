/*
 * Holds a two-colour linear gradient brush; Color and Color2 read and replace its start and end
 * colours.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI {
 public class PDFBrushLinearGradientGDI : Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBrushGDI {
  public System.Drawing.Drawing2D.LinearGradientBrush LinearGradientBrush {
   get {
    return this.Brush as System.Drawing.Drawing2D.LinearGradientBrush;
   }
   protected set {
    this.Brush = value;
   }
  }
  public PDFBrushLinearGradientGDI(Mirilix.Core.Graphics.BBPoint pPoint1, Mirilix.Core.Graphics.BBPoint pPoint2, Mirilix.Core.Graphics.BBColor pColor1, Mirilix.Core.Graphics.BBColor pColor2) : base(new System.Drawing.Drawing2D.LinearGradientBrush(pPoint1.ToGDI(), pPoint2.ToGDI(), pColor1.ToGDIColor(), pColor2.ToGDIColor())) {
  }
  private PDFBrushLinearGradientGDI(System.Drawing.Drawing2D.LinearGradientBrush pLinearGradientBrush, bool pDisposable) : base(pLinearGradientBrush, pDisposable) {
  }
  /// <summary>
  /// LinearColors hands out a copy of the colour array, so each setter edits that copy and assigns
  /// it back for the change to take effect.
  /// </summary>
  public override Mirilix.Core.Graphics.BBColor Color {
   get {
    return this.LinearGradientBrush.LinearColors[0].ToBBColor();
   }
   set {
    System.Drawing.Color[] colors = this.LinearGradientBrush.LinearColors;
    colors[0] = value.ToGDIColor();
    this.LinearGradientBrush.LinearColors = colors;
   }
  }
  public Mirilix.Core.Graphics.BBColor Color2 {
   get {
    return this.LinearGradientBrush.LinearColors[1].ToBBColor();
   }
   set {
    System.Drawing.Color[] colors = this.LinearGradientBrush.LinearColors;
    colors[1] = value.ToGDIColor();
    this.LinearGradientBrush.LinearColors = colors;
   }
  }
  /// <summary>
  /// Disposes the gradient whatever the ownership flag holds, then clears the reference; a second
  /// call finds null and does nothing.
  /// </summary>
  public override void Dispose() {
   if (this.LinearGradientBrush != null) {
    this.LinearGradientBrush.Dispose();
   }
   this.LinearGradientBrush = null;
  }
 }
}
