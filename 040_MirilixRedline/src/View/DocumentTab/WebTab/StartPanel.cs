/*
 * Builds and drives a start page shown in an embedded browser, made of HTML, script, style and
 * image files cached under the common application data folder, and serves as the object that page
 * script calls into. A full Refresh deletes cached files whose version tag or language no longer
 * fits, rewrites missing ones from localized embedded copies, regenerates the recent-files
 * fragment, picks local or online sources for news and tips from the refresh preference, then
 * navigates. Background threads download news and tip zips, poll the per-frame "being loaded"
 * flags that DocumentCompleted clears, and then re-navigate single frames on the UI thread.
 * Navigating turns link clicks and drops into application commands. Stamps, toolsets and profiles
 * install from downloaded zips or from bundled files, and the tip position and language persist
 * through the user settings XML.
 */
namespace Mirilix.Redline.View.DocumentTab.WebTab
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using System.IO;
	using System.Xml;
	using System.Diagnostics;
	using System.Threading;
	using System.Runtime.InteropServices;
	using System.Security.Permissions;

	using Microsoft.Win32;

	using DradeZa;
	using DradeZa.Documents;
	using DradeZa.Util;

	using Mirilix.Redline;
	using Mirilix.Redline.Properties;

	using Mirilix.Stamp.StampDesigner;

	using Mirilix.Util;

	using Mirilix.Utilities;
	using Mirilix.Utilities.Brand;
	using Mirilix.Utilities.Profile;
	using Mirilix.Utilities.Stamp;
	using Mirilix.Utilities.Toolset;
	using Mirilix.Utilities.Redline;

	using Mirilix.Redline.CreatePDF;

	using ICSharpCode.SharpZipLib.Zip;

	/// <summary>
	/// ComVisible is required because the constructor assigns this instance to
	/// webBrowser.ObjectForScripting, which only accepts COM-visible objects; the public members
	/// then become reachable from page script through window.external.
	/// </summary>
	[ 
	ComVisible(true),
	PermissionSet(SecurityAction.Demand, Name = "FullTrust")
	]
	public class StartPanel : WebPanel
	{
		/// <summary>
		/// Static, so it is shared by every StartPanel; while true, Refresh(pCompleted, true) skips
		/// the recents-only path and falls through to a full refresh, and reading
		/// UpdateHideStartPage resets it to false.
		/// </summary>
		internal static bool m_bSuppressRecentsRefresh = false;

		/// <summary>
		/// Values are cast from PreferenceKeg.StartupNewsRefreshInterval in Refresh; TryTipFile
		/// also treats the raw value 0 (NEVER) as "no online tip downloads".
		/// </summary>
		public enum NEWS_REFRESH_FREQUENCY_ENUM
		{
			NEVER = 0,
			DAILY = 1,
			WEEKLY = 2,
			ONCE_PER_LAUNCH = 3
		};

		/// <summary>
		/// While the flag is set, the next webBrowser_Navigating call treats the navigation as a
		/// dropped file rather than a link click, then clears the flag.
		/// </summary>
		public void DragOn()
		{
			m_bDragOccurring = true;
		}

		public void DragOff()
		{
			m_bDragOccurring = false;
		}

		/// <summary>
		/// Clears the drag flag one second later on a background thread, so a navigation that
		/// arrives within that second is still handled as a drop.
		/// </summary>
		public void DragOffDelayed()
		{
			Thread oHTMLPrefsThread = new Thread(new ThreadStart(DragOffTimer));
			oHTMLPrefsThread.IsBackground = true;
			oHTMLPrefsThread.Start();
		}

		private void DragOffTimer()
		{
			System.Threading.Thread.Sleep(1000);
			m_bDragOccurring = false;
		}

		// public methods to JavaScript

		// Web Panel methods

		/// <summary>
		/// Hide start page next time Redline is launched.
		/// </summary>
		/// <param name="pHide">Hides the start page if true.</param>
		public void HideStartPageNextTime(bool pHide)
		{
			// Any failure while storing the preference is ignored, so script calling this never
			// sees an exception.
			try
			{
				PreferenceKeg.StartupStartPage = !pHide;
			}
			catch { /* do nothing */ }
		}

		public void UpdateGoogleSearchPDFFlag(bool pChecked)
		{
			try
			{
				PreferenceKeg.StartupGoogleSearchPDF = pChecked;
			}
			catch { /* do nothing */ }
		}

		/// <summary>
		/// Kept only in memory for GoogleSearchString to hand back; nothing here persists it.
		/// </summary>
		public void UpdateGoogleSearchText(string pText)
		{
			try
			{
				m_strGoogleSearch = pText;
			}
			catch { /* do nothing */ }
		}

		public bool UpdateGoogleSearch
		{
			get
			{
				return PreferenceKeg.StartupGoogleSearchPDF;
			}
		}

		public bool UpdateHideStartPage
		{
			get
			{
				// Reading this property has a side effect: it re-enables recents-only refreshes
				// for every panel by clearing the static suppress flag.
				m_bSuppressRecentsRefresh = false;
				return !PreferenceKeg.StartupStartPage;
			}
		}

		public string GoogleSearchString
		{
			get
			{
				return m_strGoogleSearch;
			}
		}

		public void SwapToFromResources()
		{
			// Flipping the flag and calling Refresh with pRecentsOnly false always forces a full
			// refresh, which navigates to the resources page or the start page depending on the
			// new value.
			m_bDisplayResources = !m_bDisplayResources;
			Refresh(true, false);
		}

		/// <summary>
		/// Returns whether the stamp is installed.
		/// </summary>
		/// <param name="pStamp">The stamp URL.</param>
		/// <param name="pName">The stamp name.</param>
		/// <returns>Whether the stamp is installed.</returns>
		public bool IsStampInstalled(string pStamp, string pName)
		{
			try
			{
				// The result depends only on pName; any exception is reported and read as "not
				// installed".
				return m_oRedline.IsStampInstalled(pName);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		/// <summary>
		/// Downloads and install stamp.
		/// </summary>
		/// <param name="pStamp">The URL to the stamp.</param>
		/// <returns>True if success.</returns>
		public bool InstallStamp(string pStamp)
		{
			// Downloads into memory; only a successful download served as
			// "application/x-zip-compressed" counts, and it is extracted into a per-stamp folder
			// whose first file is imported. Otherwise a bundled .brx of the same base name in the
			// stamp folder is imported. Example: a URL ending in Approved.zip extracts to
			// m_strTipsBase\stamps\Approved\ or falls back to Approved.brx.
			try
			{
				// Download file, report errors if any.
				string error, contentType;
				MemoryStream oMemoryStream = new MemoryStream();
				bool success = WebUtil.DownloadFile(pStamp, null, -1, out error, out contentType, oMemoryStream);

				// Valid Internet connection and stamp is available on the web server.
				if (success && contentType == "application/x-zip-compressed")
				{
					// The download leaves the stream positioned at its end; ZipInputStream reads
					// from the current position, so it must be rewound first.
					oMemoryStream.Position = 0;

					// Unzip and import
					string stampName = StampPath(pStamp);

					// Create the directory if it doesn't exist.
					if (!Directory.Exists(stampName)) Directory.CreateDirectory(stampName);

					this.ExtractZipFile(oMemoryStream, stampName);

					// Imports whichever file the folder lists first, so the zip is expected to
					// hold a single stamp file; a zip with no file entries leaves the folder
					// empty, the index throws and the catch returns false.
					string fileName = Directory.GetFiles(stampName)[0];
					m_oRedline.ImportStamp(fileName, false);
					oMemoryStream.Close();
					return true;
				}
				else
				{
					// Stamp is most likely out-of the-box. For non-internet users.
					string stampFolder = StampUtil.GetStampFolder();
					// Example: for a URL whose last segment is Approved.zip this becomes <stamp
					// folder>\Approved.brx.
					string stampFullPath = Path.Combine(stampFolder, Path.ChangeExtension(GetUrlFileName(pStamp), ".brx"));

					if (File.Exists(stampFullPath))
					{
						m_oRedline.ImportStamp(stampFullPath, false);
						return true;
					}
					else
					{
						// The download error text is logged only when present, but the user sees
						// the no-internet message in every case where neither source worked.
						if (!string.IsNullOrEmpty(error))
							PDFUtil.Report.Err(error);

						oMemoryStream.Close();
						m_oRedline.DoErrorMessage(Resources.NoInternetDownloadInfo);
						return false;
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		private string StampPath(string pURL)
		{
			string fileName = Path.GetFileNameWithoutExtension(GetUrlFileName(pURL));
			string folder = m_strTipsBase + "\\stamps\\" + fileName + "\\";
			return folder;
		}

		/// <summary>
		/// Returns whether the toolset is installed.
		/// </summary>
		/// <param name="pToolset">The toolset URL.</param>
		/// <param name="pName">The toolset name.</param>
		/// <returns>Whether the toolset is installed.</returns>
		public bool IsToolsetInstalled(string pToolset, string pName)
		{
			try
			{
				// The result depends only on pName; exceptions are reported and read as "not
				// installed".
				return m_oRedline.IsToolsetInstalled(pName);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		/// <summary>
		/// Downloads and install toolset.
		/// </summary>
		/// <param name="pToolset">The URL to the toolset.</param>
		/// <returns>True if success.</returns>
		public bool InstallToolset(string pToolset)
		{
			// Same flow as InstallStamp: the zip goes into m_strTipsBase\toolsets\<name>\ and its
			// first file is imported; the fallback is a .btx of the same base name in the bundled
			// Help\Toolsets folder beside the application folder.
			try
			{
				// Download file, report errors if any.
				string error, contentType;
				MemoryStream oMemoryStream = new MemoryStream();
				bool success = WebUtil.DownloadFile(pToolset, null, -1, out error, out contentType, oMemoryStream);


				// Valid Internet connection and toolset is available on the web server.
				if (success && contentType == "application/x-zip-compressed")
				{
					// Rewinds the filled memory stream so extraction starts at the first zip
					// entry.
					oMemoryStream.Position = 0;

					// Unzip and import
					string toolsetName = ToolsetPath(pToolset);

					// Create the directory if it doesn't exist.
					if (!Directory.Exists(toolsetName)) Directory.CreateDirectory(toolsetName);

					this.ExtractZipFile(oMemoryStream, toolsetName);

					// An empty extraction makes this index throw, which the outer catch turns into
					// a logged false.
					string fileName = Directory.GetFiles(toolsetName)[0];
					m_oRedline.ImportToolSet(fileName, false);
					oMemoryStream.Close();
					return true;
				}
				else
				{
					// Toolset is most likely out-of the-box. For non-internet users.
					string fileName = Path.Combine(m_strToolsetsSuppl, Path.ChangeExtension(GetUrlFileName(pToolset), ".btx"));

					if (File.Exists(fileName))
					{
						m_oRedline.ImportToolSet(fileName, false);
						return true;
					}
					else
					{
						if (!string.IsNullOrEmpty(error))
							PDFUtil.Report.Err(error);

						oMemoryStream.Close();
						m_oRedline.DoErrorMessage(Resources.NoInternetToolsetDownloadInfo);
						return false;
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		private string ToolsetPath(string pURL)
		{
			string fileName = Path.GetFileNameWithoutExtension(GetUrlFileName(pURL));
			string folder = m_strTipsBase + "\\toolsets\\" + fileName + "\\";
			return folder;
		}

		private string GetUrlFileName(string pURL)
		{
			Uri url = new Uri(pURL);
			return url.Segments[url.Segments.Length - 1];
		}

		/// <summary>
		/// Returns whether the profile is installed.
		/// </summary>
		/// <param name="pProfile">The profile URL.</param>
		/// <param name="pName">The profile name.</param>
		/// <returns>Whether the profile is installed.</returns>
		public bool IsProfileInstalled(string pProfile, string pName)
		{
			try
			{
				// The answer depends only on pName; failures are logged and read as "not
				// installed".
				return m_oRedline.IsProfileInstalled(pName);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		/// <summary>
		/// Downloads and install profile.
		/// </summary>
		/// <param name="pProfile">The URL to the profile.</param>
		/// <returns>True if success.</returns>
		public bool InstallProfile(string pProfile)
		{
			// Same flow as InstallStamp: the zip goes into m_strTipsBase\profiles\<name>\ and its
			// first file is imported; the fallback is a .bpx of the same base name in the bundled
			// Help\Profiles folder.
			try
			{
				// Download file, report errors if any.
				string error, contentType;
				MemoryStream oMemoryStream = new MemoryStream();
				bool success = WebUtil.DownloadFile(pProfile, null, -1, out error, out contentType, oMemoryStream);

				// Valid Internet connection and profile is available on the web server.
				if (success && contentType == "application/x-zip-compressed")
				{
					// Rewinds the downloaded stream before unzipping.
					oMemoryStream.Position = 0;

					// Unzip and import
					string profileName = ProfilePath(pProfile);

					// Create the directory if it doesn't exist.
					if (!Directory.Exists(profileName)) Directory.CreateDirectory(profileName);

					this.ExtractZipFile(oMemoryStream, profileName);

					string fileName = Directory.GetFiles(profileName)[0];
					m_oRedline.ImportProfile(fileName, false);
					oMemoryStream.Close();
					return true;
				}
				else
				{
					// Profile is most likely out-of the-box. For non-internet users.
					string fileName = Path.Combine(m_strProfileSuppl, Path.ChangeExtension(GetUrlFileName(pProfile), ".bpx"));

					if (File.Exists(fileName))
					{
						m_oRedline.ImportProfile(fileName, false);
						return true;
					}
					else
					{
						if (!string.IsNullOrEmpty(error))
							PDFUtil.Report.Err(error);

						oMemoryStream.Close();
						m_oRedline.DoErrorMessage(Resources.NoInternetProfileDownloadInfo);
						return false;
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		private string ProfilePath(string pURL)
		{
			string fileName = Path.GetFileNameWithoutExtension(GetUrlFileName(pURL));
			string folder = m_strTipsBase + "\\profiles\\" + fileName + "\\";
			return folder;
		}

		/// <summary>
		/// Declared with new, so it hides rather than overrides the base method; it wires the Load
		/// handler and routes drag and drop on the panel itself to m_oRedline.
		/// </summary>
		private new void InitializeComponent()
		{
			this.SuspendLayout();

			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.Name = "StartPanel";
			this.Size = new System.Drawing.Size(915, 737);
			this.Load += new System.EventHandler(this.StartPanel_Load);
			this.DragDrop += new DragEventHandler(StartPanel_DragDrop);
			this.DragEnter += new DragEventHandler(StartPanel_DragEnter);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disp)
		{
			if (disp)
				if (components != null)
					components.Dispose();

			base.Dispose(disp);
		}

		#region Members

		private System.ComponentModel.IContainer components;

		// start page variables
		private bool m_bStartRecentsBeingLoaded = false;
		/// <summary>
		/// Each "being loaded" flag is set to true just before its frame or page is navigated and
		/// cleared by webBrowser_DocumentCompleted when that document finishes; background threads
		/// poll these flags to avoid overlapping navigations.
		/// </summary>
		private bool m_bStartDidYouKnowBeingLoaded = false;
		private bool m_bStartDidYouKnowHeaderBeingLoaded = false;
		private bool m_bStartMainBeingLoaded = false;
		private bool m_bStartResourcesBeingLoaded = false;
		private bool m_bStartNewsBeingLoaded = false;
		private bool m_bStartRevuStartPageBeingLoaded = false;
		/// <summary>
		/// Set once the start page has been navigated; GetLatestTips(bool) keeps waiting until it
		/// is true.
		/// </summary>
		private bool m_bStartPageNavigated = false;
		/// <summary>
		/// False until the first full Refresh ends; while false, Refresh runs the version checks
		/// and image copy and starts the background tip and manifest downloads, and UpdateTips
		/// steps to the next tip.
		/// </summary>
		private bool m_bFirstRun = false;
		/// <summary>
		/// Set after GetNewsContent extracts fresh news; under ONCE_PER_LAUNCH later refreshes then
		/// read news and tips from the local copies instead of going online again.
		/// </summary>
		private bool m_bNewTipsAvailable = false;
		/// <summary>
		/// One-shot direction requests from the nexttip and previoustip links; UpdateTips reads and
		/// then clears both.
		/// </summary>
		private bool m_bNextTipReverse = false;
		private bool m_bPrevTipReverse = false;
		private bool m_bDragOccurring = false;
		/// <summary>
		/// Set when the screen DPI divided by 72 exceeds 1.6; ConvertName then allows 420 instead
		/// of 340 pixels for a recent-file name.
		/// </summary>
		private bool m_bLargeText = false;
		/// <summary>
		/// Chooses whether a full refresh shows the resources page or the start page.
		/// </summary>
		private bool m_bDisplayResources = false;
		//
		private string m_strNewsSource;
		/// <summary>
		/// Holds the local manifest path, the online tips URL, or a marker string that matches
		/// neither; after each full start-page refresh it is reset to the manifest path, which
		/// UpdateTips checks with File.Exists.
		/// </summary>
		private string m_strTipSource;
		/// <summary>
		/// Language code restored from user settings; CopyImages, CheckHTMLVersion and
		/// GetLatestTipFiles compare it with the current UI language to force localized files to be
		/// recopied.
		/// </summary>
		private string m_strLanguage;
		/// <summary>
		/// Serializes the news download and extraction in GetNewsContent.
		/// </summary>
		private object m_oUserPrefsConflictLock;
		/// <summary>
		/// Guards reading, deleting and rewriting Tips.xml; C# lock is reentrant, so the nested
		/// locks in ReadTipsXML and LockTipsXMLAccess do not block a thread that already holds it.
		/// </summary>
		private object m_oUserPrefsTipsLock;
		private string m_strStartPage;
		private string m_strStartResourcesPage;
		/// <summary>
		/// Root of the cached start page: holds the HTML files plus tips, images, stamps, toolsets
		/// and profiles subfolders.
		/// </summary>
		private string m_strTipsBase;
		private string m_strTipManifest;
		private string m_strNewsBase;
		private string m_strUserPreferences;
		/// <summary>
		/// These statics are filled by SetRedline and shared across every StartPanel; they must be
		/// set before a refresh uses them for version checks and download URLs.
		/// </summary>
		private static string m_strVersion;
		private static string m_strTipsContentBase;
		private static string m_strNewsContentBase;
		private static string m_strTipsURL;
		/// <summary>
		/// Bundled documents and folders under Help, next to the folder that holds the executable.
		/// </summary>
		internal string m_strNewsSuppl;
		private string m_strTipsSuppl;
		internal string m_strTutorialsSuppl;
		private string m_strToolsetsSuppl;
		private string m_strProfileSuppl;
		private String m_strGoogleSearch = "";
		/// <summary>
		/// Holds a tip's index attribute value, not a list position; -1 means none shown yet. Saved
		/// and restored as TipIndex.
		/// </summary>
		private int m_intCurrentTipIndex = -1;
		/// <summary>
		/// The primary tip index last shown, saved as PrimaryTipViewed, so UpdateTips shows a given
		/// primary tip only once.
		/// </summary>
		private int m_intPrimaryTipIndexPrev = -1;
		/// <summary>
		/// Source folder for the embedded, localized start page files that are copied into
		/// m_strTipsBase.
		/// </summary>
		private string m_strTipsLocation = Path.Combine(PreferenceCan.COMMON_FILES_LOCATION, "StartPage");
		/// <summary>
		/// Start page images that CopyImages copies into m_strTipsBase\images when missing or when
		/// the language changed.
		/// </summary>
		private static string[] m_oImageFiles = new string[] {
			"bgfx_extensions.gif", "bgfx_profiles.gif", 
			"bgfx_quickstartguide.gif", "bgfx_resources.gif", "bgfx_stamps.gif", 
			"bgfx_toolsets.gif", "bgfx_recents.png", "bgfx_tutorials.gif",
			"document_16x16.png", "spacer.gif", "checkmark.png", "google_search.gif",
			"title_didyouknow.png", "title_extensions.png", "title_profiles.png",
			"title_quickstartguide.png", "title_recents.png", "title_resources.png", "title_stamps.png",
			"title_toolsets.png", "title_tutorials.png"
		};

		/// <summary>
		/// Used only by FirstImageExists: if any of these is found in the images folder, the
		/// constructor empties that folder.
		/// </summary>
		private static String[] m_oResourceImageFiles = new string[] {
			"backgfx.gif", "circle-arrow.gif", "corner-bl.gif",
			"corner-br.gif", "corner-tl.gif", "corner-tr.gif", "icon-keyboard.gif", "icon-resources.gif",
			"icon-tutorials.gif", "icon-usg6.gif", "icon-videos.gif", "icon-toolsets.gif", "doc-icon-16x16.gif",
			"doc-icon-watermark.gif", "tabs-hover.gif", "tabs-wait.gif", "tabs-active.gif",
			"resources_stamps.gif", "resources_toolsets.gif", "bloogle_poweredby.gif",
			"insider-logo.jpg"
		};
		#endregion

		#region Constructor

		/// <summary>
		/// Sets up the browser, the locks and all cached and bundled paths, then prepares the cache
		/// folders; nothing is navigated until a refresh runs.
		/// </summary>
		public StartPanel(ADocumentTab pParentTab)
		  : base(pParentTab)
		{
			InitializeComponent();

			// Exposes this panel's public members to page script and turns off the browser's own
			// keyboard shortcuts.
			webBrowser.ObjectForScripting = this;
			webBrowser.WebBrowserShortcutsEnabled = false;

			m_oUserPrefsConflictLock = new object();
			m_oUserPrefsTipsLock = new object();

			m_strUserPreferences = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
			  "\\Mirilix Software\\Redline\\UserPreferences.xml";

			// set file paths
			m_strTipsBase = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
			  "\\Mirilix Software\\Redline\\StartPage";

			m_strStartPage = m_strTipsBase + "\\RevuStartPage.html";
			m_strStartResourcesPage = m_strTipsBase + "\\Resources.html";
			m_strTipManifest = m_strTipsBase + "\\Tips.xml";
			m_strNewsBase = m_strTipsBase + "\\News.html";

			// Application.StartupPath is the executable's folder; its parent is taken so the Help
			// paths below sit beside that folder.
			string redlineFolder = Path.GetDirectoryName(Application.StartupPath);
			m_strNewsSuppl = redlineFolder + "\\Help\\MirilixUserGuide7.pdf";
			m_strTipsSuppl = redlineFolder + "\\Help\\quicktips.pdf";
			m_strTutorialsSuppl = redlineFolder + "\\Help\\Tutorials\\";
			m_strToolsetsSuppl = redlineFolder + "\\Help\\Toolsets";
			m_strProfileSuppl = redlineFolder + "\\Help\\Profiles";

			// Folder creation errors are reported but do not stop construction; later file writes
			// will then fail and report on their own.
			try
			{
				// Create the base directory if it doesn't exist. 
				if (!Directory.Exists(m_strTipsBase))
					Directory.CreateDirectory(m_strTipsBase);

				if (!Directory.Exists(m_strTipsBase + "\\tips"))
					Directory.CreateDirectory(m_strTipsBase + "\\tips");

				if (!Directory.Exists(m_strTipsBase + "\\images"))
					Directory.CreateDirectory(m_strTipsBase + "\\images");

				// Do we need to check the version of the images?
				if (FirstImageExists())
				{
					// When any resource image is present, every file in the images folder is
					// deleted, each delete guarded separately; CopyImages then restores the start
					// page images on the first refresh.
					string[] files = Directory.GetFiles(m_strTipsBase + "\\images");

					foreach (string file in files)
					{
						try
						{
							File.Delete(file);
						}
						catch { }
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		#endregion
		#region Private Methods

		private void StartPanel_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Does nothing while the panel is hidden unless pCompleted is true, so a hidden panel can
		/// still be refreshed on request.
		/// </summary>
		private void Refresh(bool pCompleted)
		{
			if (!this.Visible && !pCompleted)
				return;

			if (!m_bFirstRun)
			{
				// Do we have GDI rendering issues?
				Graphics oGFX;
				float dpiDiffX;
				try
				{
					// Example: at 120 DPI, 120 / 72 is about 1.67, above 1.6, so large text is
					// used; at 96 DPI the ratio is about 1.33 and it is not.
					oGFX = this.CreateGraphics();
					dpiDiffX = (oGFX.DpiX / 72);

					if (dpiDiffX > 1.6)
						m_bLargeText = true;
				}
				catch { }

				// Copy Background and images
				try
				{
					// Image copy failures are ignored so the page still loads, possibly with
					// missing images.
					CopyImages();
				}
				catch { }

				// Remove outdated copies of the startpage and its dependencies.

				if (File.Exists(m_strStartPage))
				{
					// Each check deletes a cached file whose version tag or language is stale;
					// this must happen before the ReplaceHTML calls below, which write a file only
					// when it is absent.
					CheckHTMLVersion(m_strStartPage, 8);
				}

				string startpagejs = String.Format("{0}\\{1}.js", this.m_strTipsBase, "RevuStartPage");

				if (File.Exists(startpagejs))
				{
					CheckHTMLVersion(startpagejs, 2);
				}

				string startpagecss = String.Format("{0}\\{1}.css", this.m_strTipsBase, "RevuStartPage");

				if (File.Exists(startpagecss))
				{
					CheckHTMLVersion(startpagecss, 2);
				}

				// Check the side frame and its dependencies.

				string mainporthtml = String.Format("{0}\\{1}.html", this.m_strTipsBase, "Main");

				if (File.Exists(mainporthtml))
				{
					CheckHTMLVersion(mainporthtml, 2);
				}

				string newshtml = this.m_strTipsBase + "\\News.html";

				if (File.Exists(newshtml))
				{
					this.CheckHTMLVersion(newshtml, 8);
				}

				// Check the Resources html

				if (File.Exists(m_strStartResourcesPage))
				{
					this.CheckHTMLVersion(m_strStartResourcesPage, 3);
				}

				// Check the main frame and its dependencies.

				string bodyhtml = String.Format("{0}\\{1}.html", this.m_strTipsBase, "Directories");

				if (File.Exists(bodyhtml))
				{
					// These files are kept only if they contain "<!-- version: -1"; none of the
					// ReplaceHTML calls below writes them again.
					this.CheckHTMLVersion(bodyhtml, -1);
				}

				string infohtml = String.Format("{0}\\{1}.html", this.m_strTipsBase, "Information");

				if (File.Exists(infohtml))
				{
					this.CheckHTMLVersion(infohtml, -1);
				}

				string spryjs = String.Format("{0}\\{1}.js", this.m_strTipsBase, "SpryTabbedPanels");

				if (File.Exists(spryjs))
				{
					this.CheckHTMLVersion(spryjs, -1);
				}

				string spryfs = String.Format("{0}\\{1}.css", this.m_strTipsBase, "SpryTabbedPanels");

				if (File.Exists(spryfs))
				{
					this.CheckHTMLVersion(spryfs, -1);
				}
			}

			// Copy the embedded html files.

			ReplaceHTML(SF_HTML.RevuStartPage);
			// Each call writes the embedded copy only when the cached file is absent, so only
			// files just deleted or never written get refreshed.
			ReplaceHTML(SF_HTML.RevuStartPage, W_EXT.CSS);
			ReplaceHTML(SF_HTML.RevuStartPage, W_EXT.JS);
			ReplaceHTML(SF_HTML.DidYouKnowHeader);
			ReplaceHTML(SF_HTML.DidYouKnow);
			ReplaceHTML(SF_HTML.News);
			ReplaceHTML(SF_HTML.Main);
			ReplaceHTML(SF_HTML.Resources);

			// try getting the latest tips online

			if (!m_bDisplayResources)
			{
				// copy recent files 
				WriteRecentsHTML();

				// DAILY and WEEKLY go online when the local file is missing or at least 1 or 7
				// whole days old. Example: DAILY with News.html last written 30 hours ago gives an
				// age of 1 day, so news comes from online. ONCE_PER_LAUNCH goes online until
				// GetNewsContent has extracted news, then stays local.
				switch ((NEWS_REFRESH_FREQUENCY_ENUM)PreferenceKeg.StartupNewsRefreshInterval)
				{
					case NEWS_REFRESH_FREQUENCY_ENUM.NEVER:
						m_strNewsSource = m_strNewsBase;
						// A marker that never equals the tips URL, so no manifest download starts;
						// it is replaced by the manifest path further down.
						m_strTipSource = "Get_embedded_default_tip_manifest";

						break;
					case NEWS_REFRESH_FREQUENCY_ENUM.DAILY:
						if (GetFileAge(m_strNewsBase, 1))
							m_strNewsSource = m_strNewsContentBase;
						else
							m_strNewsSource = m_strNewsBase;

						if (GetFileAge(m_strTipManifest, 1))
							m_strTipSource = m_strTipsURL;
						else
							m_strTipSource = m_strTipManifest;

						break;
					case NEWS_REFRESH_FREQUENCY_ENUM.WEEKLY:
						if (GetFileAge(m_strNewsBase, 7))
							m_strNewsSource = m_strNewsContentBase;
						else
							m_strNewsSource = m_strNewsBase;

						if (GetFileAge(m_strTipManifest, 7))
							m_strTipSource = m_strTipsURL;
						else
							m_strTipSource = m_strTipManifest;

						break;
					case NEWS_REFRESH_FREQUENCY_ENUM.ONCE_PER_LAUNCH:
						if (m_bNewTipsAvailable)
						{
							m_strNewsSource = m_strNewsBase;
							m_strTipSource = m_strTipManifest;
						}
						else
						{
							m_strNewsSource = m_strNewsContentBase;
							m_strTipSource = m_strTipsURL;
						}
						break;
					default:
						m_strNewsSource = m_strNewsBase;
						m_strTipSource = "Get_embedded_default_tip_manifest";
						break;
				}

				try
				{

					// If we are checking for new tips, go get it now
					if (m_strTipSource == m_strTipsURL && !m_bFirstRun)
					{
						Thread oHTMLPrefsThread = new Thread(new ThreadStart(this.GetLatestTips));
						oHTMLPrefsThread.IsBackground = true;
						oHTMLPrefsThread.Start();
					}

					// Under the tips lock, a missing manifest is copied from the embedded
					// localized Tips.xml; an existing one whose Version attribute differs from
					// m_strVersion is deleted and replaced the same way.
					lock (m_oUserPrefsTipsLock)
					{
						if (!File.Exists(m_strTipManifest))
						{
							// default to embedded tips.xml 

							LocalizationUtil.CopyLocalizedFile(m_strTipsLocation + "\\Tips.xml", m_strTipManifest);
						}
						else
						{
							// is local version of tips.xml up-to-date?
							if (!CheckTipManifestVersion())
							{
								LockTipsXMLAccess();
								LocalizationUtil.CopyLocalizedFile(m_strTipsLocation + "\\Tips.xml", m_strTipManifest);
							}
						}
					}

					// From here on UpdateTips always reads the local manifest, whichever source
					// was chosen above.
					m_strTipSource = m_strTipManifest;

					// Always try to get the new tips version if online.
					if (!m_bFirstRun)
					{
						Thread oHTMLPrefsThread = new Thread(new ThreadStart(this.GetLatestTipFiles));
						oHTMLPrefsThread.IsBackground = true;
						oHTMLPrefsThread.Start();
					}
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}

			// Display start page version or resources version?

			if (!m_bBrowserDisposed && !webBrowser.Disposing)
			{
				// The resources page uses only its own loading flag; the start page frames are
				// left untouched.
				if (m_bDisplayResources)
				{
					m_bStartResourcesBeingLoaded = true;
					webBrowser.Navigate(m_strStartResourcesPage, false);
				}
				else
				{
					// All start page flags are raised before Navigate, so background pollers wait
					// until DocumentCompleted has cleared each one.
					m_bStartPageNavigated = true;
					m_bStartRecentsBeingLoaded = true;
					m_bStartDidYouKnowBeingLoaded = true;
					m_bStartDidYouKnowHeaderBeingLoaded = true;
					m_bStartMainBeingLoaded = true;
					m_bStartNewsBeingLoaded = true;
					m_bStartRevuStartPageBeingLoaded = true;
					//
					webBrowser.Navigate(m_strStartPage, false);

					// News is downloaded only when the switch chose the online source.
					if (m_strNewsSource == m_strNewsContentBase)
					{
						Thread oHTMLPrefsThread = new Thread(new ThreadStart(this.GetNewsContent));
						oHTMLPrefsThread.IsBackground = true;
						oHTMLPrefsThread.Start();
					}
				}
			}

			// Marks the first full refresh as done, which disables the version checks and
			// first-run downloads on later refreshes.
			m_bFirstRun = true;
		}

		private void ReplaceHTML(string pFile)
		{
			this.ReplaceHTML(pFile, ".html");
		}

		/// <summary>
		/// Returns without touching an existing cached file, and skips writing when the embedded
		/// content is empty.
		/// </summary>
		private void ReplaceHTML(string pFile, string pExt)
		{
			string replacementFullPath = this.m_strTipsBase + "\\" + pFile + pExt;
			if (File.Exists(replacementFullPath))
				return;

			// Get the embedded file

			string contents = GetHTML(pFile, pExt);

			if (contents != string.Empty)
			{
				WriteStringToFile(contents, replacementFullPath);
			}
		}

		private string GetHTML(string file)
		{
			return GetHTML(file, ".html");
		}

		/// <summary>
		/// Only RevuStartPage honours pExt, reading the .js or .css sibling of its HTML; every
		/// other name reads its .html file whatever the extension.
		/// </summary>
		private string GetHTML(string file, string pExt)
		{
			string contents = string.Empty;

			switch (file)
			{

				case "RevuStartPage":

					if (pExt == ".html")
					{
						contents = LocalizationUtil.ReadLocalizedFileToStringUTF8(m_strTipsLocation + "\\RevuStartPage.html");

						// When StaplerExists is false, the Create link is removed and the version
						// marker becomes "<!-- version: s", which is the form CheckHTMLVersion
						// looks for in that case.
						if (!CreatePDFDialogs.StaplerExists)
						{
							contents = contents.Replace("&nbsp;&nbsp;<a href=\"create\">Create</a>&nbsp;&nbsp;|", "")
								.Replace("<!-- version: ", "<!-- version: s");
						}
					}
					else if (pExt == ".js")
					{
						// special case
						return LocalizationUtil.ReadLocalizedFileToStringUTF8(m_strTipsLocation + Path.ChangeExtension("\\RevuStartPage.html", ".js"));
					}
					else
					{
						return LocalizationUtil.ReadLocalizedFileToStringUTF8(m_strTipsLocation + Path.ChangeExtension("\\RevuStartPage.html", ".css"));
					}
					break;

				default:
					return LocalizationUtil.ReadLocalizedFileToStringUTF8(m_strTipsLocation + "\\" + file + ".html");

			}

			return contents;
		}

		private string GetPath(string file)
		{
			// Always builds an .html path in the cache root; the name also serves as the frame
			// name in Navigate calls.
			return this.m_strTipsBase + "\\" + file + ".html";

		}

		private void ReplaceHTMLText(string pFile, string find, string replacement)
		{
			// Starts from the embedded template, not the cached file, so each call replaces the
			// output of the previous one instead of adding to it.
			StringBuilder docText = new StringBuilder(GetHTML(pFile));

			docText.Replace(find, replacement);

			WriteStringToFile(docText.ToString(), GetPath(pFile));
		}

		private void ReplaceDidYouKnowHTMLText(string pFile)
		{
			// pFile holds the tip body, not a path; the placeholder is first expanded into a
			// graphic cell and a text cell.
			StringBuilder docText = new StringBuilder(GetHTML(SF_HTML.DidYouKnow));

			docText.Replace("<!--Insert Tip-->", "<tr><td align=\"center\" width=\"100%\" valign=\"top\"><!--Insert Tip Graphic-->" +
				"</td></tr><tr><td valign=\"top\"><!--Insert Tip Text--></td></tr>");

			// split into image and text
			int offset = pFile.IndexOf(">");
			string image = pFile.Substring(0, offset).Replace("\"right\"", "\"center\"");
			string text = pFile.Substring(offset + 1);

			docText.Replace("<!--Insert Tip Graphic-->", image);
			docText.Replace("<!--Insert Tip Text-->", text);

			WriteStringToFile(docText.ToString(), GetPath(SF_HTML.DidYouKnow));
		}

		private void WriteRecentsHTML()
		{
			// Each row links to the full path, shows it as the tooltip and displays the file name
			// shortened by ConvertName.
			string strInsert = "";
			int cnt = 0;

			if (m_oRedline.GetRecentDocuments().RecentFiles.Length > 0)
			{
				string[] filePaths = m_oRedline.GetRecentDocuments().RecentFiles;

				foreach (string filePath in filePaths)
				{
					string fileName = Path.GetFileName(filePath);

					cnt++;

					// cnt is incremented before this test, so with a limit of 5 and 8 recent files
					// the sixth pass breaks and 5 rows are written.
					if (cnt > PreferenceKeg.RecentFileDisplayLimit)
						break;

					strInsert += "<tr height=\"20\"><td>&nbsp;&nbsp;<a href=\"";
					strInsert += filePath;
					strInsert += "\" title=\"";
					strInsert += filePath;
					strInsert += "\">";
					strInsert += "<img src=\"images\\document_16x16.png\" border=\"0\" width=\"16px\" height=\"16px\"> ";

					strInsert += ConvertName(fileName);
					strInsert += "</a></td></tr>";
				}

				ReplaceHTMLText(SF_HTML.Recents, "<!--Insert Files-->", strInsert);
			}
			else
			{
				// With no recent files, a decorative image row fills the frame instead.
				strInsert = "<tr><td width=\"300px\" height=\"200\" valign=\"bottom\" align=\"right\"><img src=\"images\\bgfx_recents.png\" border=\"0\"></td></tr>";
				ReplaceHTMLText(SF_HTML.Recents, "<!--Insert Files-->", strInsert);
			}
		}

		/// <summary>
		/// Trims a name that is too wide for the recents frame and appends "...".
		/// </summary>
		private string ConvertName(string pFilePath)
		{
			const double maxWidth = 340;
			Font someFont = new Font("Arial", 13, FontStyle.Regular);

			Size textSize = TextRenderer.MeasureText(pFilePath, someFont);

			double widthToTest = maxWidth;
			if (m_bLargeText)
				widthToTest = 420;

			// Trimming goes 20 pixels below the limit to leave room for the ellipsis. Example:
			// with the 340 limit, a name measuring 400 pixels loses one character at a time until
			// it measures 320 or less.
			if (textSize.Width > widthToTest)
			{
				StringBuilder filePath = new StringBuilder(pFilePath);

				while (textSize.Width > widthToTest - 20)
				{
					filePath.Remove(filePath.Length - 1, 1);
					textSize = TextRenderer.MeasureText(filePath.ToString(), someFont);
				}

				filePath.Append("...");

				someFont.Dispose();
				return filePath.ToString();
			}
			else
			{
				someFont.Dispose();
				return pFilePath;
			}
		}

		/// <summary>
		/// Runs on a background thread: downloads News.zip, extracts it over the cached news once
		/// the news frame is idle, then re-navigates that frame.
		/// </summary>
		private void GetNewsContent()
		{
			try
			{
				bool bSuccess = true;

				// Get remote news.zip to replace the news.html 
				// lock file write for necessary resources

				lock (m_oUserPrefsConflictLock)
				{
					string tempFileName = m_strTipsBase + "\\News.zip";

					byte[] remoteNews = ReadOnlineFileToBytes(m_strNewsContentBase);
					WriteBytesToFile(remoteNews, tempFileName);

					// unzip contents
					int i = 0;
					// Waits at most about 101 polls of 50 ms, roughly 5 seconds, for the news
					// frame to finish loading before extracting; on timeout the download is left
					// unextracted.
					while (m_bStartNewsBeingLoaded)
					{
						if (i++ > 100)
						{
							PDFUtil.Report.Err("Unable to get updated news at this time.");
							bSuccess = false;
							break;
						}

						Thread.Sleep(50);
					}

					if (bSuccess)
					{
						try
						{
							ExtractZipFile(tempFileName, m_strTipsBase);
							// Only a successful extraction sets this, which switches
							// ONCE_PER_LAUNCH refreshes to the local copies.
							m_bNewTipsAvailable = true;
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e);
						}
					}
				}

				// once done, refresh our tips list
				if (bSuccess)
				{
					bool bFailed = false;

					// wait till browser returns to ready state -prevents overlapped navigation
					int i = 0;
					// A second wait of roughly 2 seconds, this time for both the news frame and
					// the start page, prevents overlapping navigation.
					while (m_bStartNewsBeingLoaded || m_bStartRevuStartPageBeingLoaded)
					{
						if (i++ > 100)
						{
							bFailed = true;
							PDFUtil.Report.Err("Problem with news navigation. The news portion of the Start Page should be updated next time Revu is launched.");
							break;
						}

						Thread.Sleep(20);
					}

					if (!bFailed && !m_bBrowserDisposed && !webBrowser.Disposing)
					{
						// The browser control may only be touched from the UI thread, so the
						// navigation is marshalled with BeginInvoke; the flag is raised first so
						// later pollers wait for it.
						this.BeginInvoke((MethodInvoker)delegate
						{
							m_bStartNewsBeingLoaded = true;
							webBrowser.Navigate(GetPath(SF_HTML.News), SF_HTML.News);
						});
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Saves the current manifest text when its version matches, downloads the online manifest
		/// outside the lock, then swaps files under the lock and restores a usable manifest if the
		/// new one is missing or has the wrong version.
		/// </summary>
		private void GetLatestTips()
		{
			try
			{
				string existing = null;

				if (File.Exists(m_strTipManifest))
					if (CheckTipManifestVersion())
						existing = ReadTipsXML(); // keep what is already there

				// Get remote tips
				byte[] remoteTips = ReadOnlineFileToBytes(m_strTipsURL);
				lock (m_oUserPrefsTipsLock)
				{
					LockTipsXMLAccess();

					// overwrite 
					WriteBytesToFile(remoteTips, m_strTipManifest);

					// if new file is bad (probably because online, 
					// but www cannot be reached), revert to current file
					if (!File.Exists(m_strTipManifest) || !CheckTipManifestVersion())
					{
						LockTipsXMLAccess();
						if (existing != null)
						{
							// Prefers the previous valid manifest; the embedded localized copy is
							// used only when there was none.
							WriteStringToFile(existing, m_strTipManifest);
						}
						else
						{
							LocalizationUtil.CopyLocalizedFile(m_strTipsLocation + "\\Tips.xml", m_strTipManifest);
						}
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Returns true only when the root element is startpagetips and carries a Version attribute
		/// equal to m_strVersion, for example "7_0_0"; a missing file or bad XML is reported and
		/// returns false.
		/// </summary>
		private bool CheckTipManifestVersion()
		{
			try
			{
				string documentContents = ReadTipsXML();

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(documentContents);

				System.Xml.XmlNode indexNode = doc.SelectSingleNode("startpagetips");

				if (indexNode != null)
				{
					foreach (XmlAttribute att in indexNode.Attributes)
					{
						if (att.Name == "Version" && att.Value == m_strVersion)
						{
							return true;
						}
					}
				}

				return false;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		/// <summary>
		/// Reads the manifest under the tips lock so it is never read while another thread deletes
		/// or rewrites it.
		/// </summary>
		private string ReadTipsXML()
		{
			// synchronize access
			 
			string documentContents;

			lock (m_oUserPrefsTipsLock)
			{
				documentContents = ReadFileToString(m_strTipManifest);
				return documentContents;
			}
		}

		/// <summary>
		/// Deletes the manifest under the tips lock; callers write a replacement right after.
		/// </summary>
		private void LockTipsXMLAccess()
		{
			// synchronize access
			lock (m_oUserPrefsTipsLock)
			{
				try
				{
					if (File.Exists(m_strTipManifest))
						File.Delete(m_strTipManifest);						
				}			
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}
		}

		/// <summary>
		/// Makes sure each tip listed in the manifest has unpacked files, then rebuilds the tip
		/// HTML and navigates the tip frames; that last step runs even when the unpacking part
		/// failed.
		/// </summary>
		private void GetLatestTipFiles()
		{
			try
			{
				// synchronize access
				int cnt = 0;
				int cntMax = -1;
				string checkTips = ReadTipsXML();
				XmlNode indexNode;

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(checkTips);

				indexNode = doc.SelectSingleNode("startpagetips");
				if (indexNode == null)
				{
					return;
				}

				XmlNodeList usableTips = indexNode.SelectNodes("tip");
				if (usableTips == null)
				{
					return;
				}

				// Under localization, a UI language that differs from the saved one forces every
				// tip to be unpacked again.
				bool forcedReload = false;
				string lang;
				if (LocalizationUtil.IsInternational)
				{
					lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
					forcedReload = lang != m_strLanguage;
				}

				// first get the primary tip, if exists

				XmlNode primary = indexNode.SelectSingleNode("primary");
				if (primary != null)
				{
					if (primary.FirstChild.Value != null)
					{
						// The primary tip is unpacked first so it is available earliest; a
						// non-numeric value makes Int32.Parse throw, which is caught below.
						cntMax = Int32.Parse(primary.FirstChild.Value);

						foreach (XmlNode tipNode in usableTips)
						{
							int index = Int32.Parse(tipNode.Attributes.GetNamedItem("index").Value);
							if (cntMax == index)
							{
								TryTipFile(tipNode, forcedReload, ref cnt);
							}
						}
					}
				}

				// This pass includes the primary tip again; it is skipped unless a reload is
				// forced, because its HTML already exists.
				foreach (XmlNode tipNode in usableTips)
				{
					TryTipFile(tipNode, forcedReload, ref cnt);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}

			// refresh page
			try
			{
				UpdateTips();
				// Uses the delayed wait, which also waits for the start page document before the
				// tip frames are navigated.
				GetLatestTips(true);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Example for path "tip12": returns early when tips\tip12\tip12.html exists and no reload
		/// is forced; otherwise it unpacks the bundled Tips\tip12.zip, or downloads &lt;tips
		/// base&gt;tips/tip12.zip into tips\tip12.zip and extracts that.
		/// </summary>
		private void TryTipFile(XmlNode tipNode, bool forceReload, ref int cnt)
		{
			XmlNode tipIDNode = tipNode.SelectSingleNode("path");
			if (tipIDNode == null)
				return;

			string tipID = tipIDNode.FirstChild.Value;

			if (tipID == null)
				return;

			string zip = m_strTipsBase + "\\tips\\" + tipID;

			// check if zipped folder is up to date
			if (forceReload || !File.Exists(zip + "\\" + tipID + ".html"))
			{
				// new style zip

				Stream fs = LocalizationUtil.OpenLocalizedFile(m_strTipsLocation + "\\Tips\\" + tipID + ".zip");
				if (fs != null)
				{
					try
					{
						ExtractZipFile(fs, zip);
					}
					catch (Exception e)
					{
						PDFUtil.Report.Err(e);
					}
					finally
					{
						fs.Close();
					}
				}
				else
				{
					// enough error retries for one loop
					if (PreferenceKeg.StartupNewsRefreshInterval != 0 && !m_bBrowserDisposed && !webBrowser.Disposing && cnt < 10)
					{
						try
						{
							string remoteTip = m_strTipsContentBase + "tips/" + tipID + ".zip";
							byte[] remoteTips = ReadOnlineFileToBytes(remoteTip);
							WriteBytesToFile(remoteTips, zip + ".zip");
							ExtractZipFile(zip + ".zip", zip);
							cnt++;
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e);
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks the tip to show from those whose HTML file exists and writes the DidYouKnow and
		/// DidYouKnowHeader files; each failure case writes a message into the tip placeholder
		/// instead.
		/// </summary>
		private void UpdateTips()
		{
			string body = string.Empty;

			if (!File.Exists(m_strTipSource))
			{
				body = Resources.No_tips_xml_file_found;
				ReplaceHTMLText(SF_HTML.DidYouKnow, "<!--Insert Tip-->", body);
				return;
			}

			int cnt = 0;

			// keep a list of all possible tip indicies
			List<int> xmlListIndices = new List<int>();

			string documentContents = ReadTipsXML();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(documentContents);

			XmlNode indexNode = doc.SelectSingleNode("startpagetips");
			if (indexNode == null)
			{
				body = Resources.No_tips_xml_index_node;
				ReplaceHTMLText(SF_HTML.DidYouKnow, "<!--Insert Tip-->", body);
				return;
			}

			XmlNodeList usableTips = indexNode.SelectNodes("tip");
			if (usableTips == null)
			{
				body = Resources.No_usable_tips;
				ReplaceHTMLText(SF_HTML.DidYouKnow, "<!--Insert Tip-->", body);
				return;
			}

			// cache only existing tips (not orphans) or those with paths to files that are missing
			foreach (XmlNode tipNode in usableTips)
			{
				string tipPath = "";
				string indexString = tipNode.Attributes.GetNamedItem("index").Value;

				if (indexString == null)
					continue;

				int tipIndex = Int32.Parse(indexString);

				XmlNode t = tipNode.SelectSingleNode("path");
				if (t == null)
				{
					continue;
				}

				tipPath = t.FirstChild.Value;

				if (tipPath == null)
				{
					continue;
				}

				tipPath = String.Format("{0}\\tips\\{1}\\{2}.html", Path.GetDirectoryName(m_strStartPage), tipPath, tipPath);

				if (File.Exists(tipPath))
				{
					xmlListIndices.Add(tipIndex);
				}
			}

			if (xmlListIndices.Count == 0)
			{
				body = Resources.No_valid_file_links_tip;
				ReplaceHTMLText(SF_HTML.DidYouKnow, "<!--Insert Tip-->", body);
				return;
			}

			// preferred initially?
			XmlNode primary = indexNode.SelectSingleNode("primary");
			{
				bool found = false;
				if (primary != null)
				{
					if (primary.FirstChild.Value != null)
					{
						cnt = Int32.Parse(primary.FirstChild.Value);
						// The primary tip wins only if it is in the list and differs from the last
						// primary shown; it is then recorded so it is not forced again.
						if (!(cnt == m_intPrimaryTipIndexPrev || !xmlListIndices.Contains(cnt)))
						{
							found = true;
							m_intPrimaryTipIndexPrev = cnt;
						}
					}
				}

				if (!found)
				{
					// cache exists or matched index
					if (xmlListIndices.Contains(m_intCurrentTipIndex))
					{
						int iListPos;

						iListPos = xmlListIndices.IndexOf(m_intCurrentTipIndex);

						// Example with indices [3, 5, 9] and current 5: next gives 9, previous
						// gives 3, and next from 9 wraps to 3. Before the first refresh ends it
						// also steps forward; with no request afterwards it stays on the current
						// tip.
						if (m_bNextTipReverse || !m_bFirstRun)
						{
							iListPos = iListPos + 1;
							if (iListPos >= xmlListIndices.Count) iListPos = 0;
						}
						else if (m_bPrevTipReverse)
						{
							iListPos = iListPos - 1;
							if (iListPos < 0) iListPos = xmlListIndices.Count - 1;
						}

						cnt = xmlListIndices[iListPos];
					}
					// no cache, first node
					else
					{
						// If the current index is not among the valid tips, for example -1 on
						// first use, the first valid tip is shown.
						cnt = xmlListIndices[0];
					}
				}

				m_bNextTipReverse = false;
				m_bPrevTipReverse = false;

				m_intCurrentTipIndex = cnt;

				// definitely not a cached path
				string tipPath = "";

				foreach (XmlNode tipNode in usableTips)
				{
					// use the cached tip path

					int tipCheckIndex = Int32.Parse(tipNode.Attributes.GetNamedItem("index").Value);

					if (tipCheckIndex != cnt)
						continue;

					XmlNode checkPathNode = tipNode.SelectSingleNode("path");
					tipPath = checkPathNode.FirstChild.Value;
					break;
				}

				// refresh html with tips content

				tipPath = Path.GetDirectoryName(m_strStartPage) + "\\tips\\" + tipPath + "\\" + tipPath + ".html";
				body = ReadFileToString(tipPath);

				// A tip file with its own version marker is inserted whole; older tips go through
				// the graphic/text split.
				if (body.Contains("<!-- version:"))
				{
					ReplaceHTMLText(SF_HTML.DidYouKnow, "<!--Insert Tip-->", body);
				}
				else
				{
					ReplaceDidYouKnowHTMLText(body);
				}

				ReplaceHTMLText(SF_HTML.DidYouKnowHeader, "<!--Insert Tip Index-->", m_intCurrentTipIndex.ToString());
			}
		}

		/// <summary>
		/// Waits for the tip frames to be idle, then navigates the DidYouKnowHeader and DidYouKnow
		/// frames on the UI thread; doDelayed polls every 50 ms instead of 20 ms.
		/// </summary>
		private void GetLatestTips(bool doDelayed)
		{
			// wait for pending navigation - auto report errors if necessary
			bool bFailed = false;
			int i = 0;

			// Because && binds tighter than ||, the loop also waits while the start page has not
			// yet been navigated, whatever doDelayed is; doDelayed only adds waiting on the start
			// page document. The cap is about 101 polls.
			while (m_bStartDidYouKnowHeaderBeingLoaded || m_bStartDidYouKnowBeingLoaded || (doDelayed && m_bStartRevuStartPageBeingLoaded || !m_bStartPageNavigated))
			{
				if (i++ > 100)
				{
					bFailed = true;
					PDFUtil.Report.Err("Problem with tip navigation.");
					break;
				}

				if (doDelayed)
				{
					Thread.Sleep(50);
				}
				else
				{
					Thread.Sleep(20);
				}
			}

			// Now copy the Tip content
			if (!bFailed && !m_bBrowserDisposed && !webBrowser.Disposing)
			{
				MethodInvoker navigateTips = delegate
				{
					m_bStartDidYouKnowHeaderBeingLoaded = true;
					m_bStartDidYouKnowBeingLoaded = true;

					webBrowser.Navigate(GetPath(SF_HTML.DidYouKnowHeader), SF_HTML.DidYouKnowHeader);

					// Now copy the Tip content
					webBrowser.Navigate(GetPath(SF_HTML.DidYouKnow), SF_HTML.DidYouKnow);
				};

				// Called both from background threads and from Navigating on the UI thread, so it
				// marshals only when needed.
				if (this.InvokeRequired)
					this.BeginInvoke(navigateTips);
				else
					navigateTips();
			}
		}

		/// <summary>
		/// Flattens the archive: directory parts of entry names are dropped, so every file lands
		/// directly in outFolder and same-named entries overwrite each other. Directory entries are
		/// skipped, data is copied in 2048-byte chunks, the input stream is left open for the
		/// caller, and errors are reported and rethrown.
		/// </summary>
		private void ExtractZipFile(Stream sm, string outFolder)
		{
			try
			{
				ZipInputStream zipinputstream = new ZipInputStream(sm);

				ZipEntry entry;

				while ((entry = zipinputstream.GetNextEntry()) != null)
				{
					// create the directory specified 
					if (!Directory.Exists(outFolder))
						Directory.CreateDirectory(outFolder);

					if (Path.GetFileName(entry.Name) == string.Empty)
						continue;
					else
					{
						string fileName;

						fileName = outFolder + "\\" + Path.GetFileName(entry.Name);

						if (fileName == string.Empty)
							continue;
						else
						{
							using (FileStream stream = File.Create(fileName))
							{
								int size = 2048;
								byte[] data = new byte[2048];

								while (true)
								{
									size = zipinputstream.Read(data, 0, data.Length);
									if (size > 0)
									{
										stream.Write(data, 0, size);
									}
									else
									{
										break;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				throw;
			}
		}

		private void ExtractZipFile(string pSourceFile, string pOutput)
		{
			// Throws when the downloaded file is missing, so callers see a failed download as an
			// exception.
			if (!File.Exists(pSourceFile))
				throw new Exception(Resources.Exception_downloading);

			Stream oSourceStream = File.OpenRead(pSourceFile);
			try
			{
				ExtractZipFile(oSourceStream, pOutput);
			}
			finally
			{
				if (oSourceStream != null)
					oSourceStream.Close();
			}
		}

		/// <summary>
		/// Deletes pFile when the UI language has changed since the saved session, or when it lacks
		/// the tag "&lt;!-- version: N" ("&lt;!-- version: sN" when StaplerExists is false).
		/// Example: CheckHTMLVersion(page, 8) keeps a file containing "&lt;!-- version: 8". A
		/// failed delete is reported and the old file stays.
		/// </summary>
		private void CheckHTMLVersion(string pFile, int pVersion)
		{
			bool outdated = false;
			if (LocalizationUtil.IsInternational)
			{
				string language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
				outdated = language != m_strLanguage;
			}

			if (!outdated)
			{
				string contents = ReadFileToString(pFile);
				string versionTag = "<!-- version: " + pVersion.ToString();

				if (!CreatePDFDialogs.StaplerExists)
					versionTag = "<!-- version: s" + pVersion.ToString();

				outdated = !contents.Contains(versionTag);
			}

			if (outdated)
			{
				try
				{
					File.Delete(pFile);
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}
		}

		protected override void WebRefresh()
		{
			// A full refresh that is skipped while the panel is hidden.
			Refresh(false, false);
		}

		internal void RefreshStartPage(bool pCompleted)
		{
			// Asks for the light path that only rebuilds the recent-files frame when possible.
			Refresh(pCompleted, true);
		}

		private void Refresh(bool pCompleted, bool pRecentsOnly)
		{
			// The recents-only path applies only after the first full refresh, while the start
			// page rather than the resources page is shown and refreshes are not suppressed;
			// otherwise a full refresh runs.
			if (pRecentsOnly && m_bFirstRun && !m_bDisplayResources && !m_bSuppressRecentsRefresh)
			{
				WriteRecentsHTML();

				// The thread waits about 2 seconds at most for the recents frame and the start
				// page to finish loading, then navigates the recents frame on the UI thread.
				Thread oRecentsThread = new Thread(new ThreadStart(delegate
				{
					try
					{
						bool bFailed = false;
						int i = 0;
						while (m_bStartRecentsBeingLoaded || m_bStartRevuStartPageBeingLoaded)
						{
							if (i++ > 100)
							{
								bFailed = true;
								PDFUtil.Report.Err("Problem with recent files frame navigation.");
								break;
							}

							Thread.Sleep(20);
						}

						if (!bFailed && !m_bBrowserDisposed && !webBrowser.Disposing)
						{
							this.BeginInvoke((MethodInvoker)delegate
							{
								m_bStartRecentsBeingLoaded = true;
								webBrowser.Navigate(GetPath(SF_HTML.Recents), SF_HTML.Recents);
							});
						}
					}
					catch (Exception ex)
					{
						PDFUtil.Report.Err(ex);
					}
				}));
				oRecentsThread.IsBackground = true;
				oRecentsThread.Start();
			}
			else
			{
				Refresh(pCompleted);
			}
		}

		#region Caching
		/// <summary>
		/// Copies each start page image that is missing, or all of them after a language change;
		/// any failure silently ends the copy.
		/// </summary>
		private void CopyImages()
		{
			try
			{
				bool internationalChange = false;
				if (LocalizationUtil.IsInternational)
				{
					string language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
					internationalChange = m_strLanguage != language;
				}

				for (int i = 0; i < m_oImageFiles.Length; i++)
				{
					string fileName = m_oImageFiles[i];
					string outputFullPath = m_strTipsBase + "\\images\\" + fileName;
					bool fileExists = File.Exists(outputFullPath);

					// Is the start page new or localized?
					if (!fileExists || internationalChange)
					{
						if (fileExists)
							File.Delete(outputFullPath);

						string inPath = m_strTipsLocation + "\\Images\\" + fileName;
						LocalizationUtil.CopyLocalizedFile(inPath, outputFullPath);
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Returns true when any resource image is present; file system errors count as false.
		/// </summary>
		private bool FirstImageExists()
		{
			try
			{
				for (int i = 0; i < m_oResourceImageFiles.Length; i++)
				{
					if (File.Exists(m_strTipsBase + "\\images\\" + m_oResourceImageFiles[i]))
						return true;
				}

				return false;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region IPanelWeb implementation

		/// <summary>
		/// Restores the tip position, the last primary tip and, under localization, the language;
		/// Int32.Parse throws on non-numeric values, and a missing Lang leaves the language null,
		/// which counts as changed.
		/// </summary>
		public override void LoadUserSettings(XmlNode pXmlNode)
		{
			XmlNode tipIndex = pXmlNode.SelectSingleNode("TipIndex");

			if (tipIndex != null)
			{
				if (tipIndex.FirstChild.Value != null)
				{
					m_intCurrentTipIndex = Int32.Parse(tipIndex.FirstChild.Value);
				}
			}

			XmlNode primaryTipViewed = pXmlNode.SelectSingleNode("PrimaryTipViewed");
			if (primaryTipViewed != null)
			{
				if (primaryTipViewed.FirstChild.Value != null)
				{
					m_intPrimaryTipIndexPrev = Int32.Parse(primaryTipViewed.FirstChild.Value);
				}
			}

			// international tips added
			if (LocalizationUtil.IsInternational)
			{
				XmlNode lang = pXmlNode.SelectSingleNode("Lang");
				m_strLanguage = lang != null && lang.FirstChild != null ? lang.FirstChild.Value : null;
			}
		}

		/// <summary>
		/// Writes the current UI language, so the next session's comparisons detect a language
		/// change.
		/// </summary>
		public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteElementString("TipIndex", this.m_intCurrentTipIndex.ToString());
			pXmlTextWriter.WriteElementString("PrimaryTipViewed", this.m_intPrimaryTipIndexPrev.ToString());

			// international tips added
			if (LocalizationUtil.IsInternational)
			{
				string lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
				pXmlTextWriter.WriteElementString("Lang", lang);
			}
		}


        /// <summary>
        /// Registers the panel and builds the static version string and URLs; this must run before
        /// a refresh, since version checks and downloads depend on them.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);

            m_oRedline.GetPanelWebManager().Register("StartPanel", this, true);


            // Get Tips Version

            if (!CreatePDFDialogs.StaplerExists)
            {
                m_strVersion = "7_0_0";
            }
            else
            {
                // Example: version "7.1.2" becomes "7_1_2", which is placed into the brand URL
                // patterns and compared with the manifest's Version attribute.
                m_strVersion = m_oRedline.GetVersionNumber().Replace(".", "_");
            }

            m_strTipsContentBase = string.Format(BrandManager.StartPanelBaseURL, m_strVersion);
            m_strNewsContentBase = string.Format(BrandManager.StartPanelNewsContentURL, m_strVersion);
            m_strTipsURL = string.Format(BrandManager.StartPanelTipsURL, m_strVersion);
        }

        #endregion

        #region WebBrowser control event handlers

        /// <summary>
        /// Lets only the app's own page and frame loads through; every other navigation is
        /// cancelled and turned into a command. The URL is lower-cased for matching, while the
        /// original string is used to open files.
        /// </summary>
        protected override void webBrowser_Navigating(object sender,
          System.Windows.Forms.WebBrowserNavigatingEventArgs e)
		{
			// check that this is not embedded html file

			string url = e.Url.OriginalString.ToLower();
			string fileName = Path.GetFileName(url);

			if (m_bDragOccurring)
			{
				DragOff();
				e.Cancel = true;
				try
				{
					// A dropped item is opened only when it is not a web link and not the recents
					// frame itself.
					if (!(url.StartsWith("http:") || url.StartsWith("https:") || url.EndsWith("recents.html")))
					{
						m_oRedline.Activate();
						PrepareOpenOrCreateFile(m_oRedline, e.Url.OriginalString);
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
				}

				return;
			}
			else
			{
				// Frame loads pass when the file name matches the target frame, as with
				// Navigate(GetPath("News"), "News") giving "news.html" into frame "news".
				if (Path.GetFileNameWithoutExtension(fileName) == e.TargetFrameName.ToLower())
				{
					return;
				}

				if (fileName == Path.GetFileName(m_strStartPage).ToLower())
				{
					return;
				}
				else if (fileName == Path.GetFileName(m_strStartResourcesPage).ToLower())
				{
					return;
				}
				else
				{
					// stop all file/folder navigation
					// unless browser is loading an external html link
					e.Cancel = true;

					if (url == "about:blank")
					{
						return;
					}
					else
					{
						try
						{
							// A recent document is reopened through the recents list, and the
							// recents frame is rebuilt when that fails; any other document path
							// goes to the base handler.
							if (WebPanel.IsDocumentPath(url))
							{
								bool foundRecent = false;

								// see if the file is in our recent
								foreach (string filePath in m_oRedline.GetRecentDocuments().RecentFiles)
								{
									if (string.Compare(filePath, e.Url.OriginalString, true) == 0)
									{
										foundRecent = true;
										break;
									}
								}

								if (foundRecent)
								{
									if (!m_oRedline.GetRecentDocuments().LoadRecent(e.Url.OriginalString))
									{
										Refresh(false, true);
									}
								}
								else
								{
									base.webBrowser_Navigating(sender, e);
								}
							}
							else if (url.EndsWith("open"))
							{
								m_oRedline.Open();
								Refresh(false, true);
							}
							else if (url.EndsWith("create"))
							{
								if (CreatePDFDialogs.StaplerExists)
									m_oRedline.NewFileCreate(false);
							}
							else if (url.EndsWith("combine"))
							{
								m_oRedline.CombinePDFs();
							}
							else if (url.EndsWith("new"))
							{
								m_oRedline.NewFileBlank();
							}
							else if (url.EndsWith("clear"))
							{
								// check that there is something to clear
								if (m_oRedline.GetRecentDocuments().RecentFiles.Length > 0)
								{
									m_oRedline.GetRecentDocuments().ClearRecentFiles();
									Refresh(false, true);
								}
							}
							else if (url.EndsWith("donotload"))
							{
								// stub for GAC registration of browser
							}
							else if (url.EndsWith("help"))
							{
								// Passes the name of the URL's last folder, for example "intro"
								// from ".../intro/help".
								string helpFile = Path.GetFileName(Path.GetDirectoryName(url));
								this.ShowHelpFile(helpFile);
							}
							else if (url.EndsWith("quicktips"))
							{
								DocumentOpenResultEnu result;

								m_oRedline.Documents.Open(m_strTipsSuppl, out result);
								Refresh(false, true);
							}
							else if (url.EndsWith("userguide"))
							{
								DocumentOpenResultEnu result;

								m_oRedline.Documents.Open(m_strNewsSuppl, out result);
								Refresh(false, true);
							}
							else if (url.EndsWith("tutorial"))
							{
								DocumentOpenResultEnu result;

								// Example: ".../Basics.pdf/tutorial" opens m_strTutorialsSuppl +
								// "Basics.pdf", taking the folder name from the original-case URL.
								string suppl = m_strTutorialsSuppl + Path.GetFileName(Path.GetDirectoryName(e.Url.OriginalString));

								m_oRedline.Documents.Open(suppl, out result);
								Refresh(false, true);
							}
							else if (url.EndsWith("norrarelets"))
							{
								// Starting a process on a folder path lets the shell open the
								// bundled toolsets folder.
								Process launch = new Process();

								launch.StartInfo.FileName = m_strToolsetsSuppl;

								launch.Start();
							}
							else if (url.EndsWith("nexttip"))
							{
								// Requests the next tip, rebuilds the tip HTML and re-navigates
								// the tip frames; the previous-tip branch works the same way.
								m_bNextTipReverse = true;
								UpdateTips();
								GetLatestTips(false);
							}
							else if (url.EndsWith("previoustip"))
							{
								m_bPrevTipReverse = true;
								UpdateTips();
								GetLatestTips(false);
							}
							else
							{
								// Try to open the URL in a tab
								m_oRedline.ActiveViewManager.AddWebTab(e.Url.OriginalString);
							}
						}
						catch (PDFFileFormateException ex)
						{
							PDFUtil.Report.Err(ex);
							// File format errors are also shown to the user; all other errors are
							// only reported.
							m_oRedline.DoErrorMessage(ex.Message);
						}
						catch (Exception exc)
						{
							PDFUtil.Report.Err(exc);
						}
					}
				}
			}
		}

		protected override void webBrowser_DocumentCompleted(object sender,
		  System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
			try
			{
				// Matches the file name without extension, case-sensitively, against the SF_HTML
				// names and clears that document's loading flag, which releases the waiting
				// threads; any other name is reported.
				string url = System.IO.Path.GetFileNameWithoutExtension(e.Url.OriginalString);

				switch (url)
				{
					case SF_HTML.Recents:
						m_bStartRecentsBeingLoaded = false;
						break;

					case SF_HTML.DidYouKnow:
						m_bStartDidYouKnowBeingLoaded = false;
						break;

					case SF_HTML.DidYouKnowHeader:
						m_bStartDidYouKnowHeaderBeingLoaded = false;
						break;

					case SF_HTML.Resources:
						m_bStartResourcesBeingLoaded = false;
						break;

					case SF_HTML.Main:
						m_bStartMainBeingLoaded = false;
						break;

					case SF_HTML.News:
						m_bStartNewsBeingLoaded = false;
						break;

					case SF_HTML.RevuStartPage:
						m_bStartRevuStartPageBeingLoaded = false;
						break;

					default:
						PDFUtil.Report.Err("Start page navigation error -- navigated to: " + url);
						break;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}
		#endregion

		#region Drag and Drop

		private void StartPanel_DragDrop(object sender, DragEventArgs e)
		{
			m_oRedline.DragNDropFile(sender, e);
		}

		private void StartPanel_DragEnter(object sender, DragEventArgs e)
		{
			m_oRedline.DragNDropEnter(sender, e);
		}

		#endregion

		#region Help Method

		private void ShowHelpFile(string pName)
		{
			m_oRedline.ShowHelp();
		}

		#endregion

		#region Tips Retrieval

		/// <summary>
		/// Returns true when the file is missing or its last write is at least daysOld whole days
		/// ago. Example: written 30 hours ago gives Days = 1, true for a daily check and false for
		/// a weekly one.
		/// </summary>
		private bool GetFileAge(string filename, int daysOld)
		{
			if (File.Exists(filename))
			{
				DateTime dFileCreated = File.GetLastWriteTime(filename);
				TimeSpan tsAge = DateTime.Now.Subtract(dFileCreated);
				int fileAgeDays = tsAge.Days;

				if (fileAgeDays >= daysOld)
				{
					// file is older than xx days
					return true;
				}
				else
				{
					// file is newer than xx days
					return false;
				}
			}
			else
			{
				// missing
				return true;
			}
		}

		#endregion
		/// <summary>
		/// Example: R 255, G 128, B 0 gives "FF-80-00", and removing the dashes yields "#FF8000".
		/// </summary>
		private string RGBToHexColor(Color someColor)
		{
			string hexColor = BitConverter.ToString(new byte[3]{ 
			(byte)someColor.R, 
			(byte)someColor.G, 
			(byte)someColor.B
		}).Replace("-", "");
			return "#" + hexColor;
		}
		#endregion

		/// <summary>
		/// Base names shared by the cached files and the frames they load into; GetPath,
		/// ReplaceHTML and webBrowser_DocumentCompleted all rely on these exact spellings.
		/// </summary>
		internal class SF_HTML
		{
			// file parts
			public const string RevuStartPage = "RevuStartPage";
			public const string Recents = "Recents";
			public const string DidYouKnow = "DidYouKnow";
			public const string DidYouKnowHeader = "DidYouKnowHeader";
			public const string News = "News";
			public const string Resources = "Resources";
			public const string Main = "Main";
		}

		/// <summary>
		/// Extensions passed to ReplaceHTML and GetHTML; only RevuStartPage uses the JS and CSS
		/// variants.
		/// </summary>
		internal class W_EXT
		{
			public const string HTML = ".html";
			public const string JS = ".js";
			public const string CSS = ".css";
		}
	}
}
