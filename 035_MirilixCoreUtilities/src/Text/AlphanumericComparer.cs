using System;
using System.Collections;

namespace Mirilix.Core.Utilities.Text
{
	 /// <summary>
        /// Alphanumeric comparer which allows string comparison on containing digits.
        /// @see http://www.dotnetperls.com/alphanumeric-sorting
        /// </summary>
        public class AlphanumericComparer : IComparer
        {
            /// <summary>
            /// Compares the specified x.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            /// <returns>
            /// If (-1) x is null and y is not.
            /// If (0) x and y is null.
            /// If (1) x is not empty and y is empty or null it.
            /// </returns>
            public int Compare(object x, object y)
            {
                int result = 0;
                string sx = x as string;
                string sy = y as string;
                // If both are null/empty we are equal
                if (string.IsNullOrEmpty(sx) &&
                    string.IsNullOrEmpty(sy))
                {
                    return 0;
                }
                // If only x is null/empty it is lesser
                if (string.IsNullOrEmpty(sx))
                {
                    return -1;
                }
                // If only y is null/empty x is greater
                if (string.IsNullOrEmpty(sy))
                {
                    return 1;
                }
                int sxLength = sx.Length;
                int syLength = sy.Length;
                // Walk abreast storing indexes
                int indexX = 0;
                int indexY = 0;
                // Indexes can drift apart because digit runs of different lengths are consumed
                // together, e.g. "a12b" against "a3b".
                while (indexX < sxLength && indexY < syLength)
                {
                    char cx = sx[indexX];
                    char cy = sy[indexY];
                    // Both are digits step through all the consecutive digit and compare.
                    if (Char.IsDigit(cx) &&
                        Char.IsDigit(cy))
                    {
                        // Find the end of the consecutive digits in both strings.
                        int dxCount = 0;
                        int dyCount = 0;
                        while (indexX < sxLength && Char.IsDigit(sx[indexX]))
                        {
                            // Digit runs are compared digit by digit below, so any length works.
                            dxCount++;
                            indexX++;
                        }
                        while (indexY < syLength && Char.IsDigit(sy[indexY]))
                        {
                            dyCount++;
                            indexY++;
                        }
                        int runOrder = CompareDigitRuns(sx, indexX - dxCount, indexX, sy, indexY - dyCount, indexY);
                        // If the values of the consecutive digits are not equal
                        // they determine the whole string's alphanumeric value.
                        if (runOrder != 0)
                        {
                            return runOrder;
                        }
                        else if (indexX >= sxLength && indexY >= syLength)
                        {
                            // 0-10
                            // 00-010
                            return dxCount - dyCount;
                        }
                        else if (indexX >= sxLength)
                        {
                            // 3 -> 31
                            return -1;
                        }
                        else if (indexY >= syLength)
                        {
                            // 31 -> 3
                            return 1;
                        }
                    }
                    // Reached after equal digit runs with both strings left, or for a non-digit
                    // pair; compares one character each under the current culture.
                    var a = sx[indexX].ToString();
                    var b = sy[indexY].ToString();
                    result = string.Compare(
                        a,
                        b,
                        StringComparison.CurrentCulture);
                    if (result != 0)
                    {
                        return result;
                    }
                    indexX++;
                    indexY++;
                }
                // A string that runs out first is lesser
                if (indexX < sxLength)
                {
                    return 1;
                }
                if (indexY < syLength)
                {
                    return -1;
                }
                // Both strings were consumed together, so this is 0.
                return indexX - indexY;
            }

            private static int CompareDigitRuns(string sx, int startX, int endX, string sy, int startY, int endY)
            {
                while (startX < endX && Char.GetNumericValue(sx[startX]) == 0)
                {
                    startX++;
                }
                while (startY < endY && Char.GetNumericValue(sy[startY]) == 0)
                {
                    startY++;
                }
                if (endX - startX != endY - startY)
                {
                    return (endX - startX) < (endY - startY) ? -1 : 1;
                }
                for (; startX < endX; startX++, startY++)
                {
                    double dx = Char.GetNumericValue(sx[startX]);
                    double dy = Char.GetNumericValue(sy[startY]);
                    if (dx != dy)
                    {
                        return dx < dy ? -1 : 1;
                    }
                }
                return 0;
            }
        }
}
