using System;
using DradeZa.Dependencies;

namespace Mirilix.Windows.PDF.Dependencies
{
  /// <summary>
  /// Factory for the Windows implementation of IOpenFile inheritance.
  /// This factory is intentionally left so that OEM and APIs are encouraged to differ base functions with their own Windows Factories.
  /// </summary>
  public class QdioWinFactoryBase : WinFactoryBase
  {
    /// <summary>
    /// The form utility is created only on first use and then shared for the life of the factory.
    /// </summary>
    private readonly Lazy<WinServerFormUtility> _lazyWinServerFormUtility;

    public override IFormUtility GetFormUtility()
    {
      return _lazyWinServerFormUtility.Value;
    }

    /// <summary>
    /// Constructor for the Windows implementation of the factory.
    /// </summary>
    public QdioWinFactoryBase()
    {
      // Lazy defaults to thread-safe initialization, so concurrent first calls still produce a
      // single instance.
      _lazyWinServerFormUtility = new Lazy<WinServerFormUtility>(() => new WinServerFormUtility());
    }
  }
}
