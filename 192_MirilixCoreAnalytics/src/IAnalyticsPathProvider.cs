/*
 * Supplies the analytics log directory, its existing log files, and new files.
 */
using Mirilix.Core.SharedUtilities.IO;

namespace Mirilix.Core.Analytics
{
    public interface IAnalyticsPathProvider
    {
        IDirectorySource GetDirectory();

        IFileSource[] GetFiles();

        IFileSource CreateFile();
    }
}
