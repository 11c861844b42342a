namespace SelviDex
{
    /// <summary>The current layout to print</summary>
    public enum pbWhatToPlot
    {
        /// <summary>pbCurrentTab</summary>
        pbCurrentTab = 0,

        /// <summary>pbPdfAllTabs</summary>
        pbPdfAllTabs = 1,
    }
}
