namespace Mirilix.CalsaNia
{
    /// <summary>
    /// Where the mail's paper size comes from (the page setup's PlotSizeType): the native paper size is the default.
    /// </summary>
    public enum pbOutlookPlotSizeTypeEnu
    {
        NativePaperSize = 0
    }

    /// <summary>
    /// How the mail is scaled to the paper (the page setup's PaperScaleType): 0 fits it to the paper, Manual gives Word
    /// the paper size as it is set.
    /// </summary>
    public enum pbOutlookPaperScaleTypeEnu
    {
        Fit = 0,
        Manual = 1
    }

    /// <summary>
    /// The print quality handed to the job from the page setup's drawing colour.
    /// </summary>
    public enum pbPrintQualityLevelEnu
    {
        Normal = 0,
        High = 1
    }
}
