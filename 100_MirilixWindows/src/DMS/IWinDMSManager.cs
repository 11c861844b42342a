using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.DMS
{
	/// <summary>
	/// The program's document stores (local files, SharePoint, ProjectWise, Studio projects and the
	/// other configured sites): opening and saving through them, their file and folder dialogs,
	/// check-out and check-in, and the configured sites themselves.
	/// </summary>
	public interface IWinDMSManager
	{
		event HandlerADMS OnDMSStateUpdate;

		event HandlerADMSDocument OnDMSDocumentReleased;

		IWin32Window ParentForm { get; }

		IShowMessage MessageManager { get; }

		List<ADMSConfig> ADMSConfigs { get; }

		List<ADMSConfig> ADMSConfigsNoProjects { get; }

		ADMSConfig ActiveDMSConfig { get; set; }

		List<ADMSFactory> DMSFactories { get; }

		ADMSFactory PreferedDMSFactory { get; }

		List<string> SharePointIgnoreSites { get; }

		bool IsFileSelectedFromBrowserOrExplorer { get; set; }

		bool CanDocUnactivatedClosed { set; }

		bool IsADMS(string pFilePath);

		Document Open(string pFilePath, bool pHyperlink, bool pCheckDMSFile, out Documents.DocumentOpenResultEnu pOpenResult,
			Documents pOverrideDocuments = null, bool pOpenOverridePrompt = false,
			bool pReuseCoreDocuments = true,
			bool pActivateDocument = true, CancellationToken pCancellationToken = default(CancellationToken));

		ADMSDocument OpenDMSDocument(string pFilePath, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, out Documents.DocumentOpenResultEnu pOpenResult, bool pSkipFileCheck = false, bool pOpenOnBackgroundFileUpdateThread = false, int pFlags = int.MaxValue);

		void OpenNonPDF(string pFilePath, bool pHyperLink);

		DialogResult OpenFilesDialog(IWin32Window pOwner, string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, bool pFilterProjects, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, string pCustomExtension = "");

		DialogResult OpenFilesDialog(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, bool pFilterProjects, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, string pCustomExtension = "", bool pIsBatchOpen = false);

		DialogResult SelectFolderDialog(IWin32Window pOwner, ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out ADMSFolder pDMSFolder);

		DialogResult SelectFolderDialog(ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out ADMSFolder pDMSFolder);

		DialogResult SelectFoldersDialog(IWin32Window pOwner, ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out List<ADMSFolder> pDMSFolderList);

		DialogResult SelectFoldersDialog(ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out List<ADMSFolder> pDMSFolderList);

		DialogResult SaveAsDialog(IWin32Window pOwner, IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFilter, out ADMSDocument pDMSDocument, string pCustomExtension = "");

		DialogResult SaveAsDialog(IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, string pCustomExtension = "");

		bool SaveIfSharePoint(string pFilePath, Document pDoc, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pSpDoc);

		ADMSFolder CreateDMSFolder(string pPath, bool pCreateOnServer);

		ADMSConfig CreateNewDMSConfig(string pRegKey, int pIndex = -1);

		void Add(ADMSConfig pADMSItem);

		Task Delete(ADMSConfig pADMSItem);

		void ResetADMSItems();

		bool SiteAliasExists(string pNewSiteAlias, ADMSConfig pDMSItem);

		bool SiteNameExits(ADMSFactory pDMSFactory, string pNewSite, ADMSConfig pDMSItem);

		bool GetSiteMatch(string pPath, out ADMSConfig pMatchItem, out bool pPartial, bool pTryAdd = false, bool pSkipFileCheck = false);

		bool GetSiteMatchWithCancel(string pPath, out ADMSConfig pMatchItem, out bool pPartial, out bool pUserCancelled, bool pTryAdd = false, bool pSkipFileCheck = false);

		void UpdateSharePointIgnoreSites(string pSiteToAdd);

		bool CheckOut(string pDMSFilePath, out string pLocalFilePath);

		IDocumentSource CheckOutToSession(string pDMSFilePath);

		DMSCheckInToken PromptForCheckInToken(int pFileCount);

		DMSCheckInToken PromptForCheckInToken(string pTitle, string pMessage, int pFileCount);

		void DoBeforeCheckIn(ADMSDocument pDMSDocument);

		void DoBeforeUndoCheckout(ADMSDocument pDMSDocument);

		void DoAfterUndoCheckout(ADMSDocument pDMSDocument);

		void DoUpdatedLocalFile(ADMSDocument pDMSDocument, bool pUndoAction);

		void SetListCachingFlag(bool bEnable);

		void ClearMultipleDMSDocInformationCache();

		bool IsGUIDBaseFileName(string pFileName, out string pGuidString);

		string GetDirectory(string pFilename);

		string FormatURIPath(string pPath);
	}
}
