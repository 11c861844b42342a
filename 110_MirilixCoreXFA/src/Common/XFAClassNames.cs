using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mirilix.Core.XFA.Common
{
    /// <summary>
    /// An XFA Utility class that has helpful information and methods for managing XFA names and their usage.
    /// </summary>
    internal static class XFAClassNames
    {
        private static readonly char[] ValidClassNameStartingCharacters = new char[] { '_' };
        private static readonly char[] ValidClassNameContinuingCharacters = new char[] { '-', '_', '.' };

        /// <summary>
        /// Check the <see cref="String"/> and determine if it is a valid xfa class name.
        /// </summary>
        /// <param name="className">The <see cref="String"/> to check.</param>
        /// <returns><em>True</em> if the <see cref="String"/> represents a valid XFA class name; otherwise <em>false</em>.</returns>
        public static bool IsValidXFAName(string className)
        {
            if (string.IsNullOrWhiteSpace(className)) { return false; }

            char start = className[0];

            // The first character must be a Unicode letter or '_'; names starting with a digit are
            // rejected.
            if (!char.IsLetter(start) && !ValidClassNameStartingCharacters.Contains(start))
            {
                return false;
            }

            for (int i = 1; i < className.Length; i++)
            {
                char c = className[i];
                // After the first character, letters, digits, '-', '_' and '.' are allowed.
                if (!char.IsLetterOrDigit(c) && !ValidClassNameContinuingCharacters.Contains(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts an optional '#', a name that may start with '$', and an optional "[n]" or "[*]";
        /// "a[2]" gives "a" with index 2.
        /// </summary>
        private static string IndexedClassNamePattern = @"^\#?(?<VarName>\$?[\w\-\\.]*)(\[(?<Index>\d+|\*)\])?$";
        private static string IndexedClassNameVariableGroupName = "VarName";
        private static string IndexedClassNameVariableIndex = "Index";

        /// <summary>
        /// Simple Regular Expression used to parse an index <see cref="string"/> into its two basic parts, the variable name and the index value.
        /// </summary>
        private static Regex rgx = new Regex(IndexedClassNamePattern, RegexOptions.IgnoreCase);

        public static bool ParseIndexedClassName(string className, out string varName, out int index, out bool hasExplicitIndex)
        {
            varName = string.Empty;
            index = 0;
            hasExplicitIndex = false;

            if (className == null) { throw new ArgumentNullException(); }

            MatchCollection foos = rgx.Matches(className);

            // With anchors there is at most one match; no match means the name is not valid.
            if ((foos.Count != 1) || (foos[0].Groups[IndexedClassNameVariableGroupName] == null))
            { return false; }

            varName = foos[0].Groups[IndexedClassNameVariableGroupName].Value;
            if (!string.IsNullOrWhiteSpace(foos[0].Groups[IndexedClassNameVariableIndex].Value))
            {
                string indexStr = foos[0].Groups[IndexedClassNameVariableIndex].Value;
                hasExplicitIndex = !string.IsNullOrWhiteSpace(indexStr);

                // "[*]" sets hasExplicitIndex but leaves index at 0.
                if (indexStr != "*")
                {
                    // Digit strings too large for int fail here and return false.
                    if (!int.TryParse(indexStr, NumberStyles.Integer, XFAUtil.NFI, out index))
                    {  return false; }
                }
            }
            return true;
        }

        /// <summary>
        /// Split and return the initial item name portion from a full class name.
        /// </summary>
        /// <param name="pElementName">The class name to split.</param>
        /// <param name="itemName">Holds the initial portion representing the item name.</param>
        /// <param name="remainingNameParts">Holds the part of the name after the first '.'.</param>
        /// <param name="isClashedName">Holds whether the item name was marked with '#'.</param>
        /// <returns><em>True</em> if the pElementName passed in is valid and items got assigned; otherwise <em>false</em>.</returns>
        public static bool SplitClassName(string pElementName, out string itemName, out string remainingNameParts, out bool isClashedName)
        {
            // Null and whitespace input return false with both name outputs null.
            itemName = null;
            remainingNameParts = null;

            isClashedName = false;

            if (string.IsNullOrWhiteSpace(pElementName)) { return false; }

            itemName = pElementName;
            remainingNameParts = string.Empty;

            int endIndex = pElementName.IndexOf('.');
            if (endIndex == -1)
            {
                // A '#' at either end marks a clashed name, and all leading and trailing '#' are
                // stripped.
                isClashedName = pElementName.StartsWith("#") || pElementName.EndsWith("#");
                itemName = itemName.Trim('#');
                return true;
            }

            // Only the first '.' splits; for "#a#.b.c" the name is "a" and the rest is "b.c".
            itemName = pElementName.Substring(0, endIndex);
            
            isClashedName = itemName.StartsWith("#") || itemName.EndsWith("#");
            itemName = itemName.Trim('#');

            remainingNameParts = pElementName.Substring(endIndex+1);

            return true;
        }
    }
}
