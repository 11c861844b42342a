/*
 * Groups the user, project, document, page and markup ids of a drawing markup; nothing is
 * validated, and every property stays settable after construction, so any part can be null or be
 * changed later.
 */
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    public class DrawingMarkupId
    {
        public DrawingMarkupId(string userId, string projectId, string documentId, string pageId, string id)
        {
            StudioUserId = userId;
            ProjectId = projectId;
            DocumentId = documentId;
            PageId = pageId;
            Id = id;
        }

        public string StudioUserId { get; set; }

        public string PageId { get; set; }

        public string DocumentId { get; set; }

        public string ProjectId { get; set; }

        public string Id { get; set; }
    }
}
