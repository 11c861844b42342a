/*
 * Plain record for one SQLite cache row that holds a link destination's type, URL, sheet number
 * and path under a string primary key.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.CacheObjects
{
    public class DestinationDto : IDestinationDto, IIdentifyable<string>
    {
        /// <summary>
        /// DestinationDtoConverter fills this with the owning markup link's Id, so each link has at
        /// most one destination row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public string Type { get; set; }

        public string Url { get; set; }

        public string SheetNumber { get; set; }

        public string Path { get; set; }
    }
}
