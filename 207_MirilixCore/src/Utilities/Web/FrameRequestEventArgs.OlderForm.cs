/*
 * Cancelable event data holding a requested frame URL; Cancel comes from CancelEventArgs, and a
 * null URL throws.
 */
using System;
using System.ComponentModel;

namespace Mirilix.Core.Utilities.Web
{
    public class FrameRequestEventArgs : CancelEventArgs
    {
        public FrameRequestEventArgs(string url)
        {
            this.Url = url ?? throw new ArgumentNullException(nameof(url));
        }

        public string Url { get; }
    }
}
