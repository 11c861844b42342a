/*
 * Defines the cache row for one markup link, keyed by its own ID and tied to its markup through
 * MarkupId. Status and Destination carry the Ignore attribute, so neither becomes a column. The
 * status is kept in the string column, and the destination is stored as a separate row that shares
 * this link's ID.
 */
namespace Mirilix.Studio.Services.MarkupCache.Dtos
{
    using Mirilix.Core.Utilities.DB.Sqlite;
    using Mirilix.Studio.Services.MarkupCache.StringConverters;

    /// <summary>
    /// A markup cache markup link DTO.
    /// </summary>
    public class MarkupLinkDto : IIdentifyable<string>
    {
        /// <inheritdoc/>
        [PrimaryKey]
        public string Id { get; set; }

        /// <inheritdoc/>
        public string MarkupId { get; set; }

        /// <inheritdoc/>
        public long? CreatedUtcTicks { get; set; }

        /// <inheritdoc/>
        public string CreatedBy { get; set; }

        /// <inheritdoc/>
        public long? ModifiedUtcTicks { get; set; }

        /// <inheritdoc/>
        public string ModifiedBy { get; set; }

        /// <inheritdoc/>
        [Ignore]
        public MarkupLinkStatus Status
        {
            // The stored string is converted on every read, and setting the property rewrites that
            // string, so the string column is the only persisted form of the status.
            get { return MarkupLinkStatusStringConverter.FromString(MarkupLinkStatusString); }
            set { MarkupLinkStatusString = MarkupLinkStatusStringConverter.ToString(value); }
        }

        /// <inheritdoc/>
        [Ignore]
        public DestinationDto Destination { get; set; }

        /// <inheritdoc/>
        public string DestinationType { get; set; }

        /// <inheritdoc/>
        public string MarkupLinkStatusString { get; set; }
    }
}
