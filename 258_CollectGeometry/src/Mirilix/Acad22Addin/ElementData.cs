/*
 * Serializes the Properties dictionary to an XML fragment: a single "namespace" root element with
 * a fixed name attribute, holding one "item" element per entry. GenerateMetadata creates the
 * writer and the root element, then passes the writer and a zero count to GenerateInstance, which
 * writes the items and returns the new count. If no item was written, or anything throws
 * (including a null Properties), null is returned instead of XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Mirilix.Acad22Addin
{
    public class ElementData
    {
        /// <summary>
        /// A dictionary of key-value pairs to be used for metadata
        /// </summary>
        public Dictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Prints the contents of the metadata string to XML text.
        /// </summary>
        /// <returns>A string containing XML data</returns>
        public string GenerateMetadata()
        {
            try
            {
                using (StringWriter str = new StringWriter())
                {
                    int objectCount = 0;

                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                    // Without the declaration, the result starts directly at the root element.
                    xmlWriterSettings.OmitXmlDeclaration = true;

                    using (XmlWriter xmlWriter = XmlWriter.Create(str, xmlWriterSettings))
                    {
                        xmlWriter.WriteStartElement("namespace");
                        xmlWriter.WriteAttributeString("name", "Mirilix Autocad 3DPDF Plugin");

                        objectCount = GenerateInstance(xmlWriter, objectCount);

                        xmlWriter.WriteEndElement();
                    }

                    // The count and text are read only after the writer is disposed, which flushes
                    // the output into the StringWriter.
                    if (objectCount > 0)
                        return str.ToString();
                    else
                        return default;
                }
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Prints the contents of the instance to an XML format.
        /// </summary>
        private int GenerateInstance(XmlWriter xmlWriter, int objectCount)
        {
            foreach (KeyValuePair<string, string> kvp in Properties)
            {
                // Null or empty values are skipped and not counted, so {"a":"1","b":""} yields one
                // item and a count of 1.
                if (kvp.Value != null && !kvp.Value.Equals(String.Empty))
                {
                    xmlWriter.WriteStartElement("item");
                    xmlWriter.WriteAttributeString("name", kvp.Key);
                    xmlWriter.WriteAttributeString("value", kvp.Value);
                    xmlWriter.WriteEndElement();
                    
                    objectCount++;
                }
            }

            return objectCount;
            
        }
    }
}
