/*
 * Supplies a directory, an array of existing file sources and a newly created file source.
 */
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Analytics
{
    public interface IAnalyticsPathProvider
    {
        IDirectorySource GetDirectory();

        IFileSource[] GetFiles();

        IFileSource CreateFile();
    }
}
