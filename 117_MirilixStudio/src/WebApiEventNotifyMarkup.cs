/*
 * Relays markup-seen notifications within a session. ExecuteInternal reads the document, page
 * position, requesting user and session from the request, and rebuilds the seen-markup map with
 * GetDictionaryIntDouble. It packs these into a fresh payload and sends NOTIFYMARKUP to every
 * session member except the requester. The static helpers read flat string keys from a request
 * dictionary and fall back to a default when a key is absent.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mirilix.Studio
{
    public class WebAPIEventNotifyMarkup : AStudioServiceOperation
    {
        public WebAPIEventNotifyMarkup(IServer server, Dictionary<String, String> pData)
            : base(server, null, pData) { }

        /// <summary>
        /// Returns the default only when the key is absent; a present but non-numeric value makes
        /// int.Parse throw.
        /// </summary>
        public static int GetInt(Dictionary<string, string> pData, string pKey, int pDefaultValue) { string result; return pData.TryGetValue(pKey, out result) ? int.Parse(result) : pDefaultValue; }

        public static string GetString(Dictionary<string, string> pData, string pKey, string pDefaultValue) { string result; return pData.TryGetValue(pKey, out result) ? result : pDefaultValue; }

        /// <summary>
        /// Reads a map flattened into string keys: pKey holds the count, and each index i has a
        /// "pKey i Key" and a "pKey i Value" entry. Pairs whose key or value fails to parse are
        /// dropped, and a repeated key keeps the value from the later index. For example,
        /// SeenMarkups=2, "SeenMarkups 0 Key"=7 and "SeenMarkups 0 Value"=0.5, with index 1
        /// missing, gives {7: 0.5}.
        /// </summary>
        public static Dictionary<int, double> GetDictionaryIntDouble(Dictionary<string, string> pData, string pKey)
        {
            // Each entry is carried as its own key and value pair in pData, so the count cannot exceed its size.
            int count = Math.Min(GetInt(pData, pKey, 0), pData.Count);
            Dictionary<int, double> result = new Dictionary<int, double>(count);
            if (count > 0)
            {
                for (int index = 0; index < count; index++)
                {
                    string keyString = GetString(pData, pKey + " " + index + " Key", null);
                    string valueString = GetString(pData, pKey + " " + index + " Value", null);
                    int key;
                    double value;
                    // Doubles are parsed with the shared NumberUtil.NFI format provider rather
                    // than the current culture.
                    if (Int32.TryParse(keyString, out key) && Double.TryParse(valueString, NumberStyles.Any, Mirilix.Core.SharedUtilities.NumberUtil.NFI, out value))
                    {
                        result[key] = value;
                    }
                }
            }
            return result;
        }
        protected override void ExecuteInternal()
        {
            Int32 result = -1;
            String error = null;
            string[] extra = null;

            try
            {
                int parsedDocId = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(Data, "DocumentID", -1);
                int pagepos = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(Data, "PagePosition", -1);
                int parsedRequestUserID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(Data, "RequestUserID", -1);
                int parsedRequestSessionID = Mirilix.Core.Utilities.Collaboration.CCommands.GetInt(Data, "RequestSessionID", -1);
                Dictionary<int, double> parsedSeenMarkups = GetDictionaryIntDouble(Data, "SeenMarkups");

                // An unknown session ID leaves session null, so the next line throws; the catch
                // then logs ERROR_UNKNOWN and nothing is sent.
                var session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == parsedRequestSessionID);
                var users = session.Users.ToList();

                // Only these three fields are forwarded; the request's user and session IDs are
                // not included.
                Dictionary<string, string> newData = new Dictionary<string, string>();
                newData["DocumentID"] = parsedDocId.ToString();
                newData["PagePosition"] = pagepos.ToString();
                Mirilix.Core.Utilities.Collaboration.CCommands.SetDictionary(newData, "SeenMarkups", parsedSeenMarkups);

                foreach (var user in users)
                {
                    if (user.UserID != parsedRequestUserID)
                    {
                        var userEndpoint = Encoder.ParseEndPoint(user.EndPoint);
                        Server.Send(userEndpoint, API.NOTIFYMARKUP, newData);
                    }
                }

            }
            catch (Exception ex) { error = String.Format("An unhandled exception happened during the operation: {0}", ex); result = (int)STATUS_CODE.ERROR_UNKNOWN; }
            finally
            {
                Log(API.NOTIFYMARKUP, result, error, extra);
            }
        }
    }
}
