/*
 * Event data pairing a progress message with an integer progress value; ProgressViewModel copies
 * both and raises change notifications for ProgressMessage and ProgressValue.
 */
using System;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class InstallProgressEventArgs : EventArgs
    {
        private readonly String message;
        private readonly Int32 progress;

        public InstallProgressEventArgs(String message, Int32 progress)
        {
            this.message = message;
            this.progress = progress;
        }

        public String Message { get { return this.message; } }

        public Int32 Progress { get { return this.progress; } }
    }
}
