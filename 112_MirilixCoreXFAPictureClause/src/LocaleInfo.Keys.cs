// LocaleInfo's KEY_* constants. 110's DOMLocaleSet fills a locale map with them that the picture-clause code reads
// back by the keys of DEFAULT_LOCALE_INFO (206's LocaleInfo.cs: "DATE_FULL", "NUM_PAT_NUMERIC", "MER_AM" ...), so
// each constant is that key.
namespace Mirilix.Core.XFA.PictureClause
{
  public static partial class LocaleInfo
  {
    public const string KEY_CURRENCY_DECIMAL = "CUR_DECIMAL";
    public const string KEY_CURRENCY_ISONAME = "CUR_ISONAME";
    public const string KEY_CURRENCY_SYMBOL = "CUR_SYMBOL";
    public const string KEY_DATEPATTERN_FULL = "DATE_FULL";
    public const string KEY_DATEPATTERN_LONG = "DATE_LONG";
    public const string KEY_DATEPATTERN_MED = "DATE_MED";
    public const string KEY_DATEPATTERN_SHORT = "DATE_SHORT";
    public const string KEY_DAY1_FULL = "DAY1_FULL";
    public const string KEY_DAY1_SHORT = "DAY1_SHORT";
    public const string KEY_DAY2_FULL = "DAY2_FULL";
    public const string KEY_DAY2_SHORT = "DAY2_SHORT";
    public const string KEY_DAY3_FULL = "DAY3_FULL";
    public const string KEY_DAY3_SHORT = "DAY3_SHORT";
    public const string KEY_DAY4_FULL = "DAY4_FULL";
    public const string KEY_DAY4_SHORT = "DAY4_SHORT";
    public const string KEY_DAY5_FULL = "DAY5_FULL";
    public const string KEY_DAY5_SHORT = "DAY5_SHORT";
    public const string KEY_DAY6_FULL = "DAY6_FULL";
    public const string KEY_DAY6_SHORT = "DAY6_SHORT";
    public const string KEY_DAY7_FULL = "DAY7_FULL";
    public const string KEY_DAY7_SHORT = "DAY7_SHORT";
    public const string KEY_ERA_AD = "ERA_AD";
    public const string KEY_ERA_BC = "ERA_BC";
    public const string KEY_MERIDIEM_AM = "MER_AM";
    public const string KEY_MERIDIEM_PM = "MER_PM";
    public const string KEY_MONTH10_FULL = "MONTH10_FULL";
    public const string KEY_MONTH10_SHORT = "MONTH10_SHORT";
    public const string KEY_MONTH11_FULL = "MONTH11_FULL";
    public const string KEY_MONTH11_SHORT = "MONTH11_SHORT";
    public const string KEY_MONTH12_FULL = "MONTH12_FULL";
    public const string KEY_MONTH12_SHORT = "MONTH12_SHORT";
    public const string KEY_MONTH1_FULL = "MONTH1_FULL";
    public const string KEY_MONTH1_SHORT = "MONTH1_SHORT";
    public const string KEY_MONTH2_FULL = "MONTH2_FULL";
    public const string KEY_MONTH2_SHORT = "MONTH2_SHORT";
    public const string KEY_MONTH3_FULL = "MONTH3_FULL";
    public const string KEY_MONTH3_SHORT = "MONTH3_SHORT";
    public const string KEY_MONTH4_FULL = "MONTH4_FULL";
    public const string KEY_MONTH4_SHORT = "MONTH4_SHORT";
    public const string KEY_MONTH5_FULL = "MONTH5_FULL";
    public const string KEY_MONTH5_SHORT = "MONTH5_SHORT";
    public const string KEY_MONTH6_FULL = "MONTH6_FULL";
    public const string KEY_MONTH6_SHORT = "MONTH6_SHORT";
    public const string KEY_MONTH7_FULL = "MONTH7_FULL";
    public const string KEY_MONTH7_SHORT = "MONTH7_SHORT";
    public const string KEY_MONTH8_FULL = "MONTH8_FULL";
    public const string KEY_MONTH8_SHORT = "MONTH8_SHORT";
    public const string KEY_MONTH9_FULL = "MONTH9_FULL";
    public const string KEY_MONTH9_SHORT = "MONTH9_SHORT";
    public const string KEY_NUMPATTERN_CURRENCY = "NUM_PAT_CURRENCY";
    public const string KEY_NUMPATTERN_NUMERIC = "NUM_PAT_NUMERIC";
    public const string KEY_NUMPATTERN_PERCENT = "NUM_PAT_PERCENT";
    public const string KEY_NUM_SYMBOL_DECIMAL = "NUM_DECIMAL";
    public const string KEY_NUM_SYMBOL_GROUPING = "NUM_GROUPING";
    public const string KEY_NUM_SYMBOL_MINUS = "NUM_MINUS";
    public const string KEY_NUM_SYMBOL_PERCENT = "NUM_PERCENT";
    public const string KEY_NUM_SYMBOL_ZERO = "NUM_ZERO";
    public const string KEY_TIMEPATTERN_FULL = "TIME_FULL";
    public const string KEY_TIMEPATTERN_LONG = "TIME_LONG";
    public const string KEY_TIMEPATTERN_MED = "TIME_MED";
    public const string KEY_TIMEPATTERN_SHORT = "TIME_SHORT";
  }
}
