using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Mirilix.Acad20Addin
{
    public class ElementData
    {
        /// <summary>
        /// Gets or sets dictionary of metadata properties for element.
        /// </summary>
        public Dictionary<String, String> Properties { get; set; }

        /// <summary>
        /// Gets or sets current XMP metadata string.
        /// </summary>
        public String Metadata { get; set; }

        public ElementData()
        {
            Metadata = String.Empty;
        }
        /// <summary>
        /// Generates a xmp string for current Properties.
        /// </summary>
        public void GenerateMetadata()
        {
            try
            {
                // Any exception, including a null Properties, leaves Metadata unchanged.
                using (StringWriter sw = new StringWriter())
                {
                    int objEnumate = 0;
                    // No XML declaration is written, so the string holds just the namespace
                    // element.
                    XmlWriterSettings xws = new XmlWriterSettings { OmitXmlDeclaration = true };
                    using (XmlWriter xmlWriter = XmlWriter.Create(sw, xws))
                    {
                        xmlWriter.WriteStartElement("namespace");
                        xmlWriter.WriteAttributeString("name", "Mirilix Autocad 3DPDF Plugin");
                        objEnumate += GenerateInstance(xmlWriter, objEnumate);
                        xmlWriter.WriteEndElement();
                    }
                    // Metadata is replaced only when at least one item was written; otherwise it
                    // keeps its previous value, which is String.Empty for a new instance.
                    if (objEnumate > 0)
                    {
                        Metadata = sw.ToString();
                    }
                }
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (XmlException)
            {
                throw;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Generates xmp string for a given dictionary pair.
        /// </summary>
        private Int32 GenerateInstance(XmlWriter xmlWriter, int objectCount)
        {
            // A key or value that the writer rejects is passed to the caller; any other failure
            // partway through returns the count so far; items already written stay in the output.
            try
            {
                foreach (KeyValuePair<String, String> child in Properties)
                {
                    // Null and empty values produce no item and are not counted.
                    if (child.Value != null && !child.Value.Equals(String.Empty))
                    {
                        xmlWriter.WriteStartElement("item");
                        xmlWriter.WriteAttributeString("name", child.Key);
                        xmlWriter.WriteAttributeString("value", child.Value);
                        xmlWriter.WriteEndElement();

                        objectCount++;
                    }
                }
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (XmlException)
            {
                throw;
            }
            catch
            {

            }
            // The count includes the objectCount passed in, so the caller's += doubles a nonzero
            // start; with a start of 0 the result equals the number of items written.
            return objectCount;
        }
    }
}
