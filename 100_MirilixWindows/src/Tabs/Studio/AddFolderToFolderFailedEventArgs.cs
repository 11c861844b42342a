/*
 * Event arguments for a failed add of a subfolder, carrying the exception plus the requested
 * folder name and the existing folder it was meant to go under.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AddFolderToFolderFailedEventArgs : FailedEventArgs
    {
        /// <summary>
        /// The exception goes to the FailedEventArgs base constructor; the name and parent folder
        /// are kept as read-only properties.
        /// </summary>
        public AddFolderToFolderFailedEventArgs(Exception pException, string pNewFolderName, ProjectFolder pExistingFolder) : base(pException)
        {
            this.NewFolderName    = pNewFolderName;
            this.ExistingFolder   = pExistingFolder;
        }

        public string NewFolderName { get; private set; }
        public ProjectFolder ExistingFolder { get; private set; }
    }

}
