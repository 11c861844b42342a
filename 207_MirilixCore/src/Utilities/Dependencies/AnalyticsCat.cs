/*
 * Maps a product name to an analytics category by looking for known keywords anywhere in the name,
 * ignoring case, and falls back to Unknown when none of them match.
 */
using System;
using Mirilix.Core.Utilities.Analytics;

namespace Mirilix.Core.Utilities.Dependencies
{
    public static class AnalyticsCat
    {
        public static AnalyticsCategory GetAnalyticsCategory(string pProductName)
        {
            // The checks run in this order and the first hit wins, so a name containing both
            // "revit" and "word" yields Revit. pProductName must not be null, because IndexOf is
            // called on it directly.
            if (pProductName.IndexOf("autocad", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.Autocad;
            else if (pProductName.IndexOf("revit", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.Revit;
            else if (pProductName.IndexOf("navisworks", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.Naviswork;
            else if (pProductName.IndexOf("solidworks", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.SolidWorks;
            else if (pProductName.IndexOf("excel", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.OfficeExcel;
            else if (pProductName.IndexOf("outlook", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.OfficeOutlook;
            else if (pProductName.IndexOf("powerpoint", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.OfficePowerPoint;
            else if (pProductName.IndexOf("word", StringComparison.OrdinalIgnoreCase) >= 0)
                return AnalyticsCategory.OfficeWord;

            // Reached for any non-null name, including an empty one, that contains none of the
            // keywords.
            return AnalyticsCategory.Unknown;
        }
    }
}
