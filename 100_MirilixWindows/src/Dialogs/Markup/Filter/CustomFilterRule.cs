using System;
using Mirilix.Core.Application.MarkupList.Filter;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// One comparison a custom filter condition can pick (equals, contains, greater than, ...),
    /// with the text the rule list shows and the kind of value box it asks for.
    /// </summary>
    public class CustomFilterRule : ICustomFilterRule
    {
        private readonly string _text;

        public CustomFilterRule(MarkupFilterTestEnum filter, bool isEditable, string text, CustomFilterControl type)
        {
            Filter = filter;
            IsEditable = isEditable;
            _text = text;
            Type = type;
        }

        public MarkupFilterTestEnum Filter { get; }

        public bool IsEditable { get; }

        public bool ShowUnits => Type == CustomFilterControl.Measurement;

        public CustomFilterControl Type { get; }

        public override String ToString()
        {
            return _text;
        }
    }
}
