/*
 * Asynchronous source of the discipline infos for one filing cabinet, looked up by the cabinet's
 * id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public interface IDrawingDisciplinesProvider
    {
        Task<IEnumerable<IDrawingDisciplineInfo>> GetDisciplines(IFilingCabinetId filingCabinetId);
    }
}
