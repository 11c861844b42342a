using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Collection of delegates for capture.
    /// </summary>
    public class CaptureDelegates
    {
        /// <summary>
        /// Delegate method invoked when the user is done with capture.
        /// (When either OnImageCaptured or OnVideoCaptured is invoked on the CaptureViewModel).
        /// </summary>
        /// <param name="pFilePath">Path of the captured file.</param>
        public delegate void CameraMediaCaptured(string pFilePath);

        /// <summary>
        /// Delegate method for presenting a file save dialog.
        /// </summary>
        /// <param name="pFileName">Default file name.</param>
        /// <param name="pAllowedExtensions">The extensions that are allowed.</param>
        /// <param name="pInitialDirectory">Default directory path.</param>
        /// <param name="pTitle">The optional title for the dialog.</param>
        /// <returns>The necessary save dialog result.</returns>
        public delegate SaveDialogResult PresentSaveFileFunction(string pFileName, List<string> pAllowedExtensions,
            string pInitialDirectory, string pTitle = null);

        /// <summary>
        /// Delegate method for presenting a folder picker dialog.
        /// </summary>
        /// <param name="pTitle">The optional title for the dialog.</param>
        /// <returns>The necessary save dialog result.</returns>
        public delegate SaveDialogResult PresentSaveFolderFunction(string pTitle);
    }
}
