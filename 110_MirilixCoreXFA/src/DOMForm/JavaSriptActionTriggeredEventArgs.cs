/*
 * Event data for a triggered JavaScript action: the script text, a message, and whether the script
 * is global.
 */
using System;

namespace Mirilix.Core.XFA.DOMForm
{
    public class JavaSriptActionTriggeredEventArgs : EventArgs
    {
        public string JavaScript { get; private set; } = null;
        public string Message { get; private set; } = null;
        public bool isGlobal { get; private set; } = false;

        public JavaSriptActionTriggeredEventArgs(string message, string javaScript, bool pIsGlobal)
        {
            // A null script becomes an empty string, so handlers never see a null JavaScript, but
            // Message can still be null.
            if (javaScript != null)
            {
                this.JavaScript = javaScript;
            }
            else
            {
                this.JavaScript = string.Empty;
            }
            this.Message = message;

            this.isGlobal = pIsGlobal;
        }

        public JavaSriptActionTriggeredEventArgs(string javaScript, bool pIsGlobal)
            : this(string.Empty, javaScript, pIsGlobal)
        {
        }
    }
}
