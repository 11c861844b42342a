/*
 * Carries the message text of a font cache error event to its subscribers.
 */
using System;

namespace DradeZa.Fonts.Cache
{
    public class FontCacheErrorEventArgs : EventArgs
    {
        public FontCacheErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
