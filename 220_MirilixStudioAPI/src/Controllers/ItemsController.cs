/*
 * Exposes project items (files and folders) as Web API routes under projects/{projectID}/items,
 * covering S3 add and check-in handshakes, checkout, folder creation, listing, history, restore,
 * move, copy, rename, deletion and downloads. Each action copies route, query and body values into
 * a request object and runs it through the base controller's generic Execute with the matching
 * operation type. Where a result is needed, the untyped result is cast or pattern-matched to the
 * expected BasicStudioResponse<T>, and its payload is mapped to DTOs with dtoConverter. The S3 add
 * and check-in flows are split into begin, confirm and abort calls that share the item ID. Copy
 * and server check-in block the request thread on an IAsyncResult and then check its error code.
 */
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Results;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// Authorize on the class puts every action behind authentication, and RoutePrefix is joined to
    /// each Route attribute, so a route template such as {projectID}/items/begin-add is served at
    /// projects/{projectID}/items/begin-add.
    /// </summary>
    [Authorize]
    [RoutePrefix("projects")]
    public class ItemsController : AStudioApiController
    {

        //begin-add takes a file size and crc value as metadata to submit to aws
        // for increased security
        [HttpPost]
        [Route("{projectID}/items/begin-add")]
        public ProjectItemResponseDto BeginAdd(string projectID, [FromBody] ProjectItemCreateDto value)
        {
            // The route's projectID and the body's folder, name, CRC and size are forwarded
            // unchanged; value is assumed non-null because it is dereferenced without a check.
            BeginS3AddProjectFileRequest input = new BeginS3AddProjectFileRequest
            {
                PublicProjectID = projectID,
                DestinationFolderID = value.DestinationFolderID,
                FileName = value.FileName,
                CRC = value.CRC,
                Size = value.Size
            };
            // The pattern match is false when Execute returns null or any other response type, so
            // the method then returns null instead of a DTO.
            if (Execute<StudioOperationBeginS3AddProjectFile, BeginS3AddProjectFileRequest>(input) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                // Only the first entry of each list is used, so the operation is expected to
                // return at least one project file, access key and S3 object; indexing an empty
                // collection throws.
                var res = dtoConverter.Convert<ProjectItemResponseDto>(output.Value.ProjectFiles[0]);
                // The credentials and S3 object description are attached to the new item's DTO, so
                // one response carries both the item record and what the caller needs to reach the
                // S3 object.
                res.AccessKey = dtoConverter.Convert<AWSAccessKeyDto>(output.Value.AWSAccessKeys[0]);
                res.S3Object = dtoConverter.Convert<S3ObjectDto>(output.Value.S3Objects[0]);
                return res;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Second step of the add handshake: it takes the item ID produced by begin-add and
        /// finalises that item with an optional comment.
        /// </summary>
        [HttpPost]
        [Route("{projectID}/items/{itemID}/confirm-add")]
        public IHttpActionResult ConfirmAdd(string projectID, int itemID, [FromBody] CommentDto value)
        {
            // A null comment becomes an empty string, so the operation never receives null for
            // Comment; the same substitution appears in every action that forwards a comment.
            ConfirmS3AddProjectFileRequest input = new ConfirmS3AddProjectFileRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                Comment = value.Comment ?? string.Empty
            };
            // The result is discarded, so this action always answers 200 OK once Execute returns
            // without throwing.
            Execute<StudioOperationConfirmS3AddProjectFile, ConfirmS3AddProjectFileRequest>(input);
            return Ok();
        }


        /// <summary>
        /// Alternative to confirm-add for the same item ID; it carries no body, only the project
        /// and item identifiers.
        /// </summary>
        [Route("{projectID}/items/{itemID}/abort-add")]
        [HttpPost]
        public IHttpActionResult AbortAdd(string projectID, int itemID)
        {
            AbortS3AddProjectFileRequest input = new AbortS3AddProjectFileRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID
            };
            Execute<StudioOperationAbortS3AddProjectFile, AbortS3AddProjectFileRequest>(input);
            return Ok();
        }

        /// <summary>
        /// Checkout and its reverse, undo-checkout, take the same project and item pair and return
        /// no payload.
        /// </summary>
        [HttpPost]
        [Route("{projectID}/items/{id}/checkout")]
        public IHttpActionResult Checkout(string projectID, int id)
        {
            CheckoutProjectItemRequest input = new CheckoutProjectItemRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id
            };
            Execute<StudioOperationCheckoutProjectItem, CheckoutProjectItemRequest>(input);
            return Ok();
        }

        /// <summary>
        /// Returns whatever the operation found about the item, the file and its containing folder,
        /// in one DTO.
        /// </summary>
        [Route("{projectID}/items/{id}")]
        [HttpGet]
        public GetProjectItemInfoResponseDto Get(string projectID, int id)
        {
            GetProjectItemInfoRequest input = new GetProjectItemInfoRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id
            };
            // Unlike BeginAdd, this path checks each collection's Count before indexing, so a
            // missing file or folder leaves the matching DTO property null instead of throwing.
            if (Execute<StudioOperationGetProjectItemInfo, GetProjectItemInfoRequest>(input) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                GetProjectItemInfoResponseDto res = new GetProjectItemInfoResponseDto();
                if (output.Value.ProjectFiles.Count != 0)
                {
                    res.Item = dtoConverter.Convert<ProjectItemResponseDto>(output.Value.ProjectFiles[0]);
                    // A tiled S3 object is only looked at when a file was returned, because it is
                    // attached to res.Item, which is null otherwise.
                    if (output.Value.S3TiledObjects.Count != 0)
                    {
                        res.Item.S3TiledObject = dtoConverter.Convert<S3TiledObjectDto>(output.Value.S3TiledObjects[0]);
                    }
                }
                // The folder is read independently of the file, so a response can hold a folder
                // with no item, an item with no folder, both, or neither.
                if (output.Value.ProjectFolders.Count != 0)
                {
                    res.Folder = dtoConverter.Convert<ProjectFolderResponseDto>(output.Value.ProjectFolders[0]);
                }
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// First step of the S3 check-in handshake for an existing item; it returns upload
        /// credentials and the target S3 object but no item record.
        /// </summary>
        [HttpPost]
        [Route("{projectID}/items/{itemID}/begin-checkin")]
        public CheckinProjectItemResponseDto BeginCheckin(string projectID, int itemID)
        {
            // This array is passed to Execute as a second argument, unlike the single-argument
            // calls elsewhere; it names the AddItems and ReviseFiles permission types for this
            // operation.
            Core.Utilities.Collaboration.ProjectPermissionType[] userPermissionLevel =
            {
                Core.Utilities.Collaboration.ProjectPermissionType.AddItems,
                Core.Utilities.Collaboration.ProjectPermissionType.ReviseFiles,
                Core.Utilities.Collaboration.ProjectPermissionType.ReviseFiles
            };
            BeginS3CheckinProjectFileRequest input = new BeginS3CheckinProjectFileRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID
            };
            // As in BeginAdd, the first access key and first S3 object are taken without a Count
            // check, so both collections must be non-empty on success.
            if (Execute<StudioOperationBeginS3CheckinProjectFile, BeginS3CheckinProjectFileRequest>(input, userPermissionLevel) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                return new CheckinProjectItemResponseDto()
                {
                    AccessKey = dtoConverter.Convert<AWSAccessKeyDto>(output.Value.AWSAccessKeys[0]),
                    S3Object = dtoConverter.Convert<S3ObjectDto>(output.Value.S3Objects[0])
                };
            }
            else
            {
                return null;
            }
        }


        // checkin takes a file version size and crc value as metadata to submit to aws
        // for increased security
        [Route("{projectID}/items/{itemID}/confirm-checkin")]
        [HttpPost]
        public IHttpActionResult ConfirmCheckin(string projectID, int itemID, [FromBody] CheckinProjectItemDto value)
        {
            // Same permission set as begin-checkin and abort-checkin, so all three steps of the
            // check-in handshake pass identical arguments to Execute's permission overload.
            Core.Utilities.Collaboration.ProjectPermissionType[] userPermissionLevel =
            {
                Core.Utilities.Collaboration.ProjectPermissionType.AddItems,
                Core.Utilities.Collaboration.ProjectPermissionType.ReviseFiles,
                Core.Utilities.Collaboration.ProjectPermissionType.ReviseFiles
            };
            // The CRC and size sent here describe the new file version that was placed at the S3
            // object returned by begin-checkin.
            ConfirmS3CheckinProjectFileRequest input = new ConfirmS3CheckinProjectFileRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                Comment = value.Comment ?? string.Empty,
                CRC = value.CRC,
                Size = value.Size
            };
            Execute<StudioOperationConfirmS3CheckinProjectFile, ConfirmS3CheckinProjectFileRequest>(input, userPermissionLevel);
            return Ok();
        }

        /// <summary>
        /// Cancels a check-in begun with begin-checkin for the same item, using the same permission
        /// array.
        /// </summary>
        [HttpPost]
        [Route("{projectID}/items/{itemID}/abort-checkin")]
        public IHttpActionResult AbortCheckin(string projectID, int itemID)
        {
            Core.Utilities.Collaboration.ProjectPermissionType[] userPermissionLevel =
            {
                Core.Utilities.Collaboration.ProjectPermissionType.AddItems,
                Core.Utilities.Collaboration.ProjectPermissionType.ReviseFiles,
                Core.Utilities.Collaboration.ProjectPermissionType.ReviseFiles
            };
            AbortS3CheckinProjectFileRequest input = new AbortS3CheckinProjectFileRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID
            };
            Execute<StudioOperationAbortS3CheckinProjectFile, AbortS3CheckinProjectFileRequest>(input, userPermissionLevel);
            return Ok();
        }

        /// <summary>
        /// Starts a server-side check-in driven by a session document; CheckinUserID and DocumentID
        /// come from the body, and the result is ignored.
        /// </summary>
        [Route("{projectID}/items/{itemID}/begin-server-checkin-from-session")]
        [HttpPost]
        public IHttpActionResult BeginServerCheckin(string projectID, int itemID, [FromBody] BeginServerCheckinFromSessionDto value)
        {
            // Unlike the other begin steps, this one uses Execute's single-argument overload and
            // returns no credentials, only 200 OK.
            BeginServerCheckinRequest input = new BeginServerCheckinRequest
            {
                CheckinUserID = value.CheckinUserID,
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                DocumentID = value.DocumentID
            };
            Execute<StudioOperationBeginServerCheckin, BeginServerCheckinRequest>(input);
            return Ok();
        }

        /// <summary>
        /// Completes a session-based check-in from a temporary S3 bucket and key, waiting for the
        /// server-side work to finish before answering.
        /// </summary>
        [Route("{projectID}/items/{itemID}/confirm-server-checkin-from-session")]
        [HttpPost]
        public IHttpActionResult ConfirmServerCheckin(string projectID, int itemID, [FromBody] CheckinProjectItemFromSessionDto value)
        {
            // This confirm step passes a two-entry permission array, AddItems and ReviseFiles, to
            // Execute.
            Core.Utilities.Collaboration.ProjectPermissionType[] userPermissionLevel =
            {
                Core.Utilities.Collaboration.ProjectPermissionType.AddItems,
                Core.Utilities.Collaboration.ProjectPermissionType.ReviseFiles
            };
            // The callback and state are null, so nothing is notified on completion; the caller
            // learns of completion only by waiting on the handle below.
            System.AsyncCallback emptyCallback = null;
            object emptyState = null;
            // A fresh CopyProjectFileAsyncResult is built per request and handed to the operation
            // through ClientAsyncResult; the constructor's numeric arguments are passed as they
            // stand.
            Data.CopyProjectFileAsyncResult clientResult = new CopyProjectFileAsyncResult(-1, 0, emptyCallback, emptyState);
            ConfirmS3ServerCheckinRequest input = new ConfirmS3ServerCheckinRequest
            {
                UserID = value.UserID,
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                DocumentID = value.DocumentID,
                TempFileBucket = value.TempFileBucket,
                TempFileKey = value.TempFileKey,
                Comment = value.Comment ?? string.Empty,
                CRC = value.CRC,
                Size = value.Size,
                ClientAsyncResult = clientResult
            };
            // The as cast yields null if Execute returns a different response type, and
            // output?.Value then gives a null asyncResult.
            var output = Execute<StudioOperationConfirmS3ServerCheckin, ConfirmS3ServerCheckinRequest>(input, userPermissionLevel) as BasicStudioResponse<System.IAsyncResult>;
            System.IAsyncResult asyncResult = output?.Value;
            // WaitOne blocks the request thread until the operation signals the wait handle, so
            // the response is sent only after the server-side check-in has finished.
            asyncResult.AsyncWaitHandle.WaitOne();

            // The completed result is cast back to CopyProjectFileAsyncResult to read its
            // ErrorCode, which the base class helper EnsureSuccessErrorCode then inspects before
            // Ok is returned.
            Data.CopyProjectFileAsyncResult finalAsyncResult = asyncResult as Data.CopyProjectFileAsyncResult;
            EnsureSuccessErrorCode(finalAsyncResult.ErrorCode);
            return Ok();
        }

        /// <summary>
        /// Cancels a session-based check-in for the given user; it takes CheckinUserID from the
        /// body like begin-server-checkin does.
        /// </summary>
        [Route("{projectID}/items/{itemID}/abort-server-checkin-from-session")]
        [HttpPost]
        public IHttpActionResult AbortServerCheckin(string projectID, int itemID, [FromBody] AbortServerCheckinFromSessionDto value)
        {
            AbortServerCheckinFromSessionRequest input = new AbortServerCheckinFromSessionRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                CheckinUserID = value.CheckinUserID
            };
            Execute<StudioOperationAbortServerCheckinFromSession, AbortServerCheckinFromSessionRequest>(input);
            return Ok();
        }

        /// <summary>
        /// Reverses a checkout of the item; the route uses {id} and the request fills ProjectItemID
        /// from it.
        /// </summary>
        [HttpPost]
        [Route("{projectID}/items/{id}/undo-checkout")]
        public IHttpActionResult UndoCheckout(string projectID, int id)
        {
            UndoProjectItemCheckoutRequest input = new UndoProjectItemCheckoutRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id
            };
            Execute<StudioOperationUndoProjectItemCheckout, UndoProjectItemCheckoutRequest>(input);
            return Ok();
        }


        /// <summary>
        /// Creates a folder under ParentFolderID and returns its new item ID, taken directly from
        /// the operation's integer result.
        /// </summary>
        [HttpPost]
        [Route("{projectID}/items/create-folder")]
        public CreateProjectItemResponseDto CreateFolder(string projectID, [FromBody] ProjectFolderCreateDto value)
        {
            CreateProjectFolderRequest input = new CreateProjectFolderRequest
            {
                PublicProjectID = projectID,
                ParentFolderID = value.ParentFolderID,
                FolderName = value.FolderName,
                Comment = value.Comment ?? string.Empty
            };
            // A BasicStudioResponse<int> is expected here; any other result, including null, makes
            // the action return null.
            if (Execute<StudioOperationCreateProjectFolder, CreateProjectFolderRequest>(input) is BasicStudioResponse<int> output)
            {
                CreateProjectItemResponseDto res = new CreateProjectItemResponseDto()
                {
                    ProjectItemID = output.Value
                };
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// DELETE on the same route template that GET uses for item info; the HTTP verb attribute
        /// decides which action runs.
        /// </summary>
        [HttpDelete]
        [Route("{projectID}/items/{id}")]
        public IHttpActionResult DeleteItem(string projectID, int id)
        {
            DeleteProjectItemRequest input = new DeleteProjectItemRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id
            };
            Execute<StudioOperationDeleteProjectItem, DeleteProjectItemRequest>(input);
            return Ok();
        }

        /// <summary>
        /// sessionID is not in the route template, so Web API binds it from the query string.
        /// </summary>
        [Route("{projectID}/items/{itemID}/checkout-to-session")]
        [HttpPost]
        public CheckoutProjectFileToSessionResponseDto CheckoutToSession(string projectID, int itemID, string sessionID)
        {
            CheckoutProjectFileToSessionRequest input = new CheckoutProjectFileToSessionRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                PublicSessionID = sessionID
            };
            // Only the first session document is converted, so a successful result must contain at
            // least one.
            if (Execute<StudioOperationCheckoutProjectFileToSession, CheckoutProjectFileToSessionRequest>(input) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                var res = dtoConverter.Convert<CheckoutProjectFileToSessionResponseDto>(output.Value.SessionDocuments[0]);
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// PUT with the item's revision number, tile manifest URL, render state and the new and
        /// previous tile revisions, all forwarded unchanged from the body.
        /// </summary>
        [Route("{projectID}/items/{itemID}/tile-update")]
        [HttpPut]
        public IHttpActionResult PutTileDataUpdate(string projectID, int itemID, [FromBody] ProjectItemTileDataDto value)
        {
            UpdateS3ProjectItemTileDataRequest input = new UpdateS3ProjectItemTileDataRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                ProjectItemRevisionNumber = value.RevisionNumber,
                TileManifestURL = value.TileManifestURL,
                TileRenderState = value.TileRenderState,
                NewTileRevision = value.NewTileRevision,
                PreviousTileRevision = value.PreviousTileRevision
            };
            Execute<StudioOperationUpdateS3ProjectItemTileData, UpdateS3ProjectItemTileDataRequest>(input);
            return Ok();
        }

        /// <summary>
        /// Lists every history entry of the item; the Select maps each one through dtoConverter, so
        /// the list keeps the operation's order and count.
        /// </summary>
        [Route("{projectID}/items/{id}/history")]
        [HttpGet]
        public List<GetProjectItemHistoryResponseDto> GetHistory(string projectID, int id)
        {
            GetProjectItemHistoryRequest input = new GetProjectItemHistoryRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id
            };
            // An empty history collection gives an empty list, while a failed pattern match gives
            // null, so callers can tell the two apart.
            if (Execute<StudioOperationGetProjectItemHistory, GetProjectItemHistoryRequest>(input) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                List<GetProjectItemHistoryResponseDto> res = output.Value.ProjectItemHistories.Select(p => {
                    return dtoConverter.Convert<GetProjectItemHistoryResponseDto>(p);
                }).ToList();
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Overload of GetHistory told apart by its route; it returns download credentials for one
        /// revision instead of the history list.
        /// </summary>
        [Route("{projectID}/items/{itemID}/history/{revisionID}/content")]
        [HttpGet]
        public DownloadFileCredentialsResponseDto GetHistory(string projectID, int itemID, int revisionID)
        {
            DownloadS3ProjectFileVersionRequest input = new DownloadS3ProjectFileVersionRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                RevisionID = revisionID
            };
            // The first access key and first S3 object are returned for the requested revision, so
            // both must be present on success.
            if (Execute<StudioOperationDownloadS3ProjectFileVersion, DownloadS3ProjectFileVersionRequest>(input) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                return new DownloadFileCredentialsResponseDto
                {
                    AccessKey = dtoConverter.Convert<AWSAccessKeyDto>(output.Value.AWSAccessKeys[0]),
                    S3Object = dtoConverter.Convert<S3ObjectDto>(output.Value.S3Objects[0])
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns S3 download credentials for the current file, in contrast to the content routes
        /// below, which send the file bytes through this API.
        /// </summary>
        [HttpGet]
        [Route("{projectID}/items/{itemID}/s3-content")]
        public DownloadFileCredentialsResponseDto GetFile(string projectID, int itemID)
        {
            DownloadS3ProjectFileRequest input = new DownloadS3ProjectFileRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID
            };
            if (Execute<StudioOperationDownloadS3ProjectFile, DownloadS3ProjectFileRequest>(input) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                return new DownloadFileCredentialsResponseDto
                {
                    AccessKey = dtoConverter.Convert<AWSAccessKeyDto>(output.Value.AWSAccessKeys[0]),
                    S3Object = dtoConverter.Convert<S3ObjectDto>(output.Value.S3Objects[0])
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The path comes from the query string and is decoded with RestStringEncoding before
        /// lookup; the response carries only the item ID.
        /// </summary>
        [HttpGet]
        [Route("{projectID}/items")]
        public ProjectItemIDResponseDto GetItemFromPath(string projectID, string path)
        {
            GetProjectItemIDFromPathRequest input = new GetProjectItemIDFromPathRequest
            {
                PublicProjectID = projectID,
                ProjectItemPath = RestStringEncoding.RestStringDecode(path)
            };
            if (Execute<StudioOperationGetProjectItemIDFromPath, GetProjectItemIDFromPathRequest>(input) is BasicStudioResponse<int> output)
            {
                var res = new ProjectItemIDResponseDto()
                {
                    ProjectItemID = output.Value
                };
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// revisionID is bound from the query string, and the operation's integer result is
        /// returned as the new history entry ID.
        /// </summary>
        [Route("{projectID}/items/{itemID}/restore")]
        [HttpPost]
        public HistoryIDResponseDto Restore(string projectID, int itemID, int revisionID)
        {
            RestoreProjectFileVersionRequest input = new RestoreProjectFileVersionRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                RevisionID = revisionID
            };
            // Without an else branch, control falls through to return null whenever the result is
            // not a BasicStudioResponse<int>.
            if (Execute<StudioOperationRestoreProjectFileVersion, RestoreProjectFileVersionRequest>(input) is BasicStudioResponse<int> output)
            {
                var res = new HistoryIDResponseDto()
                {
                    ProjectItemHistoryID = output.Value
                };
                return res;
            }
            return null;
        }

        /// <summary>
        /// This overload of ConfirmCheckin is reached only through the move route; it sends the
        /// destination folder and new name to the subtree move operation.
        /// </summary>
        [Route("{projectID}/items/{itemID}/move")]
        [HttpPost]
        public IHttpActionResult ConfirmCheckin(string projectID, int itemID, [FromBody] MoveProjectSubtreeDto value)
        {
            MoveProjectSubtreeRequest input = new MoveProjectSubtreeRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = itemID,
                DestinationFolderID = value.DestinationFolderID,
                NewItemName = value.NewItemName
            };
            Execute<StudioOperationMoveProjectSubtree, MoveProjectSubtreeRequest>(input);
            return Ok();
        }

        /// <summary>
        /// recursive is a required query string value; it is forwarded so the operation decides
        /// whether nested contents are included.
        /// </summary>
        [HttpGet]
        [Route("{projectID}/items/{itemID}/folder-contents")]
        public ProjectFolderResponseDto GetContents(string projectID, int itemID, bool recursive)
        {
            // The start and end log lines bracket the REST call, and the end line is written only
            // on the successful path.
            log.InfoFormat("\n------------<<<<<<<<<<<<<<<<<<>>>>>>>>>>>>>>>>>>>--------------" + "\nListProjectFolderContents RESTStart");
            ListProjectFolderContentsRequest input = new ListProjectFolderContentsRequest
            {
                PublicProjectID = projectID,
                FolderItemID = itemID,
                Recursive = recursive
            };
            if (Execute<StudioOperationListProjectFolderContents, ListProjectFolderContentsRequest>(input) is BasicStudioResponse<MirilixCollaborationResponse> output)
            {
                // Files and folders are converted into two separate lists on one folder DTO; an
                // empty collection becomes an empty list.
                var res = new ProjectFolderResponseDto();
                res.ProjectFiles = output.Value.ProjectFiles.Select(p => {
                    return dtoConverter.Convert<ProjectItemResponseDto>(p);
                }).ToList();
                res.ProjectFolders = output.Value.ProjectFolders.Select(p => {
                    return dtoConverter.Convert<ProjectFolderResponseDto>(p);
                }).ToList();
                log.InfoFormat("\n------------<<<<<<<<<<<<<<<<<<>>>>>>>>>>>>>>>>>>>--------------" + "\nListProjectFolderContents RESTEnd");
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Renames an item through PUT; the new name is read from the body's lower-case newName
        /// member.
        /// </summary>
        [Route("{projectID}/items/{id}/rename")]
        [HttpPut]
        public IHttpActionResult Post(string projectID, int id, [FromBody]NameChangeDto value)
        {
            RenameProjectItemRequest input = new RenameProjectItemRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id,
                NewName = value.newName
            };
            Execute<StudioOperationRenameProjectItem, RenameProjectItemRequest>(input);
            return Ok();
        }

        /// <summary>
        /// Copies a file to another folder under a new name and, like confirm-server-checkin, waits
        /// for completion before answering.
        /// </summary>
        [Route("{projectID}/items/{id}/copy")]
        [HttpPost]
        public ProjectItemIDResponseDto Copy(string projectID, int id, [FromBody] RenameProjectFileDto value)
        {
            System.AsyncCallback emptyCallback = null;
            object emptyState = null;
            // As in server check-in, a fresh async result with null callback and state is passed
            // in and waited on below.
            Data.CopyProjectFileAsyncResult clientResult = new CopyProjectFileAsyncResult(-1, 0, emptyCallback, emptyState);

            BeginCopyProjectFileRequest input = new BeginCopyProjectFileRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id,
                DestinationFolderID = value.DestinationFolderID,
                NewFileName = value.NewFileName,
                ClientAsyncResult = clientResult
            };
            var output = Execute<StudioOperationBeginCopyProjectFile, BeginCopyProjectFileRequest>(input) as BasicStudioResponse<System.IAsyncResult>;
            System.IAsyncResult asyncResult = output?.Value;
            // The request thread blocks here until the copy signals completion, so the new item ID
            // is ready when read.
            asyncResult.AsyncWaitHandle.WaitOne();

            Data.CopyProjectFileAsyncResult finalAsyncResult = asyncResult as Data.CopyProjectFileAsyncResult;
            // The error code is checked before NewProjectItemID is read, so the ID is only
            // returned once EnsureSuccessErrorCode has returned normally.
            EnsureSuccessErrorCode(finalAsyncResult.ErrorCode);
            return new ProjectItemIDResponseDto
            {
                ProjectItemID = finalAsyncResult.NewProjectItemID
            };
        }

        /// <summary>
        /// Reads a multipart request whose parts yield the upload DTO and the file bytes, then
        /// stores the whole file as a byte array Blob.
        /// </summary>
        [Route("{projectID}/items/upload")]
        [HttpPost]
        public async Task<UploadProjectFileResponseDto> UploadProjectFile(string projectID)
        {
            // Item1 is the parsed DTO and Item2 the file content; the entire file is held in
            // memory before Execute runs.
            var res = await ReadMultipartContent<UploadProjectFileDto>(Request);
            var dto = res.Item1;
            var fileBytes = res.Item2;
            UploadProjectFileRequest input = new UploadProjectFileRequest
            {
                PublicProjectID = projectID,
                DestinationFolderID = dto.DestinationFolderID,
                Blob = fileBytes,
                FileName = dto.FileName,
                CRC = dto.CRC,
                Comment = dto.Comment ?? string.Empty
            };
            // The operation's integer result becomes ProjectItemID; any other result type makes
            // the action return null.
            if (Execute<StudioOperationUploadProjectFile, UploadProjectFileRequest>(input) is BasicStudioResponse<int> output)
            {
                var result = new UploadProjectFileResponseDto
                {
                    ProjectItemID = output.Value
                };
                return result;
            }
            return null;
        }

        /// <summary>
        /// Stream-based check-in: the file part is passed on as a stream instead of a byte array,
        /// so the body is not buffered here.
        /// </summary>
        [Route("{projectID}/items/{id}/checkin")]
        [HttpPost]
        public async Task Checkin(string projectID, int id)
        {
            // Item1 is the metadata DTO and Item2 the file stream; res.Item1.CRC below reads the
            // same DTO as dto.
            var res = await ReadMultipartContentStream<CheckinProjectFileDto>(Request);
            var dto = res.Item1;
            var fileStream = res.Item2;
            CheckinProjectFileStreamRequest input = new CheckinProjectFileStreamRequest
            {
                PublicProjectID = projectID,
                ProjectItemID = id,
                CRC = res.Item1.CRC, 
                Comment = dto.Comment ?? string.Empty, 
                InputStream = fileStream
            };

            // The action returns a plain Task, so Web API answers 204 No Content once Execute
            // finishes without throwing.
            Execute<StudioOperationCheckinProjectFileStream, CheckinProjectFileStreamRequest>(input);
        }

        /// <summary>
        /// The stream query flag picks between a streamed response and one built from a full byte
        /// array; it defaults to false.
        /// </summary>
        [Route("{projectID}/items/{id}/content")]
        [HttpGet]
        public HttpResponseMessage GetFile(string projectID, int id, bool stream = false)
        {
            if (stream)
            {
                DownloadProjectFileStreamRequest input = new DownloadProjectFileStreamRequest
                {
                    PublicProjectID = projectID,
                    ProjectItemID = id
                };
                // StreamContent reads from the returned stream as the response is written, so the
                // file is not copied into memory here.
                var output = Execute<StudioOperationDownloadProjectFileStream, DownloadProjectFileStreamRequest>(input) as BasicStudioResponse<Stream>;
                var result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StreamContent(output.Value) };
                return result;
            }
            else
            {
                DownloadProjectFileRequest input = new DownloadProjectFileRequest
                {
                    PublicProjectID = projectID,
                    ProjectItemID = id
                };
                // Without stream, the whole file arrives as a byte array and is wrapped in
                // ByteArrayContent; no content type header is set in either branch.
                var output = Execute<StudioOperationDownloadProjectFile, DownloadProjectFileRequest>(input) as BasicStudioResponse<byte[]>;
                var result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(output.Value) };
                return result;
            }
        }

        /// <summary>
        /// Same stream or buffered choice as the current-content route, applied to one revision of
        /// the item.
        /// </summary>
        [Route("{projectID}/items/{id}/version/{revisionID}/content")]
        [HttpGet]
        public HttpResponseMessage GetFile(string projectID, int id, int revisionID, bool stream = false)
        {
            if (stream)
            {
                DownloadProjectFileVersionStreamRequest input = new DownloadProjectFileVersionStreamRequest
                {
                    PublicProjectID = projectID,
                    ProjectItemID = id,
                    RevisionID = revisionID
                };
                // The revision's stream is handed straight to StreamContent, and the response
                // reads it while being sent.
                var output = Execute<StudioOperationDownloadProjectFileVersionStream, DownloadProjectFileVersionStreamRequest>(input) as BasicStudioResponse<Stream>;
                var result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StreamContent(output.Value) };
                return result;
            }
            else
            {
                DownloadProjectFileVersionRequest input = new DownloadProjectFileVersionRequest
                {
                    PublicProjectID = projectID,
                    ProjectItemID = id,
                    RevisionID = revisionID
                };
                // The buffered branch loads the entire revision into memory before responding with
                // 200 OK.
                var output = Execute<StudioOperationDownloadProjectFileVersion, DownloadProjectFileVersionRequest>(input) as BasicStudioResponse<byte[]>;
                var result = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(output.Value) };
                return result;
            }
        }
    }
}
