using System;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// One document of a joined session, as the session's document list hands it out. A document
    /// made with events disabled is a snapshot for a single use (a lost-permission report, for
    /// one) and raises nothing.
    /// </summary>
    public partial class StudioSessionDocument : IEquatable<StudioSessionDocument>
    {
        public readonly StudioSessionDocuments documents;

        public StudioSessionDocument(StudioSessionDocuments documents, SessionDocumentInfo info, bool eventsDisabled)
        {
            this.documents = documents ?? throw new ArgumentNullException(nameof(documents));
            Info = info ?? throw new ArgumentNullException(nameof(info));
            EventsDisabled = eventsDisabled;
        }

        public SessionDocumentInfo Info { get; private set; }

        public bool EventsDisabled { get; }

        public StudioSessionDocumentId Id => Info.id;

        public string Name => Info.data.Name;

        public int Size => Info.data.Size;

        /// <summary>
        /// The server's last threat scan of the document; null when it has none.
        /// </summary>
        public StudioThreatDetectionDto.ScanResult ScanResult => Info.data.ScanResult;

        /// <summary>
        /// True while the document is still being uploaded by this client.
        /// </summary>
        public bool IsPending => Id.IsPending;

        /// <summary>
        /// The server changed the document (a new version, a rename ...).
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// The document was removed from the session.
        /// </summary>
        public event EventHandler Deleted;

        /// <summary>
        /// Takes the server's new data. The upload and transfer under way on this client stay
        /// with the document.
        /// </summary>
        public void Update(SessionDocumentInfo info)
        {
            info.uploadOperation = info.uploadOperation ?? Info.uploadOperation;
            info.SetTransferName(Info.TransferName);
            Info = info;

            if (!EventsDisabled)
            {
                Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void WasDeleted()
        {
            if (!EventsDisabled)
            {
                Deleted?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True when the document's file is on disk as the server has it. A document this client
        /// is uploading has its file here already.
        /// </summary>
        public async Task<bool> IsFileDownloaded()
        {
            if (IsPending)
            {
                return true;
            }

            return await documents.Storage.GetFileCacheState(Info) == SessionDocumentStorage.DocumentCacheState.Ready;
        }

        /// <summary>
        /// True when the file and the document's markups, resources and views are all on disk as
        /// the server has them.
        /// </summary>
        public async Task<bool> IsDownloaded()
        {
            if (IsPending)
            {
                return true;
            }

            return await documents.Storage.GetCacheState(Info) == SessionDocumentStorage.DocumentCacheState.Ready;
        }

        public bool Equals(StudioSessionDocument other) => other != null && Id.Equals(other.Id);

        public override bool Equals(object obj) => Equals(obj as StudioSessionDocument);

        public override int GetHashCode() => Id.GetHashCode();

        /// <summary>
        /// The server's data of the document (name, size, version ...).
        /// </summary>
        public SessionDocumentDto GetData() => Info.data;
    }
}
