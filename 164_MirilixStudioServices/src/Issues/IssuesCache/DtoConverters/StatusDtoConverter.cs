/*
 * Copies a status's id, name, rank and color from the service DTO to its SQLite row, and from the
 * row to MutableStatus; neither method accepts null. Storage keeps the name as text, and only
 * reading back turns it into a StatusName.
 */
using Mirilix.Studio.Services.Issues.DtoModels;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.Issues.IssuesCache.StringConverters;

namespace Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters
{
    public class StatusDtoConverter
    {
        public static StatusCacheObject ToStatusCacheObject(StatusDto statusDto)
        {
            return new StatusCacheObject
            {
                Id = statusDto.Id,
                Name = statusDto.Name,
                Rank = statusDto.Rank,
                Color = statusDto.Color
            };
        }

        public static MutableStatus ToStatus(StatusCacheObject statusCacheObject)
        {
            return new MutableStatus
            {
                Id = statusCacheObject.Id,
                Name = StatusNameStringConverter.FromString(statusCacheObject.Name),
                Rank = statusCacheObject.Rank,
                Color = statusCacheObject.Color
            };
        }
    }
}
