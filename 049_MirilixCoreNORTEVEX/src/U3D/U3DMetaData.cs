using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Core.NORTEVEX.U3D
{
    public class U3DMetaData
    {
        // Value Types
        public const int FLAG_VALUE_STRING = 0;

        // Valid for string type values
        public const int FLAG_VALUE_BINIARY = 1;
        public const int FLAG_HIDDEN = 2;
        public const int FLAG_DOUBLE_CLICK = 16;

        // If set, the value is a RC ID and the displayable value is the localized
        // RC string.
        public const int FLAG_VALUE_DISPLAY_RC = 32;

        // If set, the key is an RC ID and the displayable key is the localized RC string.
        public const int FLAG_KEY_DISPLAY_RC = 64;

        // If set, this is an action specific to this file.
        public const int FLAG_ACTION = 256;

        // Either action type File or specific to application.
        public const int FLAG_FILE = 512;

        // If set, this is application specific meta data. Its contents are in the
        // form of XML.
        public const int FLAG_MINE_DATA = 1024;

        // Keys
        public const string KEY_RHADOBEMETA = "RHAdobeMeta";

        private const string KEY_NAMESPACE = "namespace";
        private const string KEY_ITEM = "item";
        private const string KEY_NAME = "name";
        private const string KEY_VALUE = "value";

        private object m_oValue;

        /// <summary>
        /// Builds an RHAdobeMeta string entry with all flags clear, so it is written as a string
        /// value.
        /// </summary>
        public U3DMetaData(string stringValue)
        {
            ValueFlags = 0;
            Key = KEY_RHADOBEMETA;
            m_oValue = stringValue;

            RHAdobeMetaData = new RHAdobeMetaDataDict(m_oValue as string);
        }

        /// <summary>
        /// The stored value is serialized now, and serialized again on write so later dictionary
        /// edits are kept.
        /// </summary>
        public U3DMetaData(RHAdobeMetaDataDict metadataDict)
        {
            RHAdobeMetaData = metadataDict;

            ValueFlags = 0;
            Key = KEY_RHADOBEMETA;
            m_oValue = metadataDict.Serialize();
        }

        public U3DMetaData(IU3DReader pU3DReader)
        {
            ValueFlags = (int) pU3DReader.ReadU32();
            Key = pU3DReader.ReadString();
            // Only bit 1 picks binary; other flag bits do not affect how the value is read.
            if ((ValueFlags & FLAG_VALUE_BINIARY) == FLAG_VALUE_BINIARY)
            {
                // binary
                long dwSize = pU3DReader.ReadU32();
                m_oValue = ReadBinaryValue(pU3DReader, dwSize);
            }
            else
            {
                // string
                m_oValue = pU3DReader.ReadString();
                if (Key == KEY_RHADOBEMETA)
                {
                    RHAdobeMetaData = new RHAdobeMetaDataDict(m_oValue as string);
                }
            }
        }

        /// <summary>
        /// Reads in chunks of at most 81920 bytes so a large declared size does not allocate one
        /// buffer up front; stops early if the reader returns fewer bytes than asked.
        /// </summary>
        private static Byte[] ReadBinaryValue(IU3DReader pU3DReader, long size)
        {
            const int chunkSize = 81920;
            using (MemoryStream buffer = new MemoryStream())
            {
                long remaining = size;
                while (remaining > 0)
                {
                    int count = (int)Math.Min(remaining, chunkSize);
                    Byte[] chunk = pU3DReader.ReadBytes(count);
                    buffer.Write(chunk, 0, chunk.Length);
                    remaining -= chunk.Length;
                    if (chunk.Length < count)
                        break;
                }
                return buffer.ToArray();
            }
        }

        public int ValueFlags
        {
            get; set;
        }

        public string Key
        {
            get; set;
        }

        public string ValueString
        {
            get { return m_oValue as string; }
        }

        public Byte[] ValueBinary
        {
            get { return m_oValue as Byte[]; }
        }

        public override string ToString()
        {
            if (m_oValue is string)
            {
                return m_oValue as string;
            }
            else
            {
                // Throws for a null value, since neither branch then holds.
                return "Binary (" + (m_oValue as Byte[]).Length.ToString() + ")";
            }
        }

        public void WriteMetaData(IU3DWriter pU3DWriter)
        {
            pU3DWriter.WriteU32((UInt32)ValueFlags);
            pU3DWriter.WriteString(Key);
            if ((ValueFlags & FLAG_VALUE_BINIARY) == FLAG_VALUE_BINIARY)
            {
                // A null binary value is written with size 0; the bytes are still passed to
                // WriteBytes.
                int size = 0;
                if (m_oValue != null)
                {
                    size = (m_oValue as Byte[]).Length;
                }
                // binary
                pU3DWriter.WriteI32(size);
                pU3DWriter.WriteBytes(m_oValue as Byte[]);
            }
            else
            {
                // string

                // update value if the serialized dictionary has changed
                if (RHAdobeMetaData != null && !RHAdobeMetaData.UnchangedSinceFailedParse)
                {
                    m_oValue = RHAdobeMetaData.Serialize();
                }
                pU3DWriter.WriteString(m_oValue as string);
            }
        }

        public RHAdobeMetaDataDict RHAdobeMetaData { get; private set; }

        /// <summary>
        /// Any parse failure leaves the dictionary empty or partly filled instead of throwing.
        /// </summary>
        public class RHAdobeMetaDataDict : Dictionary<string, string>
        {
            /// <summary>
            /// Set only when a non-empty string failed to parse: what was read of it, serialized.
            /// </summary>
            private string m_sFailedParseSnapshot;

            /// <summary>
            /// True while a dictionary whose string failed to parse is unedited, so the original
            /// string is written back instead of the partial dictionary.
            /// </summary>
            internal bool UnchangedSinceFailedParse
            {
                get { return m_sFailedParseSnapshot != null && m_sFailedParseSnapshot == Serialize(); }
            }

            public RHAdobeMetaDataDict(string xmlString)
            {
                try
                {
                    XDocument metadataXml = null;
                    try
                    {
                        metadataXml = XDocument.Parse(xmlString);
                    }
                    catch (XmlException)
                    {
                        // failed, some times there's a weird spot and we need to strip it, find the first and last >
                        int start = xmlString.IndexOf('<');
                        int end = xmlString.LastIndexOf('>');

                        xmlString = xmlString.Substring(start, end - start + 1);
                        metadataXml = XDocument.Parse(xmlString);
                    }
                    
                    XElement ns = metadataXml.Element(KEY_NAMESPACE);
                    if (ns == null)
                    {
                        return;
                    }

                    // Duplicate item names keep the first value; an item without a name or value
                    // attribute throws and stops parsing at that point.
                    foreach (var item in ns.Elements(KEY_ITEM))
                    {
                        var itemKey = item.Attribute(KEY_NAME);
                        var itemValue = item.Attribute(KEY_VALUE);

                        if (!this.ContainsKey(itemKey.Value))
                        {
                            this.Add(itemKey.Value, itemValue.Value);
                        }
                    }
                }
                catch (Exception)
                {
                    // cannot parse RHAdobe metadata
                    if (!String.IsNullOrEmpty(xmlString))
                    {
                        m_sFailedParseSnapshot = Serialize();
                    }
                }
            }

            public string Serialize()
            {
                XDocument xmlDoc = new XDocument();
                using (XmlWriter writer = xmlDoc.CreateWriter())
                {
                    writer.WriteStartElement(KEY_NAMESPACE);

                    foreach (var pair in this)
                    {
                        string key = pair.Key;
                        string value = pair.Value;
                        writer.WriteStartElement(KEY_ITEM);
                        writer.WriteAttributeString(KEY_NAME, key);
                        writer.WriteAttributeString(KEY_VALUE, value);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                // Output is one namespace element with an item element per entry, in the
                // dictionary's enumeration order.
                return xmlDoc.ToString();
            }
        }
    }
}
