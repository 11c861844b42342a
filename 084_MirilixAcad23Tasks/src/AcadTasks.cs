/*
 * Seven processors are handed to TaskFactory, each paired with a string key and the generic data
 * type it serves, so that later lookups by key can reach them.
 */
using Mirilix.AcadAddin.Common;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.Acad23Tasks
{
    public static class AcadTasks
    {
        public static void AddTasks()
        {
            TaskFactory<HyperLinkData>.AddTask("Acad23Hyperlink", new HyperLinkProcessor());
            TaskFactory<TextData>.AddTask("Acad23SHXFont", new TextProcessor());
            TaskFactory<DSDData>.AddTask("Acad23DSDFile", new DSDFileProcessor());
            TaskFactory<LayoutData>.AddTask("Acad23Layout", new LayoutProcessor());
            TaskFactory<ViewData>.AddTask("Acad23View", new ViewProcessor());
            TaskFactory<PlotSettingsData>.AddTask("Acad23PlotSetting", new PlotSettingsProcessor());
            // Unlike the others, this entry passes a factory built with the string "23", which
            // matches the key prefix.
            TaskFactory<NativeDocumentData>.AddTask("Acad23NativeDocument", new NativeDocumentFactory("23"));
        }
    }
}
