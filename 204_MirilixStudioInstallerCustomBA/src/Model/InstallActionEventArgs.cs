/*
 * Event data carrying one message string, which ProgressViewModel takes as the new action name
 * when an action changes.
 */
using System;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class InstallActionEventArgs : EventArgs
    {
        private readonly String message = null;

        public InstallActionEventArgs(String message) { this.message = message; }

        public String Message { get { return this.message; } }
    }
}
