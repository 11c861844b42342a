using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.FDF;
using DradeZa.Util;

namespace DradeZa.Forms
{
    /// <summary>
    /// Represents exportable form data.
    /// </summary>
    public class FormData
    {
        private List<FormRecord> _formRecords;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormData"/> class.
        /// </summary>
        public FormData()
        {
            _formRecords = new List<FormRecord>();
        }

        /// <summary>
        /// Adds a document to the collection.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        public void AddDocument(Document pDocument)
        {
            _formRecords.Add(new FormRecord(pDocument));
        }

        /// <summary>
        /// Adds a document to the collection.
        /// </summary>
        /// <param name="pFDFDocument">The document.</param>
        public void AddDocument(FDFDocument pFDFDocument)
        {
            _formRecords.Add(new FormRecord(pFDFDocument));
        }

        /// <summary>
        /// Exports to the form data.
        /// </summary>
        /// <param name="pDocuments">The documents.</param>
        /// <param name="pFileName">Name of the file.</param>
        public bool Export(Documents pDocuments, String pFileName)
        {
            try
            {
                if (_formRecords.Count == 0)
                    return false;

                String ext = Path.GetExtension(pFileName).ToLower();
                switch (ext)
                {
                    case ".csv":
                        return ExportCSV(pFileName);

                    case ".xml":
                        return ExportXML(pFileName);

                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                pDocuments.DoError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Exports to the document with a CSV export file.
        /// </summary>
        /// <param name="pFileName">The CSV filename.</param>
        private bool ExportCSV(String pFileName)
        {
            IList<String> names = GetFieldNames();
            if (names.Count == 0)
                return false;

            // The empty first header is the column for the file name. It is removed again so that
            // names stays in step with the values returned per record.
            names.Insert(0, string.Empty); //we need an empty space as a placeholder for the key (filename).

            CsvSerializer serializer = new CsvSerializer(",", names);
            names.RemoveAt(0); //remove the extra name placeholder so we don't break the count.

            foreach (FormRecord record in _formRecords)
            {
                IList<IList<string>> values = record.GetFieldValues(names);
                // A record is written only when it returns one list per name. A record without a
                // catalog form returns none and is skipped.
                if (values.Count == names.Count)
                {
                    List<String> stringList = new List<string>();
                    //add the file name instead of the key as this will be more obvious to the customer.
                    stringList.Add(Path.GetFileName(record.FilePath));

                    foreach (IList<String> l in values)
                    {
                        StringBuilder builder = new StringBuilder();
                        // The values of a multi-value field are joined with no separator.
                        foreach (String s in l)
                        {
                            builder.Append(s);
                        }

                        stringList.Add(builder.ToString());
                    }

                    serializer.SerializeToCsv(stringList);
                }
            }

            serializer.ExportToFile(pFileName);
            return true;
        }

        /// <summary>
        /// Exports to the document with a XML export file.
        /// </summary>
        /// <param name="pFileName">The XML filename.</param>
        private bool ExportXML(String pFileName)
        {
            const String ROOT = "Data";
            using (Stream stream =
                UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false).OpenFile(
                    BBFileMode.Create, BBFileAccess.ReadWrite, BBFileShare.Read))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = UTF8Encoding.UTF8;
                settings.Indent = true;
                settings.CloseOutput = true;
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(ROOT);
                    foreach (FormRecord record in _formRecords)
                    {
                        writer.WriteComment(Path.GetFileName(record.FilePath));

                        writer.WriteStartElement("fields");

                        bool useXFA = false;
                        // The first pass only decides whether any key is not a valid XML name. The
                        // namespace must be declared on <fields> before any child uses the xfdf
                        // prefix.
                        foreach (KeyValuePair<string, IList<string>> item in record)
                        {
                            String itemKey = item.Key;

                            try
                            {
                                itemKey = Regex.Unescape(itemKey);

                                XmlConvert.VerifyName(itemKey);
                            }
                            catch (XmlException)
                            {
                                useXFA = true;
                            }
                        }

                        if (useXFA)
                        {
                            writer.WriteAttributeString("xmlns", "xfdf", null, "http://ns.adobe.com/xfdf-transition/");
                        }

                        foreach (KeyValuePair<String, IList<String>> item in record)
                        {
                            // Remove whitespace, because Xml tags and attribute names, among other things, are not allowed to have spaces in them.
                            String itemKey = Regex.Unescape(item.Key.Replace(" ", string.Empty));


                            IList<string> values = item.Value;

                            try
                            {
                                // A key that is not a valid XML name falls back to <field
                                // xfdf:original="key">.
                                writer.WriteStartElement(XmlConvert.VerifyName(itemKey));
                            }
                            catch (XmlException)
                            {
                                writer.WriteStartElement("field");
                                writer.WriteAttributeString("xfdf", "original", "http://ns.adobe.com/xfdf-transition/", itemKey);
                            }

                            // A single value is written as text, several as <value> children, and
                            // an empty list as an empty element.
                            if (values.Count == 1)
                            {
                                writer.WriteString(values[0]);
                            }
                            else if (values.Count > 1)
                            {
                                foreach (string s in values)
                                {
                                    writer.WriteStartElement("value");
                                    writer.WriteString(s);
                                    writer.WriteEndElement();
                                }
                            }

                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }

            return true;
        }

        private IList<String> GetFieldNames()
        {
            // The set removes names shared across forms, but the column order it produces is not
            // defined.
            HashSet<string> set = new HashSet<string>();
            foreach (FormRecord record in _formRecords)
            {
                set.UnionWith(record.GetFieldNames());
            }

            return set.ToList();
        }
    }

    internal static class FormFactory
    {
        //Create form from a document
        internal static AcroForm CreateForm(Document pDoc)
        {
            if (pDoc == null)
            {
                throw new ArgumentNullException("pDoc");
            }

            AcroForm form = new AcroForm(pDoc);
            form.Parse();

            // XFA forms are rejected here, so this factory gives back only AcroForms.
            if (form.IsXFAForm)
            {
                throw new InvalidOperationException();
            }

            return form;
        }

        //Create form from a dictionary
        internal static AcroForm CreateForm(Document pDoc, PDFTypes.PDFDictionary pDic)
        {
            if (pDoc == null)
            {
                throw new ArgumentNullException("pDoc");
            }

            if (pDic == null)
            {
                throw new ArgumentNullException("pDic");
            }

            AcroForm form = null;
            if (pDic.ContainsKey("XFA"))
            {
                // A dictionary with an XFA entry becomes an XFA form only when that preference is
                // set. Otherwise it is parsed as an AcroForm.
                if (APreferences.Keg.ParseAsXFA)
                {
                    form = new Forms.XFA.PDFXFAForm(pDoc, pDic, pDoc.DocCatalog.NeedsRendering);
                }
                else
                {
                    form = new AcroForm(pDoc, pDic);
                }
            }
            else
            {
                form = new AcroForm(pDoc, pDic);
            }

            return form;
        }
    }

    /// <summary>
    /// Represents form data for an individual form, as well as the path of the document reporting the data.
    /// </summary>
    internal class FormRecord : IEnumerable
    {
        private Document _doc;
        private FDFDocument _FDFdoc;
        private IDictionary<string, IList<string>> _fields;

        public FormRecord(Document pDoc)
        {
            // A document without a catalog or AcroForm leaves _doc null, so _fields stays null and
            // the record reports zero fields.
            _doc = (pDoc == null || pDoc.DocCatalog == null || pDoc.DocCatalog.AcroForm == null) ? null : pDoc;
            if (_doc != null)
            {
                _fields = pDoc.DocCatalog.AcroForm.GetFieldsData();
            }
        }

        public FormRecord(FDFDocument pFDFdoc)
        {
            _FDFdoc = pFDFdoc;
            _fields = _FDFdoc.GetFieldsData();
        }

        /// <summary>
        /// Count of the number of form fields in the associated record.
        /// </summary>
        public int Count
        {
            get
            {
                if (_fields != null)
                {
                    return _fields.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a standard PDF document.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a document; otherwise, <c>false</c>.
        /// </value>
        public bool IsDocument
        {
            get
            {
                return _doc != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is an FDF document.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a document; otherwise, <c>false</c>.
        /// </value>
        public bool IsFDFDocument
        {
            get
            {
                return _FDFdoc != null;
            }
        }

        public string FilePath
        {
            get
            {
                if (IsDocument)
                {
                    return _doc.FileName;
                }
                else if (IsFDFDocument)
                {
                    return _FDFdoc.FileName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the name of the fields.
        /// </summary>
        public IList<String> GetFieldNames()
        {
            if (IsDocument || IsFDFDocument)
            {
                return _fields.Keys.ToList();
            }

            return new List<string>();
        }

        public IList<IList<string>> GetFieldValues(IList<string> pFieldNames)
        {
            List<IList<String>> list = new List<IList<string>>();
            if (IsDocument || IsFDFDocument)
            {
                foreach (String name in pFieldNames)
                {
                    IList<String> value;
                    // A missing field yields an empty list, so the result always has one entry per
                    // requested name.
                    _fields.TryGetValue(name, out value);
                    if (value == null)
                    {
                        value = new List<string>();
                    }
                    list.Add(value);
                }
            }

            return list;
        }

        public IEnumerator GetEnumerator()
        {
            if (_fields != null)
            {
                return _fields.GetEnumerator();
            }

            // An empty enumerator lets ExportXML loop over records that hold no fields.
            return Enumerable.Empty<KeyValuePair<string, IList<string>>>().GetEnumerator();
        }
    }
}
