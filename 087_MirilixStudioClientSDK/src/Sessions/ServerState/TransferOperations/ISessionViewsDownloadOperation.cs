using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
	/// <summary>
	/// Views are saved as raw bytes keyed by view id, and no progress event is raised.
	/// </summary>
	public interface ISessionViewsDownloadOperation
	{
		/// <summary>
		/// Downloads required View points.
		/// </summary>
		/// <param name="downloadRequiredFunc">Function for determining which views to download.</param>
		/// <param name="saveFunc">Function for saving the View points.</param>
		/// <returns></returns>
		Task<bool> Download(
			System.Func<SessionViewInfo, Task<bool>> downloadRequiredFunc,
			System.Func<SessionViewId, byte[], Task<bool>> saveFunc);
	}
}
