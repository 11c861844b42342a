/*
 * Always returns the fixed locale name "en_US", regardless of environment or settings.
 */
namespace Mirilix.XFA.Localization
{
    class Internationalization
    {
        public static string GetPrevalingLocale()
        {
            return "en_US";
        }
    }
}
