namespace Mirilix.Studio.Services.MarkupCache.Dtos
{
    using Mirilix.Core.Utilities.DB.Sqlite;

    /// <summary>
    /// A markup cache last updated DTO.
    /// </summary>
    public class LastUpdatedDto : ILastUpdatedDto, IIdentifyable<string>
    {
        /// <inheritdoc/>
        [PrimaryKey]
        public string Id { get; set; }

        /// <inheritdoc/>
        public long? TimestampUtcTicks { get; set; }
    }
}
