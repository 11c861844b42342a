/*
 * Builds the fixed catalogue of known services, keyed by Id, from the host name in the cached
 * settings. Every entry takes that host as RootUrl and has version 1.0. FullUrl is either a path
 * under that host or the bare host itself. A new dictionary is built and the host is read again on
 * each call, so the caller owns the result.
 */
using System.Collections.Generic;
using Mirilix.Studio.Discovery.Models;

namespace Mirilix.Studio.Discovery.Repository
{
    /// <summary>
    /// Holds no state; subclasses call PopulateRepository to get the seed entries and copy them
    /// into their own store.
    /// </summary>
    public abstract class ApiRepositoryBase
    {

        /// <summary>
        /// Each key equals its entry's Id, which matters because the in-memory store looks entries
        /// up by api.Id when adding, updating or deleting.
        /// </summary>
        protected Dictionary<string, Api> PopulateRepository()
        {
            var rootUrl = Settings.GetFromCache().HostName;

            var repo = new Dictionary<string, Api>();

            // Indexer assignment, so a repeated key overwrites the earlier entry instead of
            // throwing as Dictionary.Add would.
            repo["User"] = new Api
            {
                Id = "User",
                Name = "User",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/api/user", rootUrl),
                Version = "1.0"
            };

            repo["Group"] = new Api
            {
                Id = "Group",
                Name = "Group",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/api/group", rootUrl),
                Version = "1.0"
            };


            repo["GroupMember"] = new Api
            {
                Id = "GroupMember",
                Name = "GroupMember",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/api/groupMember", rootUrl),
                Version = "1.0"
            };


            repo["Settings"] = new Api
            {
                Id = "Settings",
                Name = "Settings",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = rootUrl,
                Version = "1.0"
            };

            repo["NodeIdentification"] = new Api
            {
                Id = "NodeIdentification",
                Name = "NodeIdentification",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = rootUrl,
                Version = "1.0"
            };

            repo["ContextExchange"] = new Api
            {
                Id = "ContextExchange",
                Name = "ContextExchange",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/contextexchange", rootUrl),
                Version = "1.0"
            };

            repo["ContextExchangeProject"] = new Api
            {
                Id = "ContextExchangeProject",
                Name = "ContextExchangeProject",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/contextexchange/project", rootUrl),
                Version = "1.0"
            };


            repo["ContextExchangeProjectMember"] = new Api
            {
                Id = "ContextExchangeProjectMember",
                Name = "ContextExchangeProjectMember",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/contextexchange/projectMember", rootUrl),
                Version = "1.0"
            };

            repo["TimerProject"] = new Api
            {
                Id = "TimerProject",
                Name = "TimerProject",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/timerproject", rootUrl),
                Version = "1.0"
            };

            repo["Sockets"] = new Api
            {
                Id = "Sockets",
                Name = "Sockets",
                Protocol = "WebSockets",
                RootUrl = rootUrl,
                FullUrl = string.Format("ws://{0}/ws/position", rootUrl),
                Version = "1.0"
            };

            // Discovery points under BakerStreetProduction/discovery rather than the versioned
            // server path that the other entries use.
            repo["Discovery"] = new Api
            {
                Id = "Discovery",
                Name = "Discovery",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/BakerStreetProduction/discovery/api/service", rootUrl),
                Version = "1.0"
            };

            // Billing sits directly under the host at api/v1/bootstrapper/token.
            repo["Billing"] = new Api
            {
                Id = "Billing",
                Name = "Billing",
                Protocol = "REST",
                RootUrl = rootUrl,
                FullUrl = string.Format("http://{0}/api/v1/bootstrapper/token", rootUrl),
                Version = "1.0"
            };

            return repo;
        }
    }
}
