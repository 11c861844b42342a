// JavaScriptEngine calls ExtractReferencedFields, which reads a form script for the names of the
// fields it refers to.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mirilix.JavaScript.Interfaces;

namespace Mirilix.JavaScript
{
    internal static class JavaScriptCompile
    {
        // this.getField("name") / getField('name')
        private static readonly Regex GetFieldCall = new Regex(
            @"\bgetField\s*\(\s*(?:""((?:\\.|[^""\\])*)""|'((?:\\.|[^'\\])*)')\s*\)");

        // AFSimple_Calculate("SUM", new Array("a", "b")) or AFSimple_Calculate("SUM", "a, b")
        private static readonly Regex SimpleCalculate = new Regex(
            @"\bAFSimple_Calculate\s*\(\s*(?:""[^""]*""|'[^']*')\s*,\s*(?<list>new\s+Array\s*\([^)]*\)|\[[^\]]*\]|""[^""]*""|'[^']*')\s*\)");

        private static readonly Regex Quoted = new Regex(@"""((?:\\.|[^""\\])*)""|'((?:\\.|[^'\\])*)'");

        /// <summary>
        /// The field names the script reads, each once, in the order they first appear. The scan
        /// is of the source text; the runtime is not needed for it.
        /// </summary>
        public static IEnumerable<string> ExtractReferencedFields(IJavaScriptRuntime runtime, string code)
        {
            List<string> fields = new List<string>();
            if (string.IsNullOrEmpty(code))
            {
                return fields;
            }

            List<KeyValuePair<int, string>> found = new List<KeyValuePair<int, string>>();
            foreach (Match m in GetFieldCall.Matches(code))
            {
                found.Add(new KeyValuePair<int, string>(m.Index, Unescape(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)));
            }

            foreach (Match m in SimpleCalculate.Matches(code))
            {
                Group list = m.Groups["list"];
                if (list.Value.StartsWith("\"") || list.Value.StartsWith("'"))
                {
                    // A single string holds the names separated by commas.
                    foreach (string name in list.Value.Substring(1, list.Value.Length - 2).Split(','))
                    {
                        found.Add(new KeyValuePair<int, string>(list.Index, name.Trim()));
                    }
                }
                else
                {
                    foreach (Match q in Quoted.Matches(list.Value))
                    {
                        found.Add(new KeyValuePair<int, string>(list.Index + q.Index, Unescape(q.Groups[1].Success ? q.Groups[1].Value : q.Groups[2].Value)));
                    }
                }
            }

            found.Sort((a, b) => a.Key.CompareTo(b.Key));
            foreach (KeyValuePair<int, string> item in found)
            {
                if (item.Value.Length > 0 && !fields.Contains(item.Value))
                {
                    fields.Add(item.Value);
                }
            }
            return fields;
        }

        private static string Unescape(string s)
        {
            return Regex.Replace(s, @"\\(.)", "$1");
        }
    }
}
