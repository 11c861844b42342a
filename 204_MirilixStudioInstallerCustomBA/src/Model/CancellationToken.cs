/*
 * A struct that reports cancellation by reading the IsCancellationRequested flag of the source it
 * was created from.
 */
using System;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public struct CancellationToken
    {
        private readonly CancellationTokenSource source;

        public CancellationToken(CancellationTokenSource source)
        {
            this.source = source;
        }

        public Boolean IsCancellationRequested { get { return source.IsCancellationRequested; } }
    }
}
