using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    /// <summary>
    /// A project's drawing cabinet: its disciplines, sheets, downloads and permissions.
    /// </summary>
    public interface IFilingCabinet
    {
        StudioProjectId StudioProjectId { get; }
        IFilingCabinetInfo FilingCabinetInfo { get; }
        IFilingCabinetId FilingCabinetId { get; }

        /// <summary>
        ///     Returns the list of drawing disciplines, for this studio filing cabinet.
        /// </summary>
        /// <returns></returns>
        Task<DrawingDisciplines> GetDrawingDisciplines();

        /// <summary>
        ///     Returns the list of drawing sheets for this studio filing cabinet.
        /// </summary>
        /// <returns></returns>
        Task<DrawingSheets> GetDrawingSheets();

        /// <summary>
        /// Gets all the latest sheets
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<IDrawingSheetVersionInfo>> GetLatesetPublishedSheetVerions();

        /// <summary>
        ///     Returns a PDF DrawingSheetVersion file stream
        /// </summary>
        /// <param name="pSheet"></param>
        /// <param name="pToken"></param>
        /// <param name="progress">An optional progress class - to report the download progress</param>
        /// <returns></returns>
        Task<Stream> GetSheetVersion(IDrawingSheetVersion pSheet, CancellationToken pToken, Progress<TransferEventArgs> progress = null);

        /// <summary>
        ///     Returns the thumbnail byte array payload, for a DrawingSheetVersion.
        /// </summary>
        /// <param name="pSheet"></param>
        /// <param name="pToken"></param>
        /// <returns></returns>
        Task<byte[]> GetThumbnail(IDrawingSheetVersion pSheet, CancellationToken pToken);

        /// <summary>
        ///     Generic download method, for a downloadable object (DrawingSheetVersion or DrawingSupplement).
        ///     Not recommended for DrawingSheetVersion use as a result because the file name of the DrawingSheetVersion
        ///     would be auto-generated based off the object's Name property. Use this if downloadable file has a 
        ///     normal name (DrawingSupplement for example).
        /// </summary>
        /// <param name="fileToDownload">
        ///     Downloadable object (DrawingSheetVersion or DrawingSupplement).
        /// </param>
        /// <param name="pToken"></param>
        /// <returns></returns>
        Task<bool> Download(IDrawingDownloadable fileToDownload, CancellationToken pToken);

        // <summary>
        // Updates the published state for the drawing sheets
        // </summary>
        /// <param name="deltas"></param>
        Task<IEnumerable<IDrawingSheetVersionInfo>> UpdateSheetVersionInfo(IEnumerable<UpdateSheetVersionInfo> deltas);

        /// <summary>
        /// Settable, with PermissionsChanged announcing new values.
        /// </summary>
        IDrawingPermissions Permissions { get; set; }

        /// <summary>
        /// Raised with the new permissions.
        /// </summary>
        event EventHandler<IDrawingPermissions> PermissionsChanged;

        /// <summary>
        ///     Refreshes the thumbnails for all drawing sheet versions.
        ///
        ///     This will result in an updated Thumbnail property for
        ///     DrawingSheetVersion objects.
        /// </summary>
        /// <returns></returns>
        Task RefreshThumbnails();
    }

}
