/*
 * String constants whose values share one Acad21 prefix, one each for hyperlinks, SHX fonts, DSD
 * files, layouts, views, plot settings and native documents.
 */
namespace Mirilix.Acad21Addin
{
    class Constants
    {
        public const string HyperlinkTask = "Acad21Hyperlink";
        public const string SHXFontTask = "Acad21SHXFont";
        public const string DSDFileTask = "Acad21DSDFile";
        public const string LayoutTask = "Acad21Layout";
        public const string ViewTask = "Acad21View";
        public const string PlotSettingTask = "Acad21PlotSetting";
        public const string NativeDocumentTask = "Acad21NativeDocument";
	}
}
