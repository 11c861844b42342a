using System;
using System.IO;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    public static class Serialization
    {
        /// <summary>
        /// Deserializes an xml string into an object
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="s">xml </param>
        /// <returns>T Object</returns>
        public static T DeserializeObjectFromXML<T>(string s) where T : class
        {
            using (StringReader lReader = new StringReader(s))
            {
                XmlSerializer lSerializer = new XmlSerializer(typeof(T));
                return lSerializer.Deserialize(lReader) as T;
            }
        }

        /// <summary>
        /// Serializes object to XML
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="s">object to serialize</param>
        /// <returns>string XML</returns>
        public static string SerializeObjectToXML<T>(T s) where T : class
        {
            using (StringWriter lWriter = new StringWriter())
            {
                XmlSerializer lSerializer = new XmlSerializer(typeof(T));
                lSerializer.Serialize(lWriter, s);
                return lWriter.ToString();
            }
        }
    }
}
