/*
 * Collects loaded documents and exports the values of their form fields to one CSV or XML file,
 * chosen by the file extension. Both exporters first build a sorted union of field names across
 * all documents. They then walk the documents in the order added, look each name up in that
 * document's form, and turn the field into text through GetFieldValue. Documents without a form
 * are skipped. With more than one document, each row or block is labelled with that document's
 * file name.
 */
namespace DradeZa.Forms
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    using DradeZa.Util;

    using Application = System.Windows.Forms.Application;
    using IoPath = System.IO.Path;

    public class FormData
    {
        #region Member Vars

        private List<Document> fDocuments;

        #endregion

        #region Constructors

        public FormData()
        {
            this.fDocuments = new List<Document>();
        }

        #endregion

        #region Documents

        public void AddDocument(Document pDocument)
        {
            this.fDocuments.Add(pDocument);
        }

        #endregion

        #region Export

        /// <summary>
        /// Returns false when no documents were added, when the extension is neither .csv nor .xml,
        /// or when an exception is thrown. On an exception the error is reported and its message is
        /// shown as the status of pDocuments, which is used for nothing else.
        /// </summary>
        public bool Export(Documents pDocuments, string pFileName)
        {
            try
            {
                if (this.fDocuments.Count == 0)
                {
                    return false;
                }

                // The extension is compared in lower case, so a name ending in .CSV also takes the
                // CSV path.
                string ext = IoPath.GetExtension(pFileName).ToLower();

                switch (ext)
                {
                    case ".csv":
                        return this.ExportCsv(pFileName);
                    case ".xml":
                        return this.ExportXml(pFileName);
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                pDocuments.SetDocumentStatusMessage(exc.Message);
            }

            return false;
        }

        #endregion

        #region CSV

        private bool ExportCsv(string pFileName)
        {
            var fields = this.GetAllFieldNames();
            if (fields.Count == 0)
            {
                return false;
            }

            // With several documents an extra first column holds the file name, and the header
            // gets an empty cell above it.
            bool multipleDocs = this.fDocuments.Count > 1;

            var stream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            var writer = new StreamWriter(stream);

            if (multipleDocs)
            {
                fields.Insert(0, ""); // Adjust for 'file name' column
            }

            this.WriteLineCsv(writer, fields);

            foreach (var doc in this.fDocuments)
            {
                var acroform = doc.DocCatalog.AcroForm;
                // A document with no form writes no row at all, so there can be fewer rows than
                // documents.
                if (acroform == null)
                {
                    continue;
                }

                List<string> data = new List<string>();
                if (multipleDocs)
                {
                    data.Add(IoPath.GetFileName(doc.FileName));
                }

                int startOfFields = multipleDocs ? 1 : 0;
                for (int i = startOfFields; i < fields.Count; i++)
                {
                    var fullName = fields[i];
                    // A name taken from another document may be absent here; a null field matches
                    // no type test in GetFieldValue and yields an empty cell.
                    var field = acroform.GetField(fullName);
                    string value = this.GetFieldValue(field);
                    data.Add(value);
                }

                this.WriteLineCsv(writer, data);
            }

            writer.Close();

            return true;
        }

        private void WriteLineCsv(StreamWriter pWriter, List<string> pValues)
        {
            int count = pValues.Count;
            if (count == 0)
            {
                return;
            }

            // Non-empty values are quoted with inner quotes doubled; empty or null values leave
            // nothing between the separators. Example with a comma separator: a, empty and say
            // "hi" give "a",,"say ""hi""".
            for (int i = 0; i < count; i++)
            {
                string value = pValues[i];
                if (!string.IsNullOrEmpty(value))
                {
                    pWriter.Write('"');
                    pWriter.Write(this.EscapeCsvValue(value));
                    pWriter.Write('"');
                }

                if (i < count - 1)
                {
                    // The separator follows the current culture's list separator, so the file may
                    // use ; instead of , depending on the system settings.
                    pWriter.Write(Application.CurrentCulture.TextInfo.ListSeparator);
                }
            }

            pWriter.Write("\r\n");
        }

        private string EscapeCsvValue(string pValue)
        {
            var builder = new StringBuilder();
            foreach (char c in pValue)
            {
                if (c == '"')
                {
                    builder.Append("\"\"");
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        #endregion

        #region XML

        private bool ExportXml(string pFileName)
        {
            var fields = this.GetAllFieldNames();
            if (fields.Count == 0)
            {
                return false;
            }

            bool multipleDocs = this.fDocuments.Count > 1;

            var stream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            var writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 2;
            writer.WriteStartDocument();

            // A single document's fields element serves as the document root; several documents
            // need the Data wrapper so the XML keeps one root.
            if (multipleDocs)
            {
                writer.WriteStartElement("Data");
            }

            foreach (var doc in this.fDocuments)
            {
                var acroform = doc.DocCatalog.AcroForm;
                if (acroform == null)
                {
                    continue;
                }

                if (multipleDocs)
                {
                    writer.WriteComment(IoPath.GetFileName(doc.FileName));
                }

                writer.WriteStartElement("fields"); // xfdf spec says 'fields' element

                // Maps names that cannot serve as element names to a replacement. Names with &, <
                // or > become field; names with spaces lose their spaces, or become field if
                // nothing is left. Names in the list are unique, so Add never meets a duplicate
                // key.
                Dictionary<string, string>    fieldsWithNamedNodes = new Dictionary<string, string>();
                foreach (var field in fields)
                {
                    bool needNode = false;
                    bool isSpace = false;
                    foreach (char c in field)
                    {
                        switch (c)
                        {
                            case '=': // equals
                                continue;
                            case ' ': // space
                                isSpace = true;
                                continue;
                            case '&':
                            case '<':
                            case '>':
                                needNode = true;
                                continue;
                        }
                    }

                    if (needNode || isSpace)
                    {
                        string xmlNodeName = null;
                        if (needNode)
                        {
                            xmlNodeName = "field";
                        }
                        else
                        {
                            xmlNodeName = field.Replace(" ",string.Empty);
                            if (string.IsNullOrEmpty(xmlNodeName))
                            {
                                xmlNodeName = "field";
                            }
                        }

                        fieldsWithNamedNodes.Add(field, xmlNodeName);
                    }
                }

                if (fieldsWithNamedNodes.Count > 0)
                {
                    // The namespace is declared on the fields element, which must happen before
                    // any child is written. It is declared only when some replacement name will
                    // need the xfdf:original attribute.
                    writer.WriteAttributeString("xmlns", "xfdf", null, "http://ns.adobe.com/xfdf-transition/");
                }

                foreach (var field in fields)
                {
                    var acroField = acroform.GetField(field);
                    string value = this.GetFieldValue(acroField);

                    // Fields with an empty value are left out of the XML.
                    if (!string.IsNullOrEmpty(value))
                    {
                        string modified;
                        if (fieldsWithNamedNodes.TryGetValue(field, out modified))
                        {
                            writer.WriteStartElement(modified);
                            writer.WriteAttributeString("xfdf", "original", "http://ns.adobe.com/xfdf-transition/", field);
                            writer.WriteString(value);
                            writer.WriteEndElement();
                        }
                        else
                        {
                            try
                            {
                                // VerifyName throws XmlException for names that are not valid XML
                                // names, such as one starting with a digit; those fall back to a
                                // field element that carries the original name.
                                System.Xml.XmlConvert.VerifyName(field);
                                writer.WriteElementString(field, value);
                            }
                            catch(System.Xml.XmlException)
                            {
                                writer.WriteStartElement("field");
                                writer.WriteAttributeString("xfdf", "original", "http://ns.adobe.com/xfdf-transition/", field);
                                writer.WriteString(value);
                                writer.WriteEndElement();
                            }
                        }
                    }
                }

                writer.WriteEndElement(); // fields
            }

            if (multipleDocs)
            {
                writer.WriteEndElement(); // Data
            }

            writer.WriteEndDocument();
            writer.Close();

            return true;
        }

        #endregion

        #region Helper

        private List<string> GetAllFieldNames()
        {
            // Because forms can be different, we will build the list of all
            // field names from all docs, and use that list for everything.
            // This will cause 'properties' to be considered 'unique' (and
            // may cause other issues where the same text is used in different
            // contexts) but we will live with those issues.

            List<string> names = new List<string>();

            foreach (var doc in this.fDocuments)
            {
                var acroform = doc.DocCatalog.AcroForm;
                if (acroform == null)
                {
                    continue;
                }

                foreach (AcroFormField field in acroform)
                {
                    // Signature fields are never exported.
                    if (field is AcroFormFieldSignature)
                    {
                        continue;
                    }

                    string fieldName = field.NameFull;

                    if (!names.Contains(fieldName))
                    {
                        names.Add(fieldName);
                    }
                }
            }

            // Sorting with the default string comparer fixes the column order of the CSV and the
            // element order of the XML.
            names.Sort();

            return names;
        }

        /// <summary>
        /// Only text, combo box, list box and check box fields give a value. Password text fields,
        /// every other field type, and null all give an empty string.
        /// </summary>
        private string GetFieldValue(AcroFormField pField)
        {
            string value = "";
            if (pField is AcroFormFieldText)
            {
                var f = pField as AcroFormFieldText;
                if (!f.Password)
                {
                    value = f.Value;
                }
            }
            else if (pField is AcroFormFieldChoiceComboBox)
            {
                value = (pField as AcroFormFieldChoiceComboBox).GetText(true);
            }
            else if (pField is AcroFormFieldChoiceListBox)
            {
                var f = pField as AcroFormFieldChoiceListBox;
                var indices = f.SelectedIndices;
                int num = indices.Count;
                if (num > 0)
                {
                    var qualifier = new StringBuilder();
                    // Selected option values are joined with no separator, so selections A and B
                    // yield AB.
                    foreach (int index in indices)
                    {
                        qualifier.Append(f.Options[index].Value);
                    }
                    value = qualifier.ToString();
                }
            }
            else if (pField is AcroFormFieldButtonCheckBox)
            {
                value = (pField as AcroFormFieldButtonCheckBox).Value;
            }

            return value;
        }

        #endregion
    }
}
