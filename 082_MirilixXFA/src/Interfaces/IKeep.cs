namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// Specifies whether or not Acrobat® can move an XFA exclusion 
  /// group or subform across page, content area, or specified breaks.
  ///  
  public interface IKeep {
    /// <summary>
    /// Extras, and the Next and Previous rules that tie this object to the content area of its
    /// neighbours.
    /// </summary>
    IExtras Extras { get; }

    /// <summary>
    /// Specifies whether or not Acrobat® can move a subform or exclusion
    /// group across page, slide panel, or content area boundaries.
    /// Zero value indicates that Acrobat contents be allowed to break 
    /// such that some appear in one page and others on the next page, 
    /// on content area or slide panel. If the value is 1, it means that the 
    /// Acrobat contents must remain intact and should not be broken by the XFA 
    /// renderer. Acrobat contents with intact equal to 1 will be moved in its 
    /// entirety to a new page, slide panel, or content area, even if part of the 
    /// Acrobat contentsfirst ended up in the middle of the previous page, slide 
    /// panel, or content area
    /// </summary>
    AreaConstraint Intact { get; }

    /// <summary>
    /// Constraints that keep this object in the same area as the following or preceding object.
    /// </summary>
    AreaConstraint Next { get; }
    AreaConstraint Previous { get; }
  }
}
