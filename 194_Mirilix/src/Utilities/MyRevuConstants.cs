// LocalizationUtil compares page keywords with MyRevuConstants.ALL and MyRevuConstants.SET. ALL is the
// "All" keyword (044's copy of LocalizationUtil has the same ALL = "All"); SET is the word "Set" that
// LocalizingSet translates.
namespace Mirilix.Utilities
{
    internal static class MyRevuConstants
    {
        public const string ALL = "All";
        public const string SET = "Set";
    }
}
