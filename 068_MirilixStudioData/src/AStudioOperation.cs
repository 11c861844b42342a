using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using log4net;
using System;
using System.IO;
using System.Security.Principal;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Web;

namespace Mirilix.Studio.Data
{
    public abstract class AStudioOperation<TRequest> : IStudioOperation, IClientCompatibilityGateway, IDisposable
    {
        /// <summary>
        /// Abstract method used to implement the functionality of this operation.
        /// </summary>
        public abstract StudioResponse Execute();

        /// <summary>
        /// Determines that the studio client who sent this request has a compatible version with the studio server.
        /// </summary>
        /// <param name="userAgent">The user agent which was sent with the request</param>
        /// <returns>Whether or not the server version is compatible with the client version sent in the request</returns>
        public abstract bool ValidateClientCompatibility(string userAgent);

        public object RequestForSerialization
        {
            get { return Params.Request; }
        }

        public IStudioOperationMetadata Metadata
        {
            get { return Params; }
        }

        /// <summary>
        /// Records the operation name with "Studio", up to two characters, and "Operation" removed,
        /// then falls back to Version1 when parsing the user agent gives nothing usable.
        /// </summary>
        protected AStudioOperation(StudioOperationParams<TRequest> opParams)
        {
            _performanceData = new PerformanceData("AStudioOperation", RegEx.Replace(GetType().Name, string.Empty), true);
            _performanceData.AddEntry("UserAgent", opParams.UserAgent);

            Params = opParams;

            // Version1 is the default, so a missing or unparsable user agent is still treated as
            // an older client.
            var versions = StudioServerVersions.Version1_0; // Default to a version that won't break existing code
            StudioUtilities.ParseVersionFromUserAgent(opParams.UserAgent, out versions);

            ClientStudioVersion = versions;
        }

        public void OnError()
        {
            _performanceData.RecordError();
        }
        
        protected ILog Log
        {
            get { return LogManager.GetLogger(GetType()); }
        }

        protected StudioOperationParams<TRequest> Params
        {
            get;
            private set;
        }

        protected TRequest Request
        {
            get { return Params.Request; }
        }

        protected string UserAgent
        {
            get { return Params.UserAgent; }
        }

        protected string ClientIP
        {
            get { return Params.ClientIP; }
        }

        protected IIdentity Identity
        {
            get { return Params.Identity; }
        }

        protected string Language
        {
            get { return Params.Language; }
        }
        
        protected StudioServerVersions ClientStudioVersion
        {
            get
            {
                return _clientStudioVersion;
            }
            set
            {
                _clientStudioVersion = value;
            }
        }

        /// <summary>
        /// Matches "Studio" plus up to two characters plus "Operation" in type names, for example
        /// "StudioOperation" or "StudioXOperation".
        /// </summary>
        private static readonly Regex RegEx = new Regex("Studio.{0,2}Operation", RegexOptions.Compiled);

        private readonly PerformanceData _performanceData;

        private StudioServerVersions _clientStudioVersion;
        
        private StudioDbContext _dbContext;

        /// <summary>
        /// Gets the database context for this operation.
        /// Used to conveniently access the database in implementer code.
        /// </summary>
        protected StudioDbContext DbContext
        {
            // Created lazily on first access and owned by this operation, which disposes it in
            // Dispose; a context assigned through the setter is disposed here too.
            get
            {
                if (_dbContext == null)
                {
                    _dbContext = StudioUtilities.CreateStudioDbContext();
                }

                return _dbContext;
            }
            set
            {
                _dbContext = value;
            }
        }
        
        private INotificationPublisher _notificationPublisher = null;

        /// <summary>
        /// Gets the notification publisher for this operation.
        /// </summary>
        protected INotificationPublisher NotificationPublisher
        {
            // Resolved from the container only when first needed, and a value set by a caller
            // replaces it.
            get
            {
                if (_notificationPublisher == null)
                {
                    _notificationPublisher = StudioContainer.Instance.ResolveNotificationPublisher();
                }

                return _notificationPublisher;
            }
            set
            {
                _notificationPublisher = value;
            }
        }

        private Data.RealtimeEvents.IRealtimeEventPublisher _realtimeEventPublisher = null;
        public Data.RealtimeEvents.IRealtimeEventPublisher RealtimeEventPublisher 
        {
            get
            {
                if (_realtimeEventPublisher == null)
                {
                    _realtimeEventPublisher = new Data.RealtimeEvents.RealtimeEventPublisher();
                }
                return _realtimeEventPublisher;
            }
            set
            {
                _realtimeEventPublisher = value;
            }
        }

        /// <summary>
        /// This version does no checking and always reports the server as compatible.
        /// </summary>
        protected static bool ValidateCloudServerCompatibility()
        {
            return true;
        }

        /// <summary>
        /// Used to clean up things after the chunk transfer has occurred
        /// </summary>
        /// <param name="transfer"></param>
        /// <param name="transferStream"></param>
        protected void CleanupOnRequestCompleted(Core.DownloadChunkTransfer transfer, Stream transferStream)
        {
            // Under WCF the cleanup is hooked to OperationCompleted, so the cache is wiped and the
            // stream disposed only after the response has been sent; the return keeps the
            // HttpContext path from adding a second hook.
            var operationContext = OperationContext.Current;
            if (operationContext != null)
            {
                operationContext.OperationCompleted += delegate
                {
                    transfer.WipeCache();
                    transferStream.Dispose();
                };
                return;
            }

            var httpContext = HttpContext.Current;
            if (httpContext != null)
            {
                httpContext.AddOnRequestCompleted(context =>
                {
                    transfer.WipeCache();
                    transferStream.Dispose();
                });
                return;
            }

            // When neither context exists nothing is registered, so the transfer cache and stream
            // are left open.
            Log.Error("Cannot determine wether to use OperationContext or HttpContext to clean up transfer stream.");
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed members are only touched when disposing is true; the finalizer path just marks
        /// the object disposed, and the flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_dbContext != null)
                    {
                        _dbContext.Dispose();
                    }

                    // Ending the timing here ties the recorded duration to the end of the
                    // operation's life.
                    _performanceData.End();
                }

                _disposed = true;
            }
        }

        ~AStudioOperation()
        {
            Dispose(false);
        }

        private bool _disposed = false;
        #endregion
    }
}
