using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkups;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
	/// <summary>
	/// Each markup is checked through downloadRequiredFunc, and saving is delegated to saveFunc. A
	/// false result from either callback can fail the whole download.
	/// </summary>
	public interface ISessionMarkupDownloadOperation
	{
		/// <summary>
		/// Download all required supported markups.
		/// </summary>
		/// <param name="downloadRequiredFunc">Function for evaluating if a markup should be downloaded.</param>
		/// <param name="saveFunc">Function for saving downloaded markups.</param>
		/// <returns></returns>
		Task<bool> Download(
			System.Func<SessionMarkupInfo, Task<bool>> downloadRequiredFunc,
			System.Func<List<SessionMarkupDto>, Task<bool>> saveFunc);


		event System.EventHandler<TransferEventArgs> DownloadProgressEvent;
	}
}
