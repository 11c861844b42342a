/*
 * Loads, runs and writes back the XFA packets of a form whose XFA entry is either an array of
 * title/stream pairs or a single stream wrapping all packets. Parse reads the wanted packets into
 * an XFAForm, collects every IStaticXFAFormField from the field tree, initializes each one,
 * indexes them by SOM address and raises the field-ready and form-ready events. Field events and
 * value changes are routed back to the field that raised them. Save gets fresh template and
 * datasets XML from the XFAForm and, inside a document transaction, replaces the matching packets
 * with new Flate streams, cancelling the transaction on failure. Lookups, resets and recalculation
 * all depend on the field list built by Parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.XFA;
using Mirilix.XFA.SOM;
using Mirilix.JavaScript;

namespace DradeZa.XFA.StaticXFA
{
    /// <summary>
    /// AcroForm subclass whose field factory overrides produce StaticXFA field types; its static
    /// XFA state is filled only by Parse and RunNamedScripts.
    /// </summary>
    internal class StaticXFAForm : AcroForm, IStaticXFAForm
    {
        /// <summary>
        /// Raised by OnFormEventTriggered, and only for events the loaded XFAForm reports as
        /// supported.
        /// </summary>
        public event EventHandler<FieldEventActivity> FormEventTriggered;

        public const string KEY_TYPE = "Type";

        /// <summary>
        /// Every IStaticXFAFormField found anywhere in the field tree, with each parent before its
        /// kids; null until Parse reaches FillXFAFields.
        /// </summary>
        private IList<IStaticXFAFormField> m_StaticXFAFormFields;
        private XFAForm m_xfaForm;
        /// <summary>
        /// Index from SOM address to field, built by LinkTheStaticXFAFields; the first field seen
        /// for an address wins, and fields without an address are left out.
        /// </summary>
        private Dictionary<SOMExpression, AcroFormField> m_sDictFields = new Dictionary<SOMExpression, AcroFormField>();
        /// <summary>
        /// Set only after every JavaScript named script has run without an exception, so
        /// RunNamedScripts does its work once; a failed run leaves it false and a later call starts
        /// over.
        /// </summary>
        private bool m_bHasTouchedNamedScripts;
        /// <summary>
        /// Maps each variable address to its script text; it is recreated on each run of
        /// RunNamedScripts, and GetVariable searches it by the name of the last part.
        /// </summary>
        private Dictionary<SOMExpression, string> m_dictVariables;

        string IStaticXFAForm.DataXML
        {
            get
            {
                // Any failure while serializing, including no XFAForm being loaded, is reported
                // silently and yields an empty string instead of an exception.
                try
                {
                    string templateXML = string.Empty;
                    string datasetsXML = string.Empty;
                    // XFAForm.Save produces both packets in one call; only the datasets XML is
                    // returned here.
                    GetXFAForm().Save(out templateXML, out datasetsXML);
                    return datasetsXML;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.ErrSilent(ex);
                    return string.Empty;
                }
            }
        }

        IEnumerable<IXFANamedScript> IStaticXFAForm.XFANamedScripts
        {
            get
            {
                return GetXFAForm().NamedScripts;
            }
        }

        internal XFAForm GetXFAForm()
        {
            return m_xfaForm;
        }

        private void SetXFAForm(XFAForm xfaForm)
        {
            m_xfaForm = xfaForm;
        }

        internal StaticXFAForm(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {

        }

        internal StaticXFAForm(Document pDoc)
            : base(pDoc)
        {

        }

        public override void Validate()
        {
            base.Validate();

            try
            {
                // A non-XFA form throws here, but the catch below reports it like any other
                // validation failure.
                if (!this.IsXFAFFrom)
                    throw new InvalidOperationException("Not an XFAF Form");

                PDFObject oXFA = m_oDoc.ovo(dzk["XFA"]);
                PDFArray oXFAArray = oXFA as PDFArray;

                if (oXFAArray != null)
                {
                    PDFStream pdfSecurity = null;

                    // The XFA array holds title/stream pairs, so even indexes are titles and the
                    // next odd index is the stream; for ["template", s1, "datasets", s2] the loop
                    // checks indexes 0 and 2. If several entries carry the security title, the
                    // last one wins.
                    for (int i = 0; i < oXFAArray.Length; i += 2)
                    {
                        if (oXFAArray[i] is PDFString && (oXFAArray[i] as PDFString).Value == KEY_XFA_PDFSECURITY)
                        {
                            pdfSecurity = m_oDoc.ovo(oXFAArray[i + 1]) as PDFStream;
                        }
                    }

                    // Check the DynamicRender Flags
                    if (m_oDoc.DocCatalog.NeedsRendering)
                    {
                        PDFUtil.Report.Msg("Processing Dynamic XFA Form");
                        // The catalog's rendering flag picks which update the security flags get;
                        // pdfSecurity is still null when no security packet was found.
                        m_oDoc.DocSecurityFlagsUpdated.UpdateFlagsForDynamicRender(m_oDoc, pdfSecurity);
                    }
                    else
                    {
                        PDFUtil.Report.Msg("Processing Static XFA Form");
                        m_oDoc.DocSecurityFlagsUpdated.UpdateFlagsForStaticRender(m_oDoc, pdfSecurity);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        public void RunNamedScripts()
        {
            if (m_bHasTouchedNamedScripts)
                return;

            if (GetXFAForm() == null)
                throw new InvalidOperationException();

            // clean
            m_dictVariables = new Dictionary<SOMExpression, string>();

            try
            {
                // visit variables
                foreach (var script in GetXFAForm().NamedScripts.Where(item => item.IsJavaScript))
                {
                    // Add throws on a repeated variable address; that exception, like any
                    // exception thrown while a script runs, is swallowed below and ends the loop
                    // with the flag still unset.
                    m_dictVariables.Add(script.VariableAddress, script.ScriptText);

                    JavaScriptContext jsCtx = m_oDoc.JavaScriptContext;
                    string resultString = string.Empty;
                    // Each script runs in the document's shared JavaScript context under an XFA
                    // event and is labelled with its full variable address; the result string is
                    // not used.
                    jsCtx.Run(new XFAJavaScriptEvent(EventTypeEnu.XFA), null, script.ScriptText, script.VariableAddress.ToString(), out resultString);
                    // Only the last part of the address becomes a global property name, and that
                    // is also the name GetVariable matches on.
                    jsCtx.JSXFA.DefineGlobalProperty(script.VariableAddress.LastPart.ToString());
                }
            }
            catch { return; }

            m_bHasTouchedNamedScripts = true;
        }

        internal override void Parse()
        {
            // The base AcroForm parse runs first; the XFA steps below read the Fields it exposes.
            base.Parse();

            // This check sits outside the try, so a non-XFA form makes Parse throw to its caller
            // instead of being reported.
            if (!IsXFAFFrom)
                throw new InvalidOperationException();

            // Make attempt not to parse dynamic xfa form
            if (m_oDoc.DocCatalog.NeedsRendering)
                return;

            try
            {
                Dictionary<string, string> dictXMLs = new Dictionary<string, string>();

                // In both layouts, only packets whose names appear in XFAForm.DOMStreamTitles are
                // kept.
                IList<string> sWantedParts = XFAForm.DOMStreamTitles.ToList();
                PDFObject pOXFAStreamsObj = m_oDoc.ovo(dzk["XFA"]);

                if (pOXFAStreamsObj is PDFArray)
                {
                    PDFArray pXFAStreams = pOXFAStreamsObj as PDFArray;

                    // Uses the same title/stream pairing as Validate; an entry whose title is not
                    // a string, or whose next item is not a stream, is skipped.
                    for (int i = 0; i < pXFAStreams.Length; i += 2)
                    {
                        if (pXFAStreams[i] is PDFString)
                        {
                            string sStreamTitle = (pXFAStreams[i] as PDFString).Value.ToString();
                            PDFStream pXFAStream = m_oDoc.ovo(pXFAStreams[i + 1]) as PDFStream;

                            if (pXFAStream != null)
                            {
                                using (StreamReader sr = new StreamReader(pXFAStream.DeCompress(this.m_oDoc)))
                                {
                                    // A repeated wanted title makes Add throw, and the outer catch
                                    // reports that as a parse failure.
                                    if (sWantedParts.Contains(sStreamTitle))
                                        dictXMLs.Add(sStreamTitle, sr.ReadToEnd());
                                }
                            }
                        }
                    }
                }
                else if (pOXFAStreamsObj is PDFStream) // try direct parse the pdfstream (XFA packets)
                {
                    PDFStream pXFAStream = pOXFAStreamsObj as PDFStream;
                    using (StreamReader sr = new StreamReader(pXFAStream.DeCompress(this.m_oDoc)))
                    {
                        string sFullXML = sr.ReadToEnd();
                        if (string.IsNullOrWhiteSpace(sFullXML))
                            throw new InvalidOperationException();

                        // In the single-stream layout the packets are the root's direct child
                        // elements, keyed by local name so their namespace does not matter; text
                        // and comment nodes between them are skipped.
                        XElement xEMain = XElement.Parse(sFullXML);
                        XNode xNIT = xEMain.FirstNode;

                        while (xNIT != null)
                        {
                            XElement xENew = xNIT as XElement;
                            if (xENew != null)
                            {
                                if (sWantedParts.Contains(xENew.Name.LocalName))
                                    dictXMLs.Add(xENew.Name.LocalName, xENew.ToString());
                            }
                            xNIT = xNIT.NextNode;
                        }
                    }
                }

                // Reached when neither layout yields a wanted packet, including when the XFA entry
                // is neither an array nor a stream.
                if (dictXMLs.Count == 0)
                    throw new Exception("Unable to find the XFA stream");

                SetXFAForm(new XFAForm(dictXMLs));

                // Initialize following XFA Fields
                m_StaticXFAFormFields = new List<IStaticXFAFormField>();
                // Order matters: fields must be collected before they are initialized, and the SOM
                // index is built last, after every field's Initialize has run.
                FillXFAFields(Fields);
                InitializeXFAFields();
                LinkTheStaticXFAFields();

                ((IStaticXFAForm)this).OnFormEventTriggered(FieldEventActivity.FormReady);
            }
            catch (Exception ex)
            {
                // Any failure after the non-XFA check is reported and swallowed, which can leave
                // the XFAForm set while the field list is only partly built or initialized.
                PDFUtil.Report.Err(ex.ToString(), "Failed to parse Static XFA file");
            }
        }

        #region Direct Fetch the Field

        /// <summary>
        /// Fetch the Static XFA fields
        /// </summary>
        private void LinkTheStaticXFAFields()
        {
            foreach (IStaticXFAFormField sField in m_StaticXFAFormFields)
            {
                if (sField.SOMAddress == null)
                    continue;

                // Fields that are not AcroFormField instances cannot go into the index and are
                // skipped.
                if (sField is AcroFormField && !m_sDictFields.ContainsKey(sField.SOMAddress))
                    m_sDictFields.Add(sField.SOMAddress,sField as AcroFormField);
            }
        }
        #endregion

        /// <summary>
        /// Create XRef for Form Static XFA writing
        /// </summary>
        /// <param name="sXML">XML</param>
        /// <returns>PDFXRefPtr</returns>
        private PDFXRefPtr CreateStreamXRef(string sXML)
        {
            // Writes the XML as a new Flate-compressed stream typed EmbeddedFile, registers it as
            // a new indirect object and returns a reference to it, which callers store in place of
            // the old packet.
            PDFStream myStream = new PDFStream();
            myStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);

            myStream[KEY_TYPE] = new PDFName("EmbeddedFile");

            // Encoding.UTF8.GetBytes emits no byte order mark, so the stream holds only the
            // encoded text.
            byte[] utf8Data = Encoding.UTF8.GetBytes(sXML);
            using (var inputStream = new MemoryStream(utf8Data))
            {
                myStream.Compress(m_oDoc, inputStream);
            }

            PDFXRef xref = m_oDoc.LoadXRef(myStream);
            return xref.GetXRefPtr();
        }


        /// <summary>
        /// Initialize XFA Fields
        /// </summary>
        private void InitializeXFAFields()
        {
            // A field whose Initialize throws is reported and gets no event handlers, because the
            // subscriptions follow Initialize inside the same try.
            foreach (IStaticXFAFormField sField in m_StaticXFAFormFields)
            {
                try
                {
                    sField.Initialize();
                    sField.FormFieldEventTriggered += StaticXFAForm_FormFieldEventTriggered;
                    sField.FormFieldValueChanged += StaticXFAForm_FormFieldValueChanged;
                }
                catch (Exception ex)
                {
                    DradeZa.Util.PDFUtil.Report.Err(ex, "Error happened while initializing the field");
                }
            }

            ((IStaticXFAForm)this).OnFormEventTriggered(FieldEventActivity.FieldReady);
        }

        /// <summary>
        /// Find StaticXFA Form Fields
        /// </summary>
        /// <param name="fieldCollection">AcroFormField Enumerable</param>
        private void FillXFAFields(IEnumerable<AcroFormField> fieldCollection)
        {
            // The recursion stops at any field whose Kids is null.
            if (fieldCollection == null)
                return;

            foreach (AcroFormField acroField in fieldCollection)
            {
                if (acroField is IStaticXFAFormField)
                {
                    m_StaticXFAFormFields.Add(acroField as IStaticXFAFormField);
                }

                // Kids are visited right after their parent, so for parent P with kids A and B the
                // order is P, A, A's kids, then B, counting only static XFA fields.
                FillXFAFields(acroField.Kids);
            }
        }

        /// <summary>
        /// Fetch the Form Field from the Address
        /// </summary>
        /// <param name="somAddress">SOM Address</param>
        /// <returns>AcroFormField Object</returns>
        public AcroFormField GetField(SOMExpression somAddress)
        {
            // Returns null for a null address or for one missing from the index, which covers
            // every call made before Parse has linked the fields.
            if (somAddress == null)
                return null;

            if (!m_sDictFields.ContainsKey(somAddress))
                return null;

            return m_sDictFields[somAddress];
        }


        /// <summary>
        /// Handle the form Field Event
        /// </summary>
        /// <param name="sender">Field that raised the event</param>
        /// <param name="fieldEventType">FieldEventActivity</param>
        private void StaticXFAForm_FormFieldEventTriggered(object sender, FieldEventActivity fieldEventType)
        {
            IStaticXFAFormField field = sender as IStaticXFAFormField;
            if (field == null)
                return;

            // The event is handed straight back to the field that raised it, so the form adds
            // nothing between a field's event and its own handling.
            field.ExecuteEvent(fieldEventType);
        }

        private void StaticXFAForm_FormFieldValueChanged(object sender, EventArgs e)
        {
            IStaticXFAFormField field = sender as IStaticXFAFormField;
            if (field == null)
                return;

            // A value change makes the changed field recalculate the fields that depend on it.
            field.CalculateDependentFields();
        }

        internal override void Save()
        {
            base.Save();

            // Tracks whether a transaction is open, so the catch cancels only a transaction this
            // method started.
            bool bXFATransaction = false;

            try
            {
                string templateXML = string.Empty;
                string datasetsXML = string.Empty;
                // Both packets are produced before the transaction starts, so a serialization
                // failure leaves nothing to cancel.
                GetXFAForm().Save(out templateXML, out datasetsXML);

                PDFObject oXFAStreamsObj = m_oDoc.ovo(dzk["XFA"]);
                m_oDoc.TransactionStart("*");
                bXFATransaction = true;

                if (oXFAStreamsObj is PDFArray)
                {
                    PDFArray pXFAStreams = oXFAStreamsObj as PDFArray;

                    m_oDoc.ValidateAndExecuteIfTransactionNotCancelled(pXFAStreams.PDFXRefPtrRoot);

                    if (pXFAStreams != null)
                    {
                        // Only the datasets and form entries are replaced, each with a fresh
                        // stream reference; other packets keep their old streams, and empty new
                        // XML leaves the old stream in place.
                        for (int i = 0; i < pXFAStreams.Length; i += 2)
                        {
                            if (pXFAStreams[i] is PDFString)
                            {
                                string sStreamTitle = (pXFAStreams[i] as PDFString).Value.ToString();

                                if (sStreamTitle == "datasets")
                                {
                                    if (!string.IsNullOrWhiteSpace(datasetsXML))
                                        pXFAStreams[i + 1] = this.CreateStreamXRef(datasetsXML);
                                }
                                else if (sStreamTitle == "form")
                                {
                                    // The template XML returned by XFAForm.Save is written into
                                    // the entry titled form.
                                    if (!string.IsNullOrWhiteSpace(templateXML))
                                        pXFAStreams[i + 1] = this.CreateStreamXRef(templateXML);
                                }
                            }
                        }
                    }
                }
                else if (oXFAStreamsObj is PDFStream) // try direct parse the pdfstream (XFA packets)
                {
                    PDFStream pXFAStream = oXFAStreamsObj as PDFStream;
                    // In the single-stream layout the rebuilt root is written back as a new
                    // stream in place of the old one.
                    using (StreamReader sr = new StreamReader(pXFAStream.DeCompress(this.m_oDoc)))
                    {
                        string sFullXML = sr.ReadToEnd();

                        XElement xEMain = XElement.Parse(sFullXML);
                        // Takes the first direct child with each local name, or null when there is
                        // none; ReBuildXFANode handles both cases.
                        XElement xEDatasets = xEMain.Elements().Where(a => a.Name.LocalName == "datasets").FirstOrDefault();
                        XElement xETemplates = xEMain.Elements().Where(a => a.Name.LocalName == "form").FirstOrDefault();

                        ReBuildXFANode(xEMain, xEDatasets, datasetsXML);
                        ReBuildXFANode(xEMain, xETemplates, templateXML);

                        m_oDoc.ValidateAndExecuteIfTransactionNotCancelled(dzk.PDFXRefPtrRoot);
                        // The whole rebuilt root replaces the XFA entry itself, because this
                        // layout has no per-packet slots.
                        dzk["XFA"] = this.CreateStreamXRef(xEMain.ToString());
                    }
                }
                else
                    throw new NotSupportedException("Only XFA streams of type PDFArray and PDFStream are supported.");

                m_oDoc.TransactionEnd();
                bXFATransaction = false;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                
                // The transaction is cancelled only when it was opened here; a failure before
                // TransactionStart leaves nothing to undo.
                if (bXFATransaction)
                    m_oDoc.TransactionCancel(true);
            }
        }
        /// <summary>
        /// When the node is missing, a non-empty value is appended as a new child. When it exists,
        /// empty text clears its content and attributes but keeps the element, while other text
        /// removes it and appends the parsed replacement at the end of the root, so children
        /// template, datasets, config become template, config, datasets.
        /// </summary>
        private void ReBuildXFANode(XElement root, XElement node, string newValue)
        {
            if (node == null)
            {
                if (!string.IsNullOrWhiteSpace(newValue))
                    root.Add(XElement.Parse(newValue));
            }
            else
            {
                if (string.IsNullOrWhiteSpace(newValue))
                    node.RemoveAll();
                else
                {
                    node.Remove();
                    root.Add(XElement.Parse(newValue));
                }
            }
        }

        internal override AcroFormField CreateAcroFormField(Document pDoc, PDFTypes.PDFDictionary pDict, AcroFormField pParent,
            AcroFormField.FormFieldFlagsEnum flags)
        {
            // Each factory override builds the StaticXFA class for its field kind and passes this
            // form as the owner.
            return new StaticXFAFormField(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldButtonCheckBox CreateAcroFormFieldButtonCheckBox(Document pDoc, PDFTypes.PDFDictionary pDict,
            AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new StaticXFAFormButtonCheckBoxField(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldButtonPushbutton CreateAcroFormFieldButtonPushbutton(Document pDoc, PDFTypes.PDFDictionary pDict,
            AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new StaticXFAFormButtonPushbuttonField(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldChoiceComboBox CreateAcroFormFieldChoiceComboBox(Document pDoc, PDFTypes.PDFDictionary pDict,
            AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new StaticXFAFormChoiceComboBoxField(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldChoiceListBox CreateAcroFormFieldChoiceListBox(Document pDoc, PDFTypes.PDFDictionary pDict,
            AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new StaticXFAFormChoiceListBoxField(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldText CreateAcroFormFieldText(Document pDoc, PDFTypes.PDFDictionary pDict,
            AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new StaticXFAFormTextField(pDoc, this, pDict, pParent, flags);
        }

        IEnumerable<IStaticXFAFormField> IStaticXFAForm.StaticXFAFormFields
        {
            get
            {
                // Null until Parse has collected the fields.
                return m_StaticXFAFormFields;
            }
        }

        IStaticXFAFormField IStaticXFAForm.GetField(string fieldName)
        {
            // An exact SOM match returns at once; otherwise the first field whose full-name text
            // contains fieldName is kept. For fieldName City with fields form1.Home.City and
            // form1.Work.City, the first is returned unless some field's expression compares equal
            // to City.
            SOMExpression fieldSOMExpression = new SOMExpression(fieldName);
            IStaticXFAFormField partialMatch = null;

            foreach (var sField in m_StaticXFAFormFields)
            {
                SOMExpression arg = new SOMExpression((sField as AcroFormField).NameFull);

                if (arg == fieldSOMExpression)
                    return sField;
                else if (partialMatch == null && arg.RawExpressionText.Contains(fieldName))
                    partialMatch = sField;
            }

            return partialMatch;
        }

        SOMExpression IStaticXFAForm.GetVariable(string variableName)
        {
            foreach (var kvp in m_dictVariables)
            {
                // Matches only on the single name of the last part of the address, so the first
                // variable with that name wins.
                if (kvp.Key.LastPart.PartSingleName == variableName)
                    return kvp.Key;
            }

            return null;
        }

        void IStaticXFAForm.OnFormEventTriggered(FieldEventActivity fieldEventActivity)
        {
            // No event is raised before an XFAForm is loaded, or for events the form does not
            // support.
            if (GetXFAForm() == null)
                return;

            if (!GetXFAForm().SupportsEvent(fieldEventActivity))
                return;

            if (FormEventTriggered != null)
                FormEventTriggered(this, fieldEventActivity);
        }

        void IStaticXFAForm.Recalculate()
        {
            if (m_StaticXFAFormFields == null)
                return;

            // Each field calculates in list order; a failing field is reported and the remaining
            // fields still run.
            foreach (var sField in m_StaticXFAFormFields)
            {
                try
                {
                    sField.Calculate();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "Error happened while calculating the field");
                }
            }
        }

        void IStaticXFAForm.Reset(SOMExpression fieldAddress)
        {
            if (fieldAddress == null || m_StaticXFAFormFields == null)
                return;

            foreach (var staticField in m_StaticXFAFormFields)
            {
                try
                {
                    // Only fields whose SOM address compares equal to fieldAddress are reset, and
                    // several fields may share one address.
                    if (staticField.SOMAddress == fieldAddress)
                        staticField.Reset();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "Error happened while resetting the field");
                }
            }
        }

        void IStaticXFAForm.Reset()
        {
            if (m_StaticXFAFormFields == null)
                return;

            // Every field is reset in list order; a failing field is reported without stopping the
            // rest.
            foreach (var staticField in m_StaticXFAFormFields)
            {
                try
                {
                    staticField.Reset();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "Error happened while resetting the field");
                }
            }
        }
    }
}
