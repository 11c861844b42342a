using Mirilix.Core.Utilities.GUI;


namespace Mirilix.Revu.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Represents the arguments passed to
    /// <see cref="IRequestCloseInteractionHandler.Requested"/> event handlers.
    /// </summary>
    public class RequestedCloseEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initialized a new instance of the <see cref="RequestedCloseEventArgs"/>
        /// class.
        /// </summary>
        /// <param name="result">The desired result of the interaction.</param>
        public RequestedCloseEventArgs(BBDialogResult result)
        {
            // Stored as passed. The args cannot change after construction, so every handler sees
            // the same requested result.
            this.Result = result;
        }

        /// <summary>
        /// Gets the desired result of the request interaction.
        /// </summary>
        public BBDialogResult Result { get; }
    }
}
