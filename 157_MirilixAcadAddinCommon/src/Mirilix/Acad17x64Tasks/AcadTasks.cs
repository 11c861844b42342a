/*
 * Registers seven processors with the generic TaskFactory, each under its own string key and typed
 * by the data it handles.
 */
using Mirilix.Windows.Utilities.Plugin;
using Mirilix.AcadAddin.Common;

namespace Mirilix.Acad17x64Tasks
{
	public class AcadTasks
	{
		/// <summary>
		/// Add all tasks to TaskFactory
		/// </summary>
		public static void AddTasks()
		{
			TaskFactory<HyperLinkData>.AddTask("Acad17Hyperlink", new HyperLinkProcessor());
			TaskFactory<TextData>.AddTask("Acad17SHXFont", new TextProcessor());
			TaskFactory<DSDData>.AddTask("Acad17DSDFile", new DSDFileProcessor());
			TaskFactory<LayoutData>.AddTask("Acad17Layout", new LayoutProcessor());
			TaskFactory<ViewData>.AddTask("Acad17View", new ViewProcessor());
			TaskFactory<PlotSettingsData>.AddTask("Acad17PlotSetting", new PlotSettingsProcessor());
			// Unlike the other registrations, this one passes an argument, "17", to the factory's
			// constructor.
			TaskFactory<NativeDocumentData>.AddTask("Acad17NativeDocument", new NativeDocumentFactory("17"));
		}
	}
}
