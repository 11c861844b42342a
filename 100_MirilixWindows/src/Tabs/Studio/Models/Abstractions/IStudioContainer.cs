/*
 * Hands out the studio tab's services through nine Resolve methods, each matched by a Release
 * method with the same service name, and raises ClientChangedEvent with no arguments. The studio
 * client and the web service come from separate pairs, though IStudioClient also exposes an
 * IStudioWebService through its StudioWebService property.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using Mirilix.Framework.DMS;
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Cache;
    using System;

    public interface IStudioContainer
    {
        IPendingChangesCacheService ResolvePendingChangesCacheService();

        void ReleasePendingChangesCacheService();

        ADMSConfig ResolveADMSItem();

        void ReleaseADMSItem();

        ICredentialsProvider ResolveCredentialsProvider();

        void ReleaseCredentialsProvider();

        IStudioWebService ResolveWebServiceReference();

        void ReleaseWebServiceReference();

        IStudioClient ResolveStudioClient();

        void ReleaseStudioClient();

        IStudioCacheService ResolveStudioCacheService();

        void ReleaseStudioCacheService();

        IHostnameProvider ResolveHostnameProvider();

        void ReleaseHostnameProvider();

        IUserCodeProvider ResolveUserCodeProvider();

        void ReleaseUserCodeProvider();

        IUserAgentProvider ResolveUserAgentProvider();

        void ReleaseUserAgentProvider();

        event Action ClientChangedEvent;
    }
}
