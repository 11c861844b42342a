namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// The % subformSet; element groups subforms and subform sets
  /// into a nested structure.
  /// </summary>
  public interface ISubFormSet : IOccur {
    /// <summary>
    /// Returns the contents of the bookend element
    /// </summary>
    IBookend Bookend { get; }

    /// <summary>
    /// Specifies where subform content breaks and the behavior of 
    /// subform page sets.
    /// </summary>
    IBreak Break { get; }

    /// <summary>
    /// Specifies if subform content breaks before or after the subform 
    /// or subform set.
    /// </summary>
    IReadOnlyList<IBreakAfter> BreakAfters { get; }

    /// <summary>
    /// Specifies if subform content breaks before or after the subform
    /// or subform set.
    /// </summary>
    IReadOnlyList<IBreakBefore> BreakBefores { get; }


    /// <summary>
    ///  Represents a human readable description the XFA subformset
    /// </summary>
    string Desc { get; }
    /// <summary>
    /// Extras attached to the subform set.
    /// </summary>
    IExtras Extras { get; }

    /// <summary>
    /// Specifies the number of occurrences of the subforms.
    /// </summary>
    IOccur Occur { get; }
    /// <summary>
    /// Overflow target and leader or trailer to use, and how member subforms are chosen.
    /// </summary>
    IOverflow Overflow { get; }
    /// <summary>
    /// How member subforms are chosen, for example in order or one of them.
    /// </summary>
    SubFormSetRelation Relation { get; }
    /// <summary>
    /// Output media the set is limited to.
    /// </summary>
    string Relevant { get; }

    /// <summary>
    /// A collection of the direct children of this subformset
    /// </summary>
    IReadOnlyList<ISubForm> SubForms { get; }
    /// <summary>
    /// Direct child subform sets only, as with SubForms.
    /// </summary>
    IReadOnlyList<ISubFormSet> SubFormSets { get; }
  }
}
