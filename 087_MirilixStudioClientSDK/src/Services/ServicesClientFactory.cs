/*
 * Builds the typed Studio service clients, each over its own HttpClient from the injected
 * IHttpClientFactory. Every Create method starts its handler list with an
 * OAuth2AuthenticationHandler fed by the user's token callback and ends its built-in part with a
 * BBTracingIdHandler. Drawings, module permissions and limits clients also get a
 * LostConnectionHandler between the two. Caller handlers are appended last; the client then gets a
 * base address from the user's HostnameProvider and User-Agent and Accept-Language headers before
 * being wrapped. The user object supplies tokens, host names, logging and identity.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Handlers;
using Mirilix.Studio.Services.Issues.Interfaces;
using Mirilix.Studio.Services.Permissions.UserFeatures;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Creates client instances that remote Web Service calls to the various Studio web services.
    /// </summary>
    public class ServicesClientFactory : IServicesClientFactory
    {
        /// <summary>
        /// Each Create method asks this for a new HttpClient built over the handler list it has
        /// just assembled.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Read on each Create call, so changes to its host names or user agent reach only clients
        /// created afterwards.
        /// </summary>
        private readonly IServicesUser _user;

        /// <summary>Initializes a new <see cref="ServicesClientFactory"/> instance.</summary>
        /// <param name="httpClientFactory">The object to use to create/configure <see cref="HttpClient"/> objects when creating service clients.</param>
        /// <param name="user">An object representing the currently "logged in" Studio user.</param>
        public ServicesClientFactory(IHttpClientFactory httpClientFactory, IServicesUser user)
        {
            // Both dependencies are checked here, so the Create methods use them without further
            // null checks.
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            _user = user ?? throw new ArgumentNullException(nameof(user));
        }

        /// <summary> Create an <see cref="IFilingCabinetClient"/> instance. </summary>
        public IFilingCabinetClient CreateDrawings(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            // GetAuthenticationToken is passed as a delegate rather than a token value, so no
            // token is fetched while the client is built.
            var handlers = new List<DelegatingHandler>
            {
                new OAuth2AuthenticationHandler(_user.GetAuthenticationToken),
                new LostConnectionHandler(_user.OnLostConnection),
                new BBTracingIdHandler(_user.Logger, _user.UserId)
            };
            // Caller handlers come after the built-in ones, and a null list just means no extras.
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);

            // The list is new on each call, so the built-in handler instances are not shared
            // between clients made here. The items of additionalHandlers are the exception, since
            // the same instances are added to whatever list they are given.
            var client = _httpClientFactory.Create(handlers);
            // new Uri throws if the host string is null or not an absolute URI. Services send
            // relative paths such as projects/{id}/markups, which resolve against this base.
            // Without a trailing slash on the base, its last path segment would be replaced.
            client.BaseAddress = new Uri(_user.HostnameProvider.DrawingsService);
            client.DefaultRequestHeaders.Add("User-Agent", _user.UserAgent);
            // Accept-Language is fixed to en for every client, whatever the user's locale.
            client.DefaultRequestHeaders.Add("Accept-Language", "en");

            return new FilingCabinetService(client);
        }

        /// <summary> Create an <see cref="IDrawingsUploadClient"/> instance. </summary>
        public IDrawingsUploadClient CreateDrawingsUpload(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            // Upload clients carry no LostConnectionHandler, unlike the drawings client on the
            // same host.
            var handlers = new List<DelegatingHandler>
            {
                new OAuth2AuthenticationHandler(_user.GetAuthenticationToken),
                new BBTracingIdHandler(_user.Logger, _user.UserId)
            };
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);

            var client = _httpClientFactory.Create(handlers);
            client.BaseAddress = new Uri(_user.HostnameProvider.DrawingsService);
            client.DefaultRequestHeaders.Add("User-Agent", _user.UserAgent);
            client.DefaultRequestHeaders.Add("Accept-Language", "en");

            return new DrawingsUploadClient(client);
        }

        /// <summary> Create an <see cref="IIssuesClient"/> instance. </summary>
        public IIssuesClient CreateIssues(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            // Issues and markups clients use the same two handlers as uploads, only with their own
            // service host.
            var handlers = new List<DelegatingHandler>
            {
                new OAuth2AuthenticationHandler(_user.GetAuthenticationToken),
                new BBTracingIdHandler(_user.Logger, _user.UserId)
            };
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);

            var client = _httpClientFactory.Create(handlers);
            client.BaseAddress = new Uri(_user.HostnameProvider.IssuesService);
            client.DefaultRequestHeaders.Add("User-Agent", _user.UserAgent);
            client.DefaultRequestHeaders.Add("Accept-Language", "en");

            return new IssuesService(client);
        }

        /// <summary> Create an <see cref="IMarkupsClient"/> instance. </summary>
        public IMarkupsClient CreateMarkups(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            var handlers = new List<DelegatingHandler>
            {
                new OAuth2AuthenticationHandler(_user.GetAuthenticationToken),
                new BBTracingIdHandler(_user.Logger, _user.UserId)
            };
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);

            var client = _httpClientFactory.Create(handlers);
            client.BaseAddress = new Uri(_user.HostnameProvider.MarkupsService);
            client.DefaultRequestHeaders.Add("User-Agent", _user.UserAgent);
            client.DefaultRequestHeaders.Add("Accept-Language", "en");

            return new MarkupsService(client);
        }

        /// <summary> Create an <see cref="Mirilix.Studio.Services.Permissions.IProjectModulePermissionsClient"/> instance. </summary>
        public Mirilix.Studio.Services.Permissions.IProjectModulePermissionsClient CreateProjectModulePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            var handlers = new List<DelegatingHandler>
            {
                new OAuth2AuthenticationHandler(_user.GetAuthenticationToken),
                new LostConnectionHandler(_user.OnLostConnection),
                new BBTracingIdHandler(_user.Logger, _user.UserId)
            };
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);

            var client = _httpClientFactory.Create(handlers);
            // Module permissions and user feature permissions share the PermissionsService host
            // but differ in handlers: only this one gets a LostConnectionHandler.
            var baseUrl = _user.HostnameProvider.PermissionsService;
            client.BaseAddress = new Uri(baseUrl);
            client.DefaultRequestHeaders.Add("User-Agent", _user.UserAgent);
            client.DefaultRequestHeaders.Add("Accept-Language", "en");

            return new ProjectModulePermissionsService(client);
        }

        /// <summary> Create an <see cref="IUserFeaturePermissionsClient"/> instance. </summary>
        public IUserFeaturePermissionsClient CreateUserFeaturePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null, bool isEnterprise = false)
        {
            // For enterprise users a UserFeaturePermissionsServiceMock is returned at once. No
            // handlers or HttpClient are built, and additionalHandlers is ignored.
            if (isEnterprise)
                return new UserFeaturePermissionsServiceMock();

            var handlers = new List<DelegatingHandler>
            {
                new OAuth2AuthenticationHandler(_user.GetAuthenticationToken),
                new BBTracingIdHandler(_user.Logger, _user.UserId)
            };
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);

            var client = _httpClientFactory.Create(handlers);
            client.BaseAddress = new Uri(_user.HostnameProvider.PermissionsService);
            client.DefaultRequestHeaders.Add("User-Agent", _user.UserAgent);
            client.DefaultRequestHeaders.Add("Accept-Language", "en");

            return new UserFeaturePermissionsService(client);
        }

        /// <summary> Create an <see cref="IDrawingLimitsClient"/> instance. </summary>
        public IDrawingLimitsClient CreateLimits(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            // Uses the same three handlers and DrawingsService host as CreateDrawings.
            var handlers = new List<DelegatingHandler>
            {
                new OAuth2AuthenticationHandler(_user.GetAuthenticationToken),
                new LostConnectionHandler(_user.OnLostConnection),
                new BBTracingIdHandler(_user.Logger, _user.UserId)
            };
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);

            var client = _httpClientFactory.Create(handlers);
            client.BaseAddress = new Uri(_user.HostnameProvider.DrawingsService);
            client.DefaultRequestHeaders.Add("User-Agent", _user.UserAgent);
            client.DefaultRequestHeaders.Add("Accept-Language", "en");

            return new FilingCabinetService(client);
        }
    }
}
