using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities
{
    /// <summary>
    /// Questions asked of a set of check results by the view model and the results dialog.
    /// </summary>
    public static class CheckResultExtensions
    {
        public static bool AllPass(this IEnumerable<CheckResult> results)
        {
            return results.All(p => p.Passed());
        }

        public static bool SomeFail(this IEnumerable<CheckResult> results)
        {
            return results.Any(p => p.Failed());
        }

        public static bool SomeAreUnclear(this IEnumerable<CheckResult> results)
        {
            return results.Any(p => p.Unclear());
        }

        public static IEnumerable<CheckResult> OnlyNegativeResults(this IEnumerable<CheckResult> results)
        {
            return results.Where(p => !p.Passed()).ToList();
        }
    }
}
