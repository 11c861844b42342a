/*
 * Reads an optional digit run, then a decimal separator with digits, a bare separator, or nothing,
 * and converts the joined text with Convert.ToSingle. ValidateOutput requires at least one part to
 * be present and the value to be below maxValue.
 */
using System;
using Mirilix.Core.SharedUtilities;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class PositiveRealParser : SequenceParser
    {
        private float m_maxValue;

        public PositiveRealParser(int maxDigits, int maxDecDigits, float maxValue = float.MaxValue)
            : base(new List<Parser> { new OptionalParser(new PositiveIntegerParser(maxDigits, true)),
                    new DisjunctionParser(new List<Parser>
                    {
                        new SequenceParser(new List<Parser>
                        {
                            new DecimalSeparatorParser(),
                            new PositiveIntegerParser(maxDecDigits, true)
                        },list => list[0].ToString() + list[1].ToString()),
                        new CharParser(NumberUtil.DecimalSeparator),
                        new NullParser()
                    })},
                    CreateReal)
        {
            m_maxValue = maxValue;
        }

        /// <summary>
        /// "12.5" joins "12" and ".5", and ".5" becomes "0.5". "12." stays "12.", and "12" with no
        /// decimal part appends null and stays "12".
        /// </summary>
        private static object CreateReal(List<object> list)
        {
            var preDecPart = list[0] != null ? list[0].ToString() : "0";
            return (Convert.ToSingle((list.Count == 1) ? preDecPart : preDecPart + list[1]));
        }

        /// <summary>
        /// A lone separator passes, because its decimal part is non-null, and converts to 0.
        /// </summary>
        public override bool ValidateOutput(List<object> results)
        {
            // at least one part must have been read
            if (results[0] == null && (results.Count == 1 || results[1] == null))
                return false;
            // check that the value is in bounds
            return (float)CreateReal(results) < m_maxValue;
        }
    }
}
