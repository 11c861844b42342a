/*
 * Registers seven drawing processors with TaskFactory, each under a string key and typed by the
 * kind of data it produces. The last entry passes a NativeDocumentFactory built with "18" instead
 * of a processor.
 */
using Mirilix.AcadAddin.Common;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.Acad18Tasks
{
    public class AcadTasks
    {
        public static void AddTasks()
        {
            // Each processor instance is created once here, so every later lookup of a key uses
            // the same object.
            TaskFactory<HyperLinkData>.AddTask("Acad18Hyperlink", new HyperLinkProcessor());
            TaskFactory<TextData>.AddTask("Acad18SHXFont", new TextProcessor());
            TaskFactory<DSDData>.AddTask("Acad18DSDFile", new DSDFileProcessor());
            TaskFactory<LayoutData>.AddTask("Acad18Layout", new LayoutProcessor());
            TaskFactory<ViewData>.AddTask("Acad18View", new ViewProcessor());
            TaskFactory<PlotSettingsData>.AddTask("Acad18PlotSetting", new PlotSettingsProcessor());
            TaskFactory<NativeDocumentData>.AddTask("Acad18NativeDocument", new NativeDocumentFactory("18"));
        }
    }
}
