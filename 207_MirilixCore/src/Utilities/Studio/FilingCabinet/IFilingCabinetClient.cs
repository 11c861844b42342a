using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet
{
    /// <summary>
    ///     Provides FilingCabinet API access over HTTP
    /// </summary>
    public interface IFilingCabinetClient
    {
        /// <summary>
        ///     Fetch filing cabinet by studio project id
        /// </summary>
        /// <returns>
        ///     The FilingCabinetInfo from the server
        /// </returns>
        Task<FilingCabinetInfo> FetchFilingCabinetByStudioProjectId(string userId, string studioProjectId);

        /// <summary>
        ///     Fetch all sheets of the given filing cabinet
        /// </summary>
        /// <returns>
        ///     A list of DrawingSheetInfo from the server
        /// </returns>
        Task<IEnumerable<DrawingSheetInfo>> FetchSheetsForCabinet(string useId, string studioProjectId, string filingCabinetId);

        /// <summary>
        ///     Fetch all versions, regardless of status, of all sheets
        /// </summary>
        /// <returns>
        ///     A list of DrawingSheetVersionInfo from the server
        /// </returns>
        Task<IEnumerable<DrawingSheetVersionInfo>> FetchVersionsForSheet(string userId, string studioProjectId,
            string filingCabinetId, string drawingSheetId);

        /// <summary>
        ///     Fetch all published versions of the sheet
        /// </summary>
        /// <returns>
        ///     A list of DrawingSheetVersionInfo from the server
        /// </returns>
        Task<IEnumerable<DrawingSheetVersionInfo>> FetchPublishedSheetVersionsForSheet(string userId, string studioProjectId,
            string filingCabinetId, string drawingSheetId);

        /// <summary>
        ///     Fetch latest published versions of all sheets of the given studio project
        /// </summary>
        /// <returns>
        ///     A list of DrawingSheetVersionInfo from the server
        /// </returns>
        Task<IEnumerable<DrawingSheetVersionInfo>> FetchLatestPublishedVersions(string userId, string studioProjectId,
            string filingCabinetId);

        /// <summary>
        ///     Fetch all the disciplines in a filing cabinet
        /// </summary>
        /// <returns>
        ///     A list of DrawingDisciplineInfo from the server
        /// </returns>
        Task<IEnumerable<DrawingDisciplineInfo>> FetchDisciplinesForCabinet(string userId, string studioProjectId,
            string filingCabinetId);

        /// <summary>
        ///     Fetch latest sheet version for the given sheet
        /// </summary>
        /// <returns>
        ///     A DrawingSheetVersionInfo from the server
        /// </returns>
        Task<DrawingSheetVersionInfo> FetchLatestSheetVersionForSheet(string userId, string studioProjectId, string filingCabinetId, string drawingSheetId);

        /// <summary>
        ///		Updates metadata properties for a list of sheet versions
        /// </summary>
        /// <param name="deltas">List of sheet versions to update</param>
        /// <returns>List of updated sheet version objects</returns>
        Task<IEnumerable<DrawingSheetVersionInfo>> UpdateSheetVersionInfo(string userId, string studioProjectId,
            string filingCabinetId, IEnumerable<UpdateSheetVersionInfo> deltas);
    }
}
