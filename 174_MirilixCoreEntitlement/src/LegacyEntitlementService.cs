/*
 * Keeps the entitlement as the JSON-serialized model itself, encrypted with Windows DPAPI for the
 * current user and stored in entitlement.dat. Reads and writes go through the shared mutex. A file
 * that is missing, can't be read or can't be decrypted yields the default model. A file that
 * decrypts but throws while deserializing, or has no features, is also deleted. Acquire and
 * release follow the same response handling as the JWT service, but with different headers, and
 * validation checks only the offline expiration.
 */
using Mirilix.Core.Entitlement.Models;
using Mirilix.Core.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement.MachineLicense;

namespace Mirilix.Core.Entitlement
{
    public class LegacyEntitlementService : AEntitlementService
    {
        #region Fields

        /// <summary>
        /// Extra entropy given to DPAPI in both Protect and Unprotect. The same bytes must be used
        /// for both, or files that already exist can no longer be decrypted.
        /// </summary>
        private readonly byte[] _entropy = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 };

        protected override string FileName { get; } = "entitlement.dat";

        #endregion Fields

        #region Constructors

        public LegacyEntitlementService(string directory, ILogger logger, IMachineLicenseEntitlements machineLicenseEntitlements)
            : base(directory, logger, machineLicenseEntitlements)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Always returns true. A missing or bad file shows up as the default model from ReadModel
        /// rather than as a false result.
        /// </summary>
        protected override bool TryReadFromDisk(out IEntitlementModel? entitlementModel)
        {
            entitlementModel = ReadModel(EntitlementPath);
            return true;
        }

        protected override void SaveToDisk()
        {
            // Writes the whole current model and expects _entitlementModel to be non-null.
            SaveToDisk(EntitlementPath, _entitlementModel, _entitlementModel.IsSeatAquired);
        }

        private void SaveToDisk(string pPath, IEntitlementModel pEntitlementModel, bool pIsSeatAquired)
        {
            try
            {
                // The mutex is taken before serialization, so the lock covers serializing,
                // encrypting and writing.
                _mutex.WaitOne();
                var entitlementJson = JsonConvert.SerializeObject(pEntitlementModel);
                var file = new FileInfo(pPath);
                file.Directory.Create();

                // Encoded as ASCII, and ReadFromDisk decodes as ASCII, so any non-ASCII character
                // in the JSON is stored and read back as '?'.
                var encrypted = Protect(Encoding.ASCII.GetBytes(entitlementJson));
                File.WriteAllBytes(pPath, encrypted);
            }
            catch (Exception e)
            {
                _logger.Err(nameof(AEntitlementService), "Failed to save " + FileName, e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns the saved model when it is well formed, otherwise _defaultModel. The file is
        /// deleted only for a model with no features or for an exception raised here; a null
        /// deserialization or a failed read leaves it in place.
        /// </summary>
        protected IEntitlementModel ReadModel(string pFilePath)
        {
            try
            {
                if (ReadFromDisk(pFilePath, out string entilementJson))
                {
                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
                    {
                        DateTimeZoneHandling = DateTimeZoneHandling.Utc
                    };
                    // UTC handling returns date fields as UTC, which matches the NtpClock.UtcNow
                    // comparisons in ValidateEntitlements and ReleaseSeatAsync.
                    var model = JsonConvert.DeserializeObject<PackageEntitlementModel>(entilementJson, jsonSerializerSettings);
                    if (model is null)
                    {
                        _logger.Log(nameof(AEntitlementService), "Failed to deserialize " + FileName);
                        return _defaultModel;
                    }

                    // A null FeatureFlags or an empty Features list counts as malformed. A null
                    // Features list throws instead and reaches the catch below, which also deletes
                    // the file.
                    var wasMalFormed = model.FeatureFlags is null || !model.FeatureFlags.Features.Any();
                    if (wasMalFormed)
                    {
                        _logger.Log(nameof(AEntitlementService), "Deserialized model is malformed " + FileName);
                    }
                    if (wasMalFormed)
                    {
                        DeleteEntitlementFile(pFilePath, false);
                        return _defaultModel;
                    }
                    else
                    {
                        return model;
                    }
                }
                else
                {
                    return _defaultModel;
                }
            }
            catch (Exception ex)
            {
                _logger.Err(nameof(AEntitlementService), null, ex);
                DeleteEntitlementFile(pFilePath, false);
                return _defaultModel;
            }
        }

        /// <summary>
        /// Yields true with decrypted JSON only when the file exists and decoding succeeds. Any
        /// exception, including decoding the null that Unprotect returns after a decryption error,
        /// is logged and gives false.
        /// </summary>
        private bool ReadFromDisk(string pPath, out string? pEntilementJson)
        {
            pEntilementJson = null;
            try
            {
                // Held across the existence check and the read, so a save through the same mutex
                // can't run in between.
                _mutex.WaitOne();
                if (File.Exists(pPath))
                {
                    byte[] encrypted = File.ReadAllBytes(pPath);
                    pEntilementJson = Encoding.ASCII.GetString(Unprotect(encrypted));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _logger.Err("AEntitlementService", "Failed to read " + FileName, e);
                return false;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Deserializes the body directly into the model with UTC dates and attaches
        /// endpoints.ReleaseSeat. Malformed JSON throws to the caller instead of returning null.
        /// </summary>
        public override IEntitlementModel? CreateEntitlementModel(string entitlementResponceStr, EntitlementEndpoints endpoints)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };
            var model = JsonConvert.DeserializeObject<PackageEntitlementModel>(entitlementResponceStr, jsonSerializerSettings);
            model.ReleaseSeatEndpoint = endpoints.ReleaseSeat;
            return model;
        }

        /// <summary>
        /// Differs from the JWT service only in the request it sends: it adds only the
        /// Revu-Language header, and sends the body as StringContent with its default text/plain
        /// content type. It sets no bearer or Accept header.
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

                // Logs the instance fields, not the values passed to this call.
                _logger.Debug("Entitlement:", "MachineID : " + _hardwareId + ":" + _version + ":" + _revuLang);


                var entitlementRequest = new EntitlementRequest(PRODUCT_NAME, version, hardwareId, "1", userToken);
                // Set before sending, so it advances even when the request fails.
                _lastFetchTime = DateTime.Now;
                string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(entitlementRequest);

                try
                {
                    var endpoint = endpoints.AcquireSeat;

                    if (endpoint == null)
                    {
                        // Caught below and returned as an offline failure.
                        throw new ArgumentNullException("endpoint", "Entitlement endpoint is null");
                    }

                    client.DefaultRequestHeaders.Add("Revu-Language", revuLang);
                    var responsePost = await client.PostAsync(endpoint, new StringContent(jsonData));

                    if (!responsePost.IsSuccessStatusCode)
                    {
                        _logger.Log(nameof(AEntitlementService), $"Failed to fetch entitlement: {responsePost.StatusCode} - {responsePost.ReasonPhrase}");
                        try
                        {
                            responseBody = await responsePost.Content.ReadAsStringAsync();

                            // The error_message field may hold nested JSON, in which case its
                            // error_description becomes the message.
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

                            _currentMessage = errorMessage;

                            // A failure body mentioning FeatureFlags replaces the current model
                            // and raises the change event, even though the acquire reports
                            // failure.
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

                                    // A model that can't be parsed resets the current model to the
                                    // default.
                                    _entitlementModel = _defaultModel;
                                }
                            }

                            _logger.Log(nameof(AEntitlementService), $"Error Message: {errorMessage}.");
                            _logger.Log(nameof(AEntitlementService), $"Error Display: {result.display_message}.");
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
                            // An empty or non-JSON failure body falls back to the HTTP reason
                            // phrase.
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
                    // The raw success body is returned; CreateEntitlementModel deserializes it
                    // into the model.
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
                    // Exceptions, including a missing endpoint and network errors, are reported
                    // with IsOffline set.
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
        /// Returns a non-offline failure without any request when the release token or access token
        /// is missing, or the seat expired before NtpClock.UtcNow.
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
                    var requestValues = new ReleaseSeatRequest(pEntitlementModel);

                    var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(requestValues);

                    try
                    {
                        // The model's access token is sent as a bearer Authorization header.
                        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + pEntitlementModel.AccessToken);
                        var endpoint = pEntitlementModel.ReleaseSeatEndpoint;
                        if (endpoint is null)
                        {
                            // A missing endpoint is reported as offline.
                            _logger.Warn("AEntitlementService", "Entitlement is missing release seat endpoint");
                            return new ReleaseSeatResult()
                            {
                                Success = false,
                                IsOffline = true
                            };
                        }
                        var responsePost = await client.PostAsync(endpoint, new StringContent(jsonData));

                        if (!responsePost.IsSuccessStatusCode)
                        {
                            _logger.Log("AEntitlementService", "Failed to release seat: " + responsePost.ReasonPhrase + ".");
                            // The third Bad Request in a row (counter 2→3) resets the counter and
                            // reports the release as successful. The first two return offline
                            // failures.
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
                                // Other error statuses are non-offline failures that leave the
                                // counter as it is.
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

                    // A successful release clears the Bad Request counter.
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
                // Logged and returned as the non-offline failure below.
                _logger.Err(ex);
            }

            return new ReleaseSeatResult()
            {
                Success = false,
                IsOffline = false
            };
        }

        /// <summary>
        /// No signature exists for this format, so only the offline expiration is checked; an
        /// expiration one minute after NtpClock.UtcNow passes.
        /// </summary>
        public override bool ValidateEntitlements()
        {
            return _entitlementModel.OfflineExpiration > NtpClock.UtcNow;
        }

        #endregion Methods

        #region encryption

        /// <summary>
        /// With CurrentUser scope, only the same Windows user can decrypt the result. A
        /// CryptographicException is logged and gives null.
        /// </summary>
        private byte[]? Protect(byte[] data)
        {
            try
            {
                return ProtectedData.Protect(data, _entropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                _logger?.Err(nameof(AEntitlementService), "Error encrypting token cache.", e);
                return null;
            }
        }

        /// <summary>
        /// A file written by another user or with different entropy fails here and gives null,
        /// which ReadFromDisk turns into a false result.
        /// </summary>
        private byte[]? Unprotect(byte[] data)
        {
            try
            {
                return ProtectedData.Unprotect(data, _entropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                _logger?.Err(nameof(AEntitlementService), "Error decrypting token cache.", e);
                return null;
            }
        }
        #endregion
    }
}
