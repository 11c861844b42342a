/*
 * Connects the application's document management layer to SharePoint sites through the older
 * web-service interface. Login resolves credentials from arguments, configuration or a login
 * dialog, starts an initialization thread and waits on it, retrying a few times before reporting
 * an error. The resulting LoginName, Domain, SecurePassword, UseDefaultCredentials and DMSState
 * are shared state that the download and upload methods read to pick a credential. The
 * list-parsing methods turn SOAP XML responses for libraries, list items and versions into
 * string-keyed dictionaries and DataTables. FileExists and GetDocumentDataRow combine those
 * parsers to find one document by library folder and name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Security;
using System.Xml;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using Preferences = DradeZa.APreferences;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.DMS.SharePoint
{
    using Redline = Mirilix.Framework.Redline;
    using Dependencies = Mirilix.Core.Utilities.Dependencies;

    /// <summary>
    /// Uses the inherited service proxies (ListsSvc, m_oVersionsSvc) and configuration
    /// (m_oDMSConfig, DMSConfig). Most failures are logged and reported as false or null rather
    /// than thrown.
    /// </summary>
    public class DMSSharePointLegacy : DMSSharePoint
    {
        public DMSSharePointLegacy(InputManager inputManager, IWinDMSManager dmsManager) : base(inputManager, dmsManager)
        { }

        /// <summary>
        /// Passes an empty login name and an empty SecureString, so the full overload falls back to
        /// the configured name, domain and password. The cancel flag and the save-credentials
        /// result are discarded, and error popups are allowed.
        /// </summary>
        public override bool Login()
        {
            bool userCancelled;
            bool saveCreds = false;
            return Login(DataSource, string.Empty, string.Empty, new SecureString(), out userCancelled, false, false, ref saveCreds);
        }

        // This is the login that will get called on the main thread.
        protected override bool Login(string pDataSource, string pLoginName, string pDomain, SecureString pPassword, out bool pUserCancelled, bool pSkipErrorPopup, bool pPossiblyNotSharePoint, ref bool pSaveCreds)
        {
            // The out value has to be set before any return, including the marshalled path below,
            // which reads it back.
            pUserCancelled = false;
            var invoker = Redline.Core.GetInvoker();
            // Called off the invoker's thread, the method re-enters itself there with its
            // arguments packed in an array. Slots 4 and 7 match the positions of pUserCancelled
            // and pSaveCreds, and their values are copied back from the array after the call.
            if (invoker.InvokeRequired)
            {
                var args = new object[]{ pDataSource, pLoginName, pDomain, pPassword, pUserCancelled, pSkipErrorPopup, pPossiblyNotSharePoint, pSaveCreds};
                var result = (bool)invoker.Invoke(new HandlerLogin(Login), args);
                pUserCancelled = (bool)args[4];
                pSaveCreds = (bool)args[7];
                return result;
            }

            try
            {
                // Only a session that is not logged in does any work; a logged-in session returns
                // true straight away. pDataSource is not read: the site always comes from
                // m_oDMSConfig.Site.
                if (DMSState != DMSState.loggedIn)
                {
                    // Set up site.
                    DataSource = m_oDMSConfig.Site;

                    // Set up the user name and domain.
                    if (!string.IsNullOrEmpty(pLoginName))
                    {
                        // An argument wins over the configuration. If both are empty, LoginName
                        // keeps the value it had before this call, and the same holds for Domain
                        // below.
                        LoginName = pLoginName;
                    }
                    else if (!string.IsNullOrEmpty(m_oDMSConfig.LoginNameNoDomain))
                    {
                        LoginName = m_oDMSConfig.LoginNameNoDomain;
                    }

                    if (!string.IsNullOrEmpty(pDomain))
                    {
                        Domain = pDomain;
                    }
                    else if (!string.IsNullOrEmpty(m_oDMSConfig.Domain))
                    {
                        Domain = m_oDMSConfig.Domain;
                    }

                    // Set up the password.
                    if (pPassword != null && pPassword.Length > 0)
                    {
                        // A non-empty password argument is used as given, and
                        // UseLegacyAuthentication is then left unchanged.
                        SecurePassword = pPassword;
                    }
                    else
                    {
                        // Only a DMSSharePointConfig carries a stored password and the
                        // legacy-authentication flag. Any other config type leaves SecurePassword
                        // and UseLegacyAuthentication as they were.
                        var config = m_oDMSConfig as DMSSharePointConfig;
                        if (config != null)
                        {
                            if (config.SecurePassword != null && config.SecurePassword.Length > 0)
                            {
                                SecurePassword = config.SecurePassword;
                            }

                            UseLegacyAuthentication = config.UseLegacyAuthentication;
                        }
                    }

                    // Without a site address no login is possible. The state becomes error and the
                    // failure is logged, with no dialog shown.
                    if (string.IsNullOrEmpty(DataSource))
                    {
                        DMSState = DMSState.error;
                        PDFUtil.Report.Err("Cannot attempt SharePoint login because no library site is defined!");
                        return false;
                    }

                    // Do authentication
                    CertificateAuthentication = m_oDMSConfig.CertificateAuthentication;

                    // True when both a password and a login name are known at this point, whether
                    // from arguments, configuration or an earlier session. When true, the first
                    // pass skips the login dialog.
                    bool didUserEnterCredentials = SecurePassword != null && SecurePassword.Length > 0 && !string.IsNullOrEmpty(LoginName);

                    bool loginSucceeded = false;
                    int tryCounter = 0; 
                    // Three attempts by default. Known credentials combined with the
                    // DMSDisableLoginIteration preference allow a single attempt.
                    int iterFailCutoff = 3;
                    if (didUserEnterCredentials && Preferences.Keg.DMSDisableLoginIteration)
                    {
                        iterFailCutoff = 1;
                    }
                        
					 // Each pass picks a credential mode, optionally shows the dialog, runs
					 // initialization and waits on it. Success returns from inside the loop; an
					 // unvalidated site breaks out; anything else counts one try.
					 do
					 {
                        // With no login name and the default-credentials preference, the first
                        // pass tries the Windows identity without a dialog. It also raises the
                        // cutoff by one so the dialog passes still get their full count. For
                        // example, a cutoff of 3 becomes 4: one silent attempt, then up to three
                        // dialog attempts.
                        if (string.IsNullOrEmpty(LoginName) && Preferences.Keg.DMSUseDefaultCredentials)
                        {
						    if (tryCounter == 0)
						    {
							    UseDefaultCredentials = true;
							    ++iterFailCutoff;
						    }
                            else
                            {
                                // From the second pass on, the default-credential attempt is over.
                                // Setting loginSucceeded here switches to explicit credentials and
                                // lets the loop condition count tries.
                                loginSucceeded = true;
                            }
                        }
                        else
                        {
                            loginSucceeded = true;
                        }
						
                        // loginSucceeded is true on every pass except the first default-credential
                        // one, so those passes always use explicit credentials.
                        if (loginSucceeded)
                        {
                            UseDefaultCredentials = false;
                        }
                        
					    // The dialog appears when no credentials were known on entry, or when the
					    // state is error, which happens after a failed pass or at entry. Passes
					    // with known credentials and no error reuse them silently.
					    if (!UseDefaultCredentials)
                        {
							// throw up the login dialog.
							if (!didUserEnterCredentials || DMSState == DMSState.error)
							{
								var dialog = new DialogSharePointLogin(DataSource, pPossiblyNotSharePoint);
                            
								// Pre-fills the combined login-and-domain form of the current user
								// so the user only has to correct it.
								if (!string.IsNullOrEmpty(LoginName))
								{
									dialog.LoginName = LoginAndDomainName;
								}

								dialog.SaveCredentials = pSaveCreds;

								// OK takes new credentials, Ignore marks the site as not
								// SharePoint, and any other result counts as a cancel.
								var result = dialog.ShowDialog(ParentForm);
								if (result == System.Windows.Forms.DialogResult.OK)
								{
									// The password is copied one character at a time into a fresh
									// SecureString, replacing any earlier one rather than
									// appending to it.
									LoginAndDomainName = dialog.LoginName;
									SecurePassword = new SecureString();
									var sp = dialog.PassWord;
									for (int i = 0; i < sp.Length; i++)
									{
										char c = sp[i];
										SecurePassword.AppendChar(c);
									}

									// pSaveCreds is only ever raised here, never cleared, so a
									// caller's true value survives even if the box is left
									// unticked.
									if (dialog.SaveCredentials)
									{
										pSaveCreds = true;
									}
								}
								else if (result == System.Windows.Forms.DialogResult.Ignore)
								{
									// Returns without changing DMSState and with pUserCancelled
									// still false, so callers can tell this apart from a cancel.
									m_bTreatAsNotSharePoint = true;
									return false;
								}
								else
								{
									// A cancel leaves the state at ready instead of error, so no
									// error popup follows.
									pUserCancelled = true;
									DMSState = DMSState.ready;
									return false;
								}
							}
                        }

                        // login
                        var dmsState = DMSState;
                        // A new initialization is started only from the error, ready or loggedOut
                        // states. In any other state the wait below applies to whatever thread
                        // m_oInitializeThread already holds.
                        if (dmsState == DMSState.error || dmsState == DMSState.ready || dmsState == DMSState.loggedOut)
                        {
                            CallInitializationThread();
                        }

						// give the initialization thread time to complete
                        bool bInitFailed = false;
                        // Join waits at most DMSWebTimeout seconds, converted to milliseconds: a
                        // value of 30 gives 30000 ms. Join returns false on timeout, and that
                        // counts as a failed initialization, as does any exception raised while
                        // waiting.
                        if (m_oInitializeThread != null)
                        {
                            DialogSharePointProgress.RunProgress(() =>
                            {
                                try
                                {
                                    bInitFailed = !m_oInitializeThread.Join(Preferences.Keg.DMSWebTimeout * 1000);
                                }
                                catch (Exception ex)
                                {
                                    PDFUtil.Report.Err(ex);
                                    bInitFailed = true;
                                }
                            }, m_bHideConnectionDialog);
                        }

                        // Checked before the timeout, so a site found not to be SharePoint returns
                        // false. It gets no error message, and the credentials are not cleared.
                        if (!m_bIsSharePoint)
                        {
                            return false;
                        }

                        // A timed-out or failed wait ends all retries at once. The credentials are
                        // wiped, the timeout message is shown, and the state becomes error.
                        if (bInitFailed)
                        {
                            LoginName = string.Empty;
                            Domain = string.Empty;
                            SecurePassword = new SecureString();
                            _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointInitTimeout);
                            DMSState = DMSState.error;
                            return false;
                        }

                        // The initialization thread decides success by setting DMSState to
                        // loggedIn; the loop only reads it.
                        if (DMSState == DMSState.loggedIn)
                        {
                            // After a default-credential login, the Windows account name and
                            // domain are recorded as the session identity, so they are what gets
                            // saved below.
                            if (UseDefaultCredentials)
                            {
                                LoginName = Environment.UserName;
                                Domain = Environment.UserDomainName;
                            }

                            // Saving writes the name and domain to the configuration, and the
                            // password as well when the config is a DMSSharePointConfig, then
                            // calls Save.
                            if (pSaveCreds)
                            {
                                m_oDMSConfig.LoginName = LoginName;
                                m_oDMSConfig.Domain = Domain;
                                var config = m_oDMSConfig as DMSSharePointConfig;
                                if (config != null)
                                {
                                    config.SecurePassword = SecurePassword;
                                }

                                m_oDMSConfig.Save();
                            }

                            // Need to query SharePoint's version here if haven't already.
                            if (m_eSharePointVersion == SharePointVersion.Unknown)
                            {
                                // An unknown server version is queried now. A known but not yet
                                // logged version is only applied and logged.
                                PingSharePointSite(null, true);
                            }
                            else if (!m_bLoggedVersion)
                            {
                                SetSharePointMajorVersion(true, true);
                            }

                            return true;
                        }
                        else if (!SiteNameValidated)
                        {
                            // An unvalidated site name leaves the loop on the first failure, so a
                            // bad address gets one attempt rather than repeated prompts. It then
                            // gets the bad-site message below.
                            break;
                        }

						// The loop runs again while the default-credential pass has not yet given
						// way to explicit credentials, or while tries remain under the cutoff.
						++tryCounter;
						
					} while (!loginSucceeded || tryCounter < iterFailCutoff);

                    // only bring up an error dialog if we've gone through this loop once
                    if (DMSState == DMSState.error)
                    {
                        // With popups allowed, the credentials are wiped before the message.
                        // Callers that skip the popup keep the failed credentials in the session.
                        if (!pSkipErrorPopup)
                        {
                            LoginName = string.Empty;
                            SecurePassword = new SecureString();
                            Domain = string.Empty;
                            // A validated site with failed credentials gets the login message; an
                            // unvalidated site gets the bad-site message. Both are formatted with
                            // the site address.
                            if (SiteNameValidated)
                            {
                                if (loginSucceeded)
                                {
                                    _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrLoginSharePoint, DataSource));
                                }
                            }
                            else
                            {
                                _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrLoginSharePointBadSite, DataSource));
                            }
                        }
                        return false;
                    }

                    // Reached when the attempts run out while DMSState is anything other than
                    // error.
                    return true;
                }

                return true;
            }
            catch (Exception exc)
            {
                // Any exception wipes the credentials, is logged, and leaves the session in the
                // error state.
                LoginName = string.Empty;
                SecurePassword = new SecureString();
                Domain = string.Empty;
                PDFUtil.Report.Err(exc);
                DMSState = DMSState.error;
                return false;
            }
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task that is always true.
        /// </summary>
        protected override System.Threading.Tasks.Task<bool> LogoutInternal()
        {
            // Service bindings are released first. The identity, site validation and every
            // per-site cache are then reset, so the next Login rebuilds them from scratch.
            UnbindServices();

            DataSource = string.Empty;
            LoginName = string.Empty;
            SecurePassword = new SecureString();
            Domain = string.Empty;
            RealName = string.Empty;
            SiteNameValidated = false;
            MetaFieldDictionaries.Clear();
            LibrariesCheckedForContentTypes.Clear();
            ContentTypesWithUndefinedRequiredMetadata.Clear();
            DMSState = DMSState.loggedOut;
            CannotQueryUserGroup = false;
            DataRowFileInfoCache.Clear();
            MetaFieldChoiceLists.Clear();
            MetaFieldLookupLists.Clear();
            return System.Threading.Tasks.Task.FromResult(true);
        }

        /// <summary>
        /// Returns true when the library and folder in pPathSuffix resolve and, if a file name is
        /// given, a row with that folder and name exists. Any exception yields false.
        /// </summary>
        protected override bool FileExists(string pFileName, string pPathSuffix)
        {
            try
            {
                var fileExists = false;
                // If the site lookup returns null, reading Keys throws and the outer catch returns
                // false.
                var libraryNames = GetLibraryNamesFromSite(); //Library name : Ext Name
                var libraryNameToCleanLibraryName = new Dictionary<string, string>();
                foreach (var extLibName in libraryNames.Keys)
                {
                    // Lower-case keys let the path's root name match a library case-insensitively.
                    // Two libraries differing only in case make Add throw, and the method then
                    // returns false.
                    libraryNameToCleanLibraryName.Add(extLibName.ToLower(), extLibName);
                }

                List<XmlNode> items = null;

                // On some older installs that have been upgraded from prerelease to release
                // over time, custom SharePoint paths can become confused. Here we check the external
                // path and hidden path to determine the correct library prefix.
                string realPath = string.Empty, realLibraryName = string.Empty;
                // The first lookup resolves the root library through the configured hidden-library
                // string. Any failure, such as a root name missing from either dictionary, drops
                // to the fallback below.
                try
                {
                    // Path the user asked for.
                    var rootLibraryNameHide = GetRootLibraryNameFromPath(pPathSuffix, DMSConfig.HiddenLibraryStr).ToLower();
                    // The value found is the library's internal name, which is later parsed as a
                    // Guid.
                    realLibraryName = libraryNames[libraryNameToCleanLibraryName[rootLibraryNameHide]];
                    items = GetItems(realLibraryName, true, GetLibraryNameAndFolderFromPath(pPathSuffix, DMSConfig.HiddenLibraryStr), pFileName, null, null);
                }
                catch
                {
                    // The fallback runs only when no hidden-library string is configured. It takes
                    // the path's root folder plus "/" as the prefix and retries. Otherwise items
                    // stays null and realLibraryName stays empty.
                    if (string.IsNullOrEmpty(DMSConfig.HiddenLibraryStr))
                    {
                        // Using the hidden path failed and the public path is empty, this can be fixed.
                        realPath = GetRootLibraryNameFromPath(pPathSuffix, string.Empty) + "/";
                        realLibraryName = libraryNames[libraryNameToCleanLibraryName[GetRootLibraryNameFromPath(pPathSuffix, realPath).ToLower()]];
                        items = GetItems(realLibraryName, true, GetLibraryNameAndFolderFromPath(pPathSuffix, null), pFileName, null, null);
                    }
                }

                // If neither lookup succeeded, the Guid constructor throws on the empty name and
                // the outer catch returns false. A null items list makes the builder return null,
                // which the next line also turns into false.
                var rootLibrary = BuildDataTableFromItemsList(items,
                    null, new Guid(realLibraryName));

                if (rootLibrary == null) { return false; }

                // With no file name, a successful library query is enough to report that the
                // folder exists.
                if (string.IsNullOrEmpty(pFileName))
                {
                    fileExists = true;
                }
                else
                {
                    // The directory part of the path, with forward slashes and the same prefix
                    // cleaning as the rows, is the folder to match. For example, "Docs/Sub/a.pdf"
                    // gives "Docs/Sub" before cleaning.
                    var formattedLibrary = Path.GetDirectoryName(pPathSuffix).Replace("\\", "/");
                    formattedLibrary = AuditAndCleanLibraryStringPrefix(DMSConfig, formattedLibrary);
                    foreach (DataRow row in rootLibrary.Rows)
                    {
                        if (string.Compare((string)row[SP_DATA_LIBRARY_FOLDER], formattedLibrary, true) == 0)
                        {
                            if (string.Compare((string)row[SP_DATA_DOCUMENT_NAME], pFileName, true) == 0)
                            {
                                fileExists = true;
                                // Once the file has been found through the fallback prefix, that
                                // prefix is stored as the hidden-library string so later calls
                                // succeed on the first lookup. The DMSSharePointIgnoreHiddenPaths
                                // preference turns this off.
                                if (Preferences.Keg.DMSSharePointIgnoreHiddenPaths || string.IsNullOrEmpty(realPath))
                                {
                                    break;
                                }

                                DMSConfig.HiddenLibraryStr = realPath;
                                break;
                            }
                        }
                    }
                }

                return fileExists;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Streams a remote file into receiveFileStream and returns the result of WebUtil. The
        /// server's etag is read but discarded.
        /// </summary>
        protected override bool DownloadFileToStream(string pOnlinePath, Stream receiveFileStream, out string statusMessage)
        {
            bool retVal;
            string etag;
            // The timeout preference is in seconds; WebUtil receives milliseconds.
            var timeout = Preferences.Keg.DMSWebTimeout * 1000;
            // A null user agent is passed when the preference asks for the default one. Otherwise
            // the string is built from the product's brand name and version.
            var userAgent = Preferences.Keg.DMSSharePointUseDefaultUserAgent ? null : WebUtilInfo.GetUserAgentString(false,
                Dependencies.UtilitiesFactory.Worker.GetBrand().ProductName,
                Dependencies.UtilitiesFactory.Worker.GetBrand().MajorVersion,
                Dependencies.UtilitiesFactory.Worker.GetBrand().MinorVersion);

            // The first matching branch wins: forms authentication with cookies, then
            // certificates, then default credentials, then name with domain, then name alone.
            // Forms authentication sends both the credential and the cookie container.
            if (FormsAuthentication && CookieContainer != null)
            {
                retVal = WebUtil.DownloadFile(pOnlinePath, null, -1, out statusMessage, out etag, receiveFileStream,
                                            true, false, -1, timeout, new NetworkCredential(LoginName, SecurePassword), CookieContainer, false, BypassingForms, userAgent);
            }
            else if (CertificateAuthentication && CertCollection != null)
            {
                // The certificate branch sends no credential and no cookies. It sets the flag that
                // the other branches leave false.
                retVal = WebUtil.DownloadFile(pOnlinePath, null, -1, out statusMessage, out etag, receiveFileStream,
                                            true, false, -1, timeout, null, null, true, BypassingForms, userAgent);
            }
            else if (UseDefaultCredentials)
            {
                // Sends the process's Windows identity from CredentialCache.DefaultCredentials.
                retVal = WebUtil.DownloadFile(pOnlinePath, null, -1, out statusMessage, out etag, receiveFileStream,
                                            true, false, -1, timeout, CredentialCache.DefaultCredentials, null, false, BypassingForms, userAgent);
            }
            else if (!string.IsNullOrEmpty(Domain))
            {
                retVal = WebUtil.DownloadFile(pOnlinePath, null, -1, out statusMessage, out etag, receiveFileStream,
                                            true, false, -1, timeout, new NetworkCredential(LoginName, SecurePassword, Domain), null, false, BypassingForms, userAgent);
            }
            else
            {
                // A credential without a domain, used when Domain is empty.
                retVal = WebUtil.DownloadFile(pOnlinePath, null, -1, out statusMessage, out etag, receiveFileStream,
                                            true, false, -1, timeout, new NetworkCredential(LoginName, SecurePassword), null, false, BypassingForms, userAgent);
            }

            return retVal;
        }

        /// <summary>
        /// Passes the remote path and the last-modified value straight to the Lists service, with
        /// the string "false" as the second argument. Its result is returned as is.
        /// </summary>
        protected override bool CheckOutFile(DMSSharePointDocument pSharePointDocument, string lastModified)
        {
            return ListsSvc.CheckOutFile(pSharePointDocument.RemoteFileName, "false", lastModified);
        }

        /// <summary>
        /// Checks the document back in with the caller's comments and the string "0" as the
        /// check-in type argument of the Lists service.
        /// </summary>
        protected override bool CheckInFile(DMSSharePointDocument pSharePointDocument, string pComments)
        {
            return ListsSvc.CheckInFile(pSharePointDocument.RemoteFileName, pComments, "0");
        }

        /// <summary>
        /// Uploads the local file to pOnlinePath and picks a credential in the same order as
        /// DownloadFileToStream. Each call gets a new file-source factory.
        /// </summary>
        protected override bool UploadFileToSharePoint(string pLocalPath, string pOnlinePath)
        {
            bool retVal = false;
            var timeout = Preferences.Keg.DMSWebTimeout * 1000;
            var userAgent = Preferences.Keg.DMSSharePointUseDefaultUserAgent ? null : WebUtilInfo.GetUserAgentString(false,
                Dependencies.UtilitiesFactory.Worker.GetBrand().ProductName,
                Dependencies.UtilitiesFactory.Worker.GetBrand().MajorVersion,
                Dependencies.UtilitiesFactory.Worker.GetBrand().MinorVersion);

            if (FormsAuthentication && CookieContainer != null)
            {
                // The arguments are the same in every branch except the credential, the cookie
                // container and the certificate flag.
                retVal = WebUtil.UploadFile(pOnlinePath, Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory(), pLocalPath, timeout, 3, true, true, false, -1, new NetworkCredential(LoginName, SecurePassword), CookieContainer, false, BypassingForms, userAgent);
            }
            else if (CertificateAuthentication && CertCollection != null)
            {
                retVal = WebUtil.UploadFile(pOnlinePath, Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory(), pLocalPath, timeout, 3, true, true, false, -1, null, null, true, BypassingForms, userAgent);
            }
            else if (UseDefaultCredentials)
            {
                retVal = WebUtil.UploadFile(pOnlinePath, Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory(), pLocalPath, timeout, 3, true, true, false, -1, CredentialCache.DefaultCredentials, null, false, BypassingForms, userAgent);
            }
            else if (!string.IsNullOrEmpty(Domain))
            {
                retVal = WebUtil.UploadFile(pOnlinePath, Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory(), pLocalPath, timeout, 3, true, true, false, -1, new NetworkCredential(LoginName, SecurePassword, Domain), null, false, BypassingForms, userAgent);
            }
            else
            {
                retVal = WebUtil.UploadFile(pOnlinePath, Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory(), pLocalPath, timeout, 3, true, true, false, -1, new NetworkCredential(LoginName, SecurePassword), null, false, BypassingForms, userAgent);
            }

            return retVal;
        }

        /// <summary>
        /// Finds the data row for one remote file. Returns null when the query fails, no row
        /// matches, or pLibraryFolder is empty.
        /// </summary>
        protected override DataRow GetDocumentDataRow(string pRemoteFileName, string pLibraryFolder, out string pListId,
            bool bShowProgressDlg)
        {
            // Set first so the out value is assigned even when an exception is caught below.
            pListId = string.Empty;

            try
            {
                // The query is by file name alone, so rows from other folders can come back and
                // are filtered below.
                var xmlItemsList = GetXmlItemsList(Path.GetFileName(pRemoteFileName), pLibraryFolder, out pListId, bShowProgressDlg, null);

                if (xmlItemsList == null)
                {
                    DradeZa.Util.PDFUtil.Report.Err("Unable to query information on file: " + pRemoteFileName);
                    return null;
                }

                // pLibraryFolder also acts as the level filter, so only items whose directory
                // reference ends with that folder become rows. If the builder returns null, the
                // loop throws and the catch returns null.
                var table = BuildDataTableFromItemsList(xmlItemsList, pLibraryFolder);
                foreach (DataRow dr in table.Rows)
                {
                    string fileName = Path.GetFileName(pRemoteFileName);
                    // Names and folders are compared case-insensitively. The folder is cleaned the
                    // same way the builder cleans its rows' folders.
                    if (string.Compare((string)dr[SP_DATA_DOCUMENT_NAME], fileName, true) == 0)
                    {
                        // Without a library folder, a matching name is not accepted and the method
                        // gives up at once.
                        if (string.IsNullOrEmpty(pLibraryFolder))
                        {
                            return null;
                        }

                        var folderPlusName = Path.Combine(pLibraryFolder, fileName).Replace("\\", "/");
                        if (string.Compare((string)dr[SP_DATA_LIBRARY_FOLDER], AuditAndCleanLibraryStringPrefix(m_oDMSConfig, pLibraryFolder), true) == 0)
                        {
                            return dr;
                        }
                    }
                }

                return null;
            }
            catch (Exception exc)
            {
                DradeZa.Util.PDFUtil.Report.Err(exc, "Unable to query information on file: " + pRemoteFileName);
                return null;
            }
        }

        //creates a datatable from an itemslist - if curlevel is null the root level items are ignored (only valid if itemslist was queried on the root level)
        internal override DataTable BuildDataTableFromItemsList(List<XmlNode> pItemsList, string pCurLevelListName, Guid rootLibraryId = new Guid())
        {
            // Any exception while parsing, such as malformed XML or a check-out value without
            // ";#", is logged and yields null rather than a partial table.
            try
            {
                var xmlDocument = new XmlDocument();

                // Every column is added without a type, so each holds strings, including the file
                // size, which is stored as its string form.
                var dataTable = new DataTable();
                dataTable.Columns.Add(SP_DATA_DOCUMENT_NAME);
                dataTable.Columns.Add(SP_DATA_DOC_ID);
                dataTable.Columns.Add(SP_DATA_DOCUMENT_TYPE);
                dataTable.Columns.Add("created");
                dataTable.Columns.Add("createdBy");
                dataTable.Columns.Add(SP_DATA_AUTHOR);
                dataTable.Columns.Add(SP_DATA_LAST_MODIFIED);
                dataTable.Columns.Add(SP_DATA_LAST_MODIFIED_BY);
                dataTable.Columns.Add(SP_DATA_EDITOR);
                dataTable.Columns.Add(SP_DATA_CHECKED_OUT);
                dataTable.Columns.Add(SP_DATA_CHECKED_OUT_BY);
                dataTable.Columns.Add(SP_DATA_CHECKED_OUT_USER_ID);
                dataTable.Columns.Add(SP_DATA_FILESIZE);
                dataTable.Columns.Add(SP_DATA_LATEST_VERSION);
                dataTable.Columns.Add(SP_DATA_IS_SUBFOLDER);
                dataTable.Columns.Add(SP_DATA_LIBRARY_FOLDER);
                dataTable.Columns.Add(SP_DATA_CONTENT_TYPE);
                dataTable.Columns.Add(SP_DATA_CONTENT_TYPE_ID);
                dataTable.Columns.Add(SP_DATA_DOCUMENT_TITLE);
                dataTable.Columns.Add(SP_DATA_METADATA_FIELDS);

                var mdKey = string.Empty;
                // One XmlDocument is reused for every item. Each item's inner XML is loaded in
                // turn, and each child of its first node is one candidate row.
                foreach (XmlNode pItem in pItemsList)
                {
                    xmlDocument.LoadXml(pItem.InnerXml);
                    var childNodes = xmlDocument.ChildNodes[0].ChildNodes;
                    for (var index = 0; index < childNodes.Count; index++)
                    {
                        var row = dataTable.NewRow();
                        var attributeCollection = childNodes[index].Attributes;
                        // foundLib becomes true on the first attribute that marks a real list
                        // entry. foundFile starts true and only a file-type attribute clears it,
                        // so entries without one are marked as subfolders.
                        bool foundLib = false;
                        bool foundFile = true;
                        bool checkedOut = false;
                        // Despite its name, a true value here is what lets the row be kept. It is
                        // set only when the directory reference is present and passes the level
                        // filter.
                        bool ignoreSubItem = false;
                        Dictionary<string, string> md_dictionary = new Dictionary<string, string>();

                        foreach (XmlAttribute attr in attributeCollection)
                        {
                            mdKey = attr.Name;
                            switch (mdKey)
                            {
                                case "ows_ContentType":
                                    row[SP_DATA_CONTENT_TYPE] = attr.Value;
                                    break;
                                case "ows_ContentTypeId":
                                    row[SP_DATA_CONTENT_TYPE_ID] = attr.Value;
                                    break;
                                case "ows_ID":
                                    row[SP_DATA_DOC_ID] = attr.Value;
                                    break;
                                // A directory reference is usually an "id;#path" pair. Text
                                // without ";#" loses just its first character, since IndexOf gives
                                // -1 and the substring starts at 1.
                                case "ows_FileDirRef":
                                    // Compare list name attachment with list name given as parameter
                                    string curLibraryString = attr.Value;
                                    // With no level name, every entry passes; otherwise the raw
                                    // reference must end with that name, ignoring case. The test
                                    // runs before the prefix is stripped.
                                    if (pCurLevelListName == null || curLibraryString.ToLower().EndsWith(pCurLevelListName.ToLower()))
                                    {
                                        ignoreSubItem = true;
                                    }

                                    curLibraryString = curLibraryString.Substring(curLibraryString.IndexOf(";#") + 2);

                                    // Remove the domain prefix from the "Directory ref" string.
                                    var dataSource = DataSource.Replace("://", HTTP_SUFFIX);
                                    // Strips the site's own path from the front of the reference.
                                    // That path is the text after the first "/" once "://" in
                                    // DataSource is replaced by HTTP_SUFFIX.
                                    try
                                    {
                                        dataSource = dataSource.Substring(dataSource.IndexOf("/") + 1);
                                        if (!string.IsNullOrEmpty(dataSource) && curLibraryString.ToLower().StartsWith(dataSource.ToLower()))
                                        {
                                            curLibraryString = curLibraryString.Substring(dataSource.Length);
                                        }
                                        // Any exception while cleaning is swallowed, and the row
                                        // keeps whatever the string held at that point.
                                        curLibraryString = AuditAndCleanLibraryStringPrefix(m_oDMSConfig, curLibraryString);
                                    }
                                    catch
                                    {
                                    }
                                    row[SP_DATA_LIBRARY_FOLDER] = curLibraryString;
                                    break;
                                case "ows_LinkFilename":
                                    row[SP_DATA_DOCUMENT_NAME] = attr.Value;
                                    foundLib = true;
                                    break;
                                case "ows_File_x0020_Type":
                                    row[SP_DATA_DOCUMENT_TYPE] = attr.Value;
                                    foundFile = false;
                                    foundLib = true;
                                    break;
                                case "ows_Created":
                                    row["created"] = attr.Value;
                                    foundLib = true;
                                    break;
                                case "ows_Created_x0020_By":
                                    // Keeps only the text after the last "|" and then after the
                                    // last ":". For example, "a:b|c" gives "c" and "x:y" gives
                                    // "y".
                                    string created_by = attr.Value;
                                    if (created_by.Contains("|"))
                                    {
                                        created_by = created_by.Substring(created_by.LastIndexOf("|") + 1);
                                    }

                                    if (created_by.Contains(":"))
                                    {
                                        created_by = created_by.Substring(created_by.LastIndexOf(":") + 1);
                                    }

                                    row["createdBy"] = created_by;
                                    foundLib = true;
                                    break;
                                case "ows_Author":
                                    // Author and editor values keep only the part after ";#",
                                    // dropping the leading id.
                                    row[SP_DATA_AUTHOR] = attr.Value.Substring(attr.Value.IndexOf(";#") + 2);
                                    foundLib = true;
                                    break;
                                case "ows_Modified":
                                    row[SP_DATA_LAST_MODIFIED] = attr.Value;
                                    foundLib = true;
                                    break;
                                case "ows_Modified_x0020_By":
                                    string mod_by = attr.Value;
                                    if (mod_by.Contains("|"))
                                    {
                                        mod_by = mod_by.Substring(mod_by.LastIndexOf("|") + 1);
                                    }
                                    if (mod_by.Contains(":"))
                                    {
                                        mod_by = mod_by.Substring(mod_by.LastIndexOf(":") + 1);
                                    }
                                    row[SP_DATA_LAST_MODIFIED_BY] = mod_by;
                                    foundLib = true;
                                    break;
                                case "ows_Editor":
                                    row[SP_DATA_EDITOR] = attr.Value.Substring(attr.Value.IndexOf(";#") + 2);
                                    foundLib = true;
                                    break;
                                case "ows_CheckoutUser":
                                    // An "id;#name" value is split into the user id and the name.
                                    // A value without ";#" makes Substring throw, and the whole
                                    // table is lost.
                                    row[SP_DATA_CHECKED_OUT_USER_ID] = attr.Value.Substring(0, attr.Value.IndexOf(";#"));
                                    row[SP_DATA_CHECKED_OUT_BY] = attr.Value.Substring(attr.Value.IndexOf(";#") + 2);
                                    checkedOut = true;
                                    foundLib = true;
                                    break;
                                case "ows_FileSizeDisplay":
                                    var fileSize = 0;
                                    int.TryParse(attr.Value, out fileSize);
                                    // Bytes become whole kilobytes, never below 1. For example,
                                    // 5000 gives 4, while 500 or an unparsable value gives 1.
                                    row[SP_DATA_FILESIZE] = Math.Max(1, fileSize / 1024);
                                    break;
                                case "ows__UIVersionString":
                                    row[SP_DATA_LATEST_VERSION] = attr.Value;
                                    foundLib = true;
                                    break;
                                case "ows_Title":
                                    row[SP_DATA_DOCUMENT_TITLE] = attr.Value;
                                    break;
                                // These known attributes are named only so that the default branch
                                // does not store them as custom metadata.
                                case "ows_FileLeafRef":
                                    break;
                                case "ows_SelectTitle":
                                    break;
                                case "ows_VirusStatus":
                                    break;
                                case "ows_EncodedAbsUrl":
                                    break;
                                case "ows_LinkFilename2":
                                    break;
                                case "ows__UIVersion":
                                    break;
                                case "ows_SortBehavior":
                                    break;
                                case "ows__CheckinComment":
                                    break;
                                case "ows_CheckedOutTitle":
                                    break;
                                case "ows_File_x0020_Size":
                                    break;
                                case "ows_WorkflowVersion":
                                    break;
                                case "ows_Combine":
                                    break;
                                case "ows_DocIcon":
                                    break;
                                case "ows_FileRef":
                                    break;
                                case "ows_ScopeId":
                                    break;
                                case "ows_CheckedOutUserId":
                                    break;
                                case "ows_FolderChildCount":
                                    break;
                                case "ows_owshiddenversion":
                                    break;
                                case "ows__Level":
                                    break;
                                case "ows_ProgId":
                                    break;
                                case "ows_BaseName":
                                    break;
                                case "ows_MetaInfo":
                                    break;
                                case "ows_PermMask":
                                    break;
                                case "ows_UniqueId":
                                    break;
                                case "ows__EditMenuTableEnd":
                                    break;
                                case "ows__IsCurrentVersion":
                                    break;
                                case "ows__ModerationStatus":
                                    break;
                                case "ows_Order":
                                    break;
                                case "Etag":
                                    break;
                                case "ows__EditMenuTableStart":
                                    break;
                                case "ows_IsCheckedoutToLocal":
                                    break;
                                case "ows_Last_x0020_Modified":
                                    break;
                                case "ows_LinkCheckedOutTitle":
                                    break;
                                case "ows_ParentVersionString":
                                    break;
                                case "ows__EditMenuTableStart2":
                                    break;
                                case "ows_Created_x0020_Date":
                                    break;
                                case "ows_LinkFilenameNoMenu":
                                    break;
                                case "ows_FSObjType":
                                    break;
                                case "ows_ServerUrl":
                                    break;
                                case "ows_GUID":
                                    break;
                                case "ows_ItemChildCount":
                                    break;
                                case "ows_ParentLeafName":
                                    break;
                                case "ows_RepairDocument":
                                    break;
                                case "ows_SelectFilename":
                                    break;
                                case "xmlns:z":
                                    break;

                                // Any attribute not listed above is treated as a custom metadata
                                // field.
                                default:
                                    // Keep track of any custom metadata fields that are in the listitem XML response.
                                    // ONLY persist the data in the DataRow if there is something in it.
                                    if (!string.IsNullOrEmpty(attr.Value))
                                    {
                                        // SharePoint may add a stray ows_HTML_x0020_File_x0020_Type that's
                                        // WAY longer than 255 characters to a target list; skip such values.
                                        if (attr.Name.Length < 255 && attr.Value.Length < 255)
                                        {
                                            // Only non-empty values are kept, and only when both
                                            // the name and the value are under 255 characters.
                                            md_dictionary.Add(attr.Name, attr.Value);
                                        }
                                    }
                                    break;
                            }
                        }

                        // Rows lacking any entry attribute, or failing the level filter, are
                        // dropped here.
                        if ((foundLib) && (ignoreSubItem))
                        {
                            // item-check
                            if (foundFile)
                            {
                                row[SP_DATA_IS_SUBFOLDER] = SP_DATA_YES;
                            }
                            else
                            {
                                row[SP_DATA_IS_SUBFOLDER] = SP_DATA_NO;
                            }

                            if (checkedOut)
                            {
                                row[SP_DATA_CHECKED_OUT] = SP_DATA_YES;
                            }
                            else
                            {
                                row[SP_DATA_CHECKED_OUT] = SP_DATA_NO;
                            }

                            // The custom fields go into the table as a single encoded string.
                            row[SP_DATA_METADATA_FIELDS] = EncodeDictionaryToString(md_dictionary);

                            dataTable.Rows.Add(row);
                            // Committing after each row leaves the returned table with no pending
                            // changes.
                            dataTable.AcceptChanges();
                            foundLib = false;
                        }
                    }
                }
                return dataTable;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return null;
            }
        }

        /// <summary>
        /// Maps each document library's display name to its internal name. With pGetAllLists, lists
        /// under "/Lists/" are included as well. Returns null if the collection cannot be fetched
        /// or parsed.
        /// </summary>
        internal override Dictionary<string, string> GetLibraryNamesFromSite(bool pGetAllLists = false)
        {
            XmlElement xmlElement = GetListCollection(true);
            if (xmlElement == null) { return null; }

            Dictionary<string, string> retVal = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                retVal = new Dictionary<string, string>();
                string attribName = string.Empty;
                // The collection's children are wrapped in a synthetic root so they parse as one
                // document. Each child element is one list.
                doc.LoadXml("<root>" + xmlElement.InnerXml + "</root>");
                XmlNodeList xnList = doc.ChildNodes[0].ChildNodes;

                // Any view URL containing one of these fragments is left out.
                List<string> skipList = new List<string>();
                skipList.Add("_catalogs/"); // a 'Style Library'
                skipList.Add("Reporting Templates"); // a 'Manager Library'

                for (int i = 0; i < xnList.Count; i++)
                {
                    XmlAttributeCollection xac = xnList[i].Attributes;
                    bool foundIt = false;
                    string ext_name = null;
                    string int_name = null;

                    // The name and view URL can come in any order; the entry is added once all
                    // attributes have been read.
                    foreach (XmlAttribute attr in xac)
                    {
                        attribName = attr.Name;

                        switch (attribName)
                        {
                            case SP_METADATA_NAME:
                                int_name = attr.Value;
                                break;

                            // An empty URL, or one without a slash, contributes no display name.
                            case "DefaultViewUrl":
                                try
                                {
                                    if (string.IsNullOrEmpty(attr.Value) || !attr.Value.Contains("/"))
                                    {
                                        break;
                                    }

                                    if (pGetAllLists && attr.Value.Contains("/Lists/"))
                                    {
                                        // The display name is the folder just after "/Lists/". For
                                        // example, "/s/Lists/Tasks/AllItems.aspx" gives "Tasks".
                                        // These entries skip the skip list and the numbering
                                        // below, so a repeated name makes Add throw and the whole
                                        // call returns null.
                                        ext_name = Path.GetDirectoryName(attr.Value.Substring(attr.Value.IndexOf("/Lists/") + 7));
                                        foundIt = true;
                                        break;
                                    }
                                    else if (!Path.GetDirectoryName(attr.Value).EndsWith(FORMS_PATH))
                                    {
                                        // Apart from the "/Lists/" case, only URLs whose view
                                        // folder ends with FORMS_PATH are treated as libraries.
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                                if (!skipList.Any(skipMe => attr.Value.Contains(skipMe)))
                                {
                                    // The display name is the folder two levels above the view
                                    // page. For example, "/s/Docs/Forms/AllItems.aspx" gives
                                    // "Docs".
                                    ext_name = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(attr.Value)));
                                    if (retVal.ContainsKey(ext_name))
                                    {
                                        // A repeated display name gets the first free suffix. For
                                        // example, a second "Docs" becomes "Docs (1)" and a third
                                        // becomes "Docs (2)".
                                        int count = 1;
                                        while (retVal.ContainsKey(string.Format("{0} ({1})", ext_name, count)))
                                        {
                                            ++count;
                                        }

                                        ext_name = string.Format("{0} ({1})", ext_name, count);
                                    }

                                    foundIt = true;
                                }
                                break;
                        }
                    }

                    // A list is added only when it has both a display name and an internal name.
                    if (foundIt && !string.IsNullOrEmpty(ext_name) && !string.IsNullOrEmpty(int_name))
                    {
                        retVal.Add(ext_name, int_name);
                        int_name = null;
                        ext_name = null;
                        foundIt = false;
                    }
                }

                return retVal;
            }
            catch (Exception ex)
            {
                // Parsing errors are logged and the method falls through to return null, dropping
                // any names already gathered.
                PDFUtil.Report.Err(ex);
            }

            return null;
        }

        protected override bool UndoCheckOutFromSharePoint(string remoteFileName)
        {
            // Returns the Lists service's result for discarding the check-out.
            return ListsSvc.UndoCheckOut(remoteFileName);
        }

        /// <summary>
        /// Returns one row per version of the file, or null on any error. A non-empty pXmlQuery is
        /// parsed in place of a service call.
        /// </summary>
        internal override DataTable QueryVersions(string pFileName, string pXmlQuery)
        {
            try
            {
                var dataTable = new DataTable();
                dataTable.Columns.Add(SP_VERSIONDATA_VERSION);
                dataTable.Columns.Add("created");
                dataTable.Columns.Add("createdBy");
                dataTable.Columns.Add(SP_VERSIONDATA_FILESIZE);
                dataTable.Columns.Add(SP_VERSIONDATA_COMMENTS);
                dataTable.Columns.Add(SP_VERSIONDATA_URL);
                dataTable.Columns.Add(SP_VERSIONDATA_IS_LATEST);

                string queryResults = "";
                // With no XML supplied, the versions come from the Versions service, and the inner
                // XML of its reply is parsed. A null reply throws and the method returns null.
                if (string.IsNullOrEmpty(pXmlQuery))
                {
                    var element = (XmlElement)m_oVersionsSvc.GetVersions(pFileName);
                    queryResults = element.InnerXml;

                    // With the XML debug preference on, the raw reply is also written to a dump
                    // file.
                    if (Preferences.Keg.DMSSharePointXmlDebug && queryResults != null)
                    {
                        DumpXmlToFile(element, "VersionData", true);
                    }
                }
                else
                {
                    // The caller's text must be the same inner XML that the service reply would
                    // hold.
                    queryResults = pXmlQuery;
                }

                var doc = new XmlDocument();
                string attribName = string.Empty;
                // Wrapped in a synthetic root so several sibling elements parse as one document.
                doc.LoadXml("<root>" + queryResults + "</root>");
                XmlNodeList xnList = doc.ChildNodes[0].ChildNodes;

                for (int i = 0; i < xnList.Count; i++)
                {
                    // Only "result" elements describe versions; other siblings are skipped.
                    if (xnList[i].Name != "result")
                        continue;

                    // do all the ui numbers in 1 row
                    DataRow row = dataTable.NewRow();
                    XmlAttributeCollection xac = xnList[i].Attributes;
                    bool rowFound = false;

                    foreach (XmlAttribute attr in xac)
                    {
                        attribName = attr.Name;
                        switch (attribName)
                        {
                            case SP_VERSIONDATA_VERSION:
                                string val = attr.Value;
                                // An "@" in the version marks the latest version and is removed.
                                // For example, "@3.0" is stored as "3.0" with the latest flag set
                                // to yes.
                                if (val.Contains("@"))
                                {
                                    row[SP_VERSIONDATA_IS_LATEST] = SP_DATA_YES;
                                    val = val.Replace("@", "");
                                }
                                else
                                {
                                    row[SP_VERSIONDATA_IS_LATEST] = SP_DATA_NO;
                                }

                                row[SP_VERSIONDATA_VERSION] = val;
                                rowFound = true;
                                break;
                            case "created":
                                row["created"] = attr.Value;
                                rowFound = true;
                                break;
                            case "createdBy":
                                string created_by = attr.Value;
                                if (created_by.Contains("|"))
                                {
                                    created_by = created_by.Substring(created_by.LastIndexOf("|") + 1);
                                }

                                if (created_by.Contains(":"))
                                {
                                    created_by = created_by.Substring(created_by.LastIndexOf(":") + 1);
                                }

                                row["createdBy"] = created_by;
                                rowFound = true;
                                break;
                            case "size":    // of the file, not this information
                                var fileSize = 0;
                                int.TryParse(attr.Value, out fileSize);
                                // Bytes become whole kilobytes, with a minimum of 1.
                                row[SP_VERSIONDATA_FILESIZE] = Math.Max(1, fileSize / 1024);
                                rowFound = true;
                                break;
                            case "comments":
                                row[SP_VERSIONDATA_COMMENTS] = attr.Value;
                                rowFound = true;
                                break;
                            case "url":
                                row[SP_VERSIONDATA_URL] = attr.Value;
                                rowFound = true;
                                break;
                            default:
                                break;
                        }
                    }
                    // A result element with none of the known attributes adds no row.
                    if (rowFound)
                    {
                        dataTable.Rows.Add(row);
                        dataTable.AcceptChanges();
                        rowFound = false;
                    }
                }
                return dataTable;
            }
            catch (Exception ex)
            {
                // The error is logged and null returned, so callers cannot tell a failed query
                // from a malformed reply.
                PDFUtil.Report.Err(ex);
                return null;
            }
        }
    }
}
