/*
 * Bundles a typed request with the caller's context (user agent, client IP, identity, language and
 * request URI), so an operation receives everything through one object. Every property is a plain
 * get/set with no checks, so any of them may be null. The copy operation hands the same instance
 * to a second operation, which then shares this request and context.
 */
using System.Security.Principal;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Base class for parameters that are passed to static instances of StudioOperation.
    /// </summary>
    public class StudioOperationParams<TRequest> : IStudioOperationMetadata
    {
        private TRequest _request;

        /// <summary>
        /// Holds the operation-specific request, such as a BeginCopyProjectFileRequest, whose
        /// fields the operation reads.
        /// </summary>
        public TRequest Request
        {
            get
            {
                return _request;
            }
            set
            {
                _request = value;
            }
        }

        private string _userAgent;

        public string UserAgent
        {
            get
            {
                return _userAgent;
            }
            set
            {
                _userAgent = value;
            }
        }

        private string _clientIP;

        public string ClientIP
        {
            get
            {
                return _clientIP;
            }
            set
            {
                _clientIP = value;
            }
        }

        private IIdentity _identity;

        public IIdentity Identity
        {
            get
            {
                return _identity;
            }
            set
            {
                _identity = value;
            }
        }

        private string _language;

        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
            }
        }

        private string _requestUri;

        public string RequestUri
        {
            get
            {
                return _requestUri;
            }
            set
            {
                _requestUri = value;
            }
        }
    }
}
