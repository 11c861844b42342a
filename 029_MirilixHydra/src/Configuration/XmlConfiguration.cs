/*
 * Wraps one XmlNode as an IConfiguration, reading and writing its attributes as named string or
 * integer values and its inner text as a default value. The static factories load a document from
 * a file or stream, optionally validating it against a schema, and pass the document node itself
 * to the private constructor. Every other instance wraps a child found by a slash-separated path,
 * an element added by AddSubConfiguration, or a node produced while enumerating Children. All
 * wrappers over one document share its nodes, so a change made through one wrapper is visible
 * through every other wrapper of the same node.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using Mirilix.Hydra.Configuration;

namespace Mirilix.Hydra.Configuration {
    public class XmlConfiguration : IConfiguration {
        /// <summary>
        /// Validates fileStream against the schema in schemaStream while loading. The two catch
        /// blocks log the file name, when the stream is a FileStream, and the exception, then do
        /// not rethrow, so schema and parse errors still produce a configuration over the document
        /// in whatever state Load left it.
        /// </summary>
        public static IConfiguration CreateFromStream(Stream fileStream, Stream schemaStream) {
            XmlValidatingReader r = new XmlValidatingReader(new XmlTextReader(fileStream));
            // A null XmlResolver stops the reader from fetching external resources that the
            // document refers to; the other factories set it for the same reason.
            r.XmlResolver = null;
            r.Schemas.Add("", new XmlTextReader(schemaStream));

            if (r == null) return null;
            XmlDocument self = new XmlDocument();

            try {
                self.Load(r);
            } catch (XmlSchemaException xse) {
                if (fileStream is FileStream) {
                    FileStream fs = fileStream as FileStream;
                    Logger.SysLog.Error("XmlConfiguration", "CreateFromStream", fs.Name);
                }
                Logger.SysLog.Error("XmlConfiguration", "CreateFromStream", xse);
            } catch (XmlException xe) {
                if (fileStream is FileStream) {
                    FileStream fs = fileStream as FileStream;
                    Logger.SysLog.Error("XmlConfiguration", "CreateFromStream", fs.Name);
                }
                Logger.SysLog.Error("XmlConfiguration", "CreateFromStream", xe);
            }

            return new XmlConfiguration(self);
        }

        /// <summary>
        /// Loads without validation, and any exception from Load for a missing or malformed file
        /// reaches the caller.
        /// </summary>
        public static IConfiguration CreateFromFile(string filename) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);
            return new XmlConfiguration(doc);
        }

        /// <summary>
        /// Validation and parse errors propagate to the caller, and the finally block closes the
        /// validating reader on success and on failure alike.
        /// </summary>
        public static IConfiguration CreateFromFile(string filename, string schema) {
            XmlValidatingReader r = new XmlValidatingReader(new XmlTextReader(filename));
            r.XmlResolver = null;
            try {
                r.Schemas.Add("", schema);

                XmlDocument doc = new XmlDocument();
                doc.Load(r);
                return new XmlConfiguration(doc);
            } finally {
                r.Close();
            }
        }

        /// <summary>
        /// Precondition: the attribute must already exist on this node, because the result of the
        /// indexer lookup is dereferenced directly and no attribute is created.
        /// </summary>
        public void SetString(string name, string value) {
            self.Attributes[name].Value = value;
        }

        /// <summary>
        /// int.ToString() formats with the current culture, matching the CurrentInfo parse in
        /// GetInteger.
        /// </summary>
        public void SetInteger(string name, int value) {
            SetString(name, value.ToString());
        }

        private XmlConfiguration(XmlNode pSelf) {
            self = pSelf;
        }

        /// <summary>
        /// The new element is created through the owner document and appended as the last child,
        /// and the returned wrapper lets the caller set attributes on it.
        /// </summary>
        public IConfiguration AddSubConfiguration(string pathStep) {
            XmlNode child = self.OwnerDocument.CreateElement(pathStep);
            self.AppendChild(child);
            return new XmlConfiguration(child);
        }

        /// <summary>
        /// Returns the first match in document order, or null when nothing matches.
        /// </summary>
        public IConfiguration SubConfiguration(string path) {
            ICollection configurations = SubConfigurations(path);
            if (configurations.Count < 1) return null;

            IEnumerator enumerator = configurations.GetEnumerator();
            enumerator.MoveNext();
            return (IConfiguration)enumerator.Current;
        }

        /// <summary>
        /// For example "a/b" collects every child named b under every child named a, so all matches
        /// at each level are kept.
        /// </summary>
        public IList SubConfigurations(string path) {
            return SubConfigurations(self, path.Split('/'), 0);
        }

        /// <summary>
        /// depth counts the path steps matched so far, and once it equals path.Length the current
        /// node itself is the result. Children are compared by exact Name.
        /// </summary>
        private IList SubConfigurations(System.Xml.XmlNode current, string[] path, int depth) {
            ArrayList output = new ArrayList();

            if (path.Length == depth) {//deal with current
                output.Add(new XmlConfiguration(current));
                return output;
            }

            foreach (XmlNode child in current.ChildNodes) {
                if (child.Name == path[depth])
                    output.AddRange(SubConfigurations(child, path, depth + 1));
            }
            return output;
        }

        /// <summary>
        /// Reading returns the combined text of this node and its descendants; assigning replaces
        /// all of its child nodes with a single text node.
        /// </summary>
        public string DefaultString {
            get { return self.InnerText; }
            set { self.InnerText = value; }
        }

        /// <summary>
        /// The document node returned by the factories has a null Attributes collection, so both
        /// that case and a missing attribute return "".
        /// </summary>
        public string GetString(string name) {
            if (self.Attributes == null) return "";

            XmlAttribute node = self.Attributes[name];
            if (node == null) return "";

            return node.Value;
        }

        /// <summary>
        /// Int32.MaxValue is returned in the same two cases that make GetString return "". A
        /// present attribute is parsed with the current culture, so non-numeric text throws.
        /// </summary>
        public int GetInteger(string name) {
            if (self.Attributes == null) return Int32.MaxValue;
            XmlAttribute node = self.Attributes[name];
            if (node == null) return Int32.MaxValue;
            return Int32.Parse(node.Value, NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// Acts as its own enumerator, so the single instance from Children can be walked once.
        /// After the end, MoveNext steps the index back to the last item and keeps returning false
        /// until Reset is called. Current creates a new wrapper on every read.
        /// </summary>
        private class XmlConfigurationList : IEnumerable, IEnumerator {
            XmlNodeList self;
            int index = -1;
            internal XmlConfigurationList(XmlNodeList xnl) { self = xnl; }
            public IEnumerator GetEnumerator() { return this; }
            public void Reset() { index = -1; }
            public object Current {
                get {
                    if (self.Count <= index) return null;
                    return new XmlConfiguration(self[index]);
                }
            }
            public bool MoveNext() {
                index++;
                if (index < self.Count) return true;
                index--;
                return false;
            }
        }

        public string Name { get { return self.Name; } }
        /// <summary>
        /// Every child node is wrapped, including text and comment nodes, not only elements.
        /// </summary>
        public IEnumerable Children {
            get {
                return new XmlConfigurationList(self.ChildNodes);
            }
        }

        XmlNode self;
        public override string ToString() {
            return ToString(self, 0).ToString();
        }
        /// <summary>
        /// Each node is written as one tab per depth level, then its Name, a colon and its Value,
        /// followed by its children. No line breaks are added, and elements add nothing after the
        /// colon because their Value is null.
        /// </summary>
        private static StringBuilder ToString(XmlNode n, int depth) {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < depth; i++)
                sb.Append('\t');
            sb.Append(n.Name);
            sb.Append(":");
            sb.Append(n.Value);
            foreach (XmlNode cn in n.ChildNodes)
                sb.Append(ToString(cn, depth + 1));
            return sb;
        }
    }
}
