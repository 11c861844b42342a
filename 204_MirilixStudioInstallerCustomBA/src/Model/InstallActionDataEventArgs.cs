/*
 * Event data carrying one message string, which ProgressViewModel stores as the current action's
 * data.
 */
using System;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class InstallActionDataEventArgs : EventArgs
    {
        private readonly String message = null;

        public InstallActionDataEventArgs(String message) { this.message = message; }

        public String Message { get { return this.message; } }
    }
}
