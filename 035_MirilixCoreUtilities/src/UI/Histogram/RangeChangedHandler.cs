namespace Mirilix.Core.Utilities.UI.Histogram
{
    /// <summary>
    /// Handler for the HistogramTrackBarrangeChanged event
    /// </summary>
    public delegate void RangeChangedHandler(int leftIndex, int rightIndex);
}
