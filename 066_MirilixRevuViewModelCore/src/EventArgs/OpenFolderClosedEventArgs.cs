namespace Mirilix.Revu.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Represents the arguments passed to
    /// <see cref="IOpenFolderInteractionHandler.Closed"/>
    /// and <see cref="IOpenFolderInteractionHandler.Completed"/> event
    /// handlers.
    /// </summary>
    public class OpenFolderClosedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initialized a new instance of the <see cref="OpenFolderClosedEventArgs"/>
        /// class.
        /// </summary>
        /// <param name="pResult">The result of the folder selection.</param>
        /// <param name="pPaths">The selected folder paths. <see cref="pResult"/>
        /// will be set to <see cref="BBDialogResult.OK"/> if this argument
        /// is non-null.</param>
        public OpenFolderClosedEventArgs(Mirilix.Core.Utilities.GUI.BBDialogResult pResult, string[] pPaths)
        {
            // Both values are stored as passed. Nothing here ties Result to whether Paths is null,
            // so that pairing is left to the caller.
            this.Result = pResult;
            // The array is kept by reference, so handlers sharing these args see each other's
            // changes to it.
            this.Paths = pPaths;
        }

        /// <summary>
        /// Gets the result of the folder selection.
        /// </summary>
        public Mirilix.Core.Utilities.GUI.BBDialogResult Result { get; }

        /// <summary>
        /// Gets the selected folder paths. <see cref="Result"/> will
        /// be set to <see cref="BBDialogResult.OK"/> if this property
        /// is non-null.
        /// </summary>
        public string[] Paths { get; }
    }
}
