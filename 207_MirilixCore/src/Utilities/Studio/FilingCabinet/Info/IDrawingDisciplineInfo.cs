/*
 * Read-only view of a drawing discipline: the user, project and cabinet it belongs to, its integer
 * id, sheet count, text, type code and times.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public interface IDrawingDisciplineInfo
    {
        string FilingCabinetId { get; }
        string StudioProjectId { get; }
        string UserId { get; }
        
        int SheetsCount { get; }
        int Id { get; }
        string Title { get; }
        string Description { get; }
        int Type { get; }
        DateTimeOffset Created { get; }
        DateTimeOffset? Modified { get; }
        string Designator { get; }
    }
}
