/*
 * Holds the string identifiers of seven task kinds as compile-time constants, so every caller uses
 * one shared spelling of each name.
 */
namespace Mirilix.Acad20Addin
{
    internal class Constants
    {
        public const string HyperlinkTask = "Acad20Hyperlink";
        public const string SHXFontTask = "Acad20SHXFont";
        public const string DSDFileTask = "Acad20DSDFile";
        public const string LayoutTask = "Acad20Layout";
        public const string ViewTask = "Acad20View";
        public const string PlotSettingTask = "Acad20PlotSetting";
        public const string NativeDocumentTask = "Acad20NativeDocument";
    }
}
