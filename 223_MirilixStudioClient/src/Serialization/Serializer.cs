using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.Serialization
{
    /// <summary>
    /// A static class that contains methods to help with serializing and deserializing objects
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// Serializes an object using XML.
        /// </summary>
        /// <param name="o">The object to serialize</param>
        /// <returns>A string containing the serialized XML</returns>
        public static string SerializeObjectToXml(object o)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // A single empty prefix mapped to an empty namespace stops the serializer from
                // adding the default xsi and xsd namespace declarations to the root element.
                ns.Add("", "");
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.OmitXmlDeclaration = true;
                xmlSettings.Indent = true;
                xmlSettings.IndentChars = "    ";

                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, xmlSettings))
                {
                    // Uses the runtime type, so a derived instance is written with its own members
                    // and root name; a null o throws here.
                    XmlSerializer serializer = new XmlSerializer(o.GetType());
                    serializer.Serialize(xmlWriter, o, ns);
                }
                // Read only after the inner using block has disposed the XmlWriter, which flushes
                // any buffered output into the StringWriter; reading it inside that block could
                // return truncated XML.
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// Deserializes an object from a string of XML to a type you pass in
        /// </summary>
        /// <typeparam name="T">The type of the object to deserialize to</typeparam>
        /// <param name="s">The serialized string to deserialize</param>
        /// <returns>The requested object type</returns>
        public static T DeserializeObjectFromXML<T>(string s) where T : class
        {
            using (StringReader textReader = new StringReader(s))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // The "as" cast yields null rather than throwing when the deserialized object is
                // not a T.
                return serializer.Deserialize(textReader) as T;
            }
        }
    }
}
