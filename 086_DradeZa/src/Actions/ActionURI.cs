using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Core.Utilities;

using Mirilix.Core.Utilities.Extensions;

namespace DradeZa.Actions
{
    /// <summary>
    /// Represents a URI Action
    /// </summary>
    public class ActionURI : AAction
    {
        /// <summary>
        /// Data format URI
        /// </summary>
        public const string DATA_FORMAT_URI = "UniformResourceLocator";

        #region Data

        /// <summary>
        /// (Optional) Document management system path.
        /// </summary>
        private const string KEY_DMS = "BSIDMS";

        /// <summary> Is the link broken? </summary>
        private bool m_bIsBroken = false;

        #endregion

        #region Callbacks and Delegates

        /// <summary>
        /// Returns whether the final destination is broken.
        /// </summary>
        public override bool IsBroken
        {
            get { return m_bIsBroken; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates ActionURI from a PDF object
        /// </summary>
        /// <param name="pDoc">The underlying Document object</param>
        /// <param name="pDict">The PDFDictionary object containing URI dictionary entries</param>
        internal ActionURI(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
        }

        /// <summary>
        /// Creates ActionURI 
        /// </summary>
        /// <param name="pDoc">The underlying Document object</param>
        internal ActionURI(Document pDoc)
            : base(pDoc, KEY_URI)
        {
        }

        /// <summary>
        /// Creates an ActionURI from a PDFDictionary object, makes copy of underlying array/dictionary
        /// </summary>
        /// <param name="pDict">The PDFDictionary object of a ActionURI</param>
        /// <param name="pSource">The document that owns the dictionary.</param>
        /// <param name="pDest">The document that is copying the StructureElement.</param>
        internal ActionURI(PDFDictionary pDict, Document pSource, Document pDest = null)
            : base(pDict, pSource, pDest)
        {
        }

        #endregion

        #region Properties

        /// <summary>Gets or sets the URI property of the Action.</summary>
        public string URI
        {
            get
            {
                PDFString oURIStr = m_oDoc.GetXRefItem(m_oDict[KEY_URI]) as PDFString;
                if (oURIStr != null)
                {
                    return oURIStr.Value.Replace("\0", "").Replace(" ", "%20"); // Remove any null characters, replace spaces with URLSafe characters.
                }
                return null;
            }
            private set
            {
                if (String.IsNullOrEmpty(value))
                {
                    m_oDict.Remove(KEY_URI);
                }
                else
                {
                    m_oDict[KEY_URI] = new PDFString(value);
                }
            }
        }
        public string GetFormattedEncodeValue()
        {
            PDFString oURIStr = m_oDoc.GetXRefItem(m_oDict[KEY_URI]) as PDFString;
            if (oURIStr != null)
            {
                string input = oURIStr.EncodeValue.Replace("file:///", "");
                if (input.FirstOrDefault() == '(' && input.LastOrDefault() == ')')
                {
                    input = input.Substring(1, input.Length - 2);
                }
                byte[] octalBytes = ConvertOctalEscapesToBytes(input);

                return Encoding.UTF8.GetString(octalBytes);
            }
            return null;
        }

        private byte[] ConvertOctalEscapesToBytes(string input)
        {
            MatchCollection matches = Regex.Matches(input, @"\\\\|\\([0-7]{3})");
            List<byte> byteArray = new List<byte>();

            int lastIndex = 0;

            foreach (Match match in matches)
            {
                // Add non-escaped text
                if (match.Index > lastIndex)
                {
                    string nonEscapedText = input.Substring(lastIndex, match.Index - lastIndex);
                    byteArray.AddRange(Encoding.UTF8.GetBytes(nonEscapedText));
                }

                if (!match.Groups[1].Success)
                {
                    // Keep escaped backslash as is
                    byteArray.AddRange(Encoding.UTF8.GetBytes(match.Value));
                    lastIndex = match.Index + match.Length;
                    continue;
                }

                // Add character from octal escape
                byte octalByte = (byte)Convert.ToInt32(match.Groups[1].Value, 8); // Convert octal to byte
                byteArray.Add(octalByte);

                lastIndex = match.Index + match.Length;
            }

            // Add any remaining non-escaped text
            if (lastIndex < input.Length)
            {
                string nonEscapedText = input.Substring(lastIndex);
                byteArray.AddRange(Encoding.UTF8.GetBytes(nonEscapedText));
            }

            return byteArray.ToArray();
        }
        public string DMSPath
        {
            get
            {
                PDFString oDMSStr = m_oDoc.GetXRefItem(m_oDict[KEY_DMS]) as PDFString;
                if (oDMSStr != null)
                {
                    return oDMSStr.Value;
                }
                return null;
            }
            private set
            {
                if (String.IsNullOrEmpty(value))
                {
                    m_oDict.Remove(KEY_DMS);
                }
                else
                {
                    m_oDict[KEY_DMS] = new PDFString(value);
                }
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Edits URIAction
        /// </summary>
        /// <param name="pURI">the URI string to resolve.</param>
        public void Edit(string pURI)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            URI = pURI;
            DMSPath = null;

            if (!m_bAdded)
            {
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Edits URIAction
        /// </summary>
        /// <param name="pPath">the dms path to resolve.</param>
        /// <param name="pURI">the URI string to resolve.</param>
        public void EditDMS(string pPath, string pURI)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            URI = pURI;
            DMSPath = pPath;

            if (!m_bAdded)
            {
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }
        /// <summary>
        /// The event to execute the URI action.
        /// </summary>
        /// <param name="pEvent">JavaScript event that trigered the execution.</param>
        /// <param name="pIsOpenAction">If true, action being executed for document open action.</param>
        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            try
            {
                var dmsPath = DMSPath;
                var uri = URI;
                var baseUri = m_oDoc.DocCatalog.BaseURI;

                if (!string.IsNullOrEmpty(baseUri))
                {
                    Uri relativeSegment;
                    if (Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out relativeSegment) &&
                        !relativeSegment.IsAbsoluteUri)
                    {
                        Uri baseSegment;
                        if (Uri.TryCreate(baseUri, UriKind.Absolute, out baseSegment))
                        {
                            Uri combinedUri = new Uri(baseSegment, relativeSegment);
                            uri = combinedUri.AbsoluteUri;
                        }
                    }
                }

                Documents.DocumentOpenResultEnu out_nResult;

                bool bLaunchSuccess = true;

                if (WebUtil.IsTransferProtocol(uri) || WebUtil.IsUrl(uri))
                {
                    bLaunchSuccess = PDFFactory.Worker.GetPDFPathResolver().LaunchURI(m_oDoc, dmsPath, uri);
                }
                else
                {
                    bLaunchSuccess = PDFFactory.Worker.GetPDFPathResolver().LaunchPath(
                        m_oDoc, uri, null, pIsOpenAction, out out_nResult);

                    if (!bLaunchSuccess)
                    {
                        // Sometimes URI actions will come like "http://Pictures/1-1.jpg", which is actually
                        // "%%Direcotry%%%2f%%FileName%%", thus we unescape the URI first.
                        var unescapedUri = System.Uri.UnescapeDataString(uri);
                        if (unescapedUri != uri)
                        {
                            bLaunchSuccess = PDFFactory.Worker.GetPDFPathResolver().LaunchPath(
                                m_oDoc, unescapedUri, null, pIsOpenAction, out out_nResult);
                        }
                        
                        // Last stage validation to see if have any hardcoded octa/encoded value to decode it.
                        // Only if we failed to launch the link as URI or as local path
                        if (!bLaunchSuccess)
                        {
                            var formattedEncodedURI = GetFormattedEncodeValue();

                            if (!formattedEncodedURI.IsNullOrEmpty())
                            {
                                bLaunchSuccess = PDFFactory.Worker.GetPDFPathResolver().LaunchPath(
                                    m_oDoc, formattedEncodedURI, null, pIsOpenAction, out out_nResult);
                            }
                        }
                    }
                }

                if (!bLaunchSuccess)
                {
                    m_bIsBroken = true;
                    var message = string.Format(Properties.Resources.ErrStrRemoteFileCannotBeOpened.Replace("\\r\\n", "\r\n"),
                        System.IO.Path.GetFileName(uri));
                    m_oDoc.Documents.DoDocError(m_oDoc, message);
                }

                return bLaunchSuccess;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        /// <summary>Gets the type of the annotation.</summary>
        public override string TextType
        {
            get { return Properties.Resources.MsgWebLink; }
        }

        /// <summary>Gets the short text description for the Action.</summary>
        public override string TextDescription
        {
            get
            {
                string sRet = string.Empty;
                PDFString oObj = m_oDoc.GetXRefItem(m_oDict[KEY_URI]) as PDFString;

                if (oObj != null)
                {
                    string sTarget = oObj.Value;
                    if (string.IsNullOrEmpty(sTarget) || IsBroken)
                    {
                        string sBroken = Properties.Resources.StrBroken;
                        if (string.IsNullOrEmpty(sTarget))
                        {
                            sRet = sBroken;
                        }
                        else
                        {
                            sRet = sBroken + " - " + sTarget;
                        }
                    }
                    else
                    {
                        sRet = sTarget;
                    }
                }
                return sRet;
            }
        }

        /// <summary>Gets if the action can be copied from one doc to another</summary>
        protected override bool CanCopy
        {
            get { return true; }
        }

        /// <summary>
        /// Populates the provided PDFDictionary with data
        /// </summary>
        /// <param name="pGlobalResIDTable">the IDTable</param>
        /// <param name="pResPrefix">the prefix</param>
        /// <param name="pDict">the resource to fill</param>
        internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            base.GetData(pGlobalResIDTable, pResPrefix, pDict);

            GetDataItem(pDict, KEY_URI);
        }

        /// <summary>
        /// Sets the dictionary array with the new dictionary as is supplied.
        /// </summary>
        /// <param name="pGlobalResIDTable">The ID table</param>
        /// <param name="pResPrefix">The prefix.</param>
        /// <param name="pDict">The dictionary.</param>
        /// <returns>True on success.</returns>
        internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix,
            PDFDictionary pDict)
        {
            // relative can't be done at this point.
            SetDataItem(pDict, KEY_URI);

            return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
        }

        /// <summary>
        /// Clones the action.
        /// </summary>
        /// <returns>The clone</returns>
        public override AAction Clone()
        {
            return new ActionURI(m_oDict, m_oDoc);
        }

        /// <summary>
        /// Copies the action and adds it to the doc.
        /// </summary>
        /// <param name="pDoc">The doc.</param>
        /// <returns>The action clone</returns>
        public override AAction Copy(Document pDoc)
        {
            ActionURI oClone = new ActionURI(m_oDict, m_oDoc, pDoc);
            pDoc.Add(oClone.m_oDict);
            return oClone;
        }
        #endregion
    }
}
