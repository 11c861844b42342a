using System.IO;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Utilities
{
  /// <summary>
  /// Disk logger of the Windows add-ins: the log file is opened by name in the user's data folder.
  /// </summary>
  public class WinLogger : DiskLogger
  {
    /// <summary>
    /// Opens (or appends to) fileName in the user's data folder, with productName and buildNumber in
    /// the header.
    /// </summary>
    public bool Open(string fileName, string productName, string buildNumber)
    {
      var sFolder = LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData);
      return Open(Path.Combine(sFolder, fileName), AssemblyCompany, string.Empty, productName, buildNumber, null);
    }
  }
}
