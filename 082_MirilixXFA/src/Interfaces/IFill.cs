namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The %fill; element is the parent element containing methods
  /// for patter, solid, stipple, linear, and radial.
  ///  
  public interface IFill : IFormatting {

    /// <summary>
    /// The linear method is used for the linear fill method in a fill element.
    /// </summary>
    ILinear Linear { get; }

    /// <summary>
    /// The pattern method is used for the pattern fill method in a fill element.
    /// </summary>
    IPattern Pattern { get; }

    /// <summary>
    /// The radial method is used for the radial fill method in a fill element.
    /// </summary>
    IRadial Radial { get; }

    /// <summary>
    /// The solid method is used for the solid fill method in a fill element.
    /// </summary>
    ISolid Solid { get; }

    /// <summary>
    /// The stipple method is used for the stipple fill method in a
    /// fill element.
    /// </summary>
    IStipple Stipple { get; }
  }
}
