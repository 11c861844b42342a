/*
 * Wraps the licensing service's v2 REST routes around one HttpClient whose base address is cut
 * down to the server root. Each public call first rewrites the client's default headers with the
 * caller's bearer token, then sends one request and reads the whole body as a string.
 * ProviderResponseMessage then maps the status and deserializes either the expected payload or an
 * HttpError. HTTP error statuses come back inside the result rather than as exceptions. The one
 * explicit throw is the blank-token check in the named-user AcquireSeatAsync. Dispose releases the
 * shared client.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Licensing.Client.Helpers;
using Mirilix.Licensing.Client.Requests;
using Mirilix.Licensing.Client.Responses;
using Newtonsoft.Json;

namespace Mirilix.Licensing.Client.WebApi
{
    /// <summary>
    /// Every endpoint is virtual, so a subclass can replace single calls. Dispose disposes _client
    /// even when it came from outside.
    /// </summary>
    internal class WebApiProvider : IWebApiProvider, IDisposable
    {
        /// <summary>
        /// Shared by all calls. SetHeaders replaces its default headers at the start of each call
        /// instead of setting headers on individual request messages.
        /// </summary>
        private readonly HttpClient _client;

        /// <summary>
        /// Proxy use is switched on only when a proxy is given. With null, UseProxy is false, so no
        /// proxy is used at all, not even the system default.
        /// </summary>
        internal WebApiProvider(Uri baseAddress, IWebProxy proxy)
        {
            var handler = new HttpClientHandler
            {
                Proxy = proxy,
                UseProxy = proxy != null
            };

            _client = new HttpClient(handler)
            {
                BaseAddress = SanitizeBaseAddress(baseAddress)
            };
        }

        /// <summary>
        /// Lets callers supply the message pipeline, for example a stub handler that returns canned
        /// responses. The base address is still trimmed to the server root.
        /// </summary>
        internal WebApiProvider(Uri baseAddress, HttpMessageHandler handler)
        {
            _client = new HttpClient(handler)
            {
                BaseAddress = SanitizeBaseAddress(baseAddress)
            };
        }

        /// <summary>
        /// Takes the client as it is. Its BaseAddress is not trimmed, so it must already be a root
        /// the relative v2 routes resolve against, and Dispose will dispose it as well.
        /// </summary>
        internal WebApiProvider(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Fetches the caller's profile from getme. The route has no id, so the only
        /// caller-specific value sent is the bearer token.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<User>> GetUserAsync(string bearerToken)
        {
            SetHeaders(bearerToken);
            var response = await _client.GetAsync("api/v2/getme").ConfigureAwait(false);
            // The body is read whatever the status, because error replies carry their details in
            // it.
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<User>(response, content);
        }

        /// <summary>
        /// Reads one license by serial, which becomes a path segment: serial 1234 requests
        /// api/v2/license/1234.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<License>> GetLicenseAsync(string bearerToken, int serial)
        {
            SetHeaders(bearerToken);
            var response = await _client.GetAsync($"api/v2/license/{serial}").ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<License>(response, content);
        }

        /// <summary>
        /// Lists the seats under a license. An error status leaves Content unset and fills
        /// HttpError instead.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<IEnumerable<Seat>>> GetSeatsAsync(string bearerToken, int serial)
        {
            SetHeaders(bearerToken);
            var response = await _client.GetAsync($"api/v2/license/{serial}/seats").ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<IEnumerable<Seat>>(response, content);
        }

        /// <summary>
        /// Serial-scoped seat acquisition. Every argument except the token and serial goes into an
        /// AcquireRequest JSON body, and the serial goes into the route.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Seat>> AcquireSeatAsync(string bearerToken, int serial, string productKey, string version,
            string device, string userName, DateTimeOffset? expiration, string deviceContext, string deviceContextType)
        {
            SetHeaders(bearerToken);
            var content = new StringContent(JsonConvert.SerializeObject(new AcquireRequest
            {
                Device = device,
                UserName = userName,
                Expiration = expiration,
                ProductKey = productKey,
                Version = version,
                DeviceContext = deviceContext,
                DeviceContextType = deviceContextType
            }), Encoding.UTF8, "application/json");

            // POST to api/v2/seat/{serial}. The body is read even on failure so that
            // ProviderResponseMessage can parse the error payload.
            var response = await _client.PostAsync($"api/v2/seat/{serial}", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Seat>(response, result);
        }

        /// <summary>
        /// Named-user seat acquisition. Unlike the serial overload, no serial or product key is
        /// sent. Operating system details and the optional friendly name are added to the body
        /// instead.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<NamedUserSeat>> AcquireSeatAsync(string bearerToken, string version,
            string device, string userName, DateTimeOffset? expiration, string deviceContext, string deviceContextType,
            string osVersion, OperatingSystem operatingSystem, string deviceFriendlyName = null)
        {
            // Null, empty or whitespace tokens are refused with a SecurityException carrying
            // Resource.InvalidToken, before any header is changed or request sent.
            if (string.IsNullOrWhiteSpace(bearerToken))
            {
                throw new SecurityException(Resource.InvalidToken);
            }

            SetHeaders(bearerToken);
            var content = new StringContent(JsonConvert.SerializeObject(new NamedUserAcquireRequest
            {
                OperatingSystem = operatingSystem,
                OperatingSystemVersion = osVersion,
                Device = device,
                UserName = userName,
                Expiration = expiration,
                Version = version,
                DeviceContext = deviceContext,
                DeviceContextType = deviceContextType,
                DeviceFriendlyName = deviceFriendlyName
            }), Encoding.UTF8, "application/json");

            // Posts to api/v2/seat with no serial segment. The reply is read as a NamedUserSeat,
            // which adds a product key, computer id and computer key to a Seat.
            var response = await _client.PostAsync("api/v2/seat", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<NamedUserSeat>(response, result);
        }

        /// <summary>
        /// Releases a seat with a DELETE. bearerToken goes into the Authorization header, and token
        /// becomes the last path segment that picks the seat.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Seat>> ReleaseSeatAsync(string bearerToken, string token)
        {
            SetHeaders(bearerToken);
            var response = await _client.DeleteAsync($"api/v2/seat/{token}").ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Seat>(response, content);
        }

        /// <summary>
        /// Fixed route with no seat id: the bearer token and the route are all this call sends.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Seat>> ReleaseOldestDeviceAsync(string bearerToken)
        {
            SetHeaders(bearerToken);
            var response = await _client.DeleteAsync($"api/v2/seat/oldest").ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Seat>(response, content);
        }

        /// <summary>
        /// Changes a seat's expiration and computer name. The seat token appears twice, in the
        /// route and in the body's Token field.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Seat>> UpdateSeatAsync(string bearerToken, int serial, string seatToken, DateTimeOffset? newExpiration, string computerName)
        {
            SetHeaders(bearerToken);

            // seatToken is already a string, so ToString returns it unchanged. A null seatToken
            // throws NullReferenceException here, before any request goes out.
            var content = new StringContent(JsonConvert.SerializeObject(new UpdateSeatRequest
            {
                Token = seatToken.ToString(),
                NewExpiration = newExpiration,
                ComputerName = computerName
            }), Encoding.UTF8, "application/json");

            var response = await _client.PutAsync($"api/v2/seat/{seatToken}", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Seat>(response, result);
        }

        /// <summary>
        /// Reads one seat by token with a GET and handles the reply the same way as the other seat
        /// calls.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Seat>> GetSeatAsync(string bearerToken, string seatToken)
        {
            SetHeaders(bearerToken);
            var response = await _client.GetAsync($"api/v2/seat/{seatToken}").ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Seat>(response, result);
        }

        /// <summary>
        /// Authorizes a computer under license serialNumber by posting its product key, id, name,
        /// user and version as a LicenseRequest. The reply is read as a Device.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Device>> AuthorizeAsync(string bearerToken, int serialNumber, string productKey,
            string computerId, string computerName, string userName, string version)
        {
            SetHeaders(bearerToken);

            var content = new StringContent(JsonConvert.SerializeObject(new LicenseRequest
            {
                ProductKey = productKey,
                ComputerId = computerId,
                ComputerName = computerName,
                UserName = userName,
                Version = version
            }), Encoding.UTF8, "application/json");

            var response = await _client.PostAsync($"api/v2/license/{serialNumber}/authorize", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Device>(response, result);
        }

        /// <summary>
        /// Like AuthorizeAsync, but it sends both the old and the new computer id in an
        /// ImagedLicenseRequest to the authorizeImaged route.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Device>> AuthorizeImagedAsync(string bearerToken, int serialNumber, string productKey,
            string oldComputerId, string newComputerId, string computerName, string userName, string version)
        {
            SetHeaders(bearerToken);
            var content = new StringContent(JsonConvert.SerializeObject(new ImagedLicenseRequest
            {
                ProductKey = productKey,
                OldComputerId = oldComputerId,
                NewComputerId = newComputerId,
                ComputerName = computerName,
                UserName = userName,
                Version = version
            }), Encoding.UTF8, "application/json");

            var response = await _client.PostAsync($"api/v2/license/{serialNumber}/authorizeImaged", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Device>(response, result);
        }

        /// <summary>
        /// Removes a computer's authorization with no body. Product key and computer id travel as
        /// path segments: serial 7, key K and id C give api/v2/license/7/unauthorize/K/C.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Device>> UnauthorizeAsync(string bearerToken, int serialNumber, string productKey, string computerId)
        {
            SetHeaders(bearerToken);
            var uri = $"api/v2/license/{serialNumber}/unauthorize/{productKey}/{computerId}";
            var response = await _client.DeleteAsync(uri).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Device>(response, result);
        }

        /// <summary>
        /// Sends a ping for a computer as a PUT, and the reply is parsed as Ping.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Ping>> PingAsync(string bearerToken, int serialNumber, string productKey, string computerId,
            string version, string computerName, string userName, bool isBootPing)
        {
            SetHeaders(bearerToken);

            // Convert.ToString(true) yields "True", so the body carries "True" or "False" as text
            // rather than a JSON boolean.
            var content = new StringContent(JsonConvert.SerializeObject(new LicenseRequest
            {
                ProductKey = productKey,
                ComputerId = computerId,
                Version = version,
                UserName = userName,
                IsBootPing = Convert.ToString(isBootPing),
                ComputerName = computerName
            }), Encoding.UTF8, "application/json");

            var response = await _client.PutAsync($"api/v2/license/{serialNumber}/ping", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Ping>(response, result);
        }

        /// <summary>
        /// Sends a computer's current name and version for a license with a PUT to
        /// api/v2/license/{serial}. It reuses LicenseRequest with only four fields set, and the
        /// rest stay at their defaults.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Update>> UpdateAsync(string bearerToken, int serialNumber, string productKey, string computerId,
            string computerName, string version)
        {
            SetHeaders(bearerToken);

            var content = new StringContent(JsonConvert.SerializeObject(new LicenseRequest
            {
                ProductKey = productKey,
                ComputerId = computerId,
                ComputerName = computerName,
                Version = version
            }), Encoding.UTF8, "application/json");

            var response = await _client.PutAsync($"api/v2/license/{serialNumber}", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Update>(response, result);
        }

        /// <summary>
        /// Sets a status string for a computer under a license. The status text is sent as given,
        /// and the reply is read as a BooleanResponse.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<BooleanResponse>> Status(string bearerToken, string status, int serial,
            string productKey, string computerId, string userName)
        {
            SetHeaders(bearerToken);

            var content = new StringContent(JsonConvert.SerializeObject(new StatusRequest
            {
                ProductKey = productKey,
                ComputerId = computerId,
                UserName = userName,
                Status = status
            }), Encoding.UTF8, "application/json");

            var response = await _client.PutAsync($"api/v2/license/{serial}/status", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<BooleanResponse>(response, result);
        }

        /// <summary>
        /// Posts one log entry. context and contextType fill DeviceContext and DeviceContextType,
        /// and actionDateTime is a required DateTimeOffset, unlike the nullable expirations in the
        /// seat calls.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Log>> LogAsync(string bearerToken, int serial, string productKey, string version,
            string device, string userName, string action, DateTimeOffset actionDateTime, string context, string contextType, string additionalData)
        {
            SetHeaders(bearerToken);
            var content = new StringContent(JsonConvert.SerializeObject(new LogRequest
            {
                Device = device,
                UserName = userName,
                Action = action,
                ActionDateTime = actionDateTime,
                ProductKey = productKey,
                Version = version,
                DeviceContext = context,
                DeviceContextType = contextType,
                AdditionalData = additionalData
            }), Encoding.UTF8, "application/json");

            var response = await _client.PostAsync($"api/v2/log/{serial}", content).ConfigureAwait(false);
            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return ProviderResponseMessage<Log>(response, result);
        }

        /// <summary>
        /// Response mapping used by every endpoint. It converts the status through
        /// ConvertToLicenseProviderStatus, so codes missing from ProviderStatusCode become
        /// BadRequest. It keeps the raw HttpResponseMessage for callers, then fills Content on
        /// success or HttpError otherwise.
        /// </summary>
        private static ProviderResponseMessage<T> ProviderResponseMessage<T>(HttpResponseMessage response, string content)
        {
            var result = new ProviderResponseMessage<T>
            {
                StatusCode = response.StatusCode.ConvertToLicenseProviderStatus(),
                HttpResponseMessage = response
            };

            // Success is decided by result.IsSuccessStatusCode, after the status has already been
            // converted.
            if (result.IsSuccessStatusCode)
            {
                result.Content = Deserialize<T>(content);
            }
            else
            {
                // An error body that is empty or not JSON gives a null HttpError rather than an
                // exception. For example, a 404 with an empty body leaves both Content and
                // HttpError unset.
                result.HttpError = content != null ? Deserialize<HttpError>(content) : null;
            }

            return result;
        }

        /// <summary>
        /// Lenient JSON parse used for both payloads and errors. Blank input and malformed JSON
        /// both give default(T), so a caller cannot tell an empty body from a bad one.
        /// </summary>
        internal static T Deserialize<T>(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                return default(T);
            }

            // Only JsonException is caught. For a value-type T the fallback is its zero value, not
            // null.
            try
            {
                return JsonConvert.DeserializeObject<T>(data);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Rebuilds the default headers for the next request: a JSON Accept header, the bearer
        /// token and the UI language.
        /// </summary>
        private void SetHeaders(string bearerToken)
        {
            // Clearing first stops values from piling up. Without it, the second call's Add of
            // Authorization would throw, because that header takes a single value.
            _client.DefaultRequestHeaders.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // The token string is sent verbatim as the header value, so any scheme such as Bearer
            // must already be part of it. Add validates the value.
            _client.DefaultRequestHeaders.Add("Authorization", bearerToken);
            // TryAddWithoutValidation skips header parsing. TwoLetterISOLanguageName gives, for
            // example, "de" for a German UI culture.
            _client.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Disposing the client also disposes the handler it was built with. The null-conditional
        /// tolerates a null client passed to the third constructor.
        /// </summary>
        public void Dispose()
        {
            _client?.Dispose();
        }

        public static Uri SanitizeBaseAddress(Uri baseAddress)
        {
            return new Uri($"{baseAddress.Scheme}://{baseAddress.Authority}/");
        }
    }
}
