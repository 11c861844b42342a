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
        ViewModeOnly,

        /// <summary>
        /// A toolbar item registered for every mode (the toolbar manager's default)
        /// </summary>
        ShowAll,

        /// <summary>
        /// A toolbar item registered like ShowAll, for the web view
        /// </summary>
        WebOnly,

        /// <summary>
        /// Shows; unlike AlwaysShow, View Mode may change it
        /// </summary>
        Show,

        /// <summary>
        /// Shows and stays enabled in every mode (the document split buttons' default)
        /// </summary>
        AlwaysShow,

        /// <summary>
        /// Shown only where the customer's preferences place it (tool set flyouts)
        /// </summary>
        CustomerPreferencesOnly,

        /// <summary>
        /// Shows, restricted when the panel switches into View Mode
        /// </summary>
        ShowRestricted,

        /// <summary>
        /// Shows in the light (reduced) user interface too
        /// </summary>
        Light,

        /// <summary>
        /// Only available while editing
        /// </summary>
        EditMode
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
