using System;

namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// Static hub that raises events for errors, silent messages, debug output and timers; nothing
    /// is shown or written unless a listener subscribes.
    /// </summary>
    public static class Logging
    {
        public delegate void ErrHandler(String pSubCatDir, String pMessage, Exception pE, bool pSilent);

        /// <summary>
        /// Starting each event with an empty delegate keeps it non-null, so raising it needs no
        /// null check even when no listener is attached.
        /// </summary>
        public static event ErrHandler OnErr = delegate { };

        public static void Err(String pMessage)
        {
            // Messages given without a category are filed under "3DException", are not silent and
            // carry no exception.
            Err("3DException", pMessage, null, false);
        }
        public static void Err(String pSubCatDir, String pMessage)
        {
            Err(pSubCatDir, pMessage, null, false);
        }
        public static void Err(String pMessage, Exception pE)
        {
            Err("3DException", pMessage, pE, false);
        }

        /// <summary>
        /// Log an error
        /// </summary>
        /// <param name="pSubCatDir">Message category ex. 3DException </param>
        /// <param name="pMessage">Message</param>
        /// <param name="pE">Exception</param>
        /// <param name="pSilent">Don't show the error the user</param>
        public static void Err(String pSubCatDir, String pMessage, Exception pE, bool pSilent)
        {
            OnErr(pSubCatDir, pMessage, pE, pSilent);
        }


        public delegate void MsgHandler(String pMessage);

        public static event MsgHandler OnMsgSilent = delegate { };

        public static void MsgSilent(String pMessage)
        {
            OnMsgSilent(pMessage);
        }

        /// <summary>
        /// A console or other means to view debug messages
        /// </summary>
        public static event MsgHandler OnDoMessageDebug = delegate { };

        /// <summary>
        /// Write a debug message
        /// </summary>
        public static void DoMessageDebug(String pMessage)
        {
            OnDoMessageDebug(pMessage);
        }


        public static event MsgHandler OnTimerStart = delegate { };

        /// <summary>
        /// Start and end are matched only by the name passed in, so both calls must use the same
        /// string.
        /// </summary>
        public static void TimerStart(String pTimeName)
        {
            OnTimerStart(pTimeName);
        }


        public static event MsgHandler OnTimerEnd = delegate { };

        public static void TimerEnd(String pTimeName)
        {
            OnTimerEnd(pTimeName);
        }

    }
}
