namespace Mirilix.Studio
{
    /// <summary>
    /// Common constant values used throughout the Enterprise Server project
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The default database name for the Enterprise SQL Database
        /// </summary>
        public const string DEFAULT_DATABASE_NAME = "MirilixStudio";
        /// <summary>
        /// The default name for the cache SQL database
        /// </summary>
        public const string DEFAULT_CACHE_DATABASE_NAME = "MirilixCache";
        /// <summary>
        /// The default application pool name
        /// </summary>
        public const string DEFAULT_APPLICATION_POOL_NAME = "Mirilix Studio Application Pool";
        /// <summary>
        /// The default site name
        /// </summary>
        public const string DEFAULT_SITE_NAME = "Mirilix Studio Server";
        /// <summary>
        /// The default store and forward windows service name
        /// </summary>
        public const string DEFAULT_STUDIO_SERVICE_NAME = "MirilixStudioService";
        /// <summary>
        /// The friendly display name for the store and forward service
        /// </summary>
        public const string DEFAULT_STUDIO_SERVICE_DISPLAY_NAME = "Mirilix Studio Service";
        /// <summary>
        /// The system name of the Enterprise server job queue service
        /// </summary>
        public const string DEFAULT_JOB_QUEUE_SERVICE_NAME = "BBStudioJobQueueSvc";
        /// <summary>
        /// The default friendly name for the job queue
        /// </summary>
        public const string DEFAULT_JOB_QUEUE_SERVICE_DISPLAY_NAME = "Mirilix Studio Job Queue";
        /// <summary>
        /// The default proxy service name
        /// </summary>
        public const string DEFAULT_PROXY_SERVICE_NAME = "BBStudioProxySvc";
        /// <summary>
        /// The default display name for the proxy service
        /// </summary>
        public const string DEFAULT_PROXY_SERVICE_DISPLAY_NAME = "Mirilix Studio Proxy Service";

        /// <summary>
        /// The system name of the Enterprise server emailer service
        /// </summary>
        public const string EmailerServiceName = "BBStudioEmailerSvc";
        /// <summary>
        /// The system name of the Enterprise server job queue service
        /// </summary>
        public const string JobQueueServiceName = DEFAULT_JOB_QUEUE_SERVICE_NAME;
        /// <summary>
        /// The IIS site that hosts the server's back-end services
        /// </summary>
        public const string BackendServicesSiteName = DEFAULT_SITE_NAME;
        /// <summary>
        /// The IIS application pool that runs the portal
        /// </summary>
        public const string PortalAppPool = DEFAULT_APPLICATION_POOL_NAME;
        /// <summary>
        /// The folder under the install folder that holds the programs
        /// </summary>
        public const string BinDirectory = "Bin";

        /// <summary>
        /// The value stored in the enterprise database setup table representing the database's current version
        /// </summary>
        public const string CURRENT_DATABASE_VERSION = "Mirilix-Studio-Enterprise/3.0";

        /// <summary>
        /// The value stored in the enterprise database setup table for database version 2.3
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        public const string VERSION_230 = "Mirilix-Studio-Enterprise/2.3";

        /// <summary>
        /// The value stored in the enterprise database setup table for database version 2.0
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        public const string VERSION_200 = "Mirilix-Studio-Enterprise/2.0";
    }
}
