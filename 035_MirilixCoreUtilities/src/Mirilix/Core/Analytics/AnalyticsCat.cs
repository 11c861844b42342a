/*
 * Maps a product name to an analytics category by case-insensitive substring search, testing a
 * fixed keyword list in order and returning the first match.
 */
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.IO;

using System;

namespace Mirilix.Core.Analytics
{
	/// <summary>
	/// Maps product names to analytics categories.
	/// </summary>
	public static class AnalyticsCat
	{
        /// <summary>
        /// Determine the analytics category based on the product name string
        /// </summary>
        /// <param name="pProductName"></param>
        public static AnalyticsCategory GetAnalyticsCategory(string pProductName)
        {
            // A null name throws here. Order decides overlaps: a name holding both "revit" and
            // "autocad" gives Autocad, and "Excel to Word" gives OfficeExcel because excel is
            // tested before word.
            if (pProductName.IndexOf("autocad", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return AnalyticsCategory.Autocad;
            }
            else if (pProductName.IndexOf("revit", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return AnalyticsCategory.Revit;
            }
            else if (pProductName.IndexOf("navisworks", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return AnalyticsCategory.Naviswork;
            }
            else if (pProductName.IndexOf("solidworks", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return AnalyticsCategory.SolidWorks;
            }
            else if (pProductName.IndexOf("excel", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return AnalyticsCategory.OfficeExcel;
            }
            else if (pProductName.IndexOf("outlook", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return AnalyticsCategory.OfficeOutlook;
            }
            else if (pProductName.IndexOf("powerpoint", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return AnalyticsCategory.OfficePowerPoint;
            }
            else if (pProductName.IndexOf("word", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Tested last and matched anywhere in the name, so any name containing "word",
                // such as "Keyword Tool", maps to OfficeWord.
                return AnalyticsCategory.OfficeWord;
            }
            // Reached when no keyword is found, including for an empty name.
            return AnalyticsCategory.Unknown;
        }
    }
}
