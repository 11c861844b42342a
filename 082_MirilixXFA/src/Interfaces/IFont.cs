namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The font element defines how the fonts in an xdp document are to laid out.
  ///  
  public interface IFont {
    /// <summary>
    /// Typeface, size, weight and posture, scaling, spacing, and the style and extent of underline,
    /// overline and strike-through for text.
    /// </summary>
    Measurement BaselineShift { get; }
    IFill Fill { get; }
    string FontHorizontalScale { get; }
    string FontVerticalScale { get; }
    KerningMode KerningMode { get; }
    string LetterSpacing { get; }
    LineThrough LineThrough { get; }
    LineThroughPeriod LineThroughPeriod { get; }
    LineThrough Overline { get; }
    LineThroughPeriod OverlinePeriod { get; }
    Posture Posture { get; }
    Measurement Size { get; }
    string Typeface { get; }
    LineThrough Underline { get; }
    LineThroughPeriod UnderlinePeriod { get; }
    Weight Weight { get; }
  }
}
