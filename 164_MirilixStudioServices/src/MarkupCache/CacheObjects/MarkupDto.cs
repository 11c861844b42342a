/*
 * Flat SQLite cache row for one markup, keyed by its string Id. Type and Status stay raw strings
 * and timestamps are UTC ticks, and MarkupDtoConverter turns them into enums and DateTime values
 * when it builds a MutableMarkup.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.CacheObjects
{
    public class MarkupDto : IMarkupDto, IIdentifyable<string>
    {
        [PrimaryKey]
        public string Id { get; set; }

        public string Type { get; set; }

        public string Status { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// Not nullable: ToMarkupDto writes 0 here when the client's created string gives no value,
        /// and ToMarkup turns 0 back into DateTime.MinValue in UTC.
        /// </summary>
        public long CreatedUtcTicks { get; set; }

        public string ModifiedBy { get; set; }

        public long ModifiedUtcTicks { get; set; }

        public string ProjectId { get; set; }

        public string SheetVersionId { get; set; }

        public string OriginalMarkupId { get; set; }

        public bool IsCurrentSheetVersion { get; set; }

        public string OwnerId { get; set; }

        public bool Private { get; set; }

        public bool Display { get; set; }

        public string StrokeColor { get; set; }

        public string StrokeWidth { get; set; }

        public string StrokeDash { get; set; }

        public int? StrokeOpacity { get; set; }

        public int? StrokeLineCap { get; set; }

        public string FillColor { get; set; }

        public double? FillOpacity { get; set; }

        public string Text { get; set; }

        public string FontColor { get; set; }

        public string FontSize { get; set; }

        public string FontType { get; set; }

        public string FontStyles { get; set; }

        public IReadOnlyList<IMarkupLink> Links { get; }

        /// <summary>
        /// JSON array of four numbers [x1, y1, x2, y2], written by ToMarkupDto and read back by
        /// ToMarkup as X, Y, width and height.
        /// </summary>
        public string BoundingBox { get; set; }

        /// <summary>
        /// Nullable: a client markup without a checkpoint stores null here, and
        /// MarkupRepository.GetLatestCheckpointUtcTicks takes the maximum of this column.
        /// </summary>
        public long? CheckpointUtcTicks { get; set; }
    }
}
