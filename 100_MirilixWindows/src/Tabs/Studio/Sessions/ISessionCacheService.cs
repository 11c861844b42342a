using System;
using System.Collections.Generic;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using SessionAttendee = Mirilix.Studio.Data.ResponseObjects.SessionAttendee;

	/// <summary>
	/// Offline cache of a session's data (attendees, chat, documents, markups, 3D views, sequences,
	/// permissions) and of the uploads still waiting in the session's SessionPendingUploader. Every
	/// entry is kept per public session ID under the server's host name.
	/// </summary>
	public interface ISessionCacheService
	{
		void SaveAttendees(string userEmail, string publicSessionID, IEnumerable<SessionAttendee> sessionAttendees);
		IEnumerable<SessionAttendee> LoadAttendees(string userEmail, string publicSessionID);

		void SaveSessionChatHistory(string userEmail, string publicSessionID, IEnumerable<Chat> sessionHistory);
		IEnumerable<Chat> LoadSessionChatHistory(string userEmail, string publicSessionID);

		/// <summary>
		/// Replaces the cached document list. LoadDocuments leaves out the documents whose deletion
		/// is still pending.
		/// </summary>
		void SaveDocuments(string userEmail, string publicSessionID, IEnumerable<FileProperty> sessionDocuments);
		IEnumerable<FileProperty> LoadDocuments(string userEmail, string publicSessionID);
		/// <summary>
		/// Adds an uploaded document to the cached list (or replaces the entry with its ID).
		/// </summary>
		void AddDocument(string publicSessionID, FileProperty document);
		/// <summary>
		/// Moves the cached markups, pending 3D views and sequences of a document uploaded offline
		/// from its pending ID to the ID the server assigned.
		/// </summary>
		void PendingDocumentIsNowUploaded(string userEmail, string publicSessionID, int cachedID, int newDocumentID);

		/// <summary>
		/// Records a deletion made offline: the document's cached data is dropped and the document
		/// is hidden until the server confirms (PendingDocumentDeletionIsNowDeleted) or refuses
		/// (PendingDocumentDeletionFailed) the deletion.
		/// </summary>
		void AddPendingDocumentDeletion(string userEmail, string publicSessionID, int documentID);
		void PendingDocumentDeletionIsNowDeleted(string userEmail, string publicSessionID, int documentID);
		void PendingDocumentDeletionFailed(string userEmail, string publicSessionID, int documentID);

		/// <summary>
		/// Replaces every cached markup of the document. LoadDocumentMarkups gives the cached
		/// markups with the pending ones (from SetPendingSource) laid over them.
		/// </summary>
		void SaveDocumentMarkups(string userEmail, string publicSessionID, int documentID, IEnumerable<Markup> markups);
		IEnumerable<Markup> LoadDocumentMarkups(string userEmail, string publicSessionID, int documentID);
		/// <summary>
		/// Removes the cached copy of the markup; pDontUpload (the deletion is not sent to the
		/// server) concerns the uploader's queue only, the cached copy goes in both cases.
		/// </summary>
		void DeleteMarkup(string userEmail, string publicSessionID, int documentID, Markup markup, bool pDontUpload);
		/// <summary>
		/// Stores the uploaded markup under the ID the server assigned, in place of its pending ID.
		/// </summary>
		void PendingMarkupIsNowUploaded(string userEmail, string publicSessionID, int documentID, int oldMarkupID, Markup markup);

		IEnumerable<PendingItemToken> LoadPendingItems(string userEmail, string publicSessionID);
		void AddPendingItem(string userEmail, string publicSessionID, PendingItemToken item);
		void RemovePendingItem(string userEmail, string publicSessionID, PendingItemToken item);
		/// <summary>
		/// Gives the next local ID for an item made offline (negative, counting down from -2), so
		/// it never meets an ID the server assigned.
		/// </summary>
		int GetNextPendingID(string userEmail, string publicSessionID);
		/// <summary>
		/// Maps pending local IDs to the IDs the server assigned.
		/// </summary>
		Dictionary<int, int> LoadPendingIDMap(string userEmail, string publicSessionID);
		void SavePendingIDMap(string userEmail, string publicSessionID, Dictionary<int, int> data);
		void AddPendingIDEntry(string userEmail, string publicSessionID, Tuple<int, int> data);

		void SavePrivileges(string userEmail, string publicSessionID, string serializedPrivileges);
		string LoadPrivileges(string userEmail, string publicSessionID);
		/// <summary>
		/// The V1 permissions value of the session; LoadV1Permissions gives null when none was saved.
		/// </summary>
		void SaveV1Permissions(string publicSessionID, string userEmail, int value);
		int? LoadV1Permissions(string publicSessionID, string userEmail);

		List<Annotation3DView> LoadDocument3DViews(string userEmail, string publicSessionID, int documentID);
		void SaveDocument3DViews(string userEmail, string publicSessionID, int documentID, List<Annotation3DView> annotation3DViews);
		void AddPendingDocument3DView(string userEmail, string publicSessionID, int documentID, Annotation3DView newView);
		void PendingDocument3DViewIsNowUploaded(string userEmail, string publicSessionID, int documentID, int oldID);

		void SaveDocumentSequences(string userEmail, string publicSessionID, int documentID, List<Sequence> sequences);
		List<Sequence> LoadDocumentSequences(string userEmail, string publicSessionID, int documentID);
		void AddPendingDocumentSequence(string userEmail, string publicSessionID, int documentID, Sequence sequence);
		void PendingDocumentSequenceIsNowUploaded(string userEmail, string publicSessionID, int documentID, int pendingSequenceID, int newSequenceID);

		/// <summary>
		/// Copies the session's files from the older cache layout (without the host name) when the
		/// session has no folder in the current one yet.
		/// </summary>
		void MigrateCacheIfNecessary(string publicSessionID);
		/// <summary>
		/// Gives the cache the pending markup deletions and the pending markups of a document (by
		/// document ID), which LoadDocumentMarkups lays over the cached markups.
		/// </summary>
		void SetPendingSource(Func<int, IEnumerable<Markup>> pGetMarkupDeletions, Func<int, IEnumerable<Markup>> pGetMarkups);
	}
}
