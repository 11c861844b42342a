// Stand-in for the SharePoint client object model's ClientContext (Microsoft.SharePoint.Client): the package registry
// reached here does not serve it. Only the members that 100's SharePoint document store calls. Loads are recorded, and
// ExecuteQuery refuses: no request is sent, so the caller's error path runs as for a site that cannot be reached.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Microsoft.SharePoint.Client
{
    public class ClientContext : IDisposable
    {
        private readonly List<object> _pendingLoads = new List<object>();

        public ClientContext(string webFullUrl)
        {
            if (webFullUrl == null)
                throw new ArgumentNullException(nameof(webFullUrl));
            Url = webFullUrl;
            Web = new Web(this);
            RequestTimeout = 180000;
        }

        public ClientContext(Uri webFullUrl)
            : this(webFullUrl?.AbsoluteUri)
        {
        }

        /// <summary>The site's URL that the context was made for.</summary>
        public string Url { get; }

        public Web Web { get; }

        /// <summary>Milliseconds a request may take (180000 unless set).</summary>
        public int RequestTimeout { get; set; }

        /// <summary>The server's version, known only after a query has run; null before.</summary>
        public Version ServerVersion { get; private set; }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            if (clientObject == null)
                throw new ArgumentNullException(nameof(clientObject));
            _pendingLoads.Add(clientObject);
        }

        /// <summary>
        /// Sends the queued loads and calls. The client runtime is not installed here, so nothing is sent: the queue
        /// is dropped and a ClientRequestException says why.
        /// </summary>
        public void ExecuteQuery()
        {
            _pendingLoads.Clear();
            throw new ClientRequestException("The SharePoint client runtime is not available; no request was sent to " + Url + ".");
        }

        public void Dispose()
        {
            _pendingLoads.Clear();
        }
    }

    /// <summary>An object of the client model, bound to the context that loads it.</summary>
    public abstract class ClientObject
    {
        protected ClientObject(ClientContext context)
        {
            Context = context;
        }

        public ClientContext Context { get; }
    }

    /// <summary>The result of a call that ExecuteQuery fills in.</summary>
    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    /// <summary>A request that could not be sent or whose answer could not be read.</summary>
    public class ClientRequestException : Exception
    {
        public ClientRequestException(string message) : base(message)
        {
        }
    }

    /// <summary>An error that the server answered with.</summary>
    public class ServerException : Exception
    {
        public ServerException(string message, int serverErrorCode, string serverErrorTypeName) : base(message)
        {
            ServerErrorCode = serverErrorCode;
            ServerErrorTypeName = serverErrorTypeName;
        }

        public int ServerErrorCode { get; }

        public string ServerErrorTypeName { get; }
    }
}
