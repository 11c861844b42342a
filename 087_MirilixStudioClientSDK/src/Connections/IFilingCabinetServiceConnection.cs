/*
 * Asynchronous service calls for filing cabinets. A cabinet is looked up by user id and an
 * optional project Guid. Its id then fetches sheets and disciplines, and each sheet's id fetches
 * that sheet's versions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Connections
{
    public interface IFilingCabinetServiceConnection
    {
        Task<IFilingCabinetInfo> FetchFilingCabinet(string userId, Guid? studioProjectGuid);
        Task<IEnumerable<IDrawingSheetInfo>> FetchSheetsForCabinet(IFilingCabinetId filingCabinetId);
        Task<IEnumerable<IDrawingSheetVersionInfo>> FetchVersionsForSheet(IDrawingSheetId sheetId);
        Task<IEnumerable<IDrawingSheetVersionInfo>> FetchPublishedVersionsForSheet(IDrawingSheetId sheetId);
        Task<IEnumerable<IDrawingDisciplineInfo>> FetchDisciplinesForCabinet(IFilingCabinetId filingCabinetId);
        /// <summary>
        /// Returns a single version info rather than a list.
        /// </summary>
        Task<IDrawingSheetVersionInfo> FetchLatestSheetVersionForSheet(IDrawingSheetId sheetId);
        /// <summary>
        /// Sends a batch of version changes for one cabinet and returns version infos.
        /// </summary>
        Task<IEnumerable<IDrawingSheetVersionInfo>> UpdateSheetVersionInfo(IFilingCabinetId filingCabinetId, IEnumerable<UpdateSheetVersionInfo> deltas);
    }
}
