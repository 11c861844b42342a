using System;
using System.IO;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Registration
{
  public partial class RegistrationCoreVM
  {
    /// <summary>
    /// Licence flags are stored as these exact strings
    /// </summary>
    private const string STR_TRUE = RegistrationAPI.STR_TRUE;
    private const string STR_FALSE = RegistrationAPI.STR_FALSE;

    private static RegistrationAPI s_oRegistration = null;

    /// <summary>
    /// The registration front end that the dialogs, web commands and floating seat run against.
    /// RegistrationAPI.Create keeps the first instance made in the process, so a host that made it
    /// first (with its own brand, licensing provider and registry) is used as it is.
    /// </summary>
    internal static RegistrationAPI Registration
    {
      get
      {
        if (s_oRegistration == null)
        {
          string language = Dependencies.Factory.Worker != null ? Dependencies.Factory.Worker.LanguageCode : "en";
          s_oRegistration = (RegistrationAPI)RegistrationAPI.Create(ApplicationContextType.eAppRevu,
                                                                    new BrandManager(ProductInformation.ProductVersion),
                                                                    FileFactory,
                                                                    LocalDataFolder,
                                                                    language,
                                                                    log,
                                                                    false);
        }
        return s_oRegistration;
      }
    }

    /// <summary>
    /// The licensing model behind Registration
    /// </summary>
    internal static RegistrationModel Model
    {
      get { return (RegistrationModel)Registration.Model; }
    }

    /// <summary>
    /// Folder of the floating licence's local data
    /// </summary>
    internal static string LocalDataFolder
    {
      get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix"); }
    }

    internal static IFileSourceFactory FileFactory
    {
      get { return new FileSourceFactory(); }
    }
  }
}
