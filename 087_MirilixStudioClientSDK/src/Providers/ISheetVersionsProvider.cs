/*
 * Asynchronous source of version infos for one drawing sheet, looked up by its id. It returns
 * either all versions or only the latest one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public interface ISheetVersionsProvider
    {
        Task<IEnumerable<IDrawingSheetVersionInfo>> GetSheetVersions(IDrawingSheetId sheetId);
        Task<IDrawingSheetVersionInfo> GetLatestSheetVersion(IDrawingSheetId sheetId);
    }
}
