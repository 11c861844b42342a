using System.Collections.Generic;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Studio.Client.SDK
{
    public partial class AuthenticatedStudioConnection
    {
        /// <summary>
        /// The chat posted with a batch of markups: its text and where in the document it points.
        /// </summary>
        public class ChatData
        {
            public string Message { get; set; }
            public string PagePosition { get; set; }
            public string ThreeDPosition { get; set; }
        }

        /// <summary>
        /// A batch of markups uploaded to one session document in one request, with the chat
        /// that tells the attendees of it. With ErrorOnDocumentDeleted the server refuses the
        /// batch when the document was deleted meanwhile.
        /// </summary>
        public class UploadMarkupBatchArgs
        {
            public ChatData Chat { get; set; }
            public StudioSessionDocumentId DocumentId { get; set; }
            public List<UploadMarkupParams> Markups { get; set; }
            public bool ErrorOnDocumentDeleted { get; set; }
        }
    }
}
