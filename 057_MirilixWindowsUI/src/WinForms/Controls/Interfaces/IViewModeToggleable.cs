namespace Mirilix.Windows.UI.WinForms.Controls.Interfaces
{
    /// <summary>
    /// MarkupModeAndViewMode is 0, so it is the default policy.
    /// </summary>
    public enum ViewModePolicy
    {
        /// <summary>
        /// Shows in both Markup Mode and View Mode
        /// </summary>
        MarkupModeAndViewMode = 0,

        /// <summary>
        /// Only Shows in Markup Mode
        /// </summary>
        MarkupModeOnly,

        /// <summary>
        /// Only Shows in View Mode
        /// </summary>
        ViewModeOnly
    }

    public interface IViewModeToggleable
    {
        /// <summary>
        /// A bool cannot express ViewModeOnly from ViewModePolicy, only markup-only or not.
        /// </summary>
        bool IsMarkupModeOnly { get; set; }

        void SetViewMode(bool isViewMode);

        bool IsActive { get; set; }
    }
}
