/*
 * Connects to SharePoint through the client object model (CSOM) and performs the document
 * operations the base DMSSharePoint class asks for: sign-in, existence checks, check-out and
 * check-in, download, upload, listing library contents, folder creation and version handling.
 * Login builds the single ClientContext that all other members share. Most operations get a file
 * or list by URL, queue the requests, and send them in one round trip with ExecuteQuery. Values
 * such as file.Exists or a ClientResult's Value are only filled after that call returns. Several
 * methods run inside DialogSharePointProgress.RunProgress and pass their results out through
 * captured locals.
 */
using Microsoft.SharePoint.Client;
using OfficeDevPnP.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Xml;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Core.Utilities.Extensions;


namespace Mirilix.Windows.DMS.SharePoint
{
    using AuthenticationManager = OfficeDevPnP.Core.AuthenticationManager;

    public class DMSSharePointCsom : DMSSharePoint, IDisposable
    {
        /// <summary>
        /// Used both as the size limit for a single-request upload and as the slice size for larger
        /// uploads: 3 * 1024 * 1024 = 3145728 bytes.
        /// </summary>
        private const int FILE_CHUNK_SIZE_IN_MB = 3;

        /// <summary>
        /// The one context used by every request in this class; Login disposes and replaces it, and
        /// Dispose releases it.
        /// </summary>
        private ClientContext _clientContext = null;
        protected ClientContext ClientContext
        {
            get => _clientContext;
            set
            {
                if (_clientContext != value)
                    _clientContext = value;
            }
        }

        public DMSSharePointCsom(InputManager inputManager, IWinDMSManager dmsManager) 
            : base(inputManager, dmsManager)
        { }

        /// <summary>
        /// Signs in to the current DataSource with empty credentials and shows error popups; the
        /// check-in-comments flag and the cancel result are thrown away.
        /// </summary>
        public override bool Login()
        {
            var checkInComments = false;
            bool userCancelled;
            return Login(DataSource, string.Empty, string.Empty, new SecureString(), out userCancelled, false, false, ref checkInComments);
        }

        /// <summary>
        /// Virtual so a subclass can supply a context built another way; Login treats a null return
        /// as a failed sign-in.
        /// </summary>
        protected virtual ClientContext GetClientContext()
        {
            return new AuthenticationManager().GetWebLoginClientContext(DataSource);
        }
        
        /// <summary>
        /// Called only after a sign-in request has succeeded.
        /// </summary>
        protected virtual void TrackAuthenticationAnalytics()
        {
            Analytics.EventTrack(AnalyticsCategory.SharePoint, "AuthenticationType", "Modern");
        }

        /// <summary>
        /// The first request loads the current user. It is what proves the connection works, and it
        /// also fills ServerVersion and the user's email used below.
        /// </summary>
        protected override bool Login(String pDataSource, String pLoginName, String pDomain, SecureString pPassword, out bool pUserCancelled, Boolean pSkipErrorPopup, bool pPossiblyNotSharePoint, ref bool pSaveCreds)
        {
            pUserCancelled = false;
            try
            {
                // A second call while signed in returns at once. After LogoutInternal the state is
                // loggedOut, so the next call builds a new context.
                if (DMSState == DMSState.loggedIn && _clientContext != null)
                    return true; //don't log in twice!

                // The site from the configuration overrides the pDataSource argument.
                DataSource = m_oDMSConfig.Site;

                // The old context is released before it is replaced, so relogging does not leave
                // it open.
                _clientContext?.Dispose();
                _clientContext = GetClientContext();
                if (ClientContext == null)
                    return false;

                ClientContext.Load(ClientContext.Web.CurrentUser);
                try
                {
                    // DMSWebTimeout is in seconds and RequestTimeout in milliseconds. Example: 300
                    // s becomes 300000 ms. The timeout is only ever raised, never lowered below
                    // the context's current value.
                    var dmsConnectionTimeOut = APreferences.Keg.DMSWebTimeout;
                    //if user increased the connection timeout
                    if (dmsConnectionTimeOut > APreferences.Keg.DMSWebTimeout_Default)
                    {
                        //convert sec to ms
                        var loginRequestTime = dmsConnectionTimeOut * 1000;
                        if (loginRequestTime > ClientContext.RequestTimeout)
                        {
                            ClientContext.RequestTimeout = loginRequestTime;
                            PDFUtil.Report.Debug($"Set custom SharePoint Request timeout value (ms): {ClientContext.RequestTimeout}");
                        }
                    }

                    ClientContext.ExecuteQuery();
                }
                catch (Exception ex)
                {
                    // pSkipErrorPopup silences the message only for a failed request. Any other
                    // exception reaches the outer catch, which always shows it.
                    if (!pSkipErrorPopup)
                    {
                        _messageManager?.DoErrorMessage(CoreLoc.Translated.StrUnableToSignInCheckCredentials);
                    }
                    PDFUtil.Report.Err(ex);
                    return false;
                }

                // ServerVersion is only known after the ExecuteQuery above has returned.
                var version = GetSharePointVersion(ClientContext.ServerVersion.Major, ClientContext.ServerVersion.Build);

                AnalyticsLogSharePointVersion(version);

                TrackAuthenticationAnalytics();

                LoginName = ClientContext.Web.CurrentUser.Email;
                Domain = m_oDMSConfig?.Domain;
                DMSState = DMSState.loggedIn;
                return (_clientContext != null);
            }
            catch (Exception ex)
            {
                _messageManager?.DoErrorMessage(CoreLoc.Translated.StrUnableToSignInCheckCredentials);
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Clears the site and the state but keeps the context; Login builds a new one anyway once
        /// the state is no longer loggedIn.
        /// </summary>
        protected override System.Threading.Tasks.Task<bool> LogoutInternal()
        {
            DataSource = string.Empty;
            DMSState = DMSState.loggedOut;
            return System.Threading.Tasks.Task.FromResult(true);
        }

        /// <summary>
        /// The file URL is the context URL followed by pPathSuffix. If the sign-in fails and leaves
        /// no context, the exception is caught here and the result is false.
        /// </summary>
        protected override bool FileExists(String pOnlinePath, string pPathSuffix)
        {
            if (DMSState != DMSState.loggedIn || ClientContext == null)
            {
                Login();
            }

            try
            {
                Microsoft.SharePoint.Client.File file = ClientContext.Web.GetFileByUrl(StringExtensions.PercentEncodeSpeacialChars(ClientContext.Url + pPathSuffix));
                ClientContext.Load(file, f => f.Exists);
                ClientContext.ExecuteQuery();

                return file != null && file.Exists;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        /// <summary>
        /// A file someone already holds checked out is left as it is and still counts as success.
        /// Any exception gives false without being logged.
        /// </summary>
        protected override bool CheckOutFile(DMSSharePointDocument pSharePointDocument, string lastModified)
        {
            try
            {
                Microsoft.SharePoint.Client.File file = ClientContext.Web.GetFileByUrl(StringExtensions.PercentEncodeSpeacialChars(pSharePointDocument.RemoteFilePathUriString));
                ClientContext.Load(file);
                ClientContext.ExecuteQuery();

                if(file.CheckOutType == CheckOutType.None)
                {
                    file.CheckOut();
                }
                ClientContext.ExecuteQuery();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// OpenBinaryStream is queued before ExecuteQuery, so the metadata and the content come
        /// back in one round trip. content.Value only exists after that call. The data is copied
        /// into the caller's stream, which the caller owns and which is not rewound.
        /// </summary>
        protected override bool DownloadFileToStream(string pOnlinePath, Stream receiveFileStream, out string statusMessage)
        {
            statusMessage = string.Empty;
            try
            {
                Microsoft.SharePoint.Client.File file = ClientContext.Web.GetFileByUrl(StringExtensions.PercentEncodeSpeacialChars(pOnlinePath));
                ClientResult<Stream> content = file.OpenBinaryStream();
                ClientContext.Load(file);
                ClientContext.ExecuteQuery();

                content.Value.CopyTo(receiveFileStream);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes back to the caller, which shows it with the failed download.
                PDFUtil.Report.Err(ex);
                statusMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The file is loaded first, so a missing file fails before the check-in is sent. The
        /// check-in is a minor one and carries the caller's comment.
        /// </summary>
        protected override bool CheckInFile(DMSSharePointDocument pSharePointDocument, string pComments)
        {
            try
            {
                Microsoft.SharePoint.Client.File file = ClientContext.Web.GetFileByUrl(StringExtensions.PercentEncodeSpeacialChars(pSharePointDocument.RemoteFilePathUriString));
                ClientContext.Load(file);
                ClientContext.ExecuteQuery();

                file.CheckIn(pComments, CheckinType.MinorCheckIn);
                ClientContext.ExecuteQuery();
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Files up to 3145728 bytes go in one request, larger ones through
        /// UploadFileSlicePerSlice. Example: 2 MB takes the single path, 10 MB is sliced.
        /// Exceptions are not caught here and go to the caller.
        /// </summary>
        protected override bool UploadFileToSharePoint(String pLocalPath, String pOnlinePath)
        {
            FileInfo source_file_info = new FileInfo(pLocalPath);
            long source_file_size = source_file_info.Length;
            int filechunksizeinbyte = FILE_CHUNK_SIZE_IN_MB * 1024 * 1024;


            if (source_file_size <= filechunksizeinbyte)
            {
                String onlinePath = StringExtensions.PercentEncodeSpeacialChars(pOnlinePath);
                Microsoft.SharePoint.Client.File file = ClientContext.Web.GetFileByUrl(onlinePath);
                ClientContext.Load(file, f => f.Exists);
                // The existence check decides between creating the file and overwriting it.
                ClientContext.ExecuteQuery();
                using Stream inputSaveBinStream = UtilitiesFactory.Worker.CreateFileSourceFactory()
                    .Create(pLocalPath).OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.ReadWrite);
                
                if (!file.Exists)
                {
                    //
                    // File does not exist, so let's create it.
                    //
                    Uri u = new Uri(onlinePath);
                    string path = u.AbsolutePath;
                    // The false argument keeps it from overwriting, which matches the branch where
                    // the file does not exist yet.
                    Microsoft.SharePoint.Client.File.SaveBinaryDirect(ClientContext, path, inputSaveBinStream, false);
                    return true;
                }

                // An existing file is loaded and then written over in place with SaveBinary.
                ClientContext.Load(file);
                ClientContext.ExecuteQuery();
                var saveBinInfo = new FileSaveBinaryInformation();
                saveBinInfo.ContentStream = inputSaveBinStream;
                file.SaveBinary(saveBinInfo);
                ClientContext.ExecuteQuery();
            }
            else
            {
                UploadFileSlicePerSlice(ClientContext, pLocalPath, pOnlinePath);
            }
            return true;
        }

        /// <summary>
        /// Method to upload a file in binary format.
        /// Large documents (more than 3MB) will be chunked into multiple slices and then uploaded.
        /// </summary>
        /// <param name="fileName">full path to the file on disk to be uploaded</param>
        /// <param name="ctx">SharePoint client context object</param>
        public void UploadFileSlicePerSlice(ClientContext ctx, string fileName, string pOnlinePath)
        {
            // This id ties StartUpload, ContinueUpload and FinishUpload into one upload session on
            // the server.
            var guidId = Guid.NewGuid();

            String toOnlinePath = StringExtensions.PercentEncodeSpeacialChars(pOnlinePath);
            Microsoft.SharePoint.Client.File newFile = ClientContext.Web.GetFileByUrl(toOnlinePath);
            int chunk_size_bytes = (FILE_CHUNK_SIZE_IN_MB * 1024 * 1024);
            FileInfo source_file_info = new FileInfo(fileName);
            long source_file_size = source_file_info.Length;
            FileStream FileStreamReader = null;
            try
            {
                FileStreamReader = System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                using (var br = new BinaryReader(FileStreamReader))
                {
                    byte[] buffer = new byte[chunk_size_bytes];
                    byte[] lastBuffer = null;
                    long uploadOffset = 0;
                    long totalUploadedSize = 0;
                    int bytesRead;
                    bool first = true;
                    bool last = false;
                    // Trace for a 7340032-byte file: the first read (3145728) starts the upload;
                    // the second (total 6291456) continues it; the third (1048576, total equal to
                    // the size) finishes it and returns. The method relies on the file being
                    // larger than one slice, as UploadFileToSharePoint ensures, so the first read
                    // is never also the last.
                    while ((bytesRead = br.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        totalUploadedSize += bytesRead;
                        // The final slice is copied into a buffer of exactly bytesRead bytes, so
                        // the server gets no stale bytes from the tail of the reused buffer.
                        if (totalUploadedSize == source_file_size)
                        {
                            last = true;
                            lastBuffer = new byte[bytesRead];
                            Array.Copy(buffer, 0, lastBuffer, 0, bytesRead);
                        }

                        if (first)
                        {
                            using (var contentStream = new MemoryStream())
                            {
                                using (MemoryStream s = new MemoryStream(buffer))
                                {
                                    var result = newFile.StartUpload(guidId, s);
                                    ctx.ExecuteQuery();
                                    //since, its returning a ClientResult so just grab the Value
                                    uploadOffset = result.Value;
                                }

                                first = false;
                            }
                        }
                        else
                        {
                            if (last)
                            {
                                using (MemoryStream s = new MemoryStream(lastBuffer))
                                {
                                    // FinishUpload commits the session, and the return ends the
                                    // loop at once.
                                    newFile = newFile.FinishUpload(guidId, uploadOffset, s);
                                    ctx.ExecuteQuery();
                                    return;
                                }
                            }
                            using (MemoryStream s = new MemoryStream(buffer))
                            {
                                var result = newFile.ContinueUpload(guidId, uploadOffset, s);
                                ctx.ExecuteQuery();
                                uploadOffset = result.Value;
                            }
                        }
                    }
                }
            }
            finally
            {
                FileStreamReader?.Dispose();
            }
        }

        /// <summary>
        /// Builds the whole table for pLibraryFolder and returns the first row whose document name
        /// matches the file-name part of pRemoteFileName (case-insensitive) and whose library
        /// folder matches the cleaned configured prefix. An empty pLibraryFolder returns null even
        /// when the name matches, and pListId always stays empty.
        /// </summary>
        protected override DataRow GetDocumentDataRow(String pRemoteFileName, String pLibraryFolder, out String pListId, bool bShowProgressDlg)
        {
            pListId = string.Empty;

            try
            {
                // If the table build fails it returns null, so reading its Rows throws; the catch
                // below then logs and returns null.
                DataTable allItemsDataTable = BuildDataTableFromItemsList(null, pLibraryFolder, Guid.Empty);
                foreach (DataRow row in allItemsDataTable.Rows)
                {
                    String pDocName = Path.GetFileName(pRemoteFileName);
                    if (String.Compare((String)row[SP_DATA_DOCUMENT_NAME], pDocName, true) == 0)
                    {
                        if (String.IsNullOrEmpty(pLibraryFolder))
                        {
                            return null;
                        }

                        Path.Combine(pLibraryFolder, pDocName).Replace("\\", "/");
                        if (String.Compare((String)row[SP_DATA_LIBRARY_FOLDER], DMSSharePoint.AuditAndCleanLibraryStringPrefix(m_oDMSConfig, pLibraryFolder), true) == 0)
                        {
                            return row;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Unable to query information on file: " + pRemoteFileName);
                return null;
            }
        }

        /// <summary>
        /// pItemsList is not read; the items come from CSOM. Every column is added without a type,
        /// so it holds strings. The result is only complete if RunProgress has run the delegate
        /// before it returns. Because dt is captured, setting it to null in the catch is what the
        /// caller receives.
        /// </summary>
        internal override DataTable BuildDataTableFromItemsList(List<XmlNode> pItemsList, string pCurLevelListName, Guid rootLibraryId)
        {
            DataTable dt = new DataTable();
            DialogSharePointProgress.RunProgress(delegate 
            {
            try
            {
                dt.Columns.Add("documentName");
                dt.Columns.Add("docID");
                dt.Columns.Add("documentType");
                dt.Columns.Add("created");
                dt.Columns.Add("createdBy");
                dt.Columns.Add("author");
                dt.Columns.Add("lastModified");
                dt.Columns.Add("lastModifiedBy");
                dt.Columns.Add("editor");
                dt.Columns.Add("checkedOut");
                dt.Columns.Add("checkedOutBy");
                dt.Columns.Add("checkedOutUserID");
                dt.Columns.Add("documentFileSize");
                dt.Columns.Add("latestVersion");
                dt.Columns.Add("IsSubFolder");
                dt.Columns.Add("libraryFolder");
                dt.Columns.Add("contentType");
                dt.Columns.Add("contentTypeId");
                dt.Columns.Add("documentTitle");
                dt.Columns.Add("metaDataFields");
                ClientContext.Load(ClientContext.Web);
                ClientContext.ExecuteQuery();

                    List library;
                    ListItemCollection allItems;
                
                if (pCurLevelListName != null)
                {
                    List<string> subFolderNames;
                    string libraryName = SplitIntoLibraryAndSubFolders(pCurLevelListName, out subFolderNames);
                
                    // At the root web ServerRelativeUrl is "/", so it is dropped to avoid "//".
                    // For library "Docs", "/" gives "/Docs" and "/sites/Team" gives
                    // "/sites/Team/Docs".
                    string libraryServerRelativeURL = (ClientContext.Web.ServerRelativeUrl != "/" ? ClientContext.Web.ServerRelativeUrl : "") + "/" + libraryName; //  the library name e.g. "/sites/AwesomeTeamSite/Datastore/library";
                    library = ClientContext.Web.GetList(libraryServerRelativeURL);
                    ClientContext.Load(library);
                    ClientContext.ExecuteQuery();

                    string libraryParentURL = (library.ParentWebUrl != "/" ? library.ParentWebUrl : "") + "/" + library.GetWebRelativeUrl();

                    allItems = GetListItemsBySubfolder(library, libraryParentURL, subFolderNames);
                }
                else
                {
                    // This Load is not sent here; it goes out with the ExecuteQuery inside
                    // GetAllListItemsRecursively, which fills library.ParentWebUrl before the loop
                    // reads it.
                    library = ClientContext.Web.GetListById(rootLibraryId);
                    ClientContext.Load(library);
                    allItems = GetAllListItemsRecursively(library);
                }

                foreach (ListItem item in allItems)
                {
                    DataRow dtRow = dt.NewRow();
                    dtRow["documentName"] = item["FileLeafRef"];
                    dtRow["docID"] = item["ID"];
                    dtRow["documentType"] = item["File_x0020_Type"];
                    dtRow["created"] = item["Created_x0020_Date"];
                    dtRow["createdBy"] = item["Created_x0020_By"];
                    dtRow["author"] = (item["Author"] as FieldUserValue)?.Email;
                    DateTime dt2;
                    // If the Modified value does not parse, lastModified stays empty instead of
                    // throwing.
                    if(DateTime.TryParse(item["Modified"].ToString(), out dt2))
                    {
                        dtRow["lastModified"] = dt2.ToString("yyyy-MM-ddTHH:mm:ssZ");
                    }
                    dtRow["lastModifiedBy"] = item["Modified_x0020_By"];
                    dtRow["editor"] = (item["Editor"] as FieldUserValue)?.Email;
                    // An item counts as checked out only when it has a CheckoutUser.
                    dtRow["checkedOut"] = (item["CheckoutUser"] == null) ? "No" : "Yes";
                    dtRow["checkedOutBy"] = (item["CheckoutUser"] as FieldUserValue)?.Email;
                    dtRow["checkedOutUserID"] = (item["CheckoutUser"] as FieldUserValue)?.LookupId;
                    int i;
                    // A size that does not parse leaves i at 0, so the row shows the size
                    // ConvertBytesToKB gives for 0.
                    int.TryParse(item["File_x0020_Size"].ToString(), out i);
                    dtRow["documentFileSize"] = ConvertBytesToKB(i).ToString();
                    dtRow["latestVersion"] = item["_UIVersionString"];
                    // Only files have a File_x0020_Type, so an item without one is marked as a
                    // subfolder.
                    dtRow["IsSubFolder"] = (item["File_x0020_Type"] != null) ? "No" : "Yes";
                    dtRow["libraryFolder"] = GetLibraryNameWithSubfoldersPathFromFileDirRef(library.ParentWebUrl, item["FileDirRef"].ToString());
                    dtRow["contentType"] = item.ContentType.Name;
                    dtRow["contentTypeId"] = item["ContentTypeId"];
                    dtRow["documentTitle"] = item["Title"];
                    dt.Rows.Add(dtRow);
                }

                // Marks all rows unchanged, so the table starts with no pending edits.
                dt.AcceptChanges();
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
                dt = null; //something went wrong
            }            
             
            }, false);
            return dt;
        }

        /// <summary>
        /// A further example: "/" trims to "" and gives library "" with no subfolders. "A/B/C"
        /// gives library "A" and subfolders "B" and "C".
        /// </summary>
        private static string SplitIntoLibraryAndSubFolders(string pCurLevelListName, out List<string> subFolderNames)
        {
            //e.g. if pCurLevelListName is "/MIP/DOCUMENTS"
            //   then libraryName is "MIP" 
            pCurLevelListName = pCurLevelListName.TrimStart('/');
            var splitStr = pCurLevelListName.Split('/');
            var libraryName = splitStr.FirstOrDefault();
            //  and subFolderNames is a list containing "DOCUMENTS"
            subFolderNames = new List<string>();
            for (var i = 1; i < splitStr.Length; i++)
            {
                subFolderNames.Add(splitStr[i]);
            }
            return libraryName;
        }

        private ListItemCollection GetListItemsBySubfolder(List library, string libraryParentURL, List<string> subFolderNames)
        {
            CamlQuery query = new CamlQuery();
            // Scope 'DefaultValue' returns only the items directly in the folder, as for the
            // library's top level.
            query.ViewXml = @"<View Scope='DefaultValue'>
                                    <Query>
                                    </Query>
                                </View>";
            // The folder's server-relative URL is the library's followed by the subfolder names,
            // e.g. "/sites/AwesomeTeamSite/library/Drawings/2024".
            query.FolderServerRelativeUrl = subFolderNames.Count > 0 ? libraryParentURL + "/" + string.Join("/", subFolderNames) : libraryParentURL;
            // The items and their default fields come back in one round trip.
            var items = library.GetItems(query);
            ClientContext.Load(items);
            ClientContext.ExecuteQuery();
            return items;
        }

        /// <summary>
        /// No FolderServerRelativeUrl is set, and Scope='DefaultValue' does not descend into
        /// folders, so the items returned are those at the library's top level. The ExecuteQuery
        /// also sends any Load the caller queued, such as the library itself.
        /// </summary>
        private ListItemCollection GetAllListItemsRecursively(List library)
        {
            CamlQuery query = new CamlQuery();
            query.ViewXml = @"<View Scope='DefaultValue'>
                                    <Query>
                                    </Query>
                                </View>";
            var allItems = library.GetItems(query);
            ClientContext.Load(allItems);
            ClientContext.ExecuteQuery();
            return allItems;
        }

        /// <summary>
        /// Keys are the web-relative URLs of document libraries only, and values are their list ids
        /// as strings. Any failure, including one where sign-in left no context, is logged and
        /// gives null. pGetAllLists is not read.
        /// </summary>
        internal override Dictionary<String, String> GetLibraryNamesFromSite(bool pGetAllLists = false)
        {
            try
            {
                if (DMSState != DMSState.loggedIn || ClientContext == null)
                {
                    Login();
                }

                ClientContext.Load(ClientContext.Web.Lists);
                ClientContext.ExecuteQuery();
                return ClientContext.Web.Lists.Where(l => l.BaseTemplate == (int)ListTemplateType.DocumentLibrary).ToDictionary(l => l.GetWebRelativeUrl(), l => l.Id.ToString());
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
            return null;
        }
        /// <summary>
        /// Adds one row flagged as the latest version. The size is the whole number of KB, at least
        /// 1. Example: 500 bytes gives 500 / 1024 = 0, which is raised to 1, and 5000 bytes gives
        /// 4.
        /// </summary>
        private void AddLatestVersionRow(DataTable pDataTable, Microsoft.SharePoint.Client.File pFile)
        {
            if (pDataTable == null || pFile == null)
                return;

            DataRow dtRow = pDataTable.NewRow();
            dtRow[SP_VERSIONDATA_IS_LATEST] = true;
            dtRow[SP_VERSIONDATA_VERSION] = pFile.UIVersionLabel;
            dtRow["created"] = pFile.TimeLastModified;
            dtRow["createdBy"] = String.Empty;
            dtRow[SP_VERSIONDATA_FILESIZE] = (Math.Max(1, pFile.Length / 1024));
            dtRow[SP_VERSIONDATA_COMMENTS] = pFile.CheckInComment;
            dtRow[SP_VERSIONDATA_URL] = ClientContext.Url;
            pDataTable.Rows.Add(dtRow);
        }

        /// <summary>
        /// Strips the web prefix from a FileDirRef. Parent "/" with "/Docs/Sub" gives "Docs/Sub".
        /// Parent "/sites/T" with "/sites/T/Docs/Sub" gives "Docs/Sub". A value without the prefix
        /// comes back unchanged.
        /// </summary>
        private String GetLibraryNameWithSubfoldersPathFromFileDirRef(String parentWebUrl, String fileDirRef)
        {
            var filePath = fileDirRef;
            if (parentWebUrl == "/")
            {
                filePath = fileDirRef.Substring(1);
            }
            else if (fileDirRef.StartsWith(parentWebUrl))
            {
                filePath = fileDirRef.Substring(parentWebUrl.Length + 1);
            }

            return filePath;
        }
        
        /// <summary>
        /// The undo is sent without loading the file first. A missing file or one that is not
        /// checked out fails in ExecuteQuery, is logged, and gives false.
        /// </summary>
        protected override bool UndoCheckOutFromSharePoint(string remoteFileName)
        {
            try
            {
                var fullUrl = StringExtensions.PercentEncodeSpeacialChars(remoteFileName);
                var file = ClientContext.Web.GetFileByUrl(fullUrl);
                file.UndoCheckOut();
                ClientContext.ExecuteQuery();
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Disposes the context but keeps the reference, so it must not be used after this call.
        /// </summary>
        public void Dispose()
        {
            ClientContext?.Dispose();
        }
        
        internal override bool CreateSubFolderOnline(string pSubFolder, out bool pAlreadyExists)
        {
            pAlreadyExists = false;

            // Login returns at once when already signed in, so this only costs a request when the
            // state is not loggedIn.
            if (!Login())     // Just to be sure that we're logged in
                return false;

            var success = false;
            var alreadyExists = false;

            DialogSharePointProgress.RunProgress(delegate
            {
                try
                {
                    var pathParts = pSubFolder.Split('/');
                    // Everything before the last '/' is the parent, and the last part is the new
                    // folder's name. For example "/sites/T/Docs/A/New" gives parent
                    // "/sites/T/Docs/A" and name "New". A path without '/' gives an empty parent.
                    var parentPath = String.Join("/", pathParts.Take(pathParts.Count() - 1).ToArray());
                    ClientContext.Web.GetFolderByServerRelativeUrl(parentPath).AddSubFolder(pathParts.Last(), new ListItemUpdateParameters());
                    ClientContext.Load(ClientContext.Web);
                    ClientContext.ExecuteQuery();
                    success = true;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    var se = ex as ServerException;
                    if (se != null && se.ServerErrorCode == -2130245363) // the folder exists on the server
                    {
                        alreadyExists = true;
                    }
                }
            }, false);

            // Results are handed out through captured locals, because out parameters cannot be
            // assigned inside the delegate.
            pAlreadyExists = alreadyExists;
            return success;
        }

        /// <summary>
        /// The file's versions, the current one first (marked latest) and then the earlier ones,
        /// most recent first. The client object model answers with objects, so pXmlQuery (a
        /// versions service answer) is not read.
        /// </summary>
        internal override DataTable QueryVersions(string pFileName, string pXmlQuery)
        {
            try
            {
                // Every column holds strings, so the latest flag is stored as SP_DATA_YES or
                // SP_DATA_NO rather than a bool.
                var dataTable = new DataTable();
                dataTable.Columns.Add(SP_VERSIONDATA_VERSION);
                dataTable.Columns.Add(SP_VERSIONDATA_CREATED);
                dataTable.Columns.Add(SP_VERSIONDATA_CREATED_BY);
                dataTable.Columns.Add(SP_VERSIONDATA_FILESIZE);
                dataTable.Columns.Add(SP_VERSIONDATA_COMMENTS);
                dataTable.Columns.Add(SP_VERSIONDATA_URL);
                dataTable.Columns.Add(SP_VERSIONDATA_IS_LATEST);

                Microsoft.SharePoint.Client.File file = ClientContext.Web.GetFileByUrl(StringExtensions.PercentEncodeSpeacialChars(pFileName));
                ClientContext.Load(file);
                ClientContext.Load(file.Versions);
                // The file and its version collection come back in one round trip.
                ClientContext.ExecuteQuery();

                DataRow current = dataTable.NewRow();
                current[SP_VERSIONDATA_VERSION] = file.UIVersionLabel;
                current[SP_VERSIONDATA_CREATED] = file.TimeLastModified;
                current[SP_VERSIONDATA_CREATED_BY] = file.ModifiedBy?.Email;
                // The current file's Length is a long and goes through ConvertLBytesToKB, while
                // the versions' Size goes through ConvertBytesToKB.
                current[SP_VERSIONDATA_FILESIZE] = ConvertLBytesToKB(file.Length);
                current[SP_VERSIONDATA_COMMENTS] = file.CheckInComment;
                current[SP_VERSIONDATA_URL] = pFileName;
                current[SP_VERSIONDATA_IS_LATEST] = SP_DATA_YES;
                dataTable.Rows.Add(current);

                // A version's URL is relative to the site ("_vti_history/<packed>/<library>/<path>").
                string site = ClientContext.Url.TrimEnd('/');
                foreach (FileVersion version in file.Versions.OrderByDescending(v => v.Created))
                {
                    DataRow row = dataTable.NewRow();
                    row[SP_VERSIONDATA_VERSION] = version.VersionLabel;
                    row[SP_VERSIONDATA_CREATED] = version.Created;
                    row[SP_VERSIONDATA_CREATED_BY] = version.CreatedBy?.Email;
                    row[SP_VERSIONDATA_FILESIZE] = ConvertBytesToKB(version.Size);
                    row[SP_VERSIONDATA_COMMENTS] = version.CheckInComment;
                    row[SP_VERSIONDATA_URL] = site + "/" + version.Url;
                    row[SP_VERSIONDATA_IS_LATEST] = SP_DATA_NO;
                    dataTable.Rows.Add(row);
                }
                return dataTable;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return null;
            }
        }

        /// <summary>
        /// A checked-out file is released first. The undo and RestoreByLabel are sent together in
        /// one ExecuteQuery. The file is then checked out again by the current user, so it ends in
        /// a checked-out state as before. innerXml is always null, and any failure gives false.
        /// </summary>
        protected override bool DoRestoreOldVersion(string pCurFileName, string pVersion, out string innerXml)
        {
            innerXml = null;
            bool error = false;
            DialogSharePointProgress.RunProgress(delegate
            {
                try
                {
                    String pCurFileNameEncoded = StringExtensions.PercentEncodeSpeacialChars(pCurFileName);
                    var file = ClientContext.Web.GetFileByUrl(pCurFileNameEncoded);
                    ClientContext.Load(file);
                    ClientContext.ExecuteQuery();
                    var undoCheckIn = file.CheckOutType != CheckOutType.None;
                    if (undoCheckIn)
                    {
                        file.UndoCheckOut();
                    }
                    file.Versions.RestoreByLabel(pVersion);
                    ClientContext.Load(file);
                    ClientContext.ExecuteQuery();
                    if (undoCheckIn)
                    {
                        file.CheckOut();
                        ClientContext.Load(file);
                        ClientContext.ExecuteQuery();
                    }

                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    error = true;
                }
            }, false);
            return !error;
        }

        /// <summary>
        /// DeleteByLabel is sent in the same round trip as the file lookup, so a missing file or an
        /// unknown label fails there and gives false. innerXml is always null.
        /// </summary>
        protected override bool DoDeleteOldVersion(string pCurFileName, string pVersion, out string innerXml)
        {
            innerXml = null;
            bool error = false;
            DialogSharePointProgress.RunProgress(delegate
            {
                try
                {
                    String pCurFileNameEncoded = StringExtensions.PercentEncodeSpeacialChars(pCurFileName);
                    ClientContext.Web.GetFileByUrl(pCurFileNameEncoded).Versions.DeleteByLabel(pVersion);
                    ClientContext.ExecuteQuery();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    error = true;
                }
            }, false);
            return !error;
        }
    }
}
