namespace Mirilix.Studio.Services.MarkupCache.Dtos
{
    using System.Collections.Generic;
    using Mirilix.Core.Utilities.DB.Sqlite;

    /// <summary>
    /// A markup cache markup DTO.
    /// </summary>
    public class MarkupDto : IMarkupDto, IIdentifyable<string>
    {
        /// <inheritdoc/>
        [PrimaryKey]
        public string Id { get; set; }

        /// <inheritdoc/>
        public string Type { get; set; }

        /// <inheritdoc/>
        public string Status { get; set; }

        /// <inheritdoc/>
        public string CreatedBy { get; set; }

        /// <inheritdoc/>
        public long CreatedUtcTicks { get; set; }

        /// <inheritdoc/>
        public string ModifiedBy { get; set; }

        /// <inheritdoc/>
        public long ModifiedUtcTicks { get; set; }

        /// <inheritdoc/>
        public string ProjectId { get; set; }

        /// <inheritdoc/>
        public string SheetVersionId { get; set; }

        /// <inheritdoc/>
        public string OriginalMarkupId { get; set; }

        /// <inheritdoc/>
        public bool IsCurrentSheetVersion { get; set; }

        /// <inheritdoc/>
        public string OwnerId { get; set; }

        /// <inheritdoc/>
        public bool Private { get; set; }

        /// <inheritdoc/>
        public bool Display { get; set; }

        /// <inheritdoc/>
        public string StrokeColor { get; set; }

        /// <inheritdoc/>
        public string StrokeWidth { get; set; }

        /// <inheritdoc/>
        public string StrokeDash { get; set; }

        /// <inheritdoc/>
        public int? StrokeOpacity { get; set; }

        /// <inheritdoc/>
        public int? StrokeLineCap { get; set; }

        /// <inheritdoc/>
        public string FillColor { get; set; }

        /// <inheritdoc/>
        public double? FillOpacity { get; set; }

        /// <inheritdoc/>
        public string Text { get; set; }

        /// <inheritdoc/>
        public string FontColor { get; set; }

        /// <inheritdoc/>
        public string FontSize { get; set; }

        /// <inheritdoc/>
        public string FontType { get; set; }

        /// <inheritdoc/>
        public string FontStyles { get; set; }

        /// <inheritdoc/>
        public IReadOnlyList<IMarkupLink> Links { get; }

        /// <inheritdoc/>
        public string BoundingBox { get; set; }

        /// <inheritdoc/>
        public long? CheckpointUtcTicks { get; set; }
    }
}
