using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.Issues.DtoModels;
using Mirilix.Studio.Services.Issues.Interfaces;

namespace Mirilix.Studio.Client.SDK.Services
{
	/// <summary>
	/// Provides a client to Studio Issues services
	/// </summary>
	public class IssuesService : IIssuesClient
	{
		/// <summary>
		/// The client is owned by whoever created it and is never disposed here; its BaseAddress
		/// must already be set, because every request path below is relative.
		/// </summary>
		protected readonly HttpClient _client;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="client">http client</param>
		public IssuesService(HttpClient client)
		{
			// Failing fast here keeps every later request from hitting a null reference deep
			// inside an async call.
			_client = client ?? throw new System.ArgumentNullException(nameof(client));
		}

		/// <summary>
		/// Returns a collection of Issues from a Studio Project
		/// </summary>
		/// <param name="pProjectId">Studio Project's ID for the Issues</param>
		/// <param name="pOrderBy">Field to order results by</param>
		/// <param name="pTop">Maximum number of items to return</param>
		/// <param name="pSkip">Number of results to skip in a list reauest</param>
		/// <param name="pFilter">Filtering of the results by column values</param>
		/// <param name="pSelect">Subset of columns to return</param>
		/// <param name="pCount">Flag to return the total count of items</param>
		/// <param name="pIncludeCheckpoint">Flag to return the check point of a sheet version</param>
		/// <param name="pIncludeTags">Flag to return the tags</param>
		/// <returns></returns>
		public async Task<ItemContainerDto<IssueDto>> GetIssuesForProject(string pProjectId, string pOrderBy = null, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string pCount = null, bool pIncludeCheckpoint = true, bool pIncludeTags = true)
		{
			// The includeCheckpoint flag is written first so that every optional parameter after
			// it can start with "&". Booleans are formatted as "True" or "False".
			var url = new StringBuilder($"projects/{pProjectId}/issues?includeCheckpoint={pIncludeCheckpoint}");
			// Each OData option is appended only when non-null; an empty string is still sent, as
			// "&$top=" with no value. Values are not URL-encoded, so a filter holding spaces, "&"
			// or "#" must be encoded by the caller.
			if (pTop != null)
				url.Append("&$top=" + pTop);
			if (pSkip != null)
				url.Append("&$skip=" + pSkip);
			if (pFilter != null)
				url.Append("&$filter=" + pFilter);
			if (pSelect != null)
				url.Append("&$select=" + pSelect);
			if (pOrderBy != null)
				url.Append("&$orderby=" + pOrderBy);
			if (pCount != null)
				url.Append("&$count=" + pCount);
			// includeTags is always sent, even when no OData option is given, so the server never
			// falls back to its own default.
			url.Append("&includeTags=" + pIncludeTags);

			// GetAsync here is the extension from Services.Extensions that also deserializes the
			// body; its behaviour on an error status is decided there, not in this class.
			return await _client.GetAsync<ItemContainerDto<IssueDto>>(url.ToString()).ConfigureAwait(false);
		}

		/// <summary>
		/// Get a single issue from a Studio Projecdt 
		/// </summary>
		/// <param name="pProjectId">Studio Project's ID for the Project</param>
		/// <param name="pIssueId">Studio Project's ID for the Issue</param>
		/// <returns></returns>
		public async Task<IssueDto> GetIssueFromProject(string pProjectId, string pIssueId)
		{
			// Ids are concatenated as they are; a null id yields an empty path segment, for
			// example "projects//issues/".
			var url = new StringBuilder("projects/" + pProjectId + "/issues/" + pIssueId);
			return await _client.GetAsync<IssueDto>(url.ToString()).ConfigureAwait(false); ;
		}

		/// <summary>
		/// Get all most recent comments from a collection of issues in a project.
		/// </summary>
		/// <param name="pProjectId"> Studio Project's ID that the Issues belong to</param>
		/// <param name="pTop">Maximum number of items to return</param>
		/// <param name="pSkip">Number of results to skip in a list reauest</param>
		/// <param name="pFilter">Filtering of the results by column values</param>
		/// <param name="pSelect">Subset of columns to return</param>
		/// <param name="select">Subset of columns to return</param>
		/// <param name="pOrderBy">Field to order results by</param>
		/// <param name="pCount">Flag to return the total count of items</param>
		/// <param name="pExcludeDeleted">Exclude comments that are deleted</param>
		/// <returns></returns>
		public async Task<ItemContainerDto<CommentDto>> GetCommentsForIssueInProject(string pProjectId, string pIssueId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null, bool pExcludeDeleted = true)
		{
			// excludeDeleted comes first for the same reason as includeCheckpoint above, so every
			// later option can start with "&". The parameter named select is accepted but never
			// read; only pSelect reaches the query.
			var url = new StringBuilder($"projects/{pProjectId}/issues/{pIssueId}/comments?excludeDeleted={pExcludeDeleted}");
			if (pTop != null)
				url.Append("&$top=" + pTop);
			if (pSkip != null)
				url.Append("&$skip=" + pSkip);
			if (pFilter != null)
				url.Append("&$filter=" + pFilter);
			if (pSelect != null)
				url.Append("&$select=" + pSelect);
			if (pOrderBy != null)
				url.Append("&$orderby=" + pOrderBy);
			if (pCount != null)
				url.Append("&$count=" + pCount);

			return await _client.GetAsync<ItemContainerDto<CommentDto>>(url.ToString()).ConfigureAwait(false);
		}

		/// <summary>
		/// Returns a collection of Tags from a Studio Project
		/// </summary>
		/// <param name="pProjectId">Studio Project's ID for the Issues</param>
		/// <param name="pOrderBy">Field to order results by</param>
		/// <param name="pTop">Maximum number of items to return</param>
		/// <param name="pSkip">Number of results to skip in a list reauest</param>
		/// <param name="pFilter">Filtering of the results by column values</param>
		/// <param name="pSelect">Subset of columns to return</param>
		/// <param name="select">Subset of columns to return</param>
		/// <param name="pCount">Flag to return the total count of items</param>
		/// <param name="pExcludeUnused">Exclude tags that arent being used in issues from the results</param>
		/// <returns></returns>
		public async Task<ItemContainerDto<TagDto>> GetTagsForProject(string pProjectId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null, bool pExcludeUnused = true)
		{
			// The query key sent is excludeDeleted, although the value comes from pExcludeUnused.
			var url = new StringBuilder($"projects/{pProjectId}/tags?excludeDeleted={pExcludeUnused}");
			if (pTop != null)
				url.Append("&$top=" + pTop);
			if (pSkip != null)
				url.Append("&$skip=" + pSkip);
			if (pFilter != null)
				url.Append("&$filter=" + pFilter);
			if (pSelect != null)
				url.Append("&$select=" + pSelect);
			if (pOrderBy != null)
				url.Append("&$orderby=" + pOrderBy);
			if (pCount != null)
				url.Append("&$count=" + pCount);

			return await _client.GetAsync<ItemContainerDto<TagDto>>(url.ToString()).ConfigureAwait(false);
		}

		/// <summary>
		/// Get all most Issue Priorities for a project.
		/// </summary>
		/// <param name="pProjectId">Studio ProjectId</param>
		/// <param name="pTop">Maximum number of items to return</param>
		/// <param name="pSkip">Number of results to skip in a list reauest</param>
		/// <param name="pFilter">Filtering of the results by column values</param>
		/// <param name="pSelect">Subset of columns to return</param>
		/// <param name="select">Subset of columns to return</param>
		/// <param name="pOrderBy">Field to order results by</param>
		/// <param name="pCount">Flag to return the total count of items</param>
		/// <returns></returns>
		public async Task<ItemContainerDto<PriorityDto>> GetIssuePrioritiesForProject(string pProjectId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null)
		{
			// The path ends in "?", so the first option is appended as "?&$top=..."; with no
			// options the request ends in a bare "?".
			var url = new StringBuilder("projects/" + pProjectId + "/issuePriorities?");
			if (pTop != null)
				url.Append("&$top=" + pTop);
			if (pSkip != null)
				url.Append("&$skip=" + pSkip);
			if (pFilter != null)
				url.Append("&$filter=" + pFilter);
			if (pSelect != null)
				url.Append("&$select=" + pSelect);
			if (pOrderBy != null)
				url.Append("&$orderby=" + pOrderBy);
			if (pCount != null)
				url.Append("&$count=" + pCount);

			return await _client.GetAsync<ItemContainerDto<PriorityDto>>(url.ToString()).ConfigureAwait(false);
		}

		/// <summary>
		/// Get all most Issue Statuses for a project.
		/// </summary>
		/// <param name="pProjectId">Studio ProjectId</param>
		/// <param name="pTop">Maximum number of items to return</param>
		/// <param name="pSkip">Number of results to skip in a list reauest</param>
		/// <param name="pFilter">Filtering of the results by column values</param>
		/// <param name="pSelect">Subset of columns to return</param>
		/// <param name="select">Subset of columns to return</param>
		/// <param name="pOrderBy">Field to order results by</param>
		/// <param name="pCount">Flag to return the total count of items</param>
		/// <returns></returns>
		public async Task<ItemContainerDto<StatusDto>> GetIssueStatusesForProject(string pProjectId, string pTop = null, string pSkip = null, string pFilter = null, string pSelect = null, string select = null, string pOrderBy = null, string pCount = null)
		{
			// The same "?" then "&" pattern as the priorities request above; only pSelect is used,
			// and select is ignored.
			var url = new StringBuilder("projects/" + pProjectId + "/issueStatuses?");
			if (pTop != null)
				url.Append("&$top=" + pTop);
			if (pSkip != null)
				url.Append("&$skip=" + pSkip);
			if (pFilter != null)
				url.Append("&$filter=" + pFilter);
			if (pSelect != null)
				url.Append("&$select=" + pSelect);
			if (pOrderBy != null)
				url.Append("&$orderby=" + pOrderBy);
			if (pCount != null)
				url.Append("&$count=" + pCount);

			return await _client.GetAsync<ItemContainerDto<StatusDto>>(url.ToString()).ConfigureAwait(false);
		}
	}
}
