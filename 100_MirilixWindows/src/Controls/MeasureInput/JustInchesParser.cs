using System.Linq;
using Mirilix.Core.Utilities.Parser;

namespace Mirilix.Windows.Controls.MeasureInput
{
    /// <summary>
    /// Parser.Parser for Just Inches Values (no feet).
    /// </summary>
    public class JustInchesParser : InchesParser
    {
        /// <summary>
        /// Creates a new <see cref="JustInchesParser" />.
        /// </summary>
        /// <param name="optional"></param>
        public JustInchesParser(bool optional) : base(optional) { }

        /// <summary>
        /// Tries to parse inches from the token list. Accepts tokenlist representing a single value of the form
        /// 'ab c/d"' where a,b,c,and d are positive integers. will return inches for all forms: ab' c/d", c/d", ab' ab'c" ab".
        /// returns false otherwise.
        /// </summary>
        /// <param name="toks"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public override bool Parse(ParseState toks, out object output)
        {
            object value;
            bool matches = base.Parse(toks, out value);
            // On success the matched inches are wrapped with zero feet, so callers get a
            // FootAndInchValue rather than bare Inches. On failure output is null and the base
            // result is returned unchanged.
            if (matches)
                output = new FootAndInchValue(0, (Inches)value);
            else
                output = null;
            return matches;
        }
    }
}
