namespace Mirilix.MilaVan
{
    /// <summary>
    /// The conversion setting "WhatToPlot": the values the AutoCAD settings tab stores.
    /// </summary>
    internal enum WhatToPlotEnum
    {
        CurrentTab = 0,
        ModelAndLayouts = 1,
        AllViews = 2
    }
}
