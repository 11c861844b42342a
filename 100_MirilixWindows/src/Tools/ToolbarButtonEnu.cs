/*
 * Internal enum identifying toolbar buttons for line ends, style, width and color, fill, hatch and
 * opacity, font and text styling, alignment, the DMS-prefixed entries, status and highlight.
 */
namespace Mirilix.Windows.Tools {
  internal enum ToolbarButtonEnu {
    LineStart,
    LineEnd,
    LineStyle,
    LineWidth,
    LineColor,
    FillColor,
    HatchPattern,
    Opacity,
    Font,
    FontSize,
    TextColor,
    Bold,
    Italic,
    Underline,
    Strikethrough,
    LeftAlignment,
    CenterAlignment,
    RightAlignment,
    TopVAlignment,
    MiddleVAlignment,
    BottomVAlignment,
    Superscript,
    Subscript,
    DMSLoginOut,
    DMSOpen,
    DMSSaveAs,
    DMSCheckout,
    Status,
    Highlight
  }
}
