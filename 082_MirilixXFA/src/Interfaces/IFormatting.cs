namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Encapsulates characteristics that specify how a user 
  /// interface element should appear, including color and text 
  /// highlighting.
  /// </summary>
  public interface IFormatting {
    /// <summary>
    /// Colour, stroke, thickness and visibility shared by edges and fills.
    /// </summary>
    IColor Color { get; }
    IExtras Extras { get; }
    Presence Presence { get; }
    Stroke Stroke { get; }
    Measurement Thickness { get; }
  }
}
