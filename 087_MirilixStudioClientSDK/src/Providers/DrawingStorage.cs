using System.IO;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;

namespace Mirilix.Studio.Client.SDK.Providers
{
    /// <summary>
    /// The Drawing Storage class handles reading and managing the local disk cache of drawings
    /// </summary>
    public interface IDrawingStorage
    {
        /// <summary>
        /// Returns true if the version id has been downloaded and exists on disk
        /// </summary>
        /// <param name="fileToCheck"></param>
        /// <param name="thumbnail"></param>
        /// <returns></returns>
        bool IsCached(IDrawingSheetVersionId fileToCheck, bool thumbnail);

        /// <summary>
        /// Fetch the cached location of this drawing (even if it doesn't exist)
        /// </summary>
        /// <param name="version"></param>
        /// <param name="thumbnail"></param>
        /// <returns></returns>
        IFileSource GetFileLocation(IDrawingSheetVersionId version, bool thumbnail);

        /// <summary>
        /// Find a list of all VersionIds we've cached locally
        /// </summary>
        /// <returns></returns>
        IDirectorySource GetDrawingsBasePath();
    }
}

namespace Mirilix.Studio.Client.SDK.Drawings
{
    /// <summary>
    /// Maps sheet version ids to fixed file paths under the cabinet's drawing folder; it does not
    /// check that the files exist.
    /// </summary>
    internal class DrawingStorage : IDrawingStorage
    {
        private readonly IPathProvider<IDrawingSheetVersionId> _drawingPathProvider;
        // Partial path up through the base directory for a given cabinet of drawings 
        private readonly IPathProvider<IFilingCabinetId> _drawingBasePathProvider;
        private readonly IFilingCabinetId _filingCabinetId;
        private readonly IDirectorySourceFactory _directorySourceFactory;
        private readonly IFileSourceFactory _fileSourceFactory;

        internal DrawingStorage(IPathProvider<IDrawingSheetVersionId> drawingPathProvider, IPathProvider<IFilingCabinetId> drawingBasePathProvider, IFilingCabinetId filingCabinetId)
        {
            _drawingPathProvider = drawingPathProvider;
            _drawingBasePathProvider = drawingBasePathProvider;
            _filingCabinetId = filingCabinetId;
            _fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            _directorySourceFactory = UtilitiesFactory.Worker.CreateDirectorySourceFactory();
        }

        /// <summary>
        /// Does this element exist locally on disk?
        /// </summary>
        /// <param name="fileToCheck"></param>
        /// <param name="thumbnail"></param>
        /// <returns></returns>
        public bool IsCached(IDrawingSheetVersionId fileToCheck, bool thumbnail)
        {
            var location = GetFileLocation(fileToCheck, thumbnail);
            // Only existence is checked, so an incomplete file cannot appear here because the
            // downloader moves finished files in.
            return location.FileExists();
        }

        /// <summary>
        /// Get the location on disk for a drawing element
        /// </summary>
        /// <param name="id"></param>
        /// <param name="thumbnail"></param>
        /// <returns></returns>
        public IFileSource GetFileLocation(IDrawingSheetVersionId id, bool thumbnail)
        {
            var directory = _drawingPathProvider.GetPath(id);
            // Thumbnail and full drawing share a directory and differ by suffix: for id "A1",
            // "A1_thumb.png" or "A1.pdf".
            return _fileSourceFactory.Create(Path.Combine(directory, id.Id + (thumbnail ? "_thumb.png" : ".pdf")));
        }

        /// <summary>
        /// This will return a path which contains the folders for all cached drawing versions for a given cabinet. 
        /// It is up to the caller to query the folder names to find out ids requested for caching, but this gives you
        /// the path for each. Use GetFileLocation to find out the path assuming you have an id.
        /// </summary>
        /// <returns></returns>
        public IDirectorySource GetDrawingsBasePath()
        {
            return _directorySourceFactory.Create(_drawingBasePathProvider.GetPath(_filingCabinetId));
        }
    }
}
