/*
 * Marks sessions and their documents as deleted or active again by changing status fields and
 * deletion timestamps instead of removing rows, and detaches project item locks from a deleted
 * document. Deleting a whole session runs inside a transaction scope and stamps the session and
 * each of its documents with one shared UTC time. GetSessionDocumentsToActivate relies on that
 * shared time to find the documents deleted together with the session. The private helpers change
 * entity state, and saving happens in UnlinkSessionDocumentFromProject and the public callers.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
#pragma warning disable 1591

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        /// <summary>
        /// Throws an exception if we can't find the 3DView
        /// </summary>
        public static EntityModel.Annotation3DView GetSessionThreeDView(EntityModel.StudioDbContext dbContext, int threeDViewID)
        {
            // The document and its session are eager-loaded with the 3D view so callers can read
            // them without another query.
            var threeDView = dbContext.Annotation3DView.Include(a => a.Document.Session).FirstOrDefault(a => a.Annotation3DViewID == threeDViewID);
            if (threeDView == null)
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            return threeDView;
        }

        /// <summary>
        /// Deletes a session document
        /// </summary>
        /// <param name="dbContext">The DbContext</param>
        /// <param name="document">The document to delete</param>
        /// <param name="user">The user who is deleting</param>
        public static void DeleteSessionDocument(EntityModel.StudioDbContext dbContext, EntityModel.Document document, EntityModel.User user)
        {
            // The helper's unlink step already calls SaveChanges, which persists the tracked
            // status, timestamp and user changes, and this call saves anything still pending.
            DeleteSessionDocument(dbContext, document, DateTime.UtcNow, user);
            dbContext.SaveChanges();
        }

        /// <summary>
        /// Helper method to actually delete. Used by DeleteSessionDocument(above), and DeleteSessionInTransaction(below)
        /// </summary>
        /// <param name="dbContext">The DbContext</param>
        /// <param name="document">The document to delete</param>
        /// <param name="dt">The delete date</param>
        /// <param name="user">The user who is deleting</param>
        private static void DeleteSessionDocument(EntityModel.StudioDbContext dbContext, EntityModel.Document document, DateTime dt, EntityModel.User user)
        {
            // The time is passed in rather than read here so that every document deleted with a
            // session carries exactly the session's deletion time.
            document.Status = 4;
            document.Deleted = dt;
            document.DeletedUser = user;
            // Content deletion is stamped only when content is attached, and a document without it
            // is still marked deleted.
            if (document.DocumentS3Content != null)
            {
                document.DocumentS3Content.Deleted = dt;
            }
            // Runs after the fields are set, so the SaveChanges inside the unlink step persists
            // them together with the cleared locks.
            UnlinkSessionDocumentFromProject(dbContext, document);
        }

        /// <summary>
        /// Reactivates a session document
        /// </summary>
        /// <param name="document">The Document to be reactivated</param>
        private static void RestoreSessionDocument(EntityModel.Document document)
        {
            // Reverses each field the deletion helper sets, but project locks cleared during
            // deletion stay detached.
            document.Status = 0;
            document.Deleted = null;
            document.DeletedUser = null;
            if (document.DocumentS3Content != null)
            {
                document.DocumentS3Content.Deleted = null;
            }
        }

        private static void DeleteSession(EntityModel.Session session, DateTime dt)
        {
            session.Status = SessionStatus.Deleted;
            session.Deleted = dt;
        }

        private static void RestoreSession(EntityModel.Session session)
        {
            session.Status = SessionStatus.Active;
            session.Deleted = null;
        }

        public static void UnlinkSessionDocumentFromProject(EntityModel.StudioDbContext dbContext, EntityModel.Document document)
        {
            // The session document is being deleted so make sure no project lock is using it
            var itemLocksToUnlink = (from doc in dbContext.Documents
                                     join itemLock in dbContext.ProjectItemLocks on doc equals itemLock.Document
                                     where doc.DocumentID == document.DocumentID
                                     select itemLock).ToList();

            // Locks are kept and only detached from the document, and an empty result still
            // reaches SaveChanges with nothing to change.
            foreach (var itemLock in itemLocksToUnlink)
            {
                itemLock.DocumentID = null;
            }

            dbContext.SaveChanges();
        }

        #region "Session Deletion"
        public static void DeleteSessionInTransaction(EntityModel.StudioDbContext dbContext, EntityModel.Session session, EntityModel.User user)
        {
            // If an exception skips Complete, disposing the scope rolls back every save made
            // inside it, including those from each document's unlink step.
            using (var transactionScope = StudioUtilities.CreateTransactionScope())
            {
                var docs = GetSessionDocumentsToDelete(dbContext, session);
                // Read once, so a session deleted at 10:00:00.123 gets that exact value on the
                // session and on each of its documents.
                var dt = DateTime.UtcNow;
                foreach (var doc in docs)
                {
                    DeleteSessionDocument(dbContext, doc, dt, user);
                }
                DeleteSession(session, dt);
                dbContext.SaveChanges();

                transactionScope.Complete();
            }
        }

        public static List<EntityModel.Document> GetSessionDocumentsToActivate(EntityModel.StudioDbContext dbContext, EntityModel.Session session)
        {
            // The anonymous-type join pairs SessionID and Deleted, so a document is returned only
            // if its deletion time equals the session's. A document stamped 10:00:00.123 with its
            // session is returned, and one deleted on its own at 09:00 is not.
            return
                (from doc in dbContext.Documents
                 join sess in dbContext.Sessions on new { doc.Session.SessionID, doc.Deleted } equals new { SessionID = sess.SessionID, sess.Deleted }
                 where doc.Session.SessionID == session.SessionID && doc.Status == 4
                 select doc).ToList();
        }
        #endregion
    }
}
