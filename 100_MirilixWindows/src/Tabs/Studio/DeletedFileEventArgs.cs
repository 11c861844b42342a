/*
 * Event data carrying the ProjectFile of a delete, which is assigned once in the constructor.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class DeletedFileEventArgs : EventArgs
    {
        #region Members

        private ProjectFile mProjectFile;

        #endregion

        #region Constructor

        public DeletedFileEventArgs(ProjectFile pProjectFile)
        {
            ProjectFile = pProjectFile;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The private setter keeps this read-only to handlers, and a null argument is stored
        /// unchanged.
        /// </summary>
        public ProjectFile ProjectFile
        {
            get
            {
                return mProjectFile;
            }
            private set
            {
                mProjectFile = value;
            }
        }

        #endregion
    }
}
