/*
 * Copies a priority's id, name and rank from the service DTO to its SQLite row, and from the row
 * to MutablePriority, keeping the name as plain text both ways. Neither method checks for null, so
 * a null argument throws NullReferenceException.
 */
using Mirilix.Studio.Services.Issues.DtoModels;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.IssuesCache;

namespace Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters
{
    public class PriorityDtoConverter
    {
        public static PriorityCacheObject ToPriorityCacheObject(PriorityDto priorityDto)
        {
            var priorityCacheObject = new PriorityCacheObject
            {
                Id = priorityDto.Id,
                Name = priorityDto.Name,
                Rank = priorityDto.Rank
            };

            return priorityCacheObject;
        }

        public static MutablePriority ToPriority(PriorityCacheObject priorityCacheObject)
        {
            return new MutablePriority
            {
                Id = priorityCacheObject.Id,
                Name = priorityCacheObject.Name,
                Rank = priorityCacheObject.Rank
            };
        }
    }
}
