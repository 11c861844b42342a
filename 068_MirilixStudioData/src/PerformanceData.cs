/*
 * Holds a per-instance log4net logger and a static list of two exception-name strings. The
 * constructor, AddEntry, Start and End have empty bodies, so every call to them has no effect,
 * including RecordError.
 */
using System.Collections.Generic;
using System.Reflection;
using log4net;
using Demeanor;

namespace Mirilix.Studio.Data
{
    public class PerformanceData
    {
        private readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static List<string> _filteredExceptions =
            new List<string> { StringEncryptor.ᐁ("ᒻᓎᓏᓛᓎᓜᓑᒹᓘᓜᓒᓝᓒᓘᓗᒾᓍᓙᒱᓊᓗᓍᓕᓎᓛ"), StringEncryptor.ᐁ("ᒻᓎᓏᓛᓎᓜᓑᒹᓘᓜᓒᓝᓒᓘᓗᒱᓊᓗᓍᓕᓎᓛ") };

        public PerformanceData(string pOperationType, string pOperationName, bool start)
        {
        }

        public void AddEntry(string key, object value)
        {
        }

        public void RecordError()
        {
            // Passes false under a fixed key to AddEntry, which currently does nothing with it.
            AddEntry(StringEncryptor.ᐁ("ᒼᓞᓌᓌᓎᓜᓜ"), false);
        }

        public void Start()
        {
        }

        public void End()
        {
        }
    }
}
