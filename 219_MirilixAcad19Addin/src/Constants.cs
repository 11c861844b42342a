/*
 * Holds task ID string constants; each value is the same "Acad19" prefix followed by a task kind
 * such as Hyperlink, Layout or View.
 */
namespace Mirilix.Acad19Addin
{
    class Constants
    {
        // Generic ID strings for Tasks
        public const string HyperlinkTask = "Acad19Hyperlink";
        public const string SHXFontTask = "Acad19SHXFont";
        public const string DSDFileTask = "Acad19DSDFile";
        public const string LayoutTask = "Acad19Layout";
        public const string ViewTask = "Acad19View";
        public const string PlotSettingTask = "Acad19PlotSetting";
        public const string NativeDocumentTask = "Acad19NativeDocument";
    }
}
