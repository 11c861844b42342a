using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Entitlement;
namespace Mirilix.Core.Utilities.Dependencies;
/// <summary>
/// Central access point for logging, discovery, analytics, entitlement, file and folder factories,
/// and HTTP posting.
/// </summary>
public interface IUtilitiesFactory
{
    Mirilix.Core.Logger.ILogger GetLogger();
    /// <summary>
    /// pAppName defaults to empty and pSkipGUIHeader to false, so the header is skipped only when
    /// asked.
    /// </summary>
    void OpenLog(Mirilix.Core.Logger.ILogger logger, string pFilename, string pAppName = "", bool pSkipGUIHeader = false);
    string LogFolder { get; }
    bool IsBeta { get; }
    public IEntitlementServiceFactory EntitlementServiceFactory { get; set; }
    public IEnvironmentInfo GetEnvironmentInfo();
    public IHttpClientFactory GetHttpClientFactory();
    public IGlobalDiscoveryService GetGlobalDiscoveryService();
    public IDiscoveryService GetStudioDiscoveryService();
    public IDiscoveryService GetRegionalDiscoveryService(string countryCode);
    public IAnalytics GetAnalytics();
    public IBrandManager GetBrand();
    public IEntitlementService GetEntitlementService();
    public IFileSourceFactory CreateFileSourceFactory();
    public IDirectorySourceFactory CreateDirectorySourceFactory();
    public IIgnoredHandlesCollection GetIgnoredHandles();
    /// <summary>
    /// The two overloads differ only in body type, string or Stream; -1, the default, passes no
    /// timeout override.
    /// </summary>
    public Task<HttpResponseMessage> CreateWebRequestPost(System.Uri pUri, string pOverrideUserAgent, string pContents, string pMediType, int pOverrideTimeout = -1);
    public Task<HttpResponseMessage> CreateWebRequestPost(System.Uri pUri, string pOverrideUserAgent, Stream pContents, string pMediType, int pOverrideTimeout = -1);
    System.Net.WebRequest CreateWebRequest(System.Uri pUri, string pOverrideUserAgent, int pOverrideTimeout = -1, long pOverrideContentLength = -1L);
    Stream CreateBufferedStream(Stream pStream);
    /// <summary>
    /// The platform's file open, file save and folder pickers.
    /// </summary>
    ISaveOpenUtilities GetSaveOpenUtilities();
}
