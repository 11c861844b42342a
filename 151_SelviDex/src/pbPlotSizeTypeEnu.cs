namespace SelviDex
{
    // Paper size of a page setup: the printer's default size or one the user gives (0 and 1 as PlotSizeType stores them).
    public enum pbPlotSizeTypeEnu
    {
        pbPlotSizeTypeDefault = 0,
        pbPlotSizeTypeUserDefined,
        /// <summary>The document's own page size.</summary>
        NATIVE
    }
}
