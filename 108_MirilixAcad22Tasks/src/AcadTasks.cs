/*
 * Registers seven processors with the generic TaskFactory, each under its own string key and
 * paired with its own data type, all in one static call.
 */
using Mirilix.Windows.Utilities.Plugin;
using Mirilix.Windows.Utilities;
using Mirilix.AcadAddin.Common;

namespace Mirilix.Acad22Tasks
{
    public static class AcadTasks
    {
        public static void AddTasks()
        {
            TaskFactory<HyperLinkData>.AddTask("Acad22Hyperlink", new HyperLinkProcessor());
            TaskFactory<TextData>.AddTask("Acad22SHXFont", new TextProcessor());
            TaskFactory<DSDData>.AddTask("Acad22DSDFile", new DSDFileProcessor());
            TaskFactory<LayoutData>.AddTask("Acad22Layout", new LayoutProcessor());
            TaskFactory<ViewData>.AddTask("Acad22View", new ViewProcessor());
            TaskFactory<PlotSettingsData>.AddTask("Acad22PlotSetting", new PlotSettingsProcessor());
            // Unlike the other entries, this registers a factory rather than a processor, built
            // with "22", the same number found in every key.
            TaskFactory<NativeDocumentData>.AddTask("Acad22NativeDocument", new NativeDocumentFactory("22"));
        }
    }
}
