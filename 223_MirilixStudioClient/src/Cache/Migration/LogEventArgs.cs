/*
 * Carries one log message as event data, formatted once in the constructor and exposed read-only
 * afterwards.
 */
using System;

namespace Mirilix.Studio.Client.Cache.Migration
{
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(String pFormat, params object[] pArgs) {
            m_Message = String.Format(pFormat, pArgs);
        }

        public String Message
        {
            get { return m_Message; }
        }

        private readonly String m_Message;
    }
}
