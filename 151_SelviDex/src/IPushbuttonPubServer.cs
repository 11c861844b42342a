namespace SelviDex
{
    /// <summary>
    /// Callback from the remote application to communicate with the plug-in
    /// </summary>
    public interface IPushbuttonPubServer
    {
        /// <summary>
        /// appName identifies the calling application that shares its PushbuttonPub.
        /// </summary>
        void SharePub(PushbuttonPub pRemotePub, string appName);
    }
}
