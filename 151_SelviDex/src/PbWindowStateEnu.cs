namespace SelviDex
{
    /// <summary>
    /// Defines how a window is to be displayed
    /// </summary>
    public enum PbWindowStateEnu
    {
        /// <summary>
        /// Normal window.
        /// </summary>
        pbNorm = 1,

        /// <summary>
        /// Minimized window.
        /// </summary>
        pbMin = 2,

        /// <summary>
        /// Maximized window.
        /// </summary>
        pbMax = 3
    }
}
