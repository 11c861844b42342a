using System;
using Mirilix.Core.Application.MarkupList.Filter;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// One date rule a custom filter condition can pick (today, past days, before a date, ...),
    /// with the text the rule list shows and the kind of value box it asks for.
    /// </summary>
    public class CustomFilterRuleDateRange : ICustomFilterRule
    {
        private readonly string _text;

        public CustomFilterRuleDateRange(FilterCondition.DateRangeEnum filter, string text, CustomFilterControl type)
        {
            Filter = filter;
            _text = text;
            Type = type;
        }

        public FilterCondition.DateRangeEnum Filter { get; }

        public bool IsEditable => Type == CustomFilterControl.DateTime;

        public bool ShowUnits => false;

        public CustomFilterControl Type { get; }

        public override String ToString()
        {
            return _text;
        }
    }
}
