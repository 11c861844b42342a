using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// Provides args to the DidReceiveRealtimeCommandEvent event handler.
    /// </summary>
    public class RealtimeEvent : EventArgs
    {
        /// <summary>
        /// The command name.
        /// </summary>
        public string Command;

        /// <summary>
        /// The command data payload.
        /// </summary>
        public Dictionary<string /* key */, string /* value */> Data;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="pEventName"></param>
        /// <param name="pData"></param>
        public RealtimeEvent(string pEventName, Dictionary<string, string> pData)
        {
            // Both values are stored as given, with no copy and no null check, so handlers see the
            // caller's dictionary and any later changes to it.
            Command = pEventName;
            Data = pData;
        }
    }
}
