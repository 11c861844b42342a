namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The para element defines the characteristics of a paragraph.
  ///  
  public interface IPara {
    /// <summary>
    /// Horizontal and vertical alignment of the paragraph.
    /// </summary>
    HAlign HAlign { get; }

    /// <summary>
    /// Returns grid fit
    /// </summary>
    IInteger Integer { get; }

    /// <summary>
    /// Line height, left and right margins, and minimum lines kept together at a page break.
    /// </summary>
    Measurement LineHeight { get; }

    Measurement MarginLeft { get; }

    Measurement MarginRight { get; }

    IInteger Orphans { get; }

    /// <summary>
    /// Whitespace handling setting, kept as the raw attribute string.
    /// </summary>
    string Preserve { get; }

    /// <summary>
    /// Decimal point offset used to align numbers.
    /// </summary>
    Measurement RadixOffset { get; }

    /// <summary>
    /// Space before and after the paragraph.
    /// </summary>
    Measurement SpaceAbove { get; }
    Measurement SpaceBelow { get; }

    /// <summary>
    /// Default tab spacing and explicit tab stops, both as raw attribute strings.
    /// </summary>
    string TabDefault { get; }

    string TabStops { get; }

    /// <summary>
    /// First-line indent of the paragraph.
    /// </summary>
    Measurement TextIndent { get; }

    VAlign VAlign { get; }
  }
}
