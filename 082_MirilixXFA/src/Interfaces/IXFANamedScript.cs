namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.SOM;

  /// <summary>
  /// Representation of XFA Named script variables
  /// </summary>
  public interface IXFANamedScript {

    /// <summary>
    /// Return the absolute SOM address of the corresponding action.
    /// </summary>
    SOMExpression VariableAddress { get; }

    /// <summary>
    /// Determines if this is a javascript action or not
    /// </summary>
    bool IsJavaScript { get; }

    /// <summary>
    /// Returns the text of this action, usually a javascript function
    /// call for our purposes.
    /// </summary>
    string ScriptText { get; }
  }
}
