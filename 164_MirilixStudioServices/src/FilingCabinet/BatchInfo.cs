/*
 * Holds one batch's progress as a row in the local Sqlite store, keyed by BatchId. Its fields
 * match BatchInfoDto by name, but BatchStatus is held as the enum where the DTO carries a raw int.
 */
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.FilingCabinet
{
    /// <summary>
    /// Model to track batch info
    /// </summary>
    public class BatchInfo
    {
        /// <summary>
        /// Kept beside the all-optional constructor, which does not count as a parameterless one
        /// for code that needs new().
        /// </summary>
        public BatchInfo() { }
        /// <summary>
        /// Every argument is optional, so callers name only what they know; counts default to zero,
        /// strings to null and the status to BatchStatus.NotStarted.
        /// </summary>
        public BatchInfo(string batchId = null, int completedCount = 0, int totalCount = 0, string created = null, string email = null, string batchTag = null, 
            BatchStatus batchStatus = BatchStatus.NotStarted, string automationStatusTime = null, string errorMessage = null, int errorCount = 0) 
        {
            BatchId = batchId;
            CompletedCount = completedCount;
            TotalCount = totalCount;
            Created = created;
            Email = email;
            BatchTag = batchTag;
            BatchStatus = batchStatus;
            AutomationStatusTime = automationStatusTime;
            ErrorMessage = errorMessage;
            ErrorCount = errorCount;
        }

        [PrimaryKey]
        public string BatchId { get; set; }
        public int CompletedCount { get; set; }
        public int TotalCount { get; set; }
        public string Created { get; set; }
        public string Email { get; set; }
        public string BatchTag { get; set; }
        public BatchStatus BatchStatus { get; set; }
        public string AutomationStatusTime { get; set; }
        public string ErrorMessage { get; set; }
        public int ErrorCount { get; set; }
    }
}
