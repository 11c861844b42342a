using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// This static class provides helper functions to 
    /// serialize and deserialize WebPdf response objects
    /// </summary>
    public static class Serialization
    {
        /// <summary>
        /// Get the object given a string containing it in XML
        /// </summary>
        /// <typeparam name="T">Type of object to return</typeparam>
        /// <param name="s">The string containing the object</param>
        /// <returns>The object</returns>
        public static T DeserializeObjectFromXML<T>(string s)
            where T : class
        {
            // StringReader throws ArgumentNullException when s is null. Malformed XML makes
            // Deserialize throw InvalidOperationException rather than return null.
            using (StringReader tStringReader = new StringReader(s))
            {
                // Ignoring the DTD and clearing the resolver stops the reader from expanding
                // DTD-declared entities or fetching external resources named in the input.
                XmlReaderSettings tSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader tXmlReader = XmlReader.Create(tStringReader, tSettings))
                {
                    // Using the XMLSerializer class, deserialize back into an object
                    XmlSerializer tXMLFormatter = new XmlSerializer(typeof(T));
                    // The "as" cast yields null when the root element deserializes to something
                    // that is not a T, so callers must check for null.
                    T tObject = tXMLFormatter.Deserialize(tXmlReader) as T;
                    return tObject;
                }
            }
        }

        /// <summary>
        /// Serialize the object into XML
        /// </summary>
        /// <typeparam name="T">Type of object to serialize</typeparam>
        /// <param name="pResponseObject">The object to serialize</param>
        /// <returns>Returns the object as an XML string</returns>
        public static string SerializeObjectToXML<T>(T pResponseObject)
            where T : class
        {
            // The XML declaration written through a StringWriter states utf-16, because that is
            // the writer's encoding. If the string is later saved as UTF-8 bytes, the declaration
            // will not match.
            using (StringWriter tStringWriter = new StringWriter())
            {
                // The serializer is built from typeof(T), not from the runtime type, so a subclass
                // passed as its base type needs XmlInclude on the base or Serialize throws.
                XmlSerializer tXMLFormatter = new XmlSerializer(typeof(T));
                tXMLFormatter.Serialize(tStringWriter, pResponseObject);
                return tStringWriter.ToString();
            }
        }
    }
}
