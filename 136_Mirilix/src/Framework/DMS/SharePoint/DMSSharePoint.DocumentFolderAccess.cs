/*
 * Maps between local draft files and remote SharePoint documents and folders. It also parses
 * brace-delimited connection strings, decides whether a WebDAV or hyperlink path belongs to a
 * configured SharePoint site, uploads files into a folder, and lists the documents and subfolders
 * of a library folder. The document and subfolder listings come from rows that
 * GetLibraryCollection and GetTableFromDataSet return. Most remote paths are built with
 * SpPathCombine. The methods share the site root in m_oSite, the LocalDraftsFolder that mirrors
 * remote paths on disk, and the m_asDocLibraryCurrentContents row cache. Upload and cache filling
 * call Login before any server work, and return null when it fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using System.Data;
using System.Linq;
using System.Threading;
using DradeZa;
using Mirilix.Framework.DMS.DMSDialogs;
using DradeZa.Util;

using Mirilix.Utilities;
using Mirilix.Core.Utilities;
using System.Web.Services.Protocols;
using WebUtilInfo = Mirilix.Utilities.WebUtilInfo;

namespace Mirilix.Framework.DMS.SharePoint
{
    public partial class DMSSharePoint : ADMS
    {
        private delegate void HandlerShowProperties(DMSSharePointDocument pSharePointDocument);
        private delegate bool HandlerLogin(String pDataSource, string pLoginName, string pDomain, String pPassword, out bool pUserCancelled, bool pSkipErrorPopup, bool pPossiblyNotSharePoint, ref bool pSaveCreds);
        private delegate bool HandlerCheckInComments(DMSSharePointDocument pSharePointDocument, bool pUpdateCheckout, bool pForceUpdate, out bool pUploaded, int pProgressID);
        #region Method

        #region Parametric String Connection Support
        internal static Dictionary<string, string> ParseConnectionString(string connectionString, bool xlateInternalNames)
        {
            bool bQuote = false;
            bool bSlash = false;
            string sKey = null;
            StringBuilder sb = new StringBuilder();
            Dictionary<string, string> retDictionary = new Dictionary<string, string>();
            for (int i = 0; i < connectionString.Length; i++)
            {
                char c = connectionString[i];
                switch (c)
                {
                    // Inside quotes, a quote that follows a backslash is kept as text instead of
                    // closing the quoted run. Otherwise each quote toggles the quoted state.
                    case '\"':
                        if (bQuote)
                        {
                            if (bSlash)
                                sb.Append(c);
                            else
                                bQuote = false;
                        }
                        else
                            bQuote = true;
                        break;

                    case ',':
                        if (bQuote)
                            sb.Append(c);
                        else if (!string.IsNullOrEmpty(sKey))
                        {
                            // Dictionary.Add throws ArgumentException when the same key appears
                            // twice in the string.
                            retDictionary.Add(sKey, sb.ToString());
                            sKey = null;
                            sb.Length = 0;
                        }
                        break;

                    case '}':
                        if (bQuote)
                            sb.Append(c);
                        else
                        {
                            // The closing brace ends the last pair. Text that has no pending key
                            // is discarded here rather than stored.
                            if (!string.IsNullOrEmpty(sKey))
                                retDictionary.Add(sKey, sb.ToString());
                            sKey = null;
                            sb.Length = 0;
                        }
                        break;

                    case '\\':
                        if (bQuote)
                        {
                            // The backslash itself stays in the value, so "a\"b" in quotes yields
                            // a\"b. Two backslashes in a row are both kept, because the second one
                            // finds the flag already set.
                            sb.Append(c);
                            if (!bSlash)
                            {
                                bSlash = true;
                                // Skipping the reset at the loop's end keeps the escape flag alive
                                // for exactly one following character.
                                continue;
                            }
                        }
                        break;

                    case ':':
                        if (bQuote)
                            sb.Append(c);
                        else
                        {
                            // The key is only the quoted text gathered since the last separator,
                            // so unquoted key characters are lost.
                            sKey = sb.ToString();
                            if (xlateInternalNames)
                                sKey = DecodeXmlCName(sKey, false);
                            sb.Length = 0;
                        }
                        break;

                    case '{':
                        if (bQuote)
                            sb.Append(c);
                        break;

                    default:
                        // characters outside of quotes are not kept
                        if (bQuote)
                            sb.Append(c);
                        break;
                }
                // Every character other than an escaping backslash clears the escape flag, so an
                // escape never reaches past the next character.
                bSlash = false;
            }

            return retDictionary;
        }

        /// <summary>
        /// When decoding, XmlConvert turns _xHHHH_ escapes back into characters, and then every
        /// "ows_" is removed wherever it occurs. Example: "ows_My_x0020_Field" becomes "ows_My
        /// Field" and then "My Field". When encoding, '-' and '.' are escaped by hand, since
        /// XmlConvert leaves them unescaped when they are not the first character. Example: "a-b.c"
        /// becomes "a_x002d_b_x002e_c".
        /// </summary>
        private static string DecodeXmlCName(string origName, bool encode)
        {
            if (!encode)
            {
                return XmlConvert.DecodeName(origName).Replace("ows_", "");
            }
            else
            {
                return EncodeCName(XmlConvert.EncodeName(origName).Replace("-", "_x002d_").Replace(".", "_x002e_"));
            }
        }

        /// <summary>
        /// Only the listed escapes have their uppercase hex digits changed to lowercase, e.g.
        /// "_x002D_" becomes "_x002d_". Any escape not named here keeps its case.
        /// </summary>
        private static string EncodeCName(string cname)
        {
            // string are already encoded ("_x007c_")
            // have to intercept these encoded shortcuts since XmlConvert can't handle them

            cname = cname.Replace("_x007C_", "_x007c_").Replace("_x002D_", "_x002d_").Replace("_x005C_", "_x005c_");
            cname = cname.Replace("_x002C_", "_x002c_").Replace("_x003F_", "_x003f_").Replace("_x00A3_", "_x00a3_");
            cname = cname.Replace("_x003C_", "_x003c_").Replace("_x003E_", "_x003e_").Replace("_x003D_", "_x003d_");
            return cname;
        }
        #endregion Parametric String Connection Support

        #region DMSPanel
        #region Open Folder FileSys Nav Open
        internal void OpenFolderInExplorer(DMSSharePointDocument pSharePointDocument)
        {
            try
            {
                int iSlashPos = pSharePointDocument.RemoteFileName.LastIndexOf('/');
                string sFolderHTTP = pSharePointDocument.RemoteFileName.Substring(0, iSlashPos);
                Process.Start("explorer", string.Format("\"{0}\"", sFolderHTTP));
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        #endregion Open Folder FileSys Nav Open
        #endregion DMSPanel

        #region WebDev Hyperlinks
        private string GetSiteRelativeDirectory(string pSharePointUrl)
        {
            try
            {
                string sDirFromSite = string.Empty;
                if (pSharePointUrl.StartsWith(this.m_oSite, StringComparison.OrdinalIgnoreCase))
                    sDirFromSite = Path.GetDirectoryName(pSharePointUrl.Substring(this.m_oSite.Length));
                if (string.IsNullOrEmpty(sDirFromSite))
                    return sDirFromSite;
                return sDirFromSite.Trim(new char[] { '\\' }).Replace("\\", "/");
            }
            catch
            {
                return null;
            }
        }
        #endregion WebDev Hyperlinks

        #region abstract Members
        #region Document & Folder access
        /// <summary>
        /// Only files under LocalDraftsFolder are considered. A document that is already loaded is
        /// activated and returned. Otherwise the draft's subfolder path is mapped back to a remote
        /// URL, and a new document is built only when the remote check reports the file as online.
        /// Every other case, including an exception, returns null.
        /// </summary>
        public override Mirilix.Framework.DMS.ADMSDocument FindDMSDocument(string pFilePath)
        {
            try
            {
                string sOnlineFolder;
                char[] delims = new char[] { '\\' };

                if (pFilePath.StartsWith(this.LocalDraftsFolder))
                {
                    ADMSDocument dmsDoc = DMSManager.Get().FindADMSDocument(pFilePath);
                    if (dmsDoc != null)
                    {
                        // the document is already known, so activate it rather than opening it again
                        Redline.Core.ActivateDocument(dmsDoc.Document);
                        return dmsDoc;
                    }

                    // Test if the Local Drafts Folder subfolder matches path from site to the local draft
                    // and if so, look up the state of the online file.
                    sOnlineFolder = Path.GetDirectoryName(pFilePath).Replace(this.LocalDraftsFolder, "").Trim(delims);

                    // Strips the scheme from the site root and uses '\' and the port marker so it
                    // can be compared with the local folder path.
                    string sNetBase = this.m_oSite.Replace("https://", "").Replace("http://", "").Replace("/", "\\").Replace(":", "__PORT__").Trim(delims);

                    if (sOnlineFolder.StartsWith(sNetBase))
                    {
                        sOnlineFolder = sOnlineFolder.Replace(sNetBase, "").Trim(delims);
                        DateTime onlineLastModifiedDateTime;

                        string sRemoteFileName = SpPathCombine(new String[] { this.m_oSite, sOnlineFolder, Path.GetFileName(pFilePath) });
                        bool isOnline;
                        
                        // The check-out state found here is handed to the new document object. The
                        // last-modified time is not used in this method.
                        ADMSCheckoutState checkOutState = this.GetCheckedOutState(sRemoteFileName, sOnlineFolder, out onlineLastModifiedDateTime, out isOnline);
                        if (isOnline)
                        {
                            return new DMSSharePointDocument(this, checkOutState, pFilePath, sOnlineFolder, false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return null;
        }

        #region Test and create object if WebDev Hyperlink path is really SharePoint
        #region Log & Write Access
        /// <summary>
        /// Writes a node's inner XML to a temp file named bbSP_&lt;id&gt;_&lt;8 chars&gt;.xml.
        /// Remove(8) keeps only the first eight characters of the random 8.3 name, which drops its
        /// dot and extension. Any failure while writing is swallowed.
        /// </summary>
        private void logCache(XmlNode pNode, string pLogID, bool wrapCamlXmlNode)
        {
            try
            {
                string sTempFileName = Path.Combine(Path.GetTempPath(), string.Format("bbSP_{0}_{1}.xml", pLogID, Path.GetRandomFileName().Remove(8)));
                Stream fileWrite = File.Open(sTempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                StreamWriter writer = new StreamWriter(fileWrite, Encoding.UTF8);
                // InnerXml can hold several top-level elements, and one enclosing element is what
                // makes the file a single well-formed document.
                if (wrapCamlXmlNode)
                {
                    // We must write this line because its also what makes the xml valid          
                    writer.Write("<root>");
                }

                writer.Write(pNode.InnerXml);

                if (wrapCamlXmlNode)
                {
                    writer.Write("</root>");
                }

                writer.Close();
            }
            catch
            {
                // ignore errors in logging
            }
        }

        /// <summary>
        /// Any difference between the two times after conversion to UTC counts as a different file.
        /// isOnlineNewer is set only when the online time is strictly later. Example: local 10:00
        /// and online 10:05 return true with newer=true, while online 09:55 returns true with
        /// newer=false. A DateTime of Unspecified kind is treated as local time by ToUniversalTime.
        /// </summary>
        private bool isDifferentFile(DateTime pfileTime, DateTime ponlineTime, out bool isOnlineNewer)
        {
            isOnlineNewer = false;

            // Comparing the two with an equality sign probably never happens
            // because it would require that Revu record the exact modified time that
            // the remote file uses.  Rather, we use the time when we download or save the remote file,
            // or when we last checked the version info.  Therefore, saved files should almost always be
            // older than remote unless user modified file on the online version
            if (ponlineTime.ToUniversalTime() != pfileTime.ToUniversalTime())
            {
                if (ponlineTime.ToUniversalTime() > pfileTime.ToUniversalTime())
                    isOnlineNewer = true;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the first time is strictly earlier than the second in UTC. Equal
        /// times return false.
        /// </summary>
        private bool isOnlineFileStillOlder(DateTime pfileTime, DateTime ponlineTime)
        {
            if (pfileTime.ToUniversalTime() < ponlineTime.ToUniversalTime())
            {
                return true;
            }
            return false;
        }

        #endregion Log & Write Access

        /// <summary>
        /// Returns true when the path resolves to a SharePoint site config, or when the user adds
        /// one through AddNewDMSSharePoint. pCleanedFilePath receives the normalized path.
        /// pAdmsItem may hold a non-SharePoint match when the result is false.
        /// </summary>
        public static bool WebDavPathIsSharePoint(string pFilePath, bool pIsHyperlink, bool pSavingFile, out string pCleanedFilePath, out ADMSConfig pAdmsItem, out bool pUserCancelled, bool pAllowAddNew)
        {
            pCleanedFilePath = string.Empty;
            pAdmsItem = null;
            pUserCancelled = false;
            try
            {
                if (APreferences.Keg.DMSAdvancedTestIfSharePointPath)
                {
                    Uri uri;
                    bool objResult = Uri.TryCreate(pFilePath, UriKind.Absolute, out uri);
                    // With the advanced test enabled, anything that is not an absolute http, https
                    // or file path is treated as an ordinary disk or network path, and the method
                    // returns false after an access probe. If a probe throws, the catch blocks
                    // swallow the error and the code falls through to the SharePoint loop below
                    // instead of returning false.
                    if (!objResult || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && !pFilePath.ToLower().StartsWith(Uri.UriSchemeFile + ":")))
                    {
                        // make sure that we can still access network stuff by polling the folder
                        // also, our permissions are checked right here too if we cannot write to this folder
                        // note that if the file exists, then we must check if we have permission to write
                        if (pSavingFile)
                        {
                            string sFolder = Path.GetDirectoryName(pFilePath);
                            if (Directory.Exists(sFolder))
                                Directory.GetAccessControl(sFolder);
                        }
                        else if (File.Exists(pFilePath))
                            File.GetAccessControl(pFilePath);

                        return false;
                    }
                }
            }
            catch (System.InvalidOperationException)
            {
                // ignore the invalid operation exception
            }
            catch
            {
                // ignore all exceptions
            }

            bool acceptFailure = true;
            int failCount;
            // Two passes: the second converts a WebDAV path to its https URL instead of http
            // when the first pass gave no match.
            for (
                failCount = 0;
                failCount < 2;
                failCount++)
            {
                // The pass index is passed as a flag, so the first pass uses the default
                // conversion and the second uses the alternative. The out flags report whether a
                // special conversion was applied.
                pCleanedFilePath = DMSManager.ConvertSharePointCountryCode(WebUtilInfo.GetUNCPath(pFilePath), failCount==1, out bool bDeepCleaned, out bool bHandlerApplied);
                // A path that carries the @SSL marker is rewritten to https, and the marker is
                // removed.
                if (pCleanedFilePath.ToUpper().Contains("@SSL"))
                    pCleanedFilePath = pCleanedFilePath.Replace("@SSL", "").Replace("@ssl", "").Replace("HTTP:", "HTTPS:").Replace("http:", "https:");

                // When no special conversion applied and the result is not a file, http or https
                // URL, the path cannot be a SharePoint site, so both passes are skipped.
                if (bDeepCleaned == false && bHandlerApplied == false)
                {
                    if (!pCleanedFilePath.ToLower().StartsWith(Uri.UriSchemeFile + ":")
                        && !pCleanedFilePath.ToLower().StartsWith(Uri.UriSchemeHttp + ":")
                        && !pCleanedFilePath.ToLower().StartsWith(Uri.UriSchemeHttps + ":"))
                    {
                        return false;
                    }
                }
                
                if (Redline.Core.DMSManager.GetSiteMatchWithCancel(pCleanedFilePath, out pAdmsItem, out bool pForceChoice, out pUserCancelled, false, false) &&
                    pAdmsItem != null && pAdmsItem is DMSSharePointConfig)
                {
                    if (pCleanedFilePath.EndsWith(".pdf") || pCleanedFilePath.EndsWith(".bex"))
                    {
                        return true;
                    }
                    else
                    {
                        // check for extensions on the end...
                        try
                        {
                            string sBaseFileNameMinusSlash = Path.GetFileName(pCleanedFilePath.Trim(new char[] { '/' }));
                            if (sBaseFileNameMinusSlash.IndexOf(".") == -1)
                            {
                                // may be a folder
                                return true;
                            }
                        }
                        catch
                        {
                            // ignore all exceptions
                        }
                    }
                }

                try
                {
                    // The path is URL-decoded before it is offered as a new site. A decoding
                    // failure leaves the path as it was.
                    pCleanedFilePath = WebUtil.BBUrlDecode(pCleanedFilePath, true);
                }
                catch
                {
                    // ignore
                }

                // Only a new config that the user confirms ends the method with true here.
                if (pAllowAddNew && AddNewDMSSharePoint(pCleanedFilePath, pSavingFile, true, out pAdmsItem, out pUserCancelled, out acceptFailure, false))    // user may have allowed an alias here
                    return true;

                // A cancel or a refusal to accept failure stops at once. Otherwise the loop runs
                // its second pass, and after two passes the result is false.
                if (pUserCancelled || !acceptFailure)
                    return false;
                // else, retry the loop
            }
            return false;
        }
        #endregion Test and create object if WebDev Hyperlink path is really SharePoint

        #region CheckOut, GetDocument
        /// <summary>
        /// The upload happens only when the source file exists, the folder belongs to this instance
        /// and login succeeds; otherwise the result is null. An existing remote file is replaced
        /// only when ReplaceExisting is set. Without it, the result is null, with a message only
        /// when Warn is set. A new file is copied into the local drafts tree and uploaded as a new
        /// document.
        /// </summary>
        internal ADMSDocument UploadFile(DMSSharePointFolder Folder, String FilePathToUpload, bool ReplaceExisting, bool Warn)
        {
            bool pShowErrorMsg = Warn;
            try
            {
                if (File.Exists(System.IO.Path.GetFullPath(FilePathToUpload)) == false)
                    return null;

                if (Folder.DMS != this)
                    return null;

                if (Login() == false)
                    return null;

                string filename = Path.GetFileName(FilePathToUpload);
                string sFolder = Folder.ServerPath;
                string sFolderPath = Folder.ParentPath;
                // The remote name uses the folder's server path, while the local draft path is
                // built from the parent path, so the two stay in separate naming schemes.
                string sNewRemoteFileName = SpPathCombine(new String[] { sFolder, filename });
                string sNewLocalFileName = this.GetLocalDraftPath(sFolderPath, filename);

                // check for duplicates in Remote
                if (Folder.FileExists(filename))
                {
                    if (ReplaceExisting)
                    {
                        // When the remote file is already loaded as a document, that object is
                        // checked out and its local file overwritten from the source. The document
                        // is returned without an upload call in this branch.
                        Document document = Redline.Core.Documents.GetActiveAndInactiveDocument(sNewRemoteFileName);
                        if (document != null)
                        {
                            return Redline.Core.GetInvoker().Invoke(new Func<ADMSDocument>(() =>
                            {
                                DMSSharePointDocument doc = document.DMSDocument as DMSSharePointDocument;
                                if (!this.CheckOutDocument(doc, pShowErrorMsg, false, false))
                                    return null;
                                doc.CopyToLocalFile(System.IO.Path.GetFullPath(FilePathToUpload));
                                return doc;
                            })) as ADMSDocument;
                        }

                        // Otherwise the remote file is checked out first, so its local draft
                        // exists before the source is copied over it. The result is returned only
                        // when the upload reports success. Both branches run through the core's
                        // invoker, and the returned object is cast back.
                        return Redline.Core.GetInvoker().Invoke(new Func<ADMSDocument>(() =>
                        {
                            DMSSharePointDocument returnDMSDoc = CheckOut(sNewRemoteFileName, false) as DMSSharePointDocument;
                            if (returnDMSDoc == null)
                                return null;

                            File.Copy(System.IO.Path.GetFullPath(FilePathToUpload), returnDMSDoc.LocalFileName, true);
                            bool success;
                            this.UploadFile(returnDMSDoc, String.Empty, false, out success, false, -1);
                            if (success)
                                return returnDMSDoc;
                            return null;
                        })) as ADMSDocument;
                    }
                    else
                    {
                        // With Warn false, no message is shown, and control reaches the final
                        // return null.
                        if (pShowErrorMsg)
                        {
                            string sErrMsg = String.Format(Mirilix.Properties.Resources.ErrCannotCreateFileAlreadyExists, sNewRemoteFileName);
                            if( Redline.Core != null)
                                Redline.Core.DoErrorMessage(sErrMsg);
                            return null;
                        }
                    }
                }
                else
                {
                    // Upload new
                    // Copy the file to upload into the local drafts folder
                    string sFromPath = System.IO.Path.GetFullPath(FilePathToUpload);
                    string sToPath = sNewLocalFileName;

                    string sFolderOnly = Path.GetDirectoryName(sToPath);
                    // The draft folder is created on demand, because File.Copy fails when the
                    // target directory is missing.
                    if (!Directory.Exists(sFolderOnly))
                        Directory.CreateDirectory(sFolderOnly);

                    File.Copy(sFromPath, sToPath, true);

                    // A new document starts with check-out state None before its first upload.
                    DMSSharePointDocument returnDMSDoc = new DMSSharePointDocument(this, ADMSCheckoutState.None, sNewLocalFileName, Folder.ParentPath, true);
                    bool success;
                    this.UploadFile(returnDMSDoc, String.Empty, false, out success, false, -1);
                    if (success)
                        return returnDMSDoc;
                    else
                        return null;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return null;
        }
        #endregion CheckOut, GetDocument
        #endregion Document & Folder access

        #region Folders Documents
        #region Folder Access
        /// <summary>
        /// Wraps the path in a folder object; pCreateOnServer is not used by this method.
        /// </summary>
        public override ADMSFolder CreateFolder(String pPath, bool pCreateOnServer)
        {
            return new DMSSharePointFolder(this, pPath);
        }

        /// <summary>
        /// The folder is created on the server through the parent path, while the returned object
        /// is built from the server path. The result is null when the parent is not a SharePoint
        /// folder, when pCreateOnServer is false, or when NewSubFolder returns false.
        /// </summary>
        public override Mirilix.Framework.DMS.ADMSFolder CreateSubFolder(Mirilix.Framework.DMS.ADMSFolder pParentDMSFolder, String pSubFolder, bool pCreateOnServer)
        {
            DMSSharePointFolder SharePointFolder = pParentDMSFolder as DMSSharePointFolder;
            if (SharePointFolder != null)
            {
                string sNewFolder = SpPathCombine(new String[] { SharePointFolder.ServerPath, pSubFolder });
                string sNewCleanFolder = SpPathCombine(new String[] { SharePointFolder.ParentPath, pSubFolder });

                bool alreadyExists;
                if (pCreateOnServer && this.NewSubFolder(sNewCleanFolder, out alreadyExists))
                    return CreateFolder(sNewFolder, false);
                else
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Logs in first and returns null when login fails or the user cancels. It then queries the
        /// library for the folder, limited by the given extension list, and stores each row in
        /// m_asDocLibraryCurrentContents keyed by server path plus file name.
        /// </summary>
        private List<ADMSDocument> CacheFolderRows(DMSSharePointFolder FolderToBrowse, List<String> arExunts, out bool pLoginCancelled)
        {
            if (this.Login(out pLoginCancelled, false, false) == false)
                return null;

            // CAML query - the Xml this web service method returned
            string sCallerLogID;
            List<XmlNode> versionCollectionNodeXml = this.GetLibraryCollection(null, FolderToBrowse.ParentPath, out sCallerLogID, false, arExunts);
            if (versionCollectionNodeXml == null)
                return null;

            DataTable dataTable = this.GetTableFromDataSet(versionCollectionNodeXml, FolderToBrowse.RelativeDocumentLibraryName);

            List<ADMSDocument> sharePointDocumentList = new List<ADMSDocument>();
            foreach (DataRow rowDealingData in dataTable.Rows)
            {
                string filename = (string)rowDealingData[SP_DATA_DOCUMENT_NAME];
                string sPath = SpPathCombine(new String[] { FolderToBrowse.ServerPath, filename });
                this.m_asDocLibraryCurrentContents.Add(sPath, rowDealingData);
            }

            if (sharePointDocumentList.Count > 0)
                return sharePointDocumentList;

            return null;
        }

        /// <summary>
        /// Lists only non-folder rows and takes the extension from the document-type column when it
        /// holds a string, otherwise from the file name. The filter is expected with its leading
        /// dot and matches with or without it: for ".bex", both ".bex" and "bex" pass, in any case.
        /// Documents that are already loaded are reused, and others are opened. An empty result
        /// gives null rather than an empty array.
        /// </summary>
        internal ADMSDocument[] GetDocuments(DMSSharePointFolder pFolderToBrowse, string filterBex = null)
        {
            // CAML query - the Xml this web service method returned
            string sCallerLogID;
            List<XmlNode> versionCollectionNodeXml = this.GetLibraryCollection(null, pFolderToBrowse.ParentPath, out sCallerLogID, false, null);
            if (versionCollectionNodeXml == null)
                return null;

            DataTable dataTable = this.GetTableFromDataSet(versionCollectionNodeXml, pFolderToBrowse.RelativeDocumentLibraryName);

            List<ADMSDocument> sharePointDocumentList = new List<ADMSDocument>();
            // dataTable Rows are not API objects, just collections of data
            string filterBexNoDot = !string.IsNullOrEmpty(filterBex) ? filterBex.Substring(1) : null;
            foreach (DataRow rowDealingData in dataTable.Rows)
            {
                if ((string)rowDealingData[DMSSharePoint.SP_DATA_IS_SUBFOLDER] != DMSSharePoint.SP_DATA_YES)
                {
                    string filename = (string)rowDealingData[DMSSharePoint.SP_DATA_DOCUMENT_NAME];
                    string extn;
                    if (rowDealingData[DMSSharePoint.SP_DATA_DOCUMENT_TYPE] is string)
                        extn = (string)rowDealingData[DMSSharePoint.SP_DATA_DOCUMENT_TYPE];
                    else
                        extn = Path.GetExtension(filename);
                    // A row without an extension is skipped only when a filter is given. Without a
                    // filter every file row passes.
                    if (string.IsNullOrEmpty(extn) == false || string.IsNullOrEmpty(filterBex))
                    {
                        if (string.IsNullOrEmpty(filterBex) || extn.Equals(filterBex, StringComparison.OrdinalIgnoreCase) || extn.Equals(filterBexNoDot, StringComparison.OrdinalIgnoreCase))
                        {
                            string sPath = SpPathCombine(new String[] { pFolderToBrowse.ServerPath, filename });
                            this.GetLocalDraftPath(pFolderToBrowse.ParentPath, filename);

                            Document document = Redline.Core.Documents.GetActiveAndInactiveDocument(sPath);
                            DMSSharePointDocument doc;
                            if (document != null && document.DMSDocument != null)
                                doc = document.DMSDocument as DMSSharePointDocument;
                            else
                                OpenFile(sPath, false, out doc);
                            if (doc != null)
                               sharePointDocumentList.Add(doc);
                        }
                    }
                }
            }

            if (sharePointDocumentList.Count > 0)
                return sharePointDocumentList.ToArray();

            return null;
        }

        /// <summary>
        /// Rows flagged as subfolders become folder objects named server path + "/" + row name. An
        /// empty result gives null.
        /// </summary>
        internal ADMSFolder[] GetSubFolders(DMSSharePointFolder pFolderToBrowse)
        {
            // CAML query - the Xml this web service method returned
            string sCallerLogID;
            List<XmlNode> versionCollectionNodeXml = this.GetLibraryCollection(null, pFolderToBrowse.ParentPath, out sCallerLogID, false, null);
            if (versionCollectionNodeXml == null)
                return null;

            DataTable dataTable = this.GetTableFromDataSet(versionCollectionNodeXml, pFolderToBrowse.RelativeDocumentLibraryName);

            List<ADMSFolder> sharePointFolderList = new List<ADMSFolder>();
            // dataTable Rows are not API objects, just collections of data
            foreach (DataRow rowDealingData in dataTable.Rows)
            {
                if ((string)rowDealingData[DMSSharePoint.SP_DATA_IS_SUBFOLDER] == DMSSharePoint.SP_DATA_YES)
                {
                    string sSubfolderName = (string)rowDealingData[DMSSharePoint.SP_DATA_DOCUMENT_NAME];
                    sharePointFolderList.Add(new DMSSharePointFolder(this, pFolderToBrowse.ServerPath + "/" + sSubfolderName));
                }
            }

            if (sharePointFolderList.Count > 0)
                return sharePointFolderList.ToArray();

            return null;
        }

        /// <summary>
        /// Builds the server path of the file inside the folder and asks the server whether it
        /// exists.
        /// </summary>
        internal bool FileExistsInFolder(DMSSharePointFolder FolderToBrowse, string filename)
        {
            string sNewFolder = DMSSharePoint.SpPathCombine(new String[] { FolderToBrowse.ServerPath, filename });
            return this.CheckFileExists(sNewFolder, false);
        }
        #endregion Folder Access
        #endregion Folders Documents

        #region Utility
        #region SpPathCombine
        public static string SpPathCombine(params String[] pPath)
        {
            StringBuilder sb = new StringBuilder();
            foreach (String s in pPath)
            {
                sb.Append(s);
                sb.Append("/");
            }

            sb.Replace("\\", "/");
            sb.Replace("///", "/");
            sb.Replace("//", "/");
            sb.Replace(":/", "://");
            return sb.ToString().Trim(new char[] { '/' });
        }
        #endregion SpPathCombine
        #endregion Utility

        #region Hyperlinks
        public override DMSHyperlinkMode HyperlinkMode
        {
            get
            {
                //SharePoint allows Hyperlinks to be Absolute or Relative to site root
                return DMSHyperlinkMode.Absolute | DMSHyperlinkMode.Relative;
            }
        }

        /// <summary>
        /// Adds PREFIX_KEY in front unless the URL already starts with it in any case, so calling
        /// it twice does not double the prefix.
        /// </summary>
        public override string BuildFullPath(string pURL)
        {
            if (pURL.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                return pURL;

            return PREFIX_KEY + pURL;
        }
        #endregion
        #endregion abstract Members

        #region Ext Param Name and Value Halt Output casing logic
        /// <summary>
        /// Bare '&amp;' and "&amp;#038;" both end up as "&amp;#038;", so running the method twice
        /// gives the same string.
        /// </summary>
        private string EscapeAmpersands(string p)
        {
            // Decodes existing "&#038;" first so that already-escaped ampersands are not escaped
            // twice; "a&#038;b&c" becomes "a&#038;b&#038;c".
            return p.Replace("&#038;", "&").Replace("&", "&#038;");
        }
        #endregion Ext Param Name and Value Halt Output casing logic

        #region Exceptions
        /// <summary>
        /// Appends a tab-indented detail line only for a SoapException whose Detail has text. Any
        /// other exception leaves the builder unchanged.
        /// </summary>
        private static void AppendSoapExceptionDetail(Exception e, StringBuilder hyStr)
        {
            if (e is SoapException)
            {
                SoapException soapException = e as SoapException;
                if (soapException.Detail != null && !string.IsNullOrEmpty(soapException.Detail.InnerText))
                {
                    hyStr.Append("\r\n\t\t");
                    hyStr.Append("Soap Exception Detail: " + soapException.Detail.InnerText);
                    hyStr.Append("\r\n");
                }
            }
        }
        #endregion Exceptions
        #endregion Method
    }
}
