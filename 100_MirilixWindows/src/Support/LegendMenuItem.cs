using System;
using DradeZa.Legend;

namespace Mirilix.Windows.Support
{
    /// <summary>
    /// One entry of a tool set's legend menu: None, a legend that tracks the active page, or
    /// Create New Legend. Legend is null for None and Create New Legend.
    /// </summary>
    public class LegendMenuItem
    {
        public LegendMenuItem(string pTitle, EventHandler pEventClick, bool pCheckState, MarkupLegend pLegend)
        {
            Title = pTitle;
            EventClick = pEventClick;
            CheckState = pCheckState;
            Legend = pLegend;
        }

        public string Title { get; }

        public EventHandler EventClick { get; }

        public bool CheckState { get; set; }

        public MarkupLegend Legend { get; }
    }
}
