/*
 * Text properties such as font, spacing, scaling, rise, color and outline.
 */
namespace Mirilix.Windows.View.Input.Text {
  public enum TextPropertyEnum {
    Font,
    FontSize,
    CharSpace,
    WordSpace,
    HoriScale,
    Rise,
    TextColor,
    OutlineColor,
    OutlineWidth,
  }
}
