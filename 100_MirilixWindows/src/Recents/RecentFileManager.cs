/*
 * Keeps the recent-files database, the Recent Files menu and the File Manager tab's recent and
 * pinned lists in step with document and page-set events. The constructor subscribes to core open,
 * save, close and shutdown events. Each handler either records an access through AddRecentFileItem
 * or stores a page position, then rebuilds the menu and refreshes the tab. A 250 ms timer, started
 * when a document closes, waits for the database to load, marks the manager loaded and, on its
 * first successful tick, schedules a background history cleanup. GetRecent and GetPinned build
 * display lists and cache them in fields until an add, a removal or a sort change invalidates
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Core.Entitlement;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.PageSet;
using DradeZa;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Util;
using Mirilix.Windows.View;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Utilities.Interop;
using Mirilix.MIP;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
using IUserSettings = Mirilix.Types.Core.Interfaces.IUserSettings;
using StudioPathString = Mirilix.Core.Application.ViewModels.Studio.Utils.StudioPathString;

namespace Mirilix.Windows.Recents
{
    using Redline = Mirilix.Framework.Redline;

   /// <summary>
   /// RecentFile Manager.
   /// Manages Recent File menu and functionality.
   /// </summary>
   public class RecentFileManager : IUserSettings
   {
      /// <summary>
      /// Element name read by LoadUserSettings; each such child element carries one file path as
      /// its text value.
      /// </summary>
      private const string KEY_RECENT_FILE = "RecentFile";

      /// <summary>
      /// Menu whose drop-down UpdateRecentFileList replaces as a whole and ClearCache(true)
      /// empties; only ClearCache checks it for null.
      /// </summary>
      private ToolStripMenuItem m_oRecentFileMenu;

      /// <summary>
      /// Sort and cached list for items pinned to fixed folders. GetPinned returns the cached list
      /// only while the requested sort matches. Pin, RemoveItem, ClearFolders and ClearCache(true)
      /// set the list to null to force a rebuild.
      /// </summary>
      private RecentFileSortType m_eRIPinnedFolderSort;
      private List<RecentItem> m_oRIPinnedFolder;

      /// <summary>
      /// Same pair for files pinned to categories, kept apart from the folder cache so that
      /// rebuilding one view does not discard the other.
      /// </summary>
      private RecentFileSortType m_eRIPinnedCategorySort;
      private List<RecentItem> m_oRIPinnedCategory;

      /// <summary>
      /// Sort used to build m_oRIList, which holds whatever GetRecent last returned. That is a flat
      /// list of files for byDate and byCount, folder groups for byFolder, or history periods for
      /// History. Code that reuses the list must check this sort first, as UpdateRecentFileList
      /// does before it casts items to RecentItemFile.
      /// </summary>
      private RecentFileSortType m_eRIFileSort;
      private List<RecentItem> m_oRIList;

      /// <summary>
      /// Started only by ShowRecentFilesOnOpen. Its tick polls every 250 ms until the database
      /// reports loaded, then stops itself.
      /// </summary>
      private System.Windows.Forms.Timer m_oDelayTimer;

      /// <summary>
      /// Set whenever AddRecentFileItem records an access and cleared only by GetRecent. A cached
      /// recent list is therefore rebuilt after any new access; for History only today's period is
      /// rebuilt.
      /// </summary>
      private bool m_bUpdateToday;
      /// <summary>
      /// False until the first timer tick that finds the database loaded; GetRecent and GetPinned
      /// return null while it is false.
      /// </summary>
      private bool m_bLoadComplete;
      private readonly IShowMessage _messageManager;
      private readonly IWinDMSManager _dmsManager;
      private readonly IEntitlementService _entitlementService;

      /// <summary>
      /// Initializes a new instance of the <see cref="RecentFileManager"/> class.
      /// </summary>
      public RecentFileManager(ToolStripMenuItem pRecentFileItem, IShowMessage messageManager, IWinDMSManager dmsManager)
      {
         this._dmsManager = dmsManager;
         _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
         this.m_bUpdateToday = false;
         // The timer is created disabled and the constructor never starts it, so the first load
         // waits for ShowRecentFilesOnOpen.
         this.m_oDelayTimer = new System.Windows.Forms.Timer();
         this.m_oDelayTimer.Enabled = false;
         this.m_oDelayTimer.Interval = 250;
         this.m_oDelayTimer.Tick += new EventHandler(this.m_oDelayTimer_Tick);

         // Initial sorts group the pinned views by folder and the recent list by date. The null
         // lists make the first GetRecent or GetPinned call build from the database.
         this.m_eRIPinnedFolderSort = RecentFileSortType.byFolder;
         this.m_oRIPinnedFolder = null;
         this.m_eRIPinnedCategorySort = RecentFileSortType.byFolder;
         this.m_oRIPinnedCategory = null;
         this.m_eRIFileSort = RecentFileSortType.byDate;
         this.m_oRIList = null;

         this.m_oRecentFileMenu = pRecentFileItem;
         _messageManager = messageManager;
         // Without a core object no events are subscribed and no settings registration happens, so
         // the manager reacts only to direct calls.
         if (Redline.Core != null)
         {
            Redline.Core.Documents.OnDocOpen += new DradeZa.HandlerDocumentBool(Documents_OnDocOpen);
            Redline.Core.Documents.OnDocOpened += new DradeZa.HandlerDocument(this.Documents_OnDocOpened);
            Redline.Core.Documents.OnDocSaved += new DradeZa.HandlerDocument(this.Documents_OnDocSaved);
            Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;
            // Every document close runs ShowRecentFilesOnOpen, which is the only place the delay
            // timer is started.
            Redline.Core.Documents.OnDocClosed += ShowRecentFilesOnOpen;
            Redline.Core.OnRedlineClosing += new DradeZa.Handler(this.Core_OnRedlineClosing);
            Redline.Core.OnPageSetOpened += new HandlerPageSet(Core_OnPageSetOpened);
            Redline.Core.OnPageSetSaved += new HandlerPageSet(Core_OnPageSetSaved);

            //Register GUI settings to save/load
            Redline.Core.PreferenceManager.Register("RecentFileList", this, true);
         }
      }

      /// <summary>
      /// Core_OnRedlineClosing
      /// </summary>
      private void Core_OnRedlineClosing()
      {
         // On shutdown, stores the current page position of every open, saved document that
         // already has a recent-file record. This happens only when reopening the last session or
         // reopening at the last page is enabled. Documents without a context or a record are
         // skipped.
         try
         {
            if (APreferences.Keg.RecentFileEnable == true)
            {
               if (Redline.Core.Documents.Count > 0)
               {
                  if (APreferences.Keg.StartupReopenFilesFromLastSession || APreferences.Keg.DocumentOpenToLastPagePostion)
                  {
                     foreach (Document sDoc in Redline.Core.Documents)
                     {
                        DocumentContext sDC = Redline.Core.FindDocumentContext(sDoc);
                        // New documents have no file behind them, so they never have a record to
                        // update.
                        if (sDC != null && sDoc.IsNew == false)
                        {
                           RecentFileDbItem sFD = this.FindRecentFile(sDC.Document);
                           DocumentContext.PagePosition sRPP = sDC.GetPagePosition();
                           if (sFD != null && sRPP != null)
                           {
                              // The position is stored as the string form of PagePosition;
                              // Documents_OnDocOpened turns it back into a position through the
                              // PagePosition constructor.
                              Revu.Application.RecentFilesDb.UpdateRecentFilePagePosition(sFD, sRPP.ToString());
                           }
                        }
                     }
                  }
               }
            }
         }
         catch (Exception sErr) { PDFUtil.Report.Err(sErr); }
      }

      /// <summary>
      /// Delay Timer tick event handler
      /// </summary>
      /// <param name="sender">Sender</param>
      /// <param name="e">Event arguments.</param>
      private void m_oDelayTimer_Tick(object sender, EventArgs e)
      {
         // Returning here without stopping the timer keeps it running, so this check repeats every
         // 250 ms until the database has loaded.
         if (!Revu.Application.RecentFilesDb.IsLoaded)
         {
            return;
         }

         try
         {
            this.m_oDelayTimer.Stop();

            // sFirstLoad keeps the value from before this tick. It is false only on the first tick
            // that finds the database loaded, so later restarts of the timer skip the cleanup.
            bool sFirstLoad = this.m_bLoadComplete;
            this.m_bLoadComplete = true;

            // The flag is set before this refresh, so any GetRecent or GetPinned call made during
            // the refresh builds lists instead of returning null.
            Redline.Core.DockTabs["File Manager"].Refresh();

            this.UpdateRecentFileList();

            // Only clean the history on first load,
            // after everything else is ready and so the the UI does not become unresponsive.
            if (!sFirstLoad)
            {
               CleanupHistory();
            }
         }
         catch (Exception sErr) { PDFUtil.Report.Err(sErr); }
      }

      /// <summary>
      /// Gets a value indicating whether RecentFileManager is Loaded.
      /// </summary>
      public bool IsLoaded
      {
         get { return this.m_bLoadComplete; }
      }

		/// <summary>
		/// Shows the file manager tab when the last document has been closed and restarts the delay timer.
		/// </summary>
		/// <param name="pDocument">The closed document.</param>
		/// <param name="pExiting">True when the application is exiting.</param>
		public void ShowRecentFilesOnOpen(Document pDocument, bool pExiting)
		{
			// Nothing is shown and the timer is not restarted while the application is exiting.
			if (pExiting) return;

			// The timer is stopped here and started again at the end, which restarts the 250 ms
			// delay. Several closes in quick succession therefore lead to a single load tick.
			this.m_oDelayTimer.Stop();

			// The tab is considered only after the last document has closed and only when the
			// show-recents preference is on.
			if (APreferences.Keg.StartupShowRecentFilesOnOpen && Redline.Core.Documents.Count == 0)
			{
				DockTabFileManager sFileManagerTab = Redline.Core.DockTabs["File Manager"] as DockTabFileManager;
				// WillHideOtherTab reports whether showing File Manager would hide the Sets or the
				// Studio tab; the out parameters receive those tabs.
				var WillHideSets = Redline.Core.DockTabs.WillHideOtherTab("File Manager", "Sets", out DockTab sOtherSetsTab);
				var WillHideStudio = Redline.Core.DockTabs.WillHideOtherTab("File Manager", "Studio", out DockTab sOtherStudioTab);

				var sOtherPageSetTab = sOtherSetsTab as DockTabPageSet;
				bool sOpenedSet = sOtherPageSetTab?.HasPageSetBEXFile() == true;

				// The tab is shown only if it would not hide Studio, would not hide a Sets tab
				// with a page set open, and is not already shown. Example: Sets would be hidden
				// but holds no set file, Studio is unaffected and the tab is hidden, so it is
				// shown on the left.
				if (!WillHideStudio && (!WillHideSets || !sOpenedSet) && !sFileManagerTab.IsShown)
				{
					sFileManagerTab.ShowTab(DockSideEnu.Left, false);
				}
			}

			this.m_oDelayTimer.Start();
		}

      /// <summary>
      /// Core_OnDocumentContextClosed.
      /// </summary>
      /// <param name="dc">Document Context.</param>
      private void Core_OnDocumentContextClosed(DocumentContext dc)
      {
         // Update recent file with new position.
         // dc is closed after document is open so Core will lose reference to documentContext
         if (APreferences.Keg.RecentFileEnable && dc != null)
         {
            try
            {
               // Unlike the shutdown handler, this stores the position whenever recent files are
               // enabled, regardless of the reopen preferences. Documents with no FileSource or
               // never saved are skipped.
               Document sDoc = dc.Document;
               if (sDoc.FileSource != null && sDoc.IsNew == false)
               {
                  RecentFileDbItem sFD = this.FindRecentFile(sDoc);
                  DocumentContext.PagePosition sRPP = dc.GetPagePosition();
                  if (sFD != null && sRPP != null)
                  {
                     Revu.Application.RecentFilesDb.UpdateRecentFilePagePosition(sFD, sRPP.ToString());
                  }
               }
            }
            catch (Exception sErr) { PDFUtil.Report.Err(sErr); }
         }
      }

      #region IUserSettings Members

      /// <summary>
      /// Loads the User Settings from XML.
      /// </summary>
      /// <param name="pXel">XElement holding the recent file entries.</param>
      public void LoadUserSettings(XElement pXel)
      {
         // Imports the paths kept in the XML settings into the database; nothing is read when
         // recent files are disabled.
         if (APreferences.Keg.RecentFileEnable)
         {
            var elements = pXel.Elements(RecentFileManager.KEY_RECENT_FILE);

            if (elements != null)
            {
               List<string> sRecentPathList = new List<string>();

               foreach (XElement sRecentPath in elements)
               {
                  sRecentPathList.Add(sRecentPath.Value);
               }

               // Paths are added in reverse document order, so the first element in the XML is the
               // last one recorded and ends up as the newest access.
               sRecentPathList.Reverse();

               foreach (string sPath in sRecentPathList)
               {
                  // Imported paths are not sent to the Windows shell recent list and do not
                  // rebuild the menu one by one. pOnOpen is false for paths already in the
                  // database.
                  AddRecentFileItem(sPath, null, false, false, false);
               }
            }
         }
      }

      /// <summary>
      /// Saves the User settings to an XML Text Writer.
      /// </summary>
      /// <param name="pXmlTextWriter">XmlTextWriter to write to.</param>
      public void SaveUserSettings(XmlWriter pXmlTextWriter)
      {
      }

      #endregion

      #region IDocument Events

      /// <summary>
      /// Create a Recent File Item as soon as a document is opened
      /// </summary>
      /// <param name="pDocument">The Document</param>
      /// <param name="pFocus">Boolean Focus.</param>
      private void Documents_OnDocOpen(Document pDocument, bool pFocus)
      {
         // Records the access as an open and rebuilds the menu, then refreshes the File Manager
         // tab through the core invoker.
         AddOrUpdateRecentFileItemForDocument(pDocument, true, true);
         Redline.Core.GetInvoker().Invoke(
                 new Action(() => Redline.Core.DockTabs["File Manager"].Refresh()));
      }

      private void Documents_OnDocOpened(Document pDocument)
      {
         // The stored page position is restored only when both recent files and open-to-last-page
         // are enabled.
         if (APreferences.Keg.RecentFileEnable && APreferences.Keg.DocumentOpenToLastPagePostion)
         {
            try
            {
               RecentFileDbItem sFD = this.FindRecentFile(pDocument);
               if (sFD != null && sFD.PagePosition != null)
               {
                  var dc = Redline.Core.FindDocumentContext(pDocument) as DocumentContext;
                  if (dc != null)
                  {
                     // The stored string is turned back into a position for this context and
                     // applied. The canvas is then refreshed through the invoker so that the new
                     // position is drawn.
                     var sDocumentPagePosition = new DocumentContext.PagePosition(dc, sFD.PagePosition);
                     sDocumentPagePosition.ApplyPosition(false);
                     Redline.Core.GetInvoker().Invoke(
                             new Action(() => (dc.DocumentCanvas as DocumentCanvas).LightRefresh(true)));
                  }
               }
            }
            catch (Exception sErr) { PDFUtil.Report.Err(sErr); }
         }
      }

      /// <summary>
      /// Create a Recent File Item when a document is saved
      /// </summary>
      /// <param name="pDocument">The Document</param>
      private void Documents_OnDocSaved(Document pDocument)
      {
         // The document may have been closed while this thread was running.
         if (Redline.Core.Documents.Contains(pDocument))
         {
			   // Saves are recorded with pOnOpen false, which AddToRecentFileAccesses receives to
			   // tell them apart from opens.
			   AddOrUpdateRecentFileItemForDocument(pDocument, false, true);
            Redline.Core.GetInvoker().Invoke(
                 new Action(() => Redline.Core.DockTabs["File Manager"].Refresh()));
         }
      }
      #endregion

      #region Add Page Set

      /// <summary>
      /// Core_OnPageSetOpened.
      /// </summary>
      /// <param name="pPageSetBEXFile">PageSet BEX file.</param>
      private void Core_OnPageSetOpened(PageSetBEXFile pPageSetBEXFile)
      {
         // Page sets without a file name are ignored. A set is recorded under its DMS remote name,
         // with the DMS local name as its temp path, and is never added to the Windows shell list.
         if (pPageSetBEXFile != null && String.IsNullOrEmpty(pPageSetBEXFile.FileName) == false)
         {
            AddRecentFileItem(pPageSetBEXFile.DMSRemoteFileName, pPageSetBEXFile.DMSFileName, false, pOnOpen: true, pUpdateMenu: true);
            Redline.Core.GetInvoker().Invoke(
                 new Action(() => Redline.Core.DockTabs["File Manager"].Refresh()));
         }
      }

      /// <summary>
      /// Core_OnPageSetSaved.
      /// </summary>
      /// <param name="pPageSetBEXFile">PageSet BEX file.</param>
      private void Core_OnPageSetSaved(PageSetBEXFile pPageSetBEXFile)
      {
         if (pPageSetBEXFile != null && String.IsNullOrEmpty(pPageSetBEXFile.FileName) == false)
         {
            // Same as the open handler, but the access is recorded as a save.
            AddRecentFileItem(pPageSetBEXFile.DMSRemoteFileName, pPageSetBEXFile.DMSFileName, false, pOnOpen: false, pUpdateMenu: true);
            Redline.Core.GetInvoker().Invoke(
                 new Action(() => Redline.Core.DockTabs["File Manager"].Refresh()));
         }
      }
      #endregion

      #region Clear Stuff

      /// <summary>
      /// Clears the recent File Cache.
      /// </summary>
      internal void ClearCache(bool pCloseAll)
      {
         // The recent list is always dropped. pCloseAll also drops both pinned caches, reloads the
         // database and empties the menu, which stays empty until UpdateRecentFileList runs again.
         this.m_oRIList = null;
         if (pCloseAll)
         {
            this.m_oRIPinnedCategory = null;
            this.m_oRIPinnedFolder = null;
            Revu.Application.RecentFilesDb.Refresh();

            if (this.m_oRecentFileMenu != null)
            {
               this.m_oRecentFileMenu.DropDownItems.Clear();
            }
         }
      }

      /// <summary>
      /// Clears the History.
      /// </summary>
      internal void ClearHistory()
      {
         // Caches are dropped before the database is cleared, so the next GetRecent or GetPinned
         // call builds from the emptied database.
         this.ClearCache(true);
         Revu.Application.RecentFilesDb.Clear();
      }
      #endregion

      #region Add DB Items

      /// <summary>
      /// Creates and adds an Item to RecentFile Database
      /// </summary>
      /// <param name="pDocument">A Document.</param>
      /// <param name="pOnOpen">True when the document is being opened.</param>
      /// <param name="pUpdateMenu">True to update the recent file menu.</param>
      private RecentFileDbItem AddOrUpdateRecentFileItemForDocument(Document pDocument, bool pOnOpen, bool pUpdateMenu)
      {
         RecentFileDbItem sFileAccessItem = null;
         // DMS documents are recorded under their remote path, with the local copy as temp path.
         // Other documents are recorded only when the file exists and lies outside the documents'
         // temp folder, and only those go to the Windows shell list. Returns null when neither
         // case applies or recording fails.
         ADMSDocument sDMSDoc = pDocument.DMSDocument as ADMSDocument;
         if (sDMSDoc != null)
         {
            // Removes records of the local copy that were stored as plain files, so the copy is
            // listed only under its remote path.
            DMSRecentFileItemCleanup(pDocument.LocalFileName);
            sFileAccessItem = AddRecentFileItem(sDMSDoc.RemoteFilePath, sDMSDoc.LocalFileName, false, pOnOpen, pUpdateMenu);
         }
         else if (System.IO.File.Exists(pDocument.FileName) == true && // the file must exist.
             pDocument.FullFileName.StartsWith(pDocument.Documents.TempPath, StringComparison.OrdinalIgnoreCase) == false) // we must not set it for temporary Documents
         {
            sFileAccessItem = AddRecentFileItem(pDocument.FileName, null, true, pOnOpen, pUpdateMenu);
         }

         return sFileAccessItem;
      }

      /// <summary>
      /// Adds an Item to RecentFile Database.
      /// </summary>
      /// <param name="pFilePath">A DMS path or a local path.</param>
      /// <param name="pLocalTmpPath">A Local Tmp Path</param>
      /// <param name="pAddToOSRecents">Should we add this to the OS list of Recent Files.</param>
      /// <param name="pOnOpen">True when the file is being opened.</param>
      /// <param name="pUpdateMenu">True to update the recent file menu.</param>
      /// <returns>RecentFileDbItem.</returns>
      private RecentFileDbItem AddRecentFileItem(string pFilePath, string pLocalTmpPath, bool pAddToOSRecents, bool pOnOpen, bool pUpdateMenu)
      {
         if (APreferences.Keg.RecentFileEnable == true)
         {
            try
            {
               // Files inside the application's subfolder of the system temp path are never
               // recorded, and the prefix test ignores case. A path with no directory part is also
               // rejected; both cases return null.
               string sTempDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Temp\\");

               string sDirPath = DirectoryHelper.GetDirectoryName(pFilePath);
               if (sDirPath == null || sDirPath.Length == 0 || pFilePath.StartsWith(sTempDir, StringComparison.OrdinalIgnoreCase))
               {
                  return null;
               }

               try
               {
                  // A failure to register with the Windows shell is reported and ignored, so the
                  // database record is still made.
                  if (pAddToOSRecents == true)
                  {
                     Shell32.SHAddToRecentDocs(2u, pFilePath);
                  }
               }
               catch (Exception sErr)
               {
                  PDFUtil.Report.Err(sErr, "SHAddToRecentDocs Failed");
               }

               string sFileName = String.Empty;
               string sFilePath = String.Empty;
               // FindRecentFile also splits pFilePath into name and folder, which AddNewRecentFile
               // needs when no record exists yet. The lookup tries the full path first, then the
               // local temp path.
               RecentFileDbItem sRecentFile = this.FindRecentFile(pFilePath, pLocalTmpPath, out sFileName, out sFilePath);
               RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;
               // A new record is created through AddNewRecentFile; an existing record gets another
               // access, marked as open or save by pOnOpen. Either way m_bUpdateToday is set so
               // that cached lists are rebuilt, and the menu is rebuilt only when pUpdateMenu is
               // true.
               if (sRecentFile == null)
               {
                  sRecentFile = sRFDB.AddNewRecentFile(sFilePath, sFileName, pLocalTmpPath);
                  this.m_bUpdateToday = true;
                  if (pUpdateMenu)
                  {
                     this.UpdateRecentFileList();
                  }
               }
               else
               {
                  sRFDB.AddToRecentFileAccesses(sRecentFile, pOnOpen);

                  this.m_bUpdateToday = true;
                  if (pUpdateMenu)
                  {
                     this.UpdateRecentFileList();
                  }
               }

               return sRecentFile;
            }
            catch (Exception sErr)
            {
               // Any failure is reported and null is returned, the same result as when recent
               // files are disabled.
               PDFUtil.Report.Err(sErr);
            }
         }

         return null;
      }

      /// <summary>
      /// Find the Recent Files
      /// </summary>
      /// <param name="pDocument">A Document.</param>
      /// <returns>RecentFileDbItem file from DB.</returns>
      private RecentFileDbItem FindRecentFile(Document pDocument)
      {
         if (pDocument != null)
         {
            // DMS documents are looked up by remote path, with the local copy as fallback; other
            // documents by their file name alone.
            String sPath = pDocument.FileName;
            String sTempPath = null;
            ADMSDocument sADMS = pDocument.DMSDocument as ADMSDocument;
            if (sADMS != null)
            {
               sPath = sADMS.RemoteFilePath;
               sTempPath = sADMS.LocalFileName;
            }

            String sFilePath = String.Empty;
            String sFileName = String.Empty;
            return this.FindRecentFile(sPath, sTempPath, out sFilePath, out sFileName);
         }

         return null;
      }

      /// <summary>
      /// Finds a RecentFileDbItem in the DB using its full path and path.
      /// </summary>
      /// <param name="pFilePath">Full Path to File.</param>
      /// <param name="pLocalTmpPath">Local Tmp Path to File.</param>
      /// <param name="fileName">A File Name.</param>
      /// <param name="filePath">A Path.</param>
      /// <returns>RecentFileDbItem file from DB.</returns>
      private RecentFileDbItem FindRecentFile(string pFilePath, string pLocalTmpPath, out string fileName, out string filePath)
      {
         // The out values start empty, so callers get empty strings when the feature is off, the
         // path has no directory, or an error occurs.
         fileName = String.Empty;
         filePath = String.Empty;

         if (APreferences.Keg.RecentFileEnable == true)
         {
            try
            {
               string sDirPath = DirectoryHelper.GetDirectoryName(pFilePath);
               if (sDirPath == null || sDirPath.Length == 0)
               {
                  return null;
               }

               // IsSharePoint and Studio paths use forward slashes, so they are split at the last
               // '/'. Example: "x/y/report.pdf" gives fileName "report.pdf" and filePath "x/y". A
               // path with no '/' becomes the file name and leaves filePath empty.
               if (DMSManager.IsSharePoint(pFilePath))
               {
                  int sLastSlash = pFilePath.LastIndexOf("/");
                  if (sLastSlash == -1)
                  {
                     fileName = pFilePath;
                  }
                  else
                  {
                     fileName = pFilePath.Substring(sLastSlash + 1);
                     filePath = pFilePath.Substring(0, sLastSlash);
                  }
               }
               else if (StudioPathString.Validate(pFilePath))
               {
                  var sPathStr = pFilePath;
                  var sLastSlash = sPathStr.LastIndexOf('/');

                  if (sLastSlash == -1)
                  {
                     fileName = sPathStr;
                  }
                  else
                  {
                     fileName = sPathStr.Substring(sLastSlash + 1);
                     filePath = sPathStr.Substring(0, sLastSlash);
                  }
               }
               else
               {
                  // All other paths are split with the file-system helpers.
                  fileName = System.IO.Path.GetFileName(pFilePath);
                  filePath = DirectoryHelper.GetDirectoryName(pFilePath);
               }

               var sRFDB = Revu.Application.RecentFilesDb;
               var sRecentFile = sRFDB.FindRecentFile(filePath, fileName);
               // When the main path is not found, the local temp copy's folder and name are tried,
               // so a file recorded under its local copy is still found.
               if (sRecentFile == null && !string.IsNullOrEmpty(pLocalTmpPath))
               {
                  var sLFileName = System.IO.Path.GetFileName(pLocalTmpPath);
                  var sLFilePath = DirectoryHelper.GetDirectoryName(pLocalTmpPath);
                  sRecentFile = sRFDB.FindRecentFile(sLFilePath, sLFileName);
               }

               return sRecentFile;
            }
            catch (Exception sErr)
            {
               PDFUtil.Report.Err(sErr);
            }
         }

         return null;
      }

      /// <summary>
      /// Removes recent file entries for a local file path that have no local temp path.
      /// </summary>
      /// <param name="pFilePath">A local file path.</param>
      private void DMSRecentFileItemCleanup(string pFilePath)
      {
         if (APreferences.Keg.RecentFileEnable == true)
         {
            try
            {
               string sDirPath = DirectoryHelper.GetDirectoryName(pFilePath);
               if (sDirPath == null || sDirPath.Length == 0)
               {
                  return;
               }

               // Paths the DMS manager reports as DMS paths are left alone; only plain local paths
               // are cleaned.
               if (this._dmsManager.IsADMS(pFilePath))
               {
                  return;
               }

               string sFile = System.IO.Path.GetFileName(pFilePath);
               string sPath = DirectoryHelper.GetDirectoryName(pFilePath);

               RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;
               // Only records with the same folder and name and no local temp path are deleted.
               // Records made for the DMS file itself carry a temp path and are kept.
               foreach (RecentFileDbItem sItem in sRFDB.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate).Where(it => it.Path == sPath && it.FileName == sFile))
               {
                  if (String.IsNullOrEmpty(sItem.LocalTmpPath))
                  {
                     sRFDB.Delete(sItem);
                  }
               }
            }
            catch (Exception sErr)
            {
               PDFUtil.Report.Err(sErr);
            }
         }
      }
      #endregion

      /// <summary>
      /// Updates the Recent Files Menu List
      /// </summary>
      internal void UpdateRecentFileList()
      {
         RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;
         // Does nothing until the database is loaded. The whole rebuild then runs through the core
         // invoker, the same way the handlers refresh the File Manager tab.
         if (APreferences.Keg.RecentFileEnable == true && sRFDB != null && sRFDB.IsLoaded)
         {
            Redline.Core.GetInvoker().Invoke(new Action(() =>
            {
               List<RecentItem> sItems = null;

               // The cached list is reused only when it was built by date and no access has been
               // recorded since. Other sorts hold folders or history periods, or a different
               // order, and the RecentItemFile cast below needs flat file items. This method reads
               // m_bUpdateToday but leaves it set for GetRecent. A rebuild requests at most
               // RecentFileMaxCount records, newest first.
               if (m_eRIFileSort == RecentFileSortType.byDate && this.m_oRIList != null && !this.m_bUpdateToday)
               {
                  sItems = this.m_oRIList;
               }
               else
               {
                  // Get the recent files from the database.
                  List<RecentFileDbItem> sAllItems = sRFDB.GetRecentFiles(APreferences.Keg.RecentFileMaxCount, RecentFilesDb.RecentFileOrder.ByDate);

                  sItems = new List<RecentItem>();
                  foreach (RecentFileDbItem sItem in sAllItems)
                  {
                     sItems.Add(new RecentItemFile(sItem, _messageManager, _dmsManager));
                  }
               }

               List<ToolStripMenuItem> sMis = new List<ToolStripMenuItem>();
               NorraReltripMenuItem sMi;
               foreach (RecentItem sItem in sItems)
               {
                  // Create the menu item.
                  sMi = new NorraReltripMenuItem((sItem as RecentItemFile).FullPathSimple, "PDF", this.recentFile_Click);
                  // The Tag carries the RecentItem, so recentFile_Click can hand it to LoadRecent.
                  sMi.Tag = sItem;

                  sMis.Add(sMi);
               }

               // Now that we are done creating all the menu items, clear the list and add the new ones.
               this.m_oRecentFileMenu.DropDownItems.Clear();
               this.m_oRecentFileMenu.DropDownItems.AddRange(sMis.ToArray());
               // An empty list disables the menu instead of showing an empty drop-down.
               this.m_oRecentFileMenu.Enabled = sMis.Count > 0;
            }));
         }
      }

      /// <summary>
      /// Event handler after a recent file menu item has been clicked.
      /// Open the file associated with the recent file menu to which this belongs.
      /// </summary>
      /// <param name="sender">The object that generated this event.</param>
      /// <param name="e">Arguements associated with this event.</param>
      private void recentFile_Click(object sender, EventArgs e)
      {
         try
         {
            // Only format errors that escape LoadRecent are reported here with a message.
            // LoadRecent catches its own errors and returns false, and that result is ignored.
            ToolStripMenuItem sSender = sender as ToolStripMenuItem;
            this.LoadRecent(sSender.Tag as RecentItem);
         }
         catch (PDFFileFormateException sErr)
         {
            PDFUtil.Report.Err(sErr);
            _messageManager.DoErrorMessage(sErr.Message);
         }
      }

      /// <summary>
      /// Gets a list of Recent File Paths.
      /// </summary>
      /// <returns>List of Recent file Paths.</returns>
      public List<String> GetRecentFilePaths()
      {
         // Returns every recorded path, newest first, or an empty list when recent files are
         // disabled. Each entry is first joined as a Studio path and kept in that form if it
         // validates; otherwise the folder and name are joined with Path.Combine.
         var outSnapshotData = new List<String>();
         if (APreferences.Keg.RecentFileEnable == true)
         {
            var sFileList = Revu.Application.RecentFilesDb.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate);

            foreach (RecentFileDbItem sItem in sFileList)
            {
               String sPath = sItem.Path;
               String sFileName = sItem.FileName;

               var recentFilePath = StudioPathString.Combine(sPath, sFileName);
               if (StudioPathString.Validate(recentFilePath))
               {
                  outSnapshotData.Add(recentFilePath);
               }
               else
               {
                  outSnapshotData.Add(System.IO.Path.Combine(sPath, sFileName));
               }
            }
         }

         return outSnapshotData;
      }

      /// <summary>
      /// Gets the Recent Files.
      /// </summary>
      /// <param name="pRecentFileSort">Sort Type to Get.</param>
      /// <param name="pRefreshed">Refreshed.</param>
      /// <returns> List of Recent Items from Data Base.</returns>
      public List<RecentItem> GetRecent(RecentFileSortType pRecentFileSort, out bool pRefreshed)
      {
         // pRefreshed tells the caller whether a new list was built or the cached one returned.
         pRefreshed = false;

         List<RecentItem> sItems = null;

         // Returns null before the first successful timer tick or when recent files are disabled.
         if (APreferences.Keg.RecentFileEnable == true && this.m_bLoadComplete == true)
         {
            RecentFilesDb sFRDB = Revu.Application.RecentFilesDb;

            switch (pRecentFileSort)
            {
               case RecentFileSortType.byDate:
                  // Rebuilds when the sort changed, nothing is cached, or an access was recorded
                  // since the last build. Clearing m_bUpdateToday marks the new list as current.
                  if (m_eRIFileSort != pRecentFileSort || this.m_oRIList == null || this.m_bUpdateToday)
                  {
                     this.m_bUpdateToday = false;
                     pRefreshed = true;
                     this.m_eRIFileSort = RecentFileSortType.byDate;

                     List<RecentFileDbItem> sALL = sFRDB.GetRecentFiles(APreferences.Keg.RecentFileMaxCount, RecentFilesDb.RecentFileOrder.ByDate);

                     sItems = new List<RecentItem>();

                     foreach (RecentFileDbItem sItem in sALL)
                     {
                        sItems.Add(new RecentItemFile(sItem, _messageManager, _dmsManager));
                     }
                  }
                  else
                  {
                     sItems = this.m_oRIList;
                  }
                  break;
               case RecentFileSortType.byFolder:
                  if (m_eRIFileSort != pRecentFileSort || this.m_oRIList == null || this.m_bUpdateToday)
                  {
                     this.m_bUpdateToday = false;
                     pRefreshed = true;
                     this.m_eRIFileSort = RecentFileSortType.byFolder;

                     List<RecentFileDbItem> sRDB = sFRDB.GetRecentFiles(APreferences.Keg.RecentFileMaxCount, RecentFilesDb.RecentFileOrder.ByDate);
                     List<RecentItemFile> sALL = new List<RecentItemFile>();
                     foreach (RecentFileDbItem sItem in sRDB)
                     {
                        sALL.Add(new RecentItemFile(sItem, _messageManager, _dmsManager));
                     }

                     sItems = new List<RecentItem>();
                     {
                        // Files are grouped by their Path into RecentItemFolder entries. Folder
                        // keys are sorted with the default string sort, and each folder sorts its
                        // own files. Example: files in B, A, B give folder A with one file, then
                        // folder B with two.
                        Dictionary<String, List<RecentItemFile>> sDic = new Dictionary<string, List<RecentItemFile>>();
                        foreach (RecentItemFile sItem in sALL)
                        {
                           List<RecentItemFile> sList = null;
                           if (!sDic.TryGetValue(sItem.Path, out sList))
                           {
                              sList = new List<RecentItemFile>();
                              sDic.Add(sItem.Path, sList);
                           }
                           sList.Add(sItem);
                        }

                        List<String> sKeys = new List<string>(sDic.Keys);
                        sKeys.Sort();

                        foreach (String sKey in sKeys)
                        {
                           RecentItemFolder sFI = new RecentItemFolder(sKey, false, _messageManager, _dmsManager);
                           foreach (RecentItemFile sItem in sDic[sKey])
                           {
                              sFI.Add(sItem);
                           }
                           sFI.Sort();
                           sItems.Add(sFI);
                        }
                     }
                  }
                  else
                  {
                     sItems = this.m_oRIList;
                  }
                  break;
               case RecentFileSortType.byCount:
                  if (m_eRIFileSort != pRecentFileSort || this.m_oRIList == null || this.m_bUpdateToday)
                  {
                     this.m_bUpdateToday = false;
                     pRefreshed = true;
                     this.m_eRIFileSort = RecentFileSortType.byCount;

                     // Same as byDate, but the records are ordered by access count.
                     List<RecentFileDbItem> sALL = sFRDB.GetRecentFiles(APreferences.Keg.RecentFileMaxCount, RecentFilesDb.RecentFileOrder.ByAccessCount);

                     sItems = new List<RecentItem>();
                     foreach (RecentFileDbItem sItem in sALL)
                     {
                        sItems.Add(new RecentItemFile(sItem, _messageManager, _dmsManager));
                     }
                  }
                  else
                  {
                     sItems = this.m_oRIList;
                  }
                  break;
               case RecentFileSortType.History:
                  // A change of sort or an empty cache rebuilds every period. A new access alone
                  // refreshes only today's period, in the next branch.
                  if (m_eRIFileSort != pRecentFileSort || this.m_oRIList == null)
                  {
                     this.m_bUpdateToday = false;
                     pRefreshed = true;
                     this.m_eRIFileSort = RecentFileSortType.History;

                     List<RecentItemHistory> sAllHistory = new List<RecentItemHistory>();
                     foreach (FileAccessDbItem sItem in sFRDB.GetFileAccesses())
                     {
                        sAllHistory.Add(new RecentItemHistory(sItem, _dmsManager));
                     }

                     sItems = new List<RecentItem>();

                     // Accesses are grouped in the order GetFileAccesses returns them. While
                     // TryAdd accepts an item, it joins the current period. A refusal closes that
                     // period, sorted and added, and starts a new one holding the item. With no
                     // accesses at all, one empty period is still added.
                     RecentItemHistoryPeriod sRF = new RecentItemHistoryPeriod(_dmsManager);
                     // A wait cursor is shown during the grouping and the previous cursor is
                     // restored afterwards.
                     Cursor sCursor = Revu.Application.RevuControl.Cursor;
                     Revu.Application.RevuControl.Cursor = Cursors.WaitCursor;
                     foreach (RecentItemHistory sItem in sAllHistory)
                     {
                        if (!sRF.TryAdd(sItem))
                        {
                           sRF.Sort();
                           sItems.Add(sRF);
                           sRF = new RecentItemHistoryPeriod(_dmsManager);
                           sRF.TryAdd(sItem);
                        }
                     }
                     sRF.Sort();
                     sItems.Add(sRF);
                     Revu.Application.RevuControl.Cursor = sCursor;
                  }
                  else if (this.m_bUpdateToday)
                  {
                     this.m_bUpdateToday = false;
                     pRefreshed = true;

                     // Only today's accesses are loaded, from midnight today up to midnight
                     // tomorrow.
                     DateTime sDateToday = DateTime.Today;
                     DateTime sDateTomorow = DateTime.Today.AddDays(1);

                     List<RecentItemHistory> sAllHistory = new List<RecentItemHistory>();
                     foreach (FileAccessDbItem sItem in sFRDB.GetFileAccesses(sDateToday, sDateTomorow))
                     {
                        sAllHistory.Add(new RecentItemHistory(sItem, _dmsManager));
                     }

                     sItems = this.m_oRIList;

                     RecentItemHistoryPeriod sRF = null;
                     // This cast holds because m_eRIFileSort is already History, so the cached
                     // list contains only periods.
                     foreach (RecentItemHistoryPeriod sItemH in sItems)
                     {
                        if (sItemH.IsDate(sDateToday))
                        {
                           sRF = sItemH;
                           break;
                        }
                     }
                     // If no period for today exists, one is created at the top. Otherwise the
                     // existing period is emptied with Reset and refilled, so the day's items are
                     // not added twice.
                     if (sRF == null)
                     {
                        sRF = new RecentItemHistoryPeriod(_dmsManager);
                        sItems.Insert(0, sRF);
                     }
                     else
                     {
                        sRF.Reset();
                     }

                     Cursor sCursor = Revu.Application.RevuControl.Cursor;
                     Revu.Application.RevuControl.Cursor = Cursors.WaitCursor;
                     foreach (RecentItemHistory sItem in sAllHistory)
                     {
                        sRF.TryAdd(sItem);
                     }
                     sRF.Sort();
                     Revu.Application.RevuControl.Cursor = sCursor;
                  }
                  else
                  {
                     sItems = this.m_oRIList;
                  }
                  break;
            }
            // The chosen list becomes the cache, including a cached list returned unchanged.
            this.m_oRIList = sItems;
         }
         return sItems;
      }

      /// <summary>
      /// Gets the Pinned Recent Files.
      /// </summary>
      /// <param name="pRecentFileSort">Recent File Sort</param>
      /// <param name="pCategory">Is Category?</param>
      /// <param name="pRefreshed">Refreshed?</param>
      /// <returns>List of Database Items.</returns>
      public List<RecentItem> GetPinned(RecentFileSortType pRecentFileSort, bool pCategory, out bool pRefreshed)
      {
         // Returns the cached list of the requested kind when it was built with the same sort.
         // Otherwise that cache is cleared, pRefreshed is set, and a new list is built, stored and
         // returned. Returns null before loading completes or when the feature is off.
         pRefreshed = false;

         if (APreferences.Keg.RecentFileEnable == true && this.m_bLoadComplete)
         {
            if (pCategory)
            {
               if (this.m_oRIPinnedCategory != null && this.m_eRIPinnedCategorySort == pRecentFileSort)
               {
                  return this.m_oRIPinnedCategory;
               }

               this.m_eRIPinnedCategorySort = pRecentFileSort;
               this.m_oRIPinnedCategory = null;
            }
            else
            {
               if (this.m_oRIPinnedFolder != null && this.m_eRIPinnedFolderSort == pRecentFileSort)
               {
                  return this.m_oRIPinnedFolder;
               }

               this.m_eRIPinnedFolderSort = pRecentFileSort;
               this.m_oRIPinnedFolder = null;
            }
            pRefreshed = true;

            RecentFilesDb sFRDB = Revu.Application.RecentFilesDb;
            List<RecentItem> sItems = new List<RecentItem>();

            // byDate and byAlpha give flat lists of pinned files; every other sort groups the
            // files under their pinned folder or category.
            switch (pRecentFileSort)
            {
               case RecentFileSortType.byDate:
                  sItems.AddRange(sFRDB.GetPinnedFiles(RecentFilesDb.PinnedFileOrder.ByDate).Select(item => new RecentItemPinnedFile(item, _messageManager, _dmsManager)).ToArray());
                  break;
               case RecentFileSortType.byFolder:
               case RecentFileSortType.byCount:
               case RecentFileSortType.History:
               default:
                  {
                     PinnedFileOrFolderDbItem sPinnedFolder = null;
                     RecentItemFolder sCI = null;

                     // Groups are formed by watching for a change of PinnedFolder between
                     // consecutive items, so items of one folder must arrive together. A folder
                     // whose items were split would appear more than once. Each finished group is
                     // sorted before it is added, and the last group is added after the loop.
                     foreach (PinnedFileOrFolderDbItem sItem in pCategory ? sFRDB.GetFilesPinnedInCategories() : sFRDB.GetPinnedFiles(RecentFilesDb.PinnedFileOrder.ByAlphabeticalOrder))
                     {
                        if (sPinnedFolder != sItem.PinnedFolder)
                        {
                           sPinnedFolder = sItem.PinnedFolder;
                           if (sCI != null)
                           {
                              sCI.Sort();
                              sItems.Add(sCI);
                           }
                           sCI = new RecentItemFolder(sItem.PinnedFolder, pCategory, _messageManager, _dmsManager);
                        }
                        sCI?.Add(new RecentItemPinnedFile(sItem, _messageManager, _dmsManager));

                     }
                     if (sCI != null)
                     {
                        sCI.Sort();
                        sItems.Add(sCI);
                     }
                     break;
                  }
               case RecentFileSortType.byAlpha:
                  sItems.AddRange(sFRDB.GetPinnedFiles(RecentFilesDb.PinnedFileOrder.TimeOfLastAccess).Select(item => new RecentItemPinnedFile(item, _messageManager, _dmsManager)).ToArray());
                  break;
            }

            if (pCategory)
            {
               // The assignment stores the new list in the cache and returns it in one step.
               return this.m_oRIPinnedCategory = sItems;
            }
            else
            {
               return this.m_oRIPinnedFolder = sItems;
            }
         }
         return null;
         }

      /// <summary>
      /// Gets a list of Pinned Categories.
      /// </summary>
      /// <returns>List of Pinned Categories.</returns>
      internal List<PinnedFileOrFolderDbItem> GetPinnedCategories()
      {
         // Returns null, not an empty list, when recent files are disabled.
         if (APreferences.Keg.RecentFileEnable == true)
         {
            return Revu.Application.RecentFilesDb.GetCategories();
         }

         return null;
      }

      /// <summary>
      /// Load a Recent File.
      /// </summary>
      /// <param name="pRecentItem">A Recent Item of wither History, File, or Pinned.</param>
      /// <returns>False if we could not load the recent item. True otherwise.</returns>
      public bool LoadRecent(RecentItem pRecentItem, bool? pCheckout = null)
      {
         try
         {
				(Redline.Core.DockTabs["File Manager"] as DockTabFileManager).ResetPreviewForOpen(pRecentItem.FullPath);
				// FullPath is used for opening and comparing; FullPathSimple only for the
				// extension check.
				var rawPath = pRecentItem.FullPath;
				var displayPath = pRecentItem.FullPathSimple;

				// List caching stays on for the whole load. The finally block turns it off on
				// every exit, including the early returns inside the try.
				_dmsManager.SetListCachingFlag(true);

				// A .bex file, matched case-insensitively, is a page set and opens in the Sets tab
				// rather than as a document. Without a Sets tab the call returns false.
				if (!String.IsNullOrEmpty(displayPath) && System.IO.Path.GetExtension(displayPath).ToLower() == ".bex")
				{
					bool sRetVal = false;
					DockTabPageSet sPageSetDock = Redline.Core.DockTabs["Sets"] as DockTabPageSet;

					if (sPageSetDock == null) return false;

					// If this page set is already open in the Sets tab, the tab is only shown.
					if (sPageSetDock.PageSetBEXFile != null && sPageSetDock.PageSetBEXFile.DMSRemoteFileName.Equals(rawPath, StringComparison.OrdinalIgnoreCase))
					{
						sPageSetDock.ShowTab(DockSideEnu.Left, true);
						return true;
					}

					Documents.DocumentOpenResultEnu outResult;
					// The path is first opened as a DMS document so that the set opens from its
					// local copy. If that returns null, the raw path is passed to PageSetOpen
					// directly.
					ADMSDocument sDMSDocument = _dmsManager.OpenDMSDocument(rawPath, false, false, true, out outResult);
					if (sDMSDocument != null)
					{
						sRetVal = sPageSetDock.PageSetOpen(sDMSDocument.LocalFileName, sDMSDocument);
					}
					else
					{
						sRetVal = sPageSetDock.PageSetOpen(rawPath, null);
					}

					if (sRetVal == true && sPageSetDock.IsShown == false)
					{
						sPageSetDock.ShowTab(DockSideEnu.Left, true);
					}

					return sRetVal;
				}

				// A document that is already open, whether active or inactive, is brought forward
				// instead of reopened. It is checked out afterwards only when pCheckout is true
				// and it is a DMS document.
				Document sDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(rawPath);
				if (sDoc != null)
				{
                if (sDoc.Documents.IsInactive(sDoc) == true)
					{
						sDoc.Documents.ActivateNewDocument(sDoc, reload: false);
					}
					else
					{
						((IActiveDataOLD)Redline.Core).ActivateDocument(sDoc);
					}

					// Did the user decide to check out?
					if (sDoc.DMSDocument != null)
					{
						bool sCheckout = false;
						if (pCheckout != null)
						{
							sCheckout = (bool)pCheckout;
						}

						if (sCheckout == true)
						{
							(sDoc.DMSDocument as ADMSDocument).CheckOut(false);
						}
					}
				}
				else
				{
					// A default token can never be cancelled.
					System.Threading.CancellationToken ct = new System.Threading.CancellationToken();

					// The check-out choice reaches the open call as a path prefix, and null leaves
					// the path unchanged. Example: pCheckout false turns path P into
					// "/dmsreadonly:P".
					if (pCheckout != null)
					{
						if ((bool)pCheckout == true)
						{
							rawPath = "/dmscheckout:" + rawPath;
						}
						else
						{
							rawPath = "/dmsreadonly:" + rawPath;
						}
					}

					//Checks if the path is a studio project
					if (DMSManager.IsStudioProject(DMSManager.DMSStringDecodeHex(rawPath)) && _entitlementService.IsFeatureEnabled("Collaboration.StudioAccess") == false)
					{
						// Studio projects need the Collaboration.StudioAccess feature. Without it
						// the user is told to sign in and nothing is opened.
						_messageManager.DoErrorMessage(CoreLoc.Translated.StrYouMustBeSignedInToRevuToAccessThisResource);
						return false;
					}

					sDoc = _dmsManager.Open(rawPath, false, false, out Documents.DocumentOpenResultEnu outResult, null, false, true, true, ct);
					// pdfNotOpened offers to remove the entry. A null document with any other
					// result returns false without a message.
					if (outResult == Documents.DocumentOpenResultEnu.pdfNotOpened)
					{
						this.BadRecentHandler(CoreLoc.Translated.StrCouldNotFind + CoreLoc.Regional.StrColon, pRecentItem);
						return false;
					}
					else if (sDoc == null)
					{
						return false;
					}
				}

				return true;
         }
         catch (PDFFileFormateException sErr)
         {
            // Format errors and MIP processing errors offer to remove the entry. I/O errors only
            // show their message, cancellation returns false without a report, and anything else
            // is only reported. All paths except the cancellation reach the final return false.
            PDFUtil.Report.Err(sErr);
            this.BadRecentHandler(CoreLoc.Translated.StrErrorLoading + CoreLoc.Regional.StrColon, pRecentItem);
         }
         catch (System.IO.IOException sErr)
         {
            PDFUtil.Report.Err(sErr);
            _messageManager.DoErrorMessage(sErr.Message);
         }
			catch (OperationCanceledException)
			{
				return false;
			}
         catch (MipProcessingException sErr)
         {
            PDFUtil.Report.Err(sErr);
            this.BadRecentHandler(sErr.Message + CoreLoc.Regional.StrColon, pRecentItem);
         }
         catch (Exception sErr)
         {
            PDFUtil.Report.Err(sErr);
         }
         finally
         {
            _dmsManager.SetListCachingFlag(false);
         }

         return false;
      }

      /// <summary>
      /// Handles error.
      /// </summary>
      /// <param name="pBaseMessage">Base Messages.</param>
      /// <param name="pRecentItem">Recent Item.</param>
      private void BadRecentHandler(string pBaseMessage, RecentItem pRecentItem)
      {
         if (pRecentItem != null)
         {
            // Shows a Yes/No error dialog with the message, the path and the remove-entry
            // question. On Yes the entry is removed and the menu is rebuilt.
            String sPath = pRecentItem.FullPath;

			DialogQuestion sDialog = new DialogQuestion();
			sDialog.SetupQuestion(CoreLoc.Translated.strError,
				   pBaseMessage + Environment.NewLine + sPath +
				   Environment.NewLine + Environment.NewLine + CoreLoc.Translated.StrQuestionRemoveRecentFile,
				   DialogQuestion.DialogQuestionEnum.Yes_No);
			sDialog.Image = Dialog.DialogBoxImageEnu.Error;
			RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;

			DialogResult sResult = sDialog.ShowDialog(Revu.Application.ParentWindow);
			sDialog.Dispose();

			if (sResult == DialogResult.Yes)
			{
				// Plain recent files are deleted from the database directly. Pinned files go
				// through RemoveItem after the matching cached pinned item is found in the folder
				// or category view, so the right pinned cache is dropped. Other item kinds remove
				// nothing but still rebuild the menu.
				if (pRecentItem is RecentItemFile)
				{
					sRFDB.Delete((pRecentItem as RecentItemFile).RecentFile);
					this.m_oRIList = null;
				}
				else if (pRecentItem is RecentItemPinnedFile)
				{
					PinnedFileOrFolderDbItem sItem = (pRecentItem as RecentItemPinnedFile).PinnedFile;

					switch (sItem.PinnedFolder.Type)
					{
						case PinnedItemType.Folder: this.RemoveItem(this.IsFilePinnedFolder(pRecentItem) as RecentItem); break;
						case PinnedItemType.Category:
							RecentItem sRIF = this.IsFilePinnedCategory(sItem.PinnedFolder.Path, pRecentItem) as RecentItem;
							if (sRIF != null)
							{
								this.RemoveItem(sRIF);
							}
							break;
					}
				}

				this.UpdateRecentFileList();
			}
		}
      }

      /// <summary>
      /// Pins a new file
      /// </summary>
      /// <param name="pPath">Full Path</param>
      /// <param name="pFileName">A File name</param>
      /// <param name="pLocalTmpPath">A Local Tmp Path</param>
      /// <param name="pCategoryName">Category name, or empty to pin to a fixed folder.</param>
      internal bool Pin(String pPath, String pFileName, String pLocalTmpPath, String pCategoryName)
      {
         try
         {
            // An empty category name pins the file to a fixed folder keyed by pPath; otherwise it
            // pins the file to the named category.
            PinnedItemType sType = String.IsNullOrEmpty(pCategoryName) ? PinnedItemType.Folder : PinnedItemType.Category;
            String sPath = String.IsNullOrEmpty(pCategoryName) ? pPath : pCategoryName;

            RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;

            PinnedFileOrFolderDbItem sPFolder = sRFDB.GetPinnedFolderOrCategory(sPath, sType);
            // A missing folder or category is created first. An existing one that already holds
            // this file returns false, so the same file is never pinned twice there.
            if (sPFolder == null)
            {
               sPFolder = sRFDB.AddNewPinnedFolder(sPath, sType);
            }
            else
               if (sPFolder.ContainsFile(pPath, pFileName))
            {
               return false;
            }

            sRFDB.AddNewPinnedFile(pPath, pFileName, pLocalTmpPath, sPFolder);
            // Only the cache of the affected view is dropped before the tab is refreshed.
            if (sType == PinnedItemType.Category)
            {
               m_oRIPinnedCategory = null;
            }
            else
            {
               m_oRIPinnedFolder = null;
            }
            Redline.Core.DockTabs["File Manager"].Refresh();

            return true;
         }
         catch (Exception sErr)
         {
            // Errors are reported and count as a failed pin.
            PDFUtil.Report.Err(sErr);
            return false;
         }
      }

      /// <summary>
      /// Clears the Folders.
      /// </summary>
      /// <param name="pCategory">Clear Category.</param>
      internal void ClearFolders(bool pCategory)
      {
         if (APreferences.Keg.RecentFileEnable == true)
         {
            try
            {
               RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;

               Cursor sCursor = Revu.Application.RevuControl.Cursor;
               Revu.Application.RevuControl.Cursor = Cursors.WaitCursor;
               // Clears every pinned item of one kind and drops that kind's cache; the other view
               // is untouched.
               sRFDB.ClearPinnedItems(pCategory ? PinnedItemType.Category : PinnedItemType.Folder);
               Revu.Application.RevuControl.Cursor = sCursor;

               if (pCategory)
               {
                  this.m_oRIPinnedCategory = null;
               }
               else
               {
                  this.m_oRIPinnedFolder = null;
               }
            }
            catch (Exception sErr)
            {
               PDFUtil.Report.Err(sErr);
            }
         }
      }

      /// <summary>
      /// Clear Recents.
      /// </summary>
      internal void ClearRecents()
      {
         if (APreferences.Keg.RecentFileEnable == true)
         {
            try
            {
               Cursor sCursor = Revu.Application.RevuControl.Cursor;
               Revu.Application.RevuControl.Cursor = Cursors.WaitCursor;
               // Clears the recent records and drops the recent list; pinned items are kept.
               Revu.Application.RecentFilesDb.ClearRecents();
               this.m_oRIList = null;
               Revu.Application.RevuControl.Cursor = sCursor;
            }
            catch (Exception sErr)
            {
               PDFUtil.Report.Err(sErr);
            }
         }
      }

      /// <summary>
      /// Remove Item.
      /// </summary>
      /// <param name="pRecentItem">A Recent Item.</param>
      internal void RemoveItem(RecentItem pRecentItem)
      {
         if (APreferences.Keg.RecentFileEnable == true)
         {
            // The wait cursor is restored after the try block, so it also comes back when a delete
            // fails.
            Cursor sCursor = Revu.Application.RevuControl.Cursor;
            Revu.Application.RevuControl.Cursor = Cursors.WaitCursor;
            try
            {
               RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;

               if (pRecentItem is RecentItemFile)
               {
                  sRFDB.Delete((pRecentItem as RecentItemFile).RecentFile);
                  this.m_oRIList = null;
               }
               else if (pRecentItem is RecentItemPinnedFile)
               {
                  RecentItemPinnedFile sRIPF = pRecentItem as RecentItemPinnedFile;
                  // Delete reports which kind of record it removed, and that decides which cache
                  // is dropped. For a single file, the type of its pinned folder decides.
                  switch (sRFDB.Delete(sRIPF.PinnedFile))
                  {
                     case PinnedItemType.Category:
                        this.m_oRIPinnedCategory = null;
                        break;
                     case PinnedItemType.Folder:
                        this.m_oRIPinnedFolder = null;
                        break;
                     case PinnedItemType.File:
                        if (sRIPF.PinnedFile.PinnedFolder.Type == PinnedItemType.Folder)
                        {
                           this.m_oRIPinnedFolder = null;
                        }
                        else
                        {
                           this.m_oRIPinnedCategory = null;
                        }
                        break;
                  }
               }
               else if (pRecentItem is RecentItemFolder)
               {
                  RecentItemFolder sRIF = pRecentItem as RecentItemFolder;
                  // A group with a PinnedFolder is a pinned folder or category and is deleted
                  // whole. A group without one comes from the byFolder recent view, and its files
                  // are removed one at a time through recursion, each call refreshing the tab.
                  if (sRIF.PinnedFolder != null)
                  {
                     if (sRFDB.Delete(sRIF.PinnedFolder) == PinnedItemType.Folder)
                     {
                        this.m_oRIPinnedFolder = null;
                     }
                     else
                     {
                        this.m_oRIPinnedCategory = null;
                     }
                  }
                  else
                  {
                     foreach (RecentItem sItem in (pRecentItem as RecentItemFolder).SubItems)
                     {
                        this.RemoveItem(sItem);
                     }
                  }
               }
               else if (pRecentItem is RecentItemHistory)
               {
                  sRFDB.Delete((pRecentItem as RecentItemHistory).RecentFile);
                  this.m_oRIList = null;
               }
               else if (pRecentItem is RecentItemHistoryPeriod)
               {
                  // Removing a history period deletes the recent-file record behind every history
                  // item in it.
                  foreach (RecentItem sItem in (pRecentItem as RecentItemHistoryPeriod).SubItems)
                  {
                     sRFDB.Delete((sItem as RecentItemHistory).RecentFile);
                  }
                  this.m_oRIList = null;
               }

               // The tab is refreshed after any removal, including when the item matched no
               // branch.
               Redline.Core.DockTabs["File Manager"].Refresh();
            }
            catch (Exception sErr)
            {
               PDFUtil.Report.Err(sErr);
            }
            Revu.Application.RevuControl.Cursor = sCursor;
         }
      }

      /// <summary>
      /// Pins files.
      /// </summary>
      /// <param name="pFiles">List of files.</param>
      /// <param name="pCategory">Category to add to.</param>
      internal void PinFiles(String[] pFiles, String pCategory)
      {
         foreach (String sFile in pFiles)
         {
            // Each full path is split into folder and name. Pin's result is not checked, so a file
            // already pinned is skipped without notice.
            this.Pin(DirectoryHelper.GetDirectoryName(sFile), System.IO.Path.GetFileName(sFile), null, pCategory);
         }
      }

      /// <summary>
      /// Clean Up History.
      /// </summary>
      private void CleanupHistory()
      {
         RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;

         // Starts a cleanup thread only when at least 24 hours have passed since the database's
         // TimeOfLastCleaning.
         if ((DateTime.Now - sRFDB.TimeOfLastCleaning).TotalHours >= 24)
         {
            System.Threading.Thread sCleanThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CleanupHistory_Thread));
            // The thread starts as a background thread, so it cannot keep the process alive during
            // its initial wait.
            sCleanThread.IsBackground = true;
            sCleanThread.Name = "Recent History Cleanup";
            sCleanThread.Start();
         }
      }

      /// <summary>
      /// CleanUp History Thread.
      /// </summary>
      private void CleanupHistory_Thread()
      {
         try
         {
            RecentFilesDb sRFDB = Revu.Application.RecentFilesDb;

            // Waits 60 seconds before touching the database, then becomes a foreground thread so
            // the process does not end in the middle of a cleanup.
            System.Threading.Thread.Sleep(60000);
            System.Threading.Thread.CurrentThread.IsBackground = false;
            // Cleanup runs only when at most one instance is running.
            if (MultiRevuManager.GetRunningRevuCount() <= 1)
            {
               PDFUtil.Report.Msg("RecentFiles - Checking for clean up...");
               // When DoCleanup reports that it removed something, the recent list is dropped so
               // that the next GetRecent rebuilds it; pinned caches are kept.
               if (sRFDB.DoCleanup(100, 4, (int)APreferences.Keg.RecentFileMaxDays))
               {
                  PDFUtil.Report.Msg("RecentFiles - Clean up performed...");
                  this.ClearCache(false);
               }
            }
         }
         catch (Exception sErr) { PDFUtil.Report.Err(sErr); }
      }

      /// <summary>
      /// Is the File Pinned in a Fixed Folder.
      /// </summary>
      /// <param name="pRecentItem">Recent Item to look for.</param>
      /// <returns>The pinned item if in a Fixed Folder. Null otherwise.</returns>
      internal IBaseItem IsFilePinnedFolder(IBaseItem pRecentItem)
      {
         if (pRecentItem != null)
         {
            // Builds the fixed-folder pinned list with its current sort when it is not cached.
            if (this.m_oRIPinnedFolder == null)
            {
               bool sRefreshed;
               this.GetPinned(this.m_eRIPinnedFolderSort, false, out sRefreshed);
            }

            if (this.m_oRIPinnedFolder != null && this.m_oRIPinnedFolder.Count > 0)
            {
               // The first element shows the list's shape. Folder groups are matched by folder
               // Path and then by item Name; a flat list from byDate or byAlpha is matched by
               // FullPath. All comparisons ignore case.
               if (this.m_oRIPinnedFolder[0] is RecentItemFolder)
               {
                  String sItemPath = pRecentItem.Path;
                  String sItemName = pRecentItem.Name;
                  foreach (RecentItemFolder sRIFolder in this.m_oRIPinnedFolder)
                  {
                     if (String.Compare(sItemPath, sRIFolder.Path, true) == 0)
                     {
                        foreach (RecentItem sRIF in sRIFolder.SubItems)
                        {
                           if (String.Compare(sItemName, sRIF.Name, true) == 0)
                           {
                              return sRIF as IBaseItem;
                           }
                        }
                     }
                  }
               }
               else
               {
                  String sItemFullPath = pRecentItem.FullPath;
                  foreach (RecentItem sRIF in this.m_oRIPinnedFolder)
                  {
                     if (String.Compare(sItemFullPath, sRIF.FullPath, true) == 0)
                     {
                        return sRIF as IBaseItem;
                     }
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Is File Pinned to a Category.
      /// </summary>
      /// <param name="pCategory">Path.</param>
      /// <param name="pRecentItem">Recent Item.</param>
      /// <returns>The pinned item if pinned to the category. Null otherwise.</returns>
      internal IBaseItem IsFilePinnedCategory(String pCategory, IBaseItem pRecentItem)
      {
         if (pRecentItem != null)
         {
            // Builds the category cache grouped by folder when it is missing. The category is then
            // matched by group Name and the file by FullPath, both ignoring case.
            if (this.m_oRIPinnedCategory == null)
            {
               bool sRefreshed;
               this.GetPinned(RecentFileSortType.byFolder, true, out sRefreshed);
            }

            if (this.m_oRIPinnedCategory != null)
            {
               String sItemFullPath = pRecentItem.FullPath;
               foreach (RecentItemFolder sRIFolder in this.m_oRIPinnedCategory)
               {
                  if (String.Compare(pCategory, sRIFolder.Name, true) == 0)
                  {
                     foreach (RecentItem sRIF in sRIFolder.SubItems)
                     {
                        if (String.Compare(sItemFullPath, sRIF.FullPath, true) == 0)
                        {
                           return sRIF as IBaseItem;
                        }
                     }
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Check to see if a file is pinned at all.
      /// </summary>
      /// <param name="pRecentItem">Recent Item to look for.</param>
      /// <returns>True if it exists in any Pinned Location.</returns>
      internal bool IsFilePinnedAny(IBaseItem pRecentItem)
      {
         if (pRecentItem != null)
         {
            // Checks fixed folders the same way as IsFilePinnedFolder, then every category by
            // FullPath. Either cache is built first when missing, which queries the database.
            if (this.m_oRIPinnedFolder == null)
            {
               bool sRefreshed;
               this.GetPinned(this.m_eRIPinnedFolderSort, false, out sRefreshed);
            }

            if (this.m_oRIPinnedFolder != null && this.m_oRIPinnedFolder.Count > 0)
            {
               if (this.m_oRIPinnedFolder[0] is RecentItemFolder)
               {
                  String sItemPath = pRecentItem.Path;
                  String sItemName = pRecentItem.Name;
                  foreach (RecentItemFolder sRIFolder in this.m_oRIPinnedFolder)
                  {
                     if (String.Compare(sItemPath, sRIFolder.Path, true) == 0)
                     {
                        foreach (RecentItem sRIF in sRIFolder.SubItems)
                        {
                           if (String.Compare(sItemName, sRIF.Name, true) == 0)
                           {
                              return true;
                           }
                        }
                     }
                  }
               }
               else
               {
                  String sItemFullPath = pRecentItem.FullPath;
                  foreach (RecentItem sRIF in this.m_oRIPinnedFolder)
                  {
                     if (String.Compare(sItemFullPath, sRIF.FullPath, true) == 0)
                     {
                        return true;
                     }
                  }
               }
            }

            if (this.m_oRIPinnedCategory == null)
            {
               bool sRefreshed;
               this.GetPinned(RecentFileSortType.byFolder, true, out sRefreshed);
            }

            if (this.m_oRIPinnedCategory != null)
            {
               String sItemFullPath = pRecentItem.FullPath;
               foreach (RecentItemFolder sRIFolder in this.m_oRIPinnedCategory)
               {
                  foreach (RecentItem sRIF in ((RecentItemFolder)sRIFolder).SubItems)
                  {
                     if (String.Compare(sItemFullPath, sRIF.FullPath, true) == 0)
                     {
                        return true;
                     }
                  }
               }
            }
         }

         return false;
      }
   }
}
