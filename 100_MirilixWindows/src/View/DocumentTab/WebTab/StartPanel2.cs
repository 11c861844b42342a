/*
 * Hosts the start page in an embedded browser and keeps the page's HTML and image files current.
 * The pages live in a writable folder under program data and are rebuilt from localized originals
 * under common files. LoadFiles first deletes cached pages that carry an outdated version marker
 * or were cached under a different UI language, then recopies the matching image sets, writes back
 * any missing pages, and navigates to the main page. The panel is the page's scripting object, so
 * script can read and write preferences and install stamps, toolsets and profiles. The navigation
 * handlers let the page's own files load and turn other link URLs into application commands, new
 * web tabs or document opens. Whether a recopy is needed comes from comparing the current UI
 * language with the language saved through the user-settings members.
 */
#region Using directives

using System;
using System.IO;
using System.IO.Compression;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions; // for replace string ignore case
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Net.Cache;
using System.Threading;

using Mirilix.Windows.Properties;
using Mirilix.Framework;
using Mirilix.Utilities.Redline;
using DradeZa;
using DradeZa.Util;
using static DradeZa.Documents;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Utilities;

using ICSharpCode.SharpZipLib.Zip;
using HelpUtil = Mirilix.Utilities.HelpUtil;
using LocalizationUtil = Mirilix.Utilities.LocalizationUtil;
using Win32Util = Mirilix.Utilities.Win32Util;

#endregion

namespace Mirilix.Windows.View.DocumentTab.WebTab
{
    using Redline = Mirilix.Framework.Redline;
  /// <summary>
  /// Shows the start page.
  /// </summary>
  [ComVisible(true)]
  [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
  public class StartPanel2 : WebPanel, IUserSettings
  {
    #region '  Private declarations '

    /// <summary>
    /// Static, so it is shared by every instance. While it is true, Reload calls LoadFiles even
    /// after the files are loaded. Reading UpdateHideStartPage sets it back to false.
    /// </summary>
    internal static bool UpdateWebPageProperties = false;
    // flags if we have already performed web page update

    private bool mDragOff;
    /// <summary>
    /// Set at the end of LoadFiles. Until then, Reload always loads, and LoadFiles runs its cleanup
    /// pass.
    /// </summary>
    private bool mFilesLoaded;
    /// <summary>
    /// Two-letter UI language read from the saved settings. A null value never equals the current
    /// language, so in international mode the first load treats every cached file as stale.
    /// </summary>
    private string m_sDefaultLanguage;
    /// <summary>
    /// Full path of the main start page inside the writable cache. Navigating treats this file name
    /// as the one page that may load without being cancelled.
    /// </summary>
    private string mStartPageReference;
    private string mDestination;
    /// <summary>
    /// The help paths below stay null if the help folder lookup fails. The script-called handlers
    /// check them with IsNullOrEmpty before use.
    /// </summary>
    internal string UserGuidePath;
    private string mQuickTips;
    private string mTutorialPath;
    private string m_sToolsetInstallPath;
    private string m_sProfileInstallPath;
    private string m_sStampInstallPath;
    private string sGoogleSearchString = "";
    /// <summary>
    /// Folder of the original, localized start page sources. Pages and images are read from here
    /// and copied into mDestination.
    /// </summary>
    private string mStartupReference = Path.Combine(PreferenceCan.COMMON_FILES_LOCATION, "StartPage");

    #endregion

    #region '  Constructors '

    /// <summary>
    /// Initializes a new instance of the <see cref="StartPanel2"/> class.
    /// </summary>
    /// <param name="pParentTab">The panel's parent.</param>
    public StartPanel2(ADocumentTab pParentTab) : base(pParentTab)
    {

      // Wires the panel's own DragDrop and DragEnter events before any of the browser setup below.
      InitializeComponent();
      // Makes this panel's public members callable from page script, which is why the class is
      // COM-visible.
      webBrowser.ObjectForScripting = this;

      // Stops browser keyboard shortcuts from acting on the start page.
      webBrowser.WebBrowserShortcutsEnabled = false;

      // set the destination of the start page html files, these will be re-created as necessary from the originals
      mDestination = Path.Combine(PreferenceCan.PROGRAMDATA_FILES_LOCATION, "StartPage");

      // The main page path is fixed here. LoadFiles later writes this file if it is missing and
      // then navigates to it.
      mStartPageReference = mDestination + "\\RevuStartPage.html";
      try
      {
        // Every help-relative path is set in one try block, so a failure leaves all of them null,
        // not just some.
        UserGuidePath = Path.Combine(HelpUtil.RevuHelpFolder, "Revu Feature Overview.pdf");
        mQuickTips = Path.Combine(HelpUtil.RevuHelpFolder, "quicktips.pdf");
        mTutorialPath = Path.Combine(HelpUtil.RevuHelpFolder, "Tutorials");
        m_sToolsetInstallPath = Path.Combine(HelpUtil.RevuHelpFolder, "Toolsets");
        m_sProfileInstallPath = Path.Combine(HelpUtil.RevuHelpFolder, "Profiles");
        m_sStampInstallPath = Path.Combine(HelpUtil.RevuHelpFolder, "Stamps");
      }

      catch (Exception exc)
      {
        PDFUtil.Report.Err("Cannot read Help folder path from registry.", exc);
      }

      // Makes sure the cache folder and its images subfolder exist, because the image copy step
      // writes into images without creating it. A failure here is only logged.
      try
      {
        if (!Directory.Exists(mDestination))
        {
          Directory.CreateDirectory(mDestination);
        }

        string imagesDirPath = Path.Combine(mDestination, "images");

        if (!Directory.Exists(imagesDirPath))
        {
          Directory.CreateDirectory(imagesDirPath);
        }
      }
      catch (Exception exc)
      {
        PDFUtil.Report.Err(exc);
      }

      // Registers the panel with the preference manager under the key StartPanel, but only when
      // the core object exists.
      if (Redline.Core != null)
      {
        Redline.Core.PreferenceManager.Register("StartPanel", this, true);
      }
    }


    /// <summary>
    /// pForDownload lets a load go ahead while the panel is hidden. On the first load, the stale
    /// pages are deleted before the missing ones are written back, so anything deleted is
    /// regenerated in the same pass.
    /// </summary>
    private void LoadFiles(bool pForDownload)
    {
      // A hidden panel is skipped unless the caller forces it, so it does no file work until it is
      // shown or forced.
      if (!Visible && !pForDownload)
      {
        // if this is not really a refresh ignore if not visible
        return;
      }

      // load start page
      if (!mFilesLoaded)
      {
        // Receives the cleanup result for files whose result is not used later.
        bool b;
        bool bCleanup = false;
        bool bTutorials = false;
        bool bVideos = false;
        bool bToolsets = false;
        bool bStamps = false;
        bool bProfiles = false;
        bool bResources = false;

        // first see if any files should be removed from the cache in order to really force a reload
        if (File.Exists(mStartPageReference))
        {
          // An outdated main page sets bCleanup, which forces the shared global images to be
          // recopied below.
          DeleteFileIfOutdated(mStartPageReference, 11, out bCleanup);
        }
        string sStartPageReferenceJavascript = Path.Combine(mDestination, "RevuStartPage" + ".js");
        if (File.Exists(sStartPageReferenceJavascript))
        {
          DeleteFileIfOutdated(sStartPageReferenceJavascript, 8, out b);
        }
        string sStartPageReferenceStylesheet = Path.Combine(mDestination, "RevuStartPage" + ".css");
        if (File.Exists(sStartPageReferenceStylesheet))
        {
          DeleteFileIfOutdated(sStartPageReferenceStylesheet, 4, out b);
        }
        string sStartPageBeginPath = Path.Combine(mDestination, "begin.html");
        if (File.Exists(sStartPageBeginPath))
        {
          // An outdated begin page sets bTutorials, which drives the recopy of both the begin
          // images and the tutorial button images.
          DeleteFileIfOutdated(sStartPageBeginPath, 6, out bTutorials);
        }
        string sStartPageTutorialsPath = Path.Combine(mDestination, "tutorials.html");
        if (File.Exists(sStartPageTutorialsPath))
        {
          // An outdated tutorials page sets bVideos, which forces the tutorial video thumbnails to
          // be recopied.
          DeleteFileIfOutdated(sStartPageTutorialsPath, 6, out bVideos);
        }
        string sStartPageToolsetsPath = Path.Combine(mDestination, "toolsets.html");
        if (File.Exists(sStartPageToolsetsPath))
        {
          DeleteFileIfOutdated(sStartPageToolsetsPath, 3, out bToolsets);
        }
        string sStartPageStampsPath = Path.Combine(mDestination, "stamps.html");
        if (File.Exists(sStartPageStampsPath))
        {
          DeleteFileIfOutdated(sStartPageStampsPath, 4, out bStamps);
        }
        string sStartPageProfilesPath = Path.Combine(mDestination, "profiles.html");
        if (File.Exists(sStartPageProfilesPath))
        {
          DeleteFileIfOutdated(sStartPageProfilesPath, 3, out bProfiles);
        }
        string sStartPageResourcesPath = Path.Combine(mDestination, "resources.html");
        if (File.Exists(sStartPageResourcesPath))
        {
          DeleteFileIfOutdated(sStartPageResourcesPath, 4, out bResources);
        }

        // The image copies run after every versioned check, so each flag is final by the time its
        // image set is handled. For example, begin.html without its version-6 marker gives
        // bTutorials true, so sStartPageImages and sStartPageTutorials are both recopied.
        CopyAllLocalizedFilesIfNecessary(sStartPageGlobalImages, bCleanup, false);
        CopyAllLocalizedFilesIfNecessary(sStartPageImages, bTutorials, false);
        // Passing true for the last argument makes this set skip copying entirely when the locale
        // is not international.
        CopyAllLocalizedFilesIfNecessary(sStartPageTutorials, bTutorials, true);
        CopyAllLocalizedFilesIfNecessary(sStartPageTutorialVideos, bVideos, false);
        CopyAllLocalizedFilesIfNecessary(sStartPageToolsets, bToolsets, false);
        CopyAllLocalizedFilesIfNecessary(sStartPageStamps, bStamps, false);
        CopyAllLocalizedFilesIfNecessary(sStartPageProfiles, bProfiles, false);
        CopyAllLocalizedFilesIfNecessary(sStartPageResources, bResources, false);

        string sStartPageDidYouKnow = mDestination + "\\" + "DidYouKnow" + ".html";
        if (File.Exists(sStartPageDidYouKnow))
        {
          // With -1 the method looks for the text "<!-- version: -1", so any of these pages
          // without that exact marker is deleted. None of these pages is among those written back
          // below.
          DeleteFileIfOutdated(sStartPageDidYouKnow, -1, out b);
        }
        string sStartPageDayHeader = mDestination + "\\" + "DidYouKnowHeader" + ".html";
        if (File.Exists(sStartPageDayHeader))
        {
          DeleteFileIfOutdated(sStartPageDayHeader, -1, out b);
        }
        string sStartPageDirectories = mDestination + "\\" + "Directories" + ".html";

        if (File.Exists(sStartPageDirectories))
        {
          DeleteFileIfOutdated(sStartPageDirectories, -1, out b);
        }
        string sStartPageHasUpdate = mDestination + "\\" + "Information" + ".html";
        if (File.Exists(sStartPageHasUpdate))
        {
          DeleteFileIfOutdated(sStartPageHasUpdate, -1, out b);
        }
        string sStartPageMain = mDestination + "\\" + "Main" + ".html";
        if (File.Exists(sStartPageMain))
        {
          DeleteFileIfOutdated(sStartPageMain, -1, out b);
        }
        string sStartPageLatestNews = mDestination + "\\" + "News" + ".html";
        if (File.Exists(sStartPageLatestNews))
        {
          DeleteFileIfOutdated(sStartPageLatestNews, -1, out b);
        }
        string sStartPageRecentFiles = mDestination + "\\" + "Recents" + ".html";
        if (File.Exists(sStartPageRecentFiles))
        {
          DeleteFileIfOutdated(sStartPageRecentFiles, -1, out b);
        }
        string sStartPageTabbedPanelsJavascript = mDestination + "\\" + "SpryTabbedPanels" + ".js";
        if (File.Exists(sStartPageTabbedPanelsJavascript))
        {
          DeleteFileIfOutdated(sStartPageTabbedPanelsJavascript, -1, out b);
        }
        string sStartPageTabbedPanelsStylesheet = mDestination + "\\" + "SpryTabbedPanels" + ".css";
        if (File.Exists(sStartPageTabbedPanelsStylesheet))
        {
          DeleteFileIfOutdated(sStartPageTabbedPanelsStylesheet, -1, out b);
        }
      }

      // write the start page files that are missing
      WriteFileIfMissing("RevuStartPage");
      // Each of these writes a page only when it is absent. A page that was deleted above, or
      // never created, is rebuilt from its localized source.
      WriteFileIfMissing("RevuStartPage", ".css");
      WriteFileIfMissing("RevuStartPage", ".js");
      WriteFileIfMissing("begin");
      WriteFileIfMissing("profiles");
      WriteFileIfMissing("resources");
      WriteFileIfMissing("stamps");
      WriteFileIfMissing("toolsets");
      WriteFileIfMissing("tutorials");

      // Force the display of the main page
      if (!m_bBrowserDisposed && !webBrowser.Disposing)
      {
        // The second argument false keeps the navigation in this browser instead of opening a new
        // window.
        webBrowser.Navigate(mStartPageReference, false);
      }

      // Set even when the panel returned early on an earlier call, because this line is reached
      // only after a full pass.
      mFilesLoaded = true;
    }

    /// <summary>
    /// Shorthand for the .html variant.
    /// </summary>
    private void WriteFileIfMissing(string sFileBaseName)
    {
      WriteFileIfMissing(sFileBaseName, ".html");
    }

    /// <summary>
    /// Leaves an existing file alone, so deleting it through DeleteFileIfOutdated is the only way
    /// to refresh it. An empty resource string writes nothing.
    /// </summary>
    private void WriteFileIfMissing(string sFileBaseName, string sExtension)
    {
      string sFileDestination = Path.Combine(mDestination, sFileBaseName + sExtension);
      if (!File.Exists(sFileDestination))
      {
        string sResource = GetResourceForFile(sFileBaseName, sExtension);
        if (sResource != string.Empty)
        {
          WriteStringToFile(sResource, sFileDestination);
        }
      }

    }

    /// <summary>
    /// Shorthand for the .html variant.
    /// </summary>
    private string GetResourceForFile(string sFileBaseName)
    {
      return GetResourceForFile(sFileBaseName, ".html");
    }

    /// <summary>
    /// Builds the path to the source under mStartupReference and reads it through the localization
    /// helper as UTF-8.
    /// </summary>
    private string GetResourceForFile(string sFileBaseName, string sExtension)
    {
      string sReturnValue = string.Empty;

      switch (sFileBaseName)
      {
        case "RevuStartPage":
          if (sExtension == ".html")
          {
            // The main page is the only base name whose .js and .css are served from this switch.
            // Any other base name always reads .html, whatever extension is asked for.
            return LocalizationUtil.ReadLocalizedFileToStringUTF8(mStartupReference + "\\RevuStartPage" + ".html");
          }
          else if (sExtension == ".js")
          {
            // Path.ChangeExtension turns "\RevuStartPage.html" into "\RevuStartPage.js" before the
            // source folder is prepended.
            return LocalizationUtil.ReadLocalizedFileToStringUTF8(mStartupReference + Path.ChangeExtension("\\RevuStartPage" + ".html", ".js"));
          }
          else // .css
          {
            // Any extension other than .html or .js falls into this branch and reads the .css
            // source.
            return LocalizationUtil.ReadLocalizedFileToStringUTF8(mStartupReference + Path.ChangeExtension("\\RevuStartPage" + ".html", ".css"));
          }

        case "begin":
          sReturnValue = LocalizationUtil.ReadLocalizedFileToStringUTF8(mStartupReference + "\\" + sFileBaseName + ".html");
          // When CreatePDFDialogs.StaplerExists is false, the exact create-button anchor is cut
          // from the begin page. This works only if the source markup matches the literal
          // character for character.
          if (!CreatePDFDialogs.StaplerExists)
          {
            sReturnValue = sReturnValue.Replace("<a class=\"buttons\" href=\"create\"><img src=\"images/begin_create.gif\" border=\"0\" /></a>", "");
          }
          return sReturnValue;
        default:
          return LocalizationUtil.ReadLocalizedFileToStringUTF8(mStartupReference + "\\" + sFileBaseName + ".html");
      }
    }

    /// <summary>
    /// Cache path for an HTML page. It mirrors the path built in WriteFileIfMissing for .html.
    /// </summary>
    private string getPathInDestinationFinal(string sFileBaseName)
    {
      return mDestination + "\\" + sFileBaseName + ".html";
    }

    /// <summary>
    /// Always starts from the original source, not the cached copy, and overwrites the cached page.
    /// Earlier edits to the cached file are therefore lost, and every occurrence of searchText is
    /// replaced.
    /// </summary>
    private void eraseHTMLTextAndWriteText(string sFileBaseName, string searchText, string writeText)
    {
      StringBuilder writeString = new StringBuilder(GetResourceForFile(sFileBaseName));

      writeString.Replace(searchText, writeText);
      this.WriteStringToFile(writeString.ToString(), this.getPathInDestinationFinal(sFileBaseName));
    }

    /// <summary>
    /// Writes every entry with a file name flat into savedLocationDIR, dropping any folder part of
    /// the entry name. Entries that are folders are skipped. Errors are logged and swallowed, so
    /// callers may find a partly extracted folder. The input stream is left open for the caller.
    /// </summary>
    private void ExtractZFile(Stream zipFileName, string savedLocationDIR)
    {
      try
      {
        ZipInputStream zipFileContents = new ZipInputStream(zipFileName);
        ZipEntry entry;
        while ((entry = zipFileContents.GetNextEntry()) != null)
        {
          // The target folder is created lazily inside the loop, so an archive with no entries
          // creates no folder.
          if (!Directory.Exists(savedLocationDIR))
          {
            Directory.CreateDirectory(savedLocationDIR);
          }

          // Make sure we have the file name to prevent people adding subdirectories to the zip and causing bugs
          if (Path.GetFileName(entry.Name) != string.Empty)
          {
            // store file in sender chosen location: directory
            string filePath = Path.Combine(savedLocationDIR, Path.GetFileName(entry.Name));

            if (filePath != string.Empty)
            {
              // File.Create overwrites a file of the same name, so entries that share a file name
              // in different folders leave only the last one.
              FileStream unZippedFile = File.Create(filePath);

              int size = 2048;
              byte[] data = new byte[2048];
              while (true)
              {
                // Copies in 2048-byte blocks until Read returns 0, which marks the end of the
                // current entry.
                size = zipFileContents.Read(data, 0, data.Length);
                if (size > 0)
                {
                  unZippedFile.Write(data, 0, size);
                }
                else
                {
                  break;
                }
              }
              unZippedFile.Close();
            }
          }
        }
      }
      catch (Exception exc)
      {
        PDFUtil.Report.Err(exc);
      }
    }

    /// <summary>
    /// Throws when the archive is missing. Otherwise it opens the file, extracts it, and closes the
    /// stream itself, because ExtractZFile does not.
    /// </summary>
    private void UnzipFileToDir(string strSourceFile, string strDirectory)
    {
      if (!File.Exists(strSourceFile))
      {
        throw new Exception(Resources.StrTryingToUnzipArchiveButZipFileIsMissing);
      }
      // first yank down the file using the file system
      Stream zipFileName = File.OpenRead(strSourceFile);
      ExtractZFile(zipFileName, strDirectory);
      if (zipFileName != null)
      {
        zipFileName.Close();
      }
    }

    // deletes the file if the language changed or its version is outdated
    private void DeleteFileIfOutdated(string sFileName, int iVersion, out bool bCleanup)
    {
      bool bCheckVersion = false;
      bCleanup = false;

      // In international mode a language change alone marks the file for deletion, and the version
      // marker is not read.
      if (LocalizationUtil.IsInternational)
      {
        // Locale is international
        // Check to see if language changed since we last loaded the Start Page
        string sCurrentLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        // The flag here means "delete". For example, a saved value of "en" with a current UI
        // language of "de" gives true.
        bCheckVersion = (sCurrentLanguage != m_sDefaultLanguage);
      }

      if (!bCheckVersion)
      {
       // Now check to see if the version number of the file doesn't match the version number of the file that is in common files
       string sStartPageReferenceContent = WebPanel.ReadFileToString(sFileName);

        // Builds the text searched for in the file. Version 11 gives "<!-- version: 11". Any file
        // without that substring is marked for deletion.
        string iFileSearchVersion = "<!-- version: " + iVersion.ToString();
        bCheckVersion = !sStartPageReferenceContent.Contains(iFileSearchVersion);
      }

      if (bCheckVersion)
      {
        try
        {
          // bCleanup is set before the delete, so a failed delete still reports cleanup and the
          // images are recopied anyway.
          bCleanup = true;
          File.Delete(sFileName);
        }
        catch (Exception exc)
        {
          PDFUtil.Report.Err(exc);
        }
      }
    }

    /// <summary>
    /// A browser refresh never forces a reload while hidden. It only reloads when the files are not
    /// yet loaded or the static update flag is set.
    /// </summary>
    protected override void WebRefresh()
    {
      Reload(false, false);
    }

    /// <summary>
    /// Passes forceUpdateWebInfo through as LoadFiles' pForDownload, so true loads even while the
    /// panel is hidden.
    /// </summary>
    internal void Reload(bool forceUpdateWebInfo)
    {
      Reload(forceUpdateWebInfo, false);
    }

    private void Reload(bool forceUpdateWebInfo, bool forceUntilTimeout)
    {
      // Once the files are loaded and UpdateWebPageProperties is false, this does nothing, and the
      // page is not renavigated.
      if (!mFilesLoaded || UpdateWebPageProperties)
      {
        LoadFiles(forceUpdateWebInfo);
      }
    }

    /// <summary>
    /// Opens the application's general help. The topic argument is not passed on.
    /// </summary>
    private void m_revu_HelpRequested(string helpDir)
    {
      Revu.Application.ShowHelp();
    }

    /// <summary>
    /// Formats the RGB channels as a hex color. For example, R=255, G=128, B=0 becomes the bytes
    /// FF, 80, 00, BitConverter gives "FF-80-00", and the method returns "#FF8000".
    /// </summary>
    private string ConvertColorToString(Color colorIp)
    {
      byte[] arrayColors = { colorIp.R, colorIp.G, colorIp.B };
      string s = System.BitConverter.ToString(arrayColors).Replace("-", "");
      return "#" + s;
    }

    /// <summary>
    /// Copies each named image from the source Images folder to the cache images folder. A file is
    /// copied when it is missing, when the UI language changed (international mode only), or when
    /// bForceCopy is true. Any exception stops the loop silently, so later images in the array may
    /// be left uncopied.
    /// </summary>
    private void CopyAllLocalizedFilesIfNecessary(string[] sFiles, bool bForceCopy, bool bIChangedMyLanguage)
    {
      try
      {
        // compare culture with the one they started with
        bool bNeedToCopy = false;
       
        // bNeedToCopy can become true only in international mode. In the other locale, copies
        // happen only for missing files or a forced copy.
        if (LocalizationUtil.IsInternational)
        {
          // Locale is international,
          // Check to see if language changed since we last loaded the Start Page
          bNeedToCopy = (m_sDefaultLanguage != Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
        }
        else
        {
          // locale is US
          if (bIChangedMyLanguage)
          {
            // With bIChangedMyLanguage true in the other locale, nothing is copied, even for
            // missing files.
            return;
          }
        }

        // copy the images that are missing or outdated
        for (int i = 0; i < sFiles.Length; i++)
        {
          string sImageFile = sFiles[i];
          string sDestFileName = Path.Combine(Path.Combine(mDestination, "images"), sImageFile);

          bool bFileExists = File.Exists(sDestFileName);

          if (!bFileExists || bNeedToCopy || bForceCopy)
          {
            // delete the destination image file
            FileAttributes attributes;

            // The old copy is deleted before the new one is copied, and a read-only flag is
            // cleared first so the delete does not fail.
            if (bFileExists)
            {
              attributes = File.GetAttributes(sDestFileName);

              if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
              {
                // XOR clears the ReadOnly bit here because the check above has just shown that it
                // is set.
                attributes = attributes ^ FileAttributes.ReadOnly;
                File.SetAttributes(sDestFileName, attributes);
              }
              File.Delete(sDestFileName);
            }
            string sOriginalImageFile = Path.Combine(Path.Combine(mStartupReference, "Images"), sImageFile);
            // The source folder name is "Images" and the target is "images". The localization
            // helper chooses the localized source for the copy.
            LocalizationUtil.CopyLocalizedFile(sOriginalImageFile, sDestFileName);
          }
        }
      }
      catch
      { }
    }

    #endregion

    #region '  IUserSettings members  '

    /// <summary>
    /// Reads the language saved by SaveUserSettings into m_sDefaultLanguage, but only in
    /// international mode. A missing or empty Lang node leaves it null, and the next load then
    /// treats all cached files as stale.
    /// </summary>
    public void LoadUserSettings(System.Xml.XmlNode pXmlNode)
    {
      // save default language to determine if it changes for the browser
      if (LocalizationUtil.IsInternational)
      {
        // Locale is international,
        // Check to see if language changed since we last loaded the Start Page
        XmlNode xmlLanguage = pXmlNode.SelectSingleNode("Lang");
        // FirstChild holds the element's text, so an element with no content gives null, not an
        // empty string.
        m_sDefaultLanguage = xmlLanguage != null && xmlLanguage.FirstChild != null ? xmlLanguage.FirstChild.Value : null;
      }
    }

    /// <summary>
    /// Saves the current UI language so the next session can tell whether the start page cache was
    /// built for a different language.
    /// </summary>
    public void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
    {
      if (LocalizationUtil.IsInternational)
      {
        // Locale is international,
        // Check to see if language changed since we last loaded the Start Page
        string sCurrentLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        pXmlTextWriter.WriteElementString("Lang", sCurrentLanguage);
      }
    }

    #endregion

    #region '  Action methods  '

    /// <summary>
    /// Lets the start page and its sub-pages load normally, and turns every other navigation into
    /// an action, so the embedded browser itself only shows the cached pages.
    /// </summary>
    protected override void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
    {
      try
      {
        // Lower-cased once, so every comparison below ignores case. The original URL is kept for
        // opening and for new tabs.
        String sUrlString = e.Url.OriginalString.ToLower();

        String sUrlFile = "";
        try
        {
          // GetFileName can throw on characters that are not valid in a path. In that case
          // sUrlFile stays empty, and none of the page-name checks below match.
          sUrlFile = System.IO.Path.GetFileName(sUrlString);
        }
        catch
        {
        }

        // These URLs load without any handling.
        if (sUrlString == "javascript:false;" || sUrlString.StartsWith("http://edgecastcdn.net/0000ab/videos/"))
        {
          return;
        }

        // While the drag flag is set, a navigation is taken as a dropped file. The flag is reset
        // and the navigation cancelled, then anything except a web URL or the recents page is
        // opened or created by the application.
        if (this.mDragOff)
        {
          this.DragOff();
          // Cancel the current event
          e.Cancel = true;

          // Launch the selected document
          try
          {
            if (sUrlString.StartsWith("http:") || sUrlString.StartsWith("https:") || sUrlString.EndsWith("recents.html"))
            {
              return;
            }

            Revu.Application.Activate();
            PrepareOpenOrCreateFile(e.Url.OriginalString);
          }
          catch (Exception ex)
          {
            PDFUtil.Report.Err(ex);
          }
          return;
        }
        else if (e.TargetFrameName.ToLower() == "content")
        {
          bool bIsContent = false;
          // Video links in the content frame are opened externally through the shell on 64-bit,
          // and the browser goes back to the start page. On other systems the navigation is simply
          // allowed.
          if (sUrlString.EndsWith("900/videos/"))
          {
            bIsContent = true;
            if (Win32Util.IsX64)
            {
              try
              {
                System.Diagnostics.Process.Start(e.Url.OriginalString);
                e.Cancel = true;
                webBrowser.Navigate(mStartPageReference, false);
              }
              catch (Exception exc)
              {
                PDFUtil.Report.Err(exc);
              }
            }
          }
          else
          {
            // In the content frame these sub-page names load normally. For example,
            // "tutorials.html" becomes "tutorials" and is allowed.
            switch (sUrlFile.Replace(".html", ""))
            {
              case "begin":
              case "profiles":
              case "resources":
              case "stamps":
              case "toolsets":
              case "tutorials":
                bIsContent = true;
                break;
              default:
                break;
            }
          }
          if (bIsContent)
          {
            return;
          }
        }

        // If the browser is navigating normally, cancel the current event and treat as a link
        if (sUrlFile == System.IO.Path.GetFileName(mStartPageReference).ToLower())
        {
          return;
        }
        e.Cancel = true;
        if (sUrlString == "about:blank")
        {
          return;
        }

        try
        {
          // URLs the base panel accepts are handed to its handler. The remaining branches match
          // command names at the end of the URL, tested in order, and the first match wins.
          if (IsItKnownToBeASafeURL(sUrlString))
          {
            base.webBrowser_Navigating(sender, e);
          }
          else if (sUrlString.EndsWith("open"))
          {
            Revu.Application.Open();
          }
          else if (sUrlString.EndsWith("create"))
          {
            if (CreatePDFDialogs.StaplerExists)
            {
              Revu.Application.NewFileCreate(false);
            }
          }
          else if (sUrlString.EndsWith("combine"))
          {
            Revu.Application.CombinePDFs();
          }
          else if (sUrlString.EndsWith("new"))
          {
            Revu.Application.NewFileBlank();
          }
          else if (sUrlString.EndsWith("startsession"))
          {
            Revu.Application.QueueStartStudioSession();
          }
          else if (sUrlString.EndsWith("help"))
          {
            // Takes the last folder name before "help" from the URL.
            string sHelpTopic = Path.GetFileName(Path.GetDirectoryName(sUrlString));
            m_revu_HelpRequested(sHelpTopic);
          }
          else if (sUrlString.EndsWith("quicktips"))
          {
            // The quick tips and user guide PDFs open only when their path was set in the
            // constructor.
            if (!string.IsNullOrEmpty(mQuickTips))
            {
              DocumentOpenResultEnu openResult = default(DocumentOpenResultEnu);
              Redline.Core.Documents.Open(mQuickTips, out openResult);
            }
          }
          else if (sUrlString.EndsWith("userguide"))
          {
            if (!string.IsNullOrEmpty(UserGuidePath))
            {
              DocumentOpenResultEnu openResult = default(DocumentOpenResultEnu);
              Redline.Core.Documents.Open(UserGuidePath, out openResult);
            }
          }
          else if (sUrlString.EndsWith("tutorial"))
          {
            if (!string.IsNullOrEmpty(mTutorialPath))
            {
              // Uses the folder name just before "tutorial" in the URL as a subpath under the
              // tutorials folder. A URL ending in "/crop/tutorial" opens Tutorials\crop.
              string sUrl = Path.Combine(mTutorialPath, Path.GetFileName(Path.GetDirectoryName(e.Url.OriginalString)));
              DocumentOpenResultEnu openResult = default(DocumentOpenResultEnu);
              Redline.Core.Documents.Open(sUrl, out openResult);
            }
          }
          else
          {
            // Any other URL opens in a new web tab of the active view manager.
            ViewManager vm = Revu.Application.ActiveViewManager;
            vm.AddWebTab(e.Url.OriginalString);
          }
        }
        // File may disappear without notice
        catch (PDFFileFormateException ffe)
        {
          // A file format error is logged and also shown to the user. Other errors are only logged
          // by the outer catch.
          PDFUtil.Report.Err(ffe);
          Redline.Core.DoErrorMessage(ffe.Message);
        }
      }
      catch (Exception exc)
      {
        PDFUtil.Report.Err(exc);
      }
    }


    /// <summary>
    /// Only checks what finished loading. Names outside the known page set are logged as navigation
    /// errors, and no other action is taken.
    /// </summary>
    protected override void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
     
      try
      {
        String sUrlString = e.Url.OriginalString.ToLower();

        if (sUrlString == "javascript:false;" || sUrlString.StartsWith("http://edgecastcdn.net/0000ab/videos/")
          || sUrlString.Contains("900/videos/"))
        {
          return;
        }

        // Compares the file name without its extension, in the URL's original case, against the
        // known page names.
        switch (Path.GetFileNameWithoutExtension(e.Url.OriginalString))
        {
          case "RevuStartPage":
          case "begin":
          case "profiles":
          case "resources":
          case "stamps":
          case "toolsets":
          case "tutorials":
            // changing page to these so we've got nothing to do yet
            break;
          default:
            PDFUtil.Report.Err("Start page navigation error -- navigated to: " + Path.GetFileNameWithoutExtension(e.Url.OriginalString));
            break;
        }
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
    }

    /// <summary>
    /// Forwards the panel's drop event to the application control.
    /// </summary>
    private void webBrowser_DragDrop(Object sender, DragEventArgs e)
    {
      Revu.Application.RevuControl.OnPanelDragEnter(sender, e);
    }

    /// <summary>
    /// Forwards the panel's drag-enter event to the application control.
    /// </summary>
    private void webBrowser_DragEnter(Object sender,
                                  DragEventArgs e)
    {
      Revu.Application.RevuControl.OnPanelDragDrop(sender, e);
    }

    /// <summary>
    /// Sets the flag that makes the next navigation count as a dropped document.
    /// </summary>
    public void DragOn()
    {
      mDragOff = true;
    }

    public void DragOff()
    {
      mDragOff = false;
    }

    /// <summary>
    /// Clears the drag flag on a background thread after about one second. A navigation in that
    /// window is still handled as a drop. Being a background thread, it does not keep the process
    /// alive.
    /// </summary>
    public void DragOffDelayed()
    {
      Thread s = new Thread(new ThreadStart(delegateDragOffDelayed));
      s.IsBackground = true;
      s.Start();
    }

    private void delegateDragOffDelayed()
    {
      Thread.Sleep(1000);
      mDragOff = false;
    }

    // called from Javascript
    public void HideStartPageNextTime(bool pHide)
    {
      try
      {
        // The preference stores whether to show the page, so the script's "hide" value is
        // inverted. Failures are ignored.
        APreferences.Keg.StartupStartPage = !pHide;
      }
      catch { }
    }

    // called from Javascript
    public void UpdateGoogleSearchPDFFlag(bool pChecked)
    {
      try
      {
        // Stores the script's checkbox state directly in preferences. Failures are ignored.
        APreferences.Keg.StartupGoogleSearchPDF = pChecked;
      }
      catch { }
    }

    // called from Javascript
    public void UpdateGoogleSearchText(string pText)
    {
      try
      {
        // Kept only in this instance, so the text is lost when the panel is recreated.
        sGoogleSearchString = pText;
      }
      catch { }
    }

    // called from Javascript
    public bool UpdateGoogleSearch
    {
      get
       {
         // Read by page script to restore the checkbox state.
         return APreferences.Keg.StartupGoogleSearchPDF;
       }
    }

    // called from Javascript
    public bool UpdateHideStartPage
    {
      get
      {
        // Reading this from script also clears the static reload flag, so later Reload calls stop
        // reloading once the files are loaded.
        UpdateWebPageProperties = false;
        return !APreferences.Keg.StartupStartPage;
      }
    }

    // called from Javascript
    public string GoogleSearchString
    {
      get
      {
        // Returns the last text sent by UpdateGoogleSearchText, or an empty string.
        return sGoogleSearchString;
      }
    }

    // called from Javascript: check stamps, determine if stamp is installed already
    public bool IsStampInstalled(string pName)
    {
      try
      {
        // Any failure is logged and reported to the script as not installed.
        return Revu.Application.IsStampInstalled(pName);
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }

      return false;
    }

    // called from Javascript: try to import the stamp...
    public bool InstallStamp(string pStamp, string pBrxName)
    {
      // Downloads the stamp into memory first. Only a response of type
      // application/x-zip-compressed is extracted and imported. Otherwise the method falls back to
      // a local copy under the help Stamps folder, named by pBrxName. Returns true only after an
      // import call.
      MemoryStream stream = null;
      try
      {
        stream = new MemoryStream();

        string sErrorMessage;
        string sContentType;

        if (WebUtil.DownloadFile(pStamp, null, -1, out sErrorMessage, out sContentType, stream, null) && sContentType == "application/x-zip-compressed")
        {
          stream.Position = 0;
          // The archive is extracted into a folder under the cache named after the URL's file
          // name, and the first file found there is imported.
          string sWriteDirectory = GetTemporaryStampDirectory(pStamp);

          if (!Directory.Exists(sWriteDirectory))
          {
            Directory.CreateDirectory(sWriteDirectory);
          }

          this.ExtractZFile(stream, sWriteDirectory);

          //there should only be one brx, therefore DO NOT LOOP!
          string sLocalStampFilePath = Directory.GetFiles(sWriteDirectory)[0];
          Revu.Application.ImportStamp(sLocalStampFilePath, false);
          return true;
        }

        if (!String.IsNullOrEmpty(m_sStampInstallPath))
        {
          // A name that resolves outside the stamps folder gives null, so no file outside that
          // folder is imported.
          string path = CombineWithinFolder(m_sStampInstallPath, pBrxName);

          if (path != null && File.Exists(path))
          {
            Revu.Application.ImportStamp(path, false);
            return true;
          }
          else if (!String.IsNullOrEmpty(sErrorMessage))
          {
            PDFUtil.Report.Err(sErrorMessage);
          }
        }

        // Reached when neither the download nor the local file could be imported. The user sees an
        // error and the script gets false.
        Redline.Core.DoErrorMessage(Resources.StrErrorImportingStamp);
        return false;
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
        return false;
      }
      finally
      {
        // The memory stream is closed on every exit path, including the early returns.
        if (stream != null) stream.Close();
      }
    }


    /// <summary>
    /// For a URL whose last segment is "approved.zip", this returns mDestination\stamps\approved\
    /// with a trailing separator.
    /// </summary>
    private string GetTemporaryStampDirectory(string pStamp)
    {
      string sStampFile = Path.GetFileNameWithoutExtension(GetFileNameFromURL(pStamp));

      return mDestination + "\\stamps\\" + sStampFile + "\\";
    }

    // called from Javascript: check toolsets, determine if toolset is installed already
    public bool IsToolsetInstalled(string pName)
    {
      try
      {
        return Revu.Application.IsToolsetInstalled(pName);
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }

      return false;
    }

    // called from Javascript: try to import the toolset...
    public bool InstallToolset(string pToolset, string pBtxName)
    {
      // Same flow as InstallStamp, for toolsets: a zip download is extracted and its first file
      // imported, with a fallback to pBtxName under the help Toolsets folder, kept inside that
      // folder.
      MemoryStream stream = null;
      try
      {
        stream = new MemoryStream();

        string sErrorMessage;
        string sContentType;

        if (WebUtil.DownloadFile(pToolset, null, -1, out sErrorMessage, out sContentType, stream, null) && sContentType == "application/x-zip-compressed")
        {
          stream.Position = 0;
          string sWriteDirectory = GetTemporaryToolsetDirectory(pToolset);

          if (!Directory.Exists(sWriteDirectory))
          {
            Directory.CreateDirectory(sWriteDirectory);
          }

          this.ExtractZFile(stream, sWriteDirectory);

          //there should only be one btx, therefore DO NOT LOOP!
          string sLocalToolsetFilePath = Directory.GetFiles(sWriteDirectory)[0];
          Revu.Application.ImportToolSet(sLocalToolsetFilePath, false);
          return true;
        }

        if (!String.IsNullOrEmpty(m_sToolsetInstallPath))
        {
          // Null when pBtxName would point outside the toolsets folder, so the fallback is
          // skipped.
          string path = CombineWithinFolder(m_sToolsetInstallPath, pBtxName);

          if (path != null && File.Exists(path))
          {
            Revu.Application.ImportToolSet(path, false);
            return true;
          }
          else if (!String.IsNullOrEmpty(sErrorMessage))
          {
            PDFUtil.Report.Err(sErrorMessage);
          }
        }

        Redline.Core.DoErrorMessage(Resources.StrErrorImportingToolSet);
        return false;
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
        return false;
      }
      finally
      {
        if (stream != null) stream.Close();
      }
    }

    /// <summary>
    /// For a URL whose last segment is "basic.zip", this returns mDestination\toolsets\basic\.
    /// </summary>
    private string GetTemporaryToolsetDirectory(string pToolset)
    {
      string sToolsetFile = Path.GetFileNameWithoutExtension(GetFileNameFromURL(pToolset));

      return mDestination + "\\toolsets\\" + sToolsetFile + "\\";
    }

    // combines a file name with a folder, returns null if the result lies outside that folder
    private static string CombineWithinFolder(string sBaseFolder, string sFileName)
    {
      string sBase = Path.GetFullPath(sBaseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      string sPath = Path.GetFullPath(Path.Combine(sBaseFolder, sFileName));
      // The prefix test ignores case, as Windows paths do.
      return sPath.StartsWith(sBase, StringComparison.OrdinalIgnoreCase) ? sPath : null;
    }

    // when passing a url, extracts the file name from the url
    private string GetFileNameFromURL(string pURLToFile)
    {
      Uri myURI = new Uri(pURLToFile);
      return myURI.Segments[myURI.Segments.Length - 1];
    }

    // called from Javascript: check profiles, determine if profile is installed already
    public bool IsProfileInstalled(string pName)
    {
      // Any failure is logged and reported to the script as not installed.
      try
      {
        return Revu.Application.IsProfileInstalled(pName);
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }

      return false;
    }

    // called from Javascript: try to import the profile...
    public bool InstallProfile(string pProfile)
    {
      // Same download-then-extract flow as the stamp and toolset installs. The local fallback
      // instead takes the URL's file name with its extension changed to .bpx, so "power.zip" looks
      // for power.bpx in the help Profiles folder.
      MemoryStream stream = null;
      try
      {
        stream = new MemoryStream();

        string sErrorMessage;
        string sContentType;

        if (WebUtil.DownloadFile(pProfile, null, -1, out sErrorMessage, out sContentType, stream, null) && sContentType == "application/x-zip-compressed")
        {
          stream.Position = 0;
          string sWriteDirectory = GetTemporaryProfileDirectory(pProfile);

          if (!Directory.Exists(sWriteDirectory))
          {
            Directory.CreateDirectory(sWriteDirectory);
          }

          this.ExtractZFile(stream, sWriteDirectory);

          //there should only be one profile, therefore DO NOT LOOP!
          string sLocalProfileFilePath = Directory.GetFiles(sWriteDirectory)[0];
          Revu.Application.ImportProfile(sLocalProfileFilePath, false);
          return true;
        }

        if (!String.IsNullOrEmpty(m_sProfileInstallPath))
        {
          string path = Path.Combine(m_sProfileInstallPath, Path.ChangeExtension(GetFileNameFromURL(pProfile), ".bpx"));

          if (File.Exists(path))
          {
            Revu.Application.ImportProfile(path, false);
            return true;
          }

          else if (!String.IsNullOrEmpty(sErrorMessage))
          {
            PDFUtil.Report.Err(sErrorMessage);
          }
        }

        Redline.Core.DoErrorMessage(Resources.StrErrorImportingProfile);
        return false;
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
        return false;
      }
      finally
      {
        if (stream != null) stream.Close();
      }
    }

    /// <summary>
    /// For a URL whose last segment is "power.zip", this returns mDestination\profiles\power\.
    /// </summary>
    private string GetTemporaryProfileDirectory(string pProfile)
    {
      string sProfileFile = Path.GetFileNameWithoutExtension(GetFileNameFromURL(pProfile));

      return mDestination + "\\profiles\\" + sProfileFile + "\\";
    }

    #endregion

    #region '  Dispose  '

    /// <summary>
    /// Disposes the designer container, then lets the base panel dispose its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    #endregion

    #region '  Web page content methods  '
        /// <summary>
        /// Designer container for components. It is disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


    #region '  Component Designer generated code  '


    /// <summary>
    /// Designer setup. It also attaches the panel's DragDrop and DragEnter events to the forwarding
    /// handlers above.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      //
      // StartPanel2
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.Name = "StartPanel2";
      this.Size = new System.Drawing.Size(915, 737);
      this.DragDrop += new System.Windows.Forms.DragEventHandler(this.webBrowser_DragDrop);
      this.DragEnter += new System.Windows.Forms.DragEventHandler(this.webBrowser_DragEnter);
      this.ResumeLayout(false);

    }
    #endregion

    #endregion

    #region '  Private class vars  '

    /// <summary>
    /// Images for the begin page, relative to the images folders. They are recopied when begin.html
    /// is outdated.
    /// </summary>
    private static string[] sStartPageImages = { 
      "google_search.gif", 
      "begin_combine.gif", 
      "begin_create.gif", 
      "begin_new.gif", 
      "begin_open.gif", 
      "begin_qsg.gif", 
      "begin_quicktips.gif", 
      "begin_scan.gif", 
      "begin_search.gif", 
      "begin_shortcuts.gif",
      "begin_start_session.gif"
    };

    /// <summary>
    /// Tutorial and video buttons. They are recopied with the begin page and skipped entirely
    /// outside international mode.
    /// </summary>
    private static string[] sStartPageTutorials =  { 
      "begin_tutorials.gif", 
      "begin_videos.gif"
    };

    /// <summary>
    /// Five profiles, each with a normal image and an _installed image. They are recopied when
    /// profiles.html is outdated.
    /// </summary>
    private static string[] sStartPageProfiles =  { 
      "profile_construction.gif", 
      "profile_construction_installed.gif", 
      "profile_legal.gif", 
      "profile_legal_installed.gif", 
      "profile_multiplemon.gif", 
      "profile_multiplemon_installed.gif", 
      "profile_power.gif", 
      "profile_power_installed.gif", 
      "profile_punch.gif", 
      "profile_punch_installed.gif"
    };

    /// <summary>
    /// Resource link icons. They are recopied when resources.html is outdated.
    /// </summary>
    private static string[] sStartPageResources =  {      
      "resource_facebook.gif", 
      "resource_insider.gif", 
      "resource_pdfinsider.gif", 
      "resource_rss.gif", 
      "resource_twitter.gif"
    };

    /// <summary>
    /// Eight stamps, each with a normal image and an _installed image. They are recopied when
    /// stamps.html is outdated.
    /// </summary>
    private static string[] sStartPageStamps =  { 
      "stamp_approved.gif", 
      "stamp_approved_installed.gif", 
      "stamp_confidential.gif", 
      "stamp_confidential_installed.gif", 
      "stamp_draft.gif", 
      "stamp_draft_installed.gif", 
      "stamp_euro.gif", 
      "stamp_euro_installed.gif", 
      "stamp_progressprint.gif", 
      "stamp_progressprint_installed.gif", 
      "stamp_released.gif", 
      "stamp_released_installed.gif", 
      "stamp_revised.gif", 
      "stamp_revised_installed.gif", 
      "stamp_username.gif", 
      "stamp_username_installed.gif"
    };

    /// <summary>
    /// Each toolset has a normal image and an _installed image. The set is recopied when
    /// toolsets.html is outdated.
    /// </summary>
    private static string[] sStartPageToolsets =  {
      "toolset_appliances.gif", 
      "toolset_appliances_installed.gif",
      "toolset_ASME.gif", 
      "toolset_ASME_installed.gif",
      "toolset_basic.gif", 
      "toolset_basic_installed.gif",
      "toolset_doors.gif", 
      "toolset_doors_installed.gif",
      "toolset_electrical_telecom.gif", 
      "toolset_electrical_telecom_installed.gif",
      "toolset_flags.gif", 
      "toolset_flags_installed.gif",
      "toolset_flowchart.gif", 
      "toolset_flowchart_installed.gif",
      "toolset_furniture.gif", 
      "toolset_furniture_installed.gif",
      "toolset_hvac_duct.gif", 
      "toolset_hvac_duct_installed.gif",
      "toolset_hvac_heat_power.gif", 
      "toolset_hvac_heat_power_installed.gif",
      "toolset_hvac_refrigeration.gif", 
      "toolset_hvac_refrigeration_installed.gif",
      "toolset_hvac_valves.gif", 
      "toolset_hvac_valves_installed.gif",
      "toolset_hvac_ventilation.gif", 
      "toolset_hvac_ventilation_installed.gif",
      "toolset_landscape_fixtures.gif", 
      "toolset_landscape_fixtures_installed.gif",
      "toolset_officestamp.gif", 
      "toolset_officestamp_installed.gif",
      "toolset_people.gif", 
      "toolset_people_installed.gif",
      "toolset_plumbing_drain.gif", 
      "toolset_plumbing_drain_installed.gif",
      "toolset_plumbing_fixtures_1.gif", 
      "toolset_plumbing_fixtures_1_installed.gif",
      "toolset_plumbing_fixtures_2.gif", 
      "toolset_plumbing_fixtures_2_installed.gif",
      "toolset_plumbing_input_output.gif", 
      "toolset_plumbing_input_output_installed.gif",
      "toolset_plumbing_pipe_fittings.gif", 
      "toolset_plumbing_pipe_fittings_installed.gif",
      "toolset_proofreading.gif", 
      "toolset_proofreading_installed.gif",
      "toolset_punch_carpentry.gif", 
      "toolset_punch_carpentry_installed.gif",
      "toolset_punch_cleaning.gif", 
      "toolset_punch_cleaning_installed.gif",
      "toolset_punch_electrical.gif", 
      "toolset_punch_electrical_installed.gif",
      "toolset_punch_flooring.gif", 
      "toolset_punch_flooring_installed.gif",
      "toolset_punch_lighting.gif", 
      "toolset_punch_lighting_installed.gif",
      "toolset_punch_paint.gif", 
      "toolset_punch_paint_installed.gif",
      "toolset_punch_plumbing.gif", 
      "toolset_punch_plumbing_installed.gif",
      "toolset_trees.gif", 
      "toolset_trees_installed.gif",
      "toolset_welding.gif", 
      "toolset_welding_installed.gif",
      "toolset_wingdings.gif", 
      "toolset_wingdings_installed.gif"
    };

    /// <summary>
    /// Tutorial video thumbnails. They are recopied when tutorials.html is outdated.
    /// </summary>
    private static string[] sStartPageTutorialVideos =  { 
      "tutorials_3d.gif",
      "tutorials_acsw.gif",
      "tutorials_advanced.gif",
      "tutorials_arcs.gif",
      "tutorials_batch.gif",
      "tutorials_bookmarks.gif",
      "tutorials_colorprocessing.gif",
      "tutorials_compare.gif",
      "tutorials_createpdfs.gif",
      "tutorials_crop.gif",
      "tutorials_custommarkups.gif",
      "tutorials_customtoolbars.gif",
      "tutorials_digsig.gif",
      "tutorials_editpages.gif", 
      "tutorials_edittext.gif",
      "tutorials_fileaccess.gif",
      "tutorials_flags.gif",
      "tutorials_flatten.gif",
      "tutorials_forms.gif",
      "tutorials_forms_editing.gif",
      "tutorials_formulas.gif",
      "tutorials_groupmarkups.gif",
      "tutorials_hatch.gif",
      "tutorials_headers.gif",
      "tutorials_imageconverter.gif",
      "tutorials_layers.gif",
      "tutorials_measurements.gif",
      "tutorials_overlay_pages.gif",
      "tutorials_package.gif",
      "tutorials_pagesetup.gif", 
      "tutorials_pdfbooklets.gif", 
      "tutorials_profiles.gif", 
      "tutorials_redaction.gif",
      "tutorials_reduce.gif",
      "tutorials_revit.gif",
      "tutorials_scan.gif", 
      "tutorials_scripting.gif", 
      "tutorials_search.gif", 
      "tutorials_settings.gif", 
      "tutorials_snapshot.gif", 
      "tutorials_spellcheck.gif",
      "tutorials_sppw.gif", 
      "tutorials_stamps.gif",
      "tutorials_studio.gif",
      "tutorials_tablet.gif",
      "tutorials_toolchest.gif",
      "tutorials_toolsets.gif",
      "tutorials_trackmarkups.gif",
      "tutorials_view.gif",
      "tutorials_webtab.gif",
      "tutorials_erase_content.gif",
      "tutorials_pdfa.gif"
    };
  
    /// <summary>
    /// Images shared by every page. They are recopied when the main start page is outdated.
    /// </summary>
    private static string[] sStartPageGlobalImages =  {
      "begin.png", 
      "begin_over.png", 
      "bevel_tl.gif", 
      "bevel_tr.gif", 
      "buttons_over.png", 
      "inner_bevel_tl.gif", 
      "inner_bevel_tr.gif", 
      "insider.png", 
      "insider_over.png", 
      "profiles.png", 
      "profiles_over.png", 
      "search_icon.png", 
      "stamps.png", 
      "stamps_over.png", 
      "toolsets.png", 
      "toolsets_over.png", 
      "tutorials.png", 
      "tutorials_over.png", 
      "videos.png", 
      "videos_over.png"
    };
    #endregion
  }
}
