/*
 * Carries a StudioClientMode to sign-in event handlers. Mode is fixed at construction.
 */
namespace Mirilix.Studio.Client
{
    using System;

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs( StudioClientMode pMode )
        {
            this.Mode = pMode;
        }

        public StudioClientMode Mode { get; }

    }
}
