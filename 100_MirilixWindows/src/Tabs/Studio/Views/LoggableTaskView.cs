using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Views
{
	/// <summary>
	/// The two-channel progress dialog of a loggable task (session finalization, cache migration).
	/// </summary>
	public class LoggableTaskView : DualProgressTaskView, IView<ILoggableTaskController>
	{
		public LoggableTaskView(AbstractLoggableTask model) : base(model)
		{
		}

		ILoggableTaskController IView<ILoggableTaskController>.Controller => (ILoggableTaskController)base.Controller;
	}
}
