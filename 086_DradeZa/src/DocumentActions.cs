/*
 * Defines two event-argument types: one with a writable Cancel flag, one carrying a Document plus
 * two flags.
 */
using System;

namespace DradeZa
{
    public class EventArgsCheckClosing : EventArgs
    {
        /// <summary>
        /// A public field, so every handler reads and writes the same instance.
        /// </summary>
        public bool Cancel;
    }
    public class DocumentCloseEventArgs : EventArgs
    {
        public Document Document { get; set; }
        public bool FromError { get; set; }
        public bool BypassCancelEvent { get; set; }
    }
}
