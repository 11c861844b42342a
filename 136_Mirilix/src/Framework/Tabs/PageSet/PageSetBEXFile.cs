/*
 * Holds one open page set: the documents it references, the flat list of page items and category
 * header items shown in the set view, and the settings stored in the set's XML file. Opening runs
 * LoadThread under a progress dialog, which reads the settings, resolves every listed path through
 * DMSManager and creates a PageSetDocument per file. UpdateThumbnailLayout then rebuilds the item
 * list, links revisions, sorts the list and places every item in the view. Adding, verifying and
 * removing files change mPageSetDocuments and then run the same layout pass, and SaveAs writes
 * everything to a temporary file that is moved over the set file. Background threads refresh
 * cached server copies and local temporary copies while the UI thread activates and draws items,
 * and Close resets every field to its preference default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Search;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;
using Win32Util = Mirilix.Core.Utilities.Win32Util;

namespace Mirilix.Framework.Tabs.PageSet
{
   public partial class PageSetBEXFile
   {
      /// <summary>
      /// Set files whose Version is 1.0 or more above this value are refused on load. LoadThread
      /// also compares against it to choose which child holds a file name and what WildcardFilter
      /// defaults to.
      /// </summary>
      public const double PAGESET_VERSION_VALUE_2_0 = 2.0;

      /// <summary>
      /// View this set draws into; repaint and activation calls are posted to it.
      /// </summary>
      private PageSetView                                                        mPageSetView;
      /// <summary>
      /// Checksum snapshot of the set file, taken after each load and save; CheckForUpdateDMS
      /// compares against it to detect a changed server copy.
      /// </summary>
      private FileCRCInfo                                                        mFileCRCInfo;
      /// <summary>
      /// Full path of the open set file; empty when no file is open, which Exists and LoadFile's
      /// result test.
      /// </summary>
      private string                                                             mFileName;
      private string                                                             mCategoryTemplateFile;
      private string                                                             mCategory;
      /// <summary>
      /// Server document behind the set file, or null for a local set; it chooses the DMS branches
      /// in loading, saving, relative paths and check-in.
      /// </summary>
      private ADMSDocument                                                       mDMSDocument;
      /// <summary>
      /// Display list: page items in sort order with CategoryItem headers mixed in; null after
      /// Close until the first rebuild.
      /// </summary>
      private List<PageSetItem>                                                  mPageSetList;
      /// <summary>
      /// Page items read from the set file (label, size and index per page), used to rebuild the
      /// items of documents that are only cached and not opened.
      /// </summary>
      private List<PageSetItem>                                                  mPageSetListDB;
      /// <summary>
      /// Category header items of the current display list, looked up by name during layout and
      /// saved with the set.
      /// </summary>
      private List<CategoryItem>                                                 mCategoryStates;
      /// <summary>
      /// Category states kept from the set file or from the previous rebuild, so a rebuilt header
      /// keeps its collapsed flag.
      /// </summary>
      private List<CategoryItem>                                                 mOldCategoryStates;
      /// <summary>
      /// Documents opened by the background update, keyed by file name; the bool is true when the
      /// local copy was written less than 30 seconds before it was opened. BuildTempFile adds local
      /// files with a null entry.
      /// </summary>
      private Dictionary<string, Tuple<Document, bool>>                          mDocumentCache;
      /// <summary>
      /// Item whose activation was asked for before its file reached the cache; the background
      /// update retries it.
      /// </summary>
      private PageSetItem                                                        mPendingActivatedPageSetItem;
      /// <summary>
      /// Folder entries read from the set file and written back unchanged.
      /// </summary>
      private List<string>                                                       mFolders;
      /// <summary>
      /// Files to check in when the set closes, compared case-sensitively.
      /// </summary>
      private List<string>                                                       mBatchCheckinFiles;
      /// <summary>
      /// Documents of the set, one per file, in load or add order until UpdatePageSetList sorts
      /// them.
      /// </summary>
      private List<PageSetDocument>                                              mPageSetDocuments;
      private bool                                                               mUseRelativePaths;
      /// <summary>
      /// Set when the loaded file's version is too new; LoadFile then asks the view to show a
      /// version warning.
      /// </summary>
      private bool                                                               mIsNewerVersion;
      private bool                                                               mCopyMarkups;
      private bool                                                               mUnflattenMarkups;
      private bool                                                               mFlattenMarkups;
      private bool                                                               mStampPrevious;
      /// <summary>
      /// Set when a DMS login prompt was cancelled during a load or update; the next Close skips
      /// the check-in pass and the update notification.
      /// </summary>
      private bool                                                               mLoginCancelled;
      private PageSortBy                                                         mSortBy;
      private PageSortType                                                       mSortType;
      private string                                                             mAddendumKey;
      private string                                                             mWildcardFilter;
      /// <summary>
      /// Static, so every set shares one value; each constructor overwrites it from preferences.
      /// </summary>
      private static string                                                      mAutoRevisionFilter;
      /// <summary>
      /// Path of the temporary copy BuildTempFile is writing; empty outside the copy.
      /// </summary>
      private string                                                             mCopyDestFile;
      /// <summary>
      /// Matcher built from the revision filter; null when no filter applies, which AddPageSetItem
      /// and UpdateThumbnailLayout test before matching.
      /// </summary>
      private PageSetAddendumKey                                                 mAddendumKeyMatcher;
      private AddendumFieldType                                                  mAddendumField;
      private PreviousRevisionAction                                             mPreviousRevisionAction;
      private AddendumAction                                                     mAddendumAction;
      private RevisionFilter                                                     mRevisionFilter;
      private DataSet                                                            mCategoryDataSet;
      private CategoryType                                                       mCategoryType;
      /// <summary>
      /// Version read from the set file; 999.0 marks a file that was refused or declined.
      /// </summary>
      private double                                                             mVersion;
      /// <summary>
      /// False when the loaded file has no CategoryType element; such sets open their documents
      /// during the load and never start the background update.
      /// </summary>
      private bool                                                               mFileHasCategories;
      /// <summary>
      /// True when far more files are listed than exist locally; documents are then opened during
      /// the load and the background update is turned off.
      /// </summary>
      private bool                                                               mBlockUserOnDownload;
      /// <summary>
      /// When false, UpdateThumbnailLayout skips the rebuild and only re-matches, sorts and places
      /// the current list.
      /// </summary>
      public bool m_bRebuildPageSetList;
      public SetsBatchMatchType m_eBatchMatchType;
      /// <summary>
      /// While true, UpdateThumbnailLayout flags new latest addenda for batch matching.
      /// </summary>
      private bool                                                               mCanBatchMatch;
      /// <summary>
      /// Pages flagged by FlagNewPages; null until the first flag.
      /// </summary>
      private HashSet<Page>                                                      mNewPages;
      /// <summary>
      /// While true, CheckTempFilesThread stops looping and Draw keeps unused documents open.
      /// </summary>
      public bool m_bIsEditing;
      /// <summary>
      /// When false, documents opened for thumbnails stay open; the setter below only accepts true
      /// when the close-files preference is on.
      /// </summary>
      private bool                                                               mCanCloseDocuments;
      private bool                                                               mUpdateFilesInBackground;
      /// <summary>
      /// Unsaved-change flag; most setters raise it only when the value really changes.
      /// </summary>
      private bool                                                               mDirty;
      /// <summary>
      /// True during the set's own DMS check-out, check-in or undo, so CheckSaveDMS and
      /// CheckForUpdateDMS ignore the events those actions raise.
      /// </summary>
      private bool                                                               mUpdatedDocs;
      private BatchSearchData                                                    mBatchSearchData;
      /// <summary>
      /// Index in mPageSetList of the keyboard cursor item.
      /// </summary>
      private int                                                                mCursorItemIndex;
      /// <summary>
      /// Index where a shift-click range starts; -1 when the last click hit nothing.
      /// </summary>
      private int                                                                mAnchorItemIndex;
      /// <summary>
      /// Nesting counter raised while the set activates an item; ShowContents does nothing while it
      /// is above zero, so activation does not feed back into the set's selection.
      /// </summary>
      private int                                                                mIgnoreSelection;
      /// <summary>
      /// Request flag for CheckTempFilesThread; read and written only under mTempFilesLock.
      /// </summary>
      private bool                                                               mCheckingTempFiles;
      /// <summary>
      /// The registered temp file checker; a checker thread that no longer finds itself here exits.
      /// </summary>
      private Thread                                                             mCheckTempFilesThread;
      private readonly object                                                    mTempFilesLock = new object();
      /// <summary>
      /// Background update thread; setting it to null asks the thread to stop before its next file.
      /// </summary>
      private Thread                                                             mUpdatingFilesThread;
      /// <summary>
      /// UTC time the item list was last rebuilt or the set file last written; documents changed
      /// after it are re-read by the next rebuild.
      /// </summary>
      private DateTime mDateLastSaved;
      /// <summary>
      /// Non-null while a progress dialog is shown, which IsInProgress reports and which keeps
      /// nested operations from opening a second dialog.
      /// </summary>
      private DialogProgress                                                     mProgressDialog;
      private bool                                                               mLoadFilesCancelled;
      /// <summary>
      /// Files handed to AddFiles or Verify for the dialog thread to open.
      /// </summary>
      private string[]                                                           mAddedFiles;
      /// <summary>
      /// Categories for mAddedFiles by position, used by VerifyThread.
      /// </summary>
      private string[]                                                           mAddedFilesCategoryList;
      private List<ADMSDocument>                                                 mAddedDMSDocuments;
      /// <summary>
      /// Writer of the save in progress, used by WriteDocumentsThread.
      /// </summary>
      private XmlTextWriter mXmlWriter;
      private bool                                                               mAddFilesCancelled;
      private bool                                                               mRebuildPageSetListCancelled;
      private bool                                                               mWriteDocumentsAsXMLCancelled;
      /// <summary>
      /// Thread that waits for busy documents before the layout is tried again.
      /// </summary>
      private Thread                                                             mDownloadThread;
      /// <summary>
      /// Documents opened by VerifyThread; they join mPageSetDocuments only when the dialog was not
      /// cancelled.
      /// </summary>
      private List<PageSetDocument>                                              mNewlyAddedPageSetDocuments;
      private bool                                                               mShowPaths;

      /// <summary>
      /// Sets the fields that Close leaves alone, then calls Close to give every other field its
      /// default. mPageSetDocuments is still null at that point, so Close creates the empty list.
      /// </summary>
      public PageSetBEXFile( PageSetView pPageSetView )
      {
         mDownloadThread = null;
         mUpdatingFilesThread = null;
         mUpdatedDocs = false;

         mPageSetView               = pPageSetView;
         mIgnoreSelection           = 0;
         mCategoryDataSet           = null;
         mCategoryType              = CategoryType.None;
         m_bRebuildPageSetList               = true;
         mCanBatchMatch       = false;
         m_bIsEditing               = false;
         mCanCloseDocuments         = WinPreferences.Keg.PageSetDefaultCloseFiles;
         ShowPageThumbnails         = WinPreferences.Keg.PageSetShowPageThumbnail;
         // Overwrites the filter shared by all sets, not only this one.
         mAutoRevisionFilter        = WinPreferences.Keg.PageSetDefaultAutoRevisionFilter;
         mCopyDestFile              = string.Empty;
         mPageSetListDB             = new List<PageSetItem>();
         mDocumentCache             = new Dictionary<string, Tuple<Document, bool>>();
         mBatchCheckinFiles         = new List<string>();
         mPendingActivatedPageSetItem = null;
         mVersion                   = 1.0;
         mFileHasCategories         = true;
         m_eBatchMatchType          = SetsBatchMatchType.None;
         mIsNewerVersion            = false;
         mLoginCancelled            = false;
         mCategoryTemplateFile      = WinPreferences.Keg.PageSetCategoriesDefaultTemplate;
         mCategory                  = string.Empty;

         // mFileName is still null here, so this Close raises the update notification but no
         // closed event.
         Close();
      }               

      public bool ShowPageThumbnails { get; set; }

      /// <summary>
      /// True once a set file name is known; a new set that was never saved returns false.
      /// </summary>
      internal bool Exists()
      {
         return !string.IsNullOrEmpty( mFileName );
      }

      /// <summary>
      /// Builds the matcher for the current revision filter: Auto uses the shared auto filter,
      /// Wildcard uses mAddendumKey when it is not empty, and every other case (Off, or Wildcard
      /// with an empty key) leaves no matcher.
      /// </summary>
      private void UpdateMemberKey()
      {
         if( mRevisionFilter == RevisionFilter.Auto )
         {
            mAddendumKeyMatcher = new PageSetAddendumKey( mAutoRevisionFilter );
            return;
         }
         if( mRevisionFilter == RevisionFilter.Wildcard && !string.IsNullOrEmpty( mAddendumKey ) )
         {
            mAddendumKeyMatcher = new PageSetAddendumKey( mAddendumKey );
            return;
         }
         mAddendumKeyMatcher = null;
      }

      /// <summary>
      /// Resets the set to an empty state with preference defaults. The check-in pass runs first,
      /// while the documents are still listed, and the set file's own check-out is undone before
      /// mDMSDocument is cleared. An update notification is raised unless a load or login was
      /// cancelled, and a closed event only when a file was open.
      /// </summary>
      public void Close()
      {
         ClearCachedFlags();

         Redline.Core.DMSManager.ClearMultipleDMSDocInformationCache();
         Redline.Core.DMSManager.SetListCachingFlag( false );

         if( !mLoginCancelled )
            CheckDMSFilesCheckin();

         mBatchCheckinFiles.Clear();

         // Taken before mFileName is cleared, so the closed event at the end fires only for a set
         // that had a file.
         bool wasFileOpen = !string.IsNullOrEmpty( mFileName );

         // Clearing the field under the lock makes a running CheckTempFilesThread see it is no
         // longer registered and exit at its next check.
         lock( mTempFilesLock )
         {
            mCheckingTempFiles      = false;
            mCheckTempFilesThread   = null;
         }
         // Dropping the reference stops UpdateFilesInBackground before its next file.
         mUpdatingFilesThread       = null;
         mDateLastSaved             = DateTime.MinValue;

         mUpdateFilesInBackground   = WinPreferences.Keg.PageSetUpdateFilesInBackground;
         DMSUndoCheckOut();

         mDMSDocument               = null;

         mPageSetList               = null;
         if( mPageSetListDB != null )
            mPageSetListDB.Clear();
         if( mDocumentCache != null )
            mDocumentCache.Clear();
         mPendingActivatedPageSetItem = null;
         mCategoryStates            = null;
         mCategoryStates            = new List<CategoryItem>();
         mOldCategoryStates         = null;
         mVersion                   = 1.0;
         mFileHasCategories         = true;
         mFileName                  = string.Empty;
         mCategoryTemplateFile      = WinPreferences.Keg.PageSetCategoriesDefaultTemplate;
         mCategory                  = string.Empty;
         mFileCRCInfo               = null;
         mDMSDocument               = null;
         mCategoryType              = (CategoryType)WinPreferences.Keg.PageSetCategoriesDefaultMode;
         mCategoryDataSet           = null;
         mFolders                   = new List<string>();
         mSortBy                    = (PageSortBy)WinPreferences.Keg.PageSetDefaultSortBy;
         mSortType                  = (PageSortType)WinPreferences.Keg.PageSetDefaultSortOrder;
         mRevisionFilter            = (RevisionFilter)WinPreferences.Keg.PageSetDefaultRevisionFilter;
         mAddendumKey               = WinPreferences.Keg.PageSetDefaultAddendumKey;
         mWildcardFilter            = string.Empty;            
         UpdateMemberKey();
         // Picks the addendum field from the sort mode: only FileNamePageLabel takes it from
         // preferences, the other two modes use the page label.
         switch( mSortBy )
         {
            case PageSortBy.PageLabelOnly:
               mAddendumField = AddendumFieldType.PageLabel;
               break;
            case PageSortBy.FileNamePageLabel:
               mAddendumField = (AddendumFieldType)WinPreferences.Keg.PageSetDefaultAddendumField;
               break;
            case PageSortBy.FileNamePageIndex:
               mAddendumField = AddendumFieldType.PageLabel;
               break;
         }
         mPreviousRevisionAction    = PreviousRevisionAction.Default;
         mAddendumAction            = AddendumAction.Default;
         mDirty                     = false;
         ClearTags();
         if( mPageSetList != null )
            mPageSetList.Clear();
         if( mPageSetListDB != null )
            mPageSetListDB.Clear();
         mPageSetList               = null;
         if( mCategoryStates != null )
            mCategoryStates.Clear();
         if( mOldCategoryStates != null )
            mOldCategoryStates.Clear();
         mOldCategoryStates         = null;
         if( mDocumentCache != null )
            mDocumentCache.Clear();

         mPendingActivatedPageSetItem = null;

         // Created on the first call from the constructor; later calls close every document before
         // clearing the list.
         if( mPageSetDocuments == null )
            mPageSetDocuments             = new List<PageSetDocument>();
         else
         {
            foreach( PageSetDocument psd in mPageSetDocuments )
               psd.Close( false );
            mPageSetDocuments.Clear();
         }

         mUseRelativePaths          = WinPreferences.Keg.PageSetDefaultUseRelativePaths;
         ShowPaths                  = WinPreferences.Keg.PageSetDefaultShowPaths;
         mCopyMarkups               = WinPreferences.Keg.PageSetDefaultCopyMarkups;
         mUnflattenMarkups          = WinPreferences.Keg.PageSetDefaultUnflattenMarkups;
         mFlattenMarkups            = WinPreferences.Keg.PageSetDefaultFlattenMarkups;
         mStampPrevious             = WinPreferences.Keg.PageSetDefaultStampPrevious;

         mCursorItemIndex           = 0;
         mAnchorItemIndex           = -1;

         // mLoadFilesCancelled stays set after a cancelled load, so the Close that follows raises
         // no update.
         if( !mLoadFilesCancelled && !mLoginCancelled )
         {
            Redline.Core.DoPageSetUpdate( this );
         }

         mLoginCancelled = false;
         mBatchSearchData = null;

         mBlockUserOnDownload = false;

         if( wasFileOpen )
         {
            Redline.Core.DoPageSetClosed(this);
         }

         // Only takes effect when the close-files preference is on; see the CanCloseDocuments
         // setter.
         CanCloseDocuments = true;
      }

      /// <summary>
      /// When batch check-in is enabled, collects the documents of the set that are checked out or
      /// marked in mBatchCheckinFiles, asks once for settings for all of them, then checks each in
      /// or updates its server copy with the shared comment. A cancelled prompt (null settings)
      /// does nothing further.
      /// </summary>
      public void CheckDMSFilesCheckin()
      {
         if( WinPreferences.Keg.PageSetEnableBatchCheckin && mPageSetDocuments != null && mPageSetDocuments.Count > 0 )
         {
            List<Document> documentsToCheckin = new List<Document>();
            foreach( PageSetDocument psd in mPageSetDocuments )
            {
               if( psd.IsCheckedOut() || IsBatchCheckinFile( psd.FileName ) )
               {
                  Document pdf = psd.CheckDMSFileCheckin();
                  if( pdf != null )
                     documentsToCheckin.Add( pdf );
               }
            }

            if( documentsToCheckin.Count > 0 )
            {
               string title = Resources.StrSetClosing;
               string message = string.Format( Resources.StrSetClosingMessage, documentsToCheckin.Count );
               DMSCheckInToken settings = Redline.Core.DMSManager.PromptForCheckInToken( title, 
                                                                            message, 
                                                                            documentsToCheckin.Count );
               if( settings != null )
               {
                  foreach( Document document in documentsToCheckin )
                  {
                     // Documents that can no longer be checked in are skipped; any other mode
                     // leaves the document as it is.
                     if( document.DMSDocument != null && document.DMSDocument.CanCheckIn( false ) )
                     {
                        switch( settings.CheckInMode )
                        {
                           case CheckInMode.CheckIn:
                              document.DMSDocument.AutomatedCheckin( -1, settings.Comment );
                              break;
                           case CheckInMode.UpdateServerCopy:
                              document.DMSDocument.AutomatedUpdateCheckout( -1, settings.Comment );
                              break;
                           default:
                              break;
                        }
                     }
                  }
               }
            }
         }
      }

      public string FileName
      {
         get { return mFileName; }
      }

      /// <summary>
      /// Remote path for server sets, the local file name otherwise; ShouldBlockOnDownload passes
      /// it to IsADMS.
      /// </summary>
      public string DMSRemoteFileName
      {
         get { return mDMSDocument == null ? mFileName : mDMSDocument.RemoteFilePath; }
      }

      /// <summary>
      /// Local copy of the server set file; null for local sets.
      /// </summary>
      public string DMSFileName
      {
         get { return mDMSDocument == null ? null : mDMSDocument.LocalFileName; }
      }

      public ADMSDocument DMSDocument
      {
         get { return mDMSDocument; }
      }

      public List<PageSetItem> PageSetItemList
      {
         get { return mPageSetList; }
      }

      /// <summary>
      /// Builds a new list on each call, so callers may change it without touching the set.
      /// </summary>
      public List<string> Files
      {
         get
         {
            List<string> files = new List<string>();
            foreach( PageSetDocument psd in mPageSetDocuments )
               files.Add( psd.FileName );
            return files;
         }
      }

      /// <summary>
      /// Non-empty only while BuildTempFile is copying a file.
      /// </summary>
      public string CopyDestFile
      {
         get { return mCopyDestFile; }
      }

      /// <summary>
      /// Template that GetCategoryDataSet loads when no category data set exists yet; write-only.
      /// </summary>
      public string CategoryTemplateFile
      {
         set 
         {
            mCategoryTemplateFile = value;
         }
      }

      public string Category
      {
         get { return mCategory; }
         set { mCategory = value; }
      }

      /// <summary>
      /// This and the following setters mark the set dirty only on a real change.
      /// </summary>
      public bool UseRelativePaths
      {
         get { return mUseRelativePaths; }
         set
         {
            if( mUseRelativePaths != value )
            {
               mUseRelativePaths = value;
               mDirty = true;
            }
         }
      }

      public bool ShowPaths
      {
         get { return mShowPaths; }
         set { mShowPaths = value; }
      }

      public bool CopyMarkups
      {
         // Reports false in reader mode whatever is stored; the stored value is still saved.
         get { return mCopyMarkups && !(Redline.Core != null && Redline.Core.Container.Reader); }
         set
         {
            if( mCopyMarkups != value )
            {
               mCopyMarkups = value;
               mDirty = true;
            }
         }
      }

      public bool UnflattenMarkups
      {
         get { return mUnflattenMarkups; }
         set
         {
            if( mUnflattenMarkups != value )
            {
               mUnflattenMarkups = value;
               mDirty = true;
            }
         }
      }

      public bool HasNewPages => mNewPages != null && mNewPages.Any();

      public void FlagNewPages( List<Page> pages )
      {
         // Created on first use, so mNewPages stays null until some page is flagged; the
         // HashSet drops a page flagged twice.
         if( mNewPages == null )
            mNewPages = new HashSet<Page>();
         foreach( Page p in pages )
            mNewPages.Add( p );
      }

      public bool FlattenMarkups
      {
         get { return mFlattenMarkups; }
         set
         {
            if( mFlattenMarkups != value )
            {
               mFlattenMarkups = value;
               mDirty = true;
            }
         }
      }

      public bool StampPrevious
      {
         // Like CopyMarkups, reports false in reader mode.
         get { return mStampPrevious && !( Redline.Core != null && Redline.Core.Container.Reader ); }
         set
         {
            if( mStampPrevious != value )
            {
               mStampPrevious = value;
               mDirty = true;
            }
         }
      }

      /// <summary>
      /// False only while the background update runs for a set with categories; BuildTempFile then
      /// skips files already in the cache.
      /// </summary>
      public bool CanDownloadTempFiles
      {
         get 
         { 
            return !mFileHasCategories || mUpdatingFilesThread == null;
         }
      }

      public static string AutoRevisionFilter
      {
         get { return mAutoRevisionFilter; }
      }

      public double Version
      {
         get { return mVersion; }
      }

      public bool RebuildPageSetListCancelled
      {
         get { return mRebuildPageSetListCancelled; }
      }

      public bool WriteDocumentsAsXMLCancelled
      {
         get { return mWriteDocumentsAsXMLCancelled; }
      }

      public bool IsInProgress
      {
         get { return mProgressDialog != null; }
      }

      public bool BlockUserOnDownload
      {
         get { return mBlockUserOnDownload; }
      }

      /// <summary>
      /// Document cached by the background update, or null when the name is not cached.
      /// </summary>
      public Document GetDocument( string pRemoteFileName )
      {
         if( mDocumentCache.ContainsKey( pRemoteFileName ) )
            return mDocumentCache[pRemoteFileName].Item1;
         else
            return null;
      }

      /// <summary>
      /// The cached forced flag: true when the local copy was written less than 30 seconds before
      /// it was opened; false for names not cached.
      /// </summary>
      public bool IsDocumentUpdated( string pRemoteFileName )
      {
         if( mDocumentCache.ContainsKey( pRemoteFileName ) )
         {
            return mDocumentCache[pRemoteFileName].Item2;
         }
         else 
            return false;
      }

      /// <summary>
      /// Posts the repaint to the view's thread, so background threads may call it.
      /// </summary>
      internal void InvalidatePageSetView()
      {
         if( mPageSetView != null )
         {
            mPageSetView.BeginInvoke( new Handler( mPageSetView.Invalidate ) );
         }
      }

      /// <summary>
      /// Repaints the set's view and refreshes its items on the view's thread; does nothing
      /// before the view's handle exists.
      /// </summary>
      public void InvalidateView()
      {
         if( mPageSetView != null && mPageSetView.IsHandleCreated )
         {
            mPageSetView.BeginInvoke( new Handler( mPageSetView.Invalidate ) );
            mPageSetView.BeginInvoke( new HandlerBool( mPageSetView.RefreshDisplay ), true );
         }
      }

      public bool FileAddCancelled
      {
         get { return mAddFilesCancelled; }
      }

      /// <summary>
      /// Returns true when layout must wait: either a monitor thread already exists, or an opened
      /// document is still busy, in which case a thread is started that retries the layout a second
      /// later. Documents that are not opened are not checked.
      /// </summary>
      private bool StartMonitoringDownloadThread()
      {
         if( mDownloadThread != null )
         {
            return true;
         }

         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            Document document = psd.GetDocumentIfOpened();
            if( document != null && document.IsBusy )
            {
               mDownloadThread = new Thread( DownloadThread );
               mDownloadThread.Start();
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Waits one second, then posts UpdateThumbnailLayout to the UI thread when the main window
      /// has a handle; that call checks the documents again and starts a new wait while any is
      /// still busy.
      /// </summary>
      private void DownloadThread()
      {
         Thread.Sleep( 1000 );

         if( Redline.Core != null &&
             Redline.Core.ParentWindow != null &&
             ((Control)Redline.Core.ParentWindow).IsHandleCreated )
         {
            Redline.Core.GetInvoker().BeginInvoke( new HandlerBool( UpdateThumbnailLayout ), new object[] { false } );
         }
      }

      /// <summary>
      /// Header height taken from the first list item; 0 when categories are off or the list is
      /// empty.
      /// </summary>
      private int GetCategoryHeight()
      {
         int categoryHeight = 0;
         if( mCategoryType != CategoryType.None && mPageSetList != null && mPageSetList.Count > 0 )
         {
            categoryHeight = mPageSetList[0].GetCategoryHeight();
         }
         return categoryHeight;
      }

      /// <summary>
      /// Linear search by exact category name; returns the first match, or null for a null list or
      /// no match.
      /// </summary>
      private CategoryItem GetCategoryItem( string pCategory, List<CategoryItem> pItems )
      {
         if (pItems == null)
         {
            return null;
         }

         CategoryItem ci = null;
         foreach( CategoryItem c1 in pItems )
         {
            if( c1.Category == pCategory )
            {
               ci = c1;
               break;
            }
         }
         return ci;
      }

      /// <summary>
      /// Appends an item to the display list after running the revision matcher on it. When
      /// categories are on and the item starts a category with no header yet, a header is appended
      /// first, taking its collapsed flag from the old states. pCategoryList and pLastCategory
      /// carry state across the calls of one rebuild, so each category gets one header.
      /// </summary>
      private void AddPageSetItem( PageSetItem pPageSetItem, List<string> pCategoryList,
         ref string pLastCategory )
      {
         if( mAddendumKeyMatcher != null )
         {
            mAddendumKeyMatcher.Match( mSortBy, mAddendumField, pPageSetItem );
         }

         if( mCategoryType != CategoryType.None )
         {
            // Items arrive grouped by document, so the comparison with the last category skips
            // most lookups; the state lookup stops a second header for a category already known.
            if( pPageSetItem.Category != pLastCategory && GetCategoryItem( pPageSetItem.Category, mCategoryStates ) == null )
            {
               pLastCategory = pPageSetItem.Category;
               CategoryItem cat2 = new CategoryItem( this, pPageSetItem.Category, pPageSetItem.CategoryIndex );
               CategoryItem oldCat = GetCategoryItem( pPageSetItem.Category, mOldCategoryStates );
               if( oldCat != null )
               {
                  cat2.m_bCollapsed = oldCat.m_bCollapsed;
               }

               if( !pCategoryList.Contains( cat2.Category ) )
               {
                  pCategoryList.Add( cat2.Category );
                  mPageSetList.Add( cat2 );
                  mCategoryStates.Add( cat2 );
               }
            }
         }

         mPageSetList.Add( pPageSetItem );
      }

      /// <summary>
      /// Ends a background update: when the thread field is still set, clears it and the DMS list
      /// cache and lets unactivated documents close again. The repaint and the panel refresh are
      /// posted in every case, and a cancelled login closes the set.
      /// </summary>
      private void UpdateBlankLayoutCallback()
      {
         if( mUpdatingFilesThread != null )
         {
            mUpdatingFilesThread = null;

            Redline.Core.DMSManager.ClearMultipleDMSDocInformationCache();
            Redline.Core.DMSManager.SetListCachingFlag( false );
            Redline.Core.DMSManager.CanDocUnactivatedClosed = true;
            ClearCachedFlags();
         }

         InvalidatePageSetView();

         Redline.Core.GetInvoker().BeginInvoke( new Handler( Redline.Core.DoRefreshStudioPanel ), new object[0] );

         if( mLoginCancelled )
         {
            Close();
         }
      }

      /// <summary>
      /// Posted by BuildTempFile after a failure, so the document checks its temporary copy on the
      /// UI thread.
      /// </summary>
      private void UpdateThumbnailsCallback( PageSetDocument pPageSetDocument )
      {
         if( pPageSetDocument != null )
         {
            pPageSetDocument.DoCheckTempFile();
         }
      }

      /// <summary>
      /// Keeps a copy of a local file in TempPath and reports whether a copy was written by this
      /// call. PageSetUtilities.ShouldBuildTempFile decides whether the copy needs refreshing;
      /// afterwards the name is entered in mDocumentCache, which lets a waiting activation go
      /// ahead. A missing file gets no cache entry. An exception posts a temp file check for the
      /// document to the UI thread.
      /// </summary>
      public bool BuildTempFile( string pFileName )
      {
         bool isChanged = false;

         // While the background update runs, a file already handled is not copied again.
         if( !CanDownloadTempFiles && mDocumentCache.Keys.Contains( pFileName ) )
         {
            return false;
         }

         try
         {
            if( File.Exists( pFileName ) )
            {
               String tempFileName = PageSetUtilities.TempFileName( pFileName );
               // TempPath depends on the set file name, so each set keeps its own folder of
               // copies.
               tempFileName = Path.Combine( TempPath, tempFileName );

               DateTime wterm = File.GetLastWriteTimeUtc( pFileName );
               DateTime wttf = File.GetLastWriteTimeUtc( tempFileName );

               if( PageSetUtilities.ShouldBuildTempFile( pFileName, tempFileName ) )
               {
                  isChanged = true;
                  mCopyDestFile = tempFileName;
                  File.Copy( pFileName, tempFileName, true );
               }
               // A key with a null entry marks the local file as handled without caching a
               // document.
               mDocumentCache[pFileName] = null;
            }
         }
         catch( Exception )
         {
            PageSetDocument pageSetDocument = GetPageSetDocumentFromFileName( pFileName );
            if( pageSetDocument != null )
            {
               object[] param = { pageSetDocument };
               Redline.Core.GetInvoker().BeginInvoke( new CheckTempFileCallback( UpdateThumbnailsCallback ), param );
            }
         }
         finally
         {
            // Cleared in finally, so CopyDestFile is empty after success and failure alike.
            mCopyDestFile = string.Empty;
         }

         return isChanged;
      }

      /// <summary>
      /// Compares the page sizes stored in the set's items for a file with the pages of an opened
      /// document. Widths and heights are each sorted and compared, so page order does not matter
      /// and widths are not paired with heights. Example: items 612x792 and 792x612 match a
      /// document with those two pages in either order, but not one with three pages. A file with
      /// no items counts as matching.
      /// </summary>
      public bool PagesMatch( Document pDoc, string pFullFileName )
      {
         List<PageSetItem> pPageSetItems = GetPageSetItemsForFileName( pFullFileName );
         if( pPageSetItems == null || pPageSetItems.Count == 0 )
            return true;

         List<float> before_width  = new List<float>();
         List<float> before_height = new List<float>();
         foreach( PageSetItem psi in pPageSetItems )
         {
            before_width.Add( psi.PageWidth );
            before_height.Add( psi.PageHeight );
         }

         List<float> after_width  = new List<float>();
         List<float> after_height = new List<float>();

         foreach( Page p in pDoc.DocCatalog.Pages )
         {
            after_width.Add( p.Width );
            after_height.Add( p.Height );
         }

         if( before_width.Count  != after_width.Count || 
             before_height.Count != after_height.Count )
            return false;

         after_width.Sort();
         before_width.Sort();
         if( !after_width.SequenceEqual( before_width ) )
            return false;

         after_height.Sort();
         before_height.Sort();
         if( !after_height.SequenceEqual( before_height ) )
            return false;

         return true;
      }

      /// <summary>
      /// Opens a server document read-only for the background update and caches it, unless the name
      /// is already cached. pIsUpdated is only ever raised here, so several calls accumulate one
      /// rebuild decision: it is raised when the document cannot be opened, when its local copy was
      /// written in the last 30 seconds, or when its page sizes differ from the stored items. A
      /// cancelled login sets pCancelLogin and clears the manager's flag once reported.
      /// </summary>
      private void CheckDocumentCache( string pRemoteFileName, bool pAllowTemp, out bool pCancelLogin, ref bool pIsUpdated )
      {
         pCancelLogin = false;

         if( mDocumentCache.Keys.Contains( pRemoteFileName ) )
         {
            return;
         }

         DocumentOpenResultEnu docOpenRes;
         ADMSDocument admsDoc = Redline.Core.DMSManager.OpenDMSDocument( "/dmsreadonly:" + pRemoteFileName, false, false, true, out docOpenRes, pAllowTemp, true, Int32.MaxValue );
         if( admsDoc == null && Redline.Core.DMSManager.CancelledLogin )
         {
            pCancelLogin = true;
            Redline.Core.DMSManager.CancelledLogin = false;
            return;
         }

         if( admsDoc == null )
         {
            pIsUpdated = true;
            return;
         }

         DateTime lastWriteDate = File.GetLastWriteTimeUtc( admsDoc.LocalFileName );
         TimeSpan lastWrite = DateTime.UtcNow - lastWriteDate;
         // Example: a copy written 10 seconds ago is forced (10 < 30), which marks the set for
         // rebuild without comparing pages.
         bool isForced = lastWrite.TotalSeconds < 30;
         if( isForced )
         {
            pIsUpdated = true;
         }

         Document pdf = Redline.Core.Documents.Open( admsDoc.LocalFileName, true, ref docOpenRes, false,
            (IDocumentSource)admsDoc );
         if( pdf != null )
         {
            // Keyed by the remote path the manager returns, which is the name the check at the top
            // and ActivatePageSetItem look up.
            mDocumentCache[admsDoc.RemoteFilePath] = new Tuple<Document, bool>( pdf, isForced );

            if( !pIsUpdated )
            {
               pIsUpdated = !(PagesMatch( pdf, pdf.FullFileName ));
            }

            if( mCanCloseDocuments )
            {
               // Invoke, not BeginInvoke, so the document is dealt with on the UI thread before
               // this thread moves on.
               Redline.Core.GetInvoker().Invoke( new HandlerString( this.UpdateThumbnails ), new object[] { pRemoteFileName } );
            }
         }
      }

      /// <summary>
      /// Runs on the UI thread after a background open: fetches the set's own document for the file
      /// and closes it again unless some document context shows it. When the plain fetch fails for
      /// a cached document, the cached flag is dropped and the fetch retried with a temporary copy
      /// allowed.
      /// </summary>
      private void UpdateThumbnails( string pRemoteFileName )
      {
         PageSetDocument pageSetDocument = GetPageSetDocument( pRemoteFileName );
         if( pageSetDocument == null )
         {
            // This document was removed while the background thread was processing
            return;
         }
         else if( pageSetDocument.CanClose == false )
         {
            return;
         }

         Document doc = pageSetDocument.GetDocument( false, false, Int32.MaxValue );
         if( doc == null && pageSetDocument.m_bIsCached )
         {
            pageSetDocument.m_bIsCached = false;
            doc = pageSetDocument.GetDocument( true, false, Int32.MaxValue );
         }

         if( doc != null && Redline.Core.FindDocumentContext( doc ) == null )
         {
            Redline.Core.Documents.Close( doc, false );
         }
      }

      /// <summary>
      /// Thread body started by EnableBackgroundUpdate. For each file it refreshes the cached copy,
      /// server files through CheckDocumentCache and local files through BuildTempFile and
      /// CheckFileForChanges, and before each file it first serves a pending item activation. It
      /// stops when mUpdatingFilesThread is cleared or a login is cancelled. The finally always
      /// runs the closing callback and, unless a login was cancelled, posts a layout pass.
      /// </summary>
      public void UpdateFilesInBackground()
      {
         int processed = 0;
         int downloaded = 0;
         bool shouldRebuild = false;
         mLoginCancelled = false;

         try
         {
            // Names are copied first, so documents added or removed on the UI thread do not break
            // this loop.
            List<string> _tmp_ = new List<string>();

            foreach( PageSetDocument pageSetDocument in mPageSetDocuments )
            {
               _tmp_.Add( pageSetDocument.FileName );
            }

            foreach( string fileName in _tmp_ )
            {
               // Close clears the field; that is the stop signal.
               if( mUpdatingFilesThread == null )
                  break;

               if( Redline.Core.DMSManager.IsADMS( fileName ) )
               {
                  // The server type check decides whether the read-only open may use a temporary
                  // copy.
                  bool isSharepoint = DMSManager.IsSharePoint( fileName );

                  try
                  {
                     // The pending item's file is fetched ahead of loop order so a waiting
                     // activation finishes soon; DelayedActivatePageSetItem then retries it on the
                     // UI thread.
                     if( mPendingActivatedPageSetItem != null )
                     {
                        CheckDocumentCache( mPendingActivatedPageSetItem.DocumentFileName, isSharepoint, out mLoginCancelled, ref shouldRebuild );
                        if( mLoginCancelled )
                        {
                           break;
                        }
                        Redline.Core.GetInvoker().Invoke( new DelayedActivatePageSetItemCallback( DelayedActivatePageSetItem ), new object[0] );
                     }

                     CheckDocumentCache( fileName, isSharepoint, out mLoginCancelled, ref shouldRebuild );
                     if( mLoginCancelled )
                     {
                        break;
                     }

                     if( DMSManager.IsStudioProject( fileName ) )
                     {
                        downloaded++;

                        // Example: the panel is refreshed after the 50th, 100th and later counted
                        // downloads, not after each one.
                        if(downloaded % 50 == 0)
                        {
                           Redline.Core.GetInvoker().BeginInvoke( new Handler( Redline.Core.DoRefreshStudioPanel ), new object[0] );
                        }
                     }
                  }
                  catch( Exception e )
                  {
                     PDFUtil.Report.Err( e );
                  }
               }
               else
               {
                  if( mPendingActivatedPageSetItem != null )
                  {
                     if( BuildTempFile( mPendingActivatedPageSetItem.DocumentFileName ) )
                        shouldRebuild = true;
                     Redline.Core.GetInvoker().Invoke( new DelayedActivatePageSetItemCallback( DelayedActivatePageSetItem ), new object[0] );
                  }

                  if( BuildTempFile( fileName ) )
                     shouldRebuild = true;

                  if( !shouldRebuild )
                     shouldRebuild = CheckFileForChanges( fileName );
               }

               processed++;
               // Only after the fifth processed file, so early thumbnails appear without a repaint
               // per file.
               if( processed == 5 )
               {
                  InvalidatePageSetView();
               }
            }
         }
         finally
         {
            // Runs after a break or an exception as well.
            UpdateBlankLayoutCallback();

            if( !mLoginCancelled )
               Redline.Core.GetInvoker().BeginInvoke( new HandlerBool( UpdateThumbnailLayout ), new object[] { false } );
         }
      }

      /// <summary>
      /// Opens the temporary copy of a local file and reports whether its page sizes differ from
      /// the stored items; a copy that cannot be opened counts as unchanged.
      /// </summary>
      private bool CheckFileForChanges( string pFileName )
      {
         bool shouldRebuild = false;
         string tempFileName = PageSetUtilities.TempFileName( pFileName );
         tempFileName = Path.Combine( TempPath, tempFileName );

         DocumentOpenResultEnu docOpenRes = default( DocumentOpenResultEnu );
         Document pdf = Redline.Core.Documents.Open( tempFileName, true, out docOpenRes );
         if( pdf != null )
         {
            shouldRebuild = !PagesMatch( pdf, pFileName );

            if( mCanCloseDocuments )
            {
               Redline.Core.GetInvoker().Invoke( new HandlerString( this.UpdateThumbnails ), new object[] { pFileName } );
            }
         }

         return shouldRebuild;
      }

      /// <summary>
      /// Shows the not-found error with the display path; the resource text holds literal \r\n
      /// sequences, which are turned into real line breaks.
      /// </summary>
      private void MissingFile( string pFileName )
      {
         string caption = string.Format( Resources.StrSetCouldNotFindFile, Redline.Core.DMSManager.GetDisplayFilePath( pFileName ) );
         caption = caption.Replace( "\\r\\n", "\r\n" );

         Redline.Core.DoErrorMessage( caption );
      }

      /// <summary>
      /// Example: GetBit(5, 0) is true and GetBit(5, 1) is false, since 5 is binary 101.
      /// </summary>
      bool GetBit( int pSrc, int pBitNum )
      {
         return ( pSrc & ( 1 << pBitNum ) ) != 0;
      }

      /// <summary>
      /// Example: clearing bit 0 of int.MaxValue gives int.MaxValue - 1.
      /// </summary>
      void ClearBit( ref int pDest, int pBitNum )
      {
         int clearBit = 1 << pBitNum;
         pDest &= ~clearBit;
      }

      /// <summary>
      /// Adds a header for the item's category to pCategoryList when categories are on and
      /// mCategoryStates has none for it, copying the collapsed flag from the old states.
      /// </summary>
      private void AddCategoryItem( PageSetItem pPageSetItem, List<CategoryItem> pCategoryList )
      {
         if( mCategoryType != CategoryType.None )
         {
            if( GetCategoryItem( pPageSetItem.Category, mCategoryStates ) == null )
            {
               CategoryItem cat2 = new CategoryItem( this, pPageSetItem.Category, pPageSetItem.CategoryIndex );
               CategoryItem oldCat = GetCategoryItem( pPageSetItem.Category, mOldCategoryStates );
               if( oldCat != null )
               {
                  cat2.m_bCollapsed = oldCat.m_bCollapsed;
               }
               pCategoryList.Add( cat2 );
            }
         }
      }

      /// <summary>
      /// Removes items that no longer belong to the set before a rebuild: headers of categories no
      /// document uses, and page items whose document left the set. Items whose document changed
      /// category are moved to it, and headers for those categories are appended at the end. For
      /// each removed page, neighbouring items that CheckPreviousRevision links to it get their
      /// documents marked dirty.
      /// </summary>
      private void PurgePageSetList()
      {
         List<PageSetItem> deleteList = new List<PageSetItem>();
         List<CategoryItem> categoryList = new List<CategoryItem>();

         bool addToDelete;
         foreach( PageSetItem psItem in mPageSetList )
         {
            if( psItem.IsCategoryItem() )
            {
               addToDelete = true;

               foreach( PageSetDocument psDoc in mPageSetDocuments )
               {
                  if( psDoc.Category == psItem.Category )
                     addToDelete = false;
               }

               if( addToDelete )
               {
                  deleteList.Add( psItem );
                  mCategoryStates.Remove( (CategoryItem)psItem );
               }
            }
            else
            {
               PageSetDocument psDoc = GetPageSetDocument( psItem.DocumentFileName );
               if( psDoc == null )
               {
                  deleteList.Add( psItem );
               }
               else if( mCategoryType != CategoryType.None )
               {
                  if( psItem.Category != psDoc.Category || psItem.CategoryIndex != psDoc.CategoryIndex )
                  {
                     psItem.Category = psDoc.Category;
                     psItem.CategoryIndex = psDoc.CategoryIndex;
                     AddCategoryItem( psItem, categoryList );
                  }
               }
            }
         }

         PageSetItem currentPSI;
         foreach( PageSetItem psItem in deleteList )
         {
            if( !psItem.IsCategoryItem() )
            {
               int cursor = mPageSetList.IndexOf( psItem );

               // Walks back over the previous revisions just above the removed page, stopping at a
               // header, a latest item, or the first item that no longer links.
               int cTemp = cursor - 1;
               while( cTemp >= 0 )
               {
                  currentPSI = mPageSetList[cTemp];
                  if( currentPSI.IsCategoryItem() || !currentPSI.IsPreviousRevision )
                  {
                     break;
                  }

                  if( currentPSI.CheckPreviousRevision( psItem, false ) )
                  {
                     PageSetDocument psDoc = GetPageSetDocument( currentPSI.DocumentFileName );
                     if( psDoc != null )
                        psDoc.IsDirty = true;
                  }
                  else
                     break;

                  cTemp--;
               }

               // Walks forward over the addenda just below the removed page the same way.
               cTemp = cursor + 1;
               while( cTemp < mPageSetList.Count )
               {
                  currentPSI = mPageSetList[cTemp];
                  if( currentPSI.IsCategoryItem() || !currentPSI.IsAddendum )
                  {
                     break;
                  }

                  if( psItem.CheckPreviousRevision( currentPSI, false ) )
                  {
                     PageSetDocument psDoc = GetPageSetDocument( currentPSI.DocumentFileName );
                     if( psDoc != null )
                        psDoc.IsDirty = true;
                  }
                  else
                     break;

                  cTemp++;
               }
            }

            mPageSetList.Remove( psItem );
         }

         // New headers are appended; the sort in UpdateThumbnailLayout orders the list afterwards.
         foreach( CategoryItem ci in categoryList )
         {
            mPageSetList.Add( ci );
            mCategoryStates.Add( ci );
         }
      }

      /// <summary>
      /// Runs pProcess inside a modal progress dialog with cancel wired to pCancel, resetting
      /// pCancelled first. While a dialog is shown mProgressDialog is set, so a second call returns
      /// at once without running anything. Exceptions are reported and not rethrown.
      /// </summary>
      private void ShowProgressDialog( ref bool pCancelled, DialogProgress.ProgressProcess pProcess, DialogProgress.ProgressProcess pCancel, DialogProgress.ProgressProcess pClose )
      {
         if( mProgressDialog != null )
            return;

         try
         {
            mProgressDialog = new DialogProgress();
            mProgressDialog.Abortable = false;
            mProgressDialog.ShowCancel = true;
            pCancelled = false;
            mProgressDialog.OnProgressProcess += pProcess;
            mProgressDialog.OnProgressCancel += pCancel;
            mProgressDialog.OnProgressClose += pClose;
            mProgressDialog.ShowDialog( Redline.Core.ParentWindow );
            mProgressDialog.Dispose();
            mProgressDialog = null;
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
      }

      /// <summary>
      /// Rebuilds the display list, inside its own progress dialog when asked and none is showing.
      /// Inside another dialog, or without progress, it runs directly with a null dialog and
      /// reports no progress.
      /// </summary>
      internal void RebuildPageSetList( bool pShowProgress )
      {
         if( mProgressDialog == null )
         {
            if( pShowProgress )
            {
               ShowProgressDialog( ref mRebuildPageSetListCancelled, CreateThumbnailsBackground, RebuildCancel, RebuildClose );
               return;
            }
         }

         CreateThumbnailsBackground( null );
      }

      private void RebuildClose( DialogProgress pDialog )
      {
      }

      private void RebuildCancel( DialogProgress pDialog )
      {
         mRebuildPageSetListCancelled = true;
      }

      /// <summary>
      /// Rebuild pass: purges stale items, then for each document changed since mDateLastSaved
      /// removes its items and adds one item per page. A document that fails to open is rebuilt
      /// from the saved items in mPageSetListDB when it is only cached; otherwise it is reported
      /// missing and removed from the set after the loop. A cancel stops between documents and
      /// leaves mDateLastSaved unchanged, so the same documents are re-read next time.
      /// </summary>
      private void CreateThumbnailsBackground( DialogProgress pDialog )
      {
         string category = null;
         // Item count before the rebuild; zero on the first build after loading.
         int numberOfDocuments = mPageSetList == null ? 0 : mPageSetList.Count;
         if( mPageSetList == null )
         {
            mPageSetList = new List<PageSetItem>();
         }

         // The current states become the source of collapsed flags only when none are kept yet.
         if( mOldCategoryStates == null || mOldCategoryStates.Count == 0 )
         {
            SaveCategoryStates();
         }

         if( mCategoryStates == null )
         {
            mCategoryStates = new List<CategoryItem>();
         }

         List<String> categoryList = new List<string>();
         List<PageSetDocument> deletePSD = new List<PageSetDocument>();
         List<PageSetItem> deletePSI = new List<PageSetItem>();

         // Flags passed to GetDocument; bit 0 is cleared once a file is not found, so later
         // documents open with that bit off.
         int openedFiles = int.MaxValue;
         int curFile = 0;

         PurgePageSetList();

         foreach( PageSetDocument pageSetDocument in mPageSetDocuments )
         {
            if( mRebuildPageSetListCancelled )
            {
               break;
            }                              

            if( pDialog != null )
            {
               mProgressDialog.Progress = (float)(++curFile) / (float)mPageSetDocuments.Count;
               if( mProgressDialog.Message != Resources.StrPageSetUpdating )
               {
                  mProgressDialog.Message = Resources.StrPageSetUpdating;
               }
               mProgressDialog.Message2 = Path.GetFileName( pageSetDocument.FileName );
            }

            // A document is re-read only when its HasFileBeenUpdated reports a change since the last save
            // time. Clean documents keep their existing items.
            if( pageSetDocument.HasFileBeenUpdated( mDateLastSaved ) )
            {
               deletePSI.Clear();
               foreach( PageSetItem psi in mPageSetList )
               {
                  if( psi.DocumentFileName == pageSetDocument.FileName )
                     deletePSI.Add( psi );
               }

               foreach( PageSetItem psi in deletePSI )
               {
                  mPageSetList.Remove( psi );
               }

               Document pdf = pageSetDocument.GetDocument( true, false, openedFiles );

               if( pageSetDocument.IsFileNotFound && GetBit( openedFiles, 0 ) )
               {
                  ClearBit( ref openedFiles, 0 );
               }

               if( pdf != null )
               {
                  foreach( Page page in pdf.DocCatalog.Pages )
                  {
                     PageSetItem pageSetItem = new PageSetItem( this, pageSetDocument, page, -1, null, null, null, -1, -1f, -1f );
                     AddPageSetItem( pageSetItem, categoryList, ref category );
                  }
               }
               else if( !pageSetDocument.m_bIsCached )
               {
                  MissingFile( pageSetDocument.FileName );
                  deletePSD.Add( pageSetDocument );
               }
               else if( pdf == null && pageSetDocument.m_bIsCached )
               {
                  List<PageSetItem> currentList = PageSetItemsForFileName( pageSetDocument.FileName );
                  foreach( PageSetItem current in currentList )
                  {
                     // Copies index, label, category and size of the saved item, with no page
                     // object.
                     PageSetItem pageSetItem = new PageSetItem( this, pageSetDocument, null, current.PageIndex, current.PageLabel, current.DocumentFileName, current.Category, current.CategoryIndex, current.PageWidth, current.PageHeight );
                     AddPageSetItem( pageSetItem, categoryList, ref category );
                  }                        
               }

               // Closed again right away unless documents must stay open, so a rebuild does not
               // leave every document open.
               if( mCanCloseDocuments )
               {
                  pageSetDocument.Close( false );
               }
            }
         }

         if( mRebuildPageSetListCancelled )
         {
            return;
         }

         foreach( PageSetDocument psDoc in deletePSD )
         {
            mPageSetDocuments.Remove( psDoc );
         }

         // Example: right after loading, the date is the set file's write time and the list was
         // empty, so the date is kept; on a new set (MinValue) or after later rebuilds it moves to
         // now.
         if( mDateLastSaved == DateTime.MinValue || numberOfDocuments != 0 )
         {
            mDateLastSaved = DateTime.UtcNow;
         }
      }

      /// <summary>
      /// Main layout pass, run on the UI thread. It waits while an opened document is busy,
      /// rebuilds the list when m_bRebuildPageSetList is set, applies the revision matcher, sorts,
      /// links neighbours as revisions, then walks the list to give every item a position and
      /// visibility. Finally it copies state from the items shown before, matched by file and page
      /// index. A cancelled rebuild restores the previous list and category states.
      /// </summary>
      internal void UpdateThumbnailLayout( bool pShowProgress = false )
      {
         try
         {
            if( StartMonitoringDownloadThread() )
               return;

            // Copies, so the old items stay available for the height comparison and the state copy
            // even after the rebuild replaces the list contents.
            List<PageSetItem> psiVisibleList = mPageSetList == null ? null : new List<PageSetItem>( mPageSetList );
            List<CategoryItem> oldCategoryStates = mCategoryStates == null ? null : new List<CategoryItem>( mCategoryStates );

            int documentsBeforeRebuild   = mPageSetDocuments.Count;
            mRebuildPageSetListCancelled = false;

            if( m_bRebuildPageSetList )
            {
               RebuildPageSetList( pShowProgress );
               // A rebuild that dropped missing documents runs once more, so the items and headers
               // of the removed files are purged.
               if( mPageSetDocuments.Count < documentsBeforeRebuild && !mRebuildPageSetListCancelled )
               {
                  RebuildPageSetList( pShowProgress );
               }
            }

            if( mRebuildPageSetListCancelled )
            {
               mPageSetList                = psiVisibleList;
               mCategoryStates             = oldCategoryStates;
               return;
            }

            if( mPageSetList == null )
               return;

            // Without a matcher every item's addendum information is cleared, so links from an
            // earlier filter do not remain.
            if( mAddendumKeyMatcher != null )
            {
               for( int i = 0; i < mPageSetList.Count; i++ )
               {
                  mAddendumKeyMatcher.Match( SortBy, AddendumField, mPageSetList[ i ] );
               }
            }
            else
            {
               for( int i = 0; i < mPageSetList.Count; i++ )
               {
                  mPageSetList[ i ].SetAddendumInfo( false, string.Empty, string.Empty );
               }
            }

            mPageSetList.Sort();

            // Links revisions between neighbours after sorting. With Stack, or an ascending sort,
            // item i-1 is checked against item i; with Highlight and a descending sort, item i+1
            // is checked against item i. The last item (the first one in the descending case) is
            // then set as not a previous revision.
            for( int i = 0; i < mPageSetList.Count; i++ )
            {
               PageSetItem psi = mPageSetList[ i ];
               if( AddendumActionValue == AddendumAction.Stack ||
                   mSortType == PageSortType.AlphaNumericAscending ||
                   mSortType == PageSortType.NumericAscending )
               {
                  if( i > 0 )
                  {
                     mPageSetList[ i - 1 ].CheckPreviousRevision( psi, true );
                  }

                  if( i == mPageSetList.Count - 1 )
                  {
                     mPageSetList[ i ].SetPreviousRevision( false );
                  }
               }
               else if( AddendumActionValue == AddendumAction.Highlight &&
                        ( mSortType == PageSortType.AlphaNumericDescending || mSortType == PageSortType.NumericDescending ) )
               {
                  if( i < mPageSetList.Count - 1 )
                  {
                     mPageSetList[ i + 1 ].CheckPreviousRevision( psi, true );
                  }

                  if( i == 0 )
                  {
                     mPageSetList[ i ].SetPreviousRevision( false );
                  }
               }
               else
               {
                  if( i > 0 )
                  {
                     mPageSetList[ i - 1 ].CheckPreviousRevision( psi, true );
                  }

                  if( i == mPageSetList.Count - 1 )
                  {
                     mPageSetList[ i ].SetPreviousRevision( false );
                  }
               }
            }

            // Placement: y is the running top; each item gets a box starting at y, and y then
            // moves to its bottom.
            if( mPageSetView != null )
            {
               string lastCategory = null;
               int oldTotalHeight = GetTotalHeight( psiVisibleList );
               int y = 0;
               // Room above the first category header.
               if( mCategoryType != CategoryType.None )
               {
                  y = 12;
               }

               // Narrow views are treated as 100 wide, so boxes keep a usable size.
               int width = mPageSetView.Width;
               if( width < 100 )
               {
                  width = 100;
               }

               int categoryHeight = GetCategoryHeight();
               bool hideItem = false;

               PageSetItem pCurrent = null;
               PageSetItem pRev = null;
               List<PageSetItem> subHitItems = new List<PageSetItem>();

               for( int i = 0; i < mPageSetList.Count; i++ )
               {
                  pCurrent = mPageSetList[i];
                  if( pCurrent.IsCategoryItem() )
                  {
                     continue;
                  }
                  else if( mPageSetListDB.Count == 0 || pCurrent.PageWidth != -1 || pCurrent.Page != null )
                  {
                     // A new thumbnail block starts at the first item, at a change of file
                     // (ignoring case), and at every revision in Stack mode.
                     bool newThumbnailFile = pRev == null ||
                                             !pRev.DocumentFileName.Equals( pCurrent.DocumentFileName, StringComparison.OrdinalIgnoreCase ) ||
                                             ( pCurrent.IsPreviousRevision || pCurrent.IsAddendum ) && AddendumActionValue == AddendumAction.Stack;

                     // Space for a category header. Example with header height 20 and thumbnails
                     // off: the first header moves y from 12 to 28 (20 - 4), a later expanded one
                     // adds 29 (20 + 9), and a collapsed one adds nothing. With thumbnails on each
                     // header adds 16, plus 2 after an expanded category.
                     if( mCategoryType != CategoryType.None && pCurrent.Category != lastCategory )
                     {
                        CategoryItem item = GetCategoryItem( pCurrent.Category, mCategoryStates );
                        if( item != null )
                        {
                           hideItem = item.m_bCollapsed;
                        }

                        // Hidden previous revisions take no header space.
                        if( AddendumActionValue == AddendumAction.Stack ||
                            !pCurrent.IsPreviousRevision ||
                            PreviousRevisionActionValue != PreviousRevisionAction.Hide )
                        {
                           if( ShowPageThumbnails )
                           {
                              y += categoryHeight - 4;
                              if( !string.IsNullOrEmpty( lastCategory ) )
                              {
                                 CategoryItem previousItem = GetCategoryItem( lastCategory, mCategoryStates );
                                 if( previousItem != null && !previousItem.m_bCollapsed )
                                 {
                                    y += 2;
                                 }
                              }
                           }
                           else
                           {
                              if( !hideItem )
                              {
                                 y += categoryHeight;
                                 if( string.IsNullOrEmpty( lastCategory ) )
                                 {
                                    y -= 4;
                                 }
                                 else
                                 {
                                    y += 9;
                                 }
                              }
                           }
                        }
                     }

                     Rectangle selectionBox = new Rectangle( 0, y, width, 0 );

                     selectionBox = pCurrent.UpdatePosition( newThumbnailFile, selectionBox, ShowPageThumbnails );

                     // Items of collapsed categories stay in the list but are marked invisible.
                     pCurrent.m_bIsVisible = !hideItem;
                     if( mCategoryType != CategoryType.None && pCurrent.Category != lastCategory )
                     {
                        if( AddendumActionValue == AddendumAction.Stack ||
                            !pCurrent.IsPreviousRevision ||
                            PreviousRevisionActionValue != PreviousRevisionAction.Hide )
                        {
                           // Header borders are updated once per category, from its first shown
                           // item and the previous shown item.
                           UpdateBorderItems( pCurrent, pRev, lastCategory );
                           lastCategory = pCurrent.Category;
                        }
                     }

                     // In Stack mode previous revisions are collected and handed to the next
                     // latest item as its stack; only that item moves y on.
                     if( pCurrent.IsPreviousRevision && AddendumActionValue == AddendumAction.Stack )
                     {
                        subHitItems.Add( pCurrent );
                     }
                     else
                     {
                        pCurrent.SetStack( subHitItems );
                        subHitItems.Clear();

                        // In a collapsed category y returns to the bottom of its header, so hidden
                        // items take no space.
                        if( hideItem )
                        {
                           CategoryItem found = GetCategoryItem( pCurrent.Category, mCategoryStates );
                           if( found != null )
                           {
                              y = found.SelectionBox.Bottom;
                           }
                        }
                        else if( pCurrent.SelectionBox.Bottom != 0 )
                        {
                           y = pCurrent.SelectionBox.Bottom;
                        }
                     }

                     // List mode without thumbnails: a gap to the previous item is closed by 6,
                     // labels are drawn on both items when they touch and the label preference is
                     // off, and in Highlight mode a touching previous revision gives its file name
                     // to the current item.
                     if( !ShowPageThumbnails && pRev != null )
                     {
                        if( pCurrent.SelectionBox.Top > pRev.SelectionBox.Bottom )
                        {
                           pCurrent.OffsetY( -6 );
                           y -= 6;
                        }

                        if( !WinPreferences.Keg.PageSetShowPageLabel )
                        {
                           if(( pRev.SelectionBox.Bottom == pCurrent.SelectionBox.Top ))
                           {
                              pRev.DrawPageLabel = true;
                              pCurrent.DrawPageLabel = true;
                           }
                        }

                        if( ( pCurrent.SelectionBox.Top == pRev.SelectionBox.Bottom ) && pRev.IsPreviousRevision && AddendumActionValue == AddendumAction.Highlight )
                        {
                           pRev.DrawFileName = false;
                           pCurrent.DrawFileName = true;
                        }
                     }

                     // The item's document is closed once its last consecutive item is placed.
                     if( i == mPageSetList.Count - 1 ||
                         mPageSetList[i + 1].IsCategoryItem() ||
                          !pCurrent.DocumentFileName.Equals( mPageSetList[i + 1].DocumentFileName ) )
                     {
                        CloseItemDocument( pCurrent );
                     }

                     // pRev is the last item actually shown; hidden previous revisions are skipped
                     // so spacing compares with visible neighbours.
                     if( AddendumActionValue == AddendumAction.Stack ||
                         !pCurrent.IsPreviousRevision ||
                         PreviousRevisionActionValue != PreviousRevisionAction.Hide )
                     {
                        pRev = mPageSetList[i];
                     }
                  }
               }

               // A changed total height marks the set dirty only when the rebuild removed no
               // document.
               if( oldTotalHeight > 0 && oldTotalHeight != TotalHeight && documentsBeforeRebuild == mPageSetDocuments.Count )
               {
                  mDirty = true;
               }
            }

            // Items whose file and page index existed before copy state from the old item. With
            // batch matching on, latest addenda are flagged and the flag is cleared again for
            // pages that existed before, so only new pages take part.
            if( psiVisibleList != null && psiVisibleList.Count > 0 && mPageSetList != null && mPageSetList.Count > 0 )
            {
               foreach( PageSetItem pNew in mPageSetList )
               {
                  if( mCanBatchMatch && pNew.IsAddendum && !pNew.IsPreviousRevision )
                  {
                     pNew.m_bCanBatchMatch = true;
                  }

                  foreach( PageSetItem pOld in psiVisibleList )
                  {
                     if( pNew.PageIndex == pOld.PageIndex && pNew.DocumentFileName.Equals( pOld.DocumentFileName, StringComparison.OrdinalIgnoreCase ) )
                     {
                        if( mCanBatchMatch )
                        {
                           pNew.m_bCanBatchMatch = false;
                        }

                        pNew.CopyState( pOld );
                        break;
                     }
                  }
               }
            }
            else if( mPageSetList != null )
            {
               foreach( PageSetItem pNew in mPageSetList )
               {
                  if( mCanBatchMatch && pNew.IsAddendum && !pNew.IsPreviousRevision )
                  {
                     pNew.m_bCanBatchMatch = true;
                  }
               }
            }

            InvalidatePageSetView();
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
         finally
         {
            // Runs on every exit, including the early return after a monitor thread was started.
            mDownloadThread = null;
         }
      }

      /// <summary>
      /// Adds the pair only when the preceding item is a previous revision; both lists grow
      /// together and pair by index.
      /// </summary>
      private void SetBatchMatchParameters_helper( PageSetItem pPreviousRevisionForAddendum, PageSetItem pAddendum, List<PageSetItem> pCurrentRevPageSetItems, List<PageSetItem> pNewRevPageSetItems )
      {
         if( pPreviousRevisionForAddendum != null && pPreviousRevisionForAddendum.IsPreviousRevision )
         {
            pNewRevPageSetItems.Add( pAddendum );
            pCurrentRevPageSetItems.Add( pPreviousRevisionForAddendum );
         }
      }

      /// <summary>
      /// Adds one overlay entry: the item's document and page, the page's index found by label in
      /// the document, and a layer name that is the document label when AddendumField is FileName
      /// and the page label otherwise.
      /// </summary>
      private void GetPageSetItems_helper( PageSetItem pPageSetItem, List<Document> pDocuments, List<Page> pPages, List<int> pPageIndices, List<string> pPageLabels )
      {
         Document doc = pPageSetItem.GetDocument( false, false, Int32.MaxValue );
         pDocuments.Add( doc );

         pPages.Add( pPageSetItem.Page );

         int pageIndex = doc.Pages.FindPageIndex( pPageSetItem.Page.PageLabel() );

         pPageIndices.Add( pageIndex );

         if( mAddendumField == AddendumFieldType.FileName )
         {
            pPageLabels.Add( pPageSetItem.DocumentLabel );
            return;
         }

         pPageLabels.Add( pPageSetItem.PageLabel );
      }

      /// <summary>
      /// Fills the lists for an overlay of exactly one selected latest addendum and the previous
      /// revisions just above it, at most 8 entries in all. The lists are reversed at the end, so
      /// the oldest revision comes first and the selected item last. A selection of more or fewer
      /// than one item leaves them untouched; a single item that is not a latest addendum adds
      /// nothing, but the lists are still reversed.
      /// </summary>
      public void GetOverlayDocumentsAndPages( List<Document> pDocuments, List<Page> pPages, List<int> pPageIndices, List<string> pLayerNames )
      {
         List<PageSetItem> psiNewRev = GetSelectedPageSetItems();

         if( psiNewRev.Count != 1 )
            return;

         PageSetItem psiCurrent = psiNewRev[ 0 ];

         if( psiCurrent.IsAddendum && !psiCurrent.IsPreviousRevision )
         {
            GetPageSetItems_helper( psiCurrent, pDocuments, pPages, pPageIndices, pLayerNames );

            int cursor = mPageSetList.IndexOf( psiCurrent );

            // Example: with 10 previous revisions above the item the loop stops after 7 of them,
            // since the item itself is the first of 8.
            while( cursor > 0 && pDocuments.Count < 8 )
            {
               PageSetItem psiRev = mPageSetList[ --cursor ];

               if( psiRev == null || !psiRev.IsPreviousRevision )
               {
                  break;
               }

               GetPageSetItems_helper( psiRev, pDocuments, pPages, pPageIndices, pLayerNames );
            }
         }

         pDocuments.Reverse();
         pPages.Reverse();
         pPageIndices.Reverse();
         pLayerNames.Reverse();
      }

      /// <summary>
      /// Builds (previous revision, addendum) pairs for a batch match. Without the after-add flag,
      /// each selected latest addendum is paired with the item right before it; with it, every item
      /// flagged by UpdateThumbnailLayout is paired with the item before it in the list. Pairs
      /// whose first item is not a previous revision are left out.
      /// </summary>
      public void SetBatchMatchParameters( List<PageSetItem> pCurrentRevPageSetItems, List<PageSetItem> pNewRevPageSetItems )
      {
         PageSetItem psiLastPage = null;

         if( !mCanBatchMatch )
         {
            List<PageSetItem> selectedItems = GetSelectedPageSetItems();
            foreach( PageSetItem pageSetItem in selectedItems )
            {
               if( pageSetItem.IsAddendum && !pageSetItem.IsPreviousRevision )
               {
                  // With false this is the adjacent item, whatever its revision state.
                  psiLastPage = PreviousPageSetItem( pageSetItem, false );
                  SetBatchMatchParameters_helper( psiLastPage, pageSetItem, pCurrentRevPageSetItems, pNewRevPageSetItems );
               }
            }
            return;
         }

         foreach( PageSetItem psi in mPageSetList )
         {
            if( psi.m_bCanBatchMatch )
            {
               SetBatchMatchParameters_helper( psiLastPage, psi, pCurrentRevPageSetItems, pNewRevPageSetItems );
            }

            psiLastPage = psi;
         }
      }

      /// <summary>
      /// Closes every set document whose name matches the item's file, ignoring case, unless
      /// documents must stay open.
      /// </summary>
      private void CloseItemDocument( PageSetItem pPageSetItem )
      {
         if( !mCanCloseDocuments )
         {
            return;
         }

         foreach( PageSetDocument pageSetDocument in mPageSetDocuments )
         {
            if( pPageSetItem.DocumentFileName.Equals( pageSetDocument.FileName, StringComparison.OrdinalIgnoreCase ) )
            {
               pageSetDocument.Close( false );
            }
         }
      }

      /// <summary>
      /// Applies a file list edited in a dialog: updates category type and data set, marking the
      /// set dirty on change, opens new files in VerifyThread under a progress dialog, then drops
      /// documents not in pFileList, adds the new ones and rebuilds with progress. Cancelling the
      /// dialog changes no documents; cancelling the rebuild restores the previous document list
      /// and dirty flag. The category type and data set stay changed in both cases.
      /// </summary>
      internal void Verify( List<string> pFileList, List<string> pCategoryList, int pCategoryType, DataSet pDataSet )
      {
         try
         {
            bool xmlDirty                    = mDirty;
            mNewlyAddedPageSetDocuments      = new List<PageSetDocument>();

            mAddedFiles                      = pFileList.ToArray();
            mAddedFilesCategoryList          = pCategoryList.ToArray();

            // Only a change of category type raises the flag; an already dirty set stays dirty.
            if( !mDirty )
               mDirty = (int)mCategoryType != pCategoryType;

            mCategoryType = (CategoryType)pCategoryType;

            // Categories before the change, compared with the new data set below.
            List<string> ad1 = null;

            if( mCategoryDataSet != null && mCategoryDataSet.Tables != null && mCategoryDataSet.Tables.Count > 0 )
               ad1 = PageSetUtilities.CategoriesToList( mCategoryDataSet.Tables[ 0 ] );

            mCategoryDataSet = pDataSet;
            
            if( !mDirty && ad1 != null && mCategoryDataSet != null && mCategoryDataSet.Tables != null && mCategoryDataSet.Tables.Count > 0 )
               mDirty = PageSetUtilities.IsCategoriesModified( mCategoryDataSet.Tables[ 0 ], ad1 );

            mProgressDialog    = new DialogProgress();
            mProgressDialog.Abortable = false;
            mProgressDialog.ShowCancel = true;
            mAddFilesCancelled = false;
            mProgressDialog.OnProgressProcess += VerifyThread;
            mProgressDialog.OnProgressCancel += VerifyThreadCancel;
            mProgressDialog.OnProgressClose += mProgressDialog_OnProgressClose;
            mProgressDialog.ShowDialog( Redline.Core.ParentWindow );
            mProgressDialog.Dispose();
            mProgressDialog = null;

            if( !mAddFilesCancelled )
            {
               // Copy taken before removals and additions, restored if the rebuild is cancelled.
               List<PageSetDocument> pageSetDocumentsBackup = GetPageSetDocuments();
               List<PageSetDocument> psdToDelete = new List<PageSetDocument>();
               foreach( PageSetDocument psd in mPageSetDocuments )
               {
                  // Exact, case-sensitive comparison with the dialog's list.
                  if( !pFileList.Contains( psd.FileName ) )
                     psdToDelete.Add( psd );
               }

               foreach( PageSetDocument psd in psdToDelete )
               {
                  psd.Close( true );
                  mPageSetDocuments.Remove( psd );
                  mDirty = true;
               }

               foreach( PageSetDocument psd in mNewlyAddedPageSetDocuments )
               {
                  mPageSetDocuments.Add( psd );
                  mDirty = true;
               }
               mNewlyAddedPageSetDocuments.Clear();

               UpdateThumbnailLayout( true );

               if( mRebuildPageSetListCancelled )
               {
                  mPageSetDocuments = pageSetDocumentsBackup;
                  mDirty = xmlDirty;
               }

               if( mDirty )
               {
                  Redline.Core.DoPageSetUpdate( this );
               }
            }
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
      }

      void mProgressDialog_OnProgressClose( DialogProgress pDialog )
      {
      }

      void VerifyThreadCancel( DialogProgress pDialog )
      {
         mAddFilesCancelled = true;
      }

      /// <summary>
      /// Dialog body for Verify. It resolves all names through the DMS manager in one call, then
      /// for each resolved name opens a new PageSetDocument or updates the category of one already
      /// in the set. Categories come from mAddedFilesCategoryList by position, so that list must
      /// follow the order of the resolved names. The DMS list cache is on for the duration and
      /// cleared in finally.
      /// </summary>
      private void VerifyThread( DialogProgress pDialog )
      {
         try
         {
            bool wasDirty = mDirty;
            int dmsDocCounter = 0;
            bool forceDownload;
            HashSet<string> previousDirectories = new HashSet<string>();

            List<string> fileNames = new List<string>( mAddedFiles );
            mProgressDialog.Message = Resources.StrRequestionInformationFromServer;
            Redline.Core.DMSManager.SetListCachingFlag( true );
            List<string> resolvedFileNames;
            Redline.Core.DMSManager.OpenMultipleDMSDocuments( fileNames, out resolvedFileNames, out forceDownload, false, false, true, true );
            int curFile = 0;

            foreach( String fileName in resolvedFileNames )
            {
               if( mAddFilesCancelled == true )
               {
                  break;
               }

               // Progress is measured against the number of names given, not the number resolved.
               mProgressDialog.Progress = (float)(++curFile) / (float)mAddedFiles.Length;
               if( mProgressDialog.Message != Resources.StrPageSetOpening )
               {
                  mProgressDialog.Message = Resources.StrPageSetOpening;
               }

               // An empty category list gives every file an empty category.
               string category = mCategoryType != CategoryType.None && mAddedFilesCategoryList.Length > 0 ?
                                 mAddedFilesCategoryList[dmsDocCounter] : string.Empty;

               if( !ContainsFile( fileName ) )
               {
                  mProgressDialog.Message2 = Path.GetFileName( fileName );
                  string directory = Redline.Core.DMSManager.GetDirectory( fileName );
                  // Only the first file of each directory is created with false; later files of
                  // the same directory pass true.
                  bool shouldDownload = previousDirectories.Contains( directory );
                  PageSetDocument page = PageSetDocument.Create( this, fileName, shouldDownload, category );
                  if( page != null )
                  {
                     if( !shouldDownload )
                        previousDirectories.Add( directory );
                     mDirty = true;
                     mNewlyAddedPageSetDocuments.Add( page );
                  }
               }
               else
               {
                  UpdateCategory( fileName, category ); 
               }

               dmsDocCounter++;
            }

            // Cancelling discards every document opened so far and restores the dirty flag.
            if( mAddFilesCancelled )
            {
               mDirty = wasDirty;
               foreach( PageSetDocument newPSD in mNewlyAddedPageSetDocuments )
               {
                  newPSD.Close( true );
               }
               mNewlyAddedPageSetDocuments.Clear();
            }
         }
         catch( Exception ex )
         {
            PDFUtil.Report.Err( ex );
         }
         finally
         {
            Redline.Core.DMSManager.ClearMultipleDMSDocInformationCache();
            Redline.Core.DMSManager.SetListCachingFlag( false );
         }
      }

      /// <summary>
      /// Lets each set document drop its reference to a document that has closed.
      /// </summary>
      internal void OnDocClosed( Document pDocument )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            psd.OnDocumentClosed( pDocument );
         }
      }

      internal void ClearSelection( Document pDocument )
      {
         foreach( PageSetDocument pageSetDocument in mPageSetDocuments )
         {
            pageSetDocument.ClearSelection( pDocument );
         }
      }

      /// <summary>
      /// Moves the cursor to an item the view selected. With pShowDocument the selection is cleared
      /// and the item selected. In Stack mode the cursor moves forward past revisions, headers and
      /// hidden items to the stack's latest item; with pCheckCursor the item instead becomes that
      /// stack's current item and the cursor stays on it. Returns false during an activation or for
      /// an item not in the list.
      /// </summary>
      internal bool ShowContents( PageSetItem pPageSetItem, bool pShowDocument, bool pCheckCursor )
      {
         if( mIgnoreSelection != 0 || mPageSetList == null )
         {
            return false;
         }

         if( pPageSetItem != null )
         {
            int selectedIndex = mPageSetList.IndexOf( pPageSetItem );
            if( selectedIndex > -1 )
            {
               if( pShowDocument == true )
               {
                  ClearSelection();
               }

               if( pShowDocument == true && !pPageSetItem.IsCategoryItem() && pPageSetItem.m_bIsVisible )
               {
                  pPageSetItem.Selected = true;
               }

               if( AddendumActionValue == AddendumAction.Stack )
               {
                  if( pCheckCursor )
                  {
                     int i = selectedIndex;
                     while( i < mPageSetList.Count - 1 && ( mPageSetList[i].IsPreviousRevision ||
                                                               mPageSetList[i].IsCategoryItem() || !mPageSetList[i].m_bIsVisible ) )
                     {
                        ++i;
                     }

                     mPageSetList[i].SetCurrentStackItem( pPageSetItem );
                  }
                  else
                  {
                     while( selectedIndex < mPageSetList.Count - 1 && ( mPageSetList[selectedIndex].IsPreviousRevision ||
                                                               mPageSetList[selectedIndex].IsCategoryItem() || !mPageSetList[selectedIndex].m_bIsVisible ) )
                     {
                        ++selectedIndex;
                     }
                  }
               }

               mCursorItemIndex = selectedIndex;
               // A header or hidden item selects the item at the cursor instead.
               if( pPageSetItem.IsCategoryItem() ||  !pPageSetItem.m_bIsVisible )
               {
                  mPageSetList[selectedIndex].Selected = true;
               }
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Same as the overload above, but finds the item by page index and file name, ignoring case;
      /// false when none matches.
      /// </summary>
      internal bool ShowContents( string pFileName, int pPageNumber, bool pShowDocument, bool pCheckCursor )
      {
         if( mIgnoreSelection != 0 || mPageSetList == null )
         {
            return false;
         }

         for( int j = 0; j < mPageSetList.Count; ++j )
         {
            if( pShowDocument == true )
            {
               ClearSelection();
            }

            PageSetItem pageSetItem = mPageSetList[j];
            if( pageSetItem.PageIndex == pPageNumber && pFileName.Equals( pageSetItem.DocumentFileName, StringComparison.OrdinalIgnoreCase ) )
            {
               if( pShowDocument == true )
               {
                  pageSetItem.Selected = true;
               }

               if( AddendumActionValue == AddendumAction.Stack )
               {
                  if( pCheckCursor )
                  {
                     int index = j;
                     while( index < mPageSetList.Count - 1 && ( mPageSetList[index].IsPreviousRevision ||
                                                                   mPageSetList[index].IsCategoryItem() || !mPageSetList[index].m_bIsVisible ) )
                     {
                        ++index;
                     }

                     mPageSetList[index].SetCurrentStackItem( pageSetItem );
                  }
                  else
                  {
                     while( j < mPageSetList.Count - 1 && ( mPageSetList[j].IsPreviousRevision ||
                                                            mPageSetList[j].IsCategoryItem() || !mPageSetList[j].m_bIsVisible ) )
                     {
                        ++j;
                     }
                  }
               }

               mCursorItemIndex = j;
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Moves the cursor to a list position. In Stack mode pCheckCursor moves it forward past
      /// revisions, headers and hidden items, and the other case moves it back. With pShowDocument
      /// a visible page item is activated (its stack's current item); landing on a header or hidden
      /// item restores the old cursor and returns false. A position outside the list returns false.
      /// </summary>
      internal bool ShowContents( int pPageNumber, bool pShowDocument, bool pCheckCursor )
      {
         if( mIgnoreSelection != 0 || mPageSetList == null )
         {
            return false;
         }

         if( pPageNumber >= 0 && pPageNumber < mPageSetList.Count )
         {
            int oldCursorLocation = mCursorItemIndex;

            mCursorItemIndex = pPageNumber;

            if( AddendumActionValue == AddendumAction.Stack )
            {
               if( pCheckCursor )
               {
                  while( mCursorItemIndex < mPageSetList.Count - 1 && ( mPageSetList[mCursorItemIndex].IsPreviousRevision ||
                                                                          mPageSetList[mCursorItemIndex].IsCategoryItem() || !mPageSetList[mCursorItemIndex].m_bIsVisible ) )
                  {
                     ++mCursorItemIndex;
                  }
               }
               else
               {
                  while( mCursorItemIndex > 0 && ( mPageSetList[mCursorItemIndex].IsPreviousRevision ||
                                                  mPageSetList[mCursorItemIndex].IsCategoryItem() || !mPageSetList[mCursorItemIndex].m_bIsVisible ) )
                  {
                     --mCursorItemIndex;
                  }
               }
            }

            if( pShowDocument == true && !mPageSetList[mCursorItemIndex].IsCategoryItem() && mPageSetList[mCursorItemIndex].m_bIsVisible )
            {
               ActivatePageSetItem( Redline.Core.ActiveDocumentContext, mPageSetList[mCursorItemIndex].CurrentStackItem );
            }
            else if( pShowDocument == true )
            {
               if( mPageSetList[mCursorItemIndex].IsCategoryItem() || !mPageSetList[mCursorItemIndex].m_bIsVisible )
               {
                  mCursorItemIndex = oldCursorLocation;
                  return false;
               }
            }

            return true;
         }

         return false;
      }

      /// <summary>
      /// First item whose thumbnail ends below pTopPosition; Stack mode skips previous revisions,
      /// which Draw does not draw on their own.
      /// </summary>
      public PageSetItem PageSetItemTopVisible( int pTopPosition )
      {
         if( mPageSetList == null )
            return null;

         if( AddendumActionValue == AddendumAction.Stack )
         {
            for( int i = 0; i < mPageSetList.Count; i++ )
            {
               if( !mPageSetList[i].IsPreviousRevision && mPageSetList[i].ThumbnailBox.Bottom > pTopPosition )
                  return mPageSetList[i];
            }
         }
         else
         {
            for( int i = 0; i < mPageSetList.Count; i++ )
            {
               if( mPageSetList[i].ThumbnailBox.Bottom > pTopPosition )
                  return mPageSetList[i];
            }
         }

         return null;
      }

      /// <summary>
      /// Last item whose thumbnail starts above pBottomPosition, scanning from the end.
      /// </summary>
      public PageSetItem PageSetItemBottomVisible( int pBottomPosition )
      {
         if( mPageSetList == null )
            return null;

         if( AddendumActionValue == AddendumAction.Stack )
         {
            for( int i = mPageSetList.Count - 1; i >= 0; i-- )
            {
               if( !mPageSetList[i].IsPreviousRevision && mPageSetList[i].ThumbnailBox.Top < pBottomPosition )
                  return mPageSetList[i];
            }
         }
         else
         {
            for( int i = mPageSetList.Count - 1; i >= 0; i-- )
            {
               if( mPageSetList[i].ThumbnailBox.Top < pBottomPosition )
                  return mPageSetList[i];
            }
         }

         return null;
      }

      internal List<PageSetItem> PageSetList
      {
         get { return mPageSetList; }
      }

      /// <summary>
      /// Snapshot of the list; empty, not null, before the first build.
      /// </summary>
      internal List<PageSetItem> CopyPageSetList()
      {
         List<PageSetItem> items = new List<PageSetItem>();
         if( mPageSetList != null )
         {
            for( int i = 0; i < mPageSetList.Count; i++ )
               items.Add( mPageSetList[i] );
         }
         return items;
      }

      internal List<PageSetItem> GetPageSetItems( Document pDocument )
      {
         return GetPageSetItemsForFileName( pDocument.FullFileName );
      }

      /// <summary>
      /// Items of one file, ignoring case; null rather than empty when the list is empty or not
      /// built, which PagesMatch treats as a match.
      /// </summary>
      private List<PageSetItem> GetPageSetItemsForFileName( string pFileName )
      {
         if( mPageSetList != null && mPageSetList.Count > 0 )
         {
            List<PageSetItem> items = new List<PageSetItem>();
            foreach( PageSetItem psi in mPageSetList )
            {
               if( psi.DocumentFileName.Equals( pFileName, StringComparison.OrdinalIgnoreCase ) )
                  items.Add( psi );
            }
            return items;
         }

         return null;
      }

      /// <summary>
      /// Items whose thumbnail box overlaps the band from pTop to pBottom; null for an empty list.
      /// </summary>
      internal List<PageSetItem> GetPageSetItemsInRange( int pTop, int pBottom )
      {
         if( mPageSetList != null && mPageSetList.Count > 0 )
         {
            List<PageSetItem> items = new List<PageSetItem>();
            for( int i = 0; i < mPageSetList.Count; i++ )
            {
               if( mPageSetList[i].ThumbnailBox.Bottom > pTop && mPageSetList[i].ThumbnailBox.Top < pBottom )
                  items.Add( mPageSetList[i] );
            }
            return items;
         }

         return null;
      }

      /// <summary>
      /// Counts only items that are not previous revisions unless asked for all.
      /// </summary>
      public int GetPageSetItemCount( bool pIncludePastRevisions = false )
      {
         if( pIncludePastRevisions )
            return mPageSetList.Count;

         int count = 0;
         foreach( PageSetItem psi in mPageSetList )
         {
            if( !psi.IsPreviousRevision )
               count++;
         }
         return count;
      }

      /// <summary>
      /// Finds the item showing a page. The page's document is matched against item names three
      /// ways: its local full name, its remote DMS path, or the name of the set document whose
      /// FileName equals the document's. With pGetLatestRevision the search moves forward from a
      /// previous revision to the next item that is not one.
      /// </summary>
      public PageSetItem GetPageSetItem( Page pPage, bool pGetLatestRevision = true )
      {
         if( pPage != null && mPageSetList != null && mPageSetList.Count > 0 )
         {
            Document document = ( (DocObject)pPage ).Document;
            string documentFileName = "";
            foreach( PageSetDocument psd in mPageSetDocuments )
            {
               if( psd.FileName.Equals( document.FileName, StringComparison.OrdinalIgnoreCase ) )
               {
                  documentFileName = psd.FileName;
                  break;
               }
            }

            for( int i = 0; i < mPageSetList.Count; i++ )
            {
               PageSetItem psi = mPageSetList[i];
               if( psi.PageIndex == pPage.Index )
               {
                  if( document.DMSDocument == null && psi.DocumentFileName.Equals( document.FullFileName, StringComparison.OrdinalIgnoreCase ) ||
                      document.DMSDocument != null && psi.DocumentFileName.Equals( document.DMSDocument.RemoteFilePath, StringComparison.OrdinalIgnoreCase ) ||
                      documentFileName != "" && psi.DocumentFileName.Equals( documentFileName, StringComparison.OrdinalIgnoreCase ) )
                  {
                     if( pGetLatestRevision )
                     {
                        int index = mPageSetList.IndexOf( psi );
                        while( psi.IsPreviousRevision && index < mPageSetList.Count - 1 )
                        {
                           psi = mPageSetList[++index];
                        }
                     }
                     return psi;
                  }
               }
            }
         }

         return null;
      }

      /// <summary>
      /// Clamps the index into the list: with 4 items, -3 becomes 0 and 10 becomes 3. With
      /// pGetLatestRevision it walks forward past previous revisions and returns null when only
      /// revisions remain.
      /// </summary>
      internal PageSetItem GetPageSetItemAt( int pIndex, bool pGetLatestRevision = true )
      {
         if( mPageSetList.Count == 0 )
            return null;

         if( pIndex < 0 )
            pIndex = 0;
         if( pIndex >= mPageSetList.Count )
            pIndex = mPageSetList.Count - 1;

         PageSetItem psi = mPageSetList[pIndex];
         if( pGetLatestRevision )
         {
            while( psi.IsPreviousRevision && ++pIndex < mPageSetList.Count )
               psi = mPageSetList[pIndex];

            if( psi.IsPreviousRevision )
               return null;
         }
         return psi;
      }

      /// <summary>
      /// Finds an item by page label or page number. A label not wrapped in parentheses is first
      /// matched exactly. Otherwise, or when no label matches, the first run of digits is read as a
      /// 1-based number: "(12)" gives index 11 and "A-3 rev 2" gives index 2. With
      /// pGetLatestRevision the number counts only latest items; otherwise it indexes the whole
      /// list.
      /// </summary>
      public PageSetItem GetPageSetItem( string pPageLabel, bool pGetLatestRevision = true )
      {
         PageSetItem result = null;
         pPageLabel = pPageLabel.Trim();
         bool isPageNumber = pPageLabel.StartsWith( "(" ) && pPageLabel.EndsWith( ")" );

         if( !isPageNumber )
         {
            foreach( PageSetItem psi in mPageSetList )
            {
               string label = psi.PageLabel;
               if( label != null && label == pPageLabel )
               {
                  result = psi;
                  if( pGetLatestRevision )
                  {
                     int index = mPageSetList.IndexOf( psi );
                     while( result.IsPreviousRevision && ++index < mPageSetList.Count )
                        result = mPageSetList[index];
                  }
                  return result;
               }
            }
         }

         StringBuilder digits = new StringBuilder();
         bool inNumber = false;
         foreach( char c in pPageLabel )
         {
            if( char.IsDigit( c ) && !inNumber )
            {
               inNumber = true;
               digits.Append( c );
            }
            else if( inNumber )
            {
               if( !char.IsDigit( c ) )
                  break;
               digits.Append( c );
            }
         }

         int pageNumber = -1;
         if( int.TryParse( digits.ToString(), out pageNumber ) )
            pageNumber--;
         else
            pageNumber = -1;

         // Example: for [revision, latest, latest] and index 1, latestIndex reaches 0 at the
         // second item and 1 at the third, so the third item is returned.
         if( pageNumber >= 0 )
         {
            if( pGetLatestRevision )
            {
               int latestIndex = -1;
               for( int i = 0; i < mPageSetList.Count; i++ )
               {
                  PageSetItem psi = mPageSetList[i];
                  if( !psi.IsPreviousRevision )
                     latestIndex++;
                  if( latestIndex == pageNumber )
                     return psi;
               }
            }
            else if( pageNumber < mPageSetList.Count )
            {
               return mPageSetList[pageNumber];
            }
         }

         return null;
      }

      /// <summary>
      /// Exact, case-sensitive match on name and page index, in pPageSetList when given; WritePages
      /// calls it with revision walking off.
      /// </summary>
      public PageSetItem GetPageSetItem( string pDocumentFileName, int pPageIndex, bool pGetLatestRevision = true, List<PageSetItem> pPageSetList = null )
      {
         List<PageSetItem> pageSetList = mPageSetList;
         if( pPageSetList != null )
            pageSetList = pPageSetList;

         PageSetItem result = null;
         foreach( PageSetItem psi in pageSetList )
         {
            if( psi.DocumentFileName == pDocumentFileName && psi.PageIndex == pPageIndex )
            {
               result = psi;
               break;
            }
         }

         if( result != null && pGetLatestRevision )
         {
            int index = pageSetList.IndexOf( result );
            while( result.IsPreviousRevision && ++index < pageSetList.Count )
               result = pageSetList[index];
         }

         return result;
      }

      /// <summary>
      /// Matches the full name or the name without folder and extension, ignoring case under the
      /// current culture; the first match wins.
      /// </summary>
      public PageSetItem GetPageSetItemForFileName( string pDocumentFileName, bool pGetLatestRevision = true )
      {
         PageSetItem result = null;
         pDocumentFileName = pDocumentFileName.Trim();

         foreach( PageSetItem psi in mPageSetList )
         {
            string fileName = psi.DocumentFileName;
            if( fileName != null )
            {
               string fileNameOnly = Path.GetFileNameWithoutExtension( fileName ).Trim();
               if( fileName.Equals( pDocumentFileName, StringComparison.CurrentCultureIgnoreCase ) || fileNameOnly.Equals( pDocumentFileName, StringComparison.CurrentCultureIgnoreCase ) )
               {
                  result = psi;
                  if( pGetLatestRevision )
                  {
                     int index = mPageSetList.IndexOf( psi );
                     while( result.IsPreviousRevision && ++index < mPageSetList.Count )
                        result = mPageSetList[index];
                  }
                  break;
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Item after the given one, skipping previous revisions when asked; null at the end or for
      /// an item not in the list.
      /// </summary>
      internal PageSetItem NextPageSetItem( PageSetItem pPageSetItem, bool pGetLatestRevision = true )
      {
         int index = pPageSetItem != null ? mPageSetList.IndexOf( pPageSetItem ) : -1;
         if( index >= 0 && ++index < mPageSetList.Count )
         {
            PageSetItem psi = mPageSetList[index];
            if( pGetLatestRevision )
            {
               while( psi.IsPreviousRevision && ++index < mPageSetList.Count )
                  psi = mPageSetList[index];

               if( psi.IsPreviousRevision )
                  return null;
            }
            return psi;
         }

         return null;
      }

      /// <summary>
      /// Mirror of NextPageSetItem, walking back.
      /// </summary>
      internal PageSetItem PreviousPageSetItem( PageSetItem pPageSetItem, bool pGetLatestRevision = true )
      {
         int index = pPageSetItem != null ? mPageSetList.IndexOf( pPageSetItem ) : -1;
         if( index > 0 )
         {
            PageSetItem psi = mPageSetList[--index];
            if( pGetLatestRevision )
            {
               while( psi.IsPreviousRevision && --index >= 0 )
                  psi = mPageSetList[index];

               if( psi.IsPreviousRevision )
                  return null;
            }
            return psi;
         }

         return null;
      }

      /// <summary>
      /// First item, or the first latest item when asked; null for an empty list or one holding
      /// only revisions.
      /// </summary>
      internal PageSetItem FirstPageSetItem( bool pGetLatestRevision = true )
      {
         if( mPageSetList.Count > 0 )
         {
            PageSetItem psi = mPageSetList[0];
            if( pGetLatestRevision )
            {
               int index = 1;
               while( psi.IsPreviousRevision && index < mPageSetList.Count )
                  psi = mPageSetList[index++];

               if( psi.IsPreviousRevision )
                  return null;
            }
            return psi;
         }

         return null;
      }

      /// <summary>
      /// Last item, revisions included.
      /// </summary>
      internal PageSetItem LastPageSetItem()
      {
         if( mPageSetList.Count > 0 )
         {
            int index = mPageSetList.Count - 1;
            PageSetItem psi = mPageSetList[index];
            return psi;
         }

         return null;
      }

      /// <summary>
      /// Position of the item among latest items. Example: for [latest, revision, latest] the third
      /// item gets 1. An item not in the list gets the count of all latest items.
      /// </summary>
      public int GetItemIndexIgnorePastRevisions( PageSetItem pPsi )
      {
         int index = 0;
         foreach( PageSetItem psi in mPageSetList )
         {
            if( psi == pPsi )
               break;
            if( !psi.IsPreviousRevision )
               index++;
         }
         return index;
      }

      /// <summary>
      /// Saved items of a file, matched case-sensitively, from the data read out of the set file.
      /// </summary>
      private List<PageSetItem> PageSetItemsForFileName( string pFileName )
      {
         List<PageSetItem> items = new List<PageSetItem>();
         foreach( PageSetItem psi in mPageSetListDB )
         {
            if( psi.DocumentFileName == pFileName )
               items.Add( psi );
         }
         return items;
      }

      /// <summary>
      /// This lookup and the count below compare names case-sensitively, unlike most lookups here.
      /// </summary>
      public bool HasPageSetItem( string pFileName )
      {
         bool found = false;
         foreach( PageSetItem psi in mPageSetList )
         {
            if( psi.DocumentFileName == pFileName )
            {
               found = true;
               break;
            }
         }
         return found;
      }

      public int GetPageSetItemCount( string pFileName )
      {
         int count = 0;
         foreach( PageSetItem psi in mPageSetList )
         {
            if( psi.DocumentFileName == pFileName )
               count++;
         }
         return count;
      }

      /// <summary>
      /// Item at the cursor; in Stack mode the cursor moves forward past previous revisions to the
      /// stack's latest item, stopping at the last item.
      /// </summary>
      public PageSetItem CursorPageSetItem
      {
         get
         {
            if( mPageSetList != null && mCursorItemIndex >= 0 && mCursorItemIndex < mPageSetList.Count )
            {
               int index = mCursorItemIndex;
               if( AddendumActionValue == AddendumAction.Stack )
               {
                  while( index < mPageSetList.Count - 1 && mPageSetList[index].IsPreviousRevision )
                     index++;
               }
               return mPageSetList[index];
            }
            return null;
         }
      }

      /// <summary>
      /// Like CursorPageSetItem, but in Stack mode returns the stack's current item, which may be
      /// one of its revisions.
      /// </summary>
      public PageSetItem CursorPageSetItemInStack
      {
         get
         {
            if( mPageSetList != null && mCursorItemIndex >= 0 && mCursorItemIndex < mPageSetList.Count )
            {
               int index = mCursorItemIndex;
               if( AddendumActionValue == AddendumAction.Stack )
               {
                  while( index < mPageSetList.Count - 1 && mPageSetList[index].IsPreviousRevision )
                     index++;
                  return mPageSetList[index].CurrentStackItem;
               }
               return mPageSetList[index];
            }
            return null;
         }
      }

      public bool ContainsFile( string pFileName )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( pFileName.Equals( psd.FileName, StringComparison.OrdinalIgnoreCase ) )
               return true;
         }
         return false;
      }

      /// <summary>
      /// Applies a category to the matching document and marks the set dirty only when the document
      /// reports a change.
      /// </summary>
      private void UpdateCategory( string pFileName, string pCategory )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( pFileName.Equals( psd.FileName, StringComparison.OrdinalIgnoreCase ) && psd.UpdateCategory( pCategory ) )
               mDirty = true;
         }
      }

      /// <summary>
      /// Compares identity with the document the core holds for each set file name, open or not.
      /// </summary>
      public bool ContainsDocument( Document pDocument )
      {
         if( pDocument != null )
         {
            foreach( PageSetDocument psd in mPageSetDocuments )
            {
               Document document = Redline.Core.Documents.GetActiveAndInactiveDocument( psd.FileName );
               if( pDocument == document )
                  return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Marks the document with exactly this name dirty; nothing is rebuilt here.
      /// </summary>
      public void ShouldRebuildPageSetList( string pFileName )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( psd.FileName == pFileName )
               psd.IsDirty = true;
         }
      }

      /// <summary>
      /// True when the set file or any of its documents passes DMSManager's project check.
      /// </summary>
      internal bool HasStudioDocuments()
      {
         if( mDMSDocument != null && DMSManager.IsStudioProject( mDMSDocument.RemoteFilePath ) )
            return true;

         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( psd.IsStudioProject() )
               return true;
         }
         return false;
      }

      public PageSetDocument GetPageSetDocument( string pFileName )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( pFileName.Equals( psd.FileName, StringComparison.OrdinalIgnoreCase ) )
               return psd;
         }
         return null;
      }

      /// <summary>
      /// Finds the first item of the file and either activates it or, with pHide, only opens its
      /// document. Open-in-place on the Sets tab is turned off during the activation and on again
      /// afterwards.
      /// </summary>
      public Document ActivateDocument( string pFileName, bool pHide = false )
      {
         Document document = null;
         foreach( PageSetItem psi in mPageSetList )
         {
            if( psi.DocumentFileName.Equals( pFileName, StringComparison.OrdinalIgnoreCase ) )
            {
               if( !pHide )
               {
                  DockTabPageSet tabSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                  if( tabSet != null )
                     tabSet.DisableOpenInPlace = true;
                  document = psi.GetDocument( false, false, Int32.MaxValue );
                  ActivatePageSetItem( psi );
                  if( tabSet != null )
                     tabSet.DisableOpenInPlace = false;
               }
               else
               {
                  document = psi.GetDocument( false, false, Int32.MaxValue );
               }
               break;
            }
         }
         return document;
      }

      /// <summary>
      /// Opens a set document by name, ignoring case; with pCheckURI a second pass compares against
      /// each file's URI. Null for an empty name or no match.
      /// </summary>
      public Document GetDocument( string pFileName, bool pAllowTemp, bool pCheckURI, bool pIgnoreCacheFlag = false, int pFlags = Int32.MaxValue )
      {
         if( !string.IsNullOrEmpty( pFileName ) )
         {
            foreach( PageSetDocument psd in mPageSetDocuments )
            {
               if( pFileName.Equals( psd.FileName, StringComparison.OrdinalIgnoreCase ) )
                  return psd.GetDocument( pAllowTemp, pIgnoreCacheFlag, pFlags );
            }

            if( pCheckURI )
            {
               foreach( PageSetDocument psd in mPageSetDocuments )
               {
                  if( pFileName.Equals( DMSManager.GetURI( psd.FileName ), StringComparison.OrdinalIgnoreCase ) )
                     return psd.GetDocument( pAllowTemp, pIgnoreCacheFlag, pFlags );
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Page of a set document, allowing a temporary copy; null while the document is busy,
      /// closing or closed, or for an index out of range.
      /// </summary>
      internal Page GetPage( string pFileName, int pPageIndex, bool pIgnoreCacheFlag = false )
      {
         Document document = GetDocument( pFileName, true, false, pIgnoreCacheFlag, Int32.MaxValue );
         if( document != null && pPageIndex >= 0 && !document.IsBusy && !document.IsClosing && !document.IsClosed && pPageIndex < document.DocCatalog.Pages.Count )
            return document.DocCatalog.Pages[pPageIndex];
         return null;
      }

      /// <summary>
      /// Opens by extension: a .pdf is added to the current set and returns false, since no set
      /// file was opened; a .bex replaces the set by loading the file; anything else shows an
      /// error. For a set file the DMS check-out is released through
      /// AutomatedReleaseCheckoutNotModified, the Sets tab is shown, and the background update
      /// starts when the file has categories and background updating is still on.
      /// </summary>
      public bool Open( string pFileName, ADMSDocument pDMSDocument )
      {
         string extension = Path.GetExtension( pFileName ).ToLower();
         switch( extension )
         {
            case ".pdf":
               if( pDMSDocument == null )
                  AddFiles( new string[] { pFileName } );
               else
                  AddFiles( new List<ADMSDocument>() { pDMSDocument } );
               return false;

            case ".bex":
               Close();
               mDMSDocument = pDMSDocument;
               if( mDMSDocument != null && mDMSDocument.CanCheckIn( false ) )
                  mDMSDocument.AutomatedReleaseCheckoutNotModified( -1 );

               // Showing the tab is optional; failures there are ignored.
               try
               {
                  DockTabPageSet tabSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                  if( tabSet != null && !tabSet.IsShown )
                     tabSet.ShowTab( DockSideEnu.Left, true );
               }
               catch
               {
               }

               bool success = LoadFile( pFileName );
               // The checksum is taken right after loading, before any change.
               mFileCRCInfo = new FileCRCInfo( mFileName, false );
               if( !string.IsNullOrEmpty( mFileName ) )
                  Redline.Core.DoPageSetOpened( this );

               if( success && mFileHasCategories && mUpdateFilesInBackground )
                  EnableBackgroundUpdate();
               return success;
         }

         // An unsupported file's check-out is released the same way before the error.
         if( pDMSDocument != null && pDMSDocument.CanCheckIn( false ) )
            pDMSDocument.AutomatedReleaseCheckoutNotModified( -1 );

         StringBuilder sb = new StringBuilder();
         sb.AppendFormat( Resources.StrErrorNotABEXFile, Path.GetFileName( pFileName ) );
         DialogMessage message = new DialogMessage( DialogMessage.DialogMessageEnum.Err, sb.ToString() );
         message.ShowDialog();
         return false;
      }

      public bool Open( string pFileName )
      {
         return Open( pFileName, null );
      }

      private bool Reload()
      {
         return LoadFile( mFileName );
      }

      /// <summary>
      /// Loads a set file: records its write time as the rebuild reference, runs LoadThread under a
      /// modal progress dialog, then lays out with progress while documents stay open. Returns
      /// false when the load was cancelled, because LoadCancel and Close both empty mFileName.
      /// </summary>
      private bool LoadFile( string pFileName )
      {
         try
         {
            mFileName = pFileName;
            if( !string.IsNullOrEmpty( pFileName ) && File.Exists( pFileName ) )
               mDateLastSaved = File.GetLastWriteTimeUtc( pFileName );

            mProgressDialog = new DialogProgress();
            mProgressDialog.Message = string.Format( "{0} {1}...", Resources.StrOpening, Path.GetFileNameWithoutExtension( pFileName ) );
            mProgressDialog.Abortable = false;
            mProgressDialog.ShowCancel = true;
            mLoadFilesCancelled = false;
            mProgressDialog.OnProgressProcess += LoadThread;
            mProgressDialog.OnProgressCancel += LoadCancel;
            mProgressDialog.OnProgressClose += LoadClose;
            mProgressDialog.ShowDialog( Redline.Core.ParentWindow );
            mProgressDialog.Dispose();
            mProgressDialog = null;

            if( mFileName != "" )
            {
               bool canCloseDocuments = mCanCloseDocuments;
               // Documents opened for the first layout stay open; the previous setting returns
               // after the update notification.
               mCanCloseDocuments = false;
               UpdateThumbnailLayout( true );
               Redline.Core.DoPageSetUpdate( this );
               mCanCloseDocuments = canCloseDocuments;
            }

            if( mIsNewerVersion && mPageSetView != null )
               mPageSetView.BeginInvoke( new Handler( mPageSetView.NotifyOfSetFileVersionMismatch ) );
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }

         return mFileName != "";
      }

      private void LoadClose( DialogProgress pDialog )
      {
      }

      private void LoadCancel( DialogProgress pDialog )
      {
         mFileName = "";
         mLoadFilesCancelled = true;
      }

      /// <summary>
      /// Reads the saved collapsed flag per category into mOldCategoryStates for the first rebuild;
      /// IsCollapsed 1 means collapsed and any other number expanded.
      /// </summary>
      private void ReadCategoryStates( XmlNode pRoot )
      {
         mOldCategoryStates = new List<CategoryItem>();
         XmlNodeList stateNodes = pRoot.SelectNodes( "CategoryState" );
         if( stateNodes != null )
         {
            foreach( XmlNode stateNode in stateNodes )
            {
               if( stateNode == null )
                  continue;

               XmlNode categoryNode = stateNode.SelectSingleNode( "Category" );
               if( categoryNode != null )
               {
                  CategoryItem categoryItem = new CategoryItem( this, categoryNode.InnerText, 0 );
                  XmlNode collapsedNode = stateNode.SelectSingleNode( "IsCollapsed" );
                  if( collapsedNode != null )
                     categoryItem.m_bCollapsed = int.Parse( collapsedNode.InnerText, PDFUtil.NFI ) == 1;
                  mOldCategoryStates.Add( categoryItem );
               }
            }
         }
      }

      /// <summary>
      /// Dialog body for LoadFile. Reads the XML set file, checks its version, reads the settings,
      /// resolves every listed file in one DMS call (relative paths against the set's folder or
      /// server location), then creates a PageSetDocument per resolved file and reads its saved
      /// category and pages. An exception is reported and cancels the dialog; a cancelled load
      /// closes the set in finally.
      /// </summary>
      private void LoadThread( DialogProgress pDialog )
      {
         FileStream stream = null;
         HashSet<string> previousDirectories = new HashSet<string>();
         List<string> fileNames = new List<string>();
         Dictionary<string, XmlNode> fileNodes = new Dictionary<string, XmlNode>();
         Redline.Core.DMSManager.SetListCachingFlag( true );

         try
         {
            mProgressDialog.Progress = 0f;
            if( !File.Exists( mFileName ) )
               mProgressDialog.Cancel();

            stream = new FileStream( mFileName, FileMode.Open, FileAccess.Read, FileShare.Read );
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load( stream );
            XmlNode root = xmlDocument.SelectSingleNode( "MirilixRevuPageSet" );
            if( root == null )
               mProgressDialog.Cancel();

            XmlNode versionNode = root.Attributes.GetNamedItem( "Version" );
            mVersion = double.Parse( versionNode.Value, PDFUtil.NFI );
            mIsNewerVersion = false;
            // Example: 3.0 - 2.0 = 1.0 is refused as newer, while 2.5 passes this check.
            if( Version - PAGESET_VERSION_VALUE_2_0 >= 1.0 )
            {
               mVersion = 999.0;
               mLoadFilesCancelled = true;
               mIsNewerVersion = true;
            }

            DockTabPageSet tabSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
            // For a version not refused above, the user is asked whether to open the older set;
            // declining cancels the load, and accepting shows a second warning when
            // FileHasCategories is set.
            if( !mIsNewerVersion && tabSet != null )
            {
               bool openOldSet = (bool)tabSet.Invoke( new HandlerRetBool( tabSet.OpenOldSetWarning ) );
               if( !openOldSet )
               {
                  mVersion = 999.0;
                  mLoadFilesCancelled = true;
               }
               else if( FileHasCategories )
               {
                  tabSet.Invoke( new Handler( tabSet.NewSetWarning ) );
               }
            }

            // Settings are read only for 1.0 (key 10) and 2.0 (key 20); a file of 1.5 gives key 15
            // and loads nothing.
            int versionKey = (int)( mVersion * 10.0 );
            if( versionKey == 10 || versionKey == 20 )
            {
               XmlNode node = root.SelectSingleNode( "PageSort" );
               if( node != null )
                  mSortBy = (PageSortBy)int.Parse( node.FirstChild.Value, PDFUtil.NFI );
               else
                  mSortBy = PageSortBy.PageLabelOnly;

               node = root.SelectSingleNode( "PageSortType" );
               if( node != null )
                  mSortType = (PageSortType)int.Parse( node.FirstChild.Value, PDFUtil.NFI );
               else
                  mSortType = PageSortType.AlphaNumericDescending;

               node = root.SelectSingleNode( "AddendumKey" );
               if( node != null )
                  mAddendumKey = node.FirstChild.Value;
               else
                  mAddendumKey = string.Empty;

               if( string.IsNullOrEmpty( mAddendumKey ) )
                  mAddendumKeyMatcher = null;
               else
                  mAddendumKeyMatcher = new PageSetAddendumKey( mAddendumKey );

               node = root.SelectSingleNode( "AddendumField" );
               if( node != null )
                  mAddendumField = (AddendumFieldType)int.Parse( node.FirstChild.Value, PDFUtil.NFI );
               else
                  mAddendumField = AddendumFieldType.FileName;

               node = root.SelectSingleNode( "WildcardFilter" );
               // A 2.0 file without WildcardFilter reuses its addendum key.
               if( node != null )
                  mWildcardFilter = node.FirstChild.Value;
               else if( mVersion == PAGESET_VERSION_VALUE_2_0 )
                  mWildcardFilter = mAddendumKey;
               else
                  mWildcardFilter = string.Empty;

               // A missing CategoryType marks the file as having no categories, which changes how
               // documents are opened below and keeps the background update off.
               node = root.SelectSingleNode( "CategoryType" );
               if( node != null )
               {
                  mCategoryType = (CategoryType)int.Parse( node.FirstChild.Value, PDFUtil.NFI );
               }
               else
               {
                  mCategoryType = CategoryType.None;
                  mFileHasCategories = false;
               }

               ReadCategoryStates( root );

               node = root.SelectSingleNode( "Table" );
               if( node != null )
               {
                  XmlNodeReader reader = new XmlNodeReader( node );
                  mCategoryDataSet = new DataSet();
                  mCategoryDataSet.ReadXml( reader );
               }

               node = root.SelectSingleNode( KEY_TAGFIELDS );
               _tagFieldManager = ReadTagFields( node == null ? null : System.Xml.Linq.XElement.Parse( node.OuterXml ), this );

               node = root.SelectSingleNode( "PreviousRevisionAction" );
               if( node != null )
                  mPreviousRevisionAction = (PreviousRevisionAction)int.Parse( node.FirstChild.Value, PDFUtil.NFI );
               else
                  mPreviousRevisionAction = PreviousRevisionAction.Default;

               node = root.SelectSingleNode( "AddendumAction" );
               if( node != null )
                  mAddendumAction = (AddendumAction)int.Parse( node.FirstChild.Value, PDFUtil.NFI );
               else
                  mAddendumAction = AddendumAction.Default;

               node = root.SelectSingleNode( "RevisionFilter" );
               if( node != null )
                  mRevisionFilter = (RevisionFilter)int.Parse( node.FirstChild.Value, PDFUtil.NFI );
               else
                  mRevisionFilter = RevisionFilter.Wildcard;

               // Replaces the matcher built from AddendumKey above with the one for the file's
               // revision filter.
               UpdateMemberKey();

               node = root.SelectSingleNode( "UseRelativePaths" );
               if( node != null )
                  mUseRelativePaths = int.Parse( node.FirstChild.Value, PDFUtil.NFI ) == 1;
               else
                  mUseRelativePaths = false;

               node = root.SelectSingleNode( "CopyMarkups" );
               if( node != null )
                  mCopyMarkups = int.Parse( node.FirstChild.Value, PDFUtil.NFI ) == 1;
               else
                  mCopyMarkups = WinPreferences.Keg.PageSetDefaultCopyMarkups;

               node = root.SelectSingleNode( "UnflattenMarkups" );
               if( node != null )
                  mUnflattenMarkups = int.Parse( node.FirstChild.Value, PDFUtil.NFI ) == 1;
               else
                  mUnflattenMarkups = WinPreferences.Keg.PageSetDefaultUnflattenMarkups;

               node = root.SelectSingleNode( "FlattenMarkups" );
               if( node != null )
                  mFlattenMarkups = int.Parse( node.FirstChild.Value, PDFUtil.NFI ) == 1;
               else
                  mFlattenMarkups = WinPreferences.Keg.PageSetDefaultFlattenMarkups;

               node = root.SelectSingleNode( "StampPrevious" );
               if( node != null )
                  mStampPrevious = int.Parse( node.FirstChild.Value, PDFUtil.NFI ) == 1;
               else
                  mStampPrevious = WinPreferences.Keg.PageSetDefaultStampPrevious;

               XmlNodeList folderNodes = root.SelectNodes( "Folder" );
               if( folderNodes != null )
               {
                  foreach( XmlNode folderNode in folderNodes )
                  {
                     if( folderNode != null )
                        mFolders.Add( folderNode.FirstChild.Value );
                  }
               }

               XmlNodeList fileNodeList = root.SelectNodes( "File" );
               int curFile = 0;
               if( fileNodeList != null )
               {
                  foreach( XmlNode fileNode in fileNodeList )
                  {
                     if( fileNode == null )
                        continue;

                     // Version 2.0 and later read the name from the element's last child, older
                     // files from its first; WriteDocumentsThread writes it in both places.
                     string fileName = mVersion >= PAGESET_VERSION_VALUE_2_0 ? fileNode.LastChild.Value : fileNode.FirstChild.Value;
                     // Relative names are resolved against the set file: for server sets on a
                     // hyperlink DMS, against the set's URI; for local sets, against the set
                     // file's folder. A failed resolve keeps the name as written.
                     if( mUseRelativePaths && !DMSManager.IsProjectWise( fileName ) )
                     {
                        if( mDMSDocument != null )
                        {
                           if( mDMSDocument.DMS.HyperlinkMode != DMSHyperlinkMode.None )
                           {
                              Uri fileUri = new Uri( DMSManager.GetURI( fileName ), UriKind.RelativeOrAbsolute );
                              if( !fileUri.IsAbsoluteUri )
                              {
                                 Uri baseUri = new Uri( DMSManager.GetURI( mDMSDocument.RemoteFilePath ) );
                                 Uri relativeUri = new Uri( fileName, UriKind.Relative );
                                 Uri absoluteUri = new Uri( baseUri, relativeUri );
                                 fileName = WebUtil.BBUrlDecode( absoluteUri.AbsoluteUri );
                                 if( DMSManager.IsSharePoint( mDMSDocument.RemoteFilePath ) )
                                    fileName = mDMSDocument.DMS.DMSConfig.DMSFactory.Prefix + fileName;
                              }
                           }
                        }
                        else
                        {
                           try
                           {
                              string directory = Path.GetDirectoryName( mFileName );
                              if( !DMSManager.IsProjectWise( fileName ) )
                                 fileName = Win32Util.GetFullPath( directory, fileName );
                           }
                           catch
                           {
                           }
                        }
                     }

                     fileNames.Add( fileName );
                     // Maps each name to its element, so category and pages can be read after the
                     // names are resolved.
                     fileNodes[fileName] = fileNode;
                  }
               }

               List<string> resolvedFileNames;
               bool loginCancelled;
               // One call resolves and prepares all server files; a cancelled login closes the set
               // and ends the load.
               Redline.Core.DMSManager.OpenMultipleDMSDocuments( fileNames, out resolvedFileNames, out loginCancelled, false, false, true, true );
               if( loginCancelled )
               {
                  mLoginCancelled = true;
                  Close();
                  return;
               }

               // Relies on resolvedFileNames having one entry per requested name in the same
               // order; the element map is re-keyed to each resolved name.
               for( int i = 0; i < fileNames.Count; i++ )
               {
                  if( fileNames[i] != resolvedFileNames[i] && fileNodes.ContainsKey( fileNames[i] ) )
                  {
                     fileNodes[resolvedFileNames[i]] = fileNodes[fileNames[i]];
                     fileNodes.Remove( fileNames[i] );
                  }
               }

               mBlockUserOnDownload = ShouldBlockOnDownload( resolvedFileNames.Count );
               if( mBlockUserOnDownload )
                  mUpdateFilesInBackground = false;

               foreach( string fileName in resolvedFileNames )
               {
                  if( mLoadFilesCancelled )
                     break;

                  // Progress is measured against the element count.
                  mProgressDialog.Progress = (float)( ++curFile ) / (float)fileNodeList.Count;
                  mProgressDialog.Message2 = Redline.Core.DMSManager.GetFileName( fileName ) + "                                                                                           ";

                  string directory = Redline.Core.DMSManager.GetDirectory( fileName );
                  bool knownDirectory = previousDirectories.Contains( directory );
                  PageSetDocument pageSetDocument = null;
                  // Sets without categories, or loads that block on download, open each document
                  // now; otherwise a cached placeholder is created for files that are on a server
                  // or exist locally, and their pages come from the saved data.
                  if( !mFileHasCategories || mBlockUserOnDownload )
                  {
                     pageSetDocument = PageSetDocument.Create( this, fileName, knownDirectory, "" );
                  }
                  else if( Redline.Core.DMSManager.IsADMS( fileName ) || File.Exists( fileName ) )
                  {
                     pageSetDocument = new PageSetDocument( this, null, fileName, "" );
                     pageSetDocument.m_bIsCached = true;
                  }

                  if( pageSetDocument != null )
                  {
                     string category = ReadCategory( fileNodes[fileName], pageSetDocument );
                     // Saved pages go into mPageSetListDB whichever kind of document was created.
                     ReadPages( fileNodes[fileName], fileName, category );
                     pageSetDocument.Close( false );
                     if( !knownDirectory )
                        previousDirectories.Add( directory );
                     mPageSetDocuments.Add( pageSetDocument );
                  }
                  else
                  {
                     MissingFile( fileName );
                  }
               }

               XmlNode batchSearchNode = root.SelectSingleNode( "BatchSearchData" );
               if( batchSearchNode != null )
               {
                  mBatchSearchData = new BatchSearchData() { PageSet = this };
                  mBatchSearchData.ReadXml( batchSearchNode );
               }
            }
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
            mProgressDialog.Cancel();
         }
         finally
         {
            // For sets with categories the DMS list cache stays on; UpdateBlankLayoutCallback and
            // Close clear it.
            if( !mFileHasCategories )
            {
               Redline.Core.DMSManager.ClearMultipleDMSDocInformationCache();
               Redline.Core.DMSManager.SetListCachingFlag( false );
            }

            if( stream != null )
               stream.Close();

            if( mLoadFilesCancelled )
               Close();
         }
      }

      /// <summary>
      /// Counts the files already in the local folder (the set file's folder for server sets,
      /// TempPath otherwise, subfolders included) and blocks when more than 20 listed files are
      /// missing. Example: 50 listed and 25 local gives 25 and blocks; 40 and 25 gives 15 and does
      /// not.
      /// </summary>
      private bool ShouldBlockOnDownload( int pFileCount )
      {
         string directory;
         if( Redline.Core.DMSManager.IsADMS( DMSRemoteFileName ) )
            directory = Path.GetDirectoryName( mFileName );
         else
            directory = TempPath;

         int localFileCount = Directory.GetFiles( directory, "*", SearchOption.AllDirectories ).Length;
         bool block = pFileCount > localFileCount && pFileCount - localFileCount > 20;
         return block;
      }

      /// <summary>
      /// Empty when the element has no Category child.
      /// </summary>
      private string ReadCategory( XmlNode pFileNode, PageSetDocument pPageSetDocument )
      {
         string category = string.Empty;
         XmlNode categoryNode = pFileNode.SelectSingleNode( "Category" );
         if( categoryNode != null )
         {
            category = categoryNode.InnerText;
            pPageSetDocument.UpdateCategory( category );
         }
         return category;
      }

      /// <summary>
      /// Turns each saved Page element of a file into a placeholder item in mPageSetListDB; numbers
      /// are parsed with the invariant culture.
      /// </summary>
      private void ReadPages( XmlNode pFileNode, string pFileName, string pCategory )
      {
         XmlNodeList pageNodes = pFileNode.SelectNodes( "Page" );
         if( pageNodes == null )
            return;

         foreach( XmlNode pageNode in pageNodes )
         {
            XmlNode labelNode = pageNode.SelectSingleNode( "Label" );
            XmlNode widthNode = pageNode.SelectSingleNode( "Width" );
            XmlNode heightNode = pageNode.SelectSingleNode( "Height" );
            XmlNode indexNode = pageNode.SelectSingleNode( "Index" );
            if( labelNode != null && widthNode != null && heightNode != null && indexNode != null )
            {
               // Each saved page needs Label, Width, Height and Index; a page missing any of them
               // is skipped.
               int categoryIndex = PageSetUtilities.GetCategoryIndex( pCategory, this );
               float width = (float)Convert.ToDouble( widthNode.InnerText, CultureInfo.InvariantCulture );
               float height = (float)Convert.ToDouble( heightNode.InnerText, CultureInfo.InvariantCulture );
               int pageIndex = Convert.ToInt32( indexNode.InnerText, CultureInfo.InvariantCulture );
               PageSetItem pageSetItem = new PageSetItem( this, pageIndex, labelNode.InnerText, pFileName, pCategory, categoryIndex, width, height );
               mPageSetListDB.Add( pageSetItem );
            }
         }
      }

      /// <summary>
      /// Writes the open set as the previous set file (Previous.bex in the sets folder), so the set
      /// as it stood when the program closed stays on disk. A set with no documents writes nothing.
      /// The set keeps its own file, server document and dirty state.
      /// </summary>
      public bool SavePreviousSetFile()
      {
         if( mPageSetDocuments == null || mPageSetDocuments.Count == 0 )
            return false;

         string fileName = mFileName;
         ADMSDocument dmsDocument = mDMSDocument;
         bool dirty = mDirty;
         bool saved = SaveAs( Path.Combine( TempPathBase, "Previous.bex" ), null, null );
         mFileName = fileName;
         mDMSDocument = dmsDocument;
         mDirty = dirty;
         return saved;
      }

      /// <summary>
      /// Saves under the current name and checks the server set file back in through
      /// DMSCheckinDocument.
      /// </summary>
      public bool Save()
      {
         return SaveAs( mFileName, mDMSDocument, new Func<bool>( DMSCheckinDocument ) );
      }

      /// <summary>
      /// Writes one cell of the first table; the cast requires the column to hold a string.
      /// </summary>
      private void WriteCategoryField( XmlTextWriter pWriter, string pElementName, int pRow, int pColumn )
      {
         pWriter.WriteStartElement( pElementName );
         string value = (string)mCategoryDataSet.Tables[0].Rows[pRow].ItemArray[pColumn];
         pWriter.WriteString( value );
         pWriter.WriteEndElement();
      }

      /// <summary>
      /// Writes the first table as Category elements, Abbrev from column 0 and Discipline from
      /// column 1; other tables and columns are not saved.
      /// </summary>
      private void WriteCategoryTable( XmlTextWriter pWriter )
      {
         if( mCategoryDataSet == null || mCategoryDataSet.Tables == null || mCategoryDataSet.Tables.Count == 0 )
            return;

         pWriter.WriteStartElement( "Table" );
         for( int row = 0; row < mCategoryDataSet.Tables[0].Rows.Count; row++ )
         {
            pWriter.WriteStartElement( "Category" );
            WriteCategoryField( pWriter, "Abbrev", row, 0 );
            WriteCategoryField( pWriter, "Discipline", row, 1 );
            pWriter.WriteEndElement();
         }
         pWriter.WriteEndElement();
      }

      /// <summary>
      /// Writes each header's collapsed flag as 1 or 0, the form ReadCategoryStates reads.
      /// </summary>
      private void WriteCategoryStates( XmlTextWriter pWriter )
      {
         foreach( CategoryItem categoryItem in mCategoryStates )
         {
            pWriter.WriteStartElement( "CategoryState" );
            pWriter.WriteElementString( "Category", categoryItem.Category );
            pWriter.WriteElementString( "IsCollapsed", ( categoryItem.m_bCollapsed ? 1 : 0 ).ToString( PDFUtil.NFI ) );
            pWriter.WriteEndElement();
         }
      }

      private void Swap( ref float pFirst, ref float pSecond )
      {
         float temp = pFirst;
         pFirst = pSecond;
         pSecond = temp;
      }

      /// <summary>
      /// Swaps width and height so the saved size has the thumbnail's orientation. Example: a 612
      /// by 792 page with a 200 by 150 thumbnail (ratio 1.33) is saved as 792 by 612; a square
      /// thumbnail leaves the size as is.
      /// </summary>
      private void OrientPageSize( float pAspectRatio, ref float pWidth, ref float pHeight )
      {
         if( pAspectRatio > 1f && pHeight > pWidth )
         {
            Swap( ref pWidth, ref pHeight );
            return;
         }

         if( pAspectRatio < 1f && pWidth > pHeight )
            Swap( ref pWidth, ref pHeight );
      }

      /// <summary>
      /// Writes the pages of one file for indices 0, 1, 2 and so on, stopping at the first index
      /// with no item.
      /// </summary>
      private void WritePages( string pFileName, XmlTextWriter pWriter )
      {
         PageSetItem pageSetItem = null;
         int pageIndex = 0;
         while( ( pageSetItem = GetPageSetItem( pFileName, pageIndex++, false, null ) ) != null )
         {
            pWriter.WriteStartElement( "Page" );
            pWriter.WriteElementString( "Label", pageSetItem.PageLabel );
            float width = pageSetItem.PageWidth;
            float height = pageSetItem.PageHeight;
            float aspectRatio = (float)pageSetItem.ThumbnailBox.Width / (float)pageSetItem.ThumbnailBox.Height;
            OrientPageSize( aspectRatio, ref width, ref height );
            pWriter.WriteElementString( "Width", width.ToString( PDFUtil.NFI ) );
            pWriter.WriteElementString( "Height", height.ToString( PDFUtil.NFI ) );
            pWriter.WriteElementString( "Index", pageSetItem.PageIndex.ToString( PDFUtil.NFI ) );
            pWriter.WriteEndElement();
         }
      }

      /// <summary>
      /// Writes the File elements under its own progress dialog, or directly when a dialog is
      /// already showing.
      /// </summary>
      private void WriteDocumentsAsXML()
      {
         mWriteDocumentsAsXMLCancelled = false;
         if( mProgressDialog == null )
         {
            ShowProgressDialog( ref mWriteDocumentsAsXMLCancelled, WriteDocumentsThread, WriteDocumentsCancel, WriteDocumentsClose );
            return;
         }

         WriteDocumentsThread( null );
      }

      private void WriteDocumentsClose( DialogProgress pDialog )
      {
      }

      private void WriteDocumentsCancel( DialogProgress pDialog )
      {
         mWriteDocumentsAsXMLCancelled = true;
      }

      /// <summary>
      /// Hyperlink mode of the first configured DMS whose source path occurs in the name; false
      /// when none does.
      /// </summary>
      private bool IsHyperlinkDMS( string pFileName )
      {
         bool isHyperlink = false;
         foreach( ADMSConfig config in Redline.Core.DMSManager.ADMSConfigs )
         {
            if( pFileName.Contains( config.DMS.SourcePath ) )
            {
               isHyperlink = config.DMS.HyperlinkMode != DMSHyperlinkMode.None;
               break;
            }
         }
         return isHyperlink;
      }

      /// <summary>
      /// Writes one File element per set document into mXmlWriter. Server names become relative to
      /// the set's URI only for relative-path sets whose file lies under the set's DMS source path
      /// on a hyperlink DMS; local names become relative to the set file's folder only for local
      /// sets. A relative path that cannot be built leaves the full name.
      /// </summary>
      private void WriteDocumentsThread( DialogProgress pDialog )
      {
         int curFile = 0;
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( mWriteDocumentsAsXMLCancelled )
               break;

            if( pDialog != null )
            {
               mProgressDialog.Progress = (float)( ++curFile ) / (float)mPageSetDocuments.Count;
               if( mProgressDialog.Message != Resources.StrPageSetSaving )
                  mProgressDialog.Message = Resources.StrPageSetSaving;
               mProgressDialog.Message2 = Path.GetFileName( psd.FileName );
            }

            string fileName = string.Empty;
            mXmlWriter.WriteStartElement( "File" );
            if( Redline.Core.DMSManager.IsADMS( psd.FileName ) )
            {
               fileName = psd.FileName;
               if( mUseRelativePaths && mDMSDocument != null && psd.FileName.Contains( mDMSDocument.DMS.SourcePath ) && IsHyperlinkDMS( psd.FileName ) )
               {
                  Uri baseUri = new Uri( DMSManager.GetURI( mDMSDocument.RemoteFilePath ) );
                  Uri relativeUri = baseUri.MakeRelativeUri( new Uri( DMSManager.GetURI( fileName ) ) );
                  fileName = WebUtil.BBUrlDecode( relativeUri.ToString() );
               }
            }
            else
            {
               fileName = psd.FileName;
               if( mUseRelativePaths && mDMSDocument == null )
               {
                  try
                  {
                     string directory = Path.GetDirectoryName( mFileName );
                     fileName = Win32Util.GetRelativePath( directory, fileName );
                  }
                  catch
                  {
                  }
               }
            }

            // The name is written before and after the Category and Page elements, so LoadThread
            // finds it first or last for either version.
            WriteFileName( fileName );
            mXmlWriter.WriteElementString( "Category", psd.Category );
            WritePages( psd.FileName, mXmlWriter );
            WriteFileName( fileName );
            mXmlWriter.WriteEndElement();
         }
      }

      /// <summary>
      /// The line breaks and indentation lay the CDATA section out inside the mixed-content File
      /// element.
      /// </summary>
      private void WriteFileName( string pFileName )
      {
         mXmlWriter.WriteString( "\r\n    " );
         mXmlWriter.WriteCData( pFileName );
         mXmlWriter.WriteString( "\r\n  " );
      }

      /// <summary>
      /// Writes the set to a temporary file and moves it to the destination, so a failed or
      /// cancelled write leaves the existing set file as it was. For a server set with a check-in
      /// action the file goes to the DMS document's local copy, which becomes mFileName, and the
      /// action runs after the move; its failure restores the old name and document. A read-only
      /// target is checked out first. On success the set becomes clean and a saved event is raised;
      /// after a cancelled rebuild nothing is saved.
      /// </summary>
      public bool SaveAs( string pFileName, ADMSDocument pDMSDocument, Func<bool> pCheckInAction )
      {
         if( mRebuildPageSetListCancelled )
            return false;

         FileStream stream = null;
         string tempFileName = null;
         bool moved = false;
         string oldFileName = mFileName;
         ADMSDocument oldDMSDocument = mDMSDocument;
         try
         {
            string directory = Path.GetDirectoryName( pFileName );
            if( !Directory.Exists( directory ) )
               Directory.CreateDirectory( directory );

            tempFileName = Path.GetTempFileName();
            stream = new FileStream( tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read );
            XmlTextWriter writer = new XmlTextWriter( stream, Encoding.UTF8 );

            // The new name and DMS document are adopted before writing, so relative paths in
            // WriteDocumentsThread are computed against the destination folder. They are restored
            // when the save ends before the file is moved, or when check-in fails further down.
            if( !mFileName.Equals( pFileName, StringComparison.OrdinalIgnoreCase ) )
            {
               mFileName = pFileName;
               mDMSDocument = pDMSDocument;
            }

            writer.Formatting = Formatting.Indented;
            writer.Indentation = 2;
            writer.WriteStartDocument();
            writer.WriteStartElement( "MirilixRevuPageSet" );
            // Always written as 1.0, so a reload reads file names from the first child.
            mVersion = 1.0;
            writer.WriteAttributeString( "Version", mVersion.ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "PageSort", ( (int)mSortBy ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "PageSortType", ( (int)mSortType ).ToString( PDFUtil.NFI ) );
            writer.WriteStartElement( "AddendumKey" );
            // Auto mode saves the shared auto filter as the key, while WildcardFilter always holds
            // the user's key.
            string addendumKey = mRevisionFilter == RevisionFilter.Auto ? mAutoRevisionFilter : mAddendumKey;
            writer.WriteCData( addendumKey );
            writer.WriteEndElement();
            writer.WriteStartElement( "WildcardFilter" );
            writer.WriteCData( mAddendumKey );
            writer.WriteEndElement();
            writer.WriteElementString( "AddendumField", ( (int)mAddendumField ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "CategoryType", ( (int)mCategoryType ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "PreviousRevisionAction", ( (int)mPreviousRevisionAction ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "AddendumAction", ( (int)mAddendumAction ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "RevisionFilter", ( (int)mRevisionFilter ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "UseRelativePaths", ( mUseRelativePaths ? 1 : 0 ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "CopyMarkups", ( mCopyMarkups ? 1 : 0 ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "UnflattenMarkups", ( mUnflattenMarkups ? 1 : 0 ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "FlattenMarkups", ( mFlattenMarkups ? 1 : 0 ).ToString( PDFUtil.NFI ) );
            writer.WriteElementString( "StampPrevious", ( mStampPrevious ? 1 : 0 ).ToString( PDFUtil.NFI ) );

            if( mFolders != null && mFolders.Count > 0 )
            {
               foreach( string folder in mFolders )
               {
                  writer.WriteStartElement( "Folder" );
                  writer.WriteCData( folder );
                  writer.WriteEndElement();
               }
            }

            if( mPageSetDocuments != null && mPageSetDocuments.Count > 0 )
            {
               mXmlWriter = writer;
               WriteDocumentsAsXML();
            }

            // A cancelled document write returns before the writer is closed. The temp file is
            // deleted below, and the existing set file is not touched.
            if( mWriteDocumentsAsXMLCancelled )
               return false;

            if( mBatchSearchData != null )
               mBatchSearchData.WriteXml( writer );

            WriteCategoryStates( writer );
            WriteCategoryTable( writer );
            WriteTagFields( _tagFieldManager, writer );
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();

            string destinationFileName = pFileName;
            if( mDMSDocument != null && pCheckInAction != null && !mDMSDocument.LocalFileName.Equals( destinationFileName, StringComparison.OrdinalIgnoreCase ) )
            {
               destinationFileName = mDMSDocument.LocalFileName;
               mFileName = destinationFileName;
            }

            // A read-only target gets one check-out attempt; still read-only after it, the save
            // stops with an error.
            if( File.Exists( destinationFileName ) )
            {
               FileInfo fileInfo = new FileInfo( destinationFileName );
               if( fileInfo.IsReadOnly )
               {
                  if( !CheckOutForEdit() )
                     return false;

                  fileInfo = new FileInfo( destinationFileName );
                  if( fileInfo.IsReadOnly )
                  {
                     Redline.Core.DoErrorMessage( Resources.ErrMsgBEXCouldNotBeSaved + " '" + destinationFileName + "' " + Resources.MsgIsReadOnly );
                     return false;
                  }
               }
               // Deleted first because File.Move does not overwrite an existing file.
               File.Delete( destinationFileName );
            }

            File.Move( tempFileName, destinationFileName );
            moved = true;

            if( mDMSDocument != null && pCheckInAction != null && !pCheckInAction() )
            {
               mFileName = oldFileName;
               mDMSDocument = oldDMSDocument;
               return false;
            }

            mDirty = false;
            if( !string.IsNullOrEmpty( destinationFileName ) )
               Redline.Core.DoPageSetSaved( this );
            return true;
         }
         catch( Exception e )
         {
            Redline.Core.DoErrorMessage( e.Message );
            PDFUtil.Report.Err( e );
            return false;
         }
         finally
         {
            // On the normal path the writer has already closed the stream; closing it again has no
            // effect.
            if( stream != null )
               stream.Close();
            if( !moved )
            {
               mFileName = oldFileName;
               mDMSDocument = oldDMSDocument;
               try
               {
                  if( tempFileName != null && File.Exists( tempFileName ) )
                     File.Delete( tempFileName );
               }
               catch
               {
               }
            }
            // The checksum snapshot is taken for whatever name the set holds after the save or the
            // restore.
            mFileCRCInfo = new FileCRCInfo( mFileName, false );
         }
      }

      /// <summary>
      /// A server set file that can be checked in counts as unsaved even without changes.
      /// </summary>
      public bool IsDirty()
      {
         if( mDMSDocument != null && mDMSDocument.CanCheckIn( false ) )
            return true;
         return mDirty;
      }

      public bool Dirty
      {
         get { return mDirty; }
         set { mDirty = value; }
      }

      public int DocumentCount
      {
         get { return mPageSetDocuments.Count; }
      }

      public PageSortBy SortBy
      {
         get { return mSortBy; }
         set
         {
            if( mSortBy != value )
            {
               mSortBy = value;
               mDirty = true;
            }
         }
      }

      public PageSortType SortType
      {
         get { return mSortType; }
         set
         {
            if( mSortType != value )
            {
               mSortType = value;
               mDirty = true;
            }
         }
      }

      public string WildcardFilter
      {
         get
         {
            // In Wildcard mode the key itself, otherwise the filter read from the file.
            string filter = mRevisionFilter == RevisionFilter.Wildcard ? mAddendumKey : mWildcardFilter;
            return filter;
         }
      }

      public string AddendumKey
      {
         get { return mAddendumKey; }
         set
         {
            // An already dirty set reapplies the key even when it is the same.
            if( mAddendumKey != value || mDirty )
            {
               mAddendumKey = value;
               UpdateMemberKey();
               mDirty = true;
            }
         }
      }

      public AddendumFieldType AddendumField
      {
         get { return mAddendumField; }
         set
         {
            if( mAddendumField != value )
            {
               mAddendumField = value;
               mDirty = true;
            }
         }
      }

      public PreviousRevisionAction PreviousRevisionActionValue
      {
         get
         {
            // Default is resolved from preferences on each read; the property below exposes the
            // stored value.
            if( mPreviousRevisionAction == PreviousRevisionAction.Default )
               return (PreviousRevisionAction)WinPreferences.Keg.PageSetDefaultPreviousRevisionAction;
            return mPreviousRevisionAction;
         }
      }

      public PreviousRevisionAction PreviousRevisionActionValueWDefualt
      {
         get { return mPreviousRevisionAction; }
         set
         {
            if( mPreviousRevisionAction != value )
            {
               mPreviousRevisionAction = value;
               mDirty = true;
            }
         }
      }

      public AddendumAction AddendumActionValue
      {
         get
         {
            // Default is resolved from preferences on each read, as for
            // PreviousRevisionActionValue.
            if( mAddendumAction == AddendumAction.Default )
               return (AddendumAction)WinPreferences.Keg.PageSetDefaultAddendumAction;
            return mAddendumAction;
         }
      }

      public AddendumAction AddendumActionValueWDefault
      {
         get { return mAddendumAction; }
         set
         {
            if( mAddendumAction != value )
            {
               mAddendumAction = value;
               mDirty = true;
            }
         }
      }

      public RevisionFilter RevisionFilterValue
      {
         get { return mRevisionFilter; }
         set
         {
            if( mRevisionFilter != value )
            {
               mRevisionFilter = value;
               // Switching to Wildcard keeps the current matcher; it is rebuilt when AddendumKey
               // is set.
               if( value != RevisionFilter.Wildcard )
                  UpdateMemberKey();
               mDirty = true;
            }
         }
      }

      public bool CanBatchMatch
      {
         // Reports false after a cancelled add.
         get { return mCanBatchMatch && !FileAddCancelled; }
         set { mCanBatchMatch = value; }
      }

      public bool CanCloseDocuments
      {
         get { return mCanCloseDocuments; }
         set
         {
            // Turning closing off always works; turning it on needs the close-files preference.
            if( WinPreferences.Keg.PageSetDefaultCloseFiles || !value )
               mCanCloseDocuments = value;
         }
      }

      /// <summary>
      /// Whether a document of the set is being activated by the set itself.
      /// </summary>
      public bool CanCloseDocumentsOnActivate { get; private set; }

      /// <summary>
      /// After files are added: marks the set dirty, lays out with documents kept open and batch
      /// matching on unless the revision filter is Off, then raises the update. When markups are
      /// copied or previous pages stamped, the batch match type reads SlipSheet during that update
      /// and is restored afterwards.
      /// </summary>
      private void OnFilesAdded()
      {
         mDirty = true;
         bool canCloseDocuments = CanCloseDocuments;
         CanCloseDocuments = false;
         CanBatchMatch = mRevisionFilter != RevisionFilter.Off;
         UpdateThumbnailLayout( false );
         SetsBatchMatchType batchMatchType = m_eBatchMatchType;
         if( CopyMarkups || StampPrevious )
            m_eBatchMatchType = SetsBatchMatchType.SlipSheet;
         Redline.Core.DoPageSetUpdate( this );
         if( CopyMarkups || StampPrevious )
            m_eBatchMatchType = batchMatchType;
         CanBatchMatch = false;
         CanCloseDocuments = canCloseDocuments;
      }

      /// <summary>
      /// Adds files by name: the set file is checked out first when needed, then AddFilesThread
      /// opens them under a progress dialog. Returns true only when the dialog was not cancelled,
      /// after OnFilesAdded has laid out the set.
      /// </summary>
      public bool AddFiles( string[] pFileNames )
      {
         try
         {
            if( !CheckOutForEdit() )
               return false;

            mAddedFiles = pFileNames;
            mProgressDialog = new DialogProgress();
            mProgressDialog.Abortable = false;
            mProgressDialog.ShowCancel = true;
            mAddFilesCancelled = false;
            mProgressDialog.OnProgressProcess += AddFilesThread;
            mProgressDialog.OnProgressCancel += AddFilesCancel;
            mProgressDialog.OnProgressClose += AddFilesClose;
            mProgressDialog.ShowDialog( Redline.Core.ParentWindow );
            mProgressDialog.Dispose();
            mProgressDialog = null;

            if( !mAddFilesCancelled )
            {
               OnFilesAdded();
               return true;
            }
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
         return false;
      }

      private void AddFilesClose( DialogProgress pDialog )
      {
      }

      private void AddFilesCancel( DialogProgress pDialog )
      {
         mAddFilesCancelled = true;
      }

      /// <summary>
      /// Resolves the names in one DMS call and creates a PageSetDocument per new name, taking its
      /// category from the data set (Auto) or mCategory (Manual). Names already in the set are
      /// skipped, with a warning only when a single file was added. A file format error is reported
      /// and skips that file. Cancelling closes the documents opened by this call and restores the
      /// previous list and dirty flag.
      /// </summary>
      private void AddFilesThread( DialogProgress pDialog )
      {
         try
         {
            if( mAddedFiles != null )
            {
               bool forceDownload;
               HashSet<string> previousDirectories = new HashSet<string>();
               List<string> fileNames = new List<string>( mAddedFiles );
               List<string> resolvedFileNames;
               bool wasDirty = mDirty;
               List<PageSetDocument> pageSetDocumentsBackup = GetPageSetDocuments();
               mProgressDialog.Message = Resources.StrRequestionInformationFromServer;
               Redline.Core.DMSManager.SetListCachingFlag( true );
               Redline.Core.DMSManager.OpenMultipleDMSDocuments( fileNames, out resolvedFileNames, out forceDownload, false, false, true, true );
               int curFile = 0;

               foreach( string fileName in resolvedFileNames )
               {
                  if( mAddFilesCancelled )
                     break;

                  try
                  {
                     mProgressDialog.Progress = (float)( ++curFile ) / (float)mAddedFiles.Length;
                     if( ContainsFile( fileName ) )
                     {
                        if( resolvedFileNames.Count == 1 )
                        {
                           StringBuilder sb = new StringBuilder();
                           sb.AppendFormat( Resources.StrTheFileIsAlreadyInList, Path.GetFileName( fileName ) );
                           DialogMessage message = new DialogMessage( DialogMessage.DialogMessageEnum.Warn, sb.ToString() );
                           message.ShowDialog();
                        }
                        continue;
                     }

                     mProgressDialog.Message = string.Format( "{0} {1}...", Resources.StrOpening, Path.GetFileName( fileName ) );
                     int categoryIndex = -1;
                     string category = string.Empty;
                     if( mCategoryType == CategoryType.Auto )
                     {
                        DataSet categoryDataSet = GetCategoryDataSet();
                        PageSetUtilities.GetCategoryAndIndex( fileName, categoryDataSet, out category, out categoryIndex );
                     }
                     else if( mCategoryType == CategoryType.Manual )
                     {
                        category = mCategory;
                     }

                     string directory = Redline.Core.DMSManager.GetDirectory( fileName );
                     // Only the first file from each directory passes false to Create.
                     bool knownDirectory = previousDirectories.Contains( directory );
                     PageSetDocument pageSetDocument = PageSetDocument.Create( this, fileName, knownDirectory, category );
                     if( pageSetDocument != null )
                     {
                        if( !knownDirectory )
                           previousDirectories.Add( directory );
                        mPageSetDocuments.Add( pageSetDocument );
                     }
                  }
                  catch( PDFFileFormateException e )
                  {
                     PDFUtil.Report.Err( e );
                     Redline.Core.DoErrorMessage( e.Message );
                  }
               }

               if( mAddFilesCancelled )
               {
                  foreach( PageSetDocument psd in mPageSetDocuments )
                  {
                     if( !pageSetDocumentsBackup.Contains( psd ) )
                        psd.Close( true );
                  }
                  mPageSetDocuments = pageSetDocumentsBackup;
                  mDirty = wasDirty;
               }
            }
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
         finally
         {
            Redline.Core.DMSManager.ClearMultipleDMSDocInformationCache();
            Redline.Core.DMSManager.SetListCachingFlag( false );
         }
      }

      /// <summary>
      /// Same as the name-based overload, for documents already opened on a server.
      /// </summary>
      public bool AddFiles( List<ADMSDocument> pDMSDocuments )
      {
         try
         {
            if( !CheckOutForEdit() )
               return false;

            mAddedDMSDocuments = pDMSDocuments;
            mProgressDialog = new DialogProgress();
            mProgressDialog.Abortable = false;
            mProgressDialog.ShowCancel = true;
            mAddFilesCancelled = false;
            mProgressDialog.OnProgressProcess += AddDMSFilesThread;
            mProgressDialog.OnProgressCancel += AddDMSFilesCancel;
            mProgressDialog.OnProgressClose += AddDMSFilesClose;
            mProgressDialog.ShowDialog( Redline.Core.ParentWindow );
            mProgressDialog.Dispose();
            mProgressDialog = null;

            if( !mAddFilesCancelled )
            {
               OnFilesAdded();
               return true;
            }
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
         return false;
      }

      private void AddDMSFilesClose( DialogProgress pDialog )
      {
      }

      private void AddDMSFilesCancel( DialogProgress pDialog )
      {
         mAddFilesCancelled = true;
      }

      /// <summary>
      /// Creates a set document per DMS document not yet in the set, compared by remote path. In
      /// Auto mode the category comes from the file name alone; Manual mode assigns no category
      /// here. Cancelling restores the list as AddFilesThread does; the DMS list cache is not
      /// touched.
      /// </summary>
      private void AddDMSFilesThread( DialogProgress pDialog )
      {
         try
         {
            bool wasDirty = mDirty;
            List<PageSetDocument> pageSetDocumentsBackup = GetPageSetDocuments();
            int curFile = 0;

            foreach( ADMSDocument dmsDocument in mAddedDMSDocuments )
            {
               if( mAddFilesCancelled )
                  break;

               try
               {
                  mProgressDialog.Progress = (float)( ++curFile ) / (float)mAddedDMSDocuments.Count;
                  if( ContainsFile( dmsDocument.RemoteFilePath ) )
                  {
                     if( mAddedDMSDocuments.Count == 1 )
                     {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat( Resources.StrTheFileIsAlreadyInList, Path.GetFileName( dmsDocument.RemoteFilePath ) );
                        DialogMessage message = new DialogMessage( DialogMessage.DialogMessageEnum.Warn, sb.ToString() );
                        message.ShowDialog();
                     }
                     continue;
                  }

                  mProgressDialog.Message = string.Format( "{0} {1}...", Resources.StrOpening, Path.GetFileName( dmsDocument.RemoteFilePath ) );
                  PageSetDocument pageSetDocument = PageSetDocument.Create( this, dmsDocument );
                  if( pageSetDocument != null )
                  {
                     if( mCategoryType == CategoryType.Auto )
                     {
                        DataSet categoryDataSet = GetCategoryDataSet();
                        int categoryIndex = -1;
                        string category = string.Empty;
                        PageSetUtilities.GetCategoryAndIndex( dmsDocument.FileNameOnly, categoryDataSet, out category, out categoryIndex );
                        pageSetDocument.UpdateCategory( category );
                     }
                     mPageSetDocuments.Add( pageSetDocument );
                  }
               }
               catch( PDFFileFormateException e )
               {
                  PDFUtil.Report.Err( e );
                  Redline.Core.DoErrorMessage( e.Message );
               }
            }

            if( mAddFilesCancelled )
            {
               foreach( PageSetDocument psd in mPageSetDocuments )
               {
                  if( !pageSetDocumentsBackup.Contains( psd ) )
                     psd.Close( true );
               }
               mPageSetDocuments = pageSetDocumentsBackup;
               mDirty = wasDirty;
            }
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
      }

      /// <summary>
      /// Removes and closes the named documents, matching case-insensitively, then always marks the
      /// set dirty, lays it out and refreshes the view, even when none matched. Returns whether any
      /// was removed.
      /// </summary>
      internal bool RemoveFiles( List<string> pFileNames )
      {
         bool result = false;
         foreach( string fileName in pFileNames )
         {
            PageSetDocument psd = GetPageSetDocumentFromFileName( fileName );
            if( psd != null )
            {
               mPageSetDocuments.Remove( psd );
               psd.Close( true );
               result = true;
            }
         }

         mDirty = true;
         UpdateThumbnailLayout( false );
         mPageSetView.RefreshDisplay( true );
         mPageSetView.Invalidate();
         Redline.Core.DoPageSetUpdate( this );
         return result;
      }

      private PageSetDocument GetPageSetDocumentFromFileName( string pFileName )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( string.Compare( psd.FileName, pFileName, StringComparison.OrdinalIgnoreCase ) == 0 )
               return psd;
         }
         return null;
      }

      public string DisplayFileName
      {
         get
         {
            // A set with no file shows the default name with the set extension.
            if( string.IsNullOrEmpty( mFileName ) )
               return Resources.StrPageSetNewFileName + Resources.StrPageSetFileExt;
            return Path.GetFileName( mFileName );
         }
      }

      /// <summary>
      /// Bottom of the lowest header or visible thumbnail; 0 for a null or empty list.
      /// </summary>
      private int GetTotalHeight( List<PageSetItem> pPageSetItems )
      {
         if( pPageSetItems == null || pPageSetItems.Count == 0 )
            return 0;

         int height = 0;
         foreach( PageSetItem psi in pPageSetItems )
         {
            if( psi.IsCategoryItem() )
            {
               if( psi.SelectionBox.Bottom > height )
                  height = psi.SelectionBox.Bottom;
            }
            else if( psi.m_bIsVisible )
            {
               if( psi.ThumbnailBox.Bottom > height )
                  height = psi.ThumbnailBox.Bottom;
            }
         }
         return height;
      }

      public int TotalHeight
      {
         get { return GetTotalHeight( mPageSetList ); }
      }

      /// <summary>
      /// Draws every visible item except stacked revisions. An item that reports itself dirty stops
      /// drawing, marks the set dirty and makes the call return false. After a full draw with no
      /// background work or editing, documents with nothing on screen are closed when closing is
      /// allowed.
      /// </summary>
      internal bool Draw( PaintEventArgs pArgs, Font pFont, int pOffset )
      {
         bool completed = true;
         if( mPageSetList != null )
         {
            List<string> drawnFiles = new List<string>();
            for( int i = 0; i < mPageSetList.Count; i++ )
            {
               PageSetItem psi = mPageSetList[i];
               if( !psi.IsPreviousRevision || AddendumActionValue != AddendumAction.Stack )
               {
                  if( psi.m_bIsVisible )
                  {
                     bool drawn = psi.Draw( pArgs, pFont, pOffset, mCursorItemIndex == i, ShowPageThumbnails );
                     if( psi.IsDirty )
                     {
                        mDirty = true;
                        completed = false;
                        break;
                     }

                     if( drawn && !psi.IsCategoryItem() )
                        AddVisibleDocumentFiles( psi, drawnFiles );
                  }
               }
            }

            if( completed && mDownloadThread == null && mUpdatingFilesThread == null && !m_bIsEditing && mCanCloseDocuments )
            {
               foreach( PageSetDocument psd in mPageSetDocuments )
               {
                  // Names are compared in lower case, the form AddDocumentFile stores.
                  if( !drawnFiles.Contains( psd.FileName.ToLower() ) )
                     psd.Close( false );
               }
            }
         }
         return completed;
      }

      private void AddDocumentFile( PageSetItem pPageSetItem, List<string> pFileNames )
      {
         string fileName = pPageSetItem.DocumentFileName.ToLower();
         if( !pFileNames.Contains( fileName ) )
            pFileNames.Add( fileName );
      }

      /// <summary>
      /// Records the item's file and the files of the visible items in its stack; stack documents
      /// are opened here with the cache flag cleared.
      /// </summary>
      private void AddVisibleDocumentFiles( PageSetItem pPageSetItem, List<string> pFileNames )
      {
         AddDocumentFile( pPageSetItem, pFileNames );
         if( pPageSetItem.PageSetStack == null )
            return;

         foreach( PageSetItem stackItem in pPageSetItem.PageSetStack )
         {
            if( stackItem.m_bIsVisible )
            {
               PageSetDocument psd = GetPageSetDocument( stackItem.DocumentFileName );
               if( psd != null )
               {
                  psd.m_bIsCached = false;
                  stackItem.GetDocument( true, false, Int32.MaxValue );
                  AddDocumentFile( stackItem, pFileNames );
               }
            }
         }
      }

      internal Font GetFont()
      {
         return mPageSetView.Font;
      }

      internal bool HasItemAt( Point pPoint )
      {
         if( mPageSetList == null )
            return false;

         foreach( PageSetItem psi in mPageSetList )
         {
            if( psi.SelectionBox.Contains( pPoint ) )
               return true;
         }
         return false;
      }

      /// <summary>
      /// True when the point hits a stack arrow of an item; the arrow click is consumed there and
      /// the point is not also used for selection.
      /// </summary>
      internal bool HitPageSetItemAtPoint( Point pPoint )
      {
         if( mPageSetList == null )
            return false;

         foreach( PageSetItem psi in mPageSetList )
         {
            if( psi.HandleStackArrowClick( pPoint ) )
               return true;
         }
         return false;
      }

      /// <summary>
      /// Handles a click: the hit item keeps an existing selection when pKeepSelection is set;
      /// otherwise every item is asked to select at the point and the last one that returns an item
      /// wins. Shift selects the range from the anchor to the clicked item (clearing first unless
      /// Control is held) and leaves the cursor; other clicks move the cursor. The anchor becomes
      /// the clicked item, or -1 when nothing was hit.
      /// </summary>
      internal PageSetItem SelectItem( Point pPoint, bool pControl, bool pShift, bool pKeepSelection )
      {
         if( mPageSetList == null )
            return null;

         PageSetItem hitItem = null;
         PageSetItem selectedItem = null;
         foreach( PageSetItem psi in mPageSetList )
         {
            if( ( hitItem = psi.HitTest( pPoint ) ) != null )
               break;
         }

         if( hitItem != null && hitItem.Selected && pKeepSelection )
         {
            selectedItem = hitItem;
         }
         else
         {
            foreach( PageSetItem psi in mPageSetList )
            {
               PageSetItem item = psi.SelectAt( pPoint, pControl );
               if( item != null )
                  selectedItem = item;
            }
         }

         int selectedIndex = -1;
         if( selectedItem != null )
            selectedIndex = mPageSetList.IndexOf( selectedItem );

         if( pShift && mAnchorItemIndex != -1 && selectedIndex != -1 )
         {
            if( !pControl )
               ClearSelection();

            // Example: anchor 7 and a click at 3 select items 3 through 7, headers included.
            int first = Math.Min( selectedIndex, mAnchorItemIndex );
            int last = Math.Max( selectedIndex, mAnchorItemIndex );
            for( int i = first; i <= last; i++ )
               mPageSetList[i].Selected = true;
         }
         else
         {
            mCursorItemIndex = selectedIndex;
         }

         if( selectedItem != null )
            mAnchorItemIndex = mPageSetList.IndexOf( selectedItem );
         else
            mAnchorItemIndex = -1;

         return selectedItem;
      }

      /// <summary>
      /// Visible page item under the point, skipping headers and, in Stack mode, revisions.
      /// </summary>
      internal PageSetItem GetItemAt( Point pPoint )
      {
         if( mPageSetList == null )
            return null;

         foreach( PageSetItem psi in mPageSetList )
         {
            if( AddendumActionValue != AddendumAction.Stack || !psi.IsPreviousRevision )
            {
               if( psi.SelectionBox.Contains( pPoint ) && !psi.IsCategoryItem() && psi.m_bIsVisible )
                  return psi;
            }
         }
         return null;
      }

      /// <summary>
      /// Selected visible page items in list order.
      /// </summary>
      public List<PageSetItem> GetSelectedPageSetItems()
      {
         List<PageSetItem> items = new List<PageSetItem>();
         if( mPageSetList != null )
         {
            foreach( PageSetItem psi in mPageSetList )
            {
               if( psi.Selected && !psi.IsCategoryItem() && psi.m_bIsVisible )
                  items.Add( psi );
            }
         }
         return items;
      }

      internal int GetPageSetListCount()
      {
         if( mPageSetList == null )
            return 0;
         return mPageSetList.Count;
      }

      internal void SelectAll()
      {
         if( mPageSetList != null )
         {
            foreach( PageSetItem psi in mPageSetList )
            {
               if( !psi.IsCategoryItem() )
                  psi.Selected = true;
            }
         }
      }

      /// <summary>
      /// Selects every latest item and deselects every revision; headers keep their state.
      /// </summary>
      public void SelectLatesetRevisions()
      {
         if( mPageSetList != null )
         {
            foreach( PageSetItem psi in mPageSetList )
            {
               if( !psi.IsCategoryItem() )
                  psi.Selected = !psi.IsPreviousRevision;
            }
         }
      }

      internal void SelectPreviousRevisions()
      {
         if( mPageSetList != null )
         {
            foreach( PageSetItem psi in mPageSetList )
            {
               if( !psi.IsCategoryItem() )
                  psi.Selected = psi.IsPreviousRevision;
            }
         }
      }

      /// <summary>
      /// Returns true when any item was selected.
      /// </summary>
      internal bool ClearSelection()
      {
         bool changed = false;
         if( mPageSetList != null )
         {
            foreach( PageSetItem psi in mPageSetList )
            {
               if( psi.Selected )
               {
                  psi.Selected = false;
                  changed = true;
               }
            }
         }
         return changed;
      }

      /// <summary>
      /// Called on the UI thread by the background update once the pending item's file is cached.
      /// </summary>
      private void DelayedActivatePageSetItem()
      {
         if( mPendingActivatedPageSetItem != null )
         {
            ActivatePageSetItem( mPendingActivatedPageSetItem );
         }
      }

      /// <summary>
      /// Opens the item's document and page in the workspace. While the background update runs and
      /// the item's file is not cached yet, the item is stored as pending and false is returned;
      /// the update activates it later.
      /// </summary>
      public bool ActivatePageSetItem( PageSetItem pPageSetItem )
      {
         if( pPageSetItem == null )
            return false;

         if( mUpdatingFilesThread != null && !pPageSetItem.IsCategoryItem() && !mDocumentCache.Keys.Contains( pPageSetItem.DocumentFileName ) )
         {
            mPendingActivatedPageSetItem = pPageSetItem;
            return false;
         }
         else
         {
            mPendingActivatedPageSetItem = null;
         }

         bool success = false;

         if( mPageSetList != null )
         {
            DocumentContext current = Redline.Core.ActiveDocumentContext;
            success = ActivatePageSetItem( current, pPageSetItem );
         }

         return success;
      }

      /// <summary>
      /// Makes the item the only selection and the cursor; selecting a header marks the set dirty.
      /// </summary>
      private void SetPageSetSelection( PageSetItem pPageSetItem )
      {
         ClearSelection();
         pPageSetItem.Selected = true;

         if( pPageSetItem.IsCategoryItem() )
         {
            mDirty = true;
         }

         mPageSetView.Invalidate();
         mCursorItemIndex = mPageSetList.IndexOf( pPageSetItem );
      }

      /// <summary>
      /// Activates the item inside a document context: the given context is reused when it already
      /// shows the document, moving to the page and fitting it; otherwise the document's context is
      /// found or created and the method calls itself with it. mIgnoreSelection is raised for the
      /// whole call so the workspace's selection events do not move the set's cursor, and the view
      /// repaints once the outermost call ends.
      /// </summary>
      private bool ActivatePageSetItem( DocumentContext pCurrentDocumentContext, PageSetItem pPageSetItem )
      {
         bool success = false;
         try
         {
            ++mIgnoreSelection;
            if( pPageSetItem != null )
            {
               Document psiDocument = pPageSetItem.GetDocument( false, false, Int32.MaxValue );
               if( psiDocument == null && !pPageSetItem.IsCategoryItem() )
                  return false;

               DocumentContext psiDocumentContext;

               if( pPageSetItem.IsCategoryItem() )
               {
                  SetPageSetSelection( pPageSetItem );
                  success = true;
               }
               else
               {
                  if( pCurrentDocumentContext != null && psiDocument == pCurrentDocumentContext.Document )
                  {
                     if( pCurrentDocumentContext != Redline.Core.ActiveDocumentContext )
                     {
                        Redline.Core.ActivateDocumentContext( pCurrentDocumentContext, false );
                     }

                     if( pCurrentDocumentContext.ActivePage.Index != pPageSetItem.PageIndex )
                     {
                        pCurrentDocumentContext.SetPage( pPageSetItem.PageIndex, true );
                        pCurrentDocumentContext.DocumentCanvas.ZoomFit( ZoomFitEnu.Page, pCurrentDocumentContext );
                     }

                     SetPageSetSelection( pPageSetItem );
                  }
                  else
                  {
                     psiDocumentContext = Redline.Core.FindDocumentContext( psiDocument );

                     if( psiDocumentContext == null && !pPageSetItem.IsCategoryItem() )
                     {
                        if( psiDocument.DMSDocument != null )
                        {
                           ( psiDocument.DMSDocument as ADMSDocument ).RefreshCheckOutState();
                        }

                        try
                        {
                           // Raised only while the set's document is activated, so the workspace may
                           // replace a tab of the set with it.
                           CanCloseDocumentsOnActivate = true;
                           Redline.Core.Documents.ActivateNewDocument( psiDocument );
                        }
                        finally
                        {
                           CanCloseDocumentsOnActivate = false;
                        }
                        psiDocumentContext = Redline.Core.FindDocumentContext( psiDocument );
                        if( psiDocumentContext == null )
                        {
                           return false;
                        }
                     }

                     ActivatePageSetItem( psiDocumentContext, pPageSetItem );
                  }
               }
            }
            mPageSetView.SetLastActivatedPageSetItem( pPageSetItem );
         }
         finally
         {
            --mIgnoreSelection;
            if( mIgnoreSelection == 0 )
            {
               InvalidatePageSetView();
            }
         }

         return success;
      }

      /// <summary>
      /// Checks the set's server file out when it is available, else reports whether it can be
      /// edited; true for local sets. mUpdatedDocs is raised meanwhile.
      /// </summary>
      internal bool SaveAsDMS()
      {
         if( mDMSDocument != null )
         {
            try
            {
               mUpdatedDocs = true;
               if( mDMSDocument.IsAvailable( true ) )
               {
                  return mDMSDocument.AutomatedCheckout( -1 );
               }
               else
               {
                  return mDMSDocument.CanEdit( false );
               }
            }
            catch( Exception ex )
            {
               PDFUtil.Report.Err( ex );
               return false;
            }
            finally
            {
               mUpdatedDocs = false;
            }
         }
         return true;
      }

      /// <summary>
      /// Checks the set file in with no comment; false when check-in is not possible, true for
      /// local sets.
      /// </summary>
      internal bool DMSCheckinDocument()
      {
         if( mDMSDocument != null )
         {
            try
            {
               mUpdatedDocs = true;
               if( mDMSDocument.CanCheckIn( true ) )
               {
                  return mDMSDocument.AutomatedCheckin( -1, null );
               }
               else
               {
                  return false;
               }
            }
            catch( Exception ex )
            {
               PDFUtil.Report.Err( ex );
               return false;
            }
            finally
            {
               mUpdatedDocs = false;
            }
         }
         return true;
      }

      /// <summary>
      /// Undoes the set file's check-out unless working offline; true for local sets.
      /// </summary>
      internal bool DMSUndoCheckOut()
      {
         if( mDMSDocument != null )
         {
            try
            {
               mUpdatedDocs = true;
               if( mDMSDocument.CanCheckIn( true ) && !mDMSDocument.DMS.WorkingOffline )
               {
                  return mDMSDocument.UndoCheckOut();
               }
               else
               {
                  return false;
               }
            }
            catch( Exception ex )
            {
               PDFUtil.Report.Err( ex );
               return false;
            }
            finally
            {
               mUpdatedDocs = false;
            }
         }
         return true;
      }

      /// <summary>
      /// Fixed folder under the user's temp folder; it holds the previous-set file and the per-set
      /// folders.
      /// </summary>
      public string TempPathBase
      {
         get { return Path.Combine( Path.GetTempPath(), "Mirilix Software\\Revu\\Sets" ); }
      }

      /// <summary>
      /// Per-set folder of temporary copies, named from a hash of the set's folder, that folder's
      /// length and a hash of its file name, all in hex, so sets of the same name in different
      /// folders get different folders. Example: for a set in C:\Sets the middle part is 7; an
      /// unsaved set uses an empty folder, length 0. The folder is created on first use.
      /// </summary>
      public string TempPath
      {
         get
         {
            string basePath = Path.Combine( Path.GetTempPath(), "Mirilix Software\\Revu\\Sets" );

            string parentPath = string.IsNullOrEmpty( mFileName ) ? string.Empty : Path.GetDirectoryName( mFileName );
            string fileName = Path.GetFileNameWithoutExtension( mFileName );

            StringBuilder sb = new StringBuilder();  
            sb.Append( basePath );
            sb.Append( '\\' );
            sb.Append( StringUtil.GetHashCode( parentPath ).ToString( "X" ) );
            sb.Append( '-' );
            sb.Append( parentPath.Length.ToString( "X" ) );
            sb.Append( '-' );
            sb.Append( StringUtil.GetHashCode( fileName ).ToString( "X" ) );
            basePath = sb.ToString();

            if( !Directory.Exists( basePath ) )
            {
               Directory.CreateDirectory( basePath );
            }
            return basePath;
         }
      }

      /// <summary>
      /// Shifts the point by the scroll offset DY and updates hover state on every item, with no
      /// early exit; true when any item's UpdateMouseOver returns true.
      /// </summary>
      internal bool GetItemMouseInfo( Point p, int DY )
      {
         bool pShowLegacy = false;

         if( mPageSetList != null )
         {
            p.Offset( 0, DY );
            foreach( PageSetItem pageSetItem in mPageSetList )
            {
               pShowLegacy |= pageSetItem.UpdateMouseOver( p );
            }
         }

         return pShowLegacy;
      }

      internal bool HasSelectedCategory()
      {
         PageSetItem pageSetItem = CursorPageSetItem;
         return pageSetItem != null && pageSetItem.HasSelectedCategory();
      }

      internal bool HasUnselectedCategory()
      {
         PageSetItem pageSetItem = CursorPageSetItem;
         return pageSetItem != null && pageSetItem.HasUnselectedCategory();
      }

      internal int GetPosition( PageSetItem pPageSetItem )
      {
         if( mPageSetList != null )
         {
            return mPageSetList.IndexOf( pPageSetItem );
         }

         return -1;
      }

      /// <summary>
      /// Activating an item resets the selection to it, so every selected item is selected again
      /// afterwards.
      /// </summary>
      internal void SelectVisible()
      {
         List<PageSetItem> selectedvisibledocs = GetSelectedPageSetItems();
         foreach( PageSetItem pageSetItem in selectedvisibledocs )
         {
            ActivatePageSetItem( pageSetItem );
         }

         foreach( PageSetItem pageSetItem in selectedvisibledocs )
         {
            pageSetItem.Selected = true;
         }
      }

      /// <summary>
      /// Sorts documents by category index, then by file name, so the background update visits them
      /// category by category; sets without categories keep their order.
      /// </summary>
      private void UpdatePageSetList()
      {
         if (mCategoryType == CategoryType.None)
         {
            return;
         }

         mPageSetDocuments.Sort( new Comparison<PageSetDocument>( delegate( PageSetDocument doc1, PageSetDocument doc2 )
            {
               if( doc1.CategoryIndex < doc2.CategoryIndex )
               {
                  return -1;
               }

               else if( doc1.CategoryIndex > doc2.CategoryIndex )
               {
                  return 1;
               }

               return String.Compare( doc1.FileName, doc2.FileName );
            } ) );
      }

      /// <summary>
      /// Starts the background update once, only for sets with categories; while it runs
      /// unactivated documents are kept from closing until UpdateBlankLayoutCallback allows it
      /// again.
      /// </summary>
      internal void EnableBackgroundUpdate()
      {
         if( !mFileHasCategories )
            return;

         if( mUpdatingFilesThread == null )
         {
            Redline.Core.DMSManager.CanDocUnactivatedClosed = false;

            UpdatePageSetList();

            mUpdatingFilesThread = new Thread( UpdateFilesInBackground );
            mUpdatingFilesThread.IsBackground = true;
            mUpdatingFilesThread.Start();
         }
      }

      /// <summary>
      /// Requests a temp file check and starts the checker thread when none is registered; a
      /// running checker picks the request up at its next wake.
      /// </summary>
      internal void EnableTempFileCheck()
      {
         lock( mTempFilesLock )
         {
            mCheckingTempFiles = true;
            if( mCheckTempFilesThread == null )
            {
               mCheckTempFilesThread = new Thread( CheckTempFilesThread );
               mCheckTempFilesThread.IsBackground = true;
               mCheckTempFilesThread.Start();
            }
         }
      }

      /// <summary>
      /// Drops cached thumbnails for the downloaded file's items and lays out again without
      /// progress.
      /// </summary>
      internal void FileDownloaded( string pFileName )
      {
         try
         {
            if( mPageSetList != null )
            {
               for( int i = 0; i < mPageSetList.Count; i++ )
               {
                  if( pFileName.Equals( mPageSetList[i].DocumentFileName, StringComparison.OrdinalIgnoreCase ) )
                  {
                     mPageSetList[i].ImageCache.ClearContents( true );
                  }
               }
               UpdateThumbnailLayout( false );
            }
         }
         catch( Exception e )
         {
            PDFUtil.Report.Err( e );
         }
      }

      /// <summary>
      /// Every 5 seconds, while not editing, checks the temp files of all documents when a check
      /// was requested. It keeps going while any document reports work pending or a new request
      /// arrives, and otherwise ends, clearing its thread field. It returns at once when it is no
      /// longer the registered thread or no request is set, which is how Close stops it. An
      /// exception requests another check.
      /// </summary>
      private void CheckTempFilesThread()
      {
         while( !m_bIsEditing )
         {
            try
            {
               Thread.Sleep( 5000 );
               lock( mTempFilesLock )
               {
                  if( !mCheckingTempFiles || mCheckTempFilesThread != Thread.CurrentThread )
                     return;
                  mCheckingTempFiles = false;
               }
               bool pending = false;
               // A copy, so the list may change on the UI thread during the checks.
               List<PageSetDocument> pageSetDocuments = GetPageSetDocuments();
               for( int i = 0; i < pageSetDocuments.Count; i++ )
               {
                  pending |= pageSetDocuments[i].CheckTempFile();
               }

               lock( mTempFilesLock )
               {
                  if( mCheckTempFilesThread != Thread.CurrentThread )
                     return;
                  if( pending )
                     mCheckingTempFiles = true;
                  else if( !mCheckingTempFiles )
                  {
                     mCheckTempFilesThread = null;
                     return;
                  }
               }
            }
            catch( Exception e )
            {
               PDFUtil.Report.Err( e );
               lock( mTempFilesLock )
               {
                  if( mCheckTempFilesThread == Thread.CurrentThread )
                     mCheckingTempFiles = true;
               }
            }
         }
         lock( mTempFilesLock )
         {
            if( mCheckTempFilesThread == Thread.CurrentThread )
               mCheckTempFilesThread = null;
         }
      }

      /// <summary>
      /// Builds per-document page ranges from the selected items, or from all items when nothing is
      /// selected or the only selection is the active page. Hidden previous revisions, headers and
      /// invisible items are left out. A new range starts whenever the document changes, so A0, A1,
      /// B0, A2 gives A [0,1], B [0] and A [2]. Closing of documents is turned off from here on.
      /// </summary>
      public List<PageRangeDocItem> GetPageRangeDocItems( bool pAllowTempDocument )
      {
         mCanCloseDocuments = false;
         List<PageRangeDocItem> docItems = new List<PageRangeDocItem>();
         List<PageSetItem> pageSetItems = GetSelectedPageSetItems();
         DocumentContext dc = Redline.Core.ActiveDocumentContext;
         if( pageSetItems == null || pageSetItems.Count == 0 ||
             pageSetItems.Count == 1 && dc != null && pageSetItems[0].GetDocument( true, false, Int32.MaxValue ) == dc.Document && pageSetItems[0].PageIndex == dc.ActivePageIndex )
         {
            pageSetItems = mPageSetList;
         }

         Document currentDocument = null;
         List<int> pageIndices = null;
         if( pageSetItems != null )
         {
            foreach( PageSetItem psi in pageSetItems )
            {
               if( !psi.IsPreviousRevision || PreviousRevisionActionValue != PreviousRevisionAction.Hide )
               {
                  if( !psi.IsCategoryItem() && psi.m_bIsVisible )
                  {
                     PageSetDocument psd = GetPageSetDocument( psi.DocumentFileName );
                     if( psd != null )
                        psd.m_bIsCached = false;

                     Document document = psi.GetDocument( pAllowTempDocument, false, Int32.MaxValue );
                     if( currentDocument != document )
                     {
                        if( currentDocument != null )
                           docItems.Add( new PageRangeDocItem( currentDocument, pageIndices, -1 ) );
                        currentDocument = document;
                        pageIndices = new List<int>();
                     }

                     if( pageIndices != null )
                        pageIndices.Add( psi.PageIndex );
                  }
               }
            }
         }

         if( currentDocument != null && pageIndices != null )
            docItems.Add( new PageRangeDocItem( currentDocument, pageIndices, -1 ) );

         return docItems;
      }

      /// <summary>
      /// Latest page items, without headers.
      /// </summary>
      public List<PageSetItem> GetLatestRevisionsPageSetItems( bool pAllowTempDocument )
      {
         List<PageSetItem> items = new List<PageSetItem>();
         if( mPageSetList != null )
         {
            items.AddRange( mPageSetList.Where( psi => !psi.IsCategoryItem() && !psi.IsPreviousRevision ) );
         }
         return items;
      }

      /// <summary>
      /// The key defaults to the file name; false when there is no matcher.
      /// </summary>
      public bool MatchToKey( PageSetItem pPageSetItem, out string pKey )
      {
         pKey = pPageSetItem.DocumentFileName;
         if( mAddendumKeyMatcher == null )
            return false;
         return mAddendumKeyMatcher.MatchToKey( mSortBy, mAddendumField, pPageSetItem, out pKey );
      }

      /// <summary>
      /// Name in the form it would be saved: relative to the set's URI for server files of a set on
      /// a hyperlink DMS, relative to the set file's folder for local sets, and unchanged for an
      /// unsaved set or when no rule applies.
      /// </summary>
      internal string GetRelativeFileName( string pFileName )
      {
         if( !string.IsNullOrEmpty( mFileName ) )
         {
            if( Redline.Core.DMSManager.IsADMS( pFileName ) && !DMSManager.IsProjectWise( pFileName ) )
            {
               if( mDMSDocument != null && mDMSDocument.DMS.HyperlinkMode != DMSHyperlinkMode.None )
               {
                  Uri baseUri = new Uri( DMSManager.GetURI( mDMSDocument.RemoteFilePath ) );
                  Uri relativeUri = baseUri.MakeRelativeUri( new Uri( DMSManager.GetURI( pFileName ) ) );
                  pFileName = WebUtil.BBUrlDecode( relativeUri.ToString() );
               }
            }
            else if( mDMSDocument == null )
            {
               try
               {
                  string directory = Path.GetDirectoryName( mFileName );
                  pFileName = Win32Util.GetRelativePath( directory, pFileName );
               }
               catch
               {
               }
            }
         }
         return pFileName;
      }

      /// <summary>
      /// Copy of the list, so callers may change it and it can serve as a restore backup.
      /// </summary>
      public List<PageSetDocument> GetPageSetDocuments()
      {
         if( mPageSetDocuments != null )
            return new List<PageSetDocument>( mPageSetDocuments );
         return new List<PageSetDocument>();
      }

      /// <summary>
      /// Opens every document with its cache flag cleared.
      /// </summary>
      public List<Document> GetDocuments( bool pAllowTemp )
      {
         List<Document> documents = new List<Document>();
         if( mPageSetDocuments != null )
         {
            foreach( PageSetDocument psd in mPageSetDocuments )
            {
               psd.m_bIsCached = false;
               documents.Add( psd.GetDocument( pAllowTemp, false, Int32.MaxValue ) );
            }
         }
         return documents;
      }

      internal List<string> GetSelectedFileNames()
      {
         List<string> fileNames = new List<string>();
         foreach( PageSetItem psi in GetSelectedPageSetItems() )
         {
            if( !fileNames.Contains( psi.DocumentFileName ) )
               fileNames.Add( psi.DocumentFileName );
         }
         return fileNames;
      }

      /// <summary>
      /// Stores a clone, so later changes by the caller do not reach the set.
      /// </summary>
      public void SetBatchSearchData( BatchSearchData pData )
      {
         mBatchSearchData = pData.Clone();
         mDirty = true;
      }

      public BatchSearchData GetBatchSearchData()
      {
         if( mBatchSearchData != null )
            return mBatchSearchData.Clone();
         return null;
      }

      internal bool IsFileName( string pFileName )
      {
         return mFileName.Equals( pFileName, StringComparison.OrdinalIgnoreCase );
      }

      /// <summary>
      /// True while the given set file is being loaded (its progress dialog is up).
      /// </summary>
      internal bool LoadingSetFile( string pFileName )
      {
         return IsInProgress && IsFileName( pFileName );
      }

      internal bool IsDocumentCheckedOut( string pFileName )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( pFileName.Equals( psd.FileName, StringComparison.OrdinalIgnoreCase ) )
               return psd.IsCheckedOut();
         }
         return false;
      }

      /// <summary>
      /// Saves the dirty set without check-in when the given document is the set's own server file;
      /// ignored during the set's own DMS actions.
      /// </summary>
      public void CheckSaveDMS( ADMSDocument pDMSDocument )
      {
         if( !mDirty || mDMSDocument == null || pDMSDocument == null || mUpdatedDocs )
            return;

         if( string.Equals( mDMSDocument.RemoteFilePath, pDMSDocument.RemoteFilePath ) )
            SaveAs( mFileName, mDMSDocument, null );
      }

      /// <summary>
      /// Refreshes the server state, then either reloads when allowed or only reports whether the
      /// checksum shows a change.
      /// </summary>
      public bool CheckForUpdateDMS( bool pAllowReload )
      {
         if( mDMSDocument != null )
            mDMSDocument.CheckForUpdate();

         if( pAllowReload )
            return CheckForUpdateDMS( mDMSDocument, false );

         return mFileCRCInfo != null && mFileCRCInfo.CheckUpdated( false );
      }

      /// <summary>
      /// Reloads the set from the server copy when the document is the set's own file and either
      /// the copy changed while there are no local changes, or an undo discards local changes. The
      /// checksum snapshot is carried across Close so the reload keeps it. Returns true when
      /// reloaded.
      /// </summary>
      public bool CheckForUpdateDMS( ADMSDocument pDMSDocument, bool pUndoAction )
      {
         if( mDMSDocument == null || pDMSDocument == null || mUpdatedDocs )
            return false;

         if( string.Equals( mDMSDocument.RemoteFilePath, pDMSDocument.RemoteFilePath ) )
         {
            if( ( mFileCRCInfo != null && mFileCRCInfo.CheckUpdated( true ) && !mDirty && !pUndoAction ) || ( mDirty && pUndoAction ) )
            {
               FileCRCInfo fileCRCInfo = mFileCRCInfo;
               Close();
               mDMSDocument = pDMSDocument;
               mFileCRCInfo = fileCRCInfo;
               LoadFile( pDMSDocument.LocalFileName );
               mDirty = false;
               if( !string.IsNullOrEmpty( mFileName ) )
                  Redline.Core.DoPageSetOpened( this );
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Closes the first checked-out document with this remote path and blocks reopening it until
      /// OnAfterUndoDMSCheckout.
      /// </summary>
      public void OnBeforeUndoDMSCheckout( ADMSDocument pDMSDocument )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( pDMSDocument.RemoteFilePath == psd.FileName && psd.IsCheckedOut() )
            {
               psd.Close( false );
               psd.CanOpen = false;
               break;
            }
         }
      }

      public void OnAfterUndoDMSCheckout( ADMSDocument pDMSDocument )
      {
         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            if( pDMSDocument.RemoteFilePath == psd.FileName )
            {
               psd.CanOpen = true;
               break;
            }
         }
      }

      /// <summary>
      /// For a server set that is not editable, checks for a newer copy and then checks the file
      /// out; shows an error and returns false when check-out fails. True for local or editable
      /// sets.
      /// </summary>
      internal bool CheckOutForEdit()
      {
         if( mDMSDocument != null && !mDMSDocument.CanEdit( false ) )
         {
            CheckForUpdateDMS( true );
            if( !SaveAsDMS() )
            {
               Redline.Core.DoErrorMessage( string.Format( Resources.StrCannotCheckOutFileForEdits, Path.GetFileName( mFileName ) ) );
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Loads the template's data set on first use when categories are on; stays null when no
      /// template is named.
      /// </summary>
      public DataSet GetCategoryDataSet()
      {
         if( mCategoryDataSet == null && mCategoryType != CategoryType.None )
         {
            string templateFile = PageSetUtilities.GetTemplateFileName( mCategoryTemplateFile );
            if( !string.IsNullOrEmpty( templateFile ) )
            {
               templateFile += ".xml";
               mCategoryDataSet = PageSetUtilities.XmlFileToDataSet( templateFile );
            }
         }
         return mCategoryDataSet;
      }

      public void BuildEmptyDataSet()
      {
         mCategoryDataSet = new DataSet();
         PageSetUtilities.BuildEmptyDataSet( mCategoryDataSet );
      }

      public bool HasCategoryDataSet()
      {
         return mCategoryDataSet != null;
      }

      /// <summary>
      /// The categories of the set's category data set, or null when the set has none.
      /// </summary>
      public List<string> GetSetCategoryValues()
      {
         if( mCategoryDataSet == null || mCategoryDataSet.Tables == null || mCategoryDataSet.Tables.Count == 0 )
            return null;
         return PageSetUtilities.CategoriesToList( mCategoryDataSet.Tables[ 0 ] );
      }

      public CategoryType GetCategoryType()
      {
         return mCategoryType;
      }

      public PageSetDocument GetPageSetDocument( int pIndex )
      {
         if( mPageSetDocuments.Count > pIndex )
            return mPageSetDocuments[pIndex];
         return null;
      }

      /// <summary>
      /// Keeps the current header list itself, not a copy, as the old states; does nothing with
      /// categories off.
      /// </summary>
      public void SaveCategoryStates()
      {
         if( mCategoryType != CategoryType.None )
            mOldCategoryStates = mCategoryStates;
      }

      /// <summary>
      /// For the first category, with no previous one, the item is its own left neighbour and isRow
      /// is false.
      /// </summary>
      private void UpdateBorderItems( PageSetItem pPageSetItemRight, PageSetItem pPageSetItemLeft, String category )
      {
         bool isRow = true;

         PageSetItem leftPageSetItem = pPageSetItemLeft;
         if( String.IsNullOrEmpty( category ) )
         {
            leftPageSetItem = pPageSetItemRight;
            isRow = false;
         }

         CategoryItem currentCategory = GetCategoryItem( pPageSetItemRight.Category, mCategoryStates );
         if( currentCategory != null )
         {
            CategoryItem previousCategory = GetCategoryItem( category, mCategoryStates );
            currentCategory.Update( leftPageSetItem, previousCategory, isRow );
         }
      }

      private void ClearCachedFlags()
      {
         if( mPageSetDocuments == null )
            return;

         foreach( PageSetDocument psd in mPageSetDocuments )
         {
            psd.m_bIsCached = false;
         }
      }

      /// <summary>
      /// Adds a name once; names are compared case-sensitively.
      /// </summary>
      public void AddBatchCheckinFile(string pFileName)
      {
         if (!mBatchCheckinFiles.Contains(pFileName))
         {
            mBatchCheckinFiles.Add(pFileName);
         }
      }

      public void RemoveBatchCheckinFile(string pFileName)
      {
         if (mBatchCheckinFiles.Contains(pFileName))
         {
            mBatchCheckinFiles.Remove(pFileName);
         }
      }

      public bool IsBatchCheckinFile(string pFileName)
      {
         return mBatchCheckinFiles.Contains(pFileName);
      }

      public bool FileHasCategories
      {
         get { return mFileHasCategories; }
      }

      /// <summary>
      /// Values are saved in the set file as integers, so renumbering changes how saved sets load;
      /// the same holds for the other enums read by LoadThread.
      /// </summary>
      public enum AddendumAction
      {
         Default = 0,
         Highlight = 1,
         Stack = 2,
      }

      /// <summary>
      /// Saved as an integer in the set file; renumbering changes how saved sets load.
      /// </summary>
      public enum AddendumFieldType
      {
         FileName = 0,
         PageLabel = 1,
         SheetNumberRevisionNumber = 2,
         Empty = 3,
      }

      public enum CategorizeBy
      {
         FileName = 0,
         TagDrawingNumber = 1,
      }

      /// <summary>
      /// Saved as an integer; a set file without this element loads as None.
      /// </summary>
      public enum CategoryType
      {
         None = 0,
         Manual = 1,
         Auto = 2,
      }

      private delegate void CheckTempFileCallback( PageSetDocument pPageSetDocument );

      private delegate void DelayedActivatePageSetItemCallback();

      /// <summary>
      /// Saved as an integer; a set file without PageSort loads as PageLabelOnly.
      /// </summary>
      public enum PageSortBy
      {
         PageLabelOnly = 0,
         FileNamePageLabel = 1,
         FileNamePageIndex = 2,
      }

      /// <summary>
      /// Saved as an integer; a set file without PageSortType loads as AlphaNumericDescending.
      /// </summary>
      public enum PageSortType
      {
         AlphaNumericDescending = 0,
         AlphaNumericAscending = 1,
         NumericDescending = 2,
         NumericAscending = 3,
      }

      /// <summary>
      /// Saved as an integer; Default is resolved from preferences by PreviousRevisionActionValue.
      /// </summary>
      public enum PreviousRevisionAction
      {
         Default = 0,
         Hide = 1,
         GrayOut = 2,
         CrossOut = 3,
         Show = 4,
      }

      /// <summary>
      /// Saved as an integer; a set file without RevisionFilter loads as Wildcard.
      /// </summary>
      public enum RevisionFilter
      {
         Auto = 0,
         Wildcard = 1,
         Off = 2,
      }

      public enum SetsBatchMatchType
      {
         CompareDocuments = 0,
         OverlayPages = 1,
         SlipSheet = 2,
         None = 3,
      }

      /// <summary>
      /// True while a batch match (slip sheet, overlay or compare) of this set's documents runs.
      /// </summary>
      public bool BatchMatchInProgress { get; set; }
   }   
}
