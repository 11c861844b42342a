using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.JavaScript;
using Mirilix.Properties;
using DradeZa.Util;
using System.Diagnostics;
using System;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Documents;
using Mirilix.Framework.Redline.Core;
using Mirilix.Framework.DMS;
using DMSManager = Mirilix.Framework.Redline.Core.DMSManager;

namespace DradeZa.Actions
{
    public class ActionURI : AAction
    {
        public const string DATA_FORMAT_URI = "UniformResourceLocator";

        #region Constructors

        internal ActionURI(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
        }

        internal ActionURI(Document pDoc)
            : base(pDoc, "URI")
        {
            // Nothing needs to be done
        }

        #endregion

        #region Public properties

        public string URI
        {
            get
            {
                PDFString oUri = m_oDoc.ResolveObject(m_oPDFDictionary[PDFKey.URI]) as PDFString;
                return oUri == null ? null : oUri.Value;
            }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    m_oPDFDictionary.Remove(PDFKey.URI);
                }
                else
                {
                    m_oPDFDictionary[PDFKey.URI] = new PDFString(value, PDFStringEncodeEnum.Raw);
                }
            }
        }

        /// <summary>
        /// The DMS path to the file referenced by the URI property. Not all URI links include this property.
        /// </summary>
        public string DMSPath
        {
            get
            {
                PDFString oDMS = m_oDoc.ResolveObject(m_oPDFDictionary[PDFKey.BSIDMS]) as PDFString;
                return oDMS == null ? null : oDMS.Value;
            }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    m_oPDFDictionary.Remove(PDFKey.BSIDMS);
                }
                else
                {
                    m_oPDFDictionary[PDFKey.BSIDMS] = new PDFString(value, PDFStringEncodeEnum.Raw);
                }
            }
        }

        #endregion

        #region Methods

        public void Edit(string pURI)
        {
            // First, delete the link from the document so that any circular references
            // don't cause the application to hang when trying to delete the old file spec.
            if (m_bAdded)
            {
                m_oDoc.DeleteContentObject(m_oPDFDictionary.PDFXrefPtr);
                m_bAdded = false;
            }

            URI = pURI;
            DMSPath = null;

            // add new
            if (!m_bAdded)
            {
                m_oDoc.AddContentObject(m_oPDFDictionary);
                m_bAdded = true;
            }
        }

        public void EditDMS(string pPath, string pURI)
        {
            // First, delete the link from the document so that any circular references
            // don't cause the application to hang when trying to delete the old file spec.
            if (m_bAdded)
            {
                m_oDoc.DeleteContentObject(m_oPDFDictionary.PDFXrefPtr);
                m_bAdded = false;
            }

            URI = pURI;
            DMSPath = pPath;
            
            // add new
            if (!m_bAdded)
            {
                m_oDoc.AddContentObject(m_oPDFDictionary);
                m_bAdded = true;
            }
        }

        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            try
            {                
                PDFString oDMS = m_oDoc.ResolveObject(m_oPDFDictionary[PDFKey.BSIDMS]) as PDFString;
                PDFString oUri = m_oDoc.ResolveObject(m_oPDFDictionary[PDFKey.URI]) as PDFString;
                if (oDMS == null && oUri != null)
                {
                    String uriLocation = oUri.Value;
                    if (Mirilix.Framework.DMS.DMSManager.Get().IsADMS(uriLocation))
                    {
                        oDMS = oUri;
                    }
                }

                if (oDMS != null)
                {
                    String dmsLocation = oDMS.Value;
                    string ext = Path.GetExtension(dmsLocation).ToLower();
                    if (ext.IndexOf(',') >= 0)
                    {
                        dmsLocation = dmsLocation.Substring(0, dmsLocation.Length - ext.Length);
                        ext = Path.GetExtension(dmsLocation).ToLower();
                    }

                    if (ext == ".pdf")
                    {
                        DocumentOpenResultEnu outresult;
                        DMSManager.Open(oDMS.Value, true, false, out outresult);
                    }
                    else if (Path.HasExtension(dmsLocation))
                    {
                        // Many well formed DMS links should be followed to the URL they link. The URL goes through the
                        // container's URL launcher, as other links do.
                        String uriLocation = URI;
                        if (!string.IsNullOrEmpty(uriLocation) && !Mirilix.Framework.Redline.Core.Container.LaunchURL(uriLocation))
                        {
                            PDFUtil.Report.Err(Resources.ErrMsgFailureToLaunchURI);
                        }
                    }
                    else
                    {
                        // We assume the link is a DMS folder so show the list of files within it.
                        List<ADMSDocument> list;
                        DialogResult result = DMSManager.OpenFilesDialog(oDMS.Value, true, true, true, false, DMSFileFilterType.PDF, out list);

                        if (result == DialogResult.OK)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                DocumentOpenResultEnu outresult;
                                Mirilix.Framework.Redline.Core.Documents.Open(list[i].LocalFileName, false, out outresult, false, list[i]);
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    String uriLocation = oUri.Value;

                    Uri uriResult;
                    bool bIsRelative = m_oDoc.DMSDocument != null
                        && Uri.TryCreate(uriLocation, UriKind.RelativeOrAbsolute, out uriResult)
                        && !uriResult.IsAbsoluteUri
                        && !uriLocation.StartsWith("www.", StringComparison.OrdinalIgnoreCase);

                    if (bIsRelative)
                    {
                        // For DMS cloud documents, we do not know what the desktop client's working directory is,
                        // but we know the DMS path to its base file and the URL to the files are the same, thus a URL made relative to
                        // the DMS file path is still valid on the desktop client.
                        Uri dmsPathUri = new Uri(DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
                        Uri sourcePathUri = new Uri(uriLocation, UriKind.Relative);
                        Uri absolutePathUri = new Uri(dmsPathUri, sourcePathUri);
                        string absoluteLink = WebUtil.BBUrlDecode(absolutePathUri.AbsoluteUri);

                        string ext = Path.GetExtension(absoluteLink).ToLower();
                        if (ext == ".pdf")
                        {
                            absoluteLink = m_oDoc.DMSDocument.DMS.BuildFullPath(absoluteLink);

                            DocumentOpenResultEnu outresult;
                            DMSManager.Open(absoluteLink, true, true, out outresult);
                        }
                        else if (Path.HasExtension(absoluteLink))
                        {
                            DMSManager.OpenNonPDF(absoluteLink, true);
                        }
                        else
                        {
                            // We assume the link is a DMS folder so show the list of files within it.
                            List<ADMSDocument> list;
                            DialogResult result = DMSManager.OpenFilesDialog(absoluteLink, true, true, true, false, DMSFileFilterType.PDF, out list);

                            if (result == DialogResult.OK)
                            {
                                for (int i = 0; i < list.Count; i++)
                                {
                                    DocumentOpenResultEnu outresult;
                                    Mirilix.Framework.Redline.Core.Documents.Open(list[i].LocalFileName, false, out outresult, false, list[i]);
                                }
                            }
                        }
                        return true;
                    }

                    if (!Mirilix.Framework.Redline.Core.Container.LaunchURL(uriLocation))
                    {
                        PDFUtil.Report.Err(Resources.ErrMsgFailureToLaunchURI);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }

            return true;
        }

        #endregion

        #region Public members

        public override string TextType
        {
            get
            {
                return Resources.MsgWebLink;
            }
        }

        public override string TextDescription
        {
            get
            {
                return URI;
            }
        }

        protected override bool CanCopy
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Copying methods

        internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            base.GetData(pGlobalResIDTable, pResPrefix, pDict);

            // URI
            AddStringStdData(pDict, PDFKey.URI);
        }

        internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            // URI
            SetStringStdData(pDict, PDFKey.URI);

            return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
        }

        #endregion
    }
}
