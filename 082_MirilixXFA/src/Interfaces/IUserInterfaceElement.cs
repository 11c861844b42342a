namespace Mirilix.XFA.Interfaces {

  /// <summary>
  /// Managed XFAUserInterfaceElement
  /// </summary>
  public interface IUserInterfaceElement {

    /// <summary>
    /// Border of the widget.
    /// </summary>
    IBorder Border { get; }

    /// <summary>
    /// Returns an IComb instance
    /// </summary>
    IComb Comb { get; }

    /// <summary>
    /// Extras of the widget element.
    /// </summary>
    IExtras Extras { get; }

    /// <summary>
    /// Indicates whether the corresponding PDField has the flag 
    /// dontScroll set or not. When the element resides in a non-static
    /// subform, the subform occurrences reside in different fields.
    /// There are subform occurrences, all refering to the same
    /// element. All the fields are tagged with the same element,
    /// therefore they all share the same dontScroll instance.
    /// This may have a considerable beneficial memory impact.
    /// </summary>
    bool IsSplittable { get; }

    /// <summary>
    /// Returns an IMargin instance.
    /// </summary>
    IMargin Margin { get; }
  }
}
