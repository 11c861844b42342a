/*
 * Remote queries over a project's issues, comments, tags, priorities and statuses. All but the
 * single-issue call return their items wrapped in an ItemContainerDto. Query options such as top,
 * skip, filter, select, order and count are strings that default to null.
 */
using System.Threading.Tasks;
using Mirilix.Studio.Services.Issues.DtoModels;

namespace Mirilix.Studio.Services.Issues.Interfaces
{
    public interface IIssuesClient
    {
        /// <summary>
        /// Checkpoint and tags are included unless the caller passes false.
        /// </summary>
        Task<ItemContainerDto<IssueDto>> GetIssuesForProject(string pProjectId, string pOrderBy = null, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string pCount = null, bool pIncludeCheckpoint = true, bool pIncludeTags = true);
        /// <summary>
        /// Returns one issue directly, not a container.
        /// </summary>
        Task<IssueDto> GetIssueFromProject(string pProjectId, string pIssueId);
        /// <summary>
        /// Takes both pSelect and select, each defaulting to null; pExcludeDeleted defaults to
        /// true.
        /// </summary>
        Task<ItemContainerDto<CommentDto>> GetCommentsForIssueInProject(string pProjectId, string pIssueId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null, bool pExcludeDeleted = true);
        /// <summary>
        /// pExcludeUnused defaults to true.
        /// </summary>
        Task<ItemContainerDto<TagDto>> GetTagsForProject(string pProjectId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null, bool pExcludeUnused = true);
        Task<ItemContainerDto<PriorityDto>> GetIssuePrioritiesForProject(string pProjectId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null);
        Task<ItemContainerDto<StatusDto>> GetIssueStatusesForProject(string pProjectId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null);
    }
}
