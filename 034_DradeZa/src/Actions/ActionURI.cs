/*
 * Represents a link action whose target is a URI string, with an optional document-management path
 * stored beside it. Edit and EditDMS write both entries through the private setters and add the
 * dictionary to the document on first use. Execute reads them back, resolves relative targets
 * against the catalog base URI, and launches either a web or transfer URL or a local path through
 * the path resolver. A failed launch sets m_bIsBroken, which TextDescription then shows with a
 * broken prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Core.SharedUtilities;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.Actions
{
    /// <summary>
    /// Action class for URI launches
    /// </summary>
    public class ActionURI : AAction
    {
        public const string DATA_FORMAT_URI = "UniformResourceLocator";

        /// <summary>
        /// Key for the document-management path kept next to the URI.
        /// </summary>
        private const string KEY_DMS = "BSIDMS";
        
        /// <summary>
        /// Set when Execute fails to launch the target; IsBroken exposes it.
        /// </summary>
        private bool m_bIsBroken;

        #region ctor

        internal ActionURI(Document pDoc, PDFTypes.PDFDictionary pDict) : base(pDoc, pDict)
        {
        }

        internal ActionURI(Document pDoc) : base(pDoc, "URI") { }

        /// <summary>
        /// Builds from a dictionary of pSource, with pDest as an optional destination document;
        /// Clone and Copy use this form.
        /// </summary>
        internal ActionURI(PDFTypes.PDFDictionary pDict, Document pSource, Document pDest = null)
            : base(pDict, pSource, pDest)
        {
        }

        #endregion

        public string URI
        {
            get
            {
                // Null when the entry is missing or not a string; NUL characters are stripped and
                // spaces become %20, so "my file.pdf" reads as my%20file.pdf.
                var pstr = m_oDoc.GetXRefItem(m_oDict[KEY_URI]) as PDFTypes.PDFString;
                return pstr != null ? pstr.Value.Replace("\0", "").Replace(" ", "%20") : null;
            }
            private set
            {
                // A null or empty value removes the key rather than storing an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    m_oDict.Remove(KEY_URI);
                    return;
                }

                m_oDict[KEY_URI] = new PDFTypes.PDFString(value);
            }
        }

        public string DMSPath
        {
            get
            {
                var pstr = m_oDoc.GetXRefItem(m_oDict[KEY_DMS]) as PDFTypes.PDFString;
                return pstr != null ? pstr.Value : null;
            }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    m_oDict.Remove(KEY_DMS);
                    return;
                }

                m_oDict[KEY_DMS] = new PDFTypes.PDFString(value);
            }
        }

        public override bool IsBroken
        {
            get { return m_bIsBroken; }
        }

        public void Edit(string pURI)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            URI = pURI;
            // Plain Edit clears any stored path so an old one does not stay attached to the new
            // URI.
            DMSPath = null;

            if (!m_bAdded)
            {
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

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

        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            try
            {
                var sDMSPath = DMSPath;
                var sURI = URI;

                // Relative targets are joined to an absolute base URI, e.g. a base ending in
                // /docs/ with URI a.pdf yields that base plus a.pdf; an absolute target, an
                // unparseable target or an invalid base leaves sURI unchanged.
                var sDocBaseURI = m_oDoc.DocCatalog.BaseURI;
                // Handle BaseUrl composition
                if (!string.IsNullOrEmpty(sDocBaseURI))
                {
                    Uri uri;
                    
                    // If this is a relative URL, compose with the BaseUrl
                    if (Uri.TryCreate(sURI, UriKind.RelativeOrAbsolute, out uri) &&
                        !uri.IsAbsoluteUri)
                    {
                        Uri baseUri;
                        if (Uri.TryCreate(sDocBaseURI, UriKind.Absolute, out baseUri))
                        {
                            var finalUri = new Uri(baseUri, uri);
                            sURI = finalUri.AbsoluteUri;
                        }
                    }
                }

                var bSuccess = true;
                // Transfer-protocol or URL strings go to LaunchURI together with the
                // document-management path; anything else is treated as a local file path.
                var bURI = WebUtil.IsTransferProtocol(sURI) || WebUtil.IsUrl(sURI);
                if (bURI)
                {
                    bSuccess = PDFFactory.Worker.GetPDFPathResolver().LaunchURI(m_oDoc, sDMSPath, sURI);
                }
                else // its a local file
                {
                    Documents.DocumentOpenResultEnu oOpenResult;
                    bSuccess = PDFFactory.Worker.GetPDFPathResolver().LaunchPath(m_oDoc, sURI, null, pIsOpenAction,
                        out oOpenResult);

                    // With external references, the paths are sometimes URI escaped, but this should be
                    // treated as a local path.
                    if (!bSuccess)
                    {
                        // A path that failed as given is retried once unescaped, e.g.
                        // my%20file.pdf becomes my file.pdf, which reverses the %20 the URI getter
                        // adds.
                        var sUnescapedPath = Uri.UnescapeDataString(sURI);
                        if (sUnescapedPath != sURI)
                        {
                            bSuccess = PDFFactory.Worker.GetPDFPathResolver().LaunchPath(m_oDoc, sUnescapedPath, null, pIsOpenAction,
                                    out oOpenResult);
                        }
                    }
                }

                if (!bSuccess)
                {
                    m_bIsBroken = true;

                    // Literal backslash-r-backslash-n sequences in the resource text become real
                    // line breaks, and only the file-name part of the target is shown.
                    var sError = string.Format(Resources.ErrStrRemoteFileCannotBeOpened.Replace("\\r\\n", "\r\n"),
                        Path.GetFileName(sURI));
                    m_oDoc.Documents.DoDocError(m_oDoc, sError);
                }

                return bSuccess;
            }
            catch (Exception ex)
            {
                // An exception counts as a failed launch but does not set the broken flag.
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        public override string TextType
        {
            get { return Resources.MsgWebLink; }
        }

        public override string TextDescription
        {
            get
            {
                string desc = string.Empty;
                // Reads the raw stored string, without the NUL stripping and %20 replacement done
                // by URI; a missing entry gives an empty description, while an empty or broken
                // link gives the broken text alone or followed by " - " and the link.
                var pstr = m_oDoc.GetXRefItem(m_oDict[KEY_URI]) as PDFTypes.PDFString;
                var text = pstr != null ? pstr.Value : null;
                if (text != null)
                {
                    desc = text;
                    if (string.IsNullOrEmpty(text) || IsBroken)
                    {
                        var brokentext = Resources.StrBroken;
                        if (string.IsNullOrEmpty(text))
                        {
                            desc = brokentext;
                        }
                        else
                        {
                            desc = brokentext + " - " + text;
                        }
                    }
                }
                return desc;
            }
        }

        protected override bool CanCopy { get { return true; } }

        internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFTypes.PDFDictionary pDict)
        {
            // BaseClass
            base.GetData(pGlobalResIDTable, pResPrefix, pDict);

            // Copies the URI entry after the base class data; SetData writes it first and then
            // returns the base class result.
            GetDataItem(pDict, KEY_URI);
        }

        internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFTypes.PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_URI);

            return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
        }

        #region ICopyCreator Members

        public override AAction Clone()
        {
            // Passes this action's own dictionary and document with no destination.
            return new ActionURI(m_oDict, m_oDoc);
        }

        public override AAction Copy(Document pDoc)
        {
            // Passes pDoc as the destination and adds the resulting dictionary to pDoc before
            // returning.
            var oNew = new ActionURI(m_oDict, m_oDoc, pDoc);
            pDoc.Add(oNew.m_oDict);
            return oNew;
        }

        #endregion
    }
}
