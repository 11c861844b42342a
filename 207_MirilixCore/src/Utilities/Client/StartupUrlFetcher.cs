using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Client.Handlers;
using Mirilix.Core.Utilities.IO;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Client
{
    /// <summary>
    /// For making multiple startup URL requests, places them in a specified folder, and resolves most recent successful
    /// response when requested.
    /// </summary>
    public class StartupUrlFetcher
    {
        private const int CACHE_RESPONSE_MINUTES = 5;
        private const int CACHE_URL_VALID_DAYS = 14;
        
        public static StartupUrlFetcher Instance { get; } = new StartupUrlFetcher();

        private readonly Task _initialize;
        private readonly HttpClient _client;

        /// <summary>
        /// A response can be returned without refetching only if it was retrieved less than 5
        /// minutes ago.
        /// </summary>
        private bool Valid(UrlFetchResult result) => DateTime.UtcNow - result._retrievedTime < TimeSpan.FromMinutes(CACHE_RESPONSE_MINUTES);

        /// <summary>
        /// A cached address file is used only if it was written in the last 14 days.
        /// </summary>
        private bool Valid(string cacheFilePath) => File.GetLastWriteTimeUtc(cacheFilePath) > DateTime.UtcNow - TimeSpan.FromDays(CACHE_URL_VALID_DAYS);

        private IEnumerable<string> GetCachedStartupUrls()
        {
            var cachedUrlFolder = System.IO.Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationDataMirilixRevuVersion), "Startup");

            if (!Directory.Exists(cachedUrlFolder))
            {
                Directory.CreateDirectory(cachedUrlFolder);
            }

            // The files are read lazily, so any file that expires or is deleted during enumeration
            // is skipped or can throw on read.
            return Directory.EnumerateFiles(cachedUrlFolder).Where(Valid).Select(File.ReadAllText);
        }

        /// <summary>
        /// Store URL in a file so we can fetch it in the future if it's not already on-disk.
        /// </summary>
        private void CacheStartupUrl(string url, bool updateFileTime)
        {
            // Do not cache previously failed "localhost" URLs, as they are slow to fail
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Host == "localhost") { return; }
            
            // The file name is the URL's string hash. Two URLs with the same hash share one file,
            // and the first one written is kept.
            var startupUrlCachePath = System.IO.Path.Combine(System.IO.Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationDataMirilixRevuVersion), "Startup"), url.GetHashCode().ToString());

            if (!File.Exists(startupUrlCachePath))
            {
                File.WriteAllText(startupUrlCachePath, url);
            }
            else if (updateFileTime)
            {
                // Set the last modified time, to prolong expiration.
                // Don't do this if someone else wrote the file (only update last modified if currently writing).
                // This prevents tombstone-ing a URL that hasn't been requested in the last X days, but has been fetched
                // as a redirect for another URL that was requested recently.
                // ex: b.com is tombstoned, a.com -> b.com has correct last modified time, request to b.com shouldn't touch it
                File.SetLastWriteTimeUtc(startupUrlCachePath, DateTime.UtcNow);
            }
        }

        private void UncacheStartupUrl(string url)
        {
            var startupUrlCachePath = System.IO.Path.Combine(System.IO.Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationDataMirilixRevuVersion), "Startup"), url.GetHashCode().ToString());

            if (File.Exists(startupUrlCachePath))
            {
                File.Delete(startupUrlCachePath);
            }
        }

        /// <summary>
        /// Maps each URL to its fetch task. Storing the task rather than the result lets concurrent
        /// callers await the same request.
        /// </summary>
        readonly ConcurrentDictionary<string, Task<UrlFetchResult>> _urlFetchTasks = new ConcurrentDictionary<string, Task<UrlFetchResult>>();

        public StartupUrlFetcher()
        {
            // Retry handler for handling slow local network connection
            var retryHandler = new WaitAndRetryHandler(waitTimes:
                new[] { TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5) });
            var handlers = new List<DelegatingHandler> { retryHandler };
            var factory = new HttpClientFactory();
            // Redirects are followed by hand in Get so that every hop is recorded and cached.
            factory.DisableAutoRedirect();
            _client = factory.Create(handlers);
            _client.Timeout = TimeSpan.FromSeconds(30);
            _client.DefaultRequestHeaders.Add("bb-os-locale", CultureInfo.InstalledUICulture.Name);
            _client.DefaultRequestHeaders.UserAgent.AddAssembly(Assembly.GetExecutingAssembly());

            // Fire off URL tasks from previously cached URLs
            // Wait for this task to finish in case everything happens synchronously
            _initialize = Task.Run(() =>
            {
                try
                {
                    foreach (var url in GetCachedStartupUrls())
                    {
                        // The file time is not renewed here, so warming the cache at startup does not
                        // extend a URL's expiry.
                        _urlFetchTasks[url] = Get(url, updateFileTime: false, urlsFetchedSoFar: new List<string>());
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                }
            });
        }

        public async Task<string> Fetch(string url, bool updateFileTime = true)
        {
            var result = await FetchPreserveUrls(url, updateFileTime);

            return result._content;
        }

        /// <summary>
        /// Gets cached response if it exists, otherwise fetches.
        /// Updates redirect URL caches.
        /// Updates file last write time if updateFileTime is true.
        /// </summary>
        private async Task<UrlFetchResult> FetchPreserveUrls(string url, bool updateFileTime = true, List<string> urlsFetchedSoFar = null)
        {
            // Waits for the startup warm-up, so a URL that is already in flight is reused instead
            // of being requested a second time.
            await _initialize;

            if (urlsFetchedSoFar == null)
            {
                urlsFetchedSoFar = new List<string>();
            }

            CacheStartupUrl(url, updateFileTime);

            // Only use cached response if it exists and is successful (regardless of age, we want to end up viewing same artwork screen as before)
            if (_urlFetchTasks.TryGetValue(url, out var urlFetchResultTask) && !urlFetchResultTask.IsFaulted && !urlFetchResultTask.IsCanceled)
            {
                var result = await urlFetchResultTask;

                // Update last modified time for all affected URLs, including redirects.
                // Makes 2 redirect URLs have the same last write time.
                // Ex: A follows to B, A stays in the map, but B goes away if A is updated (gets cached time 1).
                // If B is re-requested on its own, A should not be invalidated (it should have cached time 2).
                if (updateFileTime)
                {
                    foreach (var redirectUrl in result._redirectUrlList.Except(new[] { url }))
                    {
                        CacheStartupUrl(redirectUrl, updateFileTime: true);
                    }
                }

                // A response that is present but older than 5 minutes still renews the file times
                // above and then gets refetched.
                if (Valid(result))
                {
                    return result;
                }
            }

            // The new task replaces the stale entry before it is awaited, so concurrent callers
            // share it.
            return await (_urlFetchTasks[url] = Get(url, updateFileTime, urlsFetchedSoFar));
        }

        private async Task<UrlFetchResult> Get(string url, bool updateFileTime = true, List<string> urlsFetchedSoFar = null)
        {
            try
            {
                // Every hop in a redirect chain adds to the same list, so the final result records
                // A, B, and so on.
                urlsFetchedSoFar?.Add(url);
                using (var response = await _client.GetAsync(url).ConfigureAwait(false))
                {
                    // The server time is the Date header plus the Age header. For example, a Date
                    // of 12:00:00 and an Age of 30 s gives 12:00:30.
                    var date = response?.Headers?.Date + (response?.Headers?.Age ?? TimeSpan.Zero);
                    NtpClock.SetServerTime(date);

                    // Any 3xx status is treated as a redirect and fetched through the cache again.
                    // The status range is 300 to 399.
                    if (response.StatusCode >= System.Net.HttpStatusCode.MultipleChoices
                        && response.StatusCode < System.Net.HttpStatusCode.BadRequest)
                    {
                        // We're resolving .Headers.Location against .RequestMessage.RequestUri instead of using .RequestMessage.RequestUri.AbsoluteUri
                        // so that we're using the redirected-to URL instead of the real URL (because the Location header can be a relative path).

                        return await FetchPreserveUrls(new Uri(response.RequestMessage.RequestUri, response.Headers.Location).AbsoluteUri, updateFileTime, urlsFetchedSoFar); // This checks the cache and also resets last modified time;
                    }

                    response.EnsureSuccessStatusCode();

                    var content = await response.Content.ReadAsStringAsync();

                    var result = new UrlFetchResult { _content = content, _retrievedTime = DateTime.UtcNow, _redirectUrlList = urlsFetchedSoFar };

                    return result;
                }
            }
            catch
            {
                // Any failure, including a redirect hop that fails, removes this URL's file so it
                // is not warmed on the next start.
                UncacheStartupUrl(url);
                throw;
            }
        }

        public void ClearCachedUrlResponses()
        {
            // Only clears the in-memory responses. The address files on disk stay.
            _urlFetchTasks.Clear();
        }

        /// <summary>
        /// Holds the downloaded content, when it was retrieved, and every URL passed through to
        /// reach it.
        /// </summary>
        private struct UrlFetchResult
        {
            public string _content;
            public DateTime _retrievedTime;
            public List<string> _redirectUrlList;
        }
    }
}
