/*
 * Matches one character equal to NumberUtil.DecimalSeparator, which replaces the '\0' set by the
 * base constructor.
 */
using Mirilix.Core.SharedUtilities;
namespace Mirilix.Core.Utilities.Parser
{
    public class DecimalSeparatorParser : CharParser
    {
        public DecimalSeparatorParser() : base()
        {
            m_char = NumberUtil.DecimalSeparator;
        }
    }
}
