/*
 * Wraps one HttpClient that calls a licensing web API under fixed relative routes beginning
 * api/v2. Each call first resets the client's default headers with the caller's bearer token, then
 * sends a GET, POST, PUT or DELETE; where a call has a body, it is JSON serialized from a request
 * object. Every call reads the whole response body as text and passes it, with the response, to
 * the ProviderResponseMessage builder. That builder turns the body into the expected result type
 * on success, or into an HttpError otherwise. The base address is cut down to scheme and
 * authority, so the routes resolve from the host root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Text;
using System.Threading.Tasks;

using Mirilix.Licensing.Client.Requests;
using Mirilix.Licensing.Client.Responses;

using Newtonsoft.Json;

namespace Mirilix.Licensing.Client
{
    internal class WebApiProvider : IDisposable
    {
        /// <summary>
        /// The one client used by every call; its DefaultRequestHeaders are overwritten by
        /// SetHeaders on each call, so they hold only the most recent caller's token.
        /// </summary>
        readonly HttpClient _client;

        /// <summary>
        /// UseProxy is true only when a proxy is given, so a null proxy makes the handler send
        /// requests directly, without using a system proxy either.
        /// </summary>
        internal WebApiProvider(Uri baseAddress, IWebProxy proxy)
        {
            var handler = new HttpClientHandler { Proxy = proxy, UseProxy = proxy != null };
            _client = new HttpClient(handler) { BaseAddress = SanitizeBaseAddress(baseAddress) };
        }

        /// <summary>
        /// The single-argument HttpClient constructor takes ownership of the handler, so disposing
        /// this provider disposes the handler too.
        /// </summary>
        internal WebApiProvider(Uri baseAddress, HttpMessageHandler handler)
        {
            _client = new HttpClient(handler) { BaseAddress = SanitizeBaseAddress(baseAddress) };
        }

        /// <summary>
        /// The given client's BaseAddress is used as it is, without SanitizeBaseAddress, and
        /// Dispose will still dispose this client.
        /// </summary>
        internal WebApiProvider(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Virtual, like the other calls, so a subclass can replace any single request.
        /// ConfigureAwait(false) lets the continuations run without the caller's synchronization
        /// context.
        /// </summary>
        internal virtual async Task<ProviderResponseMessage<User>> GetUserAsync(string bearerToken)
        {
            SetHeaders(bearerToken);

            var response = await _client.GetAsync("api/v2/getme").ConfigureAwait(false);
            // The body is read whatever the status code, so error responses still reach HttpError
            // parsing.
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<User>(response, responseContent);
        }

        /// <summary>
        /// The serial is formatted into the path, for example 42 gives api/v2/license/42.
        /// </summary>
        internal virtual async Task<ProviderResponseMessage<License>> GetLicenseAsync(string bearerToken, int serial)
        {
            SetHeaders(bearerToken);

            var response = await _client.GetAsync($"api/v2/license/{serial}").ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<License>(response, responseContent);
        }

        /// <summary>
        /// On success the JSON body must be an array to deserialize into the seat sequence; any
        /// other shape fails and yields null.
        /// </summary>
        internal virtual async Task<ProviderResponseMessage<IEnumerable<Seat>>> GetSeatsAsync(string bearerToken, int serial)
        {
            SetHeaders(bearerToken);

            var response = await _client.GetAsync($"api/v2/license/{serial}/seats").ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<IEnumerable<Seat>>(response, responseContent);
        }

        /// <summary>
        /// Acquires a seat on a licensed serial by POSTing to api/v2/seat/{serial}; a null
        /// expiration is serialized as whatever AcquireRequest's JSON settings produce for a null
        /// DateTimeOffset.
        /// </summary>
        internal virtual async Task<ProviderResponseMessage<Seat>> AcquireSeatAsync(
            string bearerToken,
            int serial,
            string productKey,
            string version,
            string device,
            string userName,
            DateTimeOffset? expiration,
            string deviceContext,
            string deviceContextType)
        {
            SetHeaders(bearerToken);
            var request = JsonConvert.SerializeObject(
                new AcquireRequest
                {
                    Device = device,
                    UserName = userName,
                    Expiration = expiration,
                    ProductKey = productKey,
                    Version = version,
                    DeviceContext = deviceContext,
                    DeviceContextType = deviceContextType
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            var response = await _client.PostAsync($"api/v2/seat/{serial}", requestContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Seat>(response, responseContent);
        }

        /// <summary>
        /// Unlike the other calls, this one checks the token itself: a null, empty or whitespace
        /// token throws SecurityException before any header is changed or request is sent.
        /// </summary>
        internal virtual async Task<ProviderResponseMessage<NamedUserSeat>> AcquireSeatAsync(
            string bearerToken,
            string version,
            string device,
            string userName,
            DateTimeOffset? expiration,
            string deviceContext,
            string deviceContextType,
            string osVersion,
            OperatingSystem operatingSystem,
            string deviceFriendlyName = null)
        {
            if (String.IsNullOrWhiteSpace(bearerToken))
            {
                throw new SecurityException(Resource.InvalidToken);
            }

            SetHeaders(bearerToken);

            var request = JsonConvert.SerializeObject(
                new NamedUserAcquireRequest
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
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            // The route has no serial, so the server has to find the seat from the token and the
            // named-user body.
            var response = await _client.PostAsync("api/v2/seat", requestContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<NamedUserSeat>(response, responseContent);
        }

        /// <summary>
        /// The seat token is placed directly in the path, for example a token abc gives
        /// api/v2/seat/abc.
        /// </summary>
        internal virtual async Task<ProviderResponseMessage<Seat>> ReleaseSeatAsync(string bearerToken, string token)
        {
            SetHeaders(bearerToken);

            var response = await _client.DeleteAsync($"api/v2/seat/{token}").ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Seat>(response, responseContent);
        }

        internal virtual async Task<ProviderResponseMessage<Seat>> ReleaseOldestDeviceAsync(string bearerToken)
        {
            SetHeaders(bearerToken);

            // The fixed segment oldest selects the seat, so the request carries only the bearer
            // token and no body.
            var response = await _client.DeleteAsync($"api/v2/seat/oldest").ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Seat>(response, responseContent);
        }

        /// <summary>
        /// The seat token is sent twice, once as the route segment and once as Token in the body;
        /// the serial parameter is not used in the request.
        /// </summary>
        internal virtual async Task<ProviderResponseMessage<Seat>> UpdateSeatAsync(
            string bearerToken,
            int serial,
            string seatToken,
            DateTimeOffset? newExpiration,
            string computerName)
        {
            SetHeaders(bearerToken);
            var request = JsonConvert.SerializeObject(
                new UpdateSeatRequest
                {
                    Token = seatToken.ToString(),
                    NewExpiration = newExpiration,
                    ComputerName = computerName
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            var response = await _client.PutAsync($"api/v2/seat/{seatToken}", requestContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Seat>(response, responseContent);
        }

        internal virtual async Task<ProviderResponseMessage<Seat>> GetSeatAsync(string bearerToken, string seatToken)
        {
            SetHeaders(bearerToken);

            var response = await _client.GetAsync($"api/v2/seat/{seatToken}").ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Seat>(response, responseContent);
        }

        /// <summary>
        /// Authorizes a computer on a license by POSTing product key, computer id and name, user
        /// name and version to the serial's authorize route.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Device>> AuthorizeAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId,
            string computerName,
            string userName,
            string version)
        {
            SetHeaders(bearerToken);
            var request = JsonConvert.SerializeObject(
                new LicenseRequest
                {
                    ProductKey = productKey,
                    ComputerId = computerId,
                    ComputerName = computerName,
                    UserName = userName,
                    Version = version
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            var response = await _client.PostAsync($"api/v2/license/{serialNumber}/authorize", requestContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Device>(response, responseContent);
        }

        public virtual async Task<ProviderResponseMessage<Device>> UnauthorizeAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId)
        {
            SetHeaders(bearerToken);
            // The serial, product key and computer id all go into the DELETE path, so this request
            // has no body.
            var requestUri = $"api/v2/license/{serialNumber}/unauthorize/{productKey}/{computerId}";

            var response = await _client.DeleteAsync(requestUri).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Device>(response, responseContent);
        }

        public virtual async Task<ProviderResponseMessage<Ping>> PingAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId,
            string version,
            string computerName,
            string userName,
            bool isBootPing)
        {
            SetHeaders(bearerToken);
            var request = JsonConvert.SerializeObject(
                new LicenseRequest
                {
                    ProductKey = productKey,
                    ComputerId = computerId,
                    Version = version,
                    UserName = userName,
                    IsBootPing = Convert.ToString(isBootPing),
                    ComputerName = computerName
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            var response = await _client.PutAsync($"api/v2/license/{serialNumber}/ping", requestContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Ping>(response, responseContent);
        }

        /// <summary>
        /// Sends the same LicenseRequest shape as AuthorizeAsync, but without the user name, as a
        /// PUT to the bare license route.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Update>> UpdateAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId,
            string computerName,
            string version)
        {
            SetHeaders(bearerToken);
            var request = JsonConvert.SerializeObject(
                new LicenseRequest
                {
                    ProductKey = productKey,
                    ComputerId = computerId,
                    ComputerName = computerName,
                    Version = version
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            var response = await _client.PutAsync($"api/v2/license/{serialNumber}", requestContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Update>(response, responseContent);
        }

        /// <summary>
        /// The status text goes to the server inside the StatusRequest body, and the answer is read
        /// as a BooleanResponse.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<BooleanResponse>> Status(
            string bearerToken,
            string status,
            int serial,
            string productKey,
            string computerId,
            string userName)
        {
            SetHeaders(bearerToken);
            var request = JsonConvert.SerializeObject(
                new StatusRequest
                {
                    ProductKey = productKey,
                    ComputerId = computerId,
                    UserName = userName,
                    Status = status
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            var response = await _client.PutAsync($"api/v2/license/{serial}/status", requestContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<BooleanResponse>(response, responseContent);
        }

        /// <summary>
        /// Logs one action for a serial; actionDateTime is not nullable here, so every log request
        /// carries a timestamp, and context and contextType fill the device context fields.
        /// </summary>
        public virtual async Task<ProviderResponseMessage<Log>> LogAsync(
            string bearerToken,
            int serial,
            string productKey,
            string version,
            string device,
            string userName,
            string action,
            DateTimeOffset actionDateTime,
            string context,
            string contextType,
            string additionalData)
        {
            SetHeaders(bearerToken);

            var request = JsonConvert.SerializeObject(
                new LogRequest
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
                });

            var requestContent = new StringContent(request, Encoding.UTF8, "application/json");
            var response = await _client.PostAsync($"api/v2/log/{serial}", requestContent).ConfigureAwait(false);

            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return ProviderResponseMessage<Log>(response, responseContent);
        }

        /// <summary>
        /// The result holds the raw response along with its status code, so callers can still
        /// inspect headers after parsing.
        /// </summary>
        static ProviderResponseMessage<T> ProviderResponseMessage<T>(HttpResponseMessage response, string content)
        {
            var message =
                new ProviderResponseMessage<T> { StatusCode = response.StatusCode, HttpResponseMessage = response };
            // The success check on the new message decides which of Content and HttpError is
            // filled; the other stays unset.
            if (message.IsSuccessStatusCode)
            {
                // A success with an empty, whitespace-only or unparseable body leaves Content as
                // default(T), which is null for reference types.
                message.Content = Deserialize<T>(content);
            }
            else
            {
                // A body that is not valid HttpError JSON yields a null HttpError, not an
                // exception.
                message.HttpError = content != null ? Deserialize<HttpError>(content) : null;
            }
            return message;
        }

        /// <summary>
        /// Returns default(T) rather than throwing, both for blank input and for any JsonException
        /// from Json.NET, so callers cannot tell a missing body from a malformed one.
        /// </summary>
        internal static T Deserialize<T>(string data)
        {
            if (String.IsNullOrWhiteSpace(data))
            {
                return default(T);
            }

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
        /// Clearing first is what stops headers from an earlier call, including a different token,
        /// from being sent with this request.
        /// </summary>
        void SetHeaders(string bearerToken)
        {
            _client.DefaultRequestHeaders.Clear();

            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The token string is used verbatim as the Authorization value, so any scheme prefix
            // such as Bearer must already be part of it.
            _client.DefaultRequestHeaders.Add("Authorization", bearerToken);
            // TryAddWithoutValidation adds the value without header validation. The culture is
            // reduced to its two-letter code, so en-US becomes en, and the invariant culture
            // becomes iv.
            _client.DefaultRequestHeaders.TryAddWithoutValidation(
                "Accept-Language",
                CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Disposing the client also disposes a handler it owns. Calls made after Dispose fail
        /// inside HttpClient.
        /// </summary>
        public void Dispose()
        {
            if (_client != null)
            {
                _client.Dispose();
            }
        }

        public static Uri SanitizeBaseAddress(Uri baseAddress)
        {
            return new Uri($"{baseAddress.Scheme}://{baseAddress.Authority}/");
        }
    }
}
