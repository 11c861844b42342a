using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.Markups.DtoModels;

using System.Text;

using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Provides a client to Studio Markups services
    /// </summary>
    public class MarkupsService : IMarkupsClient
    {
        /// <summary>
        /// Shared by every call in this class. PATCH and DELETE go through this client too, so its
        /// handlers (authentication, tracing) apply to them as well.
        /// </summary>
        protected readonly HttpClient _client;

        /// <summary>
        /// A null client is rejected at construction, so no method needs to check for it.
        /// </summary>
        public MarkupsService(HttpClient client)
        {
            _client = client ?? throw new System.ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Returns a collection of markups in a Studio Sheet Version
        /// </summary>
        /// <param name="pSheetVersionId">Studio Position Id for the sheet</param>
        /// <param name="pCheckpoint">Filter resulting markups to latest reviision</param>
        /// <param name="pStatus">Filter resulting markups that only have the given status</param>
        /// <param name="pType">Filter resulting markups that only have the given type</param>
        /// <param name="pLimit">Maximum number of items to return</param>
        /// <param name="pOffset">Number of results to skip in a list reauest</param>
        /// <param name="pIncludeCheckpoint">Flag to return the check point of a sheet version</param>
        /// <returns></returns>
        public async Task<IEnumerable<MarkupDto>> GetMarkupsForSheet(string pSheetVersionId, string pCheckpoint = null, IEnumerable<string> pStatus = null, IEnumerable<string> pType = null, int pLimit = 100, int pOffset = 0, bool pIncludeCheckpoint = true)
        {
            var url = new StringBuilder();
            // pLimit and pOffset are always sent, so the defaults of 100 and 0 return the first
            // page of up to 100 markups.
            url.Append($"markups/sheet/{pSheetVersionId}?includeCheckpoint={pIncludeCheckpoint}");
            if (pCheckpoint != null)
                url.Append("&checkpoint=" + System.Uri.EscapeDataString(pCheckpoint));
            // Each status becomes its own repeated key, for example ["open","closed"] gives
            // "&status=open&status=closed". An empty sequence adds nothing, so it acts the same as
            // null.
            if (pStatus != null)
                foreach (var status in pStatus)
                    url.Append("&status=" + System.Uri.EscapeDataString(status));
            if (pType != null)
                foreach (var type in pType)
                    url.Append("&type=" + System.Uri.EscapeDataString(type));
            url.Append($"&limit={pLimit}&offset={pOffset}");

            // The response body is read as a bare array, not the ItemContainerDto wrapper that the
            // issues service uses.
            return await _client.GetAsync<IEnumerable<MarkupDto>>(url.ToString()).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns a collection of Markups from a Studio Project
        /// </summary>
        /// <param name="pProjectId">Studio Project's ID for the Markups</param>
        /// <param name="pCheckpoint">Filter resulting markups to latest reviision</param>
        /// <param name="pSheetVersionId">Studio Sheet Version's OwnerId for the Markups</param>
        /// <param name="pStatus">Filter resulting markups that only have the given status</param>
        /// <param name="pType">Filter resulting markups that only have the given type</param>
        /// <param name="pLimit">Maximum number of items to return</param>
        /// <param name="pOffset">Number of results to skip in a list reauest</param>
        /// <param name="pIncludeCheckpoint">Flag to return the check point of a version</param>
        /// <returns></returns>
        public async Task<IEnumerable<MarkupDto>> GetMarkupsForProject(string pProjectId, string pCheckpoint = null, string pSheetVersionId = null, IEnumerable<string> pStatus = null, IEnumerable<string> pType = null, int pLimit = 100, int pOffset = 0, bool pIncludeCheckpoint = true)
        {
            var url = new StringBuilder();
            // The query is built in the same order as for the sheet request, with an added
            // optional sheetVersionId filter.
            url.Append($"projects/{pProjectId}/markups?includeCheckpoint={pIncludeCheckpoint}");
            if (pCheckpoint != null)
                url.Append("&checkpoint=" + System.Uri.EscapeDataString(pCheckpoint));
            if (pSheetVersionId != null)
                url.Append("&sheetVersionId=" + pSheetVersionId);
            if (pStatus != null)
                foreach (var status in pStatus)
                    url.Append("&status=" + System.Uri.EscapeDataString(status));
            if (pType != null)
                foreach (var type in pType)
                    url.Append("&type=" + System.Uri.EscapeDataString(type));
            url.Append($"&limit={pLimit}&offset={pOffset}");

            return await _client.GetAsync<IEnumerable<MarkupDto>>(url.ToString()).ConfigureAwait(false);
        }

        /// <summary>
        /// Add a new markup to a Studio Project 
        /// </summary>
        /// <param name="pProjectId">Studio Project's ID for the Project</param>
        /// <param name="pSheetVersionId">Studio Sheet Version's OwnerId for the Markup</param>
        /// <param name="pBody">MarkupDto Object</param>
        public async Task<bool> PostMarkupForProject(string pProjectId, string pSheetVersionId, MarkupDto pBody)
        {
            var url = $"projects/{pProjectId}/sheetversions/{pSheetVersionId}/markups";
            var httpResponse = await _client.PostAsJsonAsync(url, pBody).ConfigureAwait(false);
            // Failure is reported only as false; the status code and the response body are
            // discarded.
            return httpResponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Update a Markup in a Studio Project
        /// </summary>
        /// <param name="pProjectId">Studio Project's ID for the Project</param>
        /// <param name="pSheetVersionId">Studio Sheet Version's OwnerId for the Markup</param>
        /// <param name="pMarkupId">Studio Markup's OwnerId for the Markup</param>
        /// <param name="pBody">MarkupDto Object</param>
        public async Task<bool> PatchMarkupEditForProject(string pProjectId, string pSheetVersionId, string pMarkupId, object pBody)
        {
            var url = $"projects/{pProjectId}/sheetversions/{pSheetVersionId}/markups/{pMarkupId}";
            // A custom method is built because .NET Framework 4.7.1 has no HttpMethod.Patch.
            var method = new HttpMethod("PATCH");
            // pBody is typed as object so that a partial patch document can be sent, not just a
            // full MarkupDto.
            var content = JsonConvert.SerializeObject(pBody);

            var request = new HttpRequestMessage(method, url)
            {
                Content = new StringContent(content, System.Text.Encoding.UTF8, "application/json")
            };
            // Unlike the GET and POST calls, this await keeps the captured context because
            // ConfigureAwait(false) is not used.
            var httpResponse = await _client.SendAsync(request);
            return httpResponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Update a Markup Link in a Studio Project
        /// </summary>
        /// <param name="pProjectId">Studio Project's ID for the Project</param>
        /// <param name="pLinkId">Studio Markup's OwnerId of markup existing at origin</param>
        /// <param name="pBody">MarkupDto Object</param>
        public async Task<bool> PatchLinkEditForProject(string pProjectId, string pLinkId, object pBody)
        {
            var url = $"projects/{pProjectId}/links/{pLinkId}";
            var method = new HttpMethod("PATCH");
            var content = JsonConvert.SerializeObject(pBody);

            var request = new HttpRequestMessage(method, url)
            {
                Content = new StringContent(content, System.Text.Encoding.UTF8, "application/json")
            };
            // Returns only whether the status code was a success; a 404 for an unknown link gives
            // false, not an exception.
            var httpResponse = await _client.SendAsync(request);
            return httpResponse.IsSuccessStatusCode;
        }



        /// <summary>
        /// Delete a markup from a Studio Project
        /// </summary>
        /// <param name="pProjectId">Studio Project's ID for the Project</param>
        /// <param name="pSheetVersionId">Studio Sheet Version's OwnerId for the Markup</param>
        /// <param name="pMarkupId">Studio Markup's OwnerId for the Markup</param>
        public async Task<bool> DeleteMarkupForProject(string pProjectId, string pSheetVersionId, string pMarkupId)
        {
            var url = $"projects/{pProjectId}/sheetversions/{pSheetVersionId}/markups/{pMarkupId}";
            // Any success code counts as deleted; no body is read.
            var httpResponse = await _client.DeleteAsync(url);
            return httpResponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Returns a collection of markup links in a Studio Project
        /// </summary>
        /// <param name="pProjectId">Studio Position Id for the project</param>
        /// <returns></returns>
        public async Task<IEnumerable<MarkupLinkDto>> GetMarkupLinks(string pProjectId)
        {
            var url = $"projects/{pProjectId}/links";
            return await _client.GetAsync<IEnumerable<MarkupLinkDto>>(url).ConfigureAwait(false);
        }
        /// <summary>
        /// This path is rooted at links/, not under a project, so the link id alone identifies it.
        /// </summary>
        public async Task<MarkupLinkDto> GetMarkupLink(string pLinkId)
        {
            var url = $"links/{pLinkId}";
            return await _client.GetAsync<MarkupLinkDto>(url).ConfigureAwait(false);
        }
    }
}
