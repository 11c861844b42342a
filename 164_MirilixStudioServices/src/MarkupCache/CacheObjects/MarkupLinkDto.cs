/*
 * Cache row for one link on a markup, looked up by MarkupId. Its status is persisted only as a
 * string, with a typed Status wrapper over it. Its destination is held in memory only, so it must
 * be loaded from the destination table, where the row shares this link's Id, before
 * MarkupLinkDtoConverter.ToMarkupLink can use it.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.MarkupCache.StringConverters;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.CacheObjects
{
    public class MarkupLinkDto : IIdentifyable<string>
    {
        [PrimaryKey]
        public string Id { get; set; }

        public string MarkupId { get; set; }

        public long? CreatedUtcTicks { get; set; }

        public string CreatedBy { get; set; }

        public long? ModifiedUtcTicks { get; set; }

        public string ModifiedBy { get; set; }

        /// <summary>
        /// Not stored: each get parses MarkupLinkStatusString and each set rewrites it, so the
        /// string column is the only persisted copy.
        /// </summary>
        [Ignore]
        public MarkupLinkStatus Status
        {
            get => MarkupLinkStatusStringConverter.FromString(MarkupLinkStatusString);
            set => MarkupLinkStatusString = MarkupLinkStatusStringConverter.ToString(value);
        }

        [Ignore]
        public DestinationDto Destination { get; set; }

        public string DestinationType { get; set; }

        public string MarkupLinkStatusString { get; set; }
    }
}
