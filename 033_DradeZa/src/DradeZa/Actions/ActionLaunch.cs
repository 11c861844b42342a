using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.JavaScript;
using Mirilix.Properties;
using DradeZa.Util;
using System.Diagnostics;
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Documents;
using Mirilix.Framework.Redline.Core;
using Mirilix.Framework.DMS;
using DMSManager = Mirilix.Framework.Redline.Core.DMSManager;

namespace DradeZa.Actions
{
    public class ActionLaunch : AAction
    {
        #region Constructors

        internal ActionLaunch(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
        }

        /// <summary>
        /// Creates new instance of PDFActionLaunch.
        /// </summary>
        public ActionLaunch(Document pDoc)
            : base(pDoc, "Launch")
        {
            // No work for this one yet.
        }

        #endregion

        #region Methods

        public void Edit(string pPath)
        {
            // First, delete the link from the document so that any circular references
            // don't cause the application to hang when trying to delete the old file spec.
            if (m_bAdded)
            {
                m_oDoc.DeleteContentObject(m_oPDFDictionary.PDFXrefPtr);
            }

            // Copying pdf action removes the "Win" dictionary. To address this, remove it explicitly.
            m_oPDFDictionary.Remove(PDFKey.Win);

            if (PreferenceKeg.ActionSetNewWindow)
            {
                m_oPDFDictionary[PDFKey.NewWindow] = new PDFBool(true);
            }
            else
            {
                m_oPDFDictionary.Remove(PDFKey.NewWindow);
            }

            // edit old/add new
            PDFDictionary oDict = m_oPDFDictionary[PDFKey.F] as PDFDictionary;
            if (oDict is PDFDictionary)
            {
                PDFFileSpec oFS = new PDFFileSpec(m_oDoc, oDict);
                oFS.Edit(pPath);
            }
            else
            {
                PDFFileSpec oFS = new PDFFileSpec(m_oDoc, pPath, true, false);
                m_oPDFDictionary[PDFKey.F] = oFS.PDFXrefPtr;
            }

            // This needs to be done last
            if (!m_bAdded)
            {
                m_oDoc.AddContentObject(m_oPDFDictionary);
                m_bAdded = true;
            }
        }

        public void Edit(string pPath, bool pRelative)
        {
            // First, delete the link from the document so that any circular references
            // don't cause the application to hang when trying to delete the old file spec.
            if (m_bAdded)
            {
                m_oDoc.DeleteContentObject(m_oPDFDictionary.PDFXrefPtr);
            }

            // Copying pdf action removes the "Win" dictionary. To address this, remove it explicitly.
            m_oPDFDictionary.Remove(PDFKey.Win);

            if (PreferenceKeg.ActionSetNewWindow)
            {
                m_oPDFDictionary[PDFKey.NewWindow] = new PDFBool(true);
            }
            else
            {
                m_oPDFDictionary.Remove(PDFKey.NewWindow);
            }

            // edit old/add new
            Edit_PDFFileSpec(pPath, pRelative);

            // This needs to be done last
            if (!m_bAdded)
            {
                m_oDoc.AddContentObject(m_oPDFDictionary);
                m_bAdded = true;
            }
        }

        /************************************************************************/
        /** Edits a new/old path for the data                                   */
        /**                                                                     */
        /** pPath: path to edit to                                              */
        /** pRelative: should the path be made relative or not                  */
        /************************************************************************/
        private void Edit_PDFFileSpec(string pPath, bool pRelative)
        {
            string sTmpPath = pPath;

            // Check if it is a URI.
            string sFilePath = pPath.Replace('\\', '/');
            Uri uriResult;
            bool bIsExternalURI = Uri.TryCreate(sFilePath, UriKind.Absolute, out uriResult) && !uriResult.IsFile;

            if (pRelative)
            {
                if (m_oDoc.DMSDocument != null)
                {
                    // For DMS cloud documents, we do not know what the desktop client's working directory is,
                    // but we know the DMS path to its base file and the URL to the files are the same, thus a URL made relative to
                    // the DMS file path is still valid on the desktop client.
                    Uri dmsPathUri = new Uri(DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
                    Uri sourcePathUri = new Uri(DMSManager.GetURI(sTmpPath));
                    Uri relativeUri = dmsPathUri.MakeRelativeUri(sourcePathUri);

                    // Decode special characters.
                    sTmpPath = WebUtil.BBUrlDecode(relativeUri.ToString());
                }
                else if (!bIsExternalURI)
                {
                    string baseDir = System.IO.Path.GetDirectoryName(m_oDoc.BaseFileName);
                    if (String.IsNullOrEmpty(baseDir))
                    {
                        baseDir = Directory.GetCurrentDirectory();
                    }

                    try
                    {
                        sTmpPath = Mirilix.Utilities.Win32Util.GetRelativePath(baseDir, pPath);
                    }
                    catch
                    {
                    }
                }
            }
            // edit old/add new
            PDFDictionary oDict = m_oPDFDictionary[PDFKey.F] as PDFDictionary;
            if (oDict is PDFDictionary)
            {
                PDFFileSpec oFS = new PDFFileSpec(m_oDoc, oDict);
                oFS.Edit(sTmpPath);
                oFS.SetUri(bIsExternalURI);
            }
            else
            {
                PDFFileSpec oFS = new PDFFileSpec(m_oDoc, sTmpPath, true, false);
                // Declare as external url
                if (bIsExternalURI)
                {
                    oFS.SetUri(true);
                }
                m_oPDFDictionary[PDFKey.F] = oFS.PDFXrefPtr;
            }
        }

        /************************************************************************/
        /** Gets if the file should be opened in a new window.                  */
        /************************************************************************/
        public bool NewWinodwFlag
        {
            get
            {
                return m_oPDFDictionary.HasKey(PDFKey.NewWindow) && (m_oPDFDictionary[PDFKey.NewWindow] as PDFBool).Value;
            }
        }

        /************************************************************************/
        /** Gets the file name for the action, if it launches a file, and       */
        /** returns true.                                                       */
        /************************************************************************/
        public bool GetPath(out string pFileName, out string pParameters)
        {
            PDFObject oObj = m_oDoc.ResolveObject(m_oPDFDictionary[PDFKey.F]);
            PDFObject oWinObj = m_oDoc.ResolveObject(m_oPDFDictionary[PDFKey.Win]);

            pFileName = "";
            pParameters = "";

            if (oWinObj != null && oWinObj is PDFDictionary)
            {
                PDFDictionary oWinDict = oWinObj as PDFDictionary;
                PDFString oFileObj = oWinDict[PDFKey.F] as PDFString;
                if (oFileObj == null) return false;
                pFileName = oFileObj.Value;

                // If the file does not exist, try setting the directory too
                if (!System.IO.File.Exists(pFileName))
                {
                    PDFString oDirObj = oWinDict[PDFKey.D] as PDFString;
                    if (oDirObj == null) return false;
                    string sDir = oDirObj.Value;

                    // set complete path
                    pFileName = System.IO.Path.Combine(sDir, pFileName);

                    // Check if the file exists
                    if (!System.IO.File.Exists(pFileName)) return false;
                }

                PDFString oOperation = oWinDict[PDFKey.O] as PDFString;
                if (oOperation != null && oOperation.Value == "print")
                {
                    pParameters = "-p ";
                }

                PDFString oParamObj = oWinDict[PDFKey.P] as PDFString;
                if (oParamObj != null)
                {
                    pParameters = pParameters + oParamObj.Value;
                }
            }
            else if (oObj != null)
            {
                PDFFileSpec oFS = new PDFFileSpec(m_oDoc, oObj);
                pFileName = oFS.Value;
            }
            else
            {
                return false;
            }
            return true;
        }

        /************************************************************************/
        /** Overrides the outside calls and decides whether to call action.      */
        /************************************************************************/
        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            bool bRetVal = false;
            try
            {
                string sFileName = null, sParameters = null;
                bRetVal = GetPath(out sFileName, out sParameters);

                if (bRetVal)
                {
                    bool bIsRelative = false;

                    if (m_oDoc.DMSDocument != null)
                    {
                        Uri result;
                        if (Uri.TryCreate(sFileName, UriKind.RelativeOrAbsolute, out result))
                        {
                            bIsRelative = !result.IsAbsoluteUri;

                            if (bIsRelative)
                            {
                                // For DMS cloud documents, we do not know what the desktop client's working directory is,
                                // but we know the DMS path to its base file and the URL to the files are the same, thus a URL made relative to
                                // the DMS file path is still valid on the desktop client.
                                Uri dmsPathUri = new Uri(DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
                                Uri sourcePathUri = new Uri(sFileName, UriKind.Relative);
                                Uri absolutePathUri = new Uri(dmsPathUri, sourcePathUri);
                                sFileName = WebUtil.BBUrlDecode(absolutePathUri.AbsoluteUri);
                            }
                        }
                        else
                        {
                            DocumentOpenResultEnu dmsopenresult;
                            DMSManager.Open(sFileName, true, true, out dmsopenresult, null, false);
                            return true;
                        }
                    }
                    else if (!File.Exists(sFileName) || !Path.IsPathRooted(sFileName))
                    {
                        sFileName = Mirilix.Utilities.Win32Util.GetFullPath(
                            Path.GetDirectoryName(m_oDoc.BaseFileName), sFileName);
                    }

                    if (Path.GetExtension(sFileName).ToLower() == ".pdf")
                    {
                        DocumentOpenResultEnu outopenresult;
                        if (bIsRelative && m_oDoc.DMSDocument != null)
                        {
                            sFileName = m_oDoc.DMSDocument.DMS.BuildFullPath(sFileName);
                        }
                        DMSManager.Open(sFileName, true, true, out outopenresult);
                    }
                    else if (bIsRelative || DMSManager.IsADMS(sFileName))
                    {
                        if (Path.HasExtension(sFileName) || DMSManager.KnownFileExtension(sFileName))
                        {
                            // Many well formed DMS links should be followed to the URL they link rather than the built in hyperlink interpreter in Core.
                            // Core can be caught off guard and not recognize the link to be a DMS link which will consequently be eaten as a Hyperlink.
                            // The DMS link will open a web browser and run the file, so do that.
                            DMSManager.OpenNonPDF(sFileName, true);
                        }
                        else
                        {
                            // We assume the link is a DMS folder so show the list of files within it.
                            List<ADMSDocument> list;
                            DialogResult result = DMSManager.OpenFilesDialog(sFileName, true, true, true, false, DMSFileFilterType.PDF, out list);

                            if (result == DialogResult.OK)
                            {
                                for (int i = 0; i < list.Count; i++)
                                {
                                    DocumentOpenResultEnu outopenresult;
                                    Mirilix.Framework.Redline.Core.Documents.Open(list[i].LocalFileName, false, out outopenresult, false, list[i]);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (pIsOpenAction)
                        {
                            // It's an "OpenAction" - need to check if shell commands are allowed.
                            StringBuilder sbPathCheck = new StringBuilder();
                            sbPathCheck.Append(sFileName);
                            if (sParameters != null)
                            {
                                sbPathCheck.Append(' ');
                                sbPathCheck.Append(sParameters);
                            }
                            if (!m_oDoc.Documents.CheckForTakingActionOnDocumentOpen(sbPathCheck.ToString()))
                            {
                                return false;
                            }
                        }

                        Process.Start(sFileName, sParameters);
                    }
                }
            }
            catch (PDFFileFormateException ex)
            {
                // Bad format
                PDFUtil.Report.Err(ex);
                m_oDoc.Documents.DoDocError(m_oDoc, ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }

            return bRetVal;
        }

                #endregion

        #region Public members

        public override string TextType
        {
            get
            {
                return Resources.MsgOpenFile;
            }
        }

        public override string TextDescription
        {
            get
            {
                string sFileName, sParameters;
                if (GetPath(out sFileName, out sParameters))
                {
                    return sFileName;
                }
                return Resources.MsgUnknown;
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

            // Add in F dictionary resources
            AddResourcesFromExistingObj(pGlobalResIDTable, pResPrefix, pDict, PDFKey.F);

            // Add in Win dictionary resources
            AddResourcesFromExistingObj(pGlobalResIDTable, pResPrefix, pDict, PDFKey.Win);

            // New window flag
            AddBoolStdData(pDict, PDFKey.NewWindow);
        }

        internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            // Stuff in the Win stuff - All the important info is in F
            SetResIfKeyExists(pGlobalResIDTable, pResPrefix, pDict, PDFKey.F);

            // Get another reference to the Win dictionary.  There is no way to tell if the file location was
            // made relative, so we need to save this off and stuff it in the copied dictionary.
            SetResIfKeyExists(pGlobalResIDTable, pResPrefix, pDict, PDFKey.Win);

            return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
        }

        #endregion
    }
}
