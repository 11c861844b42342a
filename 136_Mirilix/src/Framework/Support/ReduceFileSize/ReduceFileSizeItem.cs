using System.Collections.Generic;
using Mirilix.Framework.Support.Batch;

namespace Mirilix.Framework.Support.ReduceFileSize
{
    /// <summary>
    /// Returns the documents of the batch that the file size reduction runs over.
    /// </summary>
    public delegate List<BatchDocumentItem> GetBatchDocumentItemListHandeler();

    /// <summary>
    /// The stages that the progress shows; the Batch members mark the same two stages when run
    /// across several documents.
    /// </summary>
    public enum ProgressType
    {
        Analyzing,
        Reducing,
        BatchAnalyzing,
        BatchReducing
    }
}
