// Stand-in for the Microsoft Graph client library's client and request builders (Microsoft.Graph 4.x): the package
// registry reached here does not serve the generation they belong to. Only the builders and requests that 100's
// SharePoint Graph connection calls. Each builder extends the request URL as the library does; each request refuses:
// nothing is sent, and the task fails with a ServiceException (code "serviceNotAvailable").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;

namespace Microsoft.Graph
{
    public class GraphServiceClient
    {
        public const string DefaultBaseUrl = "https://graph.microsoft.com/v1.0";

        public GraphServiceClient(TokenCredential tokenCredential, IEnumerable<string> scopes = null, string baseUrl = null)
        {
            if (tokenCredential == null)
                throw new ArgumentNullException(nameof(tokenCredential));
            Credential = tokenCredential;
            Scopes = scopes == null ? new List<string>() : new List<string>(scopes);
            BaseUrl = baseUrl ?? DefaultBaseUrl;
        }

        public TokenCredential Credential { get; }

        public IList<string> Scopes { get; }

        public string BaseUrl { get; }

        /// <summary>The signed-in user.</summary>
        public EntityRequestBuilder<User> Me => new EntityRequestBuilder<User>(BaseUrl + "/me");

        public SitesCollectionRequestBuilder Sites => new SitesCollectionRequestBuilder(BaseUrl + "/sites");

        public DrivesCollectionRequestBuilder Drives => new DrivesCollectionRequestBuilder(BaseUrl + "/drives");

        /// <summary>
        /// The failed task every request returns: the Graph client runtime is not installed here, so no request
        /// is sent.
        /// </summary>
        internal static Task<T> Refuse<T>(string requestUrl)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetException(new ServiceException(new Error
            {
                Code = "serviceNotAvailable",
                Message = "The Microsoft Graph client runtime is not available; no request was sent to " + requestUrl + "."
            }));
            return tcs.Task;
        }
    }

    /// <summary>Builds the URL of one request.</summary>
    public abstract class BaseRequestBuilder
    {
        protected BaseRequestBuilder(string requestUrl)
        {
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; }

        protected string AppendSegmentToRequestUrl(string urlSegment)
        {
            return RequestUrl + "/" + urlSegment;
        }
    }

    /// <summary>A GET of one resource or one page of a collection, with its $expand and $select options.</summary>
    public class GraphRequest<T>
    {
        private readonly string _baseUrl;
        private readonly List<string> _options;

        internal GraphRequest(string requestUrl) : this(requestUrl, new List<string>())
        {
        }

        private GraphRequest(string requestUrl, List<string> options)
        {
            _baseUrl = requestUrl;
            _options = options;
        }

        public string RequestUrl => _options.Count == 0 ? _baseUrl : _baseUrl + "?" + string.Join("&", _options);

        public GraphRequest<T> Expand(string value)
        {
            return With("$expand=" + value);
        }

        public GraphRequest<T> Select(string value)
        {
            return With("$select=" + value);
        }

        public Task<T> GetAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return GraphServiceClient.Refuse<T>(RequestUrl);
        }

        private GraphRequest<T> With(string option)
        {
            var options = new List<string>(_options);
            options.Add(option);
            return new GraphRequest<T>(_baseUrl, options);
        }
    }

    /// <summary>A GET of a collection's page, or a POST adding an item to the collection.</summary>
    public class GraphCollectionRequest<T> : GraphRequest<CollectionPage<T>>
    {
        internal GraphCollectionRequest(string requestUrl) : base(requestUrl)
        {
        }

        public Task<T> AddAsync(T item, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            return GraphServiceClient.Refuse<T>(RequestUrl);
        }
    }

    /// <summary>One page of a collection.</summary>
    public class CollectionPage<T> : List<T>
    {
        public IDictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>A POST of an action (check-in, check-out, restore, upload session).</summary>
    public class GraphActionRequest<T>
    {
        internal GraphActionRequest(string requestUrl)
        {
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; }

        public Task<T> PostAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return GraphServiceClient.Refuse<T>(RequestUrl);
        }
    }

    /// <summary>An action that returns no resource.</summary>
    public class GraphActionRequest : GraphActionRequest<object>
    {
        internal GraphActionRequest(string requestUrl) : base(requestUrl)
        {
        }

        public new Task PostAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return base.PostAsync(cancellationToken);
        }
    }

    public class EntityRequestBuilder<T> : BaseRequestBuilder
    {
        internal EntityRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public GraphRequest<T> Request()
        {
            return new GraphRequest<T>(RequestUrl);
        }
    }

    public class CollectionRequestBuilder<T> : BaseRequestBuilder
    {
        internal CollectionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public GraphCollectionRequest<T> Request()
        {
            return new GraphCollectionRequest<T>(RequestUrl);
        }
    }

    public class ActionRequestBuilder : BaseRequestBuilder
    {
        internal ActionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public GraphActionRequest Request()
        {
            return new GraphActionRequest(RequestUrl);
        }
    }

    public class ActionRequestBuilder<T> : BaseRequestBuilder
    {
        internal ActionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public GraphActionRequest<T> Request()
        {
            return new GraphActionRequest<T>(RequestUrl);
        }
    }

    /// <summary>A file's or a version's content.</summary>
    public class StreamRequestBuilder : BaseRequestBuilder
    {
        internal StreamRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public StreamRequest Request()
        {
            return new StreamRequest(RequestUrl);
        }
    }

    public class StreamRequest
    {
        internal StreamRequest(string requestUrl)
        {
            RequestUrl = requestUrl;
        }

        public string RequestUrl { get; }

        public Task<Stream> GetAsync(HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead, CancellationToken cancellationToken = default(CancellationToken))
        {
            return GraphServiceClient.Refuse<Stream>(RequestUrl);
        }
    }

    public class SitesCollectionRequestBuilder : BaseRequestBuilder
    {
        internal SitesCollectionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public ISiteRequestBuilder this[string id] => new SiteRequestBuilder(AppendSegmentToRequestUrl(id));

        /// <summary>The site at a server-relative path on a host: sites/{hostname}:{path}.</summary>
        public ISiteRequestBuilder GetByPath(string path, string hostname)
        {
            return new SiteRequestBuilder(AppendSegmentToRequestUrl(hostname + ":" + path + ":"));
        }
    }

    public interface ISiteRequestBuilder
    {
        string RequestUrl { get; }

        SiteListsCollectionRequestBuilder Lists { get; }

        GraphRequest<Site> Request();
    }

    public class SiteRequestBuilder : EntityRequestBuilder<Site>, ISiteRequestBuilder
    {
        internal SiteRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public SiteListsCollectionRequestBuilder Lists => new SiteListsCollectionRequestBuilder(AppendSegmentToRequestUrl("lists"));
    }

    public class SiteListsCollectionRequestBuilder : CollectionRequestBuilder<List>
    {
        internal SiteListsCollectionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public ListRequestBuilder this[string id] => new ListRequestBuilder(AppendSegmentToRequestUrl(id));
    }

    public class ListRequestBuilder : EntityRequestBuilder<List>
    {
        internal ListRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public DriveRequestBuilder Drive => new DriveRequestBuilder(AppendSegmentToRequestUrl("drive"));

        public ListItemsCollectionRequestBuilder Items => new ListItemsCollectionRequestBuilder(AppendSegmentToRequestUrl("items"));
    }

    public class ListItemsCollectionRequestBuilder : CollectionRequestBuilder<ListItem>
    {
        internal ListItemsCollectionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public ListItemRequestBuilder this[string id] => new ListItemRequestBuilder(AppendSegmentToRequestUrl(id));
    }

    public class ListItemRequestBuilder : EntityRequestBuilder<ListItem>
    {
        internal ListItemRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public EntityRequestBuilder<FieldValueSet> Fields => new EntityRequestBuilder<FieldValueSet>(AppendSegmentToRequestUrl("fields"));

        public CollectionRequestBuilder<ListItemVersion> Versions => new CollectionRequestBuilder<ListItemVersion>(AppendSegmentToRequestUrl("versions"));
    }

    public class DrivesCollectionRequestBuilder : CollectionRequestBuilder<Drive>
    {
        internal DrivesCollectionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public DriveRequestBuilder this[string id] => new DriveRequestBuilder(AppendSegmentToRequestUrl(id));
    }

    public class DriveRequestBuilder : EntityRequestBuilder<Drive>
    {
        internal DriveRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public DriveItemRequestBuilder Root => new DriveItemRequestBuilder(AppendSegmentToRequestUrl("root"));

        public DriveItemsCollectionRequestBuilder Items => new DriveItemsCollectionRequestBuilder(AppendSegmentToRequestUrl("items"));
    }

    public class DriveItemsCollectionRequestBuilder : CollectionRequestBuilder<DriveItem>
    {
        internal DriveItemsCollectionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public DriveItemRequestBuilder this[string id] => new DriveItemRequestBuilder(AppendSegmentToRequestUrl(id));
    }

    public class DriveItemRequestBuilder : EntityRequestBuilder<DriveItem>
    {
        internal DriveItemRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        /// <summary>The item at a path below this one: {item}:/{path}:.</summary>
        public DriveItemRequestBuilder ItemWithPath(string path)
        {
            if (!string.IsNullOrEmpty(path) && !path.StartsWith("/"))
            {
                path = "/" + path;
            }
            return new DriveItemRequestBuilder(RequestUrl + ":" + path + ":");
        }

        public CollectionRequestBuilder<DriveItem> Children => new CollectionRequestBuilder<DriveItem>(AppendSegmentToRequestUrl("children"));

        public DriveItemVersionsCollectionRequestBuilder Versions => new DriveItemVersionsCollectionRequestBuilder(AppendSegmentToRequestUrl("versions"));

        public StreamRequestBuilder Content => new StreamRequestBuilder(AppendSegmentToRequestUrl("content"));

        public ActionRequestBuilder Checkin(string checkInAs = null, string comment = null)
        {
            return new ActionRequestBuilder(AppendSegmentToRequestUrl("microsoft.graph.checkin"));
        }

        public ActionRequestBuilder Checkout()
        {
            return new ActionRequestBuilder(AppendSegmentToRequestUrl("microsoft.graph.checkout"));
        }

        public ActionRequestBuilder<UploadSession> CreateUploadSession()
        {
            return new ActionRequestBuilder<UploadSession>(AppendSegmentToRequestUrl("microsoft.graph.createUploadSession"));
        }
    }

    public class DriveItemVersionsCollectionRequestBuilder : CollectionRequestBuilder<DriveItemVersion>
    {
        internal DriveItemVersionsCollectionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public DriveItemVersionRequestBuilder this[string id] => new DriveItemVersionRequestBuilder(AppendSegmentToRequestUrl(id));
    }

    public class DriveItemVersionRequestBuilder : EntityRequestBuilder<DriveItemVersion>
    {
        internal DriveItemVersionRequestBuilder(string requestUrl) : base(requestUrl)
        {
        }

        public StreamRequestBuilder Content => new StreamRequestBuilder(AppendSegmentToRequestUrl("content"));

        public ActionRequestBuilder RestoreVersion()
        {
            return new ActionRequestBuilder(AppendSegmentToRequestUrl("microsoft.graph.restoreVersion"));
        }
    }
}
