/*
 * Turns stored status text into a StatusName through a fixed table of four names, looked up by
 * exact, case-sensitive match.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Services.Issues.IssuesCache.StringConverters
{
    public class StatusNameStringConverter
    {
        private static Dictionary<string, StatusName> _dictionary = new Dictionary<string, StatusName>
        {
            { "Open", StatusName.Open },
            { "Pending", StatusName.Pending },
            { "Disputed", StatusName.Disputed },
            { "Closed", StatusName.Closed }
        };

        public static StatusName FromString(string statusNameStr)
        {
            // Other text, such as "open", returns Unknown; a null argument makes ContainsKey throw
            // ArgumentNullException.
            if (!_dictionary.ContainsKey(statusNameStr))
            {
                return StatusName.Unknown;
            }
            else
            {
                return _dictionary[statusNameStr];
            }
        }
    }
}
