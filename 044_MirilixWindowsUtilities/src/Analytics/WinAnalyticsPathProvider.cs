/*
 * Locates analytics data files in the folder given by BBFolders.LocalUserCrashReports. The
 * constructor creates the directory source once, and all three methods reuse it. GetFiles finds
 * existing files by a name pattern, and CreateFile makes a file source for a new, uniquely named
 * file in the same folder.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Utilities.Analytics
{
    public class WinAnalyticsPathProvider : IAnalyticsPathProvider
    {
        private const string FILENAME_PREFIX = "BbAnalyticsData";
        private const string FILENAME_EXTENSION = ".txt";
        private readonly IFileSourceFactory _fileSourceFactory;
        private readonly IDirectorySourceFactory _directorySourceFactory;
        private readonly ADirectorySource _directory;

        public WinAnalyticsPathProvider(IFileSourceFactory fileSourceFactory, IDirectorySourceFactory directorySourceFactory)
        {
            _fileSourceFactory = fileSourceFactory ?? throw new ArgumentNullException(nameof(fileSourceFactory));
            _directorySourceFactory = directorySourceFactory ?? throw new ArgumentNullException(nameof(directorySourceFactory));

            _directory = _directorySourceFactory.Create(BBFolders.LocalUserCrashReports);
        }

        public ADirectorySource GetDirectory()
        {
            return _directory;
        }

        /// <summary>
        /// Returns an empty array if the folder does not exist. Otherwise the pattern
        /// "*BbAnalyticsData*.txt" matches any .txt file whose name contains the prefix anywhere.
        /// </summary>
        public AFileSource[] GetFiles()
        {
            if (!_directory.Exists())
            {
                return Array.Empty<AFileSource>();
            }

            var wildcardFileName = "*" + FILENAME_PREFIX + "*" + FILENAME_EXTENSION;
            return _directory.GetFiles(wildcardFileName).Select(p => _fileSourceFactory.Create(p, false)).ToArray();
        }

        public AFileSource CreateFile()
        {
            // A new GUID on each call gives a distinct name such as BbAnalyticsData_<guid>.txt,
            // which the GetFiles pattern will match. Nothing in this method writes the file.
            var newFile = _fileSourceFactory.Create(new[] { _directory.DirectoryPath, $"{FILENAME_PREFIX}_{Guid.NewGuid()}{FILENAME_EXTENSION}" });
            return newFile;
        }
    }
}
