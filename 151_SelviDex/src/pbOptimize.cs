namespace SelviDex
{
    /// <summary>Optimizer settings</summary>
    public enum pbOptimize
    {
        /// <summary>pbPdfSize</summary>
        pbPdfSize = 0,

        /// <summary>pbPdfQuality</summary>
        pbPdfQuality = 1,
    }
}
