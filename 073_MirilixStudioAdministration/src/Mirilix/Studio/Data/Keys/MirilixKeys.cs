namespace Mirilix.Studio.Data.Keys
{
    /// <summary>
    /// The system names of the server's Windows services
    /// </summary>
    public static class MirilixKeys
    {
        /// <summary>
        /// The job queue service
        /// </summary>
        public const string JobQueueServiceName = Constants.DEFAULT_JOB_QUEUE_SERVICE_NAME;
    }
}
