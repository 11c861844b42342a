/*
 * Event data carrying the renamed Project, which is assigned once in the constructor.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RenamedProjectEventArgs : EventArgs
    {
        #region Members

        private Project mProject;

        #endregion

        #region Constructor

        public RenamedProjectEventArgs(Project pProject)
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
