namespace Mirilix.Studio.Services.MarkupCache.Dtos
{
    using Mirilix.Core.Utilities.DB.Sqlite;

    /// <summary>
    /// A markup cache destination DTO.
    /// </summary>
    public class DestinationDto : IDestinationDto, IIdentifyable<string>
    {
        /// <inheritdoc/>
        [PrimaryKey]
        public string Id { get; set; }

        /// <inheritdoc/>
        public string Type { get; set; }

        /// <inheritdoc/>
        public string Url { get; set; }

        /// <inheritdoc/>
        public string SheetNumber { get; set; }

        /// <inheritdoc/>
        public string Path { get; set; }
    }
}
