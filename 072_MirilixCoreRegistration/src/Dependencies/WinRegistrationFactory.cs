/*
 * Keeps one process-wide instance whose only job, done in its constructor, is to run the proxy
 * check and hook Application.ApplicationExit so that exit is forwarded to the registration model's
 * DoApplicationExit.
 */
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Licensing.Client;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using IBBRegistry = Mirilix.Core.Utilities.IBBRegistry;

namespace Mirilix.Core.Registration.Dependencies
{
  public class WinRegistrationFactory
  {
    static WinRegistrationFactory _instance;
    public static bool IsInitialized { get { return _instance != null; } }

    public static WinRegistrationFactory Create(IBrandManager brand, IFileSourceFactory fileFactory, string localDataFolder, string language, ILogger logger, bool isBeta)
    {
        // Passes null for the provider and the registry.
        return Create(brand, fileFactory, localDataFolder, language, logger, isBeta, null, null);
    }

    public static WinRegistrationFactory Create(IBrandManager brand, IFileSourceFactory fileFactory, string localDataFolder, string language, ILogger logger, bool isBeta, IProvider provider, IBBRegistry registry)
    {
      // Only the first call builds the instance; the arguments of later calls are ignored.
      if (_instance == null)
      {
        _instance = new WinRegistrationFactory(brand, fileFactory, localDataFolder, language, logger, isBeta, provider, registry);
      }
      return _instance;
    }

    protected WinRegistrationFactory(IBrandManager brand, IFileSourceFactory fileFactory, string localDataFolder, string language, ILogger logger, bool isBeta, IProvider provider, IBBRegistry registry)
    {
      WebUtilInfo.CheckProxyRequired();
      // The handler captures the constructor arguments, calls RegistrationAPI.Create with them at
      // exit time, then forwards the exit event to its Model.
      System.Windows.Forms.Application.ApplicationExit += (sender, e) => { RegistrationAPI.Create(ApplicationContextType.eAppRevu, brand, fileFactory, localDataFolder, language, logger, isBeta, provider, registry).Model.DoApplicationExit(sender, e); };
    }
  }
}
