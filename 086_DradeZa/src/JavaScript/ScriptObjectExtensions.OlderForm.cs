/*
 * Reads optional named parameters off a script object and returns the caller's default when the
 * property name is absent. The bool overload also treats an Undefined value as absent and converts
 * other values with Convert.ToBoolean. The generic overload casts the raw value directly.
 */
using System;
using System.Linq;
using static Mirilix.JavaScript.JavaScriptEngine;
using DradeZa.Data.PDFDictionary;
using DradeZa.Fonts.RichText;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// This class is used to extract optional parameters from javascript objects
    /// </summary>
    public static class ScriptObjectExtensions
    {
        public static bool GetOptional(this ScriptObject scriptObject, string parameterName, bool defaultValue)
        {
            if (!scriptObject.PropertyNames.Contains(parameterName))
            {
                return defaultValue;
            }

            var property = scriptObject.GetProperty(parameterName);
            if (property is Undefined)
            {
                return defaultValue;
            }

            // A number 0 gives false and the string "true" gives true; a string such as "yes"
            // throws FormatException.
            return Convert.ToBoolean(property);
        }

        public static T GetOptional<T>(this ScriptObject scriptObject, string parameterName, T defaultValue)
        {
            if (!scriptObject.PropertyNames.Contains(parameterName))
            {
                return defaultValue;
            }

            var property = scriptObject.GetProperty(parameterName);
            // A present Undefined is not replaced by the default. A value of another type throws
            // InvalidCastException, and null throws when T is a value type.
            return (T)(property);
        }


    }
}
