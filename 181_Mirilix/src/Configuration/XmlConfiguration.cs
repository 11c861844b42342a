/*
 * Wraps a node of a loaded XmlDocument as an IConfiguration, so settings are read and written as
 * attributes and inner text of elements, and sub-configurations are found by slash-separated
 * element names. The static factories load a document from a stream or a file, optionally
 * validated against an XSD, and return a wrapper around the document node. Every navigation call
 * then returns new wrappers around nodes of that same document, so changes made through any of
 * them land in one shared tree. Child enumeration goes through the nested list type, which is its
 * own enumerator.
 */
using System;
using System.Collections.Generic;
using static Mirilix.Converters.Logger;

using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using Mirilix.Plugin.Localization;
using System.Threading;
using System.Globalization;

namespace Mirilix.Configuration
{
    public class XmlConfiguration : IConfiguration
    {
        /// <summary>
        /// The wrapped node. For configurations from the factories this is the XmlDocument itself;
        /// for those reached by navigation it is an element or another child node.
        /// </summary>
        private XmlNode self;

        private XmlConfiguration(XmlNode pSelf) { self = pSelf; }

        /// <summary>
        /// Loads the whole stream into a new document. With a schema stream, the reader validates
        /// against it under the empty target namespace. With default reader settings neither stream
        /// is closed here, so the caller still owns both.
        /// </summary>
        public static IConfiguration CreateFromStream(Stream fileStream, Stream schemaStream)
        {
            XmlReaderSettings xrs = new XmlReaderSettings();

            if (schemaStream != null)
            {
                // With XmlResolver set to null, the schema text cannot pull in external resources
                // while it is read.
                XmlReader xro = new XmlTextReader(schemaStream) { XmlResolver = null };
                xrs.Schemas.Add("", xro);
                xrs.ValidationType = ValidationType.Schema;
            }

            XmlReader xr = XmlReader.Create(fileStream, xrs);

            if (xr == null) return null;

            XmlDocument SettingsDocument = new XmlDocument();
            try
            {
                SettingsDocument.Load(xr);
            }
            catch (XmlSchemaException xmlSchemaException)
            {
                // A schema or XML error is only logged, with the file name first when the stream
                // is a FileStream. The method still returns a configuration over SettingsDocument
                // rather than throwing.
                var f = fileStream as FileStream;
                if (f != null)
                {
                    SysLog.Error("XmlConfiguration", "CreateFromStream", f.Name);
                }
                SysLog.Error("XmlConfiguration", "CreateFromStream", xmlSchemaException);
            }
            catch ( XmlException xmlException)
            {
                var f = fileStream as FileStream;
                if (f != null)
                {
                    SysLog.Error("XmlConfiguration", "CreateFromStream", f.Name);
                }
                SysLog.Error("XmlConfiguration", "CreateFromStream", xmlException);
            }
            return new XmlConfiguration(SettingsDocument);
        }

        /// <summary>
        /// Tries to load the file up to six times, sleeping 100 ms after each failure, so a failure
        /// that clears within that time does not fail the call. On the sixth failure the last
        /// exception is wrapped in a new Exception with an empty message, after about 600 ms of
        /// waiting in total.
        /// </summary>
        public static IConfiguration CreateFromFile(string filename)
        {
            // With the document's resolver set to null, external resources referenced by the file
            // are not fetched.
            XmlDocument SettingsDocument = new XmlDocument { XmlResolver = null };

            for (int j = 0; j < 6; j++)
            {
                try
                {
                    SettingsDocument.Load(filename);
                }
                catch (Exception e)
                {
                    Thread.Sleep(100);
                    if (j != 5) continue;
                    throw new Exception("", e);
                    
                }
                // Reached only after a successful Load, ending the retry loop.
                break;
            }
            return new XmlConfiguration(SettingsDocument);
        }

        /// <summary>
        /// Compiles the schema first, then retries only the opening of the file, with the same six
        /// attempts and 100 ms sleeps. Parsing and validation run once afterward, so a validation
        /// error reaches the caller unwrapped and is not retried.
        /// </summary>
        public static IConfiguration CreateFromFile(string filename, string schema)
        {
            XmlReader xr = null;

            XmlReaderSettings xrs = new XmlReaderSettings { CloseInput = true, ValidationType = ValidationType.Schema };
            // The schema reader can be disposed right after Add because the schema set has already
            // read it.
            using (XmlReader xsr = new XmlTextReader(schema) { XmlResolver = null })
            {
                xrs.Schemas.Add("", xsr);
            }

            for (int j = 0; j < 6; j++)
            {
                try
                {
                    // The reader closes the opened file stream when it is closed below.
                    xr = XmlReader.Create(System.IO.File.OpenRead(filename), xrs);
                }
                catch (Exception e)
                {
                    Thread.Sleep(100);
                    if (j != 5) continue;
                    throw new Exception("", e);
                }
                break;
            }


            // After the loop xr is always set, because a sixth failed open throws. The finally
            // closes the reader, and through CloseInput the file, whether Load succeeds or throws.
            try
            {
                XmlDocument SettingsDocument = new XmlDocument();
                SettingsDocument.Load(xr);

                return new XmlConfiguration(SettingsDocument);
            }
            finally
            {
                xr.Close();
            }
        }


        public void SetString(string name, string value)
        {
            // The attribute must already exist. The collection's indexer gives null for a missing
            // name, so this throws NullReferenceException instead of adding the attribute.
            self.Attributes[name].Value = value;
        }

        public void SetInteger(string name, int value)
        {
            // Formats with the current culture, matching the CurrentInfo parse in GetInteger.
            this.SetString(name, value.ToString());
        }

        public IConfiguration AddSubConfiguration(string pathStep)
        {
            // The new element has no attributes, so SetString on the returned configuration fails
            // for any name.
            XmlNode subNode = self.OwnerDocument.CreateElement(pathStep);
            self.AppendChild(subNode);
            return new XmlConfiguration(subNode);
        }

        /// <summary>
        /// Returns the first match of SubConfigurations in document order, or null when nothing
        /// matches.
        /// </summary>
        public IConfiguration SubConfiguration(string path)
        {
            List<IConfiguration> pSubConfigurations = this.SubConfigurations(path);
            if (pSubConfigurations.Count < 1)
                return null;
            else
                return pSubConfigurations[0];
        }

        /// <summary>
        /// Each slash-separated step must equal a child node's Name exactly. Factory configurations
        /// wrap the document node, so the first step names the root element. For example, for a
        /// settings root element holding two db elements, "settings/db" yields two configurations,
        /// one per db element.
        /// </summary>
        public List<IConfiguration> SubConfigurations(string path)
        {
            string[] pathSteps = path.Split('/');
            return this.SubConfigurations(self, pathSteps, 0);
        }

        /// <summary>
        /// Walks the tree depth-first. At each depth every child whose name equals path[depth] is
        /// followed, and when depth reaches path.Length the current node itself is the result, so
        /// matches come back in document order.
        /// </summary>
        private List<IConfiguration> SubConfigurations(XmlNode current, string[] path, int depth)
        {
            List<IConfiguration> returnData = new List<IConfiguration>();
            if (path.Length == depth)
            {
                returnData.Add(new XmlConfiguration(current));
                return returnData;
            }
            foreach (XmlNode node in current.ChildNodes)
            {
                if (node.Name != path[depth]) continue;
                returnData.AddRange(this.SubConfigurations(node, path, depth + 1));
            }
            return returnData;
        }

        public string DefaultString
        {
            get
            {
                // InnerText joins the text of all descendants, not only this node's direct text.
                return self.InnerText;
            }
            set
            {
                // Setting InnerText replaces every child node with a single text node, so any
                // child elements are removed.
                self.InnerText = value;
            }
        }

        public string GetString(string name)
        {
            // Attributes is null for nodes such as the document or text nodes. Both that case and
            // a missing attribute give the empty string, so an absent attribute cannot be told
            // from an empty one.
            if (self.Attributes == null) return "";
            XmlAttribute att = self.Attributes[name];
            if (att == null) return "";
            return att.Value;
        }

        public int GetInteger(string name)
        {
            // int.MaxValue stands for an absent attribute. A value that is present but not numeric
            // makes int.Parse throw.
            if (self.Attributes == null) return int.MaxValue;
            XmlAttribute att = self.Attributes[name];
            if (att == null) return int.MaxValue;
            return int.Parse(att.Value, NumberFormatInfo.CurrentInfo);
        }

        public string Name { get { return self.Name; } }

        public IEnumerable<IConfiguration> Children
        {
            get
            {
                // ChildNodes holds text and comment nodes as well as elements, so all of them
                // appear as children.
                XmlConfigurationList cl = new XmlConfigurationList(self.ChildNodes);
                return cl as IEnumerable<IConfiguration>;
            }
        }

        public override string ToString()
        {
            return ToString(self, 0).ToString();
        }

        /// <summary>
        /// Writes each node as one tab per depth, then Name=Value, and then recurses into its
        /// children. No line breaks are added, and elements have a null Value, so only their name
        /// and = appear. A text node under the root element, for example, gives two tabs then
        /// #text= and its text.
        /// </summary>
        private static StringBuilder ToString(XmlNode n, int depth)
        {
            StringBuilder ret = new StringBuilder();
            for (int j = 0; j < depth; j++)
                ret.Append('\t');
            ret.Append(n.Name);
            ret.Append("=");
            ret.Append(n.Value);
            foreach (XmlNode x in n.ChildNodes)
                ret.Append(ToString(x, depth + 1));
            return ret;
        }

        /// <summary>
        /// Like the registry list, it is its own single shared enumerator; the first MoveNext moves
        /// onto the first node.
        /// </summary>
        class XmlConfigurationList : IEnumerable<IConfiguration>, IEnumerator<IConfiguration>
        {
            /// <summary>
            /// The node list being walked. index is the current position, moved by MoveNext and
            /// read by Current.
            /// </summary>
            private XmlNodeList self;
            private int index = -1;

            internal XmlConfigurationList(XmlNodeList xnl)
            {
                self = xnl;
            }

            /// <summary>
            /// Returns this same object, so a second foreach over one Children result resumes at
            /// its end and yields nothing unless Reset is called. Dispose does not reset it.
            /// </summary>
            System.Collections.Generic.IEnumerator<IConfiguration> IEnumerable<IConfiguration>.GetEnumerator()
            {
                return this;
            }


            public void Reset()
            {
                index = -1;
            }

            public IConfiguration Current
            {
                get
                {
                    // Each read builds a new wrapper around the node at index.
                    if (self.Count <= index) return null;
                    return new XmlConfiguration(self[index]);
                }
            }

            public bool MoveNext()
            {
                // Past the end, index is moved back, so it stays on the last node and repeated
                // calls keep returning false. For example, with 2 nodes index goes from 1 to 2 and
                // back to 1.
                index++;
                if (index < self.Count) return true;
                index--;
                return false;
            }


            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }

            public void Dispose()
            {
            }

            object System.Collections.IEnumerator.Current
            {
                get { return this.Current; }
            }
        }

    }
}
