/*
 * Adds cabinet-level calls to the sheet version source: listing a filing cabinet's sheets and
 * submitting batches of version-info changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public interface ISheetsProvider : ISheetVersionsProvider
    {
        /// <summary>
        /// A caller can list a cabinet's sheets here, then use each sheet's id with the inherited
        /// methods to fetch its versions.
        /// </summary>
        Task<IEnumerable<IDrawingSheetInfo>> GetSheets(IFilingCabinetId filingCabinetId);

        /// <summary>
        ///     Updates the given sheet info.
        /// </summary>
        /// <param name="filingCabinetId"></param>
        /// <param name="deltas"></param>
        /// <returns></returns>
        Task<IEnumerable<IDrawingSheetVersionInfo>> UpdateSheetVersionInfo(IFilingCabinetId filingCabinetId, IEnumerable<UpdateSheetVersionInfo> deltas);
    }
}
