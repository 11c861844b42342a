/*
 * Queues a group of markups to be uploaded together in one batch call, with an optional chat
 * message attached. Each markup item is kept twice: as a live object for the upload work, and as a
 * serialized token so the batch can be persisted and rebuilt later. The upload task maps temporary
 * IDs to server IDs, builds one request per markup, and sends them all in a single call. It then
 * matches each server response to its request by position and rewrites the cached files, the
 * pending-ID mappings and the session markups to use the new server IDs. The document's transfer
 * lock is held for the whole upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using static Mirilix.Core.Utilities.Collaboration.CCommands;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.Client.Cache;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Only members marked DataMember are persisted; the live constituent list and the
	/// deserializing flag are rebuilt or reset in Initialize.
	/// </summary>
	[DataContractAttribute]
	public class PendingMarkupBatch : PendingItem
	{
		/// <summary>
		/// Persisted form of the constituents, kept in the same order as m_oConstituents;
		/// RemoveSubItem removes from both lists by ID so they stay matched.
		/// </summary>
		[DataMemberAttribute]
		public List<PendingItemToken> m_oSerializedConstituents;
        /// <summary>
        /// Live constituents used by every other method. After deserialization this stays null
        /// until Initialize rebuilds it from the serialized tokens.
        /// </summary>
        [IgnoreDataMember]
        private List<PendingMarkup> m_oConstituents;
        /// <summary>
        /// Copied from the first markup item at construction; GetDocumentID returns it, while the
        /// upload itself reads each constituent's own DocumentID.
        /// </summary>
        [DataMemberAttribute]
		public int m_iDocumentID;
        /// <summary>
        /// Set only by the constructors; it tells Initialize whether the live list must be rebuilt
        /// from tokens.
        /// </summary>
        [IgnoreDataMember]
        private readonly bool isDeserializing = false;
        /// <summary>
        /// Chat fields stay null when no ChatArgs is given, and a null message makes UpdateName
        /// fall back to a count-based name.
        /// </summary>
        [DataMemberAttribute]
        private string m_sChatMessage;
        [DataMemberAttribute]
        private string m_sChatPos;
        [DataMemberAttribute]
        private string m_s3DChatPos;

        /// <summary>
        /// Used by the JSON deserializer; the caller must then call Initialize before using the
        /// batch, because m_oConstituents is still unset.
        /// </summary>
        [JsonConstructor]
        public PendingMarkupBatch()
        {
            isDeserializing = true;
        }

        public PendingMarkupBatch(SessionPendingUploader uploader, ChatArgs chat, PendingMarkup item, params PendingMarkup[] elements) : base(uploader)
		{
		    isDeserializing = false;
			// The required first item is placed ahead of the params items, so passing one markup
			// and no extras gives a batch of exactly one.
			PendingMarkup[] all = new PendingMarkup[] {item}.Concat(elements).ToArray();
		    m_oConstituents = all.ToList();
            // Each constituent is serialized now, so the persisted token list matches the live
            // list from the start.
            m_oSerializedConstituents = all.Select(a => a.Serialize()).ToList();

			m_iDocumentID = item.DocumentID;
		    if (chat != null)
		    {
		        m_sChatMessage = chat.Message;
		        m_sChatPos = chat.PagePos;
		        m_s3DChatPos = chat.ThreeDPos;
		    }
		    // isDeserializing is false here, so Initialize keeps the list built above and only
		    // sets the uploader, the type and the name.
		    Initialize(uploader);
		}

		/// <summary>
		/// This method sets Uploader itself and does not call base.Initialize.
		/// </summary>
		public sealed override void Initialize(SessionPendingUploader uploader)
		{
            Uploader = uploader;
		    Type = PendingItemType.BatchMarkup;
            if (isDeserializing)
            {
               // Each token is rebuilt through PendingItem.FromString and then cast, so a token
               // that does not rebuild into a PendingMarkup makes Cast throw.
               m_oConstituents = m_oSerializedConstituents.Select(a => PendingItem.FromString(a.serialized, uploader)).Cast<PendingMarkup>().ToList();
            }
		    UpdateName();
		}

	    /// <summary>
	    /// A chat message, if present, becomes the display name; otherwise the name reflects the
	    /// current constituent count and is recomputed after each removal.
	    /// </summary>
	    private void UpdateName()
	    {
	        if (m_sChatMessage != null)
	        {
	            Name = m_sChatMessage;
	            return;
	        }

	        // Only counts above one use the plural format, for example 3 constituents fills the
	        // count slot with 3; a count of 0 or 1 both produce the single-markup string.
	        Name = m_oConstituents.Count > 1 
				? String.Format(StudioContainer.Instance.Strings.StrBatchMarkupUploadXMarkups, m_oConstituents.Count)
				: String.Format(StudioContainer.Instance.Strings.StrBatchMarkupUpload1Markup);
	    }

        /// <summary>
		/// Gets all of the IDs in this batch.
		/// </summary>
		/// <returns>The list of markup IDs.</returns>
		public int[] GetMarkupIDs()
		{
            // Returns the IDs as currently stored on each markup, which may still be temporary
            // until the upload task maps them.
            return m_oConstituents.Select(a => a.Markup.MarkupID).ToArray();
		}
		
		/// <summary>
		/// Gets the ID of the document that the markups in this batch will be applied to.
		/// </summary>
		/// <returns>The document ID.</returns>
		public int GetDocumentID()
		{
			return m_iDocumentID;
		}

        /// <summary>
        /// Gets all the pending markup IDs that are contained in this batch.
        /// </summary>
        /// <returns>A list of the tokens.</returns>
        public List<Guid> GetPendingIDs()
        {
            return m_oConstituents.Select(a => a.ID).ToList();
        }


        /// <summary>
        /// Gets whether or not the batch has any group markups in it
        /// </summary>
        /// <returns>Bool if contains group markups</returns>
        public bool HasGroupMarkups()
        {
            // serialize to string to check for "markuptype":"GroupNesting"
            if (Serialize().serialized.ToLower().Contains("groupnesting"))
                return true;

            // Reached when the lowercased serialized form of the whole batch does not contain
            // "groupnesting" anywhere.
            return false;
        }

    /// <summary>
    /// The work function for updating any arbitrary detail of a markup.
    /// </summary>
    /// <returns>Result status.</returns>
    public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
	{
		// The returned task is created but not started, so the caller must start it; nothing runs
		// until then.
		return new Task<PendingUploadResult>(() =>
		{
			// An empty batch counts as success without contacting the server or taking a lock.
			if (m_oConstituents.Count == 0) return PendingUploadResult.Success ;
			// The lock lookup uses the first constituent's document, mapped to its server ID when
			// one is known.
			int docID = Uploader.GetNonPendingID(m_oConstituents.First().DocumentID);
			IStudioSessionDocument doc = Uploader.Session.SessionDocuments.FirstOrDefault(a => a.DocumentID == docID);
			if (doc != null)
			{
				// The lock taken here is released in the finally block below, whatever result or
				// exception leaves the try.
				doc.AcquireTransferLock();
			}
			else
			{
				// When no document matches, the upload still goes ahead, only without the lock.
				StudioContainer.Instance.Log("Warning: Pending Markup Batch upload cannot find matching session document to lock dynamic content. Markups may duplicate.");
			}
			try
			{
				List<UploadMarkupParams> requests = new List<UploadMarkupParams>();

				// The loop runs over a copy, so a RemoveSubItem call on another thread cannot
				// change the list being enumerated.
				foreach (var activePendingItem in m_oConstituents.ToList())
				{

					// The markup's ID is rewritten in place to its server ID if one is already
					// known; otherwise it keeps its temporary value, which later becomes
					// originalMarkupID.
					activePendingItem.Markup.MarkupID = Uploader.GetNonPendingID(activePendingItem.Markup.MarkupID);

					string serverURL = StudioContainer.Instance.ResolveServerProvider().URL;
					Int32 userID = StudioContainer.Instance.ResolveStudioClient().UserID;

                    if (activePendingItem.Markup.MarkupResources != null)
					{
						// The query is lazy and runs when resources.ToList() is evaluated below.
						// For each resource it maps the IDs, then fetches the blob, then filters,
						// so blobs are fetched even for resources the filter drops. A resource is
						// kept if its ID is still temporary (negative) or ShouldUploadResource
						// reports it changed.
						IEnumerable<Tuple<Mirilix.Studio.Data.ResponseObjects.MarkupResource, byte[]>> resources = activePendingItem.Markup.MarkupResources
                                .Select(resource =>
                                {
                                    FixMarkupResourceIDs(resource);
                                    return resource;
                                })
                                .Select(resource => new Tuple<Mirilix.Studio.Data.ResponseObjects.MarkupResource, byte[]>(resource, MarkupUploadModel.GetResourceBlob(resource, serverURL, Session.SessionID, userID, activePendingItem.Markup.MarkupID)))
                                .Where(a => Uploader.GetNonPendingID(a.Item1.MarkupResourceID) < 0 || ShouldUploadResource(a.Item1));
                        
						// This request carries the filtered resource list; the else branch sends
						// null when the markup has no resource collection.
						requests.Add(MarkupUploadModel.BuildUploadParams(activePendingItem.Blob, Uploader.GetNonPendingID(activePendingItem.DocumentID),Session.SessionID, activePendingItem.Markup, resources.ToList()));
					}
					else
					{
						requests.Add(MarkupUploadModel.BuildUploadParams(activePendingItem.Blob, Uploader.GetNonPendingID(activePendingItem.DocumentID), Session.SessionID, activePendingItem.Markup, null));
					}
				}
				// With a non-empty constituent list this is always false, because every item adds
				// one request.
				if (!requests.Any())
					return PendingUploadResult.Success;

				try
				{
				    // All requests go out in one call with the chat fields. A StudioException is
				    // handled below; any other exception, including the count check that follows,
				    // leaves the task faulted after the lock is released.
				    var response = Session.StudioWebService.UploadBatchMarkup(requests, m_sChatMessage, m_sChatPos, m_s3DChatPos).ToList();
					// Responses are paired with requests by index in the loop below, so the counts
					// must match.
					if ( response.Count != requests.Count )
						throw new Exception("unexpected response count");

				    try
				    {
				        // The session document must be found here for the markups to be added
				        // back; any failure in this block is caught and reported as
				        // Failed_Offer_SaveAs.
				        IStudioSessionDocument sessionDoc =
                            Session.SessionDocuments.FindSessionDocumentWait(docID);

				        for ( int i = 0; i < requests.Count; i++ )
				        {
				            UploadMarkupParams request = requests[i];
				            var result = response[i];

				            // Read before the request's ID is overwritten; it is the temporary or
				            // old ID that cached files and pending mappings are keyed by.
				            int originalMarkupID = (int)request.MarkupID;

				            // Update Markup ID on the request and the local client markup
				            request.Markup.MarkupID = result.Markup.MarkupID;

				            // This will set the new ID, if it has not already been set.
				            if ( originalMarkupID != result.Markup.MarkupID )
                                StudioRemoteMarkup.MoveCachedFile(Session.SessionID, StudioManager.Client.UserID, originalMarkupID, (int)result.Markup.MarkupID);

				            if ( request.ResourcesToUpload != null )
				            {
				                foreach ( var markup in request.ResourcesToUpload )
				                {
				                    var thisRequestResource = markup.Item1;
				                    // Request and response resources are matched by Name. A
				                    // request resource with no match in the response is skipped
				                    // and keeps its old IDs.
				                    var responseResource =
				                        result.Resources.FirstOrDefault(
				                            a => a.Name == thisRequestResource.Name);

				                    // Read before UpdateResourceRequestWithResponse can rewrite
				                    // the resource record, so the cached resource file can be
				                    // moved from its old key.
				                    int originalResourceID = (int)thisRequestResource.MarkupResourceID;

				                    if ( responseResource != null )
				                    {
				                        UpdateResourceRequestWithResponse(request, responseResource.Name,
				                            (int)result.Markup.MarkupID, (int)responseResource.MarkupResourceID);

				                        StudioRemoteMarkupResource.MoveCachedFile(Session.SessionID,
				                            StudioManager.Client.UserID, originalMarkupID, (int)result.Markup.MarkupID,
				                            originalResourceID, (int)responseResource.MarkupResourceID);

				                        // This records the resource's old-to-new ID mapping so
				                        // later pending items that refer to it can resolve to the
				                        // server ID.
				                        Uploader.PendingItemIsNowUploaded((int)markup.Item1.MarkupResourceID,
				                            (int)responseResource.MarkupResourceID);
				                    }
				                }
				            }

				            // The cache is updated before the uploader mapping and the session
				            // list, each with the original ID so the pending entry can be found
				            // and replaced.
				            Uploader.Cache.PendingMarkupIsNowUploaded(Uploader.Email, Uploader.Session.SessionID, docID,
				                originalMarkupID, MarkupConvertUtilities.toServerMarkup(request.Markup));
				            Uploader.PendingItemIsNowUploaded(originalMarkupID, (int)result.Markup.MarkupID);
				            sessionDoc.SessionMarkups.AddMyMarkupOrUpdate(MarkupConvertUtilities.toServerMarkup(request.Markup), originalMarkupID);
				        }
				    }
				    catch ( Exception ex )
				    {
				        // At this point the server already holds the markups, so the result offers
				        // Save As rather than Retry.
				        StudioContainer.Instance.Log("Error: Pending Markup Batch uploaded but applying server IDs failed: " + ex);
				        return PendingUploadResult.Failed_Offer_SaveAs;
				    }
				}
				catch (Core.Utilities.Collaboration.StudioException e)
				{
					// Error code 16000 offers Save As; any other StudioException asks for a retry.
					if (e.ErrorCode == 16000)
						return PendingUploadResult.Failed_Offer_SaveAs;
					return PendingUploadResult.Retry;
				}
			}
			finally
			{
				if (doc != null)
				{
					doc.ReleaseTransferLock();
				}
			}
			// Reached only after every request has been applied without an exception.
			return PendingUploadResult.Success;
		});
	}

        /// <summary>
        /// The resource is changed in place and the same instance is returned, so the Select in the
        /// upload task passes the mutated object on.
        /// </summary>
        private Mirilix.Studio.Data.ResponseObjects.MarkupResource FixMarkupResourceIDs(Mirilix.Studio.Data.ResponseObjects.MarkupResource a)
        {
            a.DocumentID = Uploader.GetNonPendingID(a.DocumentID);
            a.MarkupID = Uploader.GetNonPendingID(a.MarkupID);
            a.MarkupResourceID = Uploader.GetNonPendingID(a.MarkupResourceID);
            return a;
        }

        /// <summary>
        /// Returns true when the cached markup has no resource of the same name, or when the cached
        /// one differs in CRC or Size; an identical existing resource is left out of the upload.
        /// </summary>
        private bool ShouldUploadResource(Mirilix.Studio.Data.ResponseObjects.MarkupResource pendingResource)
	    {
            Mirilix.Studio.Data.ResponseObjects.MarkupResource currentResourceSnapShot = pendingResource;
	        // The markup must be present in the cache, because its MarkupResources is read without
	        // a null check.
	        Mirilix.Studio.Data.ResponseObjects.Markup existingMarkup = Uploader.Cache.GetMarkup(Uploader.Email, Uploader.Session.SessionID, currentResourceSnapShot.DocumentID, currentResourceSnapShot.UserID, Uploader.GetNonPendingID(currentResourceSnapShot.MarkupID));
	        var existingResource =
	            existingMarkup.MarkupResources.FirstOrDefault(b => b.Name == currentResourceSnapShot.Name);
	        if (existingResource == null)
	        {
	            return true;
	        }


			return existingResource.CRC != currentResourceSnapShot.CRC ||
                   existingResource.Size != currentResourceSnapShot.Size;
	    }

		private void UpdateResourceRequestWithResponse(UploadMarkupParams p, string targetResourceName, int markupID, int markupResourceID)
		{
			// Only the first resource with the given name is updated; if none matches, the request
			// is left unchanged.
			var thisRequestResource = p.Markup.MarkupResources.FirstOrDefault(r => r.Name == targetResourceName);
			if (thisRequestResource != null)
			{
				thisRequestResource.MarkupID = markupID;
				thisRequestResource.MarkupResourceID = markupResourceID;
			}
		}

        /// <summary>
        /// Removes a subitem from this pending item.
        /// </summary>
        /// <param name="guid">The GUID of the subitem to remove.</param>
        public void RemoveSubItem(Guid guid)
        {
            // Every constituent with that ID is removed from both lists, including duplicates, and
            // the name is refreshed to the new count.
            m_oConstituents.RemoveAll(a => a.ID == guid);
            m_oSerializedConstituents.RemoveAll(a => a.ID == guid);
            UpdateName();
        }


        public override int? GetDocumentIDDependency()
		{
			// Needs at least one constituent, because First throws on an empty list.
			return m_oConstituents.First().DocumentID;
		}

		public override int[] GetMarkupIDDependencies()
		{
			// Copying the list first means the returned array reflects a single snapshot of the
			// constituents.
			var ml = m_oConstituents.ToList();
			return ml.Select(a => a.Markup.MarkupID).ToArray();
		}

        public override int RemoveMarkupIDDependency(int markupID)
        {
            // The query is lazy and RemoveSubItem changes m_oConstituents, so it is copied with
            // ToList before the loop.
            var pendingThatMatchId = m_oConstituents.Where(a => a.Markup.MarkupID == markupID);
            foreach (var p in pendingThatMatchId.ToList())
            {
                RemoveSubItem(p.ID);
            }
            // The number of constituents left, so a result of 0 means the batch is now empty.
            return this.GetMarkupIDDependencies().Count();
        }

	    public IEnumerable<Mirilix.Studio.Data.ResponseObjects.Markup> GetMarkups()
	    {
            // The list is copied when the method is called, but the Markup objects are shared, not
            // copied.
            return m_oConstituents.ToList().Select(a => a.Markup);
	    }
	}
}
