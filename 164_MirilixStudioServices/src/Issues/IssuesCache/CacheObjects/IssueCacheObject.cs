using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects
{
    /// <summary>
    /// Issue row; status and priority are linked by id and not stored inline.
    /// </summary>
    public class IssueCacheObject : IIdentifyable<string>
    {
        [PrimaryKey]
        public string Id { get; set; }
        /// <summary>
        /// Date columns hold ticks and are null when the service sent no date.
        /// </summary>
        public long? CreatedUtcTicks { get; set; }
        public string CreatedBy { get; set; }
        public long? ModifiedUtcTicks { get; set; }
        public string ModifiedBy { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Number { get; set; }
        public int NumberInt { get; set; }
        public long? DueOnUtcTicks { get; set; }
        public string User { get; set; }
        public string AssignedTo { get; set; }
        public string Location { get; set; }
        public string ProjectId { get; set; }
        public string Checkpoint { get; set; }
        /// <summary>
        /// JSON array of tag names, or an empty string when the service sent no tags.
        /// </summary>
        public string Tags { get; set; }
        /// <summary>
        /// JSON array of the ids of the sheets the issue is tied to, or an empty string when the
        /// service sent none.
        /// </summary>
        public string SheetIds { get; set; }
        public int StatusId { get; set; }
        public int PriorityId { get; set; }
    }
}
