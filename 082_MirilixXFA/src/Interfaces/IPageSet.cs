namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using DOMTemplate;

  /// <summary>
  /// Defines an interface to represent a page set.
  /// </summary>
  public interface IPageSet : IOccur {
    /// <summary>
    /// How pages of the set are placed on a duplex sheet.
    /// </summary>
    DuplexImposition DuplexImposition { get; }
    /// <summary>
    /// Extras of the page set, and the page areas and page sets nested in it.
    /// </summary>
    IExtras Extras { get; }
    IEnumerable<IPageArea> PageAreas { get; }
    IEnumerable<IPageSet> PageSets { get; }
    /// <summary>
    /// Order in which pages are drawn from the set; Relevant limits it to certain output media.
    /// </summary>
    Relation Relation { get; }
    string Relevant { get; }
  }
}
