/*
 * Models a Studio session and the markups, markup resources and sequences attached to its
 * documents, and keeps client-side collections in step with a server-state object.
 * StudioSessionInfo is built from a session DTO or a create response, and it derives expiry, the
 * archival countdown and a warning level from its stored dates. StudioSessionMarkups and
 * StudioSessionSequences first replay the entries already held in their state object as Add
 * events. They then subscribe to its add, remove and update events, so later changes create, drop
 * or refresh the StudioSessionMarkup and StudioSessionSequence wrappers. Each markup owns a list
 * of SessionMarkupResource objects, and both fetch their bytes from inline DTO content first, then
 * from document storage, downloading into storage when needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.SessionSequences;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;
using SequenceDto = Mirilix.Studio.API.Client.Model.SessionSequences.SequenceDto;
using SessionCreateResponseDto = Mirilix.Studio.API.Model.SessionCreateResponseDto;
using SessionDto = Mirilix.Studio.API.Client.Model.Sessions.SessionDto;
using SessionMarkupDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionMarkupDto;
using SessionMarkupResourceDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceDto;
using SessionMarkupResourceWithContent = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceWithContent;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// Only the private fields marked DataMember belong to the data contract. The public properties
    /// are either computed from those fields or marked IgnoreDataMember, and Created is not a data
    /// member, so contract serialization does not store it.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("StudioSessionInfo {id.value}")]
    public class StudioSessionInfo : IEquatable<StudioSessionInfo>
    {
        [DataMember] private readonly StudioSessionId id;

        [DataMember] private string name;

        [DataMember] private bool restricted;

        [DataMember] private readonly bool notificationsEnabled;

        [DataMember] private readonly SessionStatus status;

        [DataMember] private readonly bool owner;

        /// <summary>
        /// DaysLeft and HoursLeft count down to this deadline, and so does Warning for archived
        /// sessions. A create response sets it 90 days after the moment of creation.
        /// </summary>
        [DataMember] private readonly DateTime archivalDate;

        [DataMember] private DateTime lastConnected;

        [DataMember] private DateTime lastActivity;

        /// <summary>
        /// When this is set and still ahead, Expired and Warning use it instead of archivalDate.
        /// Null means the session has no end date, so Expired is false.
        /// </summary>
        [DataMember] private DateTime? sessionEndDate;
        /// <summary>
        /// Only the SessionDto constructor fills this, and only when the DTO carries a Created
        /// value. No property returns it.
        /// </summary>
        [DataMember] private DateTime? createdDate;
        [DataMember] private int version;
        [DataMember] private string attendeeName;

        /// <summary>
        /// Json.NET uses this parameterless constructor for deserialization. Every field keeps its
        /// default until the serializer fills the data members.
        /// </summary>
        [JsonConstructor]
        public StudioSessionInfo()
        {
        }

        /// <summary>
        /// Date fields in the DTO are read as tick counts. Type 1 means restricted and Owner 1
        /// means owner. Notifications always start disabled, a missing ExpirationDate becomes one
        /// year from local now, and a missing Version becomes 2. Because the chained constructor
        /// checks the name, a DTO with a null or empty Name throws.
        /// </summary>
        public StudioSessionInfo(StudioEndpoint pEndPoint, SessionDto dto) : this(new StudioSessionId(pEndPoint,
                dto.PublicID),
            dto.Name,
            dto.Type == 1,
            false,
            dto.Status,
            dto.Owner == 1,
            new DateTime(dto.LastConnected),
            new DateTime(dto.LastActivity),
            dto.ExpirationDate != null
                ? new DateTime(dto.ExpirationDate.Value)
                : DateTime.Now + TimeSpan.FromDays(365.0),
            new DateTime?(),
            dto.Version != null ? dto.Version.Value : 2,
            dto.AttendeeName)
        {
            // The chained constructor receives null for the end date and has no created-date
            // parameter. Both optional dates are filled here, after it runs, and only when the DTO
            // has them.
            if (dto.SessionEndDate != null)
                this.sessionEndDate = new DateTime?(new DateTime(dto.SessionEndDate.Value));

            if (dto.Created != null)
                this.createdDate = new DateTime?(new DateTime(dto.Created.Value));
        }

        public StudioSessionInfo(StudioSessionId id, string name, bool restricted, bool notificationsEnabled,
            int status, bool owner, DateTime lastConnected, DateTime lastActivity, DateTime archivalDate,
            DateTime? sessionEndDate, int version, string attendeeName)
        {
            // A null id or name throws ArgumentNullException with no parameter name. An empty name
            // is rejected separately with an ArgumentException that names the parameter.
            if (id == null || name == null)
                throw new ArgumentNullException();
            if (name == string.Empty)
                throw new ArgumentException("Cannot be empty string.", nameof(name));
            this.id = id;
            this.name = name;
            this.restricted = restricted;
            this.notificationsEnabled = notificationsEnabled;
            // The cast accepts any int. A status the enum does not name is kept as that raw
            // number, so Active and Archived are both false for it.
            this.status = (SessionStatus) status;
            this.owner = owner;
            this.lastConnected = lastConnected;
            this.lastActivity = lastActivity;
            this.archivalDate = archivalDate;
            this.sessionEndDate = sessionEndDate;
            this.version = version;
            this.attendeeName = attendeeName;
        }

        /// <summary>
        /// Describes a session this client has just created. It is always owned and Active, last
        /// connected now in UTC, and due for archival 90 days later. lastActivity stays at
        /// DateTime.MinValue and there is no end date, so Expired is false until SessionEndDate is
        /// set. Unlike the other constructors, this one does not check the name.
        /// </summary>
        public StudioSessionInfo(StudioEndpoint endpoint, SessionCreateResponseDto createResponse)
        {
            if (createResponse == null)
                throw new ArgumentNullException();
            this.id = new StudioSessionId(endpoint, createResponse.PublicID);
            this.name = createResponse.Name;
            this.restricted = createResponse.Type == 1U;
            this.notificationsEnabled = createResponse.Notification == 1;
            this.status = SessionStatus.Active;
            this.owner = true;
            DateTime utcNow = DateTime.UtcNow;
            this.lastConnected = utcNow;
            this.archivalDate = utcNow + TimeSpan.FromDays(90.0);
            this.version = createResponse.Version;
        }

        public enum SessionStatus
        {
            Active = 0,
            Suspended = 1,
            Archived = 2,
            Finalizing = 3,
            Deleted = 4,
            Purged = 5,
            /// <summary>
            /// A session entry cached before the server has given its full status (the values up to 10
            /// are the server's session states).
            /// </summary>
            PendingFullStatus = 11
        }

        [IgnoreDataMember]
        public StudioSessionId Id => this.id;

        [IgnoreDataMember]
        public string Name
        {
            get => this.name;
            internal set => this.name = value;
        }

        [IgnoreDataMember]
        public bool Restricted
        {
            get => this.restricted;
            internal set => this.restricted = value;
        }

        [IgnoreDataMember]
        public bool NotificationsEnabled => this.notificationsEnabled;

        [IgnoreDataMember]
        public bool Archived => this.status == SessionStatus.Archived;

        /// <summary>
        /// Returns true only when an end date exists and lies strictly before the current UTC time.
        /// For example, an end date one hour ago gives a negative TotalDays, so the result is true.
        /// </summary>
        [IgnoreDataMember]
        public bool Expired
        {
            get
            {
                var date = this.sessionEndDate;

                if (date == null)
                    return false;

                return (date.GetValueOrDefault() - DateTime.UtcNow).TotalDays < 0.0;
            }
        }


        [IgnoreDataMember]
        public bool Active => this.status == SessionStatus.Active;

        [IgnoreDataMember]
        public bool Owner => this.owner;

        [IgnoreDataMember]
        public DateTime LastConnected => this.lastConnected;

        [IgnoreDataMember]
        public DateTime LastActivity => this.lastActivity;

        [IgnoreDataMember]
        public SessionStatus Status => this.status;

        [IgnoreDataMember]
        public DateTime? SessionEndDate
        {
            get => this.sessionEndDate;
            set => this.sessionEndDate = value;
        }

        [IgnoreDataMember] public DateTime ArchivalDate => this.archivalDate;

        [IgnoreDataMember] public int Version => this.version;

        [IgnoreDataMember] public string AttendeeName => this.attendeeName;

        /// <summary>
        /// The remaining time comes from the end date while it is still ahead; otherwise, for an
        /// archived session, it comes from the archival date. Any other session returns Low. Under
        /// 7 days is High, 7 up to under 14 is Medium, and 14 or more is Low. For example, an end
        /// date 10 days away gives Medium, and an archived session already past its archival date
        /// has a negative span, so it gives High.
        /// </summary>
        [IgnoreDataMember]
        public ExpirationWarning Warning
        {
            get
            {
                TimeSpan timeSpan;

                if (this.sessionEndDate != null && !this.Expired)
                    timeSpan = this.sessionEndDate.Value - DateTime.UtcNow;
                else if (this.Archived)
                    timeSpan = this.archivalDate - DateTime.UtcNow;
                else
                    return ExpirationWarning.Low;

                if (timeSpan.TotalDays < 7.0)
                    return ExpirationWarning.High;
                return (timeSpan.TotalDays < 14.0) ? ExpirationWarning.Medium : ExpirationWarning.Low;
            }
        }

        /// <summary>
        /// Rounds the days to the archival date up. For example, 2.1 days left gives 3, and 0.4
        /// days overdue gives Ceiling(-0.4), which converts to 0. The value turns negative only
        /// once at least a full day has passed.
        /// </summary>
        public int DaysLeft => (int) Math.Ceiling((this.archivalDate - DateTime.UtcNow).TotalDays);

        /// <summary>
        /// Math.Round uses banker's rounding by default, so exactly 2.5 hours gives 2 and 3.5 hours
        /// gives 4.
        /// </summary>
        public int HoursLeft => (int) Math.Round((this.archivalDate - DateTime.UtcNow).TotalHours);

        /// <summary>
        /// No constructor assigns this, and it is not a data member, so it holds default(DateTime)
        /// unless a caller sets it.
        /// </summary>
        public DateTime Created { get; set; }


        /// <summary>
        /// A valid name has 1 to 60 characters and none of * | / \ ? &lt; &gt; : ". For example,
        /// "Review 3" passes, while "A/B", null, the empty string and any 61-character name fail.
        /// </summary>
        public static bool validSessionName(string pName)
        {
            char[] chArray = {'*', '|', '/', '\\', '?', '<', '>', ':', '\"'};
            if (string.IsNullOrEmpty(pName) || pName.Length > 60)
                return false;
            if (pName.IndexOfAny(chArray) >= 0)
                return false;

            return true;
        }

        public enum ExpirationWarning
        {
            Low,
            Medium,
            High
        }

        /// <summary>
        /// Equality compares the id, the name, the restricted and notification flags, and whether
        /// the session is archived. Dates, owner, version and non-archived status differences are
        /// ignored, so an Active copy and a Suspended copy that match otherwise are equal.
        /// </summary>
        public bool Equals(StudioSessionInfo other) => this.Id.Equals(other.Id) &&
                                                       this.Name.Equals(other.Name) && this.Restricted.Equals(other.Restricted) &&
                                                       this.NotificationsEnabled.Equals(other.NotificationsEnabled)
                                                       && this.Archived.Equals(other.Archived);
    }

    /// <summary>
    /// StudioSessionMarkup.Update replaces data in place on this object. Any list that holds this
    /// instance, such as the one passed to the downloader, therefore sees the newest DTO.
    /// </summary>
    public class SessionMarkupInfo
    {
        public SessionMarkupDto data;
        public SessionMarkupId id;

        public SessionMarkupInfo(SessionMarkupId id, SessionMarkupDto data)
        {
            this.id = id;
            this.data = data;
        }
    }

    /// <summary>
    /// Wraps one markup DTO together with its resources. Storage, the downloader, the logger and
    /// the session user are all reached through the owning StudioSessionMarkups and its document.
    /// </summary>
    public class StudioSessionMarkup
    {
        public readonly StudioSessionMarkups markups;
        public List<SessionMarkupResource> Resources;

        public StudioSessionMarkup(StudioSessionMarkups markups, SessionMarkupId id, SessionMarkupDto data)
        {
            this.markups = markups;
            this.info = new SessionMarkupInfo(id, data);
            this.Resources = new List<SessionMarkupResource>();
            // A null resource list is treated as empty. Each resource id combines this markup's id
            // with the resource's server id and its name.
            foreach (SessionMarkupResourceDto resource in data.MarkupResources ??
                                                          new List<SessionMarkupResourceDto>())
            {
                var markupResourceId = new SessionMarkupResourceId(id, resource.MarkupResourceID, resource.Name);
                this.Resources.Add(new SessionMarkupResource(this, markupResourceId, resource));
            }
        }

        /// <summary>
        /// Follows markups, then document, then documents. GetBlob here and in
        /// SessionMarkupResource uses this for storage, the downloader and logging.
        /// </summary>
        internal StudioSessionDocuments documents => this.markups.document.documents;

        public SessionMarkupInfo info { get; }

        public SessionMarkupDto data => this.info.data;

        private SessionMarkupId id => this.info.id;

        /// <summary>
        /// Compares the UserID stored on the markup DTO with the UserID of the current session.
        /// </summary>
        public bool CreatedByMe => this.data.UserID.Equals(this.markups.document.documents.Session.UserID);

        /// <summary>
        /// Replaces the DTO, then merges resources by Name rather than by id. A name already
        /// present updates that resource in place, a new name is appended, and resources absent
        /// from the new DTO stay in the list.
        /// </summary>
        public void Update(SessionMarkupDto data)
        {
            this.info.data = data;
            foreach (SessionMarkupResourceDto resource in data.MarkupResources ??
                                                          new List<SessionMarkupResourceDto>())
            {
                var featuredResource =
                    this.Resources.FirstOrDefault(a => a.data.Name == resource.Name); //NOTE linear performance
                if (featuredResource != null)
                    featuredResource.Update(resource);
                else
                    this.Resources.Add(new SessionMarkupResource(
                        this,
                        new SessionMarkupResourceId(this.id, resource.MarkupResourceID, resource.Name),
                        resource));
            }
        }

        /// <summary>
        /// An inline base64 Blob is returned first. Otherwise, for a markup that is not pending
        /// upload, the caller's expected bytes are returned if their CRC32 matches the DTO's CRC,
        /// and next any cached bytes with a matching CRC; failing both, the markup is downloaded.
        /// The result is then read from markup storage. A missing markup returns null silently, and
        /// any other error is logged and returns null.
        /// </summary>
        public async Task<byte[]> GetBlob(byte[] expected = null)
        {
            if ((this.data.Blob != null))
                return System.Convert.FromBase64String(this.data.Blob);

            try
            {
                // Only markups whose PendingUploadGuid is default are checked against the CRC and
                // downloaded. All others go straight to the storage read below.
                if (this.info.id.PendingUploadGuid == default)
                {
                    if (expected != null)
                    {
                        // A caller that already holds matching bytes gets them back without
                        // touching storage or the network.
                        var expectedCRC = new StudioCRC(Core.Utilities.IO.CRC32.CalculateCRC(expected));
                        if (expectedCRC.Equals(new StudioCRC(this.info.data.CRC)))
                            return expected;
                    }

                    var cachedData = await this.documents.Storage.MarkupStorage.GetBlob(this.info.id);

                    if (cachedData != null)
                    {
                        var loadedCRC = new StudioCRC(Core.Utilities.IO.CRC32.CalculateCRC(cachedData));

                        if (loadedCRC.Equals(new StudioCRC(this.info.data.CRC)))
                            return cachedData;
                    }

                    // The download's return value is not used. The bytes come from reading markup
                    // storage again after the download completes.
                    await this.documents.Downloader.DownloadMarkups(null, new List<SessionMarkupInfo>{this.info});
                }

                var data = await this.documents.Storage.MarkupStorage.GetBlob(this.info.id);

                return data;
            }
            catch (MarkupDoesNotExistException)
            {
                // This exception alone is not logged; it simply yields null.
                return null;
            }
            catch (Exception e)
            {
                this.documents.Logger.ErrorException($"Error getting blob for {this.id.value}", e);
                return null;
            }
        }
    }

    public class SessionMarkupResourceInfo
    {
        public SessionMarkupResourceDto data;
        public SessionMarkupResourceId id;

        public SessionMarkupResourceInfo(SessionMarkupResourceId id, SessionMarkupResourceDto data)
        {
            this.id = id;
            this.data = data;
        }
    }

    public class SessionMarkupResource
    {
        private readonly StudioSessionMarkup markup;

        public SessionMarkupResource(StudioSessionMarkup markup, SessionMarkupResourceId id,
            SessionMarkupResourceDto data)
        {
            this.markup = markup;
            this.info = new SessionMarkupResourceInfo(id, data);
        }

        private SessionMarkupResourceId id => this.info.id;

        public SessionMarkupResourceDto data => this.info.data;
        public SessionMarkupResourceInfo info { get; }

        /// <summary>
        /// Content already carried by a SessionMarkupResourceWithContent DTO is returned as is.
        /// Otherwise, when the owning markup is not pending upload, the storage cache state is
        /// checked. A download runs only if the state is DownloadRequired and a downloader exists.
        /// The blob is then read from resource storage. Unlike the markup method, there is no CRC
        /// check, and exceptions reach the caller.
        /// </summary>
        public async Task<byte[]> GetBlob()
        {
            if (((object)this.data) is SessionMarkupResourceWithContent)
                return ((SessionMarkupResourceWithContent)((object)this.data)).blob;

            if (this.info.id.markup.PendingUploadGuid == default)
            {
                var state = await this.markup.documents.Storage.MarkupResourceStorage.GetCacheState(this.info);

                if (state == ServerState.SessionDocumentStorage.DocumentCacheState.DownloadRequired &&
                    this.markup.documents.Downloader != null)
                    await this.markup.documents.Downloader.DownloadMarkupResources(null, new List<SessionMarkupResourceInfo>{this.info});
            }

            var data = await this.markup.documents.Storage.MarkupResourceStorage.GetBlob(this.info.id);

            return data;
        }

        /// <summary>
        /// Only the DTO is replaced. The id, including the name it was built with, is kept.
        /// </summary>
        public void Update(SessionMarkupResourceDto data) => this.info.data = data;
    }

    /// <summary>
    /// Holds a document's markups keyed by id. Entries change only through the MarkupState events
    /// handled below and through BuildSessionMarkupFromPendingMarkup.
    /// </summary>
    public class StudioSessionMarkups : BindingDictionary<SessionMarkupId, StudioSessionMarkup>
    {
        public readonly StudioSessionDocument document;
        private readonly ServerState.DocumentState.DynamicContent.MarkupState state;
        private readonly ServerState.SessionDocumentDownloader downloader;

        public StudioSessionMarkups(StudioSessionDocument document, ServerState.DocumentState.DynamicContent.MarkupState state, ServerState.SessionDocumentDownloader downloader)
        {
            this.document = document;
            this.state = state;
            this.downloader = downloader;

            // Entries already in the state are replayed through the same handler as Add events
            // before any subscription. Because Add skips keys that are already present, an entry
            // seen both in the replay and in a later ItemAdded is stored once.
            foreach (var item in state)
            {
                this.OnMarkupsChanged(this, new BindingDictionary<SessionMarkupId, SessionMarkupDto>.ChangeEventArgs
                {
                    ChangeEventType = BindingDictionary<SessionMarkupId, SessionMarkupDto>.ChangeEventType.Add,
                    key = item.Key,
                    value = item.Value
                });
            }

            // When events are disabled, the collection is a snapshot of the state at construction
            // and does not follow later changes.
            if (!document.EventsDisabled)
            {
                state.ItemAdded += this.OnMarkupsChanged;
                state.ItemRemoved += this.OnMarkupsChanged;
                state.ItemUpdated += this.OnMarkupsChanged;
                state.ItemsFailedToUpload += this.OnMarkupsFailedToUpload;
            }
        }

        /// <summary>
        /// Holds one markup's own blob together with its resource blobs keyed by string.
        /// LoadAllBlobs returns one of these per markup id.
        /// </summary>
        public struct MarkupBlobs
        {
            public byte[] markup;
            public Dictionary<string, byte[]> resources;
        }

        public Task InitialRefresh => this.state.InitialRefresh;

        /// <summary>
        /// Reports a single lost-permission failure for the whole batch, using the document of the
        /// first id.
        /// </summary>
        private async Task OnMarkupsFailedToUpload(IEnumerable<SessionMarkupId> markupIds)
        {
            await this.document.documents.DoLostPermissionError(markupIds.FirstOrDefault().document,
                StudioSessionDocuments.UploadErrorHandler.FailureReason.LostMarkupPermission);
        }

        private void OnMarkupsChanged(object sender, BindingDictionary<SessionMarkupId, SessionMarkupDto>.ChangeEventArgs e)
        {
            switch (e.ChangeEventType)
            {
                case BindingDictionary<SessionMarkupId, SessionMarkupDto>.ChangeEventType.Add:
                    // A duplicate Add for a markup is ignored and leaves the existing wrapper
                    // untouched.
                    if (this.ContainsKey(e.key))
                        return;
                    var item = new StudioSessionMarkup(this, e.key, e.value);
                    this.Add(e.key, item);
                    break;
                case BindingDictionary<SessionMarkupId, SessionMarkupDto>.ChangeEventType.Remove:
                    // A Remove for a key that is not present throws, as does an Update for one.
                    if (!this.Remove(e.key))
                        throw new Exception(
                            "Received a delete for markup that hasn't been added. Consider not throwing this?");
                    break;
                case BindingDictionary<SessionMarkupId, SessionMarkupDto>.ChangeEventType.Update:
                    if (!this.TryGetValue(e.key, out StudioSessionMarkup value))
                        throw new Exception(
                            "Received an update for markup that hasn't been added. Consider creating anyway?");
                    // An update whose Modified value is earlier than the stored one is logged and
                    // dropped. An update with an equal Modified value is still applied.
                    if (value.data.Modified > e.value.Modified)
                    {
                        this.state.Logger.Debug(
                            "StudioSessionMarkups Tryied to update a markup dto with older data.");
                        return;
                    }

                    value.Update(e.value);
                    // The instance was already updated in place, and it is written back through
                    // the indexer here.
                    this[e.key] = value;
                    break;
            }
        }

        public Task Refresh() => this.state.Refresh();

        /// <summary>
        /// Fetches every markup and resource of this document through the downloader passed in at
        /// construction.
        /// </summary>
        public async Task Download() => await this.downloader.DownloadAllMarkupsAndResourcesOnDocument(document.Info);

        /// <summary>
        /// Turns a locally pending markup into a collection entry. The id is marked pending when
        /// the item's guid is non-default. The guid-to-id mapping is recorded in the state's
        /// NewMarkupIds, and the markup is added directly rather than through a state event.
        /// </summary>
        public StudioSessionMarkup BuildSessionMarkupFromPendingMarkup(
            ServerState.Pending.PendingItems.PendingMarkupDto markup)
        {
            var markupId = new SessionMarkupId(this.document.Id, markup.MarkupID);
            if (markup.guid != default)
                markupId.SetPending(markup.guid);

            var ssMarkup = new StudioSessionMarkup(this, markupId, markup);
            this.state.NewMarkupIds[markup.guid] = markupId;
            this.Add(markupId, ssMarkup);
            return ssMarkup;
        }

        public Task<long> GetContentHash() => this.state.GetContentHash();

        public async Task<Dictionary<SessionMarkupId, MarkupBlobs>> LoadAllBlobs()
        {
            return await this.state.LoadAllBlobs();
        }
    }


    /// <summary>
    /// Keeps the sequence payload as a raw string. Whether the current user created it is read from
    /// id.userId, not from the payload.
    /// </summary>
    public class StudioSessionSequence
    {
        private readonly StudioSessionSequences sequences;

        public string data;

        public SessionSequenceId id;

        public StudioSessionSequence(StudioSessionSequences studioSessionSequences, SessionSequenceId id, string data)
        {
            this.id = id;
            this.data = data;
            this.sequences = studioSessionSequences;
        }

        public bool CreatedByMe =>
            this.id.userId.Equals(this.sequences.document.documents.Session.UserID);

        /// <summary>
        /// Copies only the Data string from the DTO.
        /// </summary>
        public void Update(SequenceDto data) => this.Update(data.Data);

        public void Update(string data) => this.data = data;
    }

    public class StudioSessionSequences : BindingDictionary<SessionSequenceId, StudioSessionSequence>
    {
        internal readonly StudioSessionDocument document;
        private readonly ServerState.DocumentState.DynamicContent.SequenceState state;

        /// <summary>
        /// Follows the same replay-then-subscribe order as StudioSessionMarkups, but it does not
        /// subscribe to any upload-failure event.
        /// </summary>
        public StudioSessionSequences(StudioSessionDocument document,
            ServerState.DocumentState.DynamicContent.SequenceState state)
        {
            this.document = document;
            this.state = state;

            foreach (var item in state)
            {
                this.OnSequencesChanged(this, new BindingDictionary<SessionSequenceId, SequenceDto>.ChangeEventArgs
                {
                    ChangeEventType = BindingDictionary<SessionSequenceId, SequenceDto>.ChangeEventType.Add,
                    key = item.Key,
                    value = item.Value
                });
            }

            if (!document.EventsDisabled)
            {
                state.ItemAdded += this.OnSequencesChanged;
                state.ItemRemoved += this.OnSequencesChanged;
                state.ItemUpdated += this.OnSequencesChanged;
            }
        }

        public Task InitialRefresh => this.state.InitialRefresh;

        private void OnSequencesChanged(object sender, BindingDictionary<SessionSequenceId, SequenceDto>.ChangeEventArgs e)
        {
            switch (e.ChangeEventType)
            {
                case BindingDictionary<SessionSequenceId, SequenceDto>.ChangeEventType.Add:
                    // Unlike markups, a duplicate Add for a sequence throws instead of being
                    // ignored.
                    if (this.ContainsKey(e.key))
                        throw new Exception("Received add for sequence which already exists");
                    var item = new StudioSessionSequence(this, e.key, e.value.Data);
                    this.Add(e.key, item);
                    break;
                case BindingDictionary<SessionSequenceId, SequenceDto>.ChangeEventType.Remove:
                    if (!this.Remove(e.key))
                        throw new Exception(
                            "Received a delete for sequence that hasn't been added. Consider not throwing this?");
                    break;
                case BindingDictionary<SessionSequenceId, SequenceDto>.ChangeEventType.Update:
                    if (!this.TryGetValue(e.key, out StudioSessionSequence value))
                        throw new Exception(
                            "Received an update for sequence that hasn't been added. Consider creating anyway?");
                    // There is no staleness check here: every update overwrites the stored string.
                    value.Update(e.value);
                    this[e.key] = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Pairs a view id with its 3D view DTO. Both fields are public and can be reassigned.
    /// </summary>
    public class SessionViewInfo
    {
        public ThreeDViewDto data;

        public SessionViewId id;

        public SessionViewInfo(SessionViewId viewId, ThreeDViewDto data)
        {
            this.id = viewId;
            this.data = data;
        }
    }
}
