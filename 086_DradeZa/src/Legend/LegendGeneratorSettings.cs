/*
 * Enumerates legend table border styles and page range choices, with each enum starting at 0.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;

namespace DradeZa.Legend
{
    public enum TableStyle
    {
        Gridlines,
        Outline,
        Horizontal,
        Vertical,
    }

    public enum PageRangeType
    {
        AllPages,
        Current,
        Custom,
    }
}
