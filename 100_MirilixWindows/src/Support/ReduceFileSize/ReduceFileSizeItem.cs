/*
 * Declares a callback supplying batch document items, and four progress stages for analyzing and
 * reducing, single or batch.
 */
using System.Collections.Generic;
using Mirilix.Core.Entitlement;
using DradeZa.Security;
using DradeZa.Annotations;
using Mirilix.Windows.Support.Batch;

namespace Mirilix.Windows.Support.ReduceFileSize
{
    public delegate List<BatchDocumentItem> GetBatchDocumentItemListHandeler();

    public enum ProgressType
    {
        Analyzing,
        Reducing,
        BatchAnalyzing,
        BatchReducing
    }
}
