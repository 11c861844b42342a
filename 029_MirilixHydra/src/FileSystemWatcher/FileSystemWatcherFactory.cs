/*
 * Builds a combined file system watcher that holds an event-based watcher and a polling watcher
 * and starts with a fresh configuration; the two-argument overload then sets Path and Filter on
 * that combined configuration.
 */
using System.IO;

namespace Mirilix.Hydra.FileSystemWatcher
{
    public static class FileSystemWatcherFactory
    {
        public static IFileSystemWatcher CreateIFileSystemWatcher()
        {
            ComboFileSystemWatcher fsW = new ComboFileSystemWatcher();
            fsW.CurrentConfiguration = new FileSystemWatcherConfiguration();
            fsW.Add(new EventFileSystemWatcher());
            fsW.Add(new PollingFileSystemWatcher());

            return fsW;
        }

        public static IFileSystemWatcher CreateIFileSystemWatcher(string pPath, string pFilter)
        {
            IFileSystemWatcher fs = CreateIFileSystemWatcher();
            fs.CurrentConfiguration.Path = pPath;
            fs.CurrentConfiguration.Filter = pFilter;
            return fs;
        }
    }
}
