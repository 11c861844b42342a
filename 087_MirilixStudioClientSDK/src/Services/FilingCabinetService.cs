using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Studio.Services.Extensions;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Provides user access to all FilingCabinetService functions.
    /// </summary>
    public class FilingCabinetService : IFilingCabinetClient, IDrawingLimitsClient
    {
        /// <summary>
        /// This value is sent as the OData $top page size when pulling version updates.
        /// </summary>
        private static readonly int PAGE_LIMIT = 1000;
        /// <summary>
        /// This is the number of complete restarts allowed when the version list changes while it
        /// is being paged.
        /// </summary>
        private static readonly int MAX_RETRIES = 3;
        /// <summary>
        /// Example result: "Response status code does not indicate success: Forbidden." Used when
        /// no reason header is present.
        /// </summary>
        private readonly string _genericResponseFmt = "Response status code does not indicate success: {0}.";
        /// <summary>
        /// Example result: "Response status code does not indicate success: Forbidden - {reason}."
        /// The reason comes from the forbidden-reason header.
        /// </summary>
        private readonly string _reasonGivenResponseFmt = "Response status code does not indicate success: {0} - {1}.";

        /// <summary>
        /// Stores the pure http client.
        /// </summary>
        protected readonly HttpClient _client;

        /// <summary>
        /// Instantiates the <see cref="FilingCabinetService"/> type.
        /// </summary>
        public FilingCabinetService(HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Retrieves all the available disciplines
        /// </summary>
        /// <param name="filingCabinetId">The filing cabinet id.</param>
        /// <returns>The list of <see cref="DrawingDisciplineInfoDto"/>.</returns>
        public async Task<IEnumerable<DrawingDisciplineInfoDto>> FetchDisciplines(string filingCabinetId)
        {
            var response = await _client.GetAsync<DrawingDisciplineTemplateDto>($"FilingCabinets/{filingCabinetId}/DisciplineTemplate").ConfigureAwait(false);

            // A single page is returned as it came from the server, without being copied.
            if (string.IsNullOrEmpty(response.NextPageLink))
            {
                return response.Disciplines;
            }

            var disciplines = new List<DrawingDisciplineInfoDto>(response.Disciplines);

            // Each step reads NextPageLink from the page just fetched. Paging stops at the first
            // page that has no link.
            for (var link = response.NextPageLink; !string.IsNullOrEmpty(link); link = response.NextPageLink)
            {
                response = await _client.GetAsync<DrawingDisciplineTemplateDto>(link).ConfigureAwait(false);
                disciplines.AddRange(response.Disciplines);
            }

            return disciplines;
        }

        /// <summary>
        /// Retrieves the disciplines used by the latest active sheet versions
        /// </summary>
        /// <param name="filingCabinetId">The filing cabinet id.</param>
        /// <returns>The list of <see cref="ActiveDrawingDisciplineInfoDto"/>.</returns>
        public async Task<IEnumerable<ActiveDrawingDisciplineInfoDto>> FetchActiveDisciplines(string filingCabinetId)
        {
            var requestUri = $"FilingCabinets/{filingCabinetId}/Sheets/Versions/Latest/Active/Disciplines";
            var response = await _client.GetAsync<ActiveDrawingDisciplineInfoListDto>(requestUri).ConfigureAwait(false);
            return response.Items;
        }

        /// <summary>
        /// Updates the sheet versions.
        /// </summary>
        /// <param name="userId">The user Id.</param>
        /// <param name="studioProjectId">The studio project id.</param>
        /// <param name="filingCabinetId">The filing cabinet id.</param>
        /// <param name="deltas">The changed version info.</param>
        /// <param name="dateClear">Used to clear out the "Issued" date only, if provided the default is false.</param>
        /// <returns>The updated version information.</returns>
        public async Task<IEnumerable<DrawingSheetVersionInfo>> UpdateSheetVersionInfo(string userId, string studioProjectId, string filingCabinetId, IEnumerable<UpdateSheetVersionInfoDto> deltas, bool dateClear = false)
        {
            // Only fields that are set on the delta are copied. Fields left null are later omitted
            // from the PATCH body, so the server leaves them unchanged.
            var delta = new List<UpdateSheetVersion>();
            foreach (var d in deltas)
            {
                var add = new UpdateSheetVersion();
                add.Id = d.Id;
                add.SheetId = d.SheetId;
                if (d.Name != null)
                {
                    add.Name = d.Name;
                }
                if (d.DrawingNumber != null)
                {
                    add.DrawingNumber = d.DrawingNumber;
                }
                if (d.DisciplineId.HasValue)
                { 
                    add.Discipline = new UpdateSheetVersion.UpdateSheetVersionDiscipline()
                    {
                        Id = d.DisciplineId.Value
                    };
                }
                if (d.Issued.HasValue)
                {
                    add.Issued = d.Issued.Value;
                }
                if (d.Revision != null)
                {
                    // Revision is sent to the server as BatchTag.
                    add.BatchTag = d.Revision;
                }
                delta.Add(add);
            }

            var updateList = new UpdateSheetVersionsList();
            updateList.SheetVersions = delta.ToArray();
            
            var count = updateList.SheetVersions.Count();

            // This builds the body shape {"SheetVersions":[{...},{...}]}, with one dictionary per
            // delta.
            var sheetVersions = new Dictionary<string, Dictionary<string, object>[]>();

            var sheetVersionItems = new Dictionary<string, object>[count];
            for (var i = 0; i < count; i++)
            {
                var dic = new Dictionary<string, object>();
                var update = updateList.SheetVersions[i];
                // Properties are read by reflection so the body holds only the properties that
                // have values. Issued is sent as an explicit null only when dateClear is true,
                // which clears the issued date. Any other null property is left out.
                foreach (var property in update.GetType().GetRuntimeProperties())
                {
                    var val = property.GetValue(update);                    
                    if (val != null)
                    {
                        dic.Add(property.Name, val);
                    }
                    else if (property.Name == "Issued" && dateClear)
                    {                        
                        dic.Add(property.Name, null);
                    }
                }
                sheetVersionItems[i] = dic;
            }

            sheetVersions.Add("SheetVersions", sheetVersionItems);

            var json = JsonConvert.SerializeObject(sheetVersions);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            // The PATCH request is built by hand because HttpClient on .NET Framework 4.7.1 has no
            // PatchAsync.
            var method = new HttpMethod("PATCH");
            var request = new HttpRequestMessage(method, $"FilingCabinets/{filingCabinetId}/Sheets/Versions/")
            {
                Content = content
            };

            var response = await _client.SendAsync(request);

            // The body is read without checking the status code first. An empty result array is
            // turned into the exception below, which reports the status code.
            var updatedVersionsDto = await response.Content.ReadAsAsync<IEnumerable<DrawingSheetVersionInfoDto>>();

            if (updatedVersionsDto != null && updatedVersionsDto.Any())
            {
                // Every returned version must carry a Discipline, because its Title and Id are
                // read here.
                var updatedVersions = updatedVersionsDto?.Select(v => new DrawingSheetVersionInfo(userId, studioProjectId, filingCabinetId, v.SheetId, v.Id, v.ThumbnailUrl, v.DrawingNameExtractionUrl, v.DrawingNumberExtractionUrl, v.NameThumbnailWidth, v.NameThumbnailHeight, v.NameThumbnailUnit, v.DrawingNumberThumbnailWidth, v.DrawingNumberThumbnailHeight, v.DrawingNumberThumbnailUnit, v.PrepublishVersion, v.PublishVersion, v.Name, v.Location, v.CheckSum, (SheetStatus)v.Status, v.Created, v.Modified, v.BatchTag, v.WorldSizeWidth, v.WorldSizeHeight, v.WorldSizeUnit, v.TileFileNameTemplate, v.CreatedBy, v.Issued, v.DrawingNumber, v.Discipline.Title, v.Discipline.Id, v.PDFUrl, v.PdfFileSizeInBytes)).ToList();
                return updatedVersions;
            }
            else
            {
                throw new Exception($"Error updating sheet versions, server returned: {response.StatusCode.ToString()}");
            }
        }

        /// <summary>
        /// Retrieves the url for the pdf file resource.
        /// </summary>
        /// <param name="filingCabinetId">The filing cabinet id.</param>
        /// <param name="drawingSheetId">The drawing sheet id.</param>
        /// <param name="drawingSheetVersionId">The drawing version id.</param>
        /// <returns>The full url to the resource.</returns>
        public async Task<Uri> GetPDFUrl(string filingCabinetId, string drawingSheetId, string drawingSheetVersionId)
        {
            // This flag asks the server to include PDFUrl in the version it returns.
            var querystring = "includePdfUrl=true";
            var drawingSheetVersionsUri = $"FilingCabinets/{filingCabinetId}/Sheets/{drawingSheetId}/Versions/{drawingSheetVersionId}?{querystring}";
            var response = await _client.GetAsync<DrawingSheetVersionInfoDto>(drawingSheetVersionsUri).ConfigureAwait(false);
            return response.PDFUrl;
        }

        /// <summary>
        /// Retrieves the url for the thumbnail resource.
        /// </summary>
        /// <param name="filingCabinetId">The filing cabinet id.</param>
        /// <param name="drawingSheetId">The drawing sheet id.</param>
        /// <param name="drawingSheetVersionId">The drawing version id.</param>
        /// <returns>The full url to the resource.</returns>
        public async Task<Uri> GetThumbnailUrl(string filingCabinetId, string drawingSheetId, string drawingSheetVersionId)
        {
            // This flag asks the server to include ThumbnailUrl in the version it returns.
            var queryStr = "includeThumbnail=true";
            var drawingSheetVersionsUri = $"FilingCabinets/{filingCabinetId}/Sheets/{drawingSheetId}/Versions/{drawingSheetVersionId}?{queryStr}";
            var response = await _client.GetAsync<DrawingSheetVersionInfoDto>(drawingSheetVersionsUri).ConfigureAwait(false);
            return response.ThumbnailUrl;
        }

        /// <summary>
        /// Retrieves UTC DateTime (from server.)
        /// </summary>
        /// <returns>The UTC time on the server.</returns>
        public async Task<DateTimeOffset> GetUtcDateTime()
        {
            var response = await _client.GetAsync("utctime").ConfigureAwait(false);
            // A non-success status is raised here, before the body is parsed as a date.
            response.ThrowOnNonSuccessCode();
            var utc = await response.Content.ReadAsStringAsync();
            return DateTimeOffset.Parse(utc);
        }

        /// <summary>
        /// Pulls all version information created/modified since (Utc) date.
        /// </summary>
        /// <param name="userId">The user Id.</param>
        /// <param name="projectId">The studio project id.</param>
        /// <param name="cabinetId">The filing cabinet id.</param>
        /// <param name="dateUtc">UTC date/time to pull sheet version data.</param>
        /// <returns>The version info.</returns>
        public async Task<IEnumerable<DrawingSheetVersionInfo>> GetVersionUpdatesSinceDate(string userId, string projectId, string cabinetId, DateTimeOffset dateUtc)
        {
            // The clock time is written exactly as it is held, followed by a literal Z, and the
            // offset is never converted. The caller must therefore pass a value with a zero
            // offset. Fractional seconds are cut to two digits.
            var queryDateStr = dateUtc.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'ff'Z'");
            var queryStr = $"FilingCabinets/{cabinetId}/Sheets/Versions?includePDFUrl=true";
            // Only versions with status 1 or 2 that changed after the date are requested.
            // $count=true returns the total, which is used to tell when every page has arrived.
            var odataStr = $"$filter=((modified gt {queryDateStr} or created gt {queryDateStr}) and (Status eq '1' or Status eq '2'))&$top={PAGE_LIMIT}&$count=true";

            // The counter starts at -1 so the first ++ yields 0. This allows at most MAX_RETRIES
            // full passes.
            var retryCount = -1;
            // The set is keyed by Id only, so a version that appears on two pages is counted once.
            var versions = new HashSet<DrawingSheetVersionInfoDto>(new VersionIDComparer());

            var count = 0L;
            while (++retryCount < MAX_RETRIES)
            {
                // Each pass starts again from an empty set, so items from a failed pass are never
                // mixed into the next one.
                versions.Clear();
                var list = await _client.GetAsync<DrawingSheetVersionInfoListDto>($"{queryStr}&{odataStr}");
                var expected = (long)list.Count;
                versions.UnionWith(list.Items);
                while (versions.Count < expected)
                {
                    // $skip equals the number of distinct versions already held. With 1000 items
                    // held, the next request starts at item 1000.
                    list = await _client.GetAsync<DrawingSheetVersionInfoListDto>($"{queryStr}&{odataStr}&$skip={versions.Count}");
                    // A changed total or an empty page means the data shifted, so this pass is
                    // abandoned.
                    if ((long?)list.Count != expected || !list.Items.Any())
                    {
                        // Server was updated while downloading, need to back off and try again
                        break;
                    }
                    count = versions.Count;
                    versions.UnionWith(list.Items);

                    // If fewer new items were added than the page held, some were already present.
                    // That means pages overlapped and this pass is abandoned.
                    if (versions.Count - list.Items.Count() != count)
                    {
                        // Server was updated while downloading, need to back off and try again
                        break;
                    }
                }

                // Only an exact match with the server total ends the retries.
                if (versions.Count == expected)
                {
                    break;
                }
            }

            // Every pass ended without matching the total.
            if (retryCount >= MAX_RETRIES)
            {
                throw new System.Exception("Couldn't pull everything");
            }

            // Every version must carry a Discipline, because its Title and Id are read here.
            return versions.Select(v => new DrawingSheetVersionInfo(userId, projectId, cabinetId, v.SheetId, v.Id, v.ThumbnailUrl, v.DrawingNameExtractionUrl, v.DrawingNumberExtractionUrl, v.NameThumbnailWidth, v.NameThumbnailHeight, v.NameThumbnailUnit, v.DrawingNumberThumbnailWidth, v.DrawingNumberThumbnailHeight, v.DrawingNumberThumbnailUnit, v.PrepublishVersion, v.PublishVersion, v.Name, v.Location, v.CheckSum, (SheetStatus)v.Status, v.Created, v.Modified, v.BatchTag, v.WorldSizeWidth, v.WorldSizeHeight, v.WorldSizeUnit, v.TileFileNameTemplate, v.CreatedBy, v.Issued, v.DrawingNumber, v.Discipline.Title, v.Discipline.Id, v.PDFUrl, v.PdfFileSizeInBytes)).ToList();
        }

        /// <summary>
        /// Gets the number of completed upload batches.
        /// </summary>
        /// <param name="cabinetId">The current filingcabinet identifier.</param>
        /// <returns>The completed batch count.</returns>
        public async Task<int> GetCompletedBatchCount(string cabinetId)
        {
            var relativeUri = $"filingcabinets/{cabinetId}/files/completedbatchcount";
            var response = await _client.GetAsync<CompletedBatchInfoDto>(relativeUri).ConfigureAwait(false);
            return response.CompletedBatchCount;
        }

        /// <summary>
        /// Exports the drawinglog to excel.
        /// </summary>
        /// <param name="cabinetId">The filing cabinet id.</param>
        /// <param name="includeAllVersions">Flag to include all sheet versions.</param>
        /// <returns>The link to the drawinglog.</returns>
        public async Task<string> ExportDrawingLog(string cabinetId, bool includeAllVersions)
        {
            // bool.ToString gives "True" or "False", and that text is placed in the query as it
            // is.
            var includeAllVersionsStr = includeAllVersions.ToString();
            var queryStr = $"?includeAllSheetVersions={includeAllVersionsStr}";
            var uri = $"FilingCabinets/{cabinetId}/Sheets/Versions/Export";
            var url = uri + queryStr;
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            var response = await _client.SendAsync(request).ConfigureAwait(false);
            // Any status other than 200, including other success codes, makes this return an empty
            // string rather than throw.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var link = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return link;
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the list of documents to their sheet version.
        /// </summary>
        /// <param name="pFilingCabinetId">The filing cabinet id.</param>
        /// <param name="pStudioProjectId">The studio project id.</param>
        /// <param name="pDtos">The list of DocumentsToDrawingsDto</param>
        public async Task AddDocumentsToDrawings(string pFilingCabinetId, string pStudioProjectId, IEnumerable<DocumentsToDrawingsDto> pDtos)
        {
            var request = new
            {
                StudioProjectId = pStudioProjectId,
                Items = pDtos
            };

            // A failed status is raised as an exception, and nothing is returned on success.
            var response = await _client.PostAsJsonAsync($"FilingCabinets/{pFilingCabinetId}/DocumentsToDrawings", request).ConfigureAwait(false);
            response.ThrowOnNonSuccessCode();
        }

        /// <summary>
        /// Exports the selected versions to PDF after (maybe) combining
        /// </summary>
        /// <param name="cabinetId">The current filing cabinet id</param>
        /// <param name="exportDto">The ExportDrawingPDFDto for specifying requested PDF layout</param>
        /// <returns>Whether the result is sent by email, otherwise the download link.</returns>
        public async Task<ExportDrawingPDFResponseDto> ExportVerionsAsPDF(string cabinetId, ExportDrawingPDFDto exportDto)
        {
            var relativeUri = $"FilingCabinets/{cabinetId}/Sheets/Versions/Export/pdf?includeSheetVersionsByFilter=false";

            var response = await _client.PostAsJsonAsync(relativeUri, exportDto).ConfigureAwait(false);
            // Failure statuses throw here, so only success codes reach the branch below.
            response.EnsureSuccessStatusCode();

            var retVal = new ExportDrawingPDFResponseDto();

            // A 202 response means the PDF will be emailed, so there is no link. Any other success
            // status carries the link in the body.
            if (response.StatusCode == HttpStatusCode.Accepted)
            {
                retVal.EmailSent = true;
                retVal.DownloadLink = null;
            }
            else
            {
                retVal.EmailSent = false;
                retVal.DownloadLink = await response.Content.ReadAsAsync<string>();
            }

            return retVal;
        }

        /// <summary>
        /// Deletes the requested drawing version.
        /// </summary>
        /// <param name="cabinetId">The filing cabinet id.</param>
        /// <param name="sheetId">The drawing sheet id.</param>
        /// <param name="drawingSheetVersionId">The drawing sheet version id.</param>
        /// <returns>The flag that signals success.</returns>
        public async Task<bool> DeleteDrawingVersion(string cabinetId, string sheetId, string drawingSheetVersionId)
        {
            var getrequestUri = $"FilingCabinets/{cabinetId}/Sheets/{sheetId}/Versions/{drawingSheetVersionId}";
            var version = await _client.GetAsync<DrawingSheetVersionInfoDto>(getrequestUri);
            // Only versions in PendingPublish can be deleted. For any other status, or a missing
            // version, this returns false without sending the delete.
            if (version == null || version.Status != (int)SheetStatus.PendingPublish)
            {
                return false;
            }

            // The delete path does not include the sheet id.
            var deleterequestUri = $"FilingCabinets/{cabinetId}/Sheets/Versions/{drawingSheetVersionId}";
            var response = await _client.DeleteAsync(deleterequestUri);
            // Only a 200 response counts as success. Other success codes return false.
            return response.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Gets the user Limit Usage.
        /// </summary>
        /// <returns>A <see cref="UserLimitsDto" />.</returns>
        /// <exception cref="HttpRequestResponseException">If the server was unable to complete the request.</exception>
        public async Task<UserLimitsDto> GetUserLimits()
        {
            using (var response = await _client.GetAsync("licenseLimits").ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode)
                {
                    // When present, the server's forbidden-reason header becomes both part of the
                    // message and the inner exception.
                    response.Headers.TryGetValues("forbidden-reason", out var reasons);
                    var reason = reasons?.FirstOrDefault();

                    if (string.IsNullOrEmpty(reason))
                    {
                        throw new HttpRequestResponseException(response.StatusCode, string.Format(_genericResponseFmt, response.StatusCode));
                    }
                    else
                    {
                        var innerException = new Exception(reason);
                        throw new HttpRequestResponseException(response.StatusCode, string.Format(_reasonGivenResponseFmt, response.StatusCode, reason), innerException);
                    }
                }

                var data = await response.Content.ReadAsAsync<UserLimitsDto>().ConfigureAwait(false);
                return data;
            }
        }

        /// <see cref="IEqualityComparer{T}"/>
        private class VersionIDComparer : IEqualityComparer<DrawingSheetVersionInfoDto>
        {
            /// <see cref="IEqualityComparer{T}.Equals(T, T)"/>
            public bool Equals(DrawingSheetVersionInfoDto x, DrawingSheetVersionInfoDto y)
            {
                // Two versions are equal when their Ids match, whatever their other fields hold.
                // GetHashCode must stay consistent with this.
                return x.Id == y.Id;
            }

            /// <see cref="IEqualityComparer{T}.GetHashCode(T)"/>
            public int GetHashCode(DrawingSheetVersionInfoDto obj)
            {
                return obj.Id.GetHashCode();
            }
        }
    }
}
