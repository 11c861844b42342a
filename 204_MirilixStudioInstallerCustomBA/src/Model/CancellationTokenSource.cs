/*
 * Holds a one-way cancel flag that Cancel sets and nothing resets; each Token read returns a new
 * token over this same source.
 */
using System;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class CancellationTokenSource
    {
        public CancellationToken Token
        {
            get { return new CancellationToken(this); }
        }

        public void Cancel()
        {
            this.cancelRequested = true;
        }

        private Boolean cancelRequested;
        public Boolean IsCancellationRequested { get { return this.cancelRequested; } }
    }
}
