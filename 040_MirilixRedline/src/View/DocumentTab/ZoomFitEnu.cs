/*
 * Zoom modes: fit page, width or height, actual size or custom; values run 0 to 4.
 */
using System.Collections.Generic;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Redline.View.DocumentTab
{
    /// <summary>
    /// List of zooming/fit enumerators
    /// </summary>
    public enum ZoomFitEnu
    {
        Page = 0,
        Width,
        Height,
        Actual,
        Custom,
    }

}
