/*
 * Read-only view of a drawing sheet: its id, the user, project and cabinet it belongs to, and its
 * times.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public interface IDrawingSheetInfo
    {
        string FilingCabinetId { get; }
        string StudioProjectId { get; }
        string UserId { get; }
        string Id { get; }
        DateTimeOffset Created { get; }
        DateTimeOffset? Modified { get; }
    }
}
