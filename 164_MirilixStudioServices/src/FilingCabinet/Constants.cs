/*
 * Numeric status codes for drawing sheets and upload batches; both start at 1, so a default zero
 * matches no named member.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Services.FilingCabinet
{
    public enum SheetStatus
    {
        Active = 1,
        Inactive = 2,
        Processing = 3,
        PendingAudit = 4,
        Pending = 5,
        PendingPublish = 6,
        Published = 7,
        Completed = 8,
    }

    public enum BatchStatus
    {
        Pending = 1,
        ReadyForReview = 2,
        Published = 3,
        Failed = 4,
        NotStarted = 5
    }
}
