namespace Mirilix.Revu.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Represents the arguments passed to
    /// <see cref="ISaveFileInteractionHandler.Closed"/>
    /// and <see cref="ISaveFileInteractionHandler.Completed"/> event
    /// handlers.
    /// </summary>
    public class SaveFileClosedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initialized a new instance of the <see cref="SaveFileClosedEventArgs"/>
        /// class.
        /// </summary>
        /// <param name="pResult">The result of the file selection.</param>
        /// <param name="pPath">The selected file path. <see cref="pResult"/>
        /// will be set to <see cref="BBDialogResult.OK"/> if this argument
        /// is non-null.</param>
        public SaveFileClosedEventArgs(Mirilix.Core.Utilities.GUI.BBDialogResult pResult, string pPath)
        {
            // Both values are stored as passed. Nothing here ties Result to whether Path is null,
            // so that pairing is left to the caller.
            this.Result = pResult;
            this.Path = pPath;
        }

        /// <summary>
        /// Gets the result of the file selection.
        /// </summary>
        public Mirilix.Core.Utilities.GUI.BBDialogResult Result { get; }

        /// <summary>
        /// Gets the selected file path. <see cref="Result"/> will
        /// be set to <see cref="BBDialogResult.OK"/> if this property
        /// is non-null.
        /// </summary>
        public string Path { get; }
    }
}
