/*
 * A drawing discipline: its typed id paired with the discipline info.
 */
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public interface IDrawingDiscipline
    {
        IDrawingDisciplineId DisciplineId { get; }
        IDrawingDisciplineInfo Info { get; }
    }
}
