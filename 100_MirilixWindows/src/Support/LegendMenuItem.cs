using System;
using DradeZa.Legend;

namespace Mirilix.Windows.Support
{
    /// <summary>
    /// One entry of a tool set's legend menu: None, a legend that tracks the active page, or
    /// Create New Legend. The menu shows Title, checks the entry by CheckState and calls EventClick
    /// with the menu item as sender; the item is that menu item's DataContext, so a legend entry's
    /// handler finds its Legend there. Legend is null for None and Create New Legend.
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
