namespace Mirilix.XFA.Interfaces {
  /// <summary>
  /// managed class for XFA Template ContentArea objects
  /// </summary>
  public interface IContentArea : ILayoutArea {

    /// <summary>
    /// Returns an IDesc instance
    /// </summary>
    IDesc Desc { get; }

    /// <summary>
    /// Returns an IExtra instance
    /// </summary>
    IExtras Extras { get; }

    /// <summary>
    /// Returns Relevant attribute
    /// </summary>
    string Relevant { get; }
  }
}
