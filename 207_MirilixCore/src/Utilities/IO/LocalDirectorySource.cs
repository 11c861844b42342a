// LocalDirectorySource's one static member, which the core (SplunkAnalyticsFactory,
// WindowsEnvironmentInfo) and many parts call.
using System;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.IO;

public static class LocalDirectorySource
{
    /// <summary>
    /// The path of a known folder. The product's own folders are "Mirilix Software\Revu\[year]"
    /// under the user's roaming, the machine's common or the user's local application data;
    /// RevuCommon is "Mirilix Software\Revu" under the user's roaming data, for every version.
    /// </summary>
    public static string GetSpecialFolderPath(BBFolders folder)
    {
        switch (folder)
        {
            case BBFolders.ApplicationData: return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            case BBFolders.LocalApplicationData: return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            case BBFolders.CommonApplicationData: return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            case BBFolders.Desktop: return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            case BBFolders.Fonts: return Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            case BBFolders.MyDocuments: return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            case BBFolders.MyPictures: return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            case BBFolders.BBUserData: return ProductFolder(Environment.SpecialFolder.ApplicationData);
            case BBFolders.BBProgramData: return ProductFolder(Environment.SpecialFolder.CommonApplicationData);
            case BBFolders.LocalApplicationDataMirilixRevuVersion: return ProductFolder(Environment.SpecialFolder.LocalApplicationData);
            case BBFolders.AppSupport: return ProductFolder(Environment.SpecialFolder.ApplicationData);
            case BBFolders.RevuCommon: return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mirilix Software", "Revu");
            default: throw new ArgumentOutOfRangeException(nameof(folder), folder, null);
        }
    }

    private static string ProductFolder(Environment.SpecialFolder root) =>
        System.IO.Path.Combine(Environment.GetFolderPath(root), "Mirilix Software", "Revu", UtilitiesFactory.Worker.GetBrand().ProductYear);
}
