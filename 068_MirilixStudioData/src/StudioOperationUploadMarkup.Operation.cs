/*
 * Stores a markup blob on a session document. The client version is checked first. Next, the user
 * and document are resolved, and the caller must have access to the session plus Invite or
 * AddDocuments permission. The markup is then either inserted or overwritten, depending on whether
 * MarkupID is -1. Only after the row is saved does UploadMarkupWorker publish an edit notification
 * and fire a realtime "MarkupEdit" event, since both read the saved MarkupID. The response carries
 * back the markup's ID and sort key.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Linq;
using System.Transactions;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUploadMarkup : AStudioOperation<UploadMarkupRequest>
    {
        public StudioOperationUploadMarkup( StudioOperationParams<UploadMarkupRequest> opParams )
            : base( opParams )
        {
        }

        public override StudioResponse Execute()
        {
            // The client version is rejected before any database or permission lookups are made.
            if (!(ValidateClientCompatibility(UserAgent)))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<UploadMarkupResponse>( DoUploadMarkup() );
        }

        private UploadMarkupResponse DoUploadMarkup()
        {
            User user = StudioUtilities.GetUser( DbContext, Request.UserToken, Identity, ClientStudioVersion );
            Document document = StudioUtilities.GetSessionDocument( DbContext, Request.DocumentID );
            Session session = document.Session;

            // Missing session access and missing permission throw the same error code, so the
            // caller cannot tell which check failed.
            if( !StudioUtilities.UserHasAccessToSession( DbContext, user, session ) )
            {
                throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
            }

            // Holding either of the two listed permissions is enough to upload.
            if( !StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, new[] { SessionPermissionType.Invite, SessionPermissionType.AddDocuments}) )
            {
                throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
            }

            Markup markup = UploadMarkupWorker( Request, user, session, document, DbContext, NotificationPublisher );

            UploadMarkupResponse response = new UploadMarkupResponse();
            response.MarkupID = markup.MarkupID;
            response.SortKey = markup.SortKey;

            return response;
        }

        public static Markup UploadMarkupWorker(UploadMarkupRequest request, User user, Session session, Document document, StudioDbContext dbContext,
            INotificationPublisher notificationPublisher)
        {
            // A null or zero-length blob is rejected before anything is stored, published or
            // fired.
            if( request.Blob == null || request.Blob.Length == 0 )
            {
                throw new StudioException( CErrorCodes.ERROR_C_NOMARKUP );
            }

            Markup markup = null;
            bool wasMarkupFinalized = false;
            // Only -1 selects the insert path. Any other value is treated as the ID of a markup
            // already on this document.
            if( request.MarkupID == -1 )
            {
                markup = UploadNewMarkup( request, user, session, document, dbContext );
            }
            else
            {
                markup = UploadExistingMarkup( request, dbContext, user.UserID, out wasMarkupFinalized );
            }

            // This runs after the helper has called SaveChanges, so MarkupID holds the stored
            // row's key rather than an unsaved default.
            notificationPublisher.Publish( new SessionMarkupEditNotification
                {
                    SessionID = markup.SessionID,
                    MarkupID = markup.MarkupID,
                    UserID = user.UserID,
                    TimeCreatedTicks = DateTime.UtcNow.Ticks
                } );

            // The action is 0 when the request ID is negative or the markup had Deleted status
            // before this upload. For example, ID 42 that was Deleted sends "0" and ID 42 that was
            // active sends "1".
            var data = new Dictionary<string, string>
                           {
                               {"sessionPublicId", session.PublicID},
                               {
                                   "action",
                                    (request.MarkupID < 0 || wasMarkupFinalized ? (int) 0 : 1).ToString()
                               }, //0 = add, 1 = update
                               {"markupId", markup.MarkupID.ToString()},
                               {"documentId", markup.DocumentID.ToString()},
                               {"pageNumber", markup.PageNumber.ToString()},
                               {"size", markup.Size.ToString()},
                               {"crc", markup.CRC},
                               {"type", markup.Type},
                               {"resourceCount", markup.ResourceCount.ToString()},
                               {"sortKey", markup.SortKey.ToString()},
                               {"userID", user.UserID.ToString()},
                           };

            RealtimeEventForwarder.FireEvent( "MarkupEdit", data );

            return markup;

        }

        private static Markup UploadNewMarkup(UploadMarkupRequest request, User user, Session session, Document document, StudioDbContext dbContext)
        {
            Markup markup = null;

            using( TransactionScope transaction = StudioUtilities.CreateTransactionScope() )
            {
                // Finds the highest sort key among markups on the same document page.
                // DefaultIfEmpty makes an empty page yield 0.0, so the first markup gets 1.0. Keys
                // 1.0 and 2.5 give a new key of 3.5.
                double maxSortKey =
                    dbContext.Markups.Where( markupInDoc => markupInDoc.Document.DocumentID == request.DocumentID && markupInDoc.PageNumber == request.PageNumber )
                             .Select( markupInDoc => markupInDoc.SortKey )
                             .DefaultIfEmpty( 0.0d )
                             .Max();

                // A sort key supplied in the request overrides the computed max+1 value.
                markup = new Markup
                         {
                             Session = session,
                             Document = document,
                             User = user,
                             PageNumber = request.PageNumber,
                             Size = request.Size,
                             CRC = request.CRC,
                             Blob = request.Blob,
                             Type = request.Type,
                             SortKey = request.SortKey.HasValue ? request.SortKey.Value : maxSortKey + 1.0d,
                             Created = DateTime.UtcNow,
                             Modified = DateTime.UtcNow,
                             IconType = request.IconType,
                         };

                dbContext.Markups.Add( markup );
                // SaveChanges fills in the generated MarkupID. Without Complete, disposing the
                // scope rolls back both the sort-key read and the insert.
                dbContext.SaveChanges();

                transaction.Complete();
            }

            return markup;
        }

        private static Markup UploadExistingMarkup( UploadMarkupRequest request, StudioDbContext dbContext, int userId, out bool wasMarkupFinalized )
        {
            // Matching on DocumentID as well as MarkupID stops a markup from being rewritten
            // through a different document's ID.
            Markup markup = dbContext.Markups.FirstOrDefault( markupCandidate => markupCandidate.MarkupID == request.MarkupID &&
                                                                                  markupCandidate.DocumentID == request.DocumentID );

            // A missing markup is reported as access denied rather than as not found.
            if( markup == null )
            {
                throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
            }

            // A markup deleted by a different user cannot be revived by this caller. One deleted
            // by the same user, or not deleted at all, can be overwritten.
            if( (markup.DeletedUserID != null) && (markup.DeletedUserID != userId))
            {
                throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
            }

            // This must be read before Status is overwritten below, because the realtime action
            // code depends on it.
            wasMarkupFinalized = ( markup.Status == MarkupStatus.Deleted );

            // Type and IconType keep their stored values on this path, unlike on insert.
            markup.PageNumber = request.PageNumber;
            markup.Size = request.Size;
            markup.CRC = request.CRC;
            markup.Blob = request.Blob;
            markup.Modified = DateTime.UtcNow;

            // Any upload to an existing markup restores it to Active and clears its deletion time
            // and deleting user.
            markup.Status = MarkupStatus.Active;
            markup.Deleted = null;
            markup.DeletedUser = null;

            // The stored sort key is kept unless the request supplies one.
            if (request.SortKey != null)
            {
                markup.SortKey = (double)request.SortKey;
            }
            

            dbContext.SaveChanges();

            return markup;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Delegates to the shared gateway instance for clients of versions 1 and 2.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
