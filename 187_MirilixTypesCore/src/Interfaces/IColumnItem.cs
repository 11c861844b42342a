namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// Used for Column Settings, this interface represents each column that can be viewed in the markup pane list
    /// </summary>
    public interface IColumnItem
    {
        /// <summary>
        /// Text are displayed in the Properties Pane
        /// </summary>
        string Text { get; }
        /// <summary>
        /// Unique identifier for text or column type. Used for saving/restoring user settings
        /// </summary>
        string Key { get; }
        /// <summary>
        /// Indicates whether properties should be displayed in the Properties Pane
        /// </summary>
        bool Visible { get; }

    }
}
