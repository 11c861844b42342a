using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Creates the data-service client for a server hostname, sending the given user agent.
	/// </summary>
	public interface IStudioServiceFactory
	{
		IDataService CreateDataService(string pHostname, string pUserAgent);
	}
}
