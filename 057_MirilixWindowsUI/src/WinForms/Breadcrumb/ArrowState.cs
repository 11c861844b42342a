namespace Mirilix.Windows.UI.WinForms.Breadcrumb
{
    public enum ArrowState
    {
        /// <summary>
        /// Invalid is -1, so Right is 0 and is the default value.
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// Pointing right
        /// </summary>
        Right,

        /// <summary>
        /// Pointing down
        /// </summary>
        Down,
    }
}
