using System.Collections.Generic;
using System.Text;
using Demeanor;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Forwards named events with their data to the realtime event queue.
    /// </summary>
    public static class RealtimeEventForwarder
    {
        /// <summary>
        /// Names of the events the server handles (117's CEventList).
        /// </summary>
        public static class EventType
        {
            public const string BatchMarkupChange = "DocumentMarkupModifyEvent";
        }

        private static byte[] GetJsonContent(string pName, Dictionary<string, string> pValues)
        {
            // Writes the event name into the caller's dictionary, so the caller sees the added
            // entry afterwards and any existing "EventName" key is overwritten.
            pValues[@"EventName"] = pName;

            StringBuilder lRetval = new StringBuilder();
            lRetval.Append('{');
            foreach (string lKey in pValues.Keys)
            {
                // A comma is needed before every pair but the first; the buffer holds only the
                // opening brace until the first pair is written.
                if (lRetval.Length > 1) lRetval.Append(',');
                string lVal = pValues[lKey];
                lRetval.Append('"');
                foreach (char lChar in lKey)
                {
                    // Only quote and backslash are escaped in keys, and every value is written as a JSON
                    // string, so numbers and booleans arrive as text.
                    if (lChar == '\"' || lChar == '\\') lRetval.Append('\\');
                    lRetval.Append(lChar);
                }
                lRetval.Append('"');
                lRetval.Append(':');
                lRetval.Append('"');
                // A null value in the dictionary throws here, because a null string cannot be
                // enumerated.
                foreach (char lChar in lVal)
                {
                    if (lChar < ' ') { lRetval.Append("\\u").Append(((int)lChar).ToString("x4")); continue; }
                    if (lChar == '\"' || lChar == '\\') lRetval.Append('\\');
                    lRetval.Append(lChar);
                }
                lRetval.Append('"');
            }
            lRetval.Append('}');
            // Each element is built from the characters of its key and value, so an empty
            // dictionary still yields {"EventName":"..."}.
            return Encoding.UTF8.GetBytes(lRetval.ToString());
        }

        /// <summary>
        /// Sends the named event and data to the realtime server, which then decides
        /// what to do with it.
        /// </summary>
        /// <param name="pEventName">Name of the event to fire at the server</param>
        /// <param name="pData">Dictionary of properties to include with the message.</param>
        public static void FireEvent(string pEventName, Dictionary<string, string> pData)
        {
            // A null dictionary is swapped for an empty one, so the event still goes out with only
            // its name.
            if (pData == null)
            {
                pData = new Dictionary<string, string>();
            }

            // Builds the message bytes once so the same array and its length are passed to Send
            // together.
            byte[] message = GetJsonContent(pEventName, pData);
            StudioContainer.Instance.ResolveRealtimeEventQueue().Send(StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᓀᓎᓋᒪᒹᒲᒮᓟᓎᓗᓝᒺᓞᓎᓞᓎ"), message, message.Length);
        }
    }
}
