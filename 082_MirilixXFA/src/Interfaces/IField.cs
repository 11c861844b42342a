namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The % content > element provides a container for static 
  /// content from the XDP template in the XFA form.
  ///  
  public interface IField: IContainer {
    /// <summary>
    /// Keyboard shortcut for the field; DecoratedCaption is the caption text as shown, which may
    /// differ from the raw caption.
    /// </summary>
    string AccessKey { get; }
    IAssist Assist { get; }
    string DecoratedCaption { get; }
    IDesc Desc { get; }
    IExtras Extras { get; }
    IFont Font { get; }
    IItems Items { get; }

    /// <summary>
    /// Retrieves the items within items[1]
    /// </summary>
    IItems ItemsSecond { get; }

    /// <summary>
    /// Keep, margin and paragraph rules, plus the widget type (Ui) and the bound value (Value) of
    /// the field.
    /// </summary>
    IKeep Keep { get; }
    IMargin Margin { get; }
    IPara Para { get; }
    string Relevant { get; }
    Angle Rotate { get; }
    ITraversal Traversal { get; }
    IUI Ui { get; }
    IValue Value { get; }
  }
}
