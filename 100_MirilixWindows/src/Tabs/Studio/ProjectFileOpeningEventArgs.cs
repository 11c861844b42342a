/*
 * Cancelable event data naming the ProjectFile to be opened. Handlers may set the Cancel flag
 * inherited from CancelEventArgs.
 */
using System.ComponentModel;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class ProjectFileOpeningEventArgs : CancelEventArgs
    {
        #region Members

        private ProjectFile mProjectFile;

        #endregion

        #region Constructor

        public ProjectFileOpeningEventArgs(ProjectFile pProjectFile)
        {
            ProjectFile = pProjectFile;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Only the constructor sets this, through the private setter, so handlers see it
        /// read-only.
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
