    /*
     * Declares the ISessionMarkupUploadOperation implementation type, which has no members of its
     * own.
     */
    namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
    {
        public class BatchSessionMarkupUploadOperation : ISessionMarkupUploadOperation
        {
        }
    }
