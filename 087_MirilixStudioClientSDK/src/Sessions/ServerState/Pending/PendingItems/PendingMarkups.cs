using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.DocumentState.DynamicContent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    /// <summary>
    /// A batch of markups for one document, uploaded together with a chat message; it waits until
    /// the document id is no longer pending and the markup state has finished its first refresh.
    /// </summary>
    public class PendingMarkups : PendingItem, IPendingItemWithModifyTime
    {
        // This method is injected into the pending markups so the pending markups can get the blob content from storage
        private readonly Func<SessionMarkupId, Task<byte[]>> GetMarkupBlob;
        private readonly Func<SessionMarkupResourceId, Task<byte[]>> GetMarkupResourceBlob;
        // This method is injected into the pending markups so that pending markup deletes can get aggregated with their markups
        private readonly Func<List<SessionMarkupId>, Task<List<SessionMarkupId>>> FilterPendingDeletes;

        // The markup ids returned by the server in the same order as the pending markup dtos in the data
        private readonly List<SessionMarkupId> markupIds = new List<SessionMarkupId>();
        // A reference to the markup state so that we dont have to look it up all the time in the document state
        private MarkupState markupState;
        // A list of responses from the server once the markups have been uploaded
        public List<SessionUploadBatchMarkupItemResponseDto> response;

        /// <summary>
        /// All three delegates are required except filterPendingDeletes, which may be null; when it
        /// is null, Upload keeps every uploaded id.
        /// </summary>
        public PendingMarkups(PendingMarkupsData data, Func<SessionMarkupId, Task<byte[]>> getMarkupBlobFunc, Func<SessionMarkupResourceId, Task<byte[]>> getMarkupResourceBlobFunc, Func<List<SessionMarkupId>, Task<List<SessionMarkupId>>> filterPendingDeletes)
        {
            this.data = data;
            this.GetMarkupBlob = getMarkupBlobFunc;
            this.GetMarkupResourceBlob = getMarkupResourceBlobFunc;
            this.FilterPendingDeletes = filterPendingDeletes;
        }

        public override PendingItemContent data
        {
            get => base.data;
            set
            {
                // The typed accessors cast with "as", so the type is checked here, where it is
                // assigned.
                if (!(value is PendingMarkupsData)) throw new ArgumentException("PendingMarkups data must be PendingMarkupsData");
                base.data = value;
            }
        }
        public PendingMarkupsData markupsData => data as PendingMarkupsData;
        /// <summary>
        /// markupState is only set by Enqueued, so Ready must not be read before the item has been
        /// enqueued.
        /// </summary>
        public override bool Ready => !markupsData.SessionDocumentId.IsPending && markupState.InitialRefresh.IsCompleted;
        public override string Message => markupsData.ChatMessage;

        public string IconType
        {
            get => markupsData.IconType;
            set => markupsData.IconType = value;
        }

        internal override async Task Enqueued(SessionServerState serverState)
        {
            // The state is cached here so that Upload and UpdateMarkup can reuse it without
            // another document lookup.
            this.markupState = serverState.Documents.GetDynamicContentState(markupsData.SessionDocumentId).Markups;

            // ensure that the markup state has finished its initial refresh
            await this.markupState.InitialRefresh;

            // markupIds is filled in this order and Upload indexes it by the position in the
            // server response, so the order of Markups.Values must stay the same between here and
            // BuildUploadArgs.
            List<PendingMarkupDto> dtos = GetSessionMarkupDtos().ToList();

            foreach (var markup in dtos)
            {
                var markupId = GetMarkupIdFromMarkupState(markup);
                // refresh the markup state and attempt to find the markup again
                if (markupId == null)
                {
                    // A markup may not be in the state yet, so one refresh is tried before the
                    // item is rejected as unknown.
                    await markupState.Refresh();
                    markupId = GetMarkupIdFromMarkupState(markup);
                    if (markupId == null) throw new Exception("attempting to upload a markup which is not contained by the markup state");
                }

                // store it locally
                markupState[markupId] = markup;
                markupIds.Add(markupId);

                // if the markup blob is not pending, set it as loaded in the markup state
                if ((markupId.IsPending == false) && (string.IsNullOrEmpty(markup.Blob) == false))
                {
                    // A pending id has no server markup yet, so only markups that already exist
                    // mark their inline blob as loaded.
                    byte[] blobBytes = Convert.FromBase64String(markup.Blob);
                    await this.markupState.MarkupHasBeenUpdated(markupId, blobBytes);

                    // also, if there is any resource with content, update that as well
                    var resources = markup.MarkupResourcesWithContent?.Where(resource => resource.MarkupResourceID > 0) ?? Enumerable.Empty<SessionMarkupResourceWithContent>();

                    foreach (var r in resources)
                    {
                        // Resources with an id of 0 or less are skipped because they have not yet
                        // been assigned a server resource id.
                        var resourceId = new SessionMarkupResourceId(markupId, r.MarkupResourceID, r.Name);
                        var resourceDto = new SessionMarkupResourceContentsDto
                        {
                            MarkupResourceID = r.MarkupResourceID,
                            Blob = Convert.ToBase64String(r.blob)
                        };
                        await markupState.MarkupResourceStorage.Save(resourceId, resourceDto);
                    }
                }
            }
        }

        /// <summary>
        /// Matching is tried first by upload guid, then through the NewMarkupIds map, and then by
        /// markup id; a match by markup id takes on this markup's guid, so later lookups succeed by
        /// guid.
        /// </summary>
        private SessionMarkupId GetMarkupIdFromMarkupState(PendingMarkupDto markup)
        {
            SessionMarkupId result = null;

            // The guid gets copied up the chain as pending markups, so the root pending item
            // will have a copy of the guid as its upload guid.  look that up first
            if (markup.guid != default(Guid))
            {
                result = markupState.Keys.FirstOrDefault(a => a.PendingUploadGuid == markup.guid);

                // last resort, try looking it up by its guid in the new markup ids lookup
                if (result == null) markupState.NewMarkupIds.TryGetValue(markup.guid, out result);
            }

            // if we couldn't find it by the upload guid, try looking it up by its markup-id
            if (result == null)
            {
                result = markupState.Keys.FirstOrDefault(a => a.value == markup.MarkupID);
                if (result != null) result.PendingUploadGuid = markup.guid;
            }

            return result;
        }

        /// <summary>
        /// Keeps the queued copy and the live state in step, so that a later upload sends the
        /// edited content.
        /// </summary>
        public void UpdateMarkup(SessionMarkupId markupId, PendingMarkupDto markupData)
        {
            this.markupsData.Markups[markupId] = markupData;
            this.markupState[markupId] = markupData;
        }

        /// <summary>
        /// The upload and all state changes run inside markupState.Execute, so no other state
        /// operation can run between assigning the server ids and recording the upload.
        /// </summary>
        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            bool refreshRequired = false;

            var uploadArgs = await BuildUploadArgs();
            await markupState.Execute(async () =>
            {
                response = await connection.UploadMarkupBatch(uploadArgs, null);

                // First we must loop through the results and get the SessionMarkupId we expect to use to get the true markup id

                List<SessionMarkupId> markupIds = new List<SessionMarkupId>();
                List<SessionUploadBatchMarkupItemResponseDto> markupResponses = new List<SessionUploadBatchMarkupItemResponseDto>();
                List<UploadMarkupParams> markupParams = new List<UploadMarkupParams>();

                for (int i = 0; i < response.Count(); i++)
                {
                    // The response is assumed to follow the request order, so result i belongs to
                    // markupIds[i] and uploadArgs.Markups[i].
                    var id = this.markupIds[i];

                    if (id.IsPending)
                    {
                        // Assigning the server id changes the key in place; the ContainsKey check
                        // below then tells whether the state still holds this markup.
                        id.SetNonPending(response[i].Markup.MarkupID);
                        markupState.Logger?.Debug($"Markup {Message} assigned markup id {response[i].Markup.MarkupID}");

                        if (!markupState.ContainsKey(this.markupIds[i]))
                        {
                            markupState.Logger?.Debug($"Missing pending markup {response[i]?.Markup?.MarkupID} from markup state after it has been uploaded");
                            refreshRequired = true;
                            // A new markup that is missing from the state is left out of
                            // MarkupsHaveBeenUploaded, and a refresh is requested after the mutex
                            // is released.
                            continue;
                        }

                        markupIds.Add(id);
                        markupResponses.Add(response[i]);
                        markupParams.Add(uploadArgs.Markups[i]);

                    }
                    else
                    {
                        if (!markupState.ContainsKey(this.markupIds[i]))
                        {
                            markupState.Logger?.Debug($"Missing markup {response[i]?.Markup?.MarkupID} from markup state after it has been uploaded");
                            refreshRequired = true;
                        }
                        markupIds.Add(id);
                        markupResponses.Add(response[i]);
                        markupParams.Add(uploadArgs.Markups[i]);
                    }
                }

                // If the delegate is null or returns null, this falls back to the unfiltered ids.
                var filtered = FilterPendingDeletes != null ? await FilterPendingDeletes(markupIds) : null;

                markupIds = filtered ?? markupIds;

                // Now that the markup id is set, do everything else with the custom markup state call within the markup state mutex operation
                if (markupIds.Count > 0)
                {
                    await markupState.MarkupsHaveBeenUploaded(markupIds, markupResponses, markupParams);
                }

            });
            if (refreshRequired)
            {
                // The refresh is not awaited; it runs after Execute has returned.
                markupState.Refresh();
            }
        }

        private async Task<AuthenticatedStudioConnection.UploadMarkupBatchArgs> BuildUploadArgs()
        {
            List<UploadMarkupParams> markups = new List<UploadMarkupParams>();

            foreach (var dto in this.markupsData.Markups.Values)
            {
                UploadMarkupParams restDto = await BuildUploadParams(dto);
                markups.Add(restDto);
            }

            return new AuthenticatedStudioConnection.UploadMarkupBatchArgs
            {
                Chat = new AuthenticatedStudioConnection.ChatData
                {
                    Message = this.markupsData.ChatMessage,
                    PagePosition = this.markupsData.PagePosition,
                    ThreeDPosition = this.markupsData.ThreeDPosition
                },
                DocumentId = this.markupsData.SessionDocumentId,
                Markups = markups,
                ErrorOnDocumentDeleted = true
            };

        }

        private async Task<UploadMarkupParams> BuildUploadParams(PendingMarkupDto dto)
        {
            // Part 1 is copying the markup data and its own markup portion to a markup rest dto
            MarkupRestDto restDTO = ConvertMarkup(dto);

            // The id is rebuilt with the upload guid, so GetMarkupBlob can find the blob on disk
            // for a markup that has not been uploaded yet.
            SessionMarkupId id = new SessionMarkupId(this.markupsData.SessionDocumentId, dto.MarkupID);
            id.SetPending(dto.guid);

            // A rest dto id of -1 means not yet assigned, so any real id from the SessionMarkupId
            // is copied into it.
            if (restDTO.MarkupID == -1 && id.value != -1) restDTO.MarkupID = id.value;

            // The next portion is setting inline the markup blob and resource blobs
            byte[] markupBlob;
            if (string.IsNullOrEmpty(dto.Blob))
            {
                // the blob is not set inline, so its storing on disk
                markupBlob = await GetMarkupBlob(id);
            }
            else

            {
                markupBlob = Convert.FromBase64String(dto.Blob);
            }

            var markupResources = new List<Tuple<MarkupResourceRestDto, byte[]>>();
            if (dto.MarkupResourcesWithContent != null)
            {
                markupResources.AddRange(dto.MarkupResourcesWithContent.Select(markupResource => new Tuple<MarkupResourceRestDto, byte[]>(ConvertResource(markupResource), markupResource.blob)));
            }

            return new UploadMarkupParams(
                this.markupsData.SessionDocumentId.sessionId.Value,
                this.markupsData.SessionDocumentId.value,
                restDTO,
                dto.SortKey != -1 ? (double?)dto.SortKey : null,
                markupBlob,
                markupResources);
        }

        private MarkupRestDto ConvertMarkup(SessionMarkupDto dto)
        {
            var restDto = new MarkupRestDto()
            {
                Size = dto.Size,
                MarkupID = dto.MarkupID,
                UserID = dto.UserID,
                MarkupResources = dto.MarkupResources.Select(ConvertResource).ToList(),
                CRC = dto.CRC,
                Modified = dto.Modified,
                PageNumber = dto.PageNumber,
                Popup = dto.Popup,
                ResourceCount = dto.ResourceCount,
                ResourceSize = dto.ResourceSize,
                SortKey = dto.SortKey,
                Type = dto.Type
            };

            // Only pending markups carry an icon type.
            if (dto is PendingMarkupDto) restDto.IconType = (dto as PendingMarkupDto).IconType;

            return restDto;
        }

        private MarkupResourceRestDto ConvertResource(SessionMarkupResourceDto dto) => new MarkupResourceRestDto
        {
            CRC = dto.CRC,
            Size = dto.Size,
            MarkupID = dto.MarkupID,
            UserID = dto.UserID,
            Modified = dto.Modified,
            DocumentID = dto.DocumentID,
            MarkupResourceID = dto.MarkupResourceID,
            Name = dto.Name,
        };

        public IEnumerable<PendingMarkupDto> GetSessionMarkupDtos() => markupsData.Markups.Values;

        /// <summary>
        /// Two batches merge only when they hold the same markup ids in the same order.
        /// </summary>
        public bool ShouldMergeWith(PendingMarkups other)
        {
            return markupsData.Markups.Keys.SequenceEqual(other.markupsData.Markups.Keys);
        }

        /// <summary>
        /// The earliest edit in the batch sets its time; this throws if the batch is empty.
        /// </summary>
        public DateTime ModifyTime => markupsData.Markups.Min(b => b.Value.Modified);
    }
}
