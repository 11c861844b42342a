namespace Mirilix.XFA.Interfaces {
  using System;
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// Defines the physical medium for a page area, such as a page of
  /// paper, letter-size paper, or a web page.
  ///  
  public interface IMedium {

    /// <summary>
    /// Area of the medium usable for content, and the imaging bounding box as text.
    /// </summary>
    AvailableMediumArea AvailableMediumArea { get; }
    string ImagingBBox { get; }

    /// <summary>
    /// The exact length of the physical medium.
    /// </summary>
    Measurement Long { get; }

    /// <summary>
    /// Medium rectangle given as four float coordinates.
    /// </summary>
    Tuple<float, float, float, float> MediumCoords { get; }
    Orientation Orientation { get; }

    /// <summary>
    /// The exact width of the physical medium.
    /// </summary>
    Measurement Short { get; }
    /// <summary>
    /// Name of the paper stock, plus the input and output trays used for the medium.
    /// </summary>
    string Stock { get; }

    TrayIn TrayIn { get; }
    TrayOut TrayOut { get; }
  }
}
