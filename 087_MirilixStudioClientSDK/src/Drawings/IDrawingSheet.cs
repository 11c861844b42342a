/*
 * One drawing sheet: its id and info, and the filing cabinet and discipline it belongs to. It also
 * gives async access to its versions, latest version and thumbnail bytes.
 */
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public interface IDrawingSheet
    {
        IDrawingSheetId Id { get; }
        IDrawingSheetInfo Info { get; }
        IFilingCabinet FilingCabinet { get; }
        IDrawingDiscipline DrawingDiscipline { get; }

        /// <summary>
        ///     Gets all the current DrawingSheetVersions for
        ///     this IDrawingSheet.
        /// </summary>
        /// <returns></returns>
        Task<DrawingSheetVersions> GetDrawingSheetVersions();

        /// <summary>
        /// The info argument is optional and defaults to null.
        /// </summary>
        Task<IDrawingSheetVersion> GetLatestSheetVersion(IDrawingSheetVersionInfo pInfo = null);

        Task<byte[]> GetThumbnail();
    }
}
