namespace Mirilix.XFA.Common
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Utility class for XFA exclusive name parsing methods.
    /// </summary>
    internal static class XFANames
    {
        /// <summary>
        /// Besides letters, only an underscore may begin a name.
        /// </summary>
        private static readonly char[] ValidXFANameStartingCharacters = { '_' };

        /// <summary>
        /// Hyphen, underscore and dot are allowed after the first character, with letters and
        /// digits.
        /// </summary>
        private static readonly char[] ValidXFANameContinuingCharacters = { '-', '_', '.' };

        /// <summary>
        /// Optional leading "#", an optional "$" on the name, then an optional index of digits or
        /// "*"; "Field[2]" gives Field and 2, "Row[*]" gives Row with no number.
        /// </summary>
        private static string IndexedXFANamePattern = @"^\#?(?<VarName>\$?[\w|\-|\\.]*)(\[(?<Index>\d+|\*)\])?$";

        private static string IndexedXFANameVariableGroupName = "VarName";

        private static string IndexedXFANameVariableIndex = "Index";

        /// <summary>
        /// Compiled once and shared; the pattern is matched case-insensitively.
        /// </summary>
        private static Regex rgx = new Regex(IndexedXFANamePattern, RegexOptions.IgnoreCase);

        /// <summary>
        /// Determines if a string is a valid xfa name
        /// </summary>
        /// <param name="xfaName">The string that is being tested</param>
        /// <returns>The <see cref="bool"/> result of the determination</returns>
        public static bool IsValidXFAName(string xfaName)
        {
            // Null, empty and all-blank strings are rejected before indexing the first character.
            if (string.IsNullOrWhiteSpace(xfaName))
            {
                return false;
            }

            var firstCharacter = xfaName[0];
            // char.IsLetter accepts any Unicode letter, not just ASCII, so "é1" is valid.
            if (!char.IsLetter(firstCharacter) && !ValidXFANameStartingCharacters.Contains(firstCharacter))
            {
                return false;
            }

            // Start at the second character and iterate over the rest
            for (int i = 1; i < xfaName.Length; i++)
            {
                var character = xfaName[i];
                // One character outside the allowed set rejects the whole name, so "a b" fails on
                // the space.
                if (!char.IsLetterOrDigit(character) && !ValidXFANameContinuingCharacters.Contains(character))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines if the given xfaName is in the <b>IndexedName<b> form
        /// e.g., MyRepeableField[2].
        /// </summary>
        /// <param name="xfaName">The given XFA name</param>
        /// <param name="varName">returns Variable name in case of indexed name form.</param>
        /// <param name="index">returns Index of the name in case of indexed name form.</param>
        /// <param name="hasExplicitIndex">returns True if indexed name form has explicitly provided index.</param>
        /// <returns>True if xfaName in indexed form, otherwise false.</returns>
        public static bool ParseIndexedXFAName(string xfaName, out string varName, out int index, out bool hasExplicitIndex)
        {
            // Outputs are set first so every exit, including the exception, leaves them defined.
            varName = string.Empty;
            index = 0;
            hasExplicitIndex = false;

            if (xfaName == null)
            {
                throw new ArgumentNullException();
            }

            // The pattern is anchored at both ends, so a match covers the whole string or there is
            // none.
            var matches = rgx.Matches(xfaName);
            // A non-matching string such as "a[x]" returns false with varName still empty.
            if (matches.Count != 1 || matches[0].Groups[IndexedXFANameVariableGroupName] == null)
            {
                return false;
            }

            varName = matches[0].Groups[IndexedXFANameVariableGroupName].Value;
            // Without a bracket the name keeps index 0 and no explicit index flag.
            if (!string.IsNullOrWhiteSpace(matches[0].Groups[IndexedXFANameVariableIndex].Value))
            {
                var idxStr = matches[0].Groups[IndexedXFANameVariableIndex].Value;
                hasExplicitIndex = !string.IsNullOrWhiteSpace(idxStr);
                // A "*" index sets the explicit flag but leaves index at 0, so callers must read
                // the flag to tell "[*]" from "[0]".
                if (idxStr != "*")
                {
                    // Digit runs too long for an int fail here, and the method returns false with
                    // the flag already set.
                    if (!int.TryParse(idxStr, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out index))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Parses an element name to an XFA-EXCLUSIVE name.
        /// The element name can also be in a dotted notation.
        /// </summary>
        /// <param name="pElementName">element name.</param>
        /// <param name="itemName">The base name of the element.</param>
        /// <param name="remainingNameParts">The remaining name parts.</param>
        /// <param name="isClashedName">True if element name starts or ends with '#'.</param>
        /// <returns>True if element name parsed successfully, otherwise false.</returns>
        public static bool SplitXFAName(string pElementName, out string itemName, out string remainingNameParts, out bool isClashedName)
        {
            itemName = null;
            remainingNameParts = null;
            isClashedName = false;

            // Null or blank input returns false with itemName and remainingNameParts left null.
            if (string.IsNullOrWhiteSpace(pElementName))
            {
                return false;
            }

            itemName = pElementName;
            remainingNameParts = string.Empty;
            // Only the first dot splits, so "a.b.c" gives item "a" and remainder "b.c".
            var dotPos = pElementName.IndexOf('.');
            if (dotPos == -1)
            {
                // A "#" at either end marks a clashing name; "#field" gives "field" with the flag
                // set.
                isClashedName = (pElementName.StartsWith("#") || pElementName.EndsWith("#"));
                // Trim strips every leading and trailing "#", so "##a#" becomes "a".
                itemName = itemName.Trim(new char[] { '#' });
                return true;
            }

            // A leading dot gives an empty item name, yet the method still returns true.
            itemName = pElementName.Substring(0, dotPos);
            isClashedName = (itemName.StartsWith("#") || itemName.EndsWith("#"));
            itemName = itemName.Trim(new char[] { '#' });
            // The remainder keeps its own "#" characters; only the first part is checked and
            // trimmed.
            remainingNameParts = pElementName.Substring(dotPos + 1);

            return true;
        }
    }
}
