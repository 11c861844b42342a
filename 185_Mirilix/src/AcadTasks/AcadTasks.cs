/*
 * Registers one new processor per data kind with TaskFactory, under a key made of "Acad", the
 * version argument and a task name. For example, version "24" gives "Acad24Hyperlink" and
 * "Acad24Layout". NativeDocumentFactory also receives the version, and each call creates a fresh
 * set of instances.
 */
using Mirilix.AcadAddin.Common;

namespace Mirilix.AcadTasks
{
    public static class AcadTasks
    {
        public static void AddTasks(string version)
        {
            Mirilix.Core.Utilities.Plugin.TaskFactory<Mirilix.Core.Utilities.Plugin.HyperLinkData>.AddTask("Acad" + version + "Hyperlink", new HyperLinkProcessor());
            Mirilix.Core.Utilities.Plugin.TaskFactory<Mirilix.Core.Utilities.Plugin.TextData>.AddTask("Acad" + version + "SHXFont", new TextProcessor());
            Mirilix.Core.Utilities.Plugin.TaskFactory<Mirilix.Core.Utilities.Plugin.DSDData>.AddTask("Acad" + version + "DSDFile", new DSDFileProcessor());
            Mirilix.Core.Utilities.Plugin.TaskFactory<Mirilix.Core.Utilities.Plugin.LayoutData>.AddTask("Acad" + version + "Layout", new LayoutProcessor());
            Mirilix.Core.Utilities.Plugin.TaskFactory<Mirilix.Core.Utilities.Plugin.ViewData>.AddTask("Acad" + version + "View", new ViewProcessor());
            Mirilix.Core.Utilities.Plugin.TaskFactory<Mirilix.Core.Utilities.Plugin.PlotSettingsData>.AddTask("Acad" + version + "PlotSetting", new PlotSettingsProcessor());
            Mirilix.Core.Utilities.Plugin.TaskFactory<Mirilix.Core.Utilities.Plugin.NativeDocumentData>.AddTask("Acad" + version + "NativeDocument", new NativeDocumentFactory(version));
        }
    }
}
