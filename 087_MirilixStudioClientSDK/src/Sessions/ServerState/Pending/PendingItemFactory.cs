using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
    /// <summary>
    /// Turns the content of a queued item, as the session's cache keeps it, back into the item
    /// that uploads it, handing each kind what it needs from the session (its stored blobs, its
    /// cached pending file, the refresh it sends ...).
    /// </summary>
    public class PendingItemFactory
    {
        private readonly StudioSession session;
        private Func<List<SessionMarkupId>, Task<List<SessionMarkupId>>> filterPendingDeletes;

        public PendingItemFactory(StudioSession session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// The uploader's filter that drops markups whose deletion is queued; queued markups use
        /// it before they upload.
        /// </summary>
        public void SetFilterPendingDeletes(Func<List<SessionMarkupId>, Task<List<SessionMarkupId>>> filter)
        {
            filterPendingDeletes = filter;
        }

        /// <summary>
        /// Null for content of a kind this factory does not know; the uploader drops it.
        /// </summary>
        public PendingItem Instantiate(PendingItemContent content)
        {
            var state = session.Data;

            switch (content)
            {
                case PendingDocumentData document:
                    return new PendingDocument(document,
                                               uploaded => MoveCachedDocument(document, uploaded.DocumentID, uploaded.Name),
                                               () => File.Delete(GetCachedDocumentPath(document)));
                case PendingDocumentDeletionData deletion:
                    return new PendingDocumentDeletion(deletion, () => state.Documents.SendRefresh());
                case PendingMarkupsData markups:
                    return new PendingMarkups(markups,
                                              id => state.Documents.Storage.MarkupStorage.GetBlob(id),
                                              id => state.Documents.Storage.MarkupResourceStorage.GetBlob(id),
                                              ids => filterPendingDeletes(ids));
                case PendingMarkupDeletionData markupDeletion:
                    return new PendingMarkupDeletion(markupDeletion);
                case PendingMarkupBatchDeletionData markupBatchDeletion:
                    return new PendingMarkupBatchDeletion(markupBatchDeletion);
                case PendingPopupData popup:
                    return new PendingPopupUpdate(popup);
                case PendingSequenceData sequence:
                    return new PendingSequence(sequence, state.Cache.Update);
                case PendingViewData view:
                    return new PendingView(view, id => state.Documents.Storage.ViewStorage.GetBlob(id));
                case PendingChatData chat:
                    return new PendingChat(chat);
                case PendingAlertData alert:
                    return new PendingAlert(alert);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Where a document waiting for upload keeps its file until the server has it.
        /// </summary>
        private string GetCachedDocumentPath(PendingDocumentData document)
        {
            return session.PathsProvider.GetPendingDocumentsFileContentPathProvider(session.Id).GetPath(document.id.Guid);
        }

        /// <summary>
        /// Once uploaded, the cached file becomes the document's downloaded file, so it is not
        /// fetched again.
        /// </summary>
        private Task MoveCachedDocument(PendingDocumentData document, int documentId, string name)
        {
            var target = session.Documents.Storage.GetFilePath(new StudioSessionDocumentId(session.Id, documentId, name));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (File.Exists(target))
            {
                File.Delete(target);
            }

            File.Move(GetCachedDocumentPath(document), target);
            return Task.FromResult(true);
        }
    }
}
