/*
 * Supplies fixed en-US locale data for picture-clause formatting: a CultureInfo with its date and
 * number format objects, and an immutable map from keys to strings covering day, month, era,
 * meridiem, currency, number and date/time pattern values. The public class only forwards each
 * property to a matching internal static field, so every call returns the same shared instance.
 * The internal fields are built once during type initialization, in declaration order.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Globalization;

namespace Mirilix.Core.XFA.PictureClause
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class LocaleInfo
  {
    /// <summary>
    /// Returns the same culture object on each call; it was created with the CultureInfo
    /// constructor and not as a read-only culture, so changes one caller makes to it or to its
    /// format objects are seen by every other caller.
    /// </summary>
    public static CultureInfo EN_US_CULTUREINFO
    {
      get
      {
        return Mirilix.Core.Startup.XFA.PictureClause.LocaleInfo.EN_US_CULTUREINFO;
      }
    }
    
    /// <summary>
    /// Taken from EN_US_CULTUREINFO when the type is initialized, so it carries en-US date settings
    /// with user overrides turned off.
    /// </summary>
    public static DateTimeFormatInfo EN_US_DATEFORMAT
    {
      get
      {
        return Mirilix.Core.Startup.XFA.PictureClause.LocaleInfo.EN_US_DATEFORMAT;
      }
    }
    
    public static NumberFormatInfo EN_US_NUMFORMAT
    {
      get
      {
        return Mirilix.Core.Startup.XFA.PictureClause.LocaleInfo.EN_US_NUMFORMAT;
      }
    }

    /// <summary>
    /// Lookups match keys exactly, including case, because F# string comparison is ordinal; the
    /// Item indexer throws KeyNotFoundException for an absent key, while TryFind returns None.
    /// </summary>
    public static FSharpMap<string, string> DEFAULT_LOCALE_INFO
    {
      get
      {
        return Mirilix.Core.Startup.XFA.PictureClause.LocaleInfo.DEFAULT_LOCALE_INFO;
      }
    }
  }

}
namespace Mirilix.Core.Startup.XFA.PictureClause
{
  internal static class LocaleInfo
  {
    /// <summary>
    /// Passing false for useUserOverride makes the values come from the culture's defaults rather
    /// than the current user's regional settings, so output does not change from one machine's user
    /// profile to another.
    /// </summary>
    internal static readonly CultureInfo EN_US_CULTUREINFO = new CultureInfo("en-US", false);
    
    /// <summary>
    /// Must stay below EN_US_CULTUREINFO, because static initializers run in textual order; above
    /// it, this line would read a null field and type initialization would fail.
    /// </summary>
    internal static readonly DateTimeFormatInfo EN_US_DATEFORMAT = Mirilix.Core.Startup.XFA.PictureClause.LocaleInfo.EN_US_CULTUREINFO.DateTimeFormat;
    
    /// <summary>
    /// Follows the same ordering rule as EN_US_DATEFORMAT.
    /// </summary>
    internal static readonly NumberFormatInfo EN_US_NUMFORMAT = Mirilix.Core.Startup.XFA.PictureClause.LocaleInfo.EN_US_CULTUREINFO.NumberFormat;

    /// <summary>
    /// Built with MapModule.OfList, so a repeated key would keep only its later pair; the keys
    /// below are all distinct. Day keys are numbered from Sunday as DAY1 and month keys from
    /// January as MONTH1, so a caller using .NET DayOfWeek (Sunday = 0) adds one: Wednesday = 3
    /// gives DAY4_FULL, "Wednesday". Pattern values use picture-clause symbols rather than .NET
    /// format strings, and NUM_PAT_CURRENCY holds two alternatives separated by '|'.
    /// </summary>
    internal static readonly FSharpMap<string, string> DEFAULT_LOCALE_INFO = MapModule.OfList<string, string>(
      ListModule.OfArray<Tuple<string, string>>(
            new Tuple<string, string>[] {
        new Tuple<string, string>("DAY1_FULL", "Sunday"),
        new Tuple<string, string>("DAY2_FULL", "Monday"),
        new Tuple<string, string>("DAY3_FULL", "Tuesday"),
        new Tuple<string, string>("DAY4_FULL", "Wednesday"),
        new Tuple<string, string>("DAY5_FULL", "Thursday"),
        new Tuple<string, string>("DAY6_FULL", "Friday"),
        new Tuple<string, string>("DAY7_FULL", "Saturday"),
        new Tuple<string, string>("DAY1_SHORT", "Sun"),
        new Tuple<string, string>("DAY2_SHORT", "Mon"),
        new Tuple<string, string>("DAY3_SHORT", "Tues"),
        new Tuple<string, string>("DAY4_SHORT", "Wed"),
        new Tuple<string, string>("DAY5_SHORT", "Thur"),
        new Tuple<string, string>("DAY6_SHORT", "Fri"),
        new Tuple<string, string>("DAY7_SHORT", "Sat"),
        new Tuple<string, string>("ERA_BC", "BC"),
        new Tuple<string, string>("ERA_AD", "AD"),
        new Tuple<string, string>("MER_AM", "AM"),
        new Tuple<string, string>("MER_PM", "PM"),
        new Tuple<string, string>("MONTH1_FULL", "January"),
        new Tuple<string, string>("MONTH2_FULL", "February"),
        new Tuple<string, string>("MONTH3_FULL", "March"),
        new Tuple<string, string>("MONTH4_FULL", "April"),
        new Tuple<string, string>("MONTH5_FULL", "May"),
        new Tuple<string, string>("MONTH6_FULL", "June"),
        new Tuple<string, string>("MONTH7_FULL", "July"),
        new Tuple<string, string>("MONTH8_FULL", "August"),
        new Tuple<string, string>("MONTH9_FULL", "September"),
        new Tuple<string, string>("MONTH10_FULL", "October"),
        new Tuple<string, string>("MONTH11_FULL", "November"),
        new Tuple<string, string>("MONTH12_FULL", "December"),
        new Tuple<string, string>("MONTH1_SHORT", "Jan"),
        new Tuple<string, string>("MONTH2_SHORT", "Feb"),
        new Tuple<string, string>("MONTH3_SHORT", "Mar"),
        new Tuple<string, string>("MONTH4_SHORT", "Apr"),
        new Tuple<string, string>("MONTH5_SHORT", "May"),
        new Tuple<string, string>("MONTH6_SHORT", "Jun"),
        new Tuple<string, string>("MONTH7_SHORT", "Jul"),
        new Tuple<string, string>("MONTH8_SHORT", "Aug"),
        new Tuple<string, string>("MONTH9_SHORT", "Sep"),
        new Tuple<string, string>("MONTH10_SHORT", "Oct"),
        new Tuple<string, string>("MONTH11_SHORT", "Nov"),
        new Tuple<string, string>("MONTH12_SHORT", "Dec"),
        new Tuple<string, string>("CUR_SYMBOL", @"$"),
        new Tuple<string, string>("CUR_ISONAME", "USD"),
        new Tuple<string, string>("CUR_DECIMAL", @"."),
        new Tuple<string, string>("DATE_SHORT", "M/D/YY"),
        new Tuple<string, string>("DATE_MED", "MMM D, YYYY"),
        new Tuple<string, string>("DATE_LONG", "MMMM D, YYYY"),
        new Tuple<string, string>("DATE_FULL", "EEEE, MMMM D, YYYY"),
        new Tuple<string, string>("DATETIME_SYMBOLS", ""),
        new Tuple<string, string>("NUM_PAT_NUMERIC", "z,zz9.zzz"),
        new Tuple<string, string>("NUM_PAT_INTEGER", "8888888888888888888888888888888888889"),
        new Tuple<string, string>("NUM_PAT_CURRENCY", "$z,zz9.99|($z,zz9.99)"),
        new Tuple<string, string>("NUM_PAT_PERCENT", "z,zz9%"),
        new Tuple<string, string>("NUM_DECIMAL", @"."),
        new Tuple<string, string>("NUM_GROUPING", @","),
        new Tuple<string, string>("NUM_PERCENT", @"%"),
        new Tuple<string, string>("NUM_MINUS", @"-"),
        new Tuple<string, string>("NUM_ZERO", @"0"),
        new Tuple<string, string>("TIME_SHORT", "h:MM A"),
        new Tuple<string, string>("TIME_MED", "h:MM:SS A"),
        new Tuple<string, string>("TIME_LONG", "h:MM:SS A Z"),
        new Tuple<string, string>("TIME_FULL", "h:MM:SS A Z") }));
  }
}
