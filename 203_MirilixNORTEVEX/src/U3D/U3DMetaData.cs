using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.NORTEVEX.U3D;

namespace Mirilix.NORTEVEX.U3D
{
    /// <summary>
    /// The data required to make a Meta Data block in the U3D
    /// </summary>
    public class U3DMetaData
    {
        #region Flags
        /// <summary>
        /// Flags to represent the Meta Data value type
        /// </summary>
        public const int FLAG_VALUE_STRING = 0x00000000; // Value content is a displayable string either UTF-16 or UTF-8.  ASCII characters are also allowed.
        public const int FLAG_VALUE_BINIARY = 0x00000001; // Value content is unstructured binary data.

        /// <summary>
        /// Flags to represent the Meta Data display UI type
        /// </summary>
        public const int FLAG_HIDDEN = 0x00000002; // This bit is not currently used.
        public const int FLAG_DOUBLE_CLICK = 0x00000010; // the key-value text should be displayed as a clickable element in the
        // bookmarks panel which on click will display the clickable-popup.            
        public const int FLAG_VALUE_DISPLAY_RC = 0x00000020; // the field contents should be displayed in the "Value Only panel"        
        public const int FLAG_KEY_DISPLAY_RC = 0x00000040; // the key field contents should be displayed in the "Key Only panel"

        /// <summary>
        /// Flags to represent the Meta Data behavior
        /// </summary>
        public const int FLAG_ACTION = 0x00000100;	// Reserved for extension support actions to form part of the content of the model.
        //These would be used as actions attached to the actual content model in exactly
        //the same way as modifiers are currently parts of model components and so would
        //be considered to be as much as part of the model as a normal CLOD.

        public const int FLAG_FILE = 0x00000200; // filename of a model that is associated with the given node, currently used for symbols and sections

        /// <summary>
        /// Flags used my Mirilix internally
        /// </summary>
        public const int FLAG_MINE_DATA = 0x00000400; // This key-value contains Mirilix private data.
        #endregion
        #region Variables
        private Object value;
        private int valueFlags;
        private string key;
        #endregion
        #region Constructors
        /// <summary>
        /// Creates a Metadata where the value is the String provided
        /// </summary>
        /// <param name="stringValue"></param>
        public U3DMetaData(string stringValue)
        {
            // Built for a string value under the key that GetRHAdobeMeta reads back.
            ValueFlags = FLAG_VALUE_STRING;
            Key = "RHAdobeMeta";
            value = stringValue;
        }

        /// <summary>
        /// Creates a Metadata from the Binary reader provided 
        /// </summary>
        /// <param name="pU3DReader">Stream to parese the data from</param>
        public U3DMetaData(IU3DReader pU3DReader)
        {
            ValueFlags = (int)pU3DReader.ReadU32();
            Key = pU3DReader.ReadString();

            // The binary flag alone decides the layout: a U32 byte count and raw bytes, otherwise
            // a length-prefixed string. Writing uses the same test, so a value read here writes
            // back in the same layout.
            if ((ValueFlags & FLAG_VALUE_BINIARY) == FLAG_VALUE_BINIARY)
            {
                // A count larger than the bytes left is cut short by ReadBytes, so a damaged
                // length yields a shorter array rather than a read past the end.
                int length = (int)(pU3DReader.ReadU32());
                value = pU3DReader.ReadBytes(length);
            }
            else
            {
                value = pU3DReader.ReadString();
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// A mask of flags representing this data's properties.
        /// </summary>
        public int ValueFlags
        {
            get { return valueFlags; }
            set { valueFlags = value; }
        }

        /// <summary>
        /// Name of this data, should be the key in a string/string dictionary
        /// </summary>
        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Gets the value as a String
        /// </summary>
        public string ValueString
        {
            // Null when the value is binary; ValueBinary is null when it is a string.
            get { return value as string; }
        }

        /// <summary>
        /// Gets the value as a byte[]
        /// </summary>
        public byte[] ValueBinary
        {
            get { return value as byte[]; }
        }
        #endregion
        #region Inherited Methods
        /// <summary>
        /// Gets the value as a string if this metadata points to a string
        /// Gets a placeholder indicating that it is binary data
        /// </summary>
        /// <returns>the value of this data represented as a string</returns>
        public override string ToString()
        {
            if (value is string)
            {
                return (value as string);
            }
            else
            {
                // Reached for binary values; a null value throws here.
                return "Binary (" + (value as byte[]).Length.ToString() + ")";
            }
        }
        #endregion
        #region Write
        /// <summary>
        /// Writes this data to an outgoing U3D's stream
        /// </summary>
        /// <param name="pU3DWriter">stream where this data goes</param>
        public void WriteMetaData(IU3DWriter pU3DWriter)
        {
            pU3DWriter.WriteU32((UInt32)ValueFlags);
            pU3DWriter.WriteString(Key);

            if ((ValueFlags & FLAG_VALUE_BINIARY) == FLAG_VALUE_BINIARY)
            {
                int length = 0;
                // A null binary value writes a count of zero.
                if (value != null)
                    length = ((byte[])value).Length;
                // The count is written as I32 but read back as U32; the bytes are the same for any
                // length an array can hold.
                pU3DWriter.WriteI32(length);
                pU3DWriter.WriteBytes((byte[])value);
            }
            else
            {
                pU3DWriter.WriteString((string)value);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Gets all MetaData pairs attached to the PDF_3D_Scenario namespace.
        /// </summary>
        /// <returns>a list of key value pairs that represents the meta data</returns>
        public List<KeyValuePair<String, String>> GetRHAdobeMeta()
        {
            List<KeyValuePair<String, String>> ret = new List<KeyValuePair<string, string>>();
            // Only entries under this key hold the XML scanned below; any other key yields an
            // empty list.
            if (Key != "RHAdobeMeta")
                return ret;

            try
            {
                // For a binary value this is the "Binary (n)" text, which fails to parse and so
                // yields an empty list.
                string xmlStr = ToString();

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // metadata.
                xmlDoc.XmlResolver = null;
                try
                {
                    xmlDoc.LoadXml(xmlStr);
                }
                catch (XmlException)
                {
                    // The value may carry text around the XML; this keeps only the span from the
                    // first '<' to the last '>' and parses again. If either bracket is missing,
                    // Substring throws and the outer catch returns the pairs gathered so far.
                    int st = xmlStr.IndexOf("<");
                    int el = xmlStr.LastIndexOf(">");
                    xmlStr = xmlStr.Substring(st, el - st + 1);

                    xmlDoc.LoadXml(xmlStr);
                }

                
                // The XML root must be a "namespace" element holding "item" children; any other
                // root yields an empty list.
                XmlNode namespaces = xmlDoc.SelectSingleNode("namespace");
                if (namespaces == null)
                {
                    return ret;
                }

                XmlNodeList nodes = namespaces.SelectNodes("item");
                foreach (XmlNode item in nodes)
                {
                    XmlAttribute name = item.Attributes["name"];
                    XmlAttribute value = item.Attributes["value"];

                    // An item without a "name" or "value" attribute throws here, and the outer
                    // catch then returns only the items read before it.
                    KeyValuePair<string, string> pair = new KeyValuePair<string, string>(name.Value, value.Value);

                    ret.Add(pair);
                }
            }
            catch (Exception)
            {
                // Looks like the data doesn't match what was expected
                // So, just ignore
            }

            return ret;
        }
        #endregion
    }
}
