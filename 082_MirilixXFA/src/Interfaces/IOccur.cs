namespace Mirilix.XFA.Interfaces {

  /// <summary>
  /// Controls the number of times a subform instance can repeat.
  /// </summary>
  public interface IOccur {
    /// <summary>
    /// Extras element attached to the occur settings.
    /// </summary>
    IExtras Extras { get; }

    /// <summary>
    /// Initial number of subform instances that exist when a form 
    /// is initially rendered, unless overridden by the presence 
    /// of actual instances in data.
    /// </summary>
    int Initial { get; }

    /// <summary>
    /// Maximum number of instances of a subform that might appear in a form. 
    /// If zero, there is no enforced maximum.
    /// </summary>
    int Max { get; }

    /// <summary>
    /// Minimum number of instances of a subform to be presented in a form.
    /// </summary>
    int Min { get; }
  }
}
