using Mirilix.Revu.Model.Core;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// A utility class used to calculate adjusted print page metrics
    /// </summary>
    public interface IPrintPageAdjuster
    {
        /// <summary>
        /// All page and paper sizes are in points; the configuration decides how the page is
        /// scaled, aligned and rotated onto the paper.
        /// </summary>
        PrintPageMetrics GetAdjustedPrintPageMetrics(IPrintConfigurationViewModel pConfig, float pPageWidthPts, float pPageHeightPts, float pPaperWidthPts, float pPaperHeightPts);
    }
}
