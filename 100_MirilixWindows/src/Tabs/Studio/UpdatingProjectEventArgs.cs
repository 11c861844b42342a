/*
 * Event data carrying the Project being updated, which is assigned once in the constructor.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdatingProjectEventArgs : EventArgs
    {
        #region Members

        private Project mProject;

        #endregion

        #region Constructor

        public UpdatingProjectEventArgs(Project pProject)
        {
            Project = pProject;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The private setter makes the Project read-only to handlers, and null passes through
        /// without any check.
        /// </summary>
        public Project Project
        {
            get
            {
                return mProject;
            }
            private set
            {
                mProject = value;
            }
        }

        #endregion
    }
}
