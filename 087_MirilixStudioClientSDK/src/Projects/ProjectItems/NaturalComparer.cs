/*
 * Orders strings so that embedded numbers compare by their value, for example "file2" before
 * "file11". Each string is split once into alternating text and digit runs, and the split is
 * cached in table for later comparisons. The cache grows with every distinct string compared until
 * Dispose clears it, and comparing after Dispose fails because the table is then null.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities;
using Mirilix.Studio.API.Client.Model;

namespace Mirilix.Studio.Client.SDK.Projects.ProjectItems
{
    public class NaturalComparer : Comparer<string>, IDisposable
    {
        /// <summary>
        /// Cache from original string to its split parts; it is keyed by the unmodified string,
        /// spaces included.
        /// </summary>
        Dictionary<string, string[]> table;

        public NaturalComparer()
        {
            table = new Dictionary<string, string[]>();
        }

        public void Dispose()
        {
            table.Clear();
            table = null;
        }

        /// <summary>
        /// Compare two strings with embedded numbers in such way that 11 appears after 2 for example.
        /// Unlike first number comparison is used for 1 and 11 but 11 goes to the end.
        /// </summary>
        /// <param name="x">string x</param>
        /// <param name="y">string y</param>
        /// <returns></returns>
        public override int Compare(string x, string y)
        {
            // Equal strings, including two nulls, return 0 before any splitting or cache use.
            if (x == y)
            {
                return 0;
            }

            string[] x1;
            if (!table.TryGetValue(x, out x1))
            {
                // Spaces are removed, then the capturing group keeps the digit runs: "file 12b"
                // becomes ["file","12","b"] and "12" becomes ["","12",""].
                x1 = Regex.Split(x.Replace(" ", ""), "([0-9]+)");
                table.Add(x, x1);
            }

            string[] y1;
            if (!table.TryGetValue(y, out y1))
            {
                y1 = Regex.Split(y.Replace(" ", ""), "([0-9]+)");
                table.Add(y, y1);
            }

            // Compares parts pairwise up to the shorter length, returning at the first pair that
            // differs by PartCompare.
            for (int i = 0; i < x1.Length && i < y1.Length; i++)
            {
                if (x1[i] != y1[i])
                {
                    int result = PartCompare(x1[i], y1[i]);
                    if (result != 0)
                    {
                        return result;
                    }
                }
            }

            // When all shared parts are equal, the string with more parts sorts first: "a" against
            // "a1" gives ["a"] against ["a","1",""] and returns 1. Strings differing only by
            // spaces compare as 0.
            if (y1.Length > x1.Length)
            {
                return 1;
            }
            
            if (x1.Length > y1.Length)
            {
                return -1;
            }
            
            return 0;
        }

        /// <summary>
        /// Compares by integer value only when both parts parse, so "2" is less than "11"; a text
        /// part, or a digit run too long for int, falls back to culture-sensitive string
        /// comparison.
        /// </summary>
        private static int PartCompare(string left, string right)
        {
            int x, y;

            if (!int.TryParse(left, out x))
            {
                return left.CompareTo(right);
            }

            if (!int.TryParse(right, out y))
            {
                return left.CompareTo(right);
            }

            return x.CompareTo(y);
        }
    }
}
