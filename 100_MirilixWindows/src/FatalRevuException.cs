using System;
using Mirilix.Core.Localization;

namespace Mirilix.Windows
{
    /// <summary>
    /// Exception to throw when a critical failure within Revu makes the application's state unstable.
    /// </summary>
    public class FatalRevuException : Exception
    {
        /// <summary>
        /// The message always comes from the localized fatal-error text; callers cannot supply
        /// their own.
        /// </summary>
        public FatalRevuException() : base(CoreLoc.Translated.ErrorFatalRevu)
        {
        }
    }
}
