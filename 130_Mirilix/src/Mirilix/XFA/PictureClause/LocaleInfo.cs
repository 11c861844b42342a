/*
 * Builds a fixed en-US locale description: one culture is created, its date and number formats are
 * cloned, and the clones feed an immutable, key-sorted F# map from setting names to strings.
 * Static initializers run in declaration order on first use, so the culture exists before the
 * clones and the map read it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
  public static class LocaleInfo
  {
    /// <summary>
    /// Passing false ignores the machine user's regional overrides, so the values match on every
    /// machine.
    /// </summary>
    public static CultureInfo EN_US_CULTUREINFO { get; } = new CultureInfo("en-US", false);
    public static DateTimeFormatInfo EN_US_DATEFORMAT { get; } = (DateTimeFormatInfo)EN_US_CULTUREINFO.DateTimeFormat.Clone();
    public static NumberFormatInfo EN_US_NUMFORMAT { get; } = (NumberFormatInfo)EN_US_CULTUREINFO.NumberFormat.Clone();

    public static FSharpMap<string, string> DEFAULT_LOCALE_INFO { get; } = MapModule.OfSeq(new Dictionary<string, string>
    {
      {"decimalSymbol", EN_US_NUMFORMAT.NumberDecimalSeparator},
      {"groupSymbol", EN_US_NUMFORMAT.NumberGroupSeparator},
      {"negSymbol", EN_US_NUMFORMAT.NegativeSign},
      {"currencySymbol", EN_US_NUMFORMAT.CurrencySymbol},
      {"calendarSymbol", EN_US_CULTUREINFO.Calendar.GetType().Name},
      {"eraSymbol", string.Empty},
      {"punctSymbol", ","},
      {"timeSymbol", EN_US_DATEFORMAT.TimeSeparator},
      {"dateSymbol", EN_US_DATEFORMAT.DateSeparator},
      {"listSeparator", ","},

      {"abbrMonthNames", string.Join(",", EN_US_DATEFORMAT.AbbreviatedMonthNames.Take(12))},
      {"monthNames", string.Join(",", EN_US_DATEFORMAT.MonthNames.Take(12))},
      {"abbrDayNames", string.Join(",", EN_US_DATEFORMAT.AbbreviatedDayNames)},
      {"dayNames", string.Join(",", EN_US_DATEFORMAT.DayNames)},
      {"meridiemNames", string.Join(",", EN_US_DATEFORMAT.AMDesignator, EN_US_DATEFORMAT.PMDesignator)},
      {"localeName", EN_US_CULTUREINFO.DisplayName},
    }.Select(entry => Tuple.Create(entry.Key, entry.Value)));
  }
}
