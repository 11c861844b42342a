/*
 * Extension helpers that read optional properties from a script object, returning a default when
 * the name is absent. A third helper lists property names together with numeric indices as
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    public static class ScriptObjectExtensions
    {
        public static bool GetOptional(this ScriptObject scriptObject, string parameterName, bool defaultValue)
        {
            if (!scriptObject.PropertyNames.Contains(parameterName))
                return defaultValue;
            
            var result = scriptObject.GetProperty(parameterName);
            // A property that exists but holds Undefined also yields the default, so a script
            // passing undefined gets the same result as one omitting the key.
            if (result is Undefined)
                return defaultValue;
            
            return Convert.ToBoolean(result);
        }
        
        public static T GetOptional<T>(this ScriptObject scriptObject, string parameterName, T defaultValue = default)
        {
            if (!scriptObject.PropertyNames.Contains(parameterName))
                return defaultValue;
            
            // Unlike the bool overload, an Undefined value is not swapped for the default. A value
            // of another type makes the cast throw InvalidCastException.
            return (T)scriptObject.GetProperty(parameterName);
        }

        public static IEnumerable<string> GetPropertyNamesAndIndices(this ScriptObject scriptObject)
        {
            // Indices become strings, so index 0 appears as "0". Union drops any duplicate among
            // the combined names.
            return scriptObject.PropertyNames.Union(scriptObject.PropertyIndices.Select(index => index.ToString()));
        }
    }
}
