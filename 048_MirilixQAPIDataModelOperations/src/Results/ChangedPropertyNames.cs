using System.Collections.Generic;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    /// <summary>
    /// Markup.GetChangedProperties keys its dictionary by property name; the server (and the
    /// script side that reads the dictionary) names a property by its lower-case name, such as
    /// "author" or "colorfill".
    /// </summary>
    internal static class ChangedPropertyNames
    {
        public static void Add(this Dictionary<string, string> pChanged, MarkupPropertyName pName, string pValue)
        {
            pChanged.Add(pName.ToString().ToLowerInvariant(), pValue);
        }
    }
}
