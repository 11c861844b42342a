namespace Mirilix.XFA.Interfaces {
  using System.Collections.Generic;
  using Mirilix.XFA.DOMTemplate;

  /// <summary>
  /// Represents an XFA subform.
  /// </summary>
  public interface ISubForm : IOccur {

    /// <summary>
    /// Returns the boolean state of the allowMacro construct 
    /// in the PDF subform.
    /// </summary>
    bool AllowMacro { get; }

    /// <summary>
    /// Accessibility settings of the subform.
    /// </summary>
    IAssist Assist { get; }

    /// <summary>
    /// Specifies if subform content is to break onto a new subform container.
    /// </summary>
    IEnumerable<IBreakAfter> BreakAfters { get; }
    /// <summary>
    /// Breaks applied before the subform's content is laid out.
    /// </summary>
    IEnumerable<IBreakBefore> BreakBefores { get; }

    /// <summary>
    /// Returns the contents of the columnWidths attribute of a table subform
    /// </summary>
    string ColumnWidths { get; }

    /// <summary>
    /// Returns the Desc object
    /// </summary>
    IDesc Desc { get; }

    /// <summary>
    /// Indicates if the subform is splittable.
    /// </summary>
    bool IsDynamicSubForm { get; }
    /// <summary>
    /// Static counterpart of IsDynamicSubForm.
    /// </summary>
    bool IsStaticSubForm { get; }

    /// <summary>
    /// Keep rules and margins of the subform.
    /// </summary>
    IKeep Keep { get; }

    IMargin Margin { get; }

    /// <summary>
    /// Returns the mergeMode attribute of a subform.
    /// </summary>
    MergeMode MergeMode { get; }

    /// <summary>
    /// A reference to all subform page sets in the subform.
    /// </summary>
    IPageSet PageSet { get; }

    /// <summary>
    /// Output media this subform is limited to.
    /// </summary>
    string Relevant { get; }

    /// <summary>
    /// Returns the restoreState attribute of a subform.
    /// </summary>
    RestoreState RestoreState { get; }

    /// <summary>
    /// Scope of the subform's name for SOM lookup.
    /// </summary>
    Scope Scope { get; }

    /// <summary>
    /// Returns all the subforms within this subform recursively
    /// </summary>
    IEnumerable<ISubForm> SubForms { get; }
  }
}
