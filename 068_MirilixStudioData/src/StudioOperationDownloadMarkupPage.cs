using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Downloads a page of a document's markups with their content: the live markups after the
    /// request's markup ID, in ID order, at most count of them.
    /// </summary>
    public class StudioOperationDownloadMarkupPage : AStudioOperation<DownloadMarkupPageRequest>
    {
        public StudioOperationDownloadMarkupPage(StudioOperationParams<DownloadMarkupPageRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<MirilixCollaborationResponse>(DownloadMarkupPage());
        }

        private MirilixCollaborationResponse DownloadMarkupPage()
        {
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            var document = StudioUtilities.GetSessionDocument(this.DbContext, this.Request.DocumentID);
            var session = document.Session;

            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            var page = this.DbContext.Markups.AsNoTracking()
                .Where(m => m.Document.DocumentID == this.Request.DocumentID && (int)m.Status == (int)MarkupStatus.Active && m.MarkupID > this.Request.FromID)
                .OrderBy(m => m.MarkupID);
            var markups = (this.Request.count.HasValue ? page.Take(this.Request.count.Value) : page).ToList();

            return new MirilixCollaborationResponse()
            {
                Markups = markups.Select(m => new ResponseObjects.Markup()
                {
                    MarkupID = m.MarkupID,
                    Size = m.Size,
                    CRC = m.CRC,
                    Modified = m.Modified,
                    UserID = m.UserID,
                    PageNumber = m.PageNumber,
                    Type = m.Type,
                    ResourceCount = m.ResourceCount,
                    ResourceSize = m.ResourcesSize,
                    SortKey = m.SortKey,
                    Popup = m.Popup,
                    Blob = m.Blob == null ? null : Convert.ToBase64String(m.Blob),
                    MarkupResources = m.MarkupResources.Select(r => new ResponseObjects.MarkupResource()
                    {
                        CRC = r.CRC,
                        DocumentID = r.DocumentID,
                        MarkupID = r.MarkupID,
                        MarkupResourceID = r.MarkupResourceID,
                        Modified = r.Modified.Ticks,
                        Name = r.Name,
                        Size = r.Size,
                        UserID = r.UserID
                    }).ToList()
                }).ToList()
            };
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
