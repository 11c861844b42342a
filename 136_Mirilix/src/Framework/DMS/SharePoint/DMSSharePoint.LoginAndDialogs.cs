/*
 * Handles SharePoint sign-in and the open-file and folder-selection dialogs for this
 * document-management connector. Login takes credentials from its arguments, the saved
 * configuration or a login dialog, moves itself onto the main thread, and then starts
 * initialization and waits for it under a progress dialog. It repeats until the state becomes
 * loggedIn, the server proves not to be SharePoint, or the attempts run out. The SOAP clients are
 * built against the current site URL and share the credential mode chosen by ConfigureSoapClient.
 * The dialog methods call Login first, then turn the user's choice into local draft paths,
 * download documents into them and store the last folder in preferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Web.Services;
using System.Web.Services.Configuration;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml.Serialization;
using Mirilix;
using Mirilix.Core.Utilities;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Framework;


namespace Mirilix.Framework.DMS.SharePoint
{
	public partial class DMSSharePoint : ADMS
	{
		/// <summary>
		/// Builds the Dws SOAP client from m_oSite, so m_oSite must already end with a slash for
		/// the appended "_vti_bin/Dws.asmx" to form a valid URL. Failures are reported and turned
		/// into false instead of being thrown.
		/// </summary>
		private bool InitDwsService()
		{
			try
			{
				m_oLockedRequestDwsSvc = new SharePointDwsSvc(m_oSite + "_vti_bin/Dws.asmx");
				ConfigureSoapClient(m_oLockedRequestDwsSvc);
				return true;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
		}

		/// <summary>
		/// Same pattern as InitDwsService, for the People web service: it builds the client from
		/// m_oSite, configures it, and returns false after reporting any exception.
		/// </summary>
		private bool InitPeopleService()
		{
			try
			{
				m_oLockedRequestPeopleSvc = new SharePointPeopleSvc(m_oSite + "_vti_bin/People.asmx");
				ConfigureSoapClient(m_oLockedRequestPeopleSvc);
				return true;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
		}

		/// <summary>
		/// Applies the credential mode in a fixed order of precedence: forms auth (cookies plus
		/// user and password), then client certificates, then the Windows identity during an
		/// integrated attempt, then user and password with or without a domain. In the certificate
		/// branch no Credentials are assigned.
		/// </summary>
		private void ConfigureSoapClient(SoapHttpClientProtocol pClient)
		{
			if (m_bFormAuth)
			{
				pClient.CookieContainer = m_oClaimsCookieCollection;
				pClient.Credentials = new NetworkCredential(m_oUserName, m_oPassword);
			}
			else if (m_bCertAuth)
			{
				// Every certificate in the Certificates collection is attached, so the server can
				// choose whichever one it accepts.
				X509Certificate2Enumerator enumerator = Certificates.GetEnumerator();
				while (enumerator.MoveNext())
				{
					X509Certificate2 x509Certificate2 = enumerator.Current;
					pClient.ClientCertificates.Add(x509Certificate2);
				}
			}
			else if (b_oInitialIntegratedLogin)
			{
				pClient.Credentials = CredentialCache.DefaultCredentials;
			}
			else if (string.IsNullOrEmpty(m_oDomain))
			{
				pClient.Credentials = new NetworkCredential(m_oUserName, m_oPassword);
			}
			else
			{
				pClient.Credentials = new NetworkCredential(m_oUserName, m_oPassword, m_oDomain);
			}
			pClient.AllowAutoRedirect = true;
			// A system proxy reuses the client's credentials so that proxy authentication matches
			// the site login. Setting Proxy to null bypasses any default proxy.
			if (WebUtil.ProxyRequired)
			{
				IWebProxy systemWebProxy = WebRequest.GetSystemWebProxy();
				systemWebProxy.Credentials = pClient.Credentials;
				pClient.Proxy = systemWebProxy;
			}
			else
			{
				pClient.Proxy = null;
			}
		}

		/// <summary>
		/// Drops the service clients and clears the authenticated flag, but leaves the user name,
		/// password, site and caches in place, unlike LogoutInternal.
		/// </summary>
		public override void Uninitialize()
		{
			ResetServices();
			m_bIsSharePointAuthenticated = false;
		}

		/// <summary>
		/// Public entry point with no credential overrides. Empty strings make the full overload
		/// fall back to configured values, and the call is neither silent nor offers the dialog
		/// option.
		/// </summary>
		public override bool Login()
		{
			bool cancelled;
			bool saveCredentials = false;
			return Login(m_oSite, string.Empty, string.Empty, string.Empty, out cancelled, false, false, ref saveCredentials);
		}

		private bool Login(out bool pCancelled, bool pSilent, bool pDialogOption)
		{
			bool saveCredentials = false;
			return Login(m_oSite, string.Empty, string.Empty, string.Empty, out pCancelled, pSilent, pDialogOption, ref saveCredentials);
		}

		private bool Login(string pLoginName, string pDomain, string pPassword, out bool pCancelled, bool pSilent, bool pDialogOption, ref bool pSaveCredentials)
		{
			return Login(m_oSite, pLoginName, pDomain, pPassword, out pCancelled, pSilent, pDialogOption, ref pSaveCredentials);
		}

		/// <summary>
		/// Returns true when already logged in or when a login attempt succeeds. pCancelled is set
		/// only when the user dismisses the login dialog, and pSaveCredentials is raised when the
		/// user ticks save in that dialog.
		/// </summary>
		private bool Login(string pSite, string pLoginName, string pDomain, string pPassword, out bool pCancelled, bool pSilent, bool pDialogOption, ref bool pSaveCredentials)
		{
			pCancelled = false;
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			// When called off the main thread, this method calls itself again on the main thread
			// through the invoker. It then reads the out and ref results back from array slots 4
			// and 7, which must match the parameter order of HandlerLogin.
			if (invoker.InvokeRequired)
			{
				object[] args = new object[]
				{
					pSite,
					pLoginName,
					pDomain,
					pPassword,
					pCancelled,
					pSilent,
					pDialogOption,
					pSaveCredentials
				};
				bool result = (bool)invoker.Invoke(new DMSSharePoint.HandlerLogin(Login), args);
				pCancelled = (bool)args[4];
				pSaveCredentials = (bool)args[7];
				return result;
			}
			try
			{
				// An existing loggedIn state short-circuits to true, so the credentials and site
				// are not reloaded.
				if (DMSState != DMSState.loggedIn)
				{
					// Each credential prefers the argument, then the configuration, and otherwise
					// keeps the current field value. An empty argument therefore never wipes a
					// stored value.
					m_oSite = m_oDMSConfig.Site;
					if (!string.IsNullOrEmpty(pLoginName))
					{
						m_oUserName = pLoginName;
					}
					else if (!string.IsNullOrEmpty(m_oDMSConfig.LoginNameNoDomain))
					{
						m_oUserName = m_oDMSConfig.LoginNameNoDomain;
					}
					if (!string.IsNullOrEmpty(pDomain))
					{
						m_oDomain = pDomain;
					}
					else if (!string.IsNullOrEmpty(m_oDMSConfig.Domain))
					{
						m_oDomain = m_oDMSConfig.Domain;
					}
					if (!string.IsNullOrEmpty(pPassword))
					{
						m_oPassword = pPassword;
					}
					else if (!string.IsNullOrEmpty(m_oDMSConfig.Password))
					{
						m_oPassword = m_oDMSConfig.Password;
					}
					if (string.IsNullOrEmpty(m_oSite))
					{
						DMSState = DMSState.error;
						PDFUtil.Report.Err("Cannot attempt SharePoint login because no library site is defined!");
						return false;
					}
					m_bCertAuth = m_oDMSConfig.CertificateAuthentication;
					// hasCredentials is computed once, before the loop, so credentials entered in
					// the dialog do not change later decisions that read it.
					bool hasCredentials = !string.IsNullOrEmpty(m_oPassword) && !string.IsNullOrEmpty(m_oUserName);
					bool credentialsTried = false;
					int attempt = 0;
					int maxAttempts = 3;
					// Worked case: with stored credentials and iteration disabled, maxAttempts is
					// 1, credentialsTried turns true on the first pass, and attempt becomes 1
					// after one failure. The loop condition then ends the loop after a single try.
					if (hasCredentials && APreferences.Keg.DMSDisableLoginIteration)
					{
						maxAttempts = 1;
					}
					do
					{
						// With no user name and default credentials allowed, the first pass tries
						// the Windows identity and adds one to maxAttempts. Example: 3 becomes 4,
						// giving one integrated try plus up to three credential tries, attempts 1
						// to 3.
						if (string.IsNullOrEmpty(m_oUserName) && APreferences.Keg.DMSUseDefaultCredentials)
						{
							if (attempt == 0)
							{
								b_oInitialIntegratedLogin = true;
								maxAttempts++;
							}
							else
							{
								credentialsTried = true;
							}
						}
						else
						{
							credentialsTried = true;
						}
						if (credentialsTried)
						{
							b_oInitialIntegratedLogin = false;
						}
						if (!b_oInitialIntegratedLogin)
						{
							// The dialog appears only when no full credentials were supplied up
							// front or the previous attempt ended in error. Stored credentials are
							// otherwise tried without prompting.
							if (!hasCredentials || DMSState == DMSState.error)
							{
								DialogSharePointLogin dialogSharePointLogin = new DialogSharePointLogin(m_oSite, pDialogOption);
								if (!string.IsNullOrEmpty(m_oUserName))
								{
									// The dialog is prefilled from m_oFullPath, not from
									// m_oUserName. Its result goes back through SetFullPath.
									dialogSharePointLogin.LoginName = m_oFullPath;
								}
								dialogSharePointLogin.SaveCredentials = pSaveCredentials;
								DialogResult dialogResult = dialogSharePointLogin.ShowDialog(ParentForm);
								// Ignore switches to offline mode without setting pCancelled. Any
								// other non-OK result counts as a cancel and returns the state to
								// ready.
								if (dialogResult != DialogResult.OK)
								{
									if (dialogResult == DialogResult.Ignore)
									{
										m_bOfflineMode = true;
										return false;
									}
									pCancelled = true;
									DMSState = DMSState.ready;
									return false;
								}
								else
								{
									SetFullPath(dialogSharePointLogin.LoginName);
									m_oPassword = dialogSharePointLogin.PassWord;
									if (dialogSharePointLogin.SaveCredentials)
									{
										pSaveCredentials = true;
									}
								}
							}
						}
						// Initialization is started again only from error, ready or loggedOut.
						// Other states are left to the initialization already in progress.
						switch (DMSState)
						{
						case DMSState.error:
						case DMSState.ready:
						case DMSState.loggedOut:
							BeginInitialize();
							break;
						}
						bool bInitFailed = false;
						if (m_oThread != null)
						{
							DradeZa.Handler handler = delegate
							{
								try
								{
									// Join takes milliseconds, so the timeout preference is read
									// as seconds. Example: 30 gives a 30000 ms wait. A false
									// result from Join means initialization did not finish in
									// time.
									bInitFailed = !m_oThread.Join(APreferences.Keg.DMSWebTimeout * 1000);
								}
								catch (Exception ex)
								{
									PDFUtil.Report.Err(ex);
									bInitFailed = true;
								}
							};
							DialogSharePointProgress.RunProgress(handler, m_bSuppressDialogPopups);
						}
						// An unreachable server returns false at once, without changing the state
						// or clearing credentials.
						if (!m_bCanConnectToServer)
						{
							return false;
						}
						// A timeout clears all credentials and sets the error state, so the next
						// Login call starts from the configuration or the dialog again.
						if (bInitFailed)
						{
							m_oUserName = string.Empty;
							m_oDomain = string.Empty;
							m_oPassword = string.Empty;
							Redline.Core.DoErrorMessage(Resources.ErrStrSharePointInitTimeout);
							DMSState = DMSState.error;
							return false;
						}
						if (DMSState == DMSState.loggedIn)
						{
							// An integrated login has no typed user name, so the Windows user and
							// domain are recorded as the identity.
							if (b_oInitialIntegratedLogin)
							{
								m_oUserName = Environment.UserName;
								m_oDomain = Environment.UserDomainName;
							}
							// Only after a successful login are the credentials written back to
							// the configuration and saved. A failed attempt never persists what
							// was typed.
							if (pSaveCredentials)
							{
								m_oDMSConfig.LoginName = m_oUserName;
								m_oDMSConfig.Domain = m_oDomain;
								m_oDMSConfig.Password = m_oPassword;
								m_oDMSConfig.Save();
							}
							// An unknown version is resolved by CheckFileExists with logging on. A
							// known version is logged through UpdateVersion only while
							// m_bFixedVersion is still false.
							if (m_eVersion == SharePointVersion.Unknown)
							{
								CheckFileExists(null, true);
							}
							else if (!m_bFixedVersion)
							{
								UpdateVersion(true, true);
							}
							return true;
						}
						// A site that turned out not to be a SharePoint server stops retrying at
						// once; the error handling after the loop reports the bad site.
						if (!b_oValidSharePointServer)
						{
							break;
						}
						attempt++;
					}
					while (!credentialsTried || attempt < maxAttempts);
					// Silent calls keep the credentials and show nothing. Otherwise the
					// credentials are cleared and the message depends on whether the site was
					// valid. A run that only tried integrated login shows no message.
					if (DMSState == DMSState.error)
					{
						if (!pSilent)
						{
							m_oUserName = string.Empty;
							m_oPassword = string.Empty;
							m_oDomain = string.Empty;
							if (b_oValidSharePointServer)
							{
								if (credentialsTried)
								{
									Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrLoginSharePoint, m_oSite));
								}
							}
							else
							{
								Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrLoginSharePointBadSite, m_oSite));
							}
						}
						return false;
					}
					return true;
				}
				return true;
			}
			catch (Exception ex)
			{
				m_oUserName = string.Empty;
				m_oPassword = string.Empty;
				m_oDomain = string.Empty;
				PDFUtil.Report.Err(ex);
				DMSState = DMSState.error;
				return false;
			}
		}

		/// <summary>
		/// Puts the arguments into a state object and runs its handler under the progress dialog.
		/// The return value is whatever bFileExists holds afterwards, and it stays false if the
		/// handler never sets it.
		/// </summary>
		private bool CheckFileExists(string pFile, bool pLogVersion)
		{
			DMSSharePoint.ba state = new DMSSharePoint.ba();
			state.pFile = pFile;
			state.pLogVersion = pLogVersion;
			state.fuf = this;
			state.bFileExists = false;
			DialogSharePointProgress.RunProgress(new DradeZa.Handler(state.fug), m_bSuppressDialogPopups);
			return state.bFileExists;
		}

		/// <summary>
		/// Logging also fixes the version, which stops Login from calling this again after later
		/// logins. Mapping happens only while the version is still Unknown.
		/// </summary>
		private void UpdateVersion(bool pLog, bool pAfterLogin)
		{
			if (pLog)
			{
				string prefix = "";
				if (pAfterLogin)
				{
					prefix = "Successful login... ";
				}
				PDFUtil.Report.Msg(string.Format("{0}SharePoint URL: {1} ; SharePoint Version: {2}", prefix, m_oSite, m_oVersionString));
				m_bFixedVersion = true;
			}
			if (m_eVersion != SharePointVersion.Unknown)
			{
				return;
			}
			// Only the text before the first dot is compared. Example: "15.0.4420.1017" gives
			// "15", which maps to SP_2013.
			string majorVersion = m_oVersionString.Split(new char[]
			{
				'.'
			})[0];
			string version;
			if ((version = majorVersion) != null)
			{
				if (version == "12")
				{
					m_eVersion = SharePointVersion.SP_2007;
					return;
				}
				if (version == "14")
				{
					m_eVersion = SharePointVersion.SP_2010;
					return;
				}
				if (version == "15")
				{
					m_eVersion = SharePointVersion.SP_2013;
					return;
				}
				// Major 16 maps to the same enum value as 15.
				if (version == "16")
				{
					m_eVersion = SharePointVersion.SP_2013;
					return;
				}
			}
			int versionNumber;
			// Any larger numeric major, such as "17.0", becomes SP_FUTURE. An empty or non-numeric
			// prefix falls through to Unknown.
			if (int.TryParse(majorVersion, out versionNumber) && versionNumber > 16)
			{
				m_eVersion = SharePointVersion.SP_FUTURE;
				return;
			}
			m_eVersion = SharePointVersion.Unknown;
		}

		/// <summary>
		/// Unlike Uninitialize, this clears the site, identity, server-validity flag and every
		/// cached library listing, and sets the state to loggedOut. It finishes synchronously and
		/// returns an already completed task.
		/// </summary>
		protected override Task<bool> LogoutInternal()
		{
			ResetServices();
			m_oSite = string.Empty;
			m_oUserName = string.Empty;
			m_oPassword = string.Empty;
			m_oDomain = string.Empty;
			m_MyRealName = string.Empty;
			b_oValidSharePointServer = false;
			m_asContentsCache.Clear();
			m_asDocLibraryTitles.Clear();
			m_asDocLibraries.Clear();
			DMSState = DMSState.loggedOut;
			m_bConnectToDesignSpaceCancel = false;
			m_asDocLibraryCurrentContents.Clear();
			m_asDocLibraryFiles.Clear();
			m_asUnderscoreMetadataFileStack.Clear();
			return Task.FromResult(true);
		}

		/// <summary>
		/// Returns Retry when login fails, so the caller can offer another attempt. It returns OK
		/// with the documents prepared for opening, or Cancel on any other outcome or exception.
		/// </summary>
		internal static DialogResult OpenFilesDialog(DMSSharePoint pDMSSharePoint, string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pFilter, out List<ADMSDocument> pDocuments, out ADMSConfig pConfig, string pCustomExtension)
		{
			DMSSharePoint pDMS = pDMSSharePoint;
			pConfig = null;
			pDocuments = null;
			try
			{
				if (pDMS != null && !string.IsNullOrEmpty(pDMS.DMSConfig.Site) && !pDMS.Login())
				{
					return DialogResult.Retry;
				}
				DialogSharePointOpen dialogSharePointOpen = new DialogSharePointOpen(pReadOnly);
				// A connector already set to show all files overrides the filter the caller asked
				// for.
				if (pDMS.DownloadFileFilter == DMSFileFilterType.All)
				{
					pFilter = DMSFileFilterType.All;
				}
				dialogSharePointOpen.ActiveDMS = pDMS;
				DMSFileFilterType previousFilter = pDMS.DownloadFileFilter;
				pDMS.DownloadFileFilter = pFilter;
				if (pFilter == DMSFileFilterType.Custom && !string.IsNullOrEmpty(pCustomExtension))
				{
					// The custom extension is stored lowercased with the dots trimmed from both
					// ends, for example ".PDF" becomes "pdf". The dialog receives the extension
					// exactly as it was passed in.
					pDMS.m_oDownloadFileFilterString = pCustomExtension.ToLower().Trim(new char[]
					{
						'.'
					});
					dialogSharePointOpen.SetFilesFilter(pCustomExtension);
				}
				else
				{
					dialogSharePointOpen.SetFilesFilter((int)pFilter);
				}
				// The application's default open directory counts as no directory, which lets the
				// last accessed folder apply instead.
				if (pInitialDirectory == APreferences.Keg.InitialOpenDirectory)
				{
					pInitialDirectory = string.Empty;
				}
				if (pDMS != null && !string.IsNullOrEmpty(pInitialDirectory))
				{
					if (pInitialDirectory.ToUpper().StartsWith(PREFIX_KEY))
					{
						pInitialDirectory = pInitialDirectory.Substring(3);
					}
					if (pInitialDirectory.StartsWith(pDMS.m_oSite, StringComparison.OrdinalIgnoreCase))
					{
						pInitialDirectory = pInitialDirectory.Substring(pDMS.m_oSite.Length).Trim(new char[]
						{
							'/'
						});
					}
					// When the path starts with the hidden library segment, every occurrence of
					// that segment is removed. A path that exists on the local disk is not used as
					// a library folder.
					if (!string.IsNullOrEmpty(pDMS.DMSConfig.HiddenLibraryStr) && pInitialDirectory.StartsWith(pDMS.DMSConfig.HiddenLibraryStr))
					{
						dialogSharePointOpen.LibraryFolder = pInitialDirectory.Replace(pDMS.DMSConfig.HiddenLibraryStr, string.Empty);
					}
					else if (!Directory.Exists(pInitialDirectory))
					{
						dialogSharePointOpen.LibraryFolder = pInitialDirectory;
					}
				}
				if (APreferences.Keg.DMSStoreLastAccessedFolder && string.IsNullOrEmpty(pInitialDirectory))
				{
					dialogSharePointOpen.LibraryFolder = pDMS.DMSConfig.LastAccessedFolder;
				}
				DialogResult dialogResult = dialogSharePointOpen.ShowDialog(pDMS.ParentForm);
				// Only a custom filter is set back to its previous value after the dialog; other
				// filters chosen for this call remain on the connector.
				if (pDMS.DownloadFileFilter == DMSFileFilterType.Custom)
				{
					pDMS.DownloadFileFilter = previousFilter;
				}
				if (dialogResult == DialogResult.OK)
				{
					pDMS = (dialogSharePointOpen.ActiveDMS as DMSSharePoint);
					if (pDMS == null)
					{
						return DialogResult.Cancel;
					}
					pConfig = pDMS.DMSConfig;
					if (APreferences.Keg.DMSStoreLastAccessedFolder)
					{
						pConfig.LastAccessedFolder = dialogSharePointOpen.LibraryFolder;
						// Configurations with ID -1 keep the folder only on the object, not in
						// preferences.
						if (pConfig.ID != -1)
						{
							APreferences.Keg.DMSItemLastAccessedFolderSet(pConfig.ID, pConfig.LastAccessedFolder);
						}
					}
					List<string> localFileNames = new List<string>();
					// Each chosen name is mapped to its local draft path first. The remote path is
					// rebuilt later from the dialog folder and the local file name.
					if (dialogSharePointOpen.AreMultipleFilesSelected)
					{
						foreach (string fileName in dialogSharePointOpen.FileNames)
						{
							localFileNames.Add(pDMS.GetLocalDraftPath(dialogSharePointOpen.LibraryFolderPlusHiddenSegment, fileName));
						}
					}
					else
					{
						localFileNames.Add(pDMS.GetLocalDraftPath(dialogSharePointOpen.LibraryFolderPlusHiddenSegment, dialogSharePointOpen.FileName));
					}
					List<ADMSDocument> tempDMSlist = new List<ADMSDocument>();
					string sErrorMessage = string.Empty;
					// Downloads run under a progress dialog, and a failure in one file does not
					// stop the others. sErrorMessage keeps only the last error set, and it is
					// shown once after all files.
					DialogSharePointProgress.RunProgress(new DradeZa.Handler(delegate
					{
						foreach (string localFile in localFileNames)
						{
							try
							{
								string remoteFile = DMSSharePoint.SpPathCombine(new string[]
								{
									dialogSharePointOpen.FullFilePathFolderOnly,
									Path.GetFileName(localFile)
								});
								bool isPdf = Path.GetExtension(localFile).ToLower() == ".pdf";
								bool isBex = Path.GetExtension(localFile).ToLower() == ".bex";
								DateTime modified;
								bool checkedOutFlag;
								ADMSCheckoutState checkoutState = pDMS.GetCheckedOutState(remoteFile, dialogSharePointOpen.LibraryFolderPlusHiddenSegment, out modified, out checkedOutFlag);
								// Checkout state is kept only for .pdf and .bex files. Other types
								// are always treated as not checked out.
								if (!isPdf && !isBex)
								{
									checkoutState = ADMSCheckoutState.None;
								}
								string tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
								DradeZa.Document document;
								bool isOpen = DMSSharePoint.IsDocumentOpen(remoteFile, localFile, out document);
								// An existing local draft is reused without downloading when it is
								// checked out to the current user or already open.
								if (File.Exists(localFile) && (checkoutState == ADMSCheckoutState.ToMe || isOpen))
								{
									DMSSharePointDocument item = new DMSSharePointDocument(pDMS, checkoutState, localFile, dialogSharePointOpen.LibraryFolderPlusHiddenSegment, false);
									tempDMSlist.Add(item);
								}
								else if (!isOpen && pDMS.DownloadFile(localFile, remoteFile, modified, tempFile, out sErrorMessage))
								{
									try
									{
										File.Copy(tempFile, localFile, true);
										File.Delete(tempFile);
									}
									catch
									{
										// If the overwrite fails, an existing older local draft is
										// still opened. The file is skipped only when no local
										// copy exists.
										try
										{
											if (!File.Exists(localFile))
											{
												PDFUtil.Report.Err("Revu could not overwrite local draft of SharePoint document: " + remoteFile);
												continue;
											}
										}
										catch (Exception ex)
										{
											PDFUtil.Report.Err(ex);
											continue;
										}
									}
									DMSSharePointDocument dmssharePointDocument = new DMSSharePointDocument(pDMS, checkoutState, localFile, dialogSharePointOpen.LibraryFolderPlusHiddenSegment, false);
									// Checkout on open applies only to PDFs that nobody has
									// checked out. A failed checkout is logged, and the file is
									// still opened.
									if (dialogSharePointOpen.CheckoutOnOpen && isPdf && checkoutState == ADMSCheckoutState.None && !pDMS.CheckOutDocument(dmssharePointDocument, false, false, false))
									{
										PDFUtil.Report.Err("Unsuccessful attempt to checkout file: " + remoteFile);
									}
									tempDMSlist.Add(dmssharePointDocument);
								}
								else if (isOpen && Redline.Core.Documents.IsInactive(document))
								{
									DMSSharePointDocument inactiveItem = new DMSSharePointDocument(pDMS, checkoutState, localFile, dialogSharePointOpen.LibraryFolderPlusHiddenSegment, false);
									tempDMSlist.Add(inactiveItem);
								}
							}
							catch (Exception ex)
							{
								PDFUtil.Report.Err(ex);
								sErrorMessage = ex.Message;
							}
						}
					}), false);
					if (!string.IsNullOrEmpty(sErrorMessage))
					{
						Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
					}
					pDocuments = tempDMSlist;
					return DialogResult.OK;
				}
				else if (dialogResult == DialogResult.Retry)
				{
					return DialogResult.Retry;
				}
				else
				{
					return DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			return DialogResult.Cancel;
		}

		/// <summary>
		/// Looks up the open-document registry by the remote path, and only when a local draft file
		/// exists. Otherwise it reports not open with a null document.
		/// </summary>
		private static bool IsDocumentOpen(string pFile, string pLocalFile, out DradeZa.Document pDocument)
		{
			pDocument = null;
			if (File.Exists(pLocalFile))
			{
				pDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(pFile);
				return pDocument != null;
			}
			return false;
		}

		public override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, string pCustomExtension = "", bool pIsBatchOpen = false)
		{
			return OpenFilesDialog(this, pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out pDMSConfig, pCustomExtension);
		}

		/// <summary>
		/// Mirrors OpenFilesDialog for picking a folder. It starts from the initial folder's
		/// ParentPath, or from the last accessed folder when that is empty, and returns Retry, OK
		/// or Cancel in the same way.
		/// </summary>
		private static DialogResult SelectFolderDialog(DMSSharePoint pDMSSharePoint, ADMSFolder pInitialFolder, string pTitle, out ADMSFolder pFolder, out ADMSConfig pConfig)
		{
			pFolder = null;
			pConfig = null;
			try
			{
				if (pDMSSharePoint != null && !string.IsNullOrEmpty(pDMSSharePoint.DMSConfig.Site) && !pDMSSharePoint.Login())
				{
					return DialogResult.Retry;
				}
				DialogSharePointSelectFolder dialogSharePointSelectFolder = new DialogSharePointSelectFolder();
				dialogSharePointSelectFolder.ActiveDMS = pDMSSharePoint;
				DMSSharePointFolder dmssharePointFolder = pInitialFolder as DMSSharePointFolder;
				string initialPath = (dmssharePointFolder != null) ? dmssharePointFolder.ParentPath : null;
				if (pDMSSharePoint != null && !string.IsNullOrEmpty(initialPath))
				{
					if (!string.IsNullOrEmpty(pDMSSharePoint.DMSConfig.HiddenLibraryStr) && initialPath.StartsWith(pDMSSharePoint.DMSConfig.HiddenLibraryStr))
					{
						dialogSharePointSelectFolder.LibraryFolder = initialPath.Replace(pDMSSharePoint.DMSConfig.HiddenLibraryStr, string.Empty);
					}
					else if (!Directory.Exists(initialPath))
					{
						dialogSharePointSelectFolder.LibraryFolder = initialPath;
					}
				}
				if (APreferences.Keg.DMSStoreLastAccessedFolder && string.IsNullOrEmpty(initialPath))
				{
					dialogSharePointSelectFolder.LibraryFolder = pDMSSharePoint.DMSConfig.LastAccessedFolder;
				}
				dialogSharePointSelectFolder.Text = pTitle;
				DialogResult dialogResult = dialogSharePointSelectFolder.ShowDialog(pDMSSharePoint.ParentForm);
				if (dialogResult == DialogResult.OK)
				{
					pDMSSharePoint = (dialogSharePointSelectFolder.ActiveDMS as DMSSharePoint);
					if (pDMSSharePoint == null)
					{
						return DialogResult.Cancel;
					}
					pConfig = pDMSSharePoint.DMSConfig;
					if (APreferences.Keg.DMSStoreLastAccessedFolder)
					{
						pConfig.LastAccessedFolder = dialogSharePointSelectFolder.LibraryFolder;
						if (pConfig.ID != -1)
						{
							APreferences.Keg.DMSItemLastAccessedFolderSet(pConfig.ID, pConfig.LastAccessedFolder);
						}
					}
					// The returned folder is addressed by the site URL combined with the
					// library-relative folder from the dialog.
					pFolder = new DMSSharePointFolder(pDMSSharePoint, DMSSharePoint.SpPathCombine(new string[]
					{
						pDMSSharePoint.m_oSite,
						dialogSharePointSelectFolder.LibraryFolder
					}));
					return DialogResult.OK;
				}
				else if (dialogResult == DialogResult.Retry)
				{
					return DialogResult.Retry;
				}
				else
				{
					return DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			return DialogResult.Cancel;
		}

		public override DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, string pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig)
		{
			return SelectFolderDialog(this, pInitialDMSFolder, pTitle, out pDMSFolder, out pDMSConfig);
		}

		/// <summary>
		/// The site's folder dialog picks one folder, so the list holds the folder chosen, or is
		/// empty when none was.
		/// </summary>
		public override DialogResult SelectFoldersDlg(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolderList, out ADMSConfig pDMSConfig)
		{
			pDMSFolderList = new List<ADMSFolder>();

			ADMSFolder lDMSFolder;
			DialogResult lResult = SelectFolderDialog(this, pInitialDMSFolder, pTitle, out lDMSFolder, out pDMSConfig);
			// A Retry or Cancel result is passed through unchanged with an empty list.
			if (lDMSFolder != null)
			{
				pDMSFolderList.Add(lDMSFolder);
			}

			return lResult;
		}

		private string GetLocalDraftPath(string pFolder, string pFileName)
		{
			string siteFolder = m_oSite.Replace("https://", "").Replace("http://", "").Replace("/", "\\").Replace(":", "__PORT__");
			string path = Path.Combine(pFolder.Replace("/", "\\"), pFileName);
			return Path.Combine(LocalDraftsFolder, Path.Combine(siteFolder, path));
		}
	}
}
