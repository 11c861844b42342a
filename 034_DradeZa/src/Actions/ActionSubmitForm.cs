/*
 * Builds, reads and runs a form-submission action held in a PDF dictionary. Edit and CreateAction
 * write a target URL, an optional list of field names and an integer of option bits into the
 * dictionary, and Execute reads them back to choose a send format. Execute first applies the
 * open-action URL warning, the required-field check and a check that a target exists. It then
 * resolves the target into m_oPDFFileSpec, which the FDF, HTML and PDF helpers read, so those
 * helpers must only run from Execute. Payloads go to the owning document collection as a POST or
 * GET, while mailto targets go through SubmitMail as an e-mail with a temporary file attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.IO;

namespace DradeZa.Actions
{
    /// <summary>
    /// State lives in the inherited dictionary, document and added flag; the field-name list
    /// written under KEY_FIELDS is read back through GetFieldNamesLimitList when submitting.
    /// </summary>
    public class ActionSubmitForm : ActionFormFields
    {
        /// <summary>
        /// Key holding the submit target, written as a URL file specification and read back through
        /// PDFFileSpec.
        /// </summary>
        private const string KEY_F = "F";

        /// <summary>
        /// Bit values stored as one integer under the Flags key; bit 12 is unused, so EmbedForm is
        /// 1 &lt;&lt; 13 = 8192. Example: Exclude, GetMethod and SubmitPDF together store 1 + 8 +
        /// 256 = 265.
        /// </summary>
        [Flags]
        public enum SubmitFlags
        {
            /// <summary>
            /// No format bit means FDF is sent, which is why the FDF choices below OR in NONE and
            /// leave the value unchanged.
            /// </summary>
            NONE = 0,
            Exclude = 1 << 0,
            IncludeNoValueFields = 1 << 1,
            ExportFormat = 1 << 2,
            GetMethod = 1 << 3,
            SubmitCoordinates = 1 << 4,
            XFDF = 1 << 5,
            IncludeAppendSave = 1 << 6,
            IncludeAnnotations = 1 << 7,
            SubmitPDF = 1 << 8,
            CanonicalFormat = 1 << 9,
            ExclNonUserAnnots = 1 << 10,
            ExclFKey = 1 << 11,
            EmbedForm = 1 << 13,
        }

        private const string KEY_FLAGS = "Flags";

        // The m_dict["F"] could contain a MAILTO string never translated to PDF string. For these cases,
        // use an Assistant member to do the job
        private PDFFileSpec m_oPDFFileSpec;

        /// <summary>
        /// Send format picked in Execute. PDF is tested first, then HTML, then XFDF, so flags with
        /// both ExportFormat and SubmitPDF send PDF.
        /// </summary>
        private enum SubmitFormat { FDF, HTML, XFDF, PDF };

        /// <summary>
        /// Edit an existing SubmitForm Action
        /// </summary>
        /// <param name="pURL">URL to submit form to</param>
        /// <param name="pFields">List of fully qualified Field Names to submit</param>
        /// <param name="pbExclude">True if the list of Field names is for exclusion, otherwise its a list 
        /// of Fields to include in the Submit</param>
        /// <param name="psSubmitAs">Specifies the submit type</param>
        /// <param name="pbFDF">Submit as FDF</param>
        /// <param name="pbEmpty">Empty fields should be included in the submission</param>
        /// <param name="pbGet">Send using method GET</param>
        /// <param name="pbAnnotations">Include Annotations</param>
        /// <param name="pbHTML">Submit in HTML format</param>
        /// <param name="pbXFDF">Submit in XFDF format</param>
        /// <param name="pbIncrChanges">Include Incremental changes</param>
        /// <param name="pbPDF">Submit in PDF format</param>
        /// <param name="pbCanonical">Submit in Canonical format</param>
        /// <param name="pbExclNonUserAnnots">Exclude non user annotations</param>
        /// <param name="pbExclFKey">Exclude F Key</param>
        /// <param name="pbEmbedForm">Embed form</param>
        public void Edit(string pURL, List<string> pFields, bool pbExclude, string psSubmitAs, bool pbFDF, bool pbEmpty, bool pbGet,
            bool pbAnnotations, bool pbHTML, bool pbXFDF, bool pbIncrChanges, bool pbPDF, bool pbCanonical, bool pbExclNonUserAnnots,
            bool pbExclFKey, bool pbEmbedForm)
        {
            // An action already in the document is registered for editing through its
            // cross-reference pointer before the dictionary changes; a new action is added only at
            // the end of this method.
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDoc.Edit(m_oDict);

            // Replaces any earlier target with the new URL.
            m_oDict["F"] = PDFFileSpec.CreateURLDict(pURL);

            // A null list leaves any stored field list in place, while an empty list writes an
            // empty array.
            if (pFields != null)
            {
                var fieldsArray = new PDFArray();

                foreach (var field in pFields)
                {
                    fieldsArray.Add(new PDFString(field));
                }

                m_oDict[KEY_FIELDS] = fieldsArray;
            }

            // Build the Submit flags
            SubmitFlags eSubmitFlags = SubmitFlags.NONE;
            if (pbExclude) { eSubmitFlags |= SubmitFlags.Exclude; }

            // With no submit-as name, the legacy booleans choose one format in the priority XFDF,
            // PDF, HTML, FDF; e.g. pbPDF and pbHTML both true adds only SubmitPDF (256).
            if (string.IsNullOrEmpty(psSubmitAs))
            {
                // Support Old Flags
                if (pbXFDF) { eSubmitFlags |= SubmitFlags.XFDF; }
                else if (pbPDF) { eSubmitFlags |= SubmitFlags.SubmitPDF; }
                else if (pbHTML) { eSubmitFlags |= SubmitFlags.ExportFormat; }
                else if (pbFDF) { eSubmitFlags |= SubmitFlags.NONE; }
            }
            else
            {
                // Names match case-sensitively; any other name adds no format bit, so Execute
                // later treats the action as FDF.
                switch (psSubmitAs)
                {
                    case "FDF": eSubmitFlags |= SubmitFlags.NONE; break;
                    case "HTML": eSubmitFlags |= SubmitFlags.ExportFormat; break;
                    case "XFDF": eSubmitFlags |= SubmitFlags.XFDF; break;
                    case "PDF": eSubmitFlags |= SubmitFlags.SubmitPDF; break;
                }
            }

            // The remaining options are independent bits, OR-ed in whatever format was chosen
            // above.
            if (pbEmpty) { eSubmitFlags |= SubmitFlags.IncludeNoValueFields; }
            if (pbGet) { eSubmitFlags |= SubmitFlags.GetMethod; }
            if (pbAnnotations) { eSubmitFlags |= SubmitFlags.IncludeAnnotations; }
            if (pbIncrChanges) { eSubmitFlags |= SubmitFlags.IncludeAppendSave; }
            if (pbCanonical) { eSubmitFlags |= SubmitFlags.CanonicalFormat; }
            if (pbExclNonUserAnnots) { eSubmitFlags |= SubmitFlags.ExclNonUserAnnots; }
            if (pbExclFKey) { eSubmitFlags |= SubmitFlags.ExclFKey; }
            if (pbEmbedForm) { eSubmitFlags |= SubmitFlags.EmbedForm; }

            // Example: psSubmitAs "HTML" with pbEmpty and pbGet stores 4 + 2 + 8 = 14, which
            // Execute reads back as HTML sent by GET.
            m_oDict[KEY_FLAGS] = new PDFNumberInt((int)eSubmitFlags);

            // Add to the PDF
            if (!m_bAdded)
            {
                // Only the first Edit adds the dictionary; later calls only mark it edited, as at
                // the top of the method.
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Builds a dictionary for a new action without adding it to the document; the returned
        /// object starts with m_bAdded false, so its first Edit adds it. No Exclude bit is set
        /// here, and with an empty psSubmitAs the booleans choose PDF when pbPDF is set and FDF
        /// otherwise.
        /// </summary>
        public static ActionSubmitForm CreateAction(Document pDoc, string pURL, List<string> pFields, string psSubmitAs, bool pbFDF,
            bool pbEmpty, bool pbGet, bool pbAnnotations, bool pbXML, bool pbIncrChanges, bool pbPDF, bool pbCanonical,
            bool pbExclNonUserAnnots, bool pbExclFKey, bool pbEmbedForm, bool pbInclNMKey, string psCharset, string psPermID,
            string psInstID)
        {
            // Build the base dictionary
            var pdictResult = new PDFDictionary();
            pdictResult[KEY_S] = new PDFName(KEY_SUBMITFORM, false);
            pdictResult[KEY_F] = PDFFileSpec.CreateURLDict(pURL);

            // Build the fields
            if (pFields != null)
            {
                var pdFields = new PDFArray();
                foreach (string sField in pFields)
                {
                    pdFields.Add(new PDFString(sField));
                }
                pdictResult[KEY_FIELDS] = pdFields;
            }

            // Build the Submit flags
            SubmitFlags eSubmitFlags = SubmitFlags.NONE; // we will OR flags together
            if (string.IsNullOrEmpty(psSubmitAs))
            {
                // We will compute the flags from the old flags
                if (pbPDF) { eSubmitFlags |= SubmitFlags.SubmitPDF; }
                else if (pbXML) { eSubmitFlags |= SubmitFlags.NONE; }
                else if (pbFDF) { eSubmitFlags |= SubmitFlags.NONE; }
            }
            else
            {
                switch (psSubmitAs)
                {
                    case "FDF": eSubmitFlags |= SubmitFlags.NONE; break;
                    case "HTML": eSubmitFlags |= SubmitFlags.ExportFormat; break;
                    case "PDF": eSubmitFlags |= SubmitFlags.SubmitPDF; break;
                }
            }
            if (pbEmpty) { eSubmitFlags |= SubmitFlags.IncludeNoValueFields; }
            if (pbGet) { eSubmitFlags |= SubmitFlags.GetMethod; }
            if (pbAnnotations) { eSubmitFlags |= SubmitFlags.IncludeAnnotations; }
            if (pbIncrChanges) { eSubmitFlags |= SubmitFlags.IncludeAppendSave; }
            if (pbCanonical) { eSubmitFlags |= SubmitFlags.CanonicalFormat; }
            if (pbExclNonUserAnnots) { eSubmitFlags |= SubmitFlags.ExclNonUserAnnots; }
            if (pbExclFKey) { eSubmitFlags |= SubmitFlags.ExclFKey; }
            if (pbEmbedForm) { eSubmitFlags |= SubmitFlags.EmbedForm; }

            pdictResult[KEY_FLAGS] = new PDFNumberInt((int)eSubmitFlags);

            //
            // DEPRECATED FEATURES
            //
            // CharacterSet
            // pbInclNMKey
            // psPermID
            // psInstID

            // Create our object
            // m_bAdded false by default
            return new ActionSubmitForm(pDoc, pdictResult);
        }

        #region Parameter Getters

        /// <summary>
        /// Passes the stored entry through GetXRefItem before reading it, and returns -1 when the
        /// dictionary has no Flags entry; a stored 0 means FDF with no options.
        /// </summary>
        public int GetFlags()
        {
            if (m_oDict.ContainsKey(KEY_FLAGS))
            {
                var pFlags = m_oDoc.GetXRefItem(m_oDict[KEY_FLAGS]) as PDFNumber;
                return pFlags.ValueInt;
            }
            return -1;
        }

        /// <summary>
        /// Returns an empty string when no target is stored; otherwise it rebuilds m_oPDFFileSpec
        /// from the F entry, replacing whatever Execute left there, and returns its URI.
        /// </summary>
        public string GetURL()
        {
            if (!m_oDict.ContainsKey(KEY_F))
            {
                return String.Empty;
            }

            // Generate a Resolver
            var awmMIMEResolver = new WinMIMETypeResolver();

            m_oPDFFileSpec = new PDFFileSpec(awmMIMEResolver, m_oDoc, m_oDict[KEY_F]);

            return m_oPDFFileSpec.ValueURI;

        }

        #endregion Parameter Getters

        #region TLAction Interface Members

        /// <summary>
        /// Checks run in order and any failure returns false before anything is sent: the
        /// open-action URL warning, the required-field check, then the presence of a target. A
        /// missing or non-numeric Flags entry leaves the format at FDF with no option bits.
        /// </summary>
        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            // Check if this url fits the whitelist
            if (pIsOpenAction)
            {
                string sURL = GetURL();
                // A blank URL skips the warning hook; a true result from the hook cancels the
                // action.
                if (!string.IsNullOrWhiteSpace(sURL) && m_oDoc.Documents.DoOpenActionWarningUrl(sURL))
                {
                    return false;
                }
            }

            var oAcroForm = m_oDoc.DocCatalog.AcroForm;

            // Check the form to ensure that no required fields are empty
            // If required fields are empty, abort the submit action
            if (oAcroForm != null && !oAcroForm.CheckRequiredValue())
            {
                // The missing-field error is reported through the document collection, so the user
                // sees why nothing was sent.
                m_oDoc.Documents.DoDocError(m_oDoc, Properties.Resources.ErrMsgMissingRequirededFields);
                return false;
            }

            // Build dictionary from parameters
            SubmitFormat eSubmitFormat = SubmitFormat.FDF;
            SubmitFlags eSubmitFlags = SubmitFlags.NONE; // we will OR flags together

            if (!m_oDict.ContainsKey(KEY_F))
            {
                return false;
            }

            // Generate a Resolver
            var awmMIMEResolver = new WinMIMETypeResolver();

            // Must be resolved before the format switch because the send helpers read its
            // ValueURI.
            m_oPDFFileSpec = new PDFFileSpec(awmMIMEResolver, m_oDoc, m_oDict[KEY_F]);

            if (m_oDict.ContainsKey(KEY_FLAGS))
            {
                var pFlags = m_oDoc.GetXRefItem(m_oDict[KEY_FLAGS]) as PDFNumber;
                if (pFlags != null)
                {
                    // The integer is cast without masking, so any extra bits reach the chosen
                    // helper unchanged.
                    eSubmitFlags = (SubmitFlags)pFlags.ValueInt;
                    if ((eSubmitFlags & SubmitFlags.SubmitPDF) > 0) { eSubmitFormat = SubmitFormat.PDF; }
                    else if ((eSubmitFlags & SubmitFlags.ExportFormat) > 0) { eSubmitFormat = SubmitFormat.HTML; }
                    else if ((eSubmitFlags & SubmitFlags.XFDF) > 0) { eSubmitFormat = SubmitFormat.XFDF; }
                    else { eSubmitFormat = SubmitFormat.FDF; }
                }
            }

            switch (eSubmitFormat)
            {
                case SubmitFormat.FDF: return SubmitFDF(eSubmitFlags);
                case SubmitFormat.HTML: return SubmitHTML(eSubmitFlags);
                case SubmitFormat.XFDF: return SubmitXFDF(eSubmitFlags);
                case SubmitFormat.PDF: return SubmitPDFPost(eSubmitFlags);
            }

            return false;
        }

        #endregion TLAction Interface Members

        #region Implementation

        /// <summary>
        /// Submit a FDF formated document
        /// </summary>
        private bool SubmitFDF(SubmitFlags flags)
        {
            // Returns false without sending when the document has no AcroForm.
            if (m_oDoc.DocCatalog.AcroForm != null)
            {
                // Of the option bits, only Exclude and IncludeAnnotations affect the FDF export.
                bool bExclude = (flags & SubmitFlags.Exclude) > 0;
                bool bIncludeAnnotations = (flags & SubmitFlags.IncludeAnnotations) > 0;

                // mailto targets are matched case-insensitively; the FDF is written to the temp
                // folder under the document's base name, e.g. Report.pdf gives Report.fdf, and
                // then mailed as an attachment.
                if (m_oPDFFileSpec.ValueURI.ToLower().StartsWith("mailto:"))
                {
                    var sFDFFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(m_oDoc.FileName) + ".fdf");
                    var oFDF = new DradeZa.FDF.FDFDocument(m_oDoc);
                    oFDF.Export(sFDFFile, true, bIncludeAnnotations, false, false, GetFieldNamesLimitList(), bExclude);
                    return SubmitMail(m_oPDFFileSpec.ValueURI, sFDFFile);
                }
                else
                {
                    // Other targets get the FDF built in memory and posted with the "fdf" tag;
                    // success is reported once the post hook has been called.
                    var pms = new MemoryStream();
                    var oFDF = new DradeZa.FDF.FDFDocument(m_oDoc);
                    oFDF.Export(pms, true, bIncludeAnnotations, false, GetFieldNamesLimitList(), bExclude);
                    var ba = pms.ToArray();


                    m_oDoc.Documents.DoSubmitHTMLPost(m_oPDFFileSpec.ValueURI, ba, "fdf");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Submits a XFDF formated document
        /// </summary>
        private bool SubmitXFDF(SubmitFlags flags)
        {
            if (m_oDoc.DocCatalog.AcroForm != null)
            {
                List<string> lst = GetFieldNamesLimitList();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Submits a HTML formated document.
        /// </summary>
        private bool SubmitHTML(SubmitFlags flags)
        {
            // Collects the form's fields into a URL-encoded name=value list and sends it either
            // appended to the URL for GET or as a request body tagged "html".
            AcroForm pForm = m_oDoc.DocCatalog.AcroForm;
            if (pForm != null)
            {
                // Reference: http://stackoverflow.com/questions/207773/why-is-an-http-get-with-body-content-not-allowed

                bool bExclude = (flags & SubmitFlags.Exclude) > 0;
                bool bIsGetMethod = (flags & SubmitFlags.GetMethod) > 0;

                // Get Field List
                List<string> lstFields = GetFieldNamesLimitList();

                // Build the Query String
                List<String> lstIncluded = new List<string>();
                List<String> lstQueryParms = new List<string>();
                // A field is kept when there is no limit list, when it is listed and Exclude is
                // off, or when it is unlisted and Exclude is on; e.g. list {a} with Exclude drops
                // a and keeps b.
                foreach (AcroFormField field in pForm)
                {
                    // Should be submitted?
                    if (lstFields == null || (!bExclude && lstFields.Contains(field.NameFull)) || (bExclude && !lstFields.Contains(field.NameFull)))
                    {
                        // Make sure we havent already written this one to the stream
                        if (!(lstIncluded.Contains(field.NameFull)))
                        {
                            lstIncluded.Add(field.NameFull);

                            string sFDFName;

                            // The mapping name is the export key when set, so a field named a.b
                            // with mapping name Zip is sent as Zip=value.
                            sFDFName = field.NameMapping;

                            // Fall back to the full name when no mapping name is set
                            if (String.IsNullOrEmpty(sFDFName))
                            {
                                sFDFName = field.NameFull;
                            }

                            string sFDFValue = field.GetFDFValue();

                            // Null indicates not a field we ever submit
                            if (sFDFValue != null)
                            {
                                // NOTE: According to the PDF 32000-1:2008 Spec, field values should be utf-16,
                                // first 2-bytes should be a unicode marker (0xFEFF). We are not doing this atm.
                                string sEncodedValue = WebUtil.BBUrlEncode(sFDFValue);
                                // Name and value are both passed through the same encoder before
                                // being joined with "=".
                                lstQueryParms.Add(WebUtil.BBUrlEncode(sFDFName) + "=" + sEncodedValue);
                            }
                        }
                    }
                }

                // Convert stringlist to array and create query string ("a=b&c=d")
                string sQueryString = "";
                // Pairs are joined with "&" and no trailing separator; with no pairs the string
                // stays empty, so GET still sends the URL followed by a bare "?".
                if (lstQueryParms.Count > 0)
                {
                    var builder = new StringBuilder();
                    for (var i = 0; i < lstQueryParms.Count - 1; i++)
                    {
                        builder.Append(lstQueryParms[i]);
                        builder.Append("&");
                    }
                    builder.Append(lstQueryParms[lstQueryParms.Count - 1]);
                    sQueryString = builder.ToString();
                }

                if (bIsGetMethod)
                {
                    // Append to URL
                    m_oDoc.Documents.DoSubmitHTMLPost(m_oPDFFileSpec.ValueURI + "?" + sQueryString, null, null);
                }
                else
                {
                    // The POST body is the same query string converted to ASCII bytes.
                    byte[] abBody = Encoding.ASCII.GetBytes(sQueryString);
                    m_oDoc.Documents.DoSubmitHTMLPost(m_oPDFFileSpec.ValueURI, abBody, "html");
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves a publish copy to a temp file and e-mails it.
        /// </summary>
        private bool MailTo()
        {
            // The temp name is derived from the document's file name; a failed publish save
            // returns false before any mail is attempted.
            var sTempFile = AFileSource.GetTempFile(m_oDoc.FileName, ".pdf");
            if (!m_oDoc.SaveAsTempFile(sTempFile, Document.SaveTypeEnum.Publish))
            {
                return false;
            }

            return SubmitMail(m_oPDFFileSpec.ValueURI, sTempFile);
        }

        /// <summary>
        /// Splits the mailto link into a destination and its parameters, filling subject and body
        /// from resources when absent and leaving cc and bcc null; a link that fails to parse
        /// returns false.
        /// </summary>
        private bool SubmitMail(string pEmailLink, string pAttachment)
        {
            string sDestination;
            Dictionary<string, string> mailParms;
            if (!WebUtil.TryParseMailtoLink(pEmailLink, out sDestination, out mailParms))
            {
                return false;
            }

            string sSubjectLine;
            if (!mailParms.TryGetValue("subject", out sSubjectLine))
            {
                // The default subject is the resource prefix followed by the document's file name.
                sSubjectLine = Properties.Resources.StrSubmitEmailSubject + m_oDoc.FileSource.GetFileName();
            }

            string sEmailText;
            if (!mailParms.TryGetValue("body", out sEmailText))
            {
                // The product short name is inserted first, then literal backslash-r sequences in
                // the resource text become real carriage returns.
                sEmailText = string.Format(Properties.Resources.StrSubmitEmailContents, UtilitiesFactory.Worker.GetBrand().ProductNameShort).Replace(@"\r", "\r");
            }

            string sCC;
            if (!mailParms.TryGetValue("cc", out sCC))
            {
                sCC = null;
            }

            string sBCC;
            if (!mailParms.TryGetValue("bcc", out sBCC))
            {
                sBCC = null;
            }

            m_oDoc.Documents.DoSubmitEmailPost(sDestination, sCC, sBCC, sSubjectLine, sEmailText, pAttachment);

            return true;
        }


        /// <summary>
        /// Submits a PDF document
        /// </summary>
        private bool SubmitPDFPost(SubmitFlags flags)
        {
            // Any exception while saving, reading or posting is reported and yields false.
            var bSuccess = false;
            try
            {
                // Is this a mailto?
                if (m_oPDFFileSpec.ValueURI.ToLower().StartsWith("mailto:"))
                {
                    bSuccess = MailTo();
                }
                else
                {
                    // Non-mail targets save a publish copy to a temp file, read it whole and post
                    // it tagged "pdf"; the finally block deletes the temp file whether or not the
                    // save or post succeeded.
                    var sTempFile = AFileSource.GetTempFile(m_oDoc.FileName, ".pdf");
                    var tempFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sTempFile, false);
                    try
                    {
                        if (m_oDoc.SaveAsTempFile(tempFile.FilePath, Document.SaveTypeEnum.Publish))
                        {
                            using (var fs = tempFile.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
                            {
                                byte[] ba;
                                int nLength = (int)fs.Length;
                                ba = new byte[nLength];
                                int nBytesRead = 0;
                                int nReadAmount = -1;
                                // Read can return fewer bytes than asked, so reading repeats until
                                // it returns 0, each call asking only for the bytes still missing;
                                // for a 10,000-byte file read as 8,192 then 1,808, a third call
                                // asks for 0 bytes, gets 0 and ends the loop.
                                while (nReadAmount != 0)
                                {
                                    nReadAmount = fs.Read(ba, nBytesRead, nLength - nBytesRead);
                                    nBytesRead += nReadAmount;
                                }

                                m_oDoc.Documents.DoSubmitHTMLPost(m_oPDFFileSpec.ValueURI, ba, "pdf");
                            }

                            bSuccess = true;
                        }
                    }
                    finally
                    {
                        if (tempFile.FileExists())
                        {
                            tempFile.DeleteFile();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return bSuccess;
        }

        #endregion Implementation

        /// <summary>
        /// Creates an empty SubmitForm action for the document.
        /// </summary>
        internal ActionSubmitForm(Document pDoc) : base(pDoc, KEY_SUBMITFORM) { }

        /// <summary>
        /// Wraps an existing action dictionary; the added flag keeps its default.
        /// </summary>
        internal ActionSubmitForm(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict) { }
    }
}
