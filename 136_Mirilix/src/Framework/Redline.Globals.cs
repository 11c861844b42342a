using System;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        /// <summary>
        /// Text pieces the number range messages of the property editors are built from.
        /// </summary>
        internal static class Globals
        {
            internal static readonly string strE = String.Empty;
            internal const string strDash = "-";
            internal const string strDotCring = ".";
        }
    }
}
