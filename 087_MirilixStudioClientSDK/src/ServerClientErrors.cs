namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Error codes the client raises itself about the server it talks to.
    /// </summary>
    public static class ServerClientErrors
    {
        /// <summary>
        /// The server's type or version is missing, or older than the client supports.
        /// </summary>
        public const int IncompatibleServerVersion = CErrorCodes.ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT;
    }
}
