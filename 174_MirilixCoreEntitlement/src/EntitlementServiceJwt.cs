/*
 * Keeps the entitlement as a signed JWT. A seat is acquired by POSTing a JSON request with a
 * bearer token, and the success body is kept in _jwt and parsed into a PackageEntitlementModel by
 * CreateEntitlementModel. The JWT and the release-seat endpoint are written together as JSON to
 * entitlement_v2.dat under the shared mutex, and read back from there. Validation checks the JWT
 * signature against a cached public key, refreshing the cache from PublicKeyEndpoint once if the
 * check fails, and then requires the model's offline expiration to be in the future. Seat release
 * treats repeated Bad Request answers as a completed release.
 */
using Mirilix.Core.Entitlement.Jwt;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Entitlement.Models;
using Mirilix.Core.Logger;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Mirilix.Core.Entitlement
{
    public class EntitlementServiceJwt : AEntitlementService
    {
        /// <summary>
        /// Path of the public-key cache file, kept in the same directory as entitlement_v2.dat.
        /// </summary>
        private readonly string? _publicKeyCachePath;
        /// <summary>
        /// Supplies the signing key. ValidateEntitlementJwt and TryGetPublicKey refresh it
        /// synchronously from PublicKeyEndpoint when no key is cached or the cached key does not
        /// validate.
        /// </summary>
        private readonly IEntitlementJwtPublicKeyCache _publicKeyCache;

        protected override string FileName { get; } = "entitlement_v2.dat";

        /// <summary>
        /// Raw JWT set by HandleAuthAcquireResponse or TryReadFromDisk. It is empty until one of
        /// them runs, and ValidateEntitlementJwt fails while it is blank.
        /// </summary>
        private string _jwt = string.Empty;

        /// <summary>
        /// Passed to every cache refresh. It is empty by default, so it must be set before
        /// validation needs a fresh key.
        /// </summary>
        public string PublicKeyEndpoint { get; set; } = string.Empty;

        public EntitlementServiceJwt(string directory, ILogger logger, IMachineLicenseEntitlements machineLicenseEntitlements)
            : base(directory, logger, machineLicenseEntitlements)
        {
            _publicKeyCachePath = Path.Combine(directory, "entitlement_v2-m.dat");
            _publicKeyCache = new EntitlementJwtPublicKeyCache(_publicKeyCachePath ?? "", _logger);
        }

        /// <summary>
        /// Returns null when the body does not parse as a JWT. On success it copies
        /// endpoints.ReleaseSeat onto the model so a later ReleaseSeatAsync knows where to POST.
        /// </summary>
        public override IEntitlementModel? CreateEntitlementModel(string responseBody, EntitlementEndpoints endpoints)
        {
            if (PackageEntitlementModel.TryCreateFromJwt(responseBody, out var entitlementModel))
            {
                entitlementModel.ReleaseSeatEndpoint = endpoints.ReleaseSeat;
                return entitlementModel;
            }

            return null;
        }

        /// <summary>
        /// Never throws to the caller. There are four outcomes: success with the raw body; an HTTP
        /// error with a parsed error message; an HTTP error whose body can't be parsed, which falls
        /// back to the reason phrase; or an exception, reported with IsOffline set.
        /// </summary>
        protected override async Task<AuthAcquireResult> AuthAcquireAsync(
            string accessToken,
            string userToken,
            string hardwareId,
            string version,
            string revuLang,
            EntitlementEndpoints endpoints,
            Func<HttpClient>? CreateHttpClient)
        {
            string responseBody = string.Empty;

            using (var client = CreateHttpClient?.Invoke() ?? new HttpClient())
            {
                // Logs the instance fields _hardwareId, _version and _revuLang, not the values
                // passed to this call.
                _logger.Debug("Entitlement:", "MachineID : " + _hardwareId + ":" + _version + ":" + _revuLang);

                var entitlementRequest = new EntitlementRequest(PRODUCT_NAME, version, hardwareId, "1", userToken);
                // Set before the request is sent, so the fetch time advances even when the request
                // fails.
                _lastFetchTime = DateTime.Now;
                string jsonData = JsonConvert.SerializeObject(entitlementRequest);

                try
                {
                    var endpoint = endpoints.AcquireSeat;
                    if (endpoint is null)
                    {
                        // Thrown inside the try, so the catch below turns a missing endpoint into
                        // an offline failure rather than an exception for the caller.
                        throw new ArgumentNullException("endpoint", "Entitlement endpoint is null");
                    }

                    // These go on the client's default headers, so every request sent through this
                    // client carries the bearer token, the requested language and the JSON accept
                    // type.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(revuLang));
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var responsePost = await client.PostAsync(endpoint, new StringContent(jsonData, Encoding.UTF8, "application/json"));
                    if (!responsePost.IsSuccessStatusCode)
                    {
                        _logger.Log(nameof(AEntitlementService), $"Failed to fetch entitlement: {responsePost.StatusCode} - {responsePost.ReasonPhrase}");
                        try
                        {
                            responseBody = await responsePost.Content.ReadAsStringAsync();

                            // The error_message field may itself hold a JSON object. In that case
                            // its error_description is used; for example
                            // "{\"error_description\":\"No seats\"}" gives "No seats".
                            var result = JsonConvert.DeserializeObject<EntitlementFailureResult>(responseBody);

                            string? errorMessage = null;
                            if (result.error_message != null && result.error_message.Trim().StartsWith("{"))
                            {
                                errorMessage = JsonConvert.DeserializeObject<EntitlementError>(result.error_message).error_description;
                            }
                            else
                            {
                                errorMessage = result.error_message;
                            }

                            // Stored before any model handling, so the message is kept even if
                            // parsing the model below fails.
                            _currentMessage = errorMessage;

                            // A failure body that mentions FeatureFlags is also read as an
                            // entitlement model. That model replaces the current one and raises
                            // the change event, although the acquire itself still reports failure.
                            if (!string.IsNullOrEmpty(responseBody) && responseBody.Contains("FeatureFlags"))
                            {
                                try
                                {
                                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Utc
                                    };

                                    var newModel = JsonConvert.DeserializeObject<PackageEntitlementModel>(responseBody, jsonSerializerSettings);
                                    newModel.ReleaseSeatEndpoint = endpoints.ReleaseSeat;
                                    if (newModel != null)
                                    {
                                        _entitlementModel = newModel;
                                        RaiseEntitlementChanged();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _logger.Err(nameof(AEntitlementService), "Failed to parse entitlementModel: " + ex.Message + ".", ex);

                                    // If that model can't be parsed, the current model falls back
                                    // to the default instead of keeping its previous value.
                                    _entitlementModel = _defaultModel;
                                }
                            }

                            _logger.Log(nameof(AEntitlementService), $"Error Message: {errorMessage}.");
                            _logger.Log(nameof(AEntitlementService), $"Error Display: {result.display_message}.");
                            // ResponseBody is empty on every failure path, so callers can use it
                            // only when Success is true.
                            return new AuthAcquireResult
                            {
                                Success = false,
                                ResponseBody = string.Empty,
                                ErrorMessage = errorMessage,
                                DisplayMessage = result.display_message,
                            };
                        }
                        catch (Exception ex)
                        {
                            // Reached when the failure body is empty or not the expected JSON. The
                            // HTTP reason phrase then becomes the message.
                            _logger.Err(nameof(AEntitlementService), "Failed to parse entitlement failure message: " + ex.Message + ".", ex);
                            _currentMessage = responsePost.ReasonPhrase;
                            return new AuthAcquireResult
                            {
                                Success = false,
                                ResponseBody = string.Empty,
                                ErrorMessage = responsePost.ReasonPhrase,
                                DisplayMessage = false,
                            };
                        }
                    }
                    // The success body is returned unparsed. In this class it later becomes _jwt
                    // through HandleAuthAcquireResponse and the model through
                    // CreateEntitlementModel.
                    responseBody = await responsePost.Content.ReadAsStringAsync();
                    return new AuthAcquireResult
                    {
                        Success = true,
                        ResponseBody = responseBody,
                        ErrorMessage = string.Empty,
                        DisplayMessage = false,
                    };
                }
                catch (Exception ex)
                {
                    // Network errors, timeouts and a missing endpoint end here and are flagged
                    // IsOffline, unlike HTTP error statuses.
                    _logger.Log(nameof(AEntitlementService), "Failed to fetch entitlement. " + ex.GetType().Name + ": " + ex.Message);
                    _currentMessage = ex.Message;
                    return new AuthAcquireResult
                    {
                        Success = false,
                        ResponseBody = string.Empty,
                        ErrorMessage = ex.Message,
                        DisplayMessage = false,
                        IsOffline = true,
                    };
                }
            }
        }

        /// <summary>
        /// Sends no request and returns a non-offline failure when the model has no release token,
        /// no access token, or a seat expiration already before NtpClock.UtcNow.
        /// </summary>
        protected override async Task<ReleaseSeatResult> ReleaseSeatAsync(IEntitlementModel pEntitlementModel, Func<HttpClient>? createHttpClient = null)
        {
            try
            {
                if (string.IsNullOrEmpty(pEntitlementModel?.ReleaseToken) ||
                    string.IsNullOrEmpty(pEntitlementModel?.AccessToken) ||
                    pEntitlementModel.SeatExpiration < NtpClock.UtcNow
                   )
                {
                    _logger.Log("AEntitlementService", "No seat to release");
                    return new ReleaseSeatResult()
                    {
                        Success = false,
                        IsOffline = false
                    };
                }

                using (var client = createHttpClient?.Invoke() ?? new HttpClient())
                {
                    var releaseSeatRequestValues = new ReleaseSeatRequest(pEntitlementModel);

                    var jsonData = JsonConvert.SerializeObject(releaseSeatRequestValues);

                    try
                    {
                        // Only the Accept header is set here. No Authorization header is added,
                        // unlike the acquire request.
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        var endpoint = pEntitlementModel.ReleaseSeatEndpoint;
                        if (endpoint is null)
                        {
                            _logger.Warn("AEntitlementService", "Entitlement is missing release seat endpoint");
                            // A missing endpoint gets the same offline result as a network
                            // failure.
                            return new ReleaseSeatResult()
                            {
                                Success = false,
                                IsOffline = true
                            };
                        }

                        var responsePost = await client.PostAsync(endpoint,
                            new StringContent(jsonData, Encoding.UTF8, "application/json"));

                        if (!responsePost.IsSuccessStatusCode)
                        {
                            _logger.Log("AEntitlementService", "Failed to release seat: " + responsePost.ReasonPhrase + ".");
                            // Bad Request answers are counted in _releaseRetryAttempts, which
                            // persists across calls. The trace goes 0→1 offline failure, 1→2
                            // offline failure, then 2→3, which exceeds 2, so the counter resets
                            // and the release is reported as successful.
                            if (responsePost.StatusCode == HttpStatusCode.BadRequest)
                            {
                                _releaseRetryAttempts++;
                                if (_releaseRetryAttempts > 2)
                                {
                                    _releaseRetryAttempts = 0;
                                    return new ReleaseSeatResult()
                                    {
                                        Success = true,
                                        IsOffline = false
                                    };
                                }
                                else
                                {
                                    return new ReleaseSeatResult()
                                    {
                                        Success = false,
                                        IsOffline = true
                                    };
                                }
                            }
                            else
                            {
                                // Any other error status is a plain failure: it is not marked
                                // offline and leaves the counter unchanged.
                                return new ReleaseSeatResult()
                                {
                                    Success = false,
                                    IsOffline = false
                                };
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Log("AEntitlementService", "Failed to release seat, " + ex.GetType().Name + ": " + ex.Message + ".");

                        return new ReleaseSeatResult()
                        {
                            Success = false,
                            IsOffline = true
                        };
                    }

                    // A successful release also clears the Bad Request counter.
                    _releaseRetryAttempts = 0;
                    return new ReleaseSeatResult()
                    {
                        Success = true,
                        IsOffline = false
                    };
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from outside the inner try, such as those from building the
                // request or creating the client. They are logged and end in the non-offline
                // failure below.
                _logger.Err(ex);
            }

            return new ReleaseSeatResult()
            {
                Success = false,
                IsOffline = false
            };
        }

        /// <summary>
        /// Returns false with a null model when the file is absent, can't be read, or holds a JWT
        /// that does not parse. No signature is checked here; ValidateEntitlements does that.
        /// </summary>
        protected override bool TryReadFromDisk(out IEntitlementModel? entitlementModel)
        {
            if (!File.Exists(EntitlementPath))
            {
                entitlementModel = null;
                return false;
            }

            try
            {
                var result = JsonConvert.DeserializeObject<JWTAndReleaseSeatEndpoint>(File.ReadAllText(EntitlementPath));
                // Set before parsing, so even a JWT that fails to parse stays in _jwt.
                _jwt = result.JWT;
                var releaseSeatEndpoint = result.ReleaseSeatEndpoint;

                if (PackageEntitlementModel.TryCreateFromJwt(_jwt, out entitlementModel))
                {
                    entitlementModel.ReleaseSeatEndpoint = releaseSeatEndpoint;
                    return true;
                }
                else
                {
                    entitlementModel = null;
                    return false;
                }
            }
            catch (Exception e)
            {
                _logger.Err(nameof(EntitlementServiceJwt), "Failed to read " + FileName, e);
                entitlementModel = null;
                return false;
            }
        }

        protected override void SaveToDisk()
        {
            // What gets saved is the raw _jwt, not a re-serialization of the model;
            // _entitlementModel is only read for its release endpoint.
            SaveToDisk(EntitlementPath, _jwt, _entitlementModel.ReleaseSeatEndpoint);
        }

        private void SaveToDisk(string filePath, string jwt, string releaseSeatEndpoint)
        {
            try
            {
                // The JSON is built before the mutex is taken, so the lock covers only the
                // directory creation and the write.
                var serializedJWTAndReleaseSeatEndpoint = JsonConvert.SerializeObject(
                    new JWTAndReleaseSeatEndpoint()
                    {
                        JWT = jwt,
                        ReleaseSeatEndpoint = releaseSeatEndpoint
                    }
                );
                // The shared named mutex keeps this write from interleaving with other users of
                // the entitlement file; it is released in the finally block.
                _mutex.WaitOne();
                var file = new FileInfo(filePath);
                // Creates the target directory if it does not exist yet.
                file.Directory.Create();
                File.WriteAllText(filePath, serializedJWTAndReleaseSeatEndpoint);
            }
            catch (Exception e)
            {
                _logger.Err("AEntitlementService", "Failed to save " + FileName, e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Valid only when the JWT signature checks out and the model's offline expiration is later
        /// than NtpClock.UtcNow. The signature is checked on _jwt, while the expiration is read
        /// from _entitlementModel.
        /// </summary>
        public override bool ValidateEntitlements()
        {
            if (ValidateEntitlementJwt() == false)
            {
                return false;
            }

            return _entitlementModel.OfflineExpiration > NtpClock.UtcNow;
        }

        /// <summary>
        /// Keeps the raw success body as the JWT, which is later saved and validated.
        /// </summary>
        protected override void HandleAuthAcquireResponse(string responseBody)
        {
            _jwt = responseBody;
        }

        /// <summary>
        /// The log codes -1 to -4 mark the failing step: blank JWT, no key available, no key after
        /// a refresh, and signature still invalid with the refreshed key. The first signature
        /// failure triggers one blocking cache refresh, for the case where the signing key has
        /// changed.
        /// </summary>
        private bool ValidateEntitlementJwt()
        {
            if (string.IsNullOrWhiteSpace(_jwt))
            {
                _logger.Log(nameof(AEntitlementService), "JWT Validation: -1");
                return false;
            }

            if (!TryGetPublicKey(out var publicKey))
            {
                _logger.Log(nameof(AEntitlementService), "JWT Validation: -2");
                return false;
            }

            if (!JwtValidator.ValidateJwt(_jwt, publicKey))
            {
                // Runs the async refresh on the thread pool and blocks until it finishes, so
                // validation stays synchronous.
                Task.Run(() => _publicKeyCache.UpdatePublicKeyCacheAsync(PublicKeyEndpoint)).Wait();

                if (!TryGetPublicKey(out publicKey))
                {
                    _logger.Log(nameof(AEntitlementService), "JWT Validation: -3");
                    return false;
                }
                if (!JwtValidator.ValidateJwt(_jwt, publicKey))
                {
                    _logger.Log(nameof(AEntitlementService), "JWT Validation: -4");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only if the cache still has no key after one synchronous refresh. Combined
        /// with ValidateEntitlementJwt, a single validation can therefore refresh the cache twice.
        /// </summary>
        private bool TryGetPublicKey(out string publicKey)
        {
            if (!_publicKeyCache.TryGetPublicKey(out publicKey))
            {
                Task.Run(() => _publicKeyCache.UpdatePublicKeyCacheAsync(PublicKeyEndpoint)).Wait();
                if (!_publicKeyCache.TryGetPublicKey(out publicKey))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// On-disk shape of entitlement_v2.dat: the JWT plus the release-seat endpoint, which
    /// TryReadFromDisk restores onto the model it rebuilds.
    /// </summary>
    public class JWTAndReleaseSeatEndpoint
    {
        public string JWT { get; set; }
        public string ReleaseSeatEndpoint { get; set;}
    }
}
