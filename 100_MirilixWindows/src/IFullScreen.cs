using DradeZa;

namespace Mirilix.Windows
{
	/// <summary>
	/// Switches the program into and out of full screen and tells the listeners.
	/// </summary>
	public interface IFullScreen
	{
		event HandlerBool OnFullScreenToggle;

		event HandlerBool OnFullScreenInitialLoad;

		void DoFullScreenToggle(bool pFullScreen);

		void DoFullScreenInitialLoad(bool pFullScreen);
	}
}
