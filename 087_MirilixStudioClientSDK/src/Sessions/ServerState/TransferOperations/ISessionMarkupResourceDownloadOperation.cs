using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
	/// <summary>
	/// Unlike markups, the filter receives the full resource set and returns the subset to
	/// download.
	/// </summary>
	public interface ISessionMarkupResourceDownloadOperation
	{
		/// <summary>
		/// Downloads required markup resources.
		/// </summary>
		/// <param name="downloadRequiredFunc">Function for evaluating which markup resources to download.</param>
		/// <param name="SaveFunc">Function for saving downloaded markup resources.</param>
		/// <returns></returns>
		Task<bool> Download(
			System.Func<IEnumerable<SessionMarkupResourceInfo>, Task<IEnumerable<SessionMarkupResourceInfo>>> downloadRequiredFunc,
			System.Func<List<SessionMarkupResourceContentsDto>, Task<bool>> SaveFunc);


		event System.EventHandler<TransferEventArgs> DownloadProgressEvent;
	}
}
