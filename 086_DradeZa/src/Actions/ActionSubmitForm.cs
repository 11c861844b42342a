using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Dependencies;
using DradeZa.FDF;

#if WINDOWS
using System.Windows.Forms;
#endif

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;

namespace DradeZa.Actions
{
    /// <summary>
    /// Represents a SubmitForm action, which sends the values of form fields
    /// to a URL or by e-mail.
    /// </summary>
    public class ActionSubmitForm : ActionFormFields
    {
        #region Constants

        /// <summary>
        /// (Required) A URL file specification giving the uniform resource locator (URL)
        /// for the submit-form script (see implementation note 120 in Appendix H). Any 
        /// fragment portion of the URL shall be ignored.
        /// </summary>
        private const string KEY_F = "F";
        /// <summary>
        /// (Optional) A set of flags specifying various characteristics of the action 
        /// (see “Table 231 – Flags for forms actions” below).
        /// </summary>
        private const string KEY_FLAGS = "Flags";

        #endregion

        #region Member Data

        /// <summary>
        /// Stores the SubmitForm callback URL link filespec object
        /// </summary>
        private PDFFileSpec m_oPDFFileSpec = null;

        #endregion

        #region Properties

        /// <summary>
        /// Edit Submit Form action
        /// </summary>
        /// <param name="pURL">Absolute URL which gets the action going</param>
        /// <param name="pFields">List of all the included eligible fields; if null all eligible fields are included [Not there in spc yet]</param>
        /// <param name="pbExclude">returns or sends excluded (if true) or included fields (if false).</param>
        /// <param name="psSubmitAs">Supported formats are PDF, XFDF and HTML (maybe set to NULL)</param>
        /// <param name="pbFDF">Export format is Forms Data Format</param>
        /// <param name="pbEmpty">Include fields set to null</param>
        /// <param name="pbGet">Submit using the GET method</param>
        /// <param name="pbAnnotations">Include PDF Annotations</param>
        /// <param name="pbHTML">Submit form in html format</param>
        /// <param name="pbXFDF">Submit form in xfdf format</param>
        /// <param name="pbIncrChanges">Include Incremental Changes, if true it appends unsaved changes before submitting the form</param>
        /// <param name="pbPDF">Submit form in PDF format</param>
        /// <param name="pbCanonical">Submit form in canonical format, if PDF is true</param>
        /// <param name="pbExclNonUserAnnots">Exclude non user annotations, if PDF is true</param>
        /// <param name="pbExclFKey">Exclude f key, if PDF is true</param>
        /// <param name="pbEmbedForm">Embed form (true)</param>
        public void Edit(string pURL, List<string> pFields, bool pbExclude, string psSubmitAs, bool pbFDF,
            bool pbEmpty, bool pbGet, bool pbAnnotations, bool pbHTML, bool pbXFDF, bool pbIncrChanges,
            bool pbPDF, bool pbCanonical, bool pbExclNonUserAnnots, bool pbExclFKey, bool pbEmbedForm)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }
            m_oDoc.Edit(m_oDict);

            m_oDict[KEY_F] = PDFFileSpec.CreateURLDict(pURL);

            if (pFields != null)
            {
                PDFArray oList = new PDFArray();
                foreach (string sName in pFields)
                {
                    oList.Add(new PDFString(sName, PDFStringEncodeEnum.NONE));
                }
                m_oDict[KEY_FIELDS] = oList;
            }

            SubmitFlags nFlags = SubmitFlags.NONE;
            if (pbExclude)
            {
                nFlags |= SubmitFlags.Exclude;
            }

            // For backwards compatibility
            // If psSubmitAs is null it sets the type from pbXFDF, pbPDF, pbHTML then pbFDF
            // Otherwise it sets from psSubmitAs

            if (String.IsNullOrEmpty(psSubmitAs))
            {
                if (pbXFDF)
                {
                    nFlags |= SubmitFlags.XFDF;
                }
                else if (pbPDF)
                {
                    nFlags |= SubmitFlags.SubmitPDF;
                }
                else if (pbHTML)
                {
                    nFlags |= SubmitFlags.ExportFormat;
                }
                //it's default FDF
                else if (pbFDF)
                {
                    nFlags |= SubmitFlags.NONE;
                }
            }
            else
            {
                switch (psSubmitAs)
                {
                    case "FDF":
                        nFlags |= SubmitFlags.NONE;
                        break;

                    case "HTML":
                        nFlags |= SubmitFlags.ExportFormat;
                        break;

                    case "XFDF":
                        nFlags |= SubmitFlags.XFDF;
                        break;

                    case "PDF":
                        nFlags |= SubmitFlags.SubmitPDF;
                        break;
                }
            }

            if (pbEmpty)
            {
                nFlags |= SubmitFlags.IncludeNoValueFields;
            }
            if (pbGet)
            {
                nFlags |= SubmitFlags.GetMethod;
            }
            if (pbAnnotations)
            {
                nFlags |= SubmitFlags.IncludeAnnotations;
            }
            if (pbIncrChanges)
            {
                nFlags |= SubmitFlags.IncludeAppendSave;
            }
            if (pbCanonical)
            {
                nFlags |= SubmitFlags.CanonicalFormat;
            }
            if (pbExclNonUserAnnots)
            {
                nFlags |= SubmitFlags.ExclNonUserAnnots;
            }
            if (pbExclFKey)
            {
                nFlags |= SubmitFlags.ExclFKey;
            }
            if (pbEmbedForm)
            {
                nFlags |= SubmitFlags.EmbedForm;
            }

            m_oDict[KEY_FLAGS] = new PDFNumberInt((Int32)nFlags);

            if (!m_bAdded)
            {
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Create Submit Form action
        /// </summary>
        /// <param name="pDoc">The underlying Document object [Adding/Editing happens on this Document]</param>
        /// <param name="pURL">Absolute URL (maynot be null/empty)</param>
        /// <param name="pFields">List of all the included eligible fields; if null all eligible fields are included [Not there in spc yet]</param>
        /// <param name="psSubmitAs">Supported formats are PDF, XFDF and HTML (maybe set to NULL)</param>
        /// <param name="pbFDF">Export format is Forms Data Format</param>
        /// <param name="pbEmpty">Send Empty fields</param>
        /// <param name="pbGet">Submit using the GET method</param>
        /// <param name="pbAnnotations">Include PDF Annotations</param>
        /// <param name="pbXML">Submit this script in XML</param>
        /// <param name="pbIncrChanges">Include Incremental Changes, if true it appends unsaved changes before submitting the form</param>
        /// <param name="pbPDF">Submit form in PDF format</param>
        /// <param name="pbCanonical">Submit form in canonical format, if PDF is true</param>
        /// <param name="pbExclNonUserAnnots">Exclude non user annotations, if PDF is true</param>
        /// <param name="pbExclFKey">Exclude f key, if PDF is true</param>
        /// <param name="pbEmbedForm">Embed form (true)</param>
        /// <param name="pbInclNMKey">Include NM Keys instead of T keys in FDF Fields (true)</param>
        /// <param name="psCharset">(Optional) Charset to encode final string with(Consument, UTF-8, Unicode etc)</param>
        /// <param name="psPermID">(Optional) PermID to encode final string with</param>
        /// <param name="psInstID">(Optional) InstID to encode final string with</param>
        /// <returns>valid Document Action on success; null otherwise</returns>
        public static ActionSubmitForm CreateAction(Document pDoc, string pURL, List<string> pFields,
            string psSubmitAs, bool pbFDF, bool pbEmpty, bool pbGet, bool pbAnnotations, bool pbXML,
            bool pbIncrChanges, bool pbPDF, bool pbCanonical, bool pbExclNonUserAnnots, bool pbExclFKey,
            bool pbEmbedForm, bool pbInclNMKey, string psCharset, string psPermID, string psInstID)
        {
            PDFDictionary oDict = new PDFDictionary();
            oDict[KEY_S] = new PDFName(KEY_SUBMITFORM);
            oDict[KEY_F] = PDFFileSpec.CreateURLDict(pURL);

            if (pFields != null)
            {
                PDFArray oList = new PDFArray();
                foreach (string sName in pFields)
                {
                    oList.Add(new PDFString(sName, PDFStringEncodeEnum.NONE));
                }
                oDict[KEY_FIELDS] = oList;
            }

            // For legacy support, if pbFDF is set to false we will submit form as HTML if the format
            // is FDF
            //
            if (!pbFDF && psSubmitAs == "FDF")
            {
                psSubmitAs = "HTML";
            }

            SubmitFlags nFlags = SubmitFlags.NONE;

            // For backwards compatibility
            // If psSubmitAs is null it sets the type from pbPDF, pbXML then pbFDF
            // Otherwise it sets from psSubmitAs

            if (String.IsNullOrEmpty(psSubmitAs))
            {
                // For legacy support, even if the support is stubbed out, PDF was the previous option
                if (pbPDF)
                {
                    nFlags |= SubmitFlags.SubmitPDF;
                }
                else if (pbXML)
                {
                    // the XFDF option, which is stubbed out
                    nFlags |= SubmitFlags.NONE;
                }
                else if (pbFDF)
                {
                    nFlags |= SubmitFlags.NONE;
                }
            }
            else
            {
                switch (psSubmitAs)
                {
                    case "FDF":
                        nFlags |= SubmitFlags.NONE;
                        break;

                    case "HTML":
                        nFlags |= SubmitFlags.ExportFormat;
                        break;

                    case "PDF":
                        nFlags |= SubmitFlags.SubmitPDF;
                        break;
                }
            }

            if (pbEmpty)
            {
                nFlags |= SubmitFlags.IncludeNoValueFields;
            }
            if (pbGet)
            {
                nFlags |= SubmitFlags.GetMethod;
            }
            if (pbAnnotations)
            {
                nFlags |= SubmitFlags.IncludeAnnotations;
            }
            if (pbIncrChanges)
            {
                nFlags |= SubmitFlags.IncludeAppendSave;
            }
            if (pbCanonical)
            {
                nFlags |= SubmitFlags.CanonicalFormat;
            }
            if (pbExclNonUserAnnots)
            {
                nFlags |= SubmitFlags.ExclNonUserAnnots;
            }
            if (pbExclFKey)
            {
                nFlags |= SubmitFlags.ExclFKey;
            }
            if (pbEmbedForm)
            {
                nFlags |= SubmitFlags.EmbedForm;
            }

            oDict[KEY_FLAGS] = new PDFNumberInt((Int32)nFlags);

            return new ActionSubmitForm(pDoc, oDict);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates ActionSubmitForm 
        /// </summary>
        /// <param name="pDoc">The underlying Document object</param>
        internal ActionSubmitForm(Document pDoc)
            : base(pDoc, KEY_SUBMITFORM)
        {
        }

        /// <summary>
        /// Creates ActionSubmitForm from a PDF object
        /// </summary>
        /// <param name="pDoc">The underlying Document object</param>
        /// <param name="pDict">The PDFDictionary object containing SubmitForm dictionary entries</param>
        internal ActionSubmitForm(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get the submit settings
        /// </summary>
        /// <returns>the flags value, or -1 if none is set</returns>
        public int GetFlags()
        {
            if (m_oDict.ContainsKey(KEY_FLAGS))
            {
                PDFNumber nFlags = m_oDoc.GetXRefItem(m_oDict[KEY_FLAGS]) as PDFNumber;
                if (nFlags != null)
                {
                    return nFlags.ValueInt;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the URL as specified by the script.
        /// </summary>
        public string GetURL()
        {
            if (!m_oDict.ContainsKey(KEY_F))
            {
                return String.Empty;
            }

            m_oPDFFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, m_oDict[KEY_F]);
            return m_oPDFFileSpec.ValueURI;
        }

        /// <summary>
        /// Execute a submit form method
        /// </summary>
        /// <param name="pEvent">JavaScriptEvent that triggered the execution</param>
        /// <param name="pIsOpenAction">If true, action being executed for document open action.</param>
        /// <returns>true on success, false on error</returns>
        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            if (pIsOpenAction)
            {
                var url = GetURL();
                if (!String.IsNullOrWhiteSpace(url) && m_oDoc.Documents.DoOpenActionWarningUrl(url))
                {
                    return false;
                }
            }

            AcroForm oForm = m_oDoc.DocCatalog.AcroForm;
            if (oForm != null && !oForm.CheckRequiredValue())
            {
                m_oDoc.Documents.DoDocError(m_oDoc, Properties.Resources.ErrMsgMissingRequirededFields);
                return false;
            }

            SubmitFormat nFormat = SubmitFormat.FDF;
            SubmitFlags nFlags = SubmitFlags.NONE;

            if (!m_oDict.ContainsKey(KEY_F))
            {
                return false;
            }

            m_oPDFFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, m_oDict[KEY_F]);

            if (m_oDict.ContainsKey(KEY_FLAGS))
            {
                PDFNumber nFlags1 = m_oDoc.GetXRefItem(m_oDict[KEY_FLAGS]) as PDFNumber;
                if (nFlags1 != null)
                {
                    nFlags = (SubmitFlags)nFlags1.ValueInt;
                    if ((nFlags & SubmitFlags.SubmitPDF) > 0)
                    {
                        nFormat = SubmitFormat.PDF;
                    }
                    else if ((nFlags & SubmitFlags.ExportFormat) > 0)
                    {
                        nFormat = SubmitFormat.HTML;
                    }
                    else if ((nFlags & SubmitFlags.XFDF) > 0)
                    {
                        nFormat = SubmitFormat.XFDF;
                    }
                    // NOTE: we default to FDF if the user has input a flag that we don't support
                    else
                    {
                        nFormat = SubmitFormat.FDF;
                    }
                }
            }

            switch (nFormat)
            {
                case SubmitFormat.FDF:
                    return SubmitFDF(nFlags);

                case SubmitFormat.HTML:
                    return SubmitHTML(nFlags);

                case SubmitFormat.XFDF:
                    return SubmitXFDF(nFlags);

                case SubmitFormat.PDF:
                    return SubmitPDFPost(nFlags);
            }
            return false;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Submit form data in FDF format, if flags specifies FDF XFDF must
        /// not be active
        /// </summary>
        /// <param name="flags">flags specifying the submission</param>
        /// <returns>true on success, false on error</returns>
        private bool SubmitFDF(SubmitFlags flags)
        {
            if (m_oDoc.DocCatalog.AcroForm == null)
            {
                return false;
            }
            bool bInclAnnots = ((flags & SubmitFlags.IncludeAnnotations) > 0);
            bool bExclude = ((flags & SubmitFlags.Exclude) > 0);

            if (m_oPDFFileSpec.ValueURI.ToLower().StartsWith("mailto:"))
            {
                string sFileName = Path.Combine(Path.GetTempPath(),
                    Path.GetFileNameWithoutExtension(m_oDoc.FileName) + ".fdf");
                FDFDocument oFDFDoc = new FDFDocument(m_oDoc);
                oFDFDoc.Export(sFileName, true, bInclAnnots, false, false, GetFieldNamesLimitList(), bExclude);
                return SubmitMail(m_oPDFFileSpec.ValueURI, sFileName);
            }
            else
            {
                using (MemoryStream oMem = new MemoryStream())
                {
                    FDFDocument oFDFDoc = new FDFDocument(m_oDoc);
                    oFDFDoc.Export(oMem, true, bInclAnnots, false, GetFieldNamesLimitList(), bExclude);
                    byte[] bytItems = oMem.ToArray();
                    string sRet = System.Text.Encoding.Default.GetString(bytItems);
                    WebUtil.StringResponse oResp = WebUtil.PostString(new Uri(m_oPDFFileSpec.ValueURI), sRet).Result;

                    if (!oResp.Success)
                    {
                        return false;
                    }

                    m_oDoc.Documents.DoSubmitResponse(m_oPDFFileSpec.ValueURI, m_oDoc, oResp.Content, oResp.LastRouteSegment, oResp.ContentType);
                }
                return true;
            }
        }

        /// <summary>
        /// XFDF submission is not supported; nothing is sent.
        /// </summary>
        /// <param name="flags">flags specifying the submission</param>
        /// <returns>true if the document has a form, false otherwise</returns>
        private bool SubmitXFDF(SubmitFlags flags)
        {
            if (m_oDoc.DocCatalog.AcroForm == null)
            {
                return false;
            }

            GetFieldNamesLimitList();

            return true;
        }

        /// <summary>
        /// Submit form data in HTML format, if flags specifies ExportFormat XFDF must
        /// not be active
        /// </summary>
        /// <param name="flags">flags specifying the submission</param>
        /// <returns>true on success, false on error</returns>
        private bool SubmitHTML(SubmitFlags flags)
        {
            AcroForm oFormDoc = m_oDoc.DocCatalog.AcroForm;
            if (oFormDoc==null)
            {
                return false;
            }

            bool bExclude = ((flags & SubmitFlags.Exclude) > 0);
            bool bGet = ((flags & SubmitFlags.GetMethod) > 0);
            List<string> aRes = GetFieldNamesLimitList();

            List<string> aFieldNames = new List<string>();
            List<string> aValuePairs = new List<string>();

            foreach (AcroFormField aff in oFormDoc)
            {
                if (aFieldNames.Contains(aff.NameFull))
                {
                    continue;
                }

                if (aRes == null)
                {
                    aFieldNames.Add(aff.NameFull);
                    string sFieldName = aff.NameMapping;
                    if (string.IsNullOrEmpty(sFieldName))
                    {
                        sFieldName = aff.NameFull;
                    }

                    string sValue = aff.GetFDFValue();
                    if (sValue != null)
                    {
                        aValuePairs.Add(WebUtil.BBUrlEncode(sFieldName) + "=" + WebUtil.BBUrlEncode(sValue));
                    }
                    continue;
                }

                //only add name/value pair if the field is not in the mentioned exclusion/inclusion list
                IEnumerable<string> aNameMatches = aRes.Where(name => aff.NameFull.StartsWith(name));

                bool bFoundInList = false;
                foreach (string sName in aNameMatches)
                {
                    // if true, don't add subkeys of the name
                    bFoundInList = (aff.NameFull == sName || aff.NameFull.ElementAt(sName.Length) == '.');
                    if (bFoundInList)
                        break;
                }
                //xor bExclude
                if (bFoundInList != bExclude)
                {
                    aFieldNames.Add(aff.NameFull);
                    string sFieldName = aff.NameMapping;
                    if (string.IsNullOrEmpty(sFieldName))
                    {
                        sFieldName = aff.NameFull;
                    }

                    string sValue = aff.GetFDFValue();
                    if (sValue != null)
                    {
                        aValuePairs.Add(WebUtil.BBUrlEncode(sFieldName) + "=" + WebUtil.BBUrlEncode(sValue));
                    }
                }
            }
            string sResult = "";
            if (aValuePairs.Count > 0)
            {
                StringBuilder oPostFields = new StringBuilder();
                for (int n = 0; n < aValuePairs.Count - 1; n++)
                {
                    oPostFields.Append(aValuePairs[n]);
                    oPostFields.Append("&");
                }
                oPostFields.Append(aValuePairs[aValuePairs.Count - 1]);
                sResult = oPostFields.ToString();
            }

            if (!bGet)
            {
                WebUtil.StringResponse oResp = WebUtil.PostString(new Uri(m_oPDFFileSpec.ValueURI), sResult).Result;
                if (!oResp.Success)
                {
                    return false;
                }

                m_oDoc.Documents.DoSubmitResponse(m_oPDFFileSpec.ValueURI, m_oDoc, oResp.Content, oResp.LastRouteSegment, oResp.ContentType);

            }
            else
            {
                m_oDoc.Documents.DoSubmitHTMLPost(m_oPDFFileSpec.ValueURI + "?" + sResult, null, null);
            }
            return true;
        }

        /// <summary>
        /// Saves the document to a temp file and sends it as an e-mail attachment
        /// </summary>
        /// <returns>false if the document could not be saved or the mail link could not be processed, true otherwise</returns>
        private bool MailTo()
        {
            /// save this documents current state off to a temp file so we can ensure
            /// that "save as" will still land at its current destination
            string sAttachment = AFileSource.GetTempFile(m_oDoc.FileName, ".pdf");
            if (!m_oDoc.SaveAsTempFile(sAttachment, Document.SaveTypeEnum.Publish))
            {
                return false;
            }

            return SubmitMail(m_oPDFFileSpec.ValueURI, sAttachment);
        }

        private bool SubmitMail(string pEmailLink, string pAttachment)
        {
            //Process link
            string sURLBase;
            Dictionary<string, string> aArgs;
            if (!WebUtil.TryParseMailtoLink(pEmailLink, out sURLBase, out aArgs))
            {
                return false;
            }

            //get subject 
            string sSubject;
            if (!aArgs.TryGetValue("subject", out sSubject))
            {
                sSubject = Properties.Resources.StrSubmitEmailSubject + m_oDoc.FileSource.GetFileName();
            }

            //get body
            string sBody;
            if (!aArgs.TryGetValue("body", out sBody))
            {
                sBody = string.Format(Properties.Resources.StrSubmitEmailContents,
                   UtilitiesFactory.Worker.GetBrand().ProductNameShort).Replace("\\r", "\r");
            }

            //get cc addresses
            string sCc;
            if (!aArgs.TryGetValue("cc", out sCc))
            {
                sCc = null;
            }

            //get bcc addresses
            string sBcc;
            if (!aArgs.TryGetValue("bcc", out sBcc))
            {
                sBcc = null;
            }

            //launch UI
            m_oDoc.Documents.DoSubmitEmailPost(sURLBase, sCc, sBcc, sSubject, sBody, pAttachment);

            return true;
        }

        /// <summary>
        /// Posts a HTTP request with the entire PDF document as the body contents.
        /// </summary>
        /// <param name="flags">flags specifying the submission</param>
        /// <returns>true on success, false on error</returns>
        private bool SubmitPDFPost(SubmitFlags flags)
        {
            bool bReturn = false;
            try
            {
                if (m_oPDFFileSpec.ValueURI.ToLower().StartsWith("mailto:"))
                {
                    bReturn = MailTo();
                }
                else
                {
                    IFileSource oPubFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(
                        AFileSource.GetTempFile(m_oDoc.FileName, ".pdf"), false);

                    try
                    {
                        if (m_oDoc.SaveAsTempFile(oPubFile.FilePath, Document.SaveTypeEnum.Publish))
                        {
                            using (Stream fileStream = oPubFile.OpenFile(BBFileMode.Open,
                                BBFileAccess.Read, BBFileShare.Read))
                            {
                                int nLen = (int)fileStream.Length;
                                byte[] bytArray = new byte[nLen];
                                int nTotalBytesRead = 0;
                                int nCount = -1;

                                while (nCount != 0)
                                {
                                    nCount = fileStream.Read(bytArray, nTotalBytesRead, nLen - nTotalBytesRead);
                                    nTotalBytesRead += nCount;
                                }
                                m_oDoc.Documents.DoSubmitHTMLPost(m_oPDFFileSpec.ValueURI, bytArray, "pdf");
                            }
                            bReturn = true;
                        }
                    }
                    finally
                    {
                        // Clean up the temp file.
                        if (oPubFile.FileExists())
                        {
                            oPubFile.DeleteFile(); 
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return bReturn;
        }
        #endregion

        #region Enumerations

        [Flags]
        public enum SubmitFlags
        {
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
            EmbedForm = 1 << 13
        }

        private enum SubmitFormat
        {
            FDF,
            HTML,
            XFDF,
            PDF
        }

        #endregion
    }
}
