using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.Interfaces;


namespace Mirilix.Revu.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Represents the arguments passed to
    /// <see cref="IRequestCloseInteractionHandler.Closed"/>
    /// and <see cref="IRequestCloseInteractionHandler.Completed"/> event
    /// handlers.
    /// </summary>
    public class ClosedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initialized a new instance of the <see cref="ClosedEventArgs"/>
        /// class.
        /// </summary>
        /// <param name="source">The source request view model content that participated in the close interaction.</param>
        /// <param name="result">The result of the interaction.</param>
        public ClosedEventArgs(IViewModel source, BBDialogResult result)
        {
            // Both values are stored as passed. A null source is accepted, and the args cannot
            // change after construction.
            this.Source = source;
            this.Result = result;
        }

        /// <summary>
        /// Gets the source request view model content that participated in the close
        /// interaction.
        /// </summary>
        public IViewModel Source { get; }

        /// <summary>
        /// Gets the result of the interaction.
        /// </summary>
        public BBDialogResult Result { get; }
    }
}
