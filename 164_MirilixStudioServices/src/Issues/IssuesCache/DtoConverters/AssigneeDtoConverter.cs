/*
 * Maps an assignee from the service DTO to its SQLite row, copying NameIdentifier into the Id key,
 * and from that row to the in-memory MutableAssignee. Both directions return null for null input,
 * so an issue without an assignee gets a null row or a null Assignee rather than an exception.
 */
using Mirilix.Studio.Services.Issues.DtoModels;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;

namespace Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters
{
    public class AssigneeDtoConverter
    {
        public static AssigneeCacheObject ToAssigneeCacheObject(AssigneeDto assigneeDto)
        {
            if (assigneeDto == null)
                return null;

            var assignee = new AssigneeCacheObject
            {
                Id = assigneeDto.NameIdentifier,
                Email = assigneeDto.Email
            };

            return assignee;
        }

        public static MutableAssignee ToAssignee(AssigneeCacheObject assigneeCacheObject)
        {
            if (assigneeCacheObject == null)
                return null;

            return new MutableAssignee
            {
                Id = assigneeCacheObject.Id,
                Email = assigneeCacheObject.Email
            };
        }
    }
}
