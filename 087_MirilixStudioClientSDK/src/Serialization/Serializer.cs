/*
 * Turns objects into indented XML strings and back again using XmlSerializer, without an XML
 * declaration or the default namespace attributes.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Serialization
{
    public static class Serializer
    {
        public static string SerializeObjectToXml(object o)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // An empty prefix mapped to an empty namespace stops the xsi and xsd declarations
                // from being written on the root element.
                ns.Add("", "");
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    OmitXmlDeclaration = true,
                    Indent = true,
                    IndentChars = "    "
                };

                using (XmlWriter writer = XmlWriter.Create(textWriter, settings))
                {
                    // The serializer is built from the runtime type, so a derived object writes
                    // its own root and members; a null argument throws here.
                    XmlSerializer serializer = new XmlSerializer(o.GetType());
                    serializer.Serialize(writer, o, ns);
                }
                // This is read after the XmlWriter has been disposed, so all buffered output has
                // reached the StringWriter.
                return textWriter.ToString();
            }
        }

        public static T DeserializeObjectFromXML<T>(string s) where T : class
        {
            using (StringReader reader = new StringReader(s))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // If the XML deserializes to something that is not a T, the cast yields null
                // rather than throwing.
                return serializer.Deserialize(reader) as T;
            }

        }
    }
}
