/*
 * Pairs a slope type value with the text shown for it, and ToString returns that text so any
 * control that renders items with ToString displays it.
 */
using System;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    public class CustomFilterSlopeTypeValue
    {
        public SlopeTypeEnum Type { get; }

        private string _text;

        public CustomFilterSlopeTypeValue(SlopeTypeEnum pType, string pText)
        {
            Type = pType;
            this._text = pText;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
