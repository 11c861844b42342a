namespace Mirilix.XFA.Interfaces {

  /// <summary>
  /// Definition of the IRepeatable interface. This is an 
  /// element that supports the min, max, and initial
  /// instance attributes
  /// </summary>
  internal interface IRepeatable {
    /// <summary>
    /// Always the value of < inital=/> tag
    /// </summary>
    int InitialInstances { get; }

    /// <summary>
    /// Always the value of < max=/> tag
    /// </summary>
    int MaxInstances { get; }

    /// <summary>
    /// Always the value of < min=/> tag
    /// </summary>
    int MinInstances { get; }
  }
}
