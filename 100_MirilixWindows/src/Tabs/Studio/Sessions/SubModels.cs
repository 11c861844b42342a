/*
 * Defines queued upload items for a studio session: a batch of markups, a markup deletion, a
 * markup popup update and a sequence upload, each a PendingItem driven by a
 * SessionPendingUploader. Every GetUploadTask returns an unstarted Task, so the caller must start
 * or run it, and the task reports Success, Retry or a failure code rather than throwing. Items are
 * persisted through DataContract/Json fields, and after deserialization Initialize must be called
 * to reattach the uploader and rebuild runtime state. Negative document, markup and sequence IDs
 * are temporary pending IDs, which Ready resolves to server IDs through Uploader.GetNonPendingID
 * before an upload proceeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Data.ResponseObjects;
using Newtonsoft.Json;
using Resources = Mirilix.Windows.Properties.Resources;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
    using Redline = Mirilix.Framework.Redline;
    [DataContract]
    public class PendingMarkupBatch : PendingItem
    {
        /// <summary>
        /// Persisted tokens of the constituents; every removal also drops the matching token so a
        /// saved batch holds only what is still outstanding.
        /// </summary>
        [DataMember] public List<PendingItemToken> m_oSerializedConstituents;

        [DataMember] public int m_iDocumentID;
        
        /// <summary>
        /// Live constituents, rebuilt from the tokens by Initialize after deserialization; it stays
        /// null until then, so every member that reads it needs Initialize to have run.
        /// </summary>
        [IgnoreDataMember] private List<PendingMarkup> m_oConstituents;
        [IgnoreDataMember] private readonly bool m_bDeserialized;


        [JsonConstructor]
        public PendingMarkupBatch()
        {
            // The deserialization path only marks the object, and Initialize later fills
            // m_oConstituents from m_oSerializedConstituents.
            m_bDeserialized = true;
        }

        public PendingMarkupBatch(SessionPendingUploader uploader, PendingMarkup item, params PendingMarkup[] elements)
            :base(uploader)
        {
            m_bDeserialized = false;
            // The separate first parameter guarantees a new batch has at least one constituent,
            // and the batch takes its document ID from that item.
            var list = new List<PendingMarkup> {item};
            list.AddRange(elements);

            m_oConstituents = list;
            m_oSerializedConstituents = list.Select(m => m.Serialize()).ToList();
            this.m_iDocumentID = item.DocumentID;

            Initialize(uploader);
        }

        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            Uploader = uploader;
            Type = PendingItemType.BatchMarkup;
            if (m_bDeserialized)
            {
                // Cast throws InvalidCastException while ToList enumerates if a token deserializes
                // to anything other than a PendingMarkup.
                m_oConstituents = m_oSerializedConstituents.Select(a => FromString(a.serialized, uploader)).Cast<PendingMarkup>().ToList();
            }
            UpdateName();
        }

        private void UpdateName()
        {
            // Only counts above one use the plural resource; a batch emptied to zero constituents
            // falls back to the single-markup text.
            Name = m_oConstituents.Count > 1 ? string.Format(Resources.StrBatchMarkupUploadXMarkups,
                                                             m_oConstituents.Count)
                                                 : string.Format(Resources.StrBatchMarkupUpload1Markup);
        }

        public int[] GetMarkupIDs()
        {
            return m_oConstituents.Select(a => a.Markup.MarkupID).ToArray();
        }

        public int GetDocumentID()
        {
            return m_iDocumentID;
        }

        public List<Guid> GetPendingIDs()
        {
            return m_oConstituents.Select(a => a.ID).ToList();
        }

        public bool HasGroupMarkups()
        {
            // Searches the whole serialized batch, lower-cased, for the substring; a match
            // anywhere in the text counts, not only in a specific field.
            var stringForm = Serialize().serialized;

            if (stringForm.ToLower().Contains("groupnesting"))
            {
                return true;
            }
            return false;
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            return new Task<PendingUploadResult>(() =>
            {
                // An empty batch succeeds at once and sends no begin or end notification.
                if (m_oConstituents.Count == 0)
                {
                    return PendingUploadResult.Success;
                }

                var retry = false;
                // Taken before the loop because successful uploads shrink m_oConstituents, and the
                // finally block needs the same ID.
                int documentID = m_oConstituents.First().DocumentID;
                try
                {
                    StudioManager.Client.NotifyMarkupBatchBegin(documentID);
                    var anySuccess = true;
                    // Runs repeated passes while the previous pass uploaded something. For
                    // example, if A fails and B succeeds in pass one, pass two retries A; if A
                    // fails again with no other success, the loop stops.
                    while (anySuccess && m_oConstituents.Any())
                    {
                        anySuccess = false;
                        // Iterates over a copy because successful items are removed from
                        // m_oConstituents inside the loop.
                        foreach (var activePendingItem in m_oConstituents.ToList())
                        {
                            var uploadTask = activePendingItem.GetUploadTask(cancelToken);
                            uploadTask.RunSynchronously();
                            // Status is checked before Result because reading Result on a faulted
                            // task throws AggregateException; a faulted item is simply left in the
                            // batch.
                            if (uploadTask.Status != TaskStatus.Faulted && uploadTask.Result == PendingUploadResult.Success)
                            {
                                m_oSerializedConstituents.RemoveAll(a => a.ID == activePendingItem.ID);
                                m_oConstituents.Remove(activePendingItem);
                                UpdateName();

                                // The panel refresh is posted through the invoker rather than
                                // called directly from this worker task.
                                Redline.Core.GetInvoker().BeginInvoke(() => Uploader.UpdatePanel());

                                anySuccess = true;
                            }
                            else if (uploadTask.Status != TaskStatus.Faulted && uploadTask.Result == PendingUploadResult.Failed_Offer_SaveAs) {
                                // Save-as stops the whole batch at once and leaves the remaining
                                // constituents queued; the finally block still sends the end
                                // notification.
                                return PendingUploadResult.Failed_Offer_SaveAs;
                            }
                            else if (uploadTask.Status != TaskStatus.Faulted && uploadTask.Result == PendingUploadResult.Retry)
                            {
                                // A Retry is only remembered; the pass continues with the other
                                // constituents.
                                retry = true;
                            }
                        }
                    }
                    // Result precedence: Success if nothing remains, otherwise Retry if any
                    // constituent asked for it, otherwise Failed_Offer_Retry.
                    if (!m_oConstituents.Any())
                    {
                        return PendingUploadResult.Success;
                    }
                    if (retry)
                    {
                        return PendingUploadResult.Retry;
                    }
                    return PendingUploadResult.Failed_Offer_Retry;
                }
                finally
                {
                    // Runs on every exit path, including the save-as return and exceptions, so
                    // each begin is paired with an end.
                    StudioManager.Client.NotifyMarkupBatchEnd(documentID, false);
                }
            });
        }

        public void RemoveSubItem(Guid guid)
        {
            m_oConstituents.RemoveAll(a => a.ID == guid);
            m_oSerializedConstituents.RemoveAll(a => a.ID == guid);
            UpdateName();
        }

        public override int? GetDocumentIDDependency()
        {
            // First throws InvalidOperationException once every constituent has been removed.
            return m_oConstituents.First().DocumentID;
        }

        public override int[] GetMarkupIDDependencies()
        {
            return m_oConstituents.ToList().Select(a => a.Markup.MarkupID).ToArray();
        }

        /// <summary>
        /// Drops each constituent that references the markup and returns how many markup IDs
        /// remain, so zero means the batch is now empty.
        /// </summary>
        public override int RemoveMarkupIDDependency(int markupID)
        {
            var markupsWithRelevantID = m_oConstituents.Where(a => a.Markup.MarkupID == markupID);
            foreach (var markup in markupsWithRelevantID.ToList())
            {
                RemoveSubItem(markup.ID);
            }
            return GetMarkupIDDependencies().Count();
        }

        public IEnumerable<Markup> GetMarkups()
        {
            return m_oConstituents.ToList().Select(a => a.Markup);
        }
    }


    public class PendingMarkupDeletion : PendingItem
    {
        [DataMember] public Markup markup;
        [DataMember] public int documentID;


        [JsonConstructor]
        public PendingMarkupDeletion()
        {
        }

        public PendingMarkupDeletion(SessionPendingUploader uploader, Markup Markup, int DocumentID)
            : base(uploader)
        {
            markup = Markup;
            documentID = DocumentID;

            Name = string.Format("{0} {1}", Resources.StrDelete, Resources.StrMarkup);
            Initialize(uploader);
        }

        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            Type = PendingItemType.MarkupDeletion;
            base.Initialize(uploader);
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            return new Task<PendingUploadResult>(() =>
            {
                var studioClient = StudioManager.Client;
                var webService = studioClient.StudioWebService;
                var success = webService.DeleteMarkup(markup.MarkupID);
                // A return of 0 is treated as success and broadcast to other clients with the
                // markup's metadata; any other value retries the deletion later.
                if (success == 0)
                {
                    studioClient.NotifyMarkup(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum.Delete,
                                       markup.MarkupID, documentID, markup.PageNumber, markup.Size, markup.CRC,
                                       markup.Type, markup.ResourceCount, markup.SortKey, Session.SessionID);
                    return PendingUploadResult.Success;
                }
                return PendingUploadResult.Retry;
            });
        }
    }


    public class PendingMarkupPopupUpdate : PendingItem
    {
        [DataMember] public Mirilix.Studio.Data.ResponseObjects.Markup Markup;
        [DataMember] public bool Open;
        [DataMember] public float X;
        [DataMember] public float Y;
        [DataMember] public float Width;
        [DataMember] public float Height;

        [DataMember] public int DocumentID;


        [JsonConstructor]
        public PendingMarkupPopupUpdate()
        {
        }

        public PendingMarkupPopupUpdate(SessionPendingUploader uploader, Mirilix.Studio.Data.ResponseObjects.Markup getData, int documentID, bool open, float X, float Y, float Width, float Height)
            : base(uploader)
        {
            Markup = getData;
            Open = open;
            this.X = X;
            this.Y = Y;
            this.Width = Width;
            this.Height = Height;
            DocumentID = documentID;

            Initialize(uploader);
        }

        /// <summary>
        /// Base initialization runs first and Type is set after it, the reverse of the order used
        /// by the deletion item.
        /// </summary>
        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            base.Initialize(uploader);
            Type = PendingItemType.MarkupPopupUpdate;

            // The ID is derived from the markup ID: its bytes replace the first four bytes of a
            // fixed 16-byte pattern, so every popup update for the same markup ID gets the same
            // Guid. It is computed here, so a negative pending markup ID stays in the Guid even
            // after Ready resolves it.
            var _bytes = BitConverter.GetBytes(Markup.MarkupID);

            var _bytes2 = new byte[] { 0, 0, 0, 0, 187, 171, 187, 187, 187, 187, 187, 187, 187, 187, 187, 187 };
            _bytes2[0] = _bytes[0];
            _bytes2[1] = _bytes[1];
            _bytes2[2] = _bytes[2];
            _bytes2[3] = _bytes[3];

            ID = new Guid(_bytes2);
        }

        public override bool Ready
        {
            get
            {
                if (DocumentID < 0)
                {
                    // A resolved ID is written back into the field, so later calls skip the
                    // lookup; if it is still negative, the item is not ready.
                    DocumentID = Uploader.GetNonPendingID(DocumentID);
                    if (DocumentID < 0)
                        return false;

                }
                if (Markup.MarkupID < 0)
                {
                    // This writes into the Markup object itself, not a copy held by this item.
                    Markup.MarkupID = Uploader.GetNonPendingID(Markup.MarkupID);
                    if (Markup.MarkupID < 0)
                        return false;
                }
                return true;
            }
        }

        public bool DoPopupUpload()
        {
            return false;
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            return new Task<PendingUploadResult>(() =>
            {
                if (!Ready)
                    return PendingUploadResult.Retry;

                try
                {
                    // Any exception, including a notify failure after the server update succeeded,
                    // becomes Retry, so the whole update and notify pair is attempted again.
                    StudioManager.Client.StudioWebService.UpdateMarkupPopup(Markup.MarkupID, PopupDataString(Open,
                                                                                          X,
                                                                                          Y, Width, Height));
                    StudioManager.Client.NotifyPopupUpdate(DocumentID, Markup.MarkupID, Markup.PageNumber,
                                                           PopupDataString(Open, X,
                                                                           Y, Width, Height), Session.SessionID);
                    return PendingUploadResult.Success;
                } catch (Exception)
                {
                    return PendingUploadResult.Retry;
                }
            });
        }

        public override int[] GetMarkupIDDependencies()
        {
            return new int[] { Markup.MarkupID };
        }

        public override int RemoveMarkupIDDependency(int markupID)
        {
            return 0;
        }

        public override int? GetDocumentIDDependency()
        {
            return DocumentID;
        }

        /// <summary>
        /// Produces open|x|y|w|h, with the bool as "True" or "False" and each float formatted by
        /// PDFUtil.NFI; the same string is sent to the server and to the notification.
        /// </summary>
        private string PopupDataString(bool open, float x, float y, float w, float h)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(open.ToString());
            sb.Append('|');
            sb.Append(x.ToString(PDFUtil.NFI));
            sb.Append('|');
            sb.Append(y.ToString(PDFUtil.NFI));
            sb.Append('|');
            sb.Append(w.ToString(PDFUtil.NFI));
            sb.Append('|');
            sb.Append(h.ToString(PDFUtil.NFI));
            

            return sb.ToString();
        }
    }


    public class PendingSequence : PendingItem
    {
        [DataMember] public int UserID;
        [DataMember] public int DocumentID;
        [DataMember] public string SequenceData;
        [DataMember] public int SequenceID;

        [JsonConstructor]
        public PendingSequence()
        {
        }

        public PendingSequence(SessionPendingUploader sessionPendingUploader, int userID, int documentID, string sequenceData, int pSequenceID)
        {
            UserID = userID;
            DocumentID = documentID;
            SequenceData = sequenceData;
            // A positive ID is kept; zero or a negative value is replaced by a fresh ID from
            // GetNewPendingID.
            SequenceID = pSequenceID > 0 ? pSequenceID : sessionPendingUploader.GetNewPendingID();

            Initialize(sessionPendingUploader);
        }

        public override void Initialize(SessionPendingUploader uploader)
        {
            Type = PendingItemType.Sequence;
            base.Initialize(uploader);
        }

        public override int? GetDocumentIDDependency()
        {
            return DocumentID;
        }

        /// <summary>
        /// Sequence uploads are kept out of the visible pending list.
        /// </summary>
        public override bool ShowInPending { get { return false; } }

        public override bool Ready
        {
            get
            {
                // Only the document ID needs resolving, because a negative SequenceID is handled
                // by the upload itself.
                if (DocumentID < 0)
                {
                    DocumentID = Uploader.GetNonPendingID(DocumentID);
                    if (DocumentID < 0)
                        return false;
                }
                return true;
            }
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            return new Task<PendingUploadResult>(() =>
            {
                if (!Ready)
                    return PendingUploadResult.Retry;

                try
                {
                    var oldSeqID = SequenceID;
                    // A negative temporary ID is sent as -1 and a positive ID as itself, and the
                    // returned ID replaces SequenceID. For example, with SequenceID -3 the call
                    // sends -1; if it returns 57, -3 is mapped to 57.
                    SequenceID = StudioManager.Client.StudioWebService.UploadSequence(Session.SessionID, DocumentID, SequenceData, (SequenceID < 0 ? -1 : SequenceID));
                    // Only a temporary (negative) ID is mapped to the server's.
                    if (oldSeqID < 0)
                    {
                        Uploader.PendingItemIsNowUploaded(oldSeqID, SequenceID);
                    }
                    // The cache is told about every upload, whether the ID was temporary or
                    // already positive.
                    Uploader.Cache.PendingDocumentSequenceIsNowUploaded(Uploader.Email, Session.SessionID, DocumentID,
                                                                       oldSeqID, SequenceID);
                    StudioManager.Client.NotifySequences(DocumentID);

                    return PendingUploadResult.Success;
                }
                catch
                {
                    // Any failure is offered as a retry to the user rather than retried silently;
                    // if UploadSequence had already returned, SequenceID already holds the new ID.
                    return PendingUploadResult.Failed_Offer_Retry;
                }
            });
        }
    }
}
