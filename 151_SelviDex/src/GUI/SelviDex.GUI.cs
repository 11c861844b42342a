
namespace SelviDex.GUI
{
    /// <summary>
    /// This enumerator is for specifying the options when selecting the default folder to display.
    /// </summary>
    public enum FolderOptionsEnum
    {
        /// <summary>
        /// Uses the default folder for the source window i.e. Autocad / Outlook.
        /// </summary>
        Source = 0,
        /// <summary>
        /// User the last folder that was picked by the user.
        /// </summary>
        LastFolder = 1,
        /// <summary>
        /// Use the current global setting.
        /// </summary>
        Global = 2
    };

    /// <summary>
    /// Used to determine how the plot Style or Page size will be modified in the Express Publish
    /// or in Pushbutton Publish plotting.
    /// </summary>
    public enum SelectionTypeEnu
    {
        /// <summary>
        /// Specifies that a Page Size is being modified.
        /// </summary>
        pbPageSize,
        /// <summary>
        /// Specifies that a Plot Style is being modified.
        /// </summary>
        pbPlotStyle,
        /// <summary>
        /// Specifies that a Plot style is being modified for the Job Options controlls.
        /// </summary>
        pbJobOpts,
    }

    /// <summary>
    /// Used to specify how the add by point area is selected on screen.
    /// </summary>
    public enum TabinPointSelectEnum
    {
        /// <summary>
        /// Specifies that no selection is taking place.
        /// </summary>
        pbNone = -1,
        /// <summary>
        /// Specifies that the selection was the top left and bottom right of a rectangle.
        /// </summary>
        pbPoint,
        /// <summary>
        /// Specifies that the selection was the top-left corner and the width and height of a rectangle.
        /// </summary>
        pbRectangle
    };
}
