namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings
{
    /// <summary>
    /// Child tab in the drawings panel; only one tab is meant to be selected.
    /// </summary>
    public interface IDrawingsChildTabViewModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected
        {
            get; set;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name
        {
            get;
        }
    }
}
