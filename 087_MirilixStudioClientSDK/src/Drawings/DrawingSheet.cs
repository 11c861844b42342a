/*
 * Represents one drawing sheet and lazily loads data about its versions. GetDrawingSheetVersions
 * builds and caches the full version collection through the sheet-versions provider.
 * GetLatestSheetVersion caches one DrawingSheetVersion, built either from info the caller passes
 * in or from the provider. Both methods log any failure and return null instead of throwing.
 * GetThumbnail depends on that cached latest version, so it returns null until
 * GetLatestSheetVersion has succeeded.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Providers;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingSheet : IDrawingSheet
    {
        private DrawingSheetVersions  _drawingSheetVersions;
        private DrawingSheetVersions  _publishedDrawingSheetVersions;
        private IDrawingSheetVersion _latestDrawingSheetVersion;

        public DrawingSheet(IFilingCabinet filingCabinet, IDrawingSheetInfo info, ISheetVersionsProvider sheetVersionsProvider, IStudioLogger logger)
        {
            FilingCabinet      = filingCabinet;
            Info               = info;
            Logger             = logger.GetSubsystemLogger($"Sheet{info.Id}");
            // The sheet identifier combines the user, project and filing cabinet ids from the info
            // with the sheet's own id.
            Id                 = new DrawingSheetId(info.UserId, info.StudioProjectId, info.FilingCabinetId, info.Id);
            SheetVersionsProvider = sheetVersionsProvider;
        }

        internal IStudioLogger Logger { get; }
        public ISheetVersionsProvider     SheetVersionsProvider { get; }
        public IDrawingSheetId            Id                 { get; }
        public IDrawingSheetInfo          Info               { get; }
        public IFilingCabinet             FilingCabinet      { get; }

        /// <summary>
        /// Once a load succeeds, every later call returns the same cached collection without
        /// contacting the provider again.
        /// </summary>
        public async Task<DrawingSheetVersions> GetDrawingSheetVersions()
        {
            if (_drawingSheetVersions != null)
            {
                return _drawingSheetVersions;
            }

            try
            {
                // The field is assigned only after Initialize completes, so if Initialize throws,
                // nothing is cached and later calls try the provider again.
                var drawingSheetVersions = new DrawingSheetVersions(Logger, this
                                                                   , SheetVersionsProvider);
                // The provider's GetSheetVersions method is passed as a delegate, and the
                // collection calls it to fetch its contents.
                await drawingSheetVersions.Initialize(SheetVersionsProvider.GetSheetVersions);
                _drawingSheetVersions = drawingSheetVersions;
            }
            catch (Exception e)
            {
                Logger.Error($"Unable to retrieve the list of the sheet versions in the sheet: {e.Message}");
                Logger.Error(e.ToString());
                return null;
            }
            return _drawingSheetVersions;
        }

        public IDrawingDiscipline DrawingDiscipline { get; }

   
        /// <summary>
        /// pInfo is used only while nothing is cached. After the first success, calls ignore any
        /// pInfo they are given and return the cached instance.
        /// </summary>
        public async Task<IDrawingSheetVersion> GetLatestSheetVersion(IDrawingSheetVersionInfo pInfo = null)
        {
            try
            {
                if (_latestDrawingSheetVersion == null)
                {
                    IDrawingSheetVersionInfo info = pInfo ?? await SheetVersionsProvider.GetLatestSheetVersion(Id);
                    // A failure in the DrawingSheetVersion constructor is caught here as well, and
                    // the cache stays null.
                    _latestDrawingSheetVersion = new DrawingSheetVersion(this, info, Logger);
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Unable to retrieve the latest sheet version of the sheet: {e.Message}");
                Logger.Error(e.ToString());
                return null;
            }
            return _latestDrawingSheetVersion;
        }

        public async Task<byte[]> GetThumbnail()
        {
            // Passes CancellationToken.None, so the caller cannot cancel the thumbnail download.
            return _latestDrawingSheetVersion == null ? null : await FilingCabinet.GetThumbnail(_latestDrawingSheetVersion, System.Threading.CancellationToken.None);
        }
    }
}
