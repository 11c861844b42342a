/*
 * Data-access helpers over StudioDbContext: one pair stores new content for a project item, writes
 * a history row and removes its lock inside a transaction, and the rest look up sessions,
 * documents, markups and markup resources, throwing StudioException with a fixed code when nothing
 * matches. UpdateProjectItem calls UpdateProjectItemContent, saves, then adds history and removes
 * the lock before a second save, all under one transaction scope.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Mirilix.Core.PDF;
using log4net;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;
using System.Net.Mail;
using BCrypt.Net;
using System.ServiceModel;
using System.Security.Principal;

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        public static void UpdateProjectItem(StudioDbContext dbContext, ProjectItem projectItem, User user,
            byte[] blob, int crc, string comment)
        {
            using (var ts = CreateTransactionScope())
            {
                // Replaces the content and moves the old blob ID onto the latest history row,
                // which is saved before the new history row is added.
                UpdateProjectItemContent(dbContext, projectItem, blob, crc);

                dbContext.SaveChanges();

                dbContext.ProjectItemHistories.Add(new ProjectItemHistory
                    {
                        OperationType = 1,
                        ProjectItem = projectItem,
                        User = user,
                        Comment = comment
                    });

                // Assumes the item currently holds a loaded lock; the lock is dropped as part of
                // the same update.
                dbContext.ProjectItemLocks.Remove(projectItem.ProjectItemLock);
                dbContext.SaveChanges();

                // Without Complete, disposing the scope rolls back both saves.
                ts.Complete();
            }
        }

        public static void UpdateProjectItemContent(StudioDbContext dbContext, ProjectItem projectItem,
            byte[] blob, int crc)
        {
            // Picks the newest history row by revision number, skipping operation type 3; if none
            // exists, FirstOrDefault returns null and reading ProjectItemHistory throws.
            var lastHistory = (from phs in dbContext.ProjectItemHistories
                where phs.ProjectItemID == projectItem.ProjectItemID && phs.OperationType != 3
                orderby phs.RevisionNumber descending
                select new {ProjectItemHistory = phs}).FirstOrDefault().ProjectItemHistory;

            // Read before the content is replaced, so the previous history row keeps a reference
            // to the blob it described.
            var oldBlobID = projectItem.ProjectItemBlobID;
            projectItem.ProjectItemContent = new ProjectItemContent {Blob = blob, CRC = crc};
            lastHistory.ProjectItemBlobID = oldBlobID;
        }

        public static Session GetSession(StudioDbContext dbContext, string publicSessionID)
        {
            // Lookup by the public string ID; the overload below uses the numeric key, and both
            // throw 11003 when no session matches.
            var session = dbContext.Sessions.FirstOrDefault(s => s.PublicID == publicSessionID);

            if (session == null)
                throw new StudioException(11003);

            return session;
        }
        public static Session GetSession(StudioDbContext dbContext, int sessionID)
        {
            var session = dbContext.Sessions.FirstOrDefault(s => s.SessionID == sessionID);

            if (session == null)
                throw new StudioException(11003);

            return session;
        }

        public static Document GetSessionDocument(StudioDbContext dbContext, int documentID)
        {
            // Include loads the owning Session with the document so callers can read it without
            // another query.
            var document = dbContext.Documents.Include(d => d.Session)
                .FirstOrDefault(d => d.DocumentID == documentID);

            if (document == null)
                throw new StudioException(14001);

            return document;
        }

        public static Document GetSessionDocument(StudioDbContext dbContext, Session session, int documentID)
        {
            // Also matching on the session means a document from another session fails with 14001
            // just like a missing one.
            var document =
                dbContext.Documents.FirstOrDefault(
                    d => d.DocumentID == documentID && d.Session.SessionID == session.SessionID);

            if (document == null)
                throw new StudioException(14001);

            return document;
        }

		public static Document GetSessionDocumentByName(StudioDbContext dbContext, Session session, string documentName)
        {
            // Only documents with Status 0 match; if several share the name, which one comes back
            // is not ordered.
            var document =
                dbContext.Documents.FirstOrDefault(
                    d => d.Session.SessionID == session.SessionID && d.Name == documentName && d.Status == 0);

            if (document == null)
                throw new StudioException(14001);

            return document;
        }

        public static Markup GetSessionMarkup(StudioDbContext dbContext, int markupID)
        {
            // Loads the Session with the markup; a missing markup throws 15001.
            var markup = dbContext.Markups.Include(m => m.Session)
                .FirstOrDefault(m => m.MarkupID == markupID);

            if (markup == null)
                throw new StudioException(15001);

            return markup;
        }

        public static MarkupResource GetSessionMarkupResource(StudioDbContext dbContext, int markupResourceID)
        {
            // Same pattern for markup resources, with code 16001 when absent.
            var markupResource = dbContext.MarkupResources.Include(m => m.Session)
                .FirstOrDefault(m => m.MarkupResourceID == markupResourceID);

            if (markupResource == null)
                throw new StudioException(16001);

            return markupResource;
        }

    }
}
