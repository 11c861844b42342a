using Mirilix.Core.Utilities.Collaboration;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Security.Cryptography;
using Mirilix.Studio.Data.EntityModel;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using User = Mirilix.Studio.Data.EntityModel.User;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Web;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for copying one project file into a live review session.
    /// </summary>
    public class CheckoutProjectFileToSessionRequest
    {
        public string UserToken { get; set; }

        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }
        public string PublicSessionID { get; set; }
    }

    public partial class StudioOperationCheckoutProjectFileToSession : AStudioOperation<CheckoutProjectFileToSessionRequest>
    {
        public StudioOperationCheckoutProjectFileToSession(StudioOperationParams<CheckoutProjectFileToSessionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<MirilixCollaborationResponse>(puddle_CheckoutProjectItemToSession());
        }

        /// <summary>
        /// Checks the project file out into the session: the caller needs access to both, ReviseFiles
        /// or FullControl and write access to the item's folder. The item is locked to the caller,
        /// a session document is made from its content and tied to the lock, and the document is
        /// returned. A session that already has a document of that name fails with
        /// ERROR_C_DOCUMENT_EXISTS.
        /// </summary>
        private MirilixCollaborationResponse puddle_CheckoutProjectItemToSession()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            EntityModel.Project project = StudioUtilities.GetProject(DbContext, this.Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);
            Session session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project) || !StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (puddle_SessionHasDocumentNamed(DbContext, session, projectItem.Name))
                throw new StudioException(CErrorCodes.ERROR_C_DOCUMENT_EXISTS);

            using (var transaction = StudioUtilities.CreateTransactionScope())
            {
                StudioUtilities.NoteProjectActivity(this.DbContext, project);
                ProjectItemLock projectItemLock = StudioUtilities.AcquireProjectItemLock(this.DbContext, projectItem, user);

                Document document = puddle_CreateDocumentEntityFromFile(projectItem, projectItem.ProjectItemContent, projectItem.ProjectItemS3Content, session, user);
                DbContext.Documents.Add(document);
                projectItemLock.Document = document;
                DbContext.SaveChanges();

                if (projectItem.ProjectItemS3Content != null)
                    puddle_WriteSessionDocumentToS3(projectItem, projectItem.ProjectItemS3Content, document);

                transaction.Complete();
                return puddle_CreateResponseFromDocument(document);
            }
        }

        /// <summary>
        /// Checks to see if a document with the same name has been checked into the session.  This is for client compatibility.
        /// </summary>
        private bool puddle_SessionHasDocumentNamed(StudioDbContext DbContext, Session session, string documentName)
        {
            // Only documents with status 0 or 5 count as present, so the name check matches both
            // complete documents and ones still waiting for content.
            IQueryable<Document>
                documentWithNameExists =
                    from d in DbContext.Documents
                    where d.Session.SessionID == session.SessionID &&
                          d.Name == documentName &&
                          new int[] { 0, 5 }.Contains(d.Status)
                    select d;

            // FirstOrDefault stops at the first match; an empty result means the name is free.
            return documentWithNameExists.FirstOrDefault() != null;
        }

        /// <summary>
        /// Creates the database object representing the s3 content.
        /// </summary>
        private Document puddle_CreateDocumentEntityFromS3(ProjectItem projectItem, ProjectItemS3Content projectItemContent, Session session, User user)
        {
            // Status 5 with a null blob marks a document whose content lives in cloud storage and
            // has not been confirmed yet.
            Document document = new Document
            {
                Blob = null, /* We don't keep the blob in the db anymore, since it's in s3 */
                CRC = projectItemContent.CRC.ToString(), /* The CRC in the document entity is treated as a string for some reason.  See Document.proto. */
                Location = DocumentUtils.LOCATION_CS_AWS, /* Save the client sessions location in s3 */
                Name = projectItem.Name,
                Session = session,
                Size = (int)projectItemContent.Size,
                Status = 5, /* Prep for the future content check-in */
                Source = DocumentUtils.SOURCE_CLIENT_SESSION, /* No reference in ADD, so put in source for traceability */
                User = user /* The user that is checking in the document */
            };
            return document;
        }

        /// <summary>
        /// Creates the database object representing the SQL EDMX content.
        /// </summary>
        private Document puddle_CreateDocumentEntityFromEDMX(ProjectItem projectItem, ProjectItemContent projectItemContent, Session session, User user)
        {
            // Status 0 marks the document complete because the blob is copied straight from the
            // database content.
            Document document = new Document
            {
                Blob = projectItemContent.Blob,
                CRC = projectItemContent.CRC.ToString(), /* The CRC in the document entity is treated as a string for some reason.  See Document.proto. */
                Location = DocumentUtils.LOCATION_DB, /* Save the client sessions location in the database */
                Name = projectItem.Name,
                Session = session,
                Size = (int)projectItemContent.Size,
                Status = 0, /* Complete, since we have the blob now */
                Source = DocumentUtils.SOURCE_CLIENT_SESSION, /* No reference in ADD, so put in source for traceability */
                User = user /* The user that is checking in the document */
            };
            return document;
        }

        /// <summary>
        /// Inspects the provided arguements to determine the content mode.  It then creates an appropriate document.
        /// based on the document mode.
        /// </summary>
        private Document puddle_CreateDocumentEntityFromFile(ProjectItem projectItem, ProjectItemContent projectItemContent, ProjectItemS3Content projectItemS3Content, Session session, User user)
        {
            // Cloud-storage content takes priority when both sources are present; with neither,
            // the request is rejected as missing arguments.
            if (projectItemS3Content != null)
                return puddle_CreateDocumentEntityFromS3(projectItem, projectItemS3Content, session, user);
            else if (projectItemContent != null)
                return puddle_CreateDocumentEntityFromEDMX(projectItem, projectItemContent, session, user);
            else
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
        }

        /// <summary>
        /// When the session objects are complete, fill in its associated s3 object
        /// </summary>
        private void puddle_WriteSessionDocumentToS3(ProjectItem projectItem, ProjectItemS3Content projectItemS3Content, Document document)
        {
            // Any path that reaches this call fails, so documents built from cloud-storage content
            // are never written back here.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// A simplified version of the document.  This object does not require encapsulation in a server process.
        /// </summary>
        private MirilixCollaborationResponse puddle_CreateResponseFromDocument(Document document)
        {
            // Each call holds exactly one session document, mirrored from the entity; Status is
            // cast straight to DocumentStatus, so the stored integers must match that enum.
            MirilixCollaborationResponse response = new MirilixCollaborationResponse();

            response.SessionDocuments.Add(new SessionDocument
            {
                CRC = document.CRC,
                Created = document.Created,
                DocumentID = document.DocumentID,
                Guid = document.Guid,
                Location = document.Location,
                Name = document.Name,
                Size = document.Size,
                Source = document.Source,
                Status = (DocumentStatus)document.Status,
                Uploaded = document.Uploaded
            });
            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
