/*
 * Holds the current entitlement, decides from it or from a valid machine license whether features
 * are enabled, and keeps it fresh. Subclasses supply the network calls, model parsing, validation
 * and disk storage, and this base class strings them together. FetchEntitlement acquires, parses,
 * saves and validates a model; Reload and Initialize replace it from disk; ReleaseSeat gives the
 * seat back. StartRefreshEntitlementTask runs a background loop that sleeps until most of the seat
 * lifetime has passed, then reloads and, if still expired, fetches again under the shared mutex.
 * Initialize must run before members that read the model, because the constructor leaves it unset.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Entitlement.Models;
using Mirilix.Core.Logger;
using Newtonsoft.Json;
using System.Net.Http;

namespace Mirilix.Core.Entitlement
{
    public abstract class AEntitlementService : IEntitlementService
    {
        protected const string PRODUCT_NAME = "Revu";
        /// <summary>
        /// The refresh waits for 95% of the remaining seat time: a seat ending in 10,000 s is
        /// refreshed after 9,500 s.
        /// </summary>
        private const float MAXIMUM_REFRESH_FACTOR = 0.95f;
        /// <summary>
        /// Used as the minimum wait, in milliseconds, after a failed or offline refresh.
        /// </summary>
        private const int ONE_HOUR = 3600000; // 3600000 = 1000 milliseconds (1sec) * 60 (1min) * 60 (1hour)
        /// <summary>
        /// If the computed wait is longer than this many seconds, the refresh loop ends for good
        /// instead of sleeping.
        /// </summary>
        private const int NEVER_GOING_TO_EXPIRE = 31536000; // seconds per year

        public const string GDS_ENTITLEMENT_KEY = "entitlement";
        public const string GDS_RELEASESEAT_KEY = "releaseseat";
        public const int MAX_RELEASE_RETRIES = 2;

        private readonly string _directory;
        protected readonly ILogger _logger;
        /// <summary>
        /// Serialises the refresh callback with deleting the cached file; both take it with WaitOne
        /// and release it in a finally block.
        /// </summary>
        internal readonly EntitlementMutex _mutex;

        protected IEntitlementModel _entitlementModel;

        /// <summary>
        /// A single shared instance stands for no entitlement. The code compares against it by
        /// reference to tell a real model from the fallback.
        /// </summary>
        protected static readonly IEntitlementModel _defaultModel = new NoneEntitlementModel();

        protected string _authAcquireResponseBody;
        protected string _hardwareId, _version, _revuLang;
        protected abstract string FileName { get; }

        protected int _releaseRetryAttempts;
        protected DateTime _lastFetchTime;

        protected string _currentMessage;

        private Action _entitlementChangeSetupCallback;

        /// <summary>
        /// double.MaxValue means no expired subscription is recorded; a value at or below zero is a
        /// snapshot taken by FetchEntitlement, which SubscriptionExpiration returns unchanged.
        /// </summary>
        private double _expiredSubscriptionNumberOfDays;
        private bool _expiredSubscriptionIsTrial;

        /// <summary>
        /// Belongs to the current refresh loop; it is replaced on each start and cancelled by a new
        /// start or by DeleteEntitlement.
        /// </summary>
        private CancellationTokenSource _refreshEntitlementCancelTokenSource;

        public IMachineLicenseEntitlements MachineLicenseEntitlements { get; private set; }

        public AEntitlementService(
            string directory,
            ILogger logger,
            IMachineLicenseEntitlements machineLicenseEntitlements) :
            base()
        {
            _mutex = new EntitlementMutex();
            _directory = directory;
            _logger = logger;
            _expiredSubscriptionNumberOfDays = double.MaxValue;
            _releaseRetryAttempts = 0;

            MachineLicenseEntitlements = machineLicenseEntitlements;
        }

        public virtual void Initialize()
        {
            // Falls back to the shared default when nothing usable is on disk, so the model is
            // never null after this call.
            if (TryReadFromDisk(out var entitlementModel))
            {
                _entitlementModel = entitlementModel;
            }
            else
            {
                _entitlementModel = _defaultModel;
            }

            if (MachineLicenseEntitlements.HasValidLicense)
            {
                _logger.Log(nameof(AEntitlementService), "Machine license found");
            }
            else
            {
                _logger.Log(nameof(AEntitlementService), $"Initialized with package '{_entitlementModel.FeatureFlags.PackageName}'.");
            }
        }

        public string ProductPackageName
        {
            get
            {
                // A valid machine license takes precedence over the entitlement model, matching
                // IsFeatureEnabled.
                if (MachineLicenseEntitlements.HasValidLicense)
                {
                    return MachineLicenseEntitlements.MachineLicense.PackageName;
                }

                return _entitlementModel.FeatureFlags.PackageName;
            }
        }

        public DateTime LastUpdated => _lastFetchTime;

        public string LastMessage => _currentMessage;
        public string AccountExternalId => _entitlementModel.AccountExternalId;
        public string SalesforceId => _entitlementModel.SalesforceId;
        public string BBID => _entitlementModel.BBID;
        public string SplashImage => _entitlementModel.FeatureFlags.SplashImage;

        public bool IsFeatureEnabled(string key)
        {
            if (MachineLicenseEntitlements.HasValidLicense)
            {
                return MachineLicenseEntitlements.IsFeatureEnabled(key);
            }

            // A key missing from the flags reads as disabled.
            if (!_entitlementModel.FeatureFlags.Features.TryGetValue(key, out var val))
            {
                return false;
            }
            return val;
        }

        public bool IsCloudFeatureEnabled(string key)
        {
            // Cloud flags come only from the entitlement model; the machine license is not
            // consulted here.
            if (!_entitlementModel.CloudFlags.TryGetValue(key, out var val))
            {
                return false;
            }
            return val;
        }

        public bool IsSeatAquired => _entitlementModel?.IsSeatAquired ?? false;

        public bool IsFeatureEntitled(string pFeatureKey)
        {
            // Only keys that an entitlement feature flag governs are checked against the flags.
            if (!EntitlementKeys.IsEntitlementKey(pFeatureKey))
            {
                // Strings not listed in EntitlementKeys are not gated and always pass, e.g. a
                // cloud key such as "labs-estimates".
                return true;
            }
            return IsFeatureEnabled(pFeatureKey);
        }

        #region Refresh Entitlement

        protected string EntitlementPath => Path.Combine(_directory, FileName);

        public async Task<FetchEntitlementResult> RefetchOnUpdate(string accessToken, string userToken, string hardwareId, string version, string revuLang, EntitlementEndpoints endpoints, Func<HttpClient> createHttpClient = null)
        {
            // Because && binds tighter than ||, this refetches when the cache cannot be read, or
            // when the disk model is a different object that CompareMatch does not match.
            // Otherwise the cache already agrees, and a success with nothing to display is
            // returned.
            if (!TryReadFromDisk(out var newEntitlementModel) ||
                _entitlementModel != newEntitlementModel && !_entitlementModel.CompareMatch(newEntitlementModel))
            {
                FetchEntitlementResult fetchResult =
                    await FetchEntitlement(accessToken, userToken, hardwareId, version, revuLang, endpoints, createHttpClient);

                // Raised here whatever the fetch result, so listeners are notified even of a
                // failed fetch.
                RaiseEntitlementChanged();

                return fetchResult;
            }

            return new FetchEntitlementResult
            {
                Success = true,
                DisplayMessage = false,
                ErrorMessage = string.Empty
            };
        }

        public async Task<FetchEntitlementResult> FetchEntitlement(string accessToken, string userToken, string hardwareId, string version, string revuLang, EntitlementEndpoints endpoints, Func<HttpClient> CreateHttpClient = null)
        {
            try
            {
                // Stored so the refresh loop reuses the same identity values on its later fetches.
                _hardwareId = hardwareId;
                _version = version;
                _revuLang = revuLang;

                // Cleared before SubscriptionExpiration is consulted below, so the check reads the
                // new model rather than an old snapshot.
                _expiredSubscriptionNumberOfDays = double.MaxValue;
                if (this is EntitlementServiceJwt jwtService)
                {
                    jwtService.PublicKeyEndpoint = endpoints.PublicKeyEndpoint;
                }

                var authAcquireResult = await AuthAcquireAsync(accessToken, userToken, hardwareId, version, revuLang, endpoints, CreateHttpClient);
                // A failed acquire leaves the current model and the cached file as they were; only
                // the result fields are passed on.
                if (!authAcquireResult.Success)
                {
                    return new FetchEntitlementResult
                    {
                        Success = authAcquireResult.Success,
                        DisplayMessage = authAcquireResult.DisplayMessage,
                        ErrorMessage = authAcquireResult.ErrorMessage,
                        IsOffline = authAcquireResult.IsOffline
                    };
                }

                _authAcquireResponseBody = authAcquireResult.ResponseBody;
                // An empty body keeps the current model, which is then saved and validated as it
                // stands.
                if (!string.IsNullOrEmpty(_authAcquireResponseBody))
                {
                    // The hook sees the raw body before it is parsed into a model.
                    HandleAuthAcquireResponse(_authAcquireResponseBody);
                    _entitlementModel = CreateEntitlementModel(_authAcquireResponseBody, endpoints);
                }

                // Example: a subscription that ended 2.5 days ago stores -2.5 here.
                // SubscriptionExpiration then keeps reporting that value and its trial flag, even
                // after the model is replaced by the default below.
                if (_entitlementModel != null && SubscriptionExpiration().NumberOfDays <= 0)
                {
                    _expiredSubscriptionNumberOfDays = (_entitlementModel.SubscriptionExpiration - NtpClock.UtcNow).TotalDays;
                    _expiredSubscriptionIsTrial = _entitlementModel.IsTrial;
                }

                if (_entitlementModel != null)
                {
                    // Saved before validation, so a model that fails ValidateEntitlements is still
                    // written to disk while memory falls back to the default.
                    SaveToDisk();
                }

                if (!ValidateEntitlements())
                {
                    _entitlementModel = _defaultModel;
                }

                _currentMessage = null;

                RaiseEntitlementChanged();

                return new FetchEntitlementResult
                {
                    Success = true,
                    DisplayMessage = false
                };
            }
            catch (Exception e)
            {
                // Any exception, from the network call, parsing or saving, drops to the default
                // model and reports failure with IsOffline false.
                _logger.Err(e);
                _entitlementModel = _defaultModel;
            }

            return new FetchEntitlementResult
            {
                Success = false,
                DisplayMessage = false
            };
        }

        #endregion

        #region Refresh Tasks

        /// <summary>
        /// Negative once the seat has expired; scaling by MAXIMUM_REFRESH_FACTOR makes refresh
        /// start before the seat ends.
        /// </summary>
        private TimeSpan TimeRemaining => TimeSpan.FromSeconds(
            (_entitlementModel.SeatExpiration - NtpClock.UtcNow).TotalSeconds * MAXIMUM_REFRESH_FACTOR);

        public void StartRefreshEntitlementTask(
            Func<Task<Tuple<string, string>>> getAccessTokenAndIdToken,
            string hardwareID,
            string version,
            string revuLang,
            Func<Func<Task>, Task> invoker,
            Func<EntitlementEndpoints> GetEndpoints,
            Func<HttpClient> createHttpClient = null)
        {
            // cancel the previous refreshing task
            _refreshEntitlementCancelTokenSource?.Cancel();
            // set the current refreshing task variables
            _hardwareId = hardwareID;
            _version = version;
            _revuLang = revuLang;

            // Each loop watches only its own token, so a later start or DeleteEntitlement ends it
            // at its next wait or loop check.
            _refreshEntitlementCancelTokenSource = new CancellationTokenSource();
            var cancelToken = _refreshEntitlementCancelTokenSource.Token;

            Task.Run(async () =>
            {
                // Shared by the loop and the invoked callback: set to ONE_HOUR after a failed or
                // offline fetch, otherwise 0.
                var minimumDelay = 0;
                while (!cancelToken.IsCancellationRequested)
                {
                    var delay = TimeRemaining;

                    // Example: a seat that has already expired, after a failed fetch, gives a
                    // negative TimeRemaining, which is raised here to one hour so the loop does
                    // not spin.
                    if (delay.TotalSeconds < TimeSpan.FromMilliseconds(minimumDelay).TotalSeconds)
                    {
                        delay = TimeSpan.FromMilliseconds(minimumDelay);
                    }

                    if (delay.TotalSeconds > NEVER_GOING_TO_EXPIRE)
                    {
                        return;
                    }

                    // A zero or negative delay skips the wait and goes straight to fetching
                    // tokens.
                    if (delay.TotalSeconds > 0)
                    {
                        try
                        {
                            await Task.Delay(delay, cancelToken);
                        }
                        catch (OperationCanceledException) when (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }
                    }

                    var authTokens = await getAccessTokenAndIdToken();
                    var accessToken = authTokens.Item1;
                    var idToken = authTokens.Item2;

                    // Without an ID token the loop stops; refreshing resumes only after another
                    // StartRefreshEntitlementTask call.
                    if (idToken == null)
                    {
                        return;
                    }

                    // The invoker decides where the callback runs, and the loop awaits it before
                    // computing the next delay.
                    await invoker(async () =>
                    {
                        try
                        {
                            _mutex.WaitOne();
                            minimumDelay = 0;
                            // Re-reading the cache first lets a model already refreshed on disk
                            // pass the check below, so no fetch is made while its seat is still
                            // valid.
                            Reload();
                            if (TimeRemaining.TotalSeconds <= 0)
                            {
                                var fetchResult =
                                    await FetchEntitlement(accessToken, idToken, _hardwareId, _version, _revuLang, GetEndpoints(), createHttpClient);
                                RefreshTaskResultChanged?.Invoke(this, fetchResult);

                                if (fetchResult.IsOffline || !fetchResult.Success)
                                {
                                    // A failed or offline fetch pushes the next attempt out by at
                                    // least an hour; a successful one lets the next delay follow
                                    // the new seat expiry.
                                    minimumDelay = ONE_HOUR;
                                }
                                else
                                {
                                    minimumDelay = 0;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            minimumDelay = ONE_HOUR;
                            _logger.Err(nameof(AEntitlementService), "RefreshEntitlementTask", e);
                        }
                        finally
                        {
                            // Released in finally, so a throwing fetch cannot leave the mutex
                            // held.
                            _mutex.ReleaseMutex();
                        }
                    });
                }
            }, cancelToken);
        }

        /// <summary>
        /// Does nothing by default; FetchEntitlement calls it with the acquire response body before
        /// the model is built.
        /// </summary>
        protected virtual void HandleAuthAcquireResponse(string responseBody) { }

        #endregion
        #region Events

        public event EventHandler EntitlementChanged;
        public event EventHandler<FetchEntitlementResult> RefreshTaskResultChanged;

        public void EntitlementChangedSetup(Action pSetupCallback)
        {
            // Holds a single callback, so a second call replaces the first; it runs before
            // EntitlementChanged subscribers.
            _entitlementChangeSetupCallback = pSetupCallback;
        }

        #endregion

        #region Entitlement Functions

        public bool Reload()
        {
            // A missing or unreadable file counts as the default model.
            if (!TryReadFromDisk(out IEntitlementModel entitlementModel))
            {
                entitlementModel = _defaultModel;
            }

            // Example: the default in memory and no file on disk give the same reference, so
            // nothing changes and no event fires. A different model from disk that CompareMatch
            // rejects counts as changed.
            var modelChanged = _entitlementModel != entitlementModel && !_entitlementModel.CompareMatch(entitlementModel);
            _entitlementModel = entitlementModel;

            if (modelChanged)
            {
                // A new model invalidates any expired-subscription snapshot taken from the old
                // one.
                _expiredSubscriptionNumberOfDays = double.MaxValue;
                RaiseEntitlementChanged();
            }

            return modelChanged;
        }

        public SubscriptionExpirationResult SubscriptionExpiration()
        {
            // A recorded snapshot wins over the current model, keeping the days fixed at the value
            // measured during the fetch.
            if (_expiredSubscriptionNumberOfDays <= 0)
            {
                return new SubscriptionExpirationResult
                {
                    NumberOfDays = _expiredSubscriptionNumberOfDays,
                    IsTrial = _expiredSubscriptionIsTrial,
                };
            }

            // No model, the fallback model or an unset expiry date all mean no known expiry,
            // reported as double.MaxValue days.
            if (_entitlementModel == null || _entitlementModel == _defaultModel || _entitlementModel.SubscriptionExpiration == default(DateTime))
            {
                return new SubscriptionExpirationResult
                {
                    NumberOfDays = double.MaxValue,
                    IsTrial = false,
                };
            }

            var daysUntilExpiration = (_entitlementModel.SubscriptionExpiration - NtpClock.UtcNow).TotalDays;
            return new SubscriptionExpirationResult
            {
                NumberOfDays = daysUntilExpiration,
                IsTrial = _entitlementModel.IsTrial
            };
        }

        /// <summary>
        /// False for the fallback model; otherwise true from the moment NtpClock reaches the
        /// model's offline expiry.
        /// </summary>
        public bool IsOfflineExpiration => _entitlementModel != null && _entitlementModel != _defaultModel && NtpClock.UtcNow >= _entitlementModel.OfflineExpiration;

        public async Task<ReleaseSeatResult> ReleaseSeat(bool pNotifyEntitlementChanged)
        {
            var releaseSeatResult = new ReleaseSeatResult()
            {
                Success = false,
                IsOffline = false,
            };

            try
            {
                _currentMessage = string.Empty;
                // Local time, unlike the NtpClock UTC used for expiry checks; LastUpdated exposes
                // it.
                _lastFetchTime = DateTime.Now;

                // Reloading first makes the release act on the model currently on disk.
                Reload();

                releaseSeatResult = await ReleaseSeatAsync(_entitlementModel);

                if (releaseSeatResult.Success)
                {
                    // Only a successful release drops the in-memory model to the default; on
                    // failure the model is kept and the result from ReleaseSeatAsync is returned.
                    _entitlementModel = _defaultModel;
                    if (pNotifyEntitlementChanged)
                    {
                        RaiseEntitlementChanged();
                    }

                    return releaseSeatResult;
                }
            }
            catch (Exception e)
            {
                _logger.Err(e);
            }

            return releaseSeatResult;
        }

        public void DeleteEntitlementIfExpired()
        {
            if (_entitlementModel == null)
            {
                _entitlementModel = _defaultModel;
            }

            // The fallback model is never validated; any other model that fails validation has its
            // cache file deleted and the service reloaded.
            if (_entitlementModel != _defaultModel &&
                !ValidateEntitlements()) // expired
            {
                _logger.Log("DeleteEntitlementIfExpired", "Cache dates not implemented, force deleting cached file");
                DeleteEntitlement(true);
            }
        }

        public void DeleteEntitlement(bool pClearCache)
        {
            // Cancelled even when pClearCache is false, so the refresh loop stops either way.
            _refreshEntitlementCancelTokenSource?.Cancel();

            if (pClearCache)
            {
                DeleteEntitlementFile(EntitlementPath, true);
            }
        }

        protected void DeleteEntitlementFile(string pFilePath, bool pReload)
        {
            try
            {
                try
                {
                    // Takes the same mutex as the refresh callback, so the file is not deleted in
                    // the middle of a reload and fetch.
                    _mutex.WaitOne();
                    File.Delete(pFilePath);
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }

                // Runs after the mutex is released; with the file gone, Reload falls back to the
                // default model and raises EntitlementChanged if that differs.
                if (pReload)
                {
                    Reload();
                }
            }
            catch (Exception e)
            {
                _logger.Err(e);
            }
        }

        public void RaiseEntitlementChanged()
        {
            _entitlementChangeSetupCallback?.Invoke();
            EntitlementChanged?.Invoke(this, EventArgs.Empty);

            if (MachineLicenseEntitlements.HasValidLicense)
            {
                _logger.Log(nameof(AEntitlementService), "Switched to machine license");
            }
            else
            {
                // Assumes a model is set, as Initialize guarantees.
                _logger.Log(nameof(AEntitlementService), $"Switched to package '{_entitlementModel.FeatureFlags.PackageName}'.");
            }
        }

        public abstract bool ValidateEntitlements();

        public abstract IEntitlementModel CreateEntitlementModel(string responseBody, EntitlementEndpoints endpoints);

        protected abstract Task<AuthAcquireResult> AuthAcquireAsync(string accessToken, string userToken, string hardwareId, string version, string revuLang, EntitlementEndpoints endpoints, Func<HttpClient> CreateHttpClient);

        protected abstract Task<ReleaseSeatResult> ReleaseSeatAsync(IEntitlementModel pEntitlementModel, Func<HttpClient> createHttpClient = null);

        protected abstract bool TryReadFromDisk(out IEntitlementModel entitlementModel);

        protected abstract void SaveToDisk();

        #endregion

        #region Macros

        protected struct EntitlementError
        {
            /// <summary>
            /// Maps the error field of an error response body.
            /// </summary>
            [JsonProperty("error")]
            public string error;

            [JsonProperty("error_description")]
            public string error_description;
        }

        protected struct EntitlementFailureResult
        {
            /// <summary>
            /// Maps the error_message and display_message fields of a failure response body.
            /// </summary>
            [JsonProperty("error_message")]
            public string error_message;

            [JsonProperty("display_message")]
            public bool display_message;
        }

        #endregion
    }

    /// <summary>
    /// Values are looked up in CloudFlags by IsCloudFeatureEnabled. They are not in
    /// EntitlementKeys, so IsFeatureEntitled passes them unchecked.
    /// </summary>
    public class CloudFeatureKeys
    {
        public const string LabsEstimates = "labs-estimates";
        public const string LabsDrawingsToBim = "labs-drawings2bim";
        public const string LabsAdvancedProjectsSearch = "labs-advanced-search";
    }
}
