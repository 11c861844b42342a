/*
 * Two server operations store markup data for session documents. The 3D-view operation checks the
 * client version, the user's session access and Markup or Write permission. It then copies the
 * request stream into an UploadChunkTransfer in pieces of at most 4096 bytes, saves the assembled
 * bytes as an Annotation3DView and returns the new ID, wiping the chunk cache on every exit. The
 * batch operation takes the document from the first sub-request, checks access and permission,
 * then inserts or updates each markup and its named resources inside one transaction, collecting
 * one notification and one response entry per sub-request. Only after the commit does it broadcast
 * all notifications as a single realtime event, and it optionally posts a chat message that lists
 * the returned markup IDs.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Transactions;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Utilities;
using Newtonsoft.Json;
using MarkupNotifyTypeEnum = Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Carries the identifying fields of the request without its input stream; ExecuteInner copies
    /// them here and hands the object to the UploadChunkTransfer constructor.
    /// </summary>
    public class Upload3DViewStreamRequestXml
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public int AnnotationXRef { get; set; }
        public int PageIndex { get; set; }
        public string ViewName { get; set; }
    }

    public class StudioOperationUpload3DViewStream : AStudioOperation<Upload3DViewStreamRequest>
    {
        public StudioOperationUpload3DViewStream(StudioOperationParams<Upload3DViewStreamRequest> opParams) : base(opParams)
        {
        }

        /// <summary>
        /// Upper bound for each Read call; the buffer is allocated once at this size and reused for
        /// every chunk.
        /// </summary>
        public const int MaximumChunkSizeInBytes = 4096;

        /// <summary>
        /// The client version is checked before any database work, so an incompatible client fails
        /// without a lookup; the response wraps the new view's ID.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<int>(ExecuteInner());
        }

        /// <summary>
        /// Checks run in a fixed order: the user is resolved from the token, the session is loaded
        /// and validated against server version 2.0, then access and permission are checked, all
        /// before a single byte of the stream is read.
        /// </summary>
        private int ExecuteInner()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            CreateSessionGateway().ValidateSession(session);
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }
            // Either permission is enough: a user holding only Markup, or only Write, passes.
            if (
                !StudioUtilities.UserMeetsAnySessionPermissions(
                    DbContext,
                    user,
                    session,
                    SessionPermissionType.Markup,
                    SessionPermissionType.Write
                    ))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            Upload3DViewStreamRequestXml restoreData = new Upload3DViewStreamRequestXml()
            {
                AnnotationXRef = Request.AnnotationXRef,
                DocumentID = Request.DocumentID,
                PageIndex = Request.PageIndex,
                PublicSessionID = Request.PublicSessionID,
                UserToken = Request.UserToken,
                ViewName = Request.ViewName
            };

            UploadChunkTransfer middleMan = new UploadChunkTransfer(restoreData);

            try
            {
                byte[] buffer = new byte[MaximumChunkSizeInBytes];
                int bytesRead;
                // Read may return fewer bytes than asked, so the loop ends only when it returns 0.
                // For example, a 10,000-byte stream whose reads fill the buffer arrives as chunks
                // of 4096, 4096 and 1808 bytes.
                while ((bytesRead = Request.InputStream.Read(buffer, 0, MaximumChunkSizeInBytes)) != 0)
                {
                    // A fresh array of exactly bytesRead bytes is appended, so a short final read
                    // carries no stale bytes and the chunk does not share the buffer that the next
                    // Read overwrites.
                    byte[] toBeWritten = new byte[bytesRead];
                    Buffer.BlockCopy(buffer, 0, toBeWritten, 0, bytesRead);
                    middleMan.AppendChunk(toBeWritten);
                }

                var contentToWrite = middleMan.GetContent();
                // The document is resolved only after the whole stream has been consumed, and it
                // is looked up within the validated session.
                var document = StudioUtilities.GetSessionDocument(DbContext, session, Request.DocumentID);

                var view = new Annotation3DView()
                {
                    AnnotationXRef = Request.AnnotationXRef,
                    Blob = contentToWrite,
                    Document = document,
                    Name = Request.ViewName,
                    PageIndex = Request.PageIndex,
                };

                // SaveChanges is what populates Annotation3DViewID, so the ID returned below is
                // only valid after this call.
                DbContext.Annotation3DView.Add(view);
                DbContext.SaveChanges();

                return view.Annotation3DViewID;
            }
            finally
            {
                // Runs whether reading, the document lookup or saving succeeded or threw, so
                // cached chunks are cleared on every path.
                middleMan.WipeCache();
            }


        }

        /// <summary>
        /// Only version 2 clients are accepted here, unlike the batch operation, which also accepts
        /// version 1.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
        }
    }

    /// <summary>
    /// Each tuple pairs one markup with the resources to attach to it; a negative MarkupID in the
    /// markup part requests an insert. PagePosition and ThreeDPosition are used only when
    /// ChatMessage is set, and are forwarded to the chat operation.
    /// </summary>
    public class UploadBatchMarkupRequest
    {
        public UploadBatchMarkupRequest()
        {
            Requests = new List<Tuple<UploadMarkupRequest, List<UploadMarkupResourceRequest>>>();
        }

        public List<Tuple<UploadMarkupRequest, List<UploadMarkupResourceRequest>>> Requests { get; set; }
        public string ChatMessage { get; set; }

        public string PagePosition { get; set; }

        public string ThreeDPosition { get; set; }
    }

    public class UploadBatchMarkupResponse
    {
        public UploadBatchMarkupResponse()
        {
            Responses = new List<BatchMarkupUploadItemResponse>();
        }
        public List<BatchMarkupUploadItemResponse> Responses { get; set; }
    }

    /// <summary>
    /// One entry is produced per sub-request, in the same order as the request's tuples.
    /// </summary>
    public class BatchMarkupUploadItemResponse
    {
        public UploadMarkupResponse Markup { get; set; }
        public List<UploadMarkupResourceResponse> Resources { get; set; }
    }

    public class UploadMarkupResourceResponse
    {
        public string Name { get; set; }
        public int MarkupResourceID { get; set; }
    }


    public class StudioOperationUploadBatchMarkup : AStudioOperation<UploadBatchMarkupRequest>
    {
        public StudioOperationUploadBatchMarkup(StudioOperationParams<UploadBatchMarkupRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<UploadBatchMarkupResponse>(ExecuteInner());
        }

        /// <summary>
        /// An empty batch returns an empty response before the user is resolved or any permission
        /// is checked.
        /// </summary>
        private UploadBatchMarkupResponse ExecuteInner()
        {
            if (Request.Requests.Count == 0)
            {
                return new UploadBatchMarkupResponse();
            }
            // Only the first sub-request's DocumentID selects the document and its session; new
            // markups from every sub-request are attached to this document.
            var docId = Request.Requests.First().Item1.DocumentID;
            // No token is passed, so the user is resolved from the caller's Identity.
            var user = StudioUtilities.GetUser(DbContext, null, Identity, ClientStudioVersion);
            var document = StudioUtilities.GetSessionDocument(DbContext, docId);
            var session = document.Session;
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                // An access failure is reported as an invalid item rather than as a permission
                // error.
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
            }
            if (
                !StudioUtilities.UserMeetsAnySessionPermissions(
                    DbContext,
                    user,
                    session,
                    SessionPermissionType.Markup,
                    SessionPermissionType.Write
                    ))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            var response = new UploadBatchMarkupResponse();

            var notifications = new List<MarkupNotification>();

            // IDs other than -1 are gathered for a single query; restricting that query to this
            // session means an ID from another session is not found and ends in ERROR_C_EXCEPTION
            // in the loop below.
            var existingMarkupIDs = Request.Requests.Select(x => x.Item1.MarkupID).Where(id => id != -1).ToList();

            var sessionID = session.SessionID;
            var existingMarkups =
                DbContext.Markups.Where(m => existingMarkupIDs.Contains(m.MarkupID) && m.Session.SessionID == sessionID)
                         .ToList();
            // DefaultIfEmpty makes the maximum 0 for a document with no markups, so its first
            // unsorted insert gets 1. With existing keys 3 and 7, two inserts without SortKey get
            // 8 and 9, while an insert with SortKey 2.5 keeps 2.5 and leaves the counter at 7.
            var maxSortkey = document.Markups.Select(m => m.SortKey).DefaultIfEmpty().Max();
            // Inserts save one markup at a time to obtain IDs, but none of this, nor the final
            // save, commits until Complete. If any sub-request throws, the scope is disposed
            // uncompleted and the whole batch rolls back.
            using (TransactionScope ts = StudioUtilities.CreateTransactionScope())
            {
                foreach (var subRequest in Request.Requests)
                {
                    if (subRequest.Item1.MarkupID < 0)
                    {
                        InsertMarkup(subRequest, user, session, document, maxSortkey, notifications, response);
                        // The counter advances only when the default key was used, so explicit
                        // keys never consume a number.
                        if (!subRequest.Item1.SortKey.HasValue)
                        {
                            maxSortkey++;
                        }
                    }
                    else
                    {
                        var match = existingMarkups.FirstOrDefault(em => em.MarkupID == subRequest.Item1.MarkupID);
                        if (match == null)
                        {
                            throw new StudioException(CErrorCodes.ERROR_C_EXCEPTION);
                        }

                        UpdateMarkup(subRequest, match, user, notifications, session, response);
                    }
                }
                
                // This persists the in-place edits from updates and replaced resources, which are
                // not saved earlier.
                DbContext.SaveChanges();
                ts.Complete();
            }
            // Fired only after a successful commit, so listeners never hear about a batch that was
            // rolled back.
            FireNotification(session.PublicID, user.UserID, notifications);

            // The chat references the markup IDs in response order and runs as a separate
            // operation, using this operation's identity, user agent and client IP with an empty
            // token; its output value is discarded.
            if (Request.ChatMessage != null)
            {
                ChatWebRequest chatWebRequest = new ChatWebRequest()
                {
                    ChatMessage = Request.ChatMessage,
                    ChatType = ChatTypeEnum.Markup,
                    DocumentID = docId.ToString(),
                    MarkupIDs = response.Responses.Select(x => x.Markup.MarkupID).ToArray(),
                    PagePosition = Request.PagePosition,
                    PublicSessionID = session.PublicID,
                    ThreeDPosition = Request.ThreeDPosition,
                    UserToken = ""
                };
                int _;
                StudioUtilities.ExecuteOperationWithParams<StudioOperationChatWeb, StudioOperationParams<ChatWebRequest>>(new StudioOperationParams<ChatWebRequest>{ Request = chatWebRequest, UserAgent = this.Params.UserAgent, ClientIP = this.Params.ClientIP, Identity = this.Params.Identity }, false, out _);

            }

            return response;
        }

        /// <summary>
        /// Restoring a markup that was deleted is announced as an Add, while any other change is
        /// announced as an Update. ResourceCount is computed before uploading: current count plus
        /// every requested resource, including ones that replace an existing name. So a markup with
        /// 2 resources, given 2 requests of which one reuses a name, is reported as 4.
        /// </summary>
        private void UpdateMarkup(Tuple<UploadMarkupRequest, List<UploadMarkupResourceRequest>> subRequest, Markup match,
            User user, List<MarkupNotification> notifications, Session session, UploadBatchMarkupResponse response)
        {
            var resourceRequests = subRequest.Item2;
            bool wasDeleted;
            var existingMarkup = UpdateMarkup(subRequest.Item1, match, user.UserID, out wasDeleted);
            notifications.Add(new MarkupNotification()
            {
                userID = user.UserID,
                documentID = existingMarkup.DocumentID,
                Crc = existingMarkup.CRC,
                NotifyType = wasDeleted ? MarkupNotifyTypeEnum.Add : MarkupNotifyTypeEnum.Update,
                ResourceCount = existingMarkup.ResourceCount + resourceRequests.Count,
                Size = existingMarkup.Size,
                SortKey = existingMarkup.SortKey,
                Type = existingMarkup.Type,
                pageNumber = existingMarkup.PageNumber,
                MarkupID = existingMarkup.MarkupID
            });
            var resourceResponses = new List<UploadMarkupResourceResponse>();
            foreach (var _x_uploadMarkupResourceRequest in resourceRequests)
            {
                var _x_uploadedResource =
                    UploadMarkupResource(existingMarkup,
                        session, user, DbContext,
                        _x_uploadMarkupResourceRequest);
                resourceResponses.Add(new UploadMarkupResourceResponse()
                {
                    MarkupResourceID = _x_uploadedResource.MarkupResourceID,
                    Name = _x_uploadedResource.Name
                });
            }
            response.Responses.Add(new BatchMarkupUploadItemResponse()
            {
                Markup = new UploadMarkupResponse()
                {
                    MarkupID = existingMarkup.MarkupID,
                    SortKey = existingMarkup.SortKey
                },
                Resources = resourceResponses
            });
        }

        /// <summary>
        /// The markup is saved before the notification is built, so the notification, its resources
        /// and the response entry all use the database-assigned MarkupID.
        /// </summary>
        private void InsertMarkup(Tuple<UploadMarkupRequest, List<UploadMarkupResourceRequest>> subRequest,
            User user, Session session, Document document, double maxSortkey, List<MarkupNotification> notifications,
            UploadBatchMarkupResponse response)
        {
            var uploadMarkupRequest = subRequest.Item1;
            var resourceRequests = subRequest.Item2;
            var newMarkup = InsertMarkup(uploadMarkupRequest,
                user,
                session,
                document,
                DbContext,
                maxSortkey);

            notifications.Add(new MarkupNotification()
            {
                userID = user.UserID,
                documentID = newMarkup.DocumentID,
                Crc = newMarkup.CRC,
                NotifyType = MarkupNotifyTypeEnum.Add,
                ResourceCount = newMarkup.ResourceCount + resourceRequests.Count,
                Size = newMarkup.Size,
                SortKey = newMarkup.SortKey,
                Type = newMarkup.Type,
                pageNumber = newMarkup.PageNumber,
                MarkupID = newMarkup.MarkupID
            });

            var resourceResponses = new List<UploadMarkupResourceResponse>();
            foreach (var _x_uploadMarkupResourceRequest in resourceRequests)
            {
                var _x_uploadedResource =
                    UploadMarkupResource(newMarkup,
                        session, user, DbContext,
                        _x_uploadMarkupResourceRequest);
                resourceResponses.Add(new UploadMarkupResourceResponse()
                {
                    MarkupResourceID = _x_uploadedResource.MarkupResourceID,
                    Name = _x_uploadedResource.Name
                });
            }
            response.Responses.Add(new BatchMarkupUploadItemResponse()
            {
                Markup = new UploadMarkupResponse()
                {
                    MarkupID = newMarkup.MarkupID,
                    SortKey = newMarkup.SortKey
                },
                Resources = resourceResponses
            });
        }

        /// <summary>
        /// The documentID parameter receives the session's public ID from ExecuteInner. The
        /// uploader's ID is sent under ExcludeUser, and the notification list is serialized to JSON
        /// as one string value.
        /// </summary>
        private void FireNotification(string documentID, int userID, List<MarkupNotification> markupNotifications)
        {
            var eventData = new Dictionary<string, string>();
            eventData.Add(SpecialPacket.Params.DocID, documentID);
            eventData.Add(SpecialPacket.Params.ExcludeUser, userID.ToString());
            using (StringWriter idListWriter = new StringWriter())
            {
                JsonSerializer jsonWriter = JsonSerializer.Create(new JsonSerializerSettings()
                {
                    TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                });
                jsonWriter.Serialize(idListWriter, markupNotifications);
                eventData.Add(SpecialPacket.Params.MarkupList, idListWriter.ToString());
            }
            RealtimeEventForwarder.FireEvent(RealtimeEventForwarder.EventType.BatchMarkupChange, eventData);
        }

        /// <summary>
        /// When the request carries no SortKey the markup gets maxSortKey + 1. Created and Modified
        /// come from two separate UtcNow reads. The immediate SaveChanges runs inside the caller's
        /// transaction scope.
        /// </summary>
        private static Markup InsertMarkup(UploadMarkupRequest uploadMarkupRequest, User user, Session session,
            Document document, StudioDbContext studioDbContext, double maxSortKey)
        {
            Markup newMarkup = new Markup
            {
                Session = session,
                Document = document,
                User = user,
                PageNumber = uploadMarkupRequest.PageNumber,
                Size = uploadMarkupRequest.Size,
                CRC = uploadMarkupRequest.CRC,
                Blob = uploadMarkupRequest.Blob,
                Type = uploadMarkupRequest.Type,
                SortKey = uploadMarkupRequest.SortKey ?? maxSortKey + 1,
                Created = DateTime.UtcNow,
                Modified = DateTime.UtcNow,
                IconType = uploadMarkupRequest.IconType
            };
            studioDbContext.Markups.Add(newMarkup);
            studioDbContext.SaveChanges();
            return newMarkup;
        }

        /// <summary>
        /// A markup deleted by another user cannot be changed; a markup that is deleted by this
        /// same user, or not deleted at all, is updated. Type and IconType are left unchanged.
        /// </summary>
        private static Markup UpdateMarkup(UploadMarkupRequest uploadMarkupRequest, Markup existingMarkup,
            int userID, out bool wasDeleted)
        {
            if (existingMarkup.DeletedUserID.HasValue && existingMarkup.DeletedUserID != userID)
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // This must be read before Status is overwritten below, or a restore would be reported
            // as an update.
            wasDeleted = existingMarkup.Status == MarkupStatus.Deleted;

            existingMarkup.PageNumber = uploadMarkupRequest.PageNumber;
            existingMarkup.Size = uploadMarkupRequest.Size;
            existingMarkup.CRC = uploadMarkupRequest.CRC;
            existingMarkup.Blob = uploadMarkupRequest.Blob;
            existingMarkup.Modified = DateTime.UtcNow;
            existingMarkup.Status = MarkupStatus.Active;
            existingMarkup.Deleted = null;
            existingMarkup.DeletedUser = null;
            // An absent SortKey keeps the markup's current position instead of resetting it.
            if (uploadMarkupRequest.SortKey.HasValue)
            {
                existingMarkup.SortKey = uploadMarkupRequest.SortKey.Value;
            }

            return existingMarkup;
        }

        /// <summary>
        /// Resources are matched by Name within the markup's loaded collection. A new name creates
        /// and saves a resource and raises ResourceCount, ResourcesSize and ResourcesSizeTotal. A
        /// reused name overwrites that resource in place without touching those totals. In both
        /// cases the CRC is computed here from the blob rather than taken from the request.
        /// </summary>
        public static MarkupResource UploadMarkupResource(Markup markup, Session session, User user,
            StudioDbContext studioDbContext, UploadMarkupResourceRequest uploadMarkupResourceRequest)
        {
            var existingResource =
                    markup.MarkupResources.FirstOrDefault(
                        a => a.Name == uploadMarkupResourceRequest.Name);
            if (existingResource == null)
            {
                var newResource = new MarkupResource
                {
                    Blob = uploadMarkupResourceRequest.Blob,
                    CRC = CRC32.CRCString(uploadMarkupResourceRequest.Blob),
                    DocumentID = uploadMarkupResourceRequest.DocumentID,
                    Markup = markup,
                    Name = uploadMarkupResourceRequest.Name,
                    SessionID = session.SessionID,
                    Size = uploadMarkupResourceRequest.Size,
                    UserID = user.UserID
                };
                studioDbContext.MarkupResources.Add(newResource);
                studioDbContext.SaveChanges();

                // The new resource is added to the markup's collection, so a later request in the
                // same batch with this name is matched as existing.
                markup.MarkupResources.Add(newResource);
                markup.ResourceCount++;
                markup.ResourcesSize += newResource.Size;
                markup.ResourcesSizeTotal += newResource.Size;
                return newResource;
            }
            else
            {
                existingResource.Blob = uploadMarkupResourceRequest.Blob;
                existingResource.CRC = CRC32.CRCString(uploadMarkupResourceRequest.Blob);
                existingResource.DocumentID = uploadMarkupResourceRequest.DocumentID;
                existingResource.Markup = markup;
                existingResource.Name = uploadMarkupResourceRequest.Name;
                existingResource.Size = uploadMarkupResourceRequest.Size;
                existingResource.UserID = user.UserID;
                return existingResource;
            }
        }

        /// <summary>
        /// The batch operation accepts both version 1 and version 2 clients.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
