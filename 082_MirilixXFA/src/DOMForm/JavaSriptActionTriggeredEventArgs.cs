/*
 * Event data holding a script string and a message; the single-argument constructor sets the
 * message to an empty string rather than null.
 */
using System;

namespace Mirilix.XFA.DOMForm
{
    public class JavaSriptActionTriggeredEventArgs : EventArgs
    {
        public string JavaScript { get; private set; }

        public string Message { get; private set; }

        public JavaSriptActionTriggeredEventArgs( string message, string javaScript )
        {
            this.JavaScript = javaScript;
            Message = message;
        }

        public JavaSriptActionTriggeredEventArgs( string javaScript ) : this( string.Empty, javaScript )
        {
        }
    }
}
