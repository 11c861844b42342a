using System.Threading.Tasks;

namespace DradeZa.Dependencies
{
	/// <summary>
	/// Makes timers that tick on the main (UI) thread and switches them on and off from any
	/// thread.
	/// </summary>
	public interface IMainThreadTimeFactory
	{
		/// <summary>
		/// The timer is created on the main thread, so its ticks run there.
		/// </summary>
		Task<global::Mirilix.Core.Utilities.ISynchronousTimer> CreateTimer();

		void EnableTimer(global::Mirilix.Core.Utilities.ISynchronousTimer timer, bool value);
	}
}
