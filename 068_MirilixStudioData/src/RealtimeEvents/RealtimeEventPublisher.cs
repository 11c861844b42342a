/*
 * Turns event data into a string dictionary, sends it under the given key through
 * RealtimeEventForwarder to the realtime event queue, and then writes a debug log entry with the
 * key, the values and the data type.
 */
using System.Linq;
using System.Collections.Concurrent;
using Mirilix.Studio.Notifications;
using log4net;
using Demeanor;

namespace Mirilix.Studio.Data.RealtimeEvents
{
    public class RealtimeEventPublisher : IRealtimeEventPublisher
    {
        private readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public void Publish<T>(string key, T data) where T : IRealtimeEventData
        {
            var dictData = data.ToDictionary();
            RealtimeEventForwarder.FireEvent(key, dictData);

            // The logged pairs include an EventName entry, because FireEvent writes it into this
            // same dictionary before sending.
            logger.DebugFormat(StringEncryptor.ᐁ("ᒹᓞᓋᓕᓒᓜᓑᓒᓗᓐᒉᓛᓎᓊᓕᓝᓒᓖᓎᒉᓎᓟᓎᓗᓝᒉᓞᓜᓒᓗᓐᒉᓔᓎᓢᒉᓄᓤᒙᓦᓆᒉᓠᓒᓝᓑᒉᓟᓊᓕᓞᓎᓜᒉᓄᓤᒚᓦᓆᒉᓏᓘᓛᒉᓝᓢᓙᓎᒉᓄᓤᒛᓦᓆ"), key, string.Join(StringEncryptor.ᐁ("ᒤ"), dictData.Select(kvp => string.Format(StringEncryptor.ᐁ("ᓤᒙᓦᒦᓤᒚᓦ"), kvp.Key, kvp.Value))), typeof(T).FullName);
        }
    }
}
