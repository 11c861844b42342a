/*
 * Turns the string dictionary of properties into an XML fragment with no declaration: one
 * "namespace" root holding an "item" element for each property whose value is not null or empty.
 * GenerateMetadata sets up the writer and root element, and GenerateInstance writes the items and
 * returns a running count that decides whether any text is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Mirilix.AcadAddin
{
    public class ElementData
    {
        public Dictionary<string, string> Properties {get; set;}
        public string GenerateMetadata()
        {
            try
            {
                using (var stream = new StringWriter())
                {
                    var propCount = 0;
                    var settings = new XmlWriterSettings()
                    {
                        OmitXmlDeclaration = true
                    };

                    using (var writer = XmlWriter.Create(stream, settings))
                    {
                        writer.WriteStartElement("namespace");
                        writer.WriteAttributeString("name", "Mirilix Autocad 3DPDF Plugin");
                        // The count starts at zero, so a dictionary holding only null or empty
                        // values yields zero and the method returns null.
                        propCount = this.GenerateInstance(writer, propCount);
                        writer.WriteEndElement();
                    }

                    // only return if there are properties
                    if (propCount > 0)
                    {
                        // This runs after the writer is disposed, which flushes the closing tag
                        // into the buffer.
                        return stream.ToString();
                    }
                    return null;
                }
            }
            catch (Exception)
            {
                // Any failure, including a null Properties dictionary, gives the same null as
                // having no properties.
                return null;
            }
        }

        private int GenerateInstance(XmlWriter xmlWriter, int objectCount)
        {
            foreach (var prop in Properties)
            {
                if (prop.Value != null && !prop.Value.Equals(string.Empty))
                {
                    xmlWriter.WriteStartElement("item");
                    xmlWriter.WriteAttributeString("name", prop.Key);
                    xmlWriter.WriteAttributeString("value", prop.Value);
                    xmlWriter.WriteEndElement();
                    objectCount++;
                }
            }
            return objectCount;
        }
    }
}
