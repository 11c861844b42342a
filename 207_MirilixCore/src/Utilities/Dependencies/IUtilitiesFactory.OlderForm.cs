namespace Mirilix.Core.Utilities.Dependencies
{
	/// <summary>
	/// An abstracted version of the UtilitiesFactory, for calls that only use Core models, or Core data types. This interface exists to break the circular dependency
	/// between Core.Localization and Core.Utilities. Do not add local members to this interface, only Core dependent members/types.
	/// </summary>
	public interface IUtilitiesFactory
	{
		/// <summary>
		/// Returns the shared logger instance that OpenLog expects as its first argument.
		/// </summary>
		Mirilix.Core.Logger.ILogger GetLogger();
		/// <summary>
		/// An empty pAppName is the default, so callers that pass nothing still open a named log
		/// file.
		/// </summary>
		void OpenLog(Mirilix.Core.Logger.ILogger logger, string pFilename, string pAppName = "", bool pSkipGUIHeader = false);
		string LogFolder { get; }
		bool IsBeta { get; }
		Mirilix.Core.Utilities.Analytics.IEnvironmentInfo GetEnvironmentInfo();
		Mirilix.Core.Utilities.Client.IHttpClientFactory GetHttpClientFactory();
		Mirilix.Core.Utilities.Client.Discovery.Services.IGlobalDiscoveryService GetGlobalDiscoveryService();
		Mirilix.Core.Utilities.Client.Discovery.Services.IDiscoveryService GetStudioDiscoveryService();
		/// <summary>
		/// A separate discovery service is requested per country code, unlike the global and studio
		/// ones.
		/// </summary>
		Mirilix.Core.Utilities.Client.Discovery.Services.IDiscoveryService GetRegionalDiscoveryService(string countryCode);
		Mirilix.Core.Utilities.Interfaces.IAnalytics GetAnalytics();
		Mirilix.Core.Utilities.Brand.IBrandManager GetBrand();
		Mirilix.Core.Entitlement.IEntitlementService GetEntitlementService();
		Mirilix.Core.Utilities.IO.IFileSourceFactory CreateFileSourceFactory();
		Mirilix.Core.Utilities.IO.IDirectorySourceFactory CreateDirectorySourceFactory();
		IIgnoredHandlesCollection GetIgnoredHandles();
		/// <summary>
		/// A timeout of -1 and a content length of -1L mean no override, so the request keeps its
		/// own values.
		/// </summary>
		System.Net.WebRequest CreateWebRequest(System.Uri pUri, string pOverrideUserAgent, int pOverrideTimeout = -1, long pOverrideContentLength = -1L);
	}
}
