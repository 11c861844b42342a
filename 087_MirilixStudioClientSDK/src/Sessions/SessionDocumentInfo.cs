using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A session document's key together with the server's data for it, as the document state
    /// holds them, and what is being transferred for it on this client.
    /// </summary>
    public class SessionDocumentInfo
    {
        public SessionDocumentDto data;
        public StudioSessionDocumentId id;

        /// <summary>
        /// The upload of a document still waiting to reach the server; null otherwise.
        /// </summary>
        public ISessionDocumentUploadOperation uploadOperation;

        public SessionDocumentInfo(StudioSessionDocumentId id, SessionDocumentDto data)
        {
            this.id = id;
            this.data = data;
        }

        /// <summary>
        /// What is being transferred for the document now (None when nothing is).
        /// </summary>
        public DocumentTransferNameEnum TransferName { get; private set; } = DocumentTransferNameEnum.None;

        public void SetTransferName(DocumentTransferNameEnum transferName)
        {
            TransferName = transferName;
        }
    }
}
