using System;
using System.Collections.Generic;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Client.Cache
{
    using Chat = Mirilix.Studio.Data.ResponseObjects.Chat;
    using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
    using Sequence = Mirilix.Studio.Data.ResponseObjects.Sequence;

    /// <summary>
    /// Offline cache of session data and pending uploads. Every entry is kept per user email and
    /// per public session ID, so the same session cached for two users stays apart.
    /// </summary>
    public interface ISessionCacheService
    {
        /// <summary>
        /// Saving replaces the cached attendee list of that session.
        /// </summary>
        void SaveAttendees(string userEmail, string publicSessionID, IEnumerable<SessionAttendee> sessionAttendees);
        IEnumerable<SessionAttendee> LoadAttendees(string userEmail, string publicSessionID);

        void SaveSessionChatHistory(string userEmail, string publicSessionID, IEnumerable<Chat> sessionHistory);
        IEnumerable<Chat> LoadSessionChatHistory(string userEmail, string publicSessionId);

        /// <summary>
        /// Saving replaces the cached document list; documents still pending carry cached IDs until
        /// the server gives them real ones.
        /// </summary>
        void SaveDocuments(string userEmail, string publicSessionID, IEnumerable<FileProperty> sessionDocuments);
        IEnumerable<FileProperty> LoadDocuments(string userEmail, string publicSessionID);

        /// <summary>
        /// Handles the callback from the Studio Server after a PendingDocument upload.
        /// Unlike the cache used on the web tier in this situation this app tier repo needs
        /// to:
        ///     1. save the newDocumentID to disk
        ///     2. update the repository mapping to mark the pending document as completed.
        ///     3. update the session repository so this document is marked as done. This won't used
        /// by the Client during a session normally as the Client updates its own because of the details about the upload.
        /// However if the session is closed before the cached session is updated the document needs to be marked as uploaded.
        /// </summary>
        /// <param name="email">the user with the cached data.</param>
        /// <param name="sessionID">The public session id of the session.</param>
        /// <param name="cachedID">the cached document id.</param>
        /// <param name="newDocumentID">the Studio Server assigned document id.</param>
        void PendingDocumentIsNowUploaded(string email, string sessionID, int cachedID, int newDocumentID);

        /// <summary>
        /// Records a deletion made offline so it can be sent when the client is back online.
        /// </summary>
        void AddPendingDocumentDeletion(string userEmail, string publicSessionID, int docID);

        void PendingDocumentDeletionIsNowDeleted(string email, string sessionID, int docID);

        /// <summary>
        /// A markup is found by document, author user ID and markup ID.
        /// </summary>
        Markup GetMarkup(string userEmail, string publicSessionID, int documentID, int userID, int markupID);
        IEnumerable<Markup> LoadDocumentMarkups(string userEmail, string publicSessionID, int documentID);
        void AddMarkup(string userEmail, string publicSessionID, int documentID, Markup markup);
        void UpdateMarkup(string userEmail, string publicSessionID, int documentID, Markup markup);
        void DeleteMarkup(string userEmail, string publicSessionID, int documentID, Markup markup);

        /// <summary>
        /// Handles the callback from the Studio Server after a PendingMarkup upload.
        /// Unlike the cache used on the web tier in this situation this app tier repo needs
        /// to:
        ///     1. save the new markupId to disk as it should be the 'cached primary key'
        ///     2. update the repository mapping to mark the pending document as completed.
        ///     3. update the session repository so this document is marked as done. This won't used
        /// by the Client during a session normally as the Client updates its own because of the details about the upload.
        /// However if the session is closed before the cached session is updated the document needs to be marked as uploaded.
        /// </summary>
        /// <param name="userEmail">the user with the cached data.</param>
        /// <param name="sessionID">The public session id of the session.</param>
        /// <param name="oldMarkupId">the cached document id.</param>
        /// <param name="markup">the upload document.</param>
        void PendingMarkupIsNowUploaded(string userEmail, string sessionID, int docID, int oldMarkupId, Markup markup);
        /// <summary>
        /// Replaces every cached markup of the document.
        /// </summary>
        void SaveDocumentMarkups(string userEmail, string sessionID, int docID, IEnumerable<Markup> markups);

        /// <summary>
        /// Loads cached Pending Items for the given user and cached session.
        /// </summary>
        /// <param name="userEmail">The Email of the user with the cached data.</param>
        /// <param name="sessionID">The public session ID of the session.</param>
        /// <returns>An unordered collection of PendingItemTokens.</returns>
        IEnumerable<PendingItemToken> LoadPendingItems(string userEmail, string sessionID);
        /// <summary>
        /// Each token is keyed by its Guid, which RemovePendingItem uses to find it.
        /// </summary>
        void AddPendingItem(string userEmail, string sessionID, PendingItemToken item);
        void RemovePendingItem(string userEmail, string sessionId, PendingItemToken item);
        /// <summary>
        /// Gives the next local ID for a pending item, so a pending item never shares an ID with
        /// another one in the session.
        /// </summary>
        int GetNextPendingID(string userEmail, string sessionID);
        /// <summary>
        /// Maps pending local IDs to the IDs the server assigned, so later items that refer to a
        /// pending ID can be sent with the real one.
        /// </summary>
        Dictionary<int, int> LoadPendingIDMap(string userEmail, string sessionID);
        void SavePendingIDMap(string userEmail, string sessionID, Dictionary<int, int> data);
        void AddPendingIDEntry(string userEmail, string sessionId, Tuple<int, int> data);
        /// <summary>
        /// Privileges are stored in serialized form and come back as the same string.
        /// </summary>
        void SavePrivileges(string userEmail, string sessionID, string serializedPrivileges);
        string LoadPrivileges(string email, string sessionID);
        List<Annotation3DView> LoadDocument3DViews(string email, string sessionID, int documentID);
        void SaveDocument3DViews(string email, string sessionID, int documentID, List<Annotation3DView> annotation3DViews);
        void AddPendingDocument3DView(string email, string sessionID, int documentID, Annotation3DView newView);
        /// <summary>
        /// oldID is the pending view ID; the view stays cached under its new identity.
        /// </summary>
        void PendingDocument3DViewIsNowUploaded(string email, string sessionID, int documentID, int oldID);
        void SaveDocumentSequences(string email, string sessionID, int documentID, List<Sequence> sequences);
        List<Sequence> LoadDocumentSequences(string email, string sessionID, int documentID);
        void AddPendingDocumentSequence(string email, string sessionID, int documentID, Sequence sequence);
        /// <summary>
        /// Moves the cached sequence from its pending ID to the ID the server assigned.
        /// </summary>
        void PendingDocumentSequenceIsNowUploaded(string email, string sessionID, int documentID, int pendingSequenceID, int newSequenceID);
        /// <summary>
        /// Take a V1 style permissions object and convert it to V2 permissions for use in every scenario.
        /// </summary>
        /// <param name="pSessionID"></param>
        /// <param name="pUserEmail"></param>
        /// <param name="value"></param>
        void SaveV1Permissions(string pSessionID, string pUserEmail, int value);
        /// <summary>
        /// Takes the <see cref="Model.Session.SessionPrivilegesDTO"/> and converts it to a backwards compat
        /// V1 object when ncessary.
        /// </summary>
        /// <param name="pSessionId"></param>
        /// <param name="pUserEmail"></param>
        /// <returns></returns>
        int? LoadV1Permissions(string pSessionId, string pUserEmail);

        /// <summary>
        /// Brings older cached data for the session up to date before it is used.
        /// </summary>
        void MigrateCacheIfNecessary(string pSessionID);
        /// <summary>
        /// Gives the cache a way to look up a markup's pending state by ID when cached data is
        /// updated.
        /// </summary>
        void SetPendingSource(Func<int, SessionPendingUploader.PendingMarkupState> markupState);
        /// <summary>
        /// Gives the cache the list of document IDs whose deletions are still pending.
        /// </summary>
        void SetPendingSource(Func<List<int>> pGetDocumentDeletionsFunc);
        /// <summary>
        /// Gives the cache the pending markup deletions and the pending markups of a document (by
        /// document ID); the document deletions still pending are then the ones this cache was
        /// given through AddPendingDocumentDeletion.
        /// </summary>
        void SetPendingSource(Func<int, IEnumerable<Markup>> pGetMarkupDeletions, Func<int, IEnumerable<Markup>> pGetMarkups);
        /// <summary>
        /// Adds an uploaded document to the cached list (or replaces the entry with its ID).
        /// </summary>
        void AddDocument(string publicSessionID, FileProperty document);
        /// <summary>
        /// The server refused the deletion: the document is no longer hidden as pending deletion.
        /// </summary>
        void PendingDocumentDeletionFailed(string userEmail, string publicSessionID, int docID);
        /// <summary>
        /// Removes the cached copy of the markup; pDontUpload concerns the uploader's queue only.
        /// </summary>
        void DeleteMarkup(string userEmail, string publicSessionID, int documentID, Markup markup, bool pDontUpload);
    }
}
