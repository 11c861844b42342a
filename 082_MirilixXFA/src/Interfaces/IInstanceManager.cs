namespace Mirilix.XFA.Interfaces {

  /// <summary>
  /// Interface for the managed instanceManager implementation.
  /// </summary>
  public interface IInstanceManager {

    /// <summary>
    /// Returns a new instance of an IXFAFormField
    /// </summary>
    IXFAFormField AddInstance();
    /// <summary>
    /// Removes a subform instance this manager created; SubFormCount then drops by one.
    /// </summary>
    void RemoveInstance(IXFAFormField subForm);

    int SubFormCount { get; }

    string Name { get; }
    /// <summary>
    /// Compares a subform name with this manager's Name, in the style of a string comparison
    /// result.
    /// </summary>
    int CompareNameWithSubForm(string subFormName);
  }
}
