namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// managed interface of a pageArea
  /// </summary>
  public interface IPageArea : ILayoutArea, IOccur {
    /// <summary>
    /// Returns all subforms within the page area recursively
    /// </summary>
    IEnumerable<IArea> Areas { get; }

    /// <summary>
    /// Indicates where the XFA processing engine should insert an 
    /// associated blank page area.
    /// </summary>
    BlankOrNotBlank BlankOrNotBlank { get; }

    /// <summary>
    /// Returns an enumerable collection of all content areas within 
    /// this page area.
    /// </summary>
    IEnumerable<IContentArea> ContentAreas { get; }

    /// <summary>
    /// Description and extras attached to the page area.
    /// </summary>
    IDesc Desc { get; }

    IExtras Extras { get; }

    /// <summary>
    /// Specifies the first number that appears on a page area as part of a 
    /// page number.
    /// </summary>
    IInteger InitialNumber { get; }

    /// <summary>
    /// Represents a media object
    /// </summary>
    IMedium Medium { get; }

    /// <summary>
    /// Sets and resets the page area numbering to the value specified.
    /// </summary>
    IInteger Numbered { get; }

    /// <summary>
    /// A page area qualifier identifying a page area to only be use with odd 
    /// or even numbered pages.
    /// </summary>
    OddOrEven OddOrEven { get; }

    /// <summary>
    /// Defines a page position qualifier for a page area.
    /// </summary>
    PagePosition PagePosition { get; }

    /// <summary>
    /// Returns Relevant attribute
    /// </summary>
    string Relevant { get; }

    /// <summary>
    /// Returns an enumerable collection of all subforms within 
    /// this page area recursively.
    /// </summary>
    IEnumerable<ISubForm> SubForms { get; }
  }
}
