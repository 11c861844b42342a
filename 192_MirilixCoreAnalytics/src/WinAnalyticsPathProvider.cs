using System;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Provider for win analytics directories
    /// </summary>
    /// <see cref="AnalyticsWriter"/>
    public class WinAnalyticsPathProvider : IAnalyticsPathProvider
    {
        /// <summary>
        /// Prefix for log files; the uploader's secondary copy replaces it with ALTERNATE_PREFIX.
        /// </summary>
        public const string PRIMARY_PREFIX = "BbAnalyticsData";
        public const string ALTERNATE_PREFIX = "BbAnalyticsAlt";
        private readonly string _filenamePrefix;

        /// <summary>
        /// this name has conventions and cannot be changed without updating splunk processing scripts and ideally indexer as well
        /// </summary>
        private const string FILENAME_EXTENSION = ".txt";

        private readonly IDirectorySource _directory;
        private readonly IFileSourceFactory _fileSourceFactory;


        public WinAnalyticsPathProvider(IDirectorySource directory,
            IFileSourceFactory fileSourceFactory, bool useAlternate = false)
        {
            _directory = directory ?? throw new ArgumentNullException(nameof(directory));
            _fileSourceFactory = fileSourceFactory;
            // The alternate prefix lets a second provider list only the copies made by the
            // uploader.
            _filenamePrefix = useAlternate ? ALTERNATE_PREFIX : PRIMARY_PREFIX;
        }

        public IDirectorySource GetDirectory()
        {
            return _directory;
        }

        /// <summary>
        /// Returns an empty array when the directory does not exist.
        /// </summary>
        public IFileSource[] GetFiles()
        {
            if (!_directory.Exists())
            {
                return new IFileSource[0];
            }

            //Uses the directory as a source, but filters only files that qualify as Analytics Logs.
            var pattern = $"*{_filenamePrefix}*{FILENAME_EXTENSION}";
            // Matches any name containing the prefix and ending in .txt, e.g.
            // BbAnalyticsData_<guid>.txt.
            var fileSources = _directory.GetFiles(pattern).Select(p=> _fileSourceFactory.Create(p)).ToArray();

            return fileSources;
        }

        public IFileSource CreateFile()
        {
            // A new GUID in every name so each session writes a file that does not exist yet, as
            // CreateNew requires.
            return _fileSourceFactory.Create(_directory.DirectoryPath, $"{_filenamePrefix}_{Guid.NewGuid()}{FILENAME_EXTENSION}");
        }
    }
}
