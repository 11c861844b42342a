using System.Diagnostics;

namespace Mirilix.Core.Utilities.Common
{
    /// <summary>
    /// Argument checks of debug builds: each asserts and is left out of other builds.
    /// </summary>
    public static class DebugCheck
    {
        [Conditional("DEBUG")]
        public static void NotNull(object value)
        {
            Debug.Assert(value != null);
        }

        [Conditional("DEBUG")]
        public static void NotEmpty(string value)
        {
            Debug.Assert(!string.IsNullOrWhiteSpace(value));
        }
    }
}
