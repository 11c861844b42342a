/*
 * Registers seven add-in processors with the plugin task factory, each under a string key starting
 * with "Acad21" and bound to the data type it handles.
 */
namespace Mirilix.Acad21Tasks
{
    public static class AcadTasks
    {
        /// <summary>
        /// Each call builds new processor instances, so calling AddTasks twice registers the same
        /// keys again with fresh objects; what that does depends on how AddTask treats an existing
        /// key.
        /// </summary>
        public static void AddTasks()
        {
            Mirilix.Windows.Utilities.Plugin.TaskFactory<Mirilix.Windows.Utilities.Plugin.HyperLinkData>.AddTask("Acad21Hyperlink", new Mirilix.AcadAddin.Common.HyperLinkProcessor());
            Mirilix.Windows.Utilities.Plugin.TaskFactory<Mirilix.Windows.Utilities.Plugin.TextData>.AddTask("Acad21SHXFont", new Mirilix.AcadAddin.Common.TextProcessor());
            Mirilix.Windows.Utilities.Plugin.TaskFactory<Mirilix.Windows.Utilities.Plugin.DSDData>.AddTask("Acad21DSDFile", new Mirilix.AcadAddin.Common.DSDFileProcessor());
            Mirilix.Windows.Utilities.Plugin.TaskFactory<Mirilix.Windows.Utilities.Plugin.LayoutData>.AddTask("Acad21Layout", new Mirilix.AcadAddin.Common.LayoutProcessor());
            Mirilix.Windows.Utilities.Plugin.TaskFactory<Mirilix.Windows.Utilities.Plugin.ViewData>.AddTask("Acad21View", new Mirilix.AcadAddin.Common.ViewProcessor());
            Mirilix.Windows.Utilities.Plugin.TaskFactory<Mirilix.Windows.Utilities.Plugin.PlotSettingsData>.AddTask("Acad21PlotSetting", new Mirilix.AcadAddin.Common.PlotSettingsProcessor());
            // This entry registers a factory rather than a processor, built with "21", the number
            // used in every key here.
            Mirilix.Windows.Utilities.Plugin.TaskFactory<Mirilix.Windows.Utilities.Plugin.NativeDocumentData>.AddTask("Acad21NativeDocument", new Mirilix.AcadAddin.Common.NativeDocumentFactory("21"));
        }
    }
}
