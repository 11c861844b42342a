/*
 * Registers one new processor per data type with TaskFactory, under a key made of "Acad", the
 * given version and a task suffix. For example, "V1" gives "AcadV1Hyperlink" and "AcadV1DSDFile".
 * The version string is also passed to NativeDocumentFactory.
 */
using Mirilix.AcadAddin.Common;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.AcadTasks
{
    public static class AcadTasks
    {
        public static void AddTasks(string version)
        {
            TaskFactory<HyperLinkData>.AddTask("Acad" + version + "Hyperlink", new HyperLinkProcessor());
            TaskFactory<TextData>.AddTask("Acad" + version + "SHXFont", new TextProcessor());
            TaskFactory<DSDData>.AddTask("Acad" + version + "DSDFile", new DSDFileProcessor());
            TaskFactory<LayoutData>.AddTask("Acad" + version + "Layout", new LayoutProcessor());
            TaskFactory<ViewData>.AddTask("Acad" + version + "View", new ViewProcessor());
            TaskFactory<PlotSettingsData>.AddTask("Acad" + version + "PlotSetting", new PlotSettingsProcessor());
            TaskFactory<NativeDocumentData>.AddTask("Acad" + version + "NativeDocument", new NativeDocumentFactory(version));
        }
    }
}
