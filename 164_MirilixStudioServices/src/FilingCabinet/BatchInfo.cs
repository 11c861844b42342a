using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.FilingCabinet
{
    /// <summary>
    /// Model to track batch info
    /// </summary>
    public class BatchInfo
    {
        /// <summary>
        /// Parameterless constructor for the database layer to build rows with.
        /// </summary>
        public BatchInfo() { }
        /// <summary>
        /// Every argument has a default. A batch built with no arguments is NotStarted with zero
        /// counts and a null key.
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
            // Mirrors the integer BatchStatus from BatchInfoDto as an enum.
            BatchStatus = batchStatus;
            AutomationStatusTime = automationStatusTime;
            ErrorMessage = errorMessage;
            ErrorCount = errorCount;
        }

        [PrimaryKey]
        public string BatchId { get; private set; }
        public int CompletedCount { get; private set; }
        public int TotalCount { get; private set; }
        public string Created { get; private set; }
        public string Email { get; private set; }
        public string BatchTag { get; private set; }
        public BatchStatus BatchStatus { get; private set; }
        public string AutomationStatusTime { get; private set; }
        public string ErrorMessage { get; private set; }
        public int ErrorCount { get; private set; }
    }
}
