/*
 * Declares property-only classes that carry file, layout, view, plot-setting, media, plot-style
 * and document values between callers. None has a constructor or logic, so each string starts
 * null, each number zero and each flag false until a caller sets it.
 */
namespace Mirilix.Windows.Utilities.Plugin
{
    public class DSDData
    {
        public string Filename { get; set; }
        public string Layout { get; set; }
        public string PageSetup { get; set; }
        public string PageSetupFile { get; set; }
        /// <summary>
        /// Nothing here ties SheetSetFile to IsSheetSet; a reader has to check the flag itself.
        /// </summary>
        public bool IsSheetSet { get; set; }
        public string SheetSetFile { get; set; }
    }

    public class LayoutData
    {
        public string Name { get; set; }
        /// <summary>
        /// No range or uniqueness check; any ordering by tab position is up to the caller.
        /// </summary>
        public int TabOrder { get; set; }
        public bool IsSelected { get; set; }
    }

    public class ViewData
    {
        public string Name { get; set; }
    }

    public class PlotSettingsData
    {
        public string FileName { get; set; }
        public string PlotConfigName { get; set; }
        public string ConfigName { get; set; }
        public string CanonicalMediaName { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public int PlotRotation { get; set; }
        public int PlotType { get; set; }
        public bool CenterPlot { get; set; }
        public double PlotOriginX { get; set; }
        public double PlotOriginY { get; set; }
        /// <summary>
        /// The standard-scale pair and Numerator/Denominator are stored side by side, and nothing
        /// here chooses between them.
        /// </summary>
        public bool UseStandardScale { get; set; }
        public int StandardScale { get; set; }
        public double Numerator { get; set; }
        public double Denominator { get; set; }
        public int PaperUnits { get; set; }
        public bool PlotWithPlotStyles { get; set; }
        public string StyleSheet { get; set; }
        public bool ShowPlotStyles { get; set; }
        public bool PlotHidden { get; set; }
        public bool PlotViewportsFirst { get; set; }
        public bool PlotWithLineweights { get; set; }
        public bool PlotTransparency { get; set; }
        public bool ScaleLineweights { get; set; }
        public bool PlotViewportBorders { get; set; }
        /// <summary>
        /// The four corner values are independent, with no check that the lower-left lies below and
        /// left of the upper-right.
        /// </summary>
        public double LowerLeftX { get; set; }
        public double LowerLeftY { get; set; }
        public double UpperRightX { get; set; }
        public double UpperRightY { get; set; }
        public string ViewToPlot { get; set; }
    }

    public class MediaData
    {
        public string CanonicalMediaName { get; set; }
        public string LocaleName { get; set; }
    }

    public class PlotStyleData
    {
        public string Name { get; set; }
    }

    public class NativeDocumentData
    {
        public string Name { get; set; }
    }
}
