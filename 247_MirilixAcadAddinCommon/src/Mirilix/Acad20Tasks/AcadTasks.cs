/*
 * Registers seven AutoCAD processors with the plugin TaskFactory, one AddTask call per data type,
 * each pairing a string key with a newly created processor instance.
 */
using Mirilix.Windows.Utilities.Plugin;
using Mirilix.AcadAddin.Common;

namespace Mirilix.Acad20Tasks
{
    public static class AcadTasks
    {
        /// <summary>
        /// Each call creates new instances of every processor, so a second call hands TaskFactory
        /// fresh instances under the same keys.
        /// </summary>
        public static void AddTasks()
        {
            Mirilix.Windows.Utilities.Plugin.TaskFactory<HyperLinkData>.AddTask("Acad20Hyperlink", new HyperLinkProcessor());

            Mirilix.Windows.Utilities.Plugin.TaskFactory<TextData>.AddTask("Acad20SHXFont", new TextProcessor());

            Mirilix.Windows.Utilities.Plugin.TaskFactory<DSDData>.AddTask("Acad20DSDFile", new DSDFileProcessor());

            Mirilix.Windows.Utilities.Plugin.TaskFactory<LayoutData>.AddTask("Acad20Layout", new LayoutProcessor());

            Mirilix.Windows.Utilities.Plugin.TaskFactory<ViewData>.AddTask("Acad20View", new ViewProcessor());

            Mirilix.Windows.Utilities.Plugin.TaskFactory<PlotSettingsData>.AddTask("Acad20PlotSetting", new PlotSettingsProcessor());

            // The document factory is built with the string "20", which matches the "Acad20"
            // prefix of every key here.
            Mirilix.Windows.Utilities.Plugin.TaskFactory<NativeDocumentData>.AddTask("Acad20NativeDocument", new NativeDocumentFactory("20"));
        }
    }
}
