using Mirilix.Windows.Utilities.Plugin;
using Mirilix.AcadAddin.Common;

namespace Mirilix.Acad19Tasks
{
    /// <summary>
    /// The AutoCAD 2019 add-in's extraction tasks: one processor per data type, each under an
    /// "Acad19" task name, and the native document factory for the same release.
    /// </summary>
    public static class AcadTasks
    {
        public static void AddTasks()
        {
            TaskFactory<HyperLinkData>.AddTask("Acad19Hyperlink", new HyperLinkProcessor());
            TaskFactory<TextData>.AddTask("Acad19SHXFont", new TextProcessor());
            TaskFactory<DSDData>.AddTask("Acad19DSDFile", new DSDFileProcessor());
            TaskFactory<LayoutData>.AddTask("Acad19Layout", new LayoutProcessor());
            TaskFactory<ViewData>.AddTask("Acad19View", new ViewProcessor());
            TaskFactory<PlotSettingsData>.AddTask("Acad19PlotSetting", new PlotSettingsProcessor());
            TaskFactory<NativeDocumentData>.AddTask("Acad19NativeDocument", new NativeDocumentFactory("19"));
        }
    }
}
