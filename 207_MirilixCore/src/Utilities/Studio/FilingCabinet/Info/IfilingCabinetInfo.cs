/*
 * Read-only view of a filing cabinet record tied to a studio project and a studio user, with the
 * cabinet's own id, name, description, authorship, DateTime times, status, owner and file flag.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public interface IFilingCabinetInfo
    {
        string StudioProjectId { get; }
        string StudioUserId { get; }

        string Id { get; }
        string Name { get; }
        string Description { get; }
        string CreatedBy { get; }
        string ModifiedBy { get; }
        DateTime Created { get; }
        DateTime? Modified { get; }
        int Status { get; }
        string Owner { get; }
        bool ContainsFiles { get; }
    }
}
