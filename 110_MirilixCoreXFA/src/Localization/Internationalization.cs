/*
 * Reports the prevailing locale as the fixed value en_US.
 */
namespace Mirilix.Core.XFA.Localization
{
    internal class Internationalization
    {
        public static string GetPrevalingLocale()
        {
            return "en_US";
        }
    }
}
