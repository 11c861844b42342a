namespace Mirilix.Core.Framework
{
    /// <summary>
    /// Providers tools to make UI focused code easier.
    /// </summary>
    public abstract class AFramework
    {
        #region Static Variables

        /// <summary>XScale.</summary> 
        public static float BaseScaleX = 1.0f;

        /// <summary>YScale.</summary> 
        public static float BaseScaleY = 1.0f;

        #endregion

        /// <summary>Initializes a new instance of the <see cref="AFramework"/> class.</summary>
        protected AFramework() { }
    }
}
