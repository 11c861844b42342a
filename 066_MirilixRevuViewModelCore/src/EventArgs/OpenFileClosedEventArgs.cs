namespace Mirilix.Revu.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Represents the arguments passed to
    /// <see cref="IOpenFileInteractionHandler.Closed"/>
    /// and <see cref="IOpenFileInteractionHandler.Completed"/> event
    /// handlers.
    /// </summary>
    public class OpenFileClosedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initialized a new instance of the <see cref="OpenFileClosedEventArgs"/>
        /// class.
        /// </summary>
        /// <param name="pResult">The result of the file selection.</param>
        /// <param name="pPaths">The selected file paths. <see cref="pResult"/>
        /// will be set to <see cref="BBDialogResult.OK"/> if this argument
        /// is non-null.</param>
        public OpenFileClosedEventArgs(Mirilix.Core.Utilities.GUI.BBDialogResult pResult, string[] pPaths)
        {
            // Both values are stored as passed. Nothing here ties Result to whether Paths is null,
            // so that pairing is left to the caller.
            this.Result = pResult;
            // The array is kept by reference, so handlers sharing these args see each other's
            // changes to it.
            this.Paths = pPaths;
        }

        /// <summary>
        /// Gets the result of the file selection.
        /// </summary>
        public Mirilix.Core.Utilities.GUI.BBDialogResult Result { get; }

        /// <summary>
        /// Gets the selected file paths. <see cref="Result"/> will
        /// be set to <see cref="BBDialogResult.OK"/> if this property
        /// is non-null.
        /// </summary>
        public string[] Paths { get; }
    }
}
