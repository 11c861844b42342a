/*
 * Exposes the main window's manager fields through read-only properties, reports which optional
 * feature managers exist, and handles events from the core, the input manager, preferences and the
 * document collection. Most handlers do one of a few things: refresh the display, rebuild the
 * revert menu, reset tablet pen plugins on every workspace control in the main container, or open
 * web tabs, dialogs and batch-match runs. The revert menu rebuild is queued onto the main thread
 * through the invoker before it touches menu items. At startup, the profile and workflow managers
 * are created when the preference manager is constructed, and the recent-files database is loaded
 * on a background thread once the preference store has loaded.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Threading;
using Mirilix.Autoalignment;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.BB3D.Objects;
using Mirilix.Core.Application.Rendering.BB3D.Shaders;
using Mirilix.Core.Brand;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.Estimator.TakeOff;
using Mirilix.Core.Framework.Redline;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF.Enums;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Formats;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.StudioContext;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Core.Utilities.Web;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Studio;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.MIP;
using Mirilix.Core.Utilities.Utilities;

using DradeZa;
using DradeZa.Annotations; // Annotation...
using DradeZa.DocMap;
using DradeZa.Events;
using DradeZa.Exceptions;
using DradeZa.Imaging;
using DradeZa.Layers;
using DradeZa.Marks;
using DradeZa.Navigation;
using DradeZa.Security;
using DradeZa.Sheets; // SheetSourceInfo
using DradeZa.Util;
using Mirilix.JavaScript;
using Mirilix.Windows;
using Mirilix.Windows.Annotations;
using Mirilix.Windows.Application;
using Mirilix.Windows.Contexts;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Bookmarks;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Dialogs.Options;
using Mirilix.Windows.Dialogs.Recent;
using Mirilix.Windows.Dialogs.Slipsheet;
using Mirilix.Windows.Dialogs.StudioSession;
using Mirilix.Windows.Dialogs.Studio;
using Mirilix.Windows.Dialogs.Workflows;
using Mirilix.Windows.Dialogs.AcroForms.eXtreme;
using Mirilix.Windows.Environment;
using Mirilix.Windows.Environment.WinForms;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.ImportExport;
using Mirilix.Windows.Menus.Popup;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.Scaling;
using Mirilix.Windows.Session;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Preferences;
using Mirilix.Windows.Support.StatusBar;
using Mirilix.Windows.Support.Wpf.ExtendedControls;
using Mirilix.Windows.Support.Wpf.Windows;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.DualDisplay;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.Tabs.PropertyPanels.Photo;
using Mirilix.Windows.Tabs.ROIPropertyPanels;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.UI.Dialogs;
using Mirilix.Windows.UI.WinForms;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Utilities.Controls.AnimationControls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.ActionItemDetail;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.View.DocumentTab.XFATab;
using Mirilix.Windows.View.DualDisplay.Pip;
using Mirilix.Windows.View.Fields;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Host;
using Mirilix.Windows.View.MarkupButtons.StampsApp;
using Mirilix.Windows.View.MarkupToolbar;
using Mirilix.Windows.View.Sieve;
using Mirilix.Windows.View.ToolbarSleeves;
using Mirilix.Windows.View.ToolbarSleeves.FormsSleeve;
using Mirilix.Windows.View.ToolPresetToolbar;
using Mirilix.Windows.Menu;
using Mirilix.Windows.View.AddIns;
using Mirilix.Windows.View.RibbonSpace;
using Mirilix.Windows.View.RibbonSpace.Content;
using Mirilix.Windows.Workflows;
using Mirilix.Revu.Model.PDF.Core.FileSecurity;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Navigation;
using Mirilix.Windows.Services;
using Mirilix.Windows.View.Messages;

using DocumentFormat.OpenXml.Packaging;
using Application = System.Windows.Application;
using Mirilix.Revu.ViewModel.Core.Extensions;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Scripts;
using Mirilix.Common.Utilities.GUI;
using Mirilix.Windows.Dialogs.HoverLayer;
using Mirilix.Windows.View.DualDisplay;
using Mirilix.Core.XFA;
using Mirilix.Windows.Dialogs.Redaction;
using DradeZa.Markups;
using Mirilix.Windows.Dialogs.StampProperties.ViewModels;
using Mirilix.Windows.Dialogs.StampProperties.Spotlight.Views;
using Mirilix.Windows.Dialogs.BatchHyperlink;
using Mirilix.Windows.Dialogs.BatchSlipSheet;
using System.Windows.Input;
using Mirilix.Common.SphericalPhotos;
using Mirilix.Windows.StampStudio.Controls;
using System.Windows.Media.Animation;
using Mirilix.Windows.Spotlight.Core;
using Mirilix.Windows.StampImport;
using Mirilix.Windows.View.MarkupButtons;
using Mirilix.Windows.Analytics;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Javascript;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Windows.Script;
using Mirilix.Windows.Dialogs.Script;
using Mirilix.Windows.Dialogs.ScanOptions;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;
using Mirilix.Windows.UI.Rex;
using Mirilix.Windows.UI.Navigation;
using System.Windows;
using Mirilix.Windows.Dialogs.StampEditSpotlight;
using Mirilix.Core.Entitlement;
using Mirilix.Windows.Unlocking;
using Mirilix.Model.Core.Helpers;
using Mirilix.Windows.Views.Signatures;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.UI.Utilities.SidecarMessages;
using Mirilix.Core.Utilities.Events;
using Mirilix.Core.Utilities.Autoalignment;

namespace Mirilix.Windows
{
	public partial class Revu : Redline, IUserSettings, IParentForm, View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory
	{
		#region Managers

		public Support.DefaultsManager DefaultsManager
		{
			get { return m_oDefaultsManager; }
		}
		internal Support.ClipboardManager ClipboardManager
		{
			get { return m_oClipboardManager; }
		}
		internal Support.TemplateManager TemplateManager
		{
			get { return m_oTemplateManager; }
		}
		internal Mirilix.Windows.Tabs.PropertyPanels.Hatch.HatchSetManager HatchSetManager
		{
			get { return m_oHatchSetManager; }
		}
		internal Mirilix.Windows.Tabs.PropertyPanels.Line.LineSetManager LineSetManager
		{
			get { return m_oLineSetManager; }
		}
		public Support.Annotations.AnnotationPropertyManager AnnotationPropertyManager
		{
			get { return m_oAnnotationPropertyManager; }
		}
		internal Support.Annotations.AnnotationStateManager AnnotationStateManager
		{
			get { return m_oAnnotationStateManager; }
		}
		internal Dialogs.DocumentSecurity.DocSecurityPolicyManager DocSecurityPolicyManager
		{
			get { return m_oDocSecurityPolicyManager; }
		}
		/// <summary>
		/// The feature managers from here on can be null; GetActiveExtremeFeatures treats a
		/// non-null field as an active feature.
		/// </summary>
		internal Mirilix.Windows.Dialogs.Redaction.RedactionManager RedactionManager
		{
			get { return _redactionManager; }
		}
		internal Mirilix.Windows.Dialogs.OCR.OCRManager OCRManager
		{
			get { return _ocrManager; }
		}
		internal Mirilix.Windows.Dialogs.BatchHyperlink.BatchHyperlinkManager BatchHyperlinkManager
		{
			get { return _batchHyperlinkManager; }
		}
		internal Mirilix.Windows.Dialogs.AcroForms.eXtreme.AcroformsManager AcroformsManager
		{
			get { return _acroformsManager; }
		}
		internal Mirilix.Windows.Dialogs.Script.ScriptManager ScriptManager
		{
			get { return _scriptManager; }
		}
		internal Mirilix.Windows.Dialogs.Bookmarks.eXtreme.BookmarksManager BookmarksManager
		{
			get { return _bookmarksManager; }
		}
		internal Mirilix.Windows.Dialogs.BatchSlipsheet.BatchSlipsheetManager BatchSlipsheetManager
		{
			get { return _batchSlipsheetManager; }
		}

		public Mirilix.Windows.Support.IWheelManager WheelManager
		{
			get { return m_oWheelManager; }
		}

		public RenderService RenderService
		{
			get { return _renderService; }
		}
		public ProtectedDocuments ProtectedDocuments { get { return m_oProtectedDocuments; } }

		/// <summary>
		/// Returns the Extreme features currently active in the workspace. Possible values:
		/// "Redaction", "OCR", "BatchHyperlink", "Acroforms", "Script", "BookmarksManager", "BatchSlipSheet".
		/// </summary>
		/// <returns>HashSet containing the strings of the Extreme features active in the workspace.</returns>
		public HashSet<string> GetActiveExtremeFeatures()
		{
			// A feature counts as active only because its manager field is non-null. Each check
			// adds one fixed name, so the order of checks does not matter, no name repeats, and
			// the set is empty when no manager is set.
			var result = new HashSet<string>();
			if (_redactionManager != null)
			{
				result.Add("Redaction");
			}
			if (_ocrManager != null)
			{
				result.Add("OCR");
			}
			if (_batchHyperlinkManager != null)
			{
				result.Add("BatchHyperlink");
			}
			if (_acroformsManager != null)
			{
				result.Add("Acroforms");
			}
			if (_scriptManager != null)
			{
				result.Add("Script");
			}
			if (_bookmarksManager != null)
			{
				result.Add("BookmarksManager");
			}
			if (_batchSlipsheetManager != null)
			{
				result.Add("BatchSlipSheet");
			}
			return result;
		}
		#endregion

		internal static void DebugKeyValue(string pKey, string pValue)
		{
		}

		internal static int DebugCounter(string pKey)
		{
			return 0;
		}

		internal static void DebugConsole(string pDebug) {
		}

		internal static bool DebugToggle()
		{
			return false;
		}

		public void LookupWord(string pWord)
		{
			try
			{
				// Null or empty input is ignored. Otherwise the word is appended unchanged to the
				// localized link prefix and opened in a new web tab in the active workspace.
				if (String.IsNullOrEmpty(pWord)) { return; }
				String url = CoreLoc.Translated.StrWikipediaLink + pWord;
				this.ActiveWorkspaceControl.AddWebTab(url,
					open: true);
			}
			catch (Exception ex)
			{
				// Failures are reported and not rethrown, so the caller never sees an exception.
				PDFUtil.Report.Err(ex);
			}
		}

		public void DoRefreshDisplay()
		{
			// No refresh runs before loading completes, or while the window is suspended or
			// closing.
			if (!LoadComplete || Suspended || Closing) { return; }
			m_oRevuControl.DoRefreshDisplay();
			m_oAnnotationToolbarManager.RefreshDispay();
			m_oToolbarManager.RefreshDisplay();
			m_oMenuManager.RefreshDisplay();
			var doc = Core.ActiveDocumentContext?.Document;
			// With no active document, the script manager receives SECURITY_FLAGS_NONE. The script
			// and wheel managers are null-checked because either may be absent; the managers
			// refreshed earlier are not checked.
			DocSecurityFlags flags = doc?.DocSecurityFlags ?? DocSecurityFlags.SECURITY_FLAGS_NONE;
			ScriptManager?.RefreshDisplay(flags);
			m_oWheelManager?.RefreshDisplay();
		}

		/// <summary>
		/// Suspends refresh of the Properties dock tab before annotations are rebuilt;
		/// Core_OnAnnotationsRebuild resumes it, so the two events have to come in pairs or the tab
		/// stays suspended.
		/// </summary>
		private void Core_OnBeforeAnnotationsRebuild()
		{
			(DockTabs["Properties"] as DockTabProperties).SuspendRefresh();
		}

		private void Core_OnAnnotationsRebuild(Document pDocument, string pText)
		{
			(DockTabs["Properties"] as DockTabProperties).ResumeRefresh();
		}

		private void InputManager_OnBeforeInteractionModeInit()
		{
			// Reads the current interaction's stylus support once and pushes it to every workspace
			// control in the main container before the new interaction mode initializes.
			bool supportsTabletStylus = InputManager.CurrentInteraction.SupportsTabletStylus;
			foreach (var i in m_oRevuControl.MainWorkspaceContainerControl)
			{
				((WorkspaceControl)i).HandleRealTimeStylus(supportsTabletStylus);
			}
		}

		private void PreferenceKeg_OnTabletTouchPanZoomChanged()
		{
			//in order to enable pan/zoom on a canvas, we have to turn off the tablet plugin for that canvas
			bool supportsTabletStylus = InputManager.CurrentInteraction.SupportsTabletStylus;
			foreach (var c in m_oRevuControl.MainWorkspaceContainerControl)
			{
				//false: don't check pen down, since we do that internally in core.
				((WorkspaceControl)c).ResetPenPlugin(supportsTabletStylus, false);
			}
		}

		private void Core_OnResetPenPlugins()
		{
			// Core requests use the non-forced path, so a reset that arrives during ink drawing or
			// erasing is deferred.
			ResetPenPlugins(false);
		}

		public void ResetPenPlugins(bool force)
		{
			// When not forced and the current interaction is AddInkTablet or EraseInk, no control
			// is touched. MustResetPenPlugins records that a reset is still owed, and the method
			// returns.
			if (!force)
			{
				if (InputManager.CurrentInteraction is AddInkTablet or EraseInk)
				{
					DocumentCanvas.MustResetPenPlugins = true;
					return;
				}
			}

			// Clearing the flag first marks any deferred request as served. Each workspace control
			// then gets the current stylus setting with true as the second argument, unlike the
			// preference handler, which passes false.
			DocumentCanvas.MustResetPenPlugins = false;
			bool supportsTabletStylus = InputManager.CurrentInteraction.SupportsTabletStylus;
			foreach (var i in m_oRevuControl.MainWorkspaceContainerControl)
			{
				((WorkspaceControl)i).ResetPenPlugin(supportsTabletStylus, true);
			}
		}

		private void PreferenceKeg_OnTabTruncationChanged()
		{
			m_oRevuControl.Refresh();
		}

		private void RebuildRevertList(Document pActiveDocument)
		{
			// Queues the rebuild with BeginInvoke, so callers on any thread return at once and the
			// menu is rebuilt later on the main thread, for the document passed at call time.
			this.GetInvoker().BeginInvoke(new HandlerDocument(RebuildRevertList_Invoked), pActiveDocument);
		}

		private void RebuildRevertList_Invoked(Document pActiveDocument)
		{
			// Gets the revert menu by its key, creating it if needed, and fills it from the given
			// document.
			RebuildRevertList(pActiveDocument, (ToolStripMenuItem)m_oMenuManager.GetOrEmplaceMenu(Menu.MenuManager.RevertMenuKey));
		}

		private void RebuildRevertList(Document pActiveDocument, ToolStripMenuItem pMenuItem)
		{
			if (pMenuItem == null) { return; }
			// Old entries are always cleared first, so a null document, or one that fails the
			// checks below, leaves the menu empty.
			pMenuItem.DropDownItems.Clear();
			// Revisions are listed only for a local, revertable document whose security flags
			// allow revert.
			if (pActiveDocument != null &&
				pActiveDocument.Revertable &&
				pActiveDocument.DocSecurityFlags.CanRevert &&
				!pActiveDocument.IsRemote)
			{
				// Creates one item per revision, labelled with the localized revision word and the
				// revision value; for example, revision 3 gives the word followed by " 3". The
				// revision is stored in Tag so the shared click handler can tell which one was
				// chosen.
				var items = pActiveDocument.GetRevisions()
					.Select(i =>
					{
						var item = new NorraReltripMenuItem($"{CoreLoc.Translated.StrRevision} {i}");
						item.Click += m_oRevuControl.revertToolStripMenuItem_Click;
						item.Tag = i;
						return item;
					}).ToArray();

				var emptyMenu = pMenuItem.DropDownItems;
				emptyMenu.AddRange(items);
			}
		}


		public ChromiumWebTabHeaderControl ShowWhatsNew()
		{
			try
			{
				// In a beta build no tab is opened and null is returned. Null is also returned
				// when opening throws, so callers have to handle null.
				if (!UtilitiesFactory.Worker.IsBeta)
				{
					return ActiveWorkspaceControl.AddWebTab(CoreLoc.Regional.StrWhatsNewURL, true, WebTabControlFlagsEnum.None);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}

			return null;
		}

		public void ShowWelcomePage(bool firstRunOfRevu = false)
		{
			var workflowManager = this.WorkflowManager;
			var welcomeWorkflow = workflowManager.Get("WELCOME");
			// Does nothing unless a workflow is registered as WELCOME. On first run, null is
			// passed in place of the workflow's welcome URL.
			if (welcomeWorkflow == null) return;

			workflowManager.LaunchStartPage(welcomeWorkflow, firstRunOfRevu ? null : welcomeWorkflow.WelcomePageUrl);
		}

		public void ShowMirilixUniversity()
		{
			try
			{
				// Hands the URL to the shell so the system's default handler opens it; any failure
				// is reported and swallowed.
				Process.Start(CoreLoc.Regional.MirilixUniversityUrl);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		internal void ToggleReuse()
		{
			// Flips the Reuse preference. When reuse is turned off, temporary sticky mode is
			// cleared before the refresh, and the default interaction is restored after the sticky
			// toolbars are invalidated, so turning reuse off also ends a sticky interaction.
			bool newValue = !Keg.Reuse;

			Keg.Reuse = newValue;
			if (!newValue)
			{
				InputManager.TempStickyInteractionMode = false;
			}
			RefreshDisplay();
			ToolbarManager.InvalidateStickyToolbars();
			if (!newValue)
			{
				InputManager.SetDefaultInteraction(force: false);
			}
		}

		internal void ToggleSync()
		{
			// Each of these toggles flips one preference and refreshes every view so the change
			// shows at once.
			Keg.SynchronizeViews = !Keg.SynchronizeViews;
			this.DoViewRefreshAllViews();
		}

		internal void ToggleCrosshair()
		{
			Keg.MouseCrosshairs = !Keg.MouseCrosshairs;
			this.DoViewRefreshAllViews();
		}

		internal void ProcessKeyNumber(int pNum)
		{
			// A number key selects the matching item in the Tool Chest dock tab; if that tab is
			// missing or has another type, the key is ignored.
			DockTabToolChest toolChest = DockTabs["Tool Chest"] as DockTabToolChest;
			if (toolChest != null) { toolChest.SelectItem(pNum); }
		}

		private void PreferenceManager_OnConstructed(PreferenceManager pPreferenceManager)
		{
			// The profile manager takes the newly constructed preference manager, so it can only
			// be built here. After that, the recent-files database load is started or scheduled.
			m_oProfileManager  = new ProfileManager(pPreferenceManager, this.Analytics, _messageManager);
			_workflowManager   = new WorkflowManager();

			LoadRecentFileDb(pPreferenceManager);
		}


		private void LoadRecentFileDb(PreferenceManager prefs)
		{
			// The recent-files database lives in the same directory as the preference file.
			var directoryRecentDb = Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);

			if (Keg.Loaded)
			{
				// The Preference Keg is already loaded. Safe to load the Recent File Db concurrently.
				LoadRecentsConcurrently(directoryRecentDb);
			}
			else
			{
				// The Preference Keg is not loaded (took too long to load). Wait until it has loaded to load the Db.
				prefs.OnLoaded += val => LoadRecentsConcurrently(directoryRecentDb);
			}
		}

		private void LoadRecentsConcurrently(string directory)
		{
			// The load runs on a background thread, so it does not block the caller or keep the
			// process alive at exit. Exceptions are caught inside the thread because an unhandled
			// one there would end the process.
			var thread = new Thread(() =>
			{
				try { m_oRecentFilesDb.Load(directory); }
				catch (Exception ex) { PDFUtil.Report.Err(ex); }
			})
			{
				IsBackground = true
			};
			thread.Start();
		}

		public void ProcessDefaultOpenTabs()
		{
			// Home pages open first, then last-session files; each step has its own startup
			// preference.
			var openHomePage = Keg.StartupHomePages;

			if (openHomePage)
			{
				ChromiumWebTabHeaderControl newHomePage = null;
				var homePages = new List<System.Windows.Forms.ListViewItem>();
				// Standard home pages come before user home pages. Each opens in its own web tab
				// and is marked as a custom home with its URL, which is stored in the list item's
				// tool tip text.
				homePages.AddRange(m_oFavoritesManager.StandardHomePages);
				homePages.AddRange(m_oFavoritesManager.HomePages);
				if (homePages.Count > 0)
				{
					foreach (ListViewItem lvi in homePages)
					{
						newHomePage = this.ActiveWorkspaceControl.AddWebTab(lvi.ToolTipText);
						newHomePage.SetCustomHome(lvi.ToolTipText);
					}
				}
				else
				{
					// With no home pages configured, a single tab opens the company URL.
					newHomePage = this.ActiveWorkspaceControl.AddWebTab(CoreLoc.Regional.CompanyURL);
				}


				// Only the last tab opened gets keyboard focus.
				if (newHomePage != null)
				{
					newHomePage.BrowserControl.Focus();
				}
			}

			if (Keg.StartupReopenFilesFromLastSession)
			{
				// Open last session files.
				DockTabFileManager oDockTabFileManager = this.DockTabs["File Manager"] as DockTabFileManager;
				// DockTabs must hold a DockTabFileManager under "File Manager" for this call.
				oDockTabFileManager.ApplicationCloseOpenFiles();
			}
		}

		public void DoColorUpdate()
		{
			// Subscribers run on the caller's thread; with no subscribers nothing happens.
			OnColorUpdate?.Invoke();
		}

		private bool PromptDocumentChangeSecuritys(Document pDocument)
		{
			return DialogChangeSecurityViewModel.CanChangeSecurity(pDocument, _messageManager);
		}

		private bool PromptDocumentChangeprotections(Document pDocument)
		{
			return DialogChangeProtectionViewModel.CanChangeProtection(pDocument, _messageManager);
		}

		public void DocumentChangeSecurity(bool pBatch)
		{
			// Captures the active document, the active page index (0 when no page is active) and
			// the sorted selected pages before building the dialog model.
			Document doc = this.ActiveDocument;
			int index = this.ActivePage?.Index ?? 0;
			var subset = ActiveDocumentContext?.GetSelectedPages(sort: true);

			// In batch mode a MIP document is not used as the source, so the model is created and
			// initialised with a null document.
			if (pBatch && doc?.IsMipDocument == true)
			{
				doc = null;
			}

			var model = new DialogChangeSecurityViewModel(doc, index, subset, _messageManager, DMSManager);
			// The dialog opens only when Init succeeds, and the display is refreshed whether or
			// not it opened.
			if (model.Init(doc, pBatch))
			{
				model.DialogService.ShowModal(model);
			}
			this.RefreshDisplay();
		}

		public void DocumentChangeProtection(bool pBatch)
		{
			Document doc = this.ActiveDocument;
			int index = this.ActivePage?.Index ?? 0;
			var subset = ActiveDocumentContext?.GetSelectedPages(sort: true);
			// Follows the same steps as DocumentChangeSecurity, except that a MIP document is
			// passed even in batch mode.
			var model = new DialogChangeProtectionViewModel(doc, index, subset, _messageManager, DMSManager);
			if (model.Init(doc, pBatch))
			{
				model.DialogService.ShowModal(model);
			}
			this.RefreshDisplay();
		}

		private void Redline_OnDocumentContextSettled(IDocumentContextCore pDocumentContext)
		{
			// Only contexts with a canvas are added to the container's history, and views are
			// synchronized only when that canvas is a DocumentCanvas.
			if (pDocumentContext != null && pDocumentContext.DocumentCanvas != null)
			{
				// History.
				var container = m_oRevuControl.MainWorkspaceContainerControl;
				container.AddHistoryItem(pDocumentContext as DocumentContext);
				if (pDocumentContext.DocumentCanvas is DocumentCanvas canvas)
				{
					container.SynchronizeViews(canvas);
				}
			}
		}

		private void Redline_OnDocumentViewSwitch(Document pDestinationDocument)
		{
			// This event will be fired whenever views are switched
			var pdfTabHeader = MainWorkspaceContainerControl.TryGetTabFirstVisible(pDestinationDocument);

			if (pdfTabHeader == null)
				return;

			if (pdfTabHeader.WorkspaceControl != ActiveWorkspaceControl)
			{
				MainWorkspaceContainerControl.DoActivate(pdfTabHeader.WorkspaceControl);
			}

			pdfTabHeader.WorkspaceControl.ActiveTabHeader = pdfTabHeader;
		}

		private bool ColorDropDown_OnGetColor(out Color pColor)
		{
			// Converts the colour chosen by GetColor to a GDI colour and passes the returned flag
			// through; the out value is converted even when the flag is false.
			var result = this.GetColor(out var bColor);
			pColor = WinExtentions.ToGDIColor(bColor);
			return result;
		}

		private int[] ColorDropDownControl_OnCustomColorGet()
		{
			// The colour drop-down's custom colours are read from and written to the Keg
			// preference store.
			return Keg.CustomColors;
		}

		private void ColorDropDownControl_OnCustomColorSet(int[] pColors)
		{
			Keg.CustomColors = pColors;
		}

		private void PageSetBatchMatch(PageSetBEXFile pPageSetBEXFile)
		{
			// A null page-set file is ignored.
			if (pPageSetBEXFile == null)
				return;

			// BatchMatchInProgress stays set for the whole run and is cleared in finally, so it is
			// reset even if a match throws.
			pPageSetBEXFile.BatchMatchInProgress = true;
			try
			{
				var referenceItems = new List<PageSetItem>();
				var revisionItems = new List<PageSetItem>();
				// SetBatchMatchParameters fills the two empty lists with the reference and
				// revision items.
				pPageSetBEXFile.SetBatchMatchParameters(referenceItems, revisionItems);

				var workspaceControl = (System.Windows.Forms.Control)ParentWindow;
				// A file-name sort matches items by file name; any other sort matches them by
				// page.
				var matchType = (pPageSetBEXFile.SortBy == SortMethodEnu.FileName) ? BatchMatchTypeEnu.FileName : BatchMatchTypeEnu.Page;

				// Sanity
				pPageSetBEXFile.CanCloseDocuments = false;

				// Input goes back to the default interaction and the active annotation is cleared
				// before any document is processed.
				InputManager.SetDefaultInteractionAndClearInputFlags();
				var context = ActiveDocumentContext;
				if (context != null)
				{
					context.ActiveAnnotation = null;
				}

				// One of three operations runs, chosen by the file's batch match type. Any other
				// type runs none of them, but CanCloseDocuments is still set false and then true.
				if (pPageSetBEXFile.m_eBatchMatchType == PageSetBEXFile.SetsBatchMatchType.SlipSheet)
				{
					BatchMatchManager.SetsSlipSheet(workspaceControl,
						referenceItems,
						revisionItems,
						pPageSetBEXFile.CopyMarkups,
						pPageSetBEXFile.UnflattenMarkups,
						pPageSetBEXFile.FlattenMarkups,
						pPageSetBEXFile.StampPrevious,
						matchType,
						_messageManager,
						DMSManager);
				}
				else if (pPageSetBEXFile.m_eBatchMatchType == PageSetBEXFile.SetsBatchMatchType.OverlayPages)
				{
					BatchMatchManager.SetsOverlayPages(workspaceControl, referenceItems, revisionItems, matchType, _messageManager, DMSManager);
				}
				else if (pPageSetBEXFile.m_eBatchMatchType == PageSetBEXFile.SetsBatchMatchType.CompareDocuments)
				{
					BatchMatchManager.SetsCompareDocuments(workspaceControl,
						referenceItems,
						revisionItems,
						matchType,
						_messageManager,
						DMSManager);
				}

				// Sanity
				pPageSetBEXFile.CanCloseDocuments = true;
			}
			finally
			{
				pPageSetBEXFile.BatchMatchInProgress = false;
			}
		}

		private void Application_OnPageSetReverseSlipSheet(PageSetBEXFile pPageSetBEXFile)
		{
			// Runs only when the set allows batch matching, and then performs a full batch match
			// only if markups are to be copied or the previous version stamped.
			if (pPageSetBEXFile == null || !pPageSetBEXFile.CanBatchMatch)
				return;

			if (pPageSetBEXFile.CopyMarkups || pPageSetBEXFile.StampPrevious)
			{
				PageSetBatchMatch(pPageSetBEXFile);
			}
			// else: at this time if markups were not copied yet, then there is nothing special for literal "reverse" slip sheet.
		}

		private void Application_DoPageSetBatchMatch(PageSetBEXFile pPageSetBEXFile)
		{
			PageSetBatchMatch(pPageSetBEXFile);
		}

		private void Application_OnPageSetOverlayPages(PageSetBEXFile pPageSetBEXFile)
		{
			var refDocs = new List<Document>();
			var refPages = new List<Page>();
			var revDocs = new List<int>();
			var revPaths = new List<string>();
			// The page set fills the four lists. The overlay proceeds only when there is at least
			// one reference document and one reference page, and only if switching to the default
			// interaction succeeds. The first reference document and page are the target, and the
			// full lists are also passed to the dialog.
			pPageSetBEXFile.GetOverlayDocumentsAndPages(refDocs, refPages, revDocs, revPaths);
			if (refDocs.Count > 0 && refPages.Count > 0)
			{
				if (InputManager.SetDefaultInteractionAndClearInputFlags())
				{
					LayersAddViewModel.Show(
						refDocs[0],
						refPages[0],
						revDocs,
						LayersAddViewModel.LayerTypeEnum.Overlay,
						out List<OCGroup> addedGroups,
						_messageManager,
						DMSManager,
						refDocs,
						refPages,
						revPaths);
				}
			}
		}

		private void Redline_OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
		{
			// This Event is fired only when active view is changed (one per document).
			if (pDocumentContext == null)
			{
				// With no active context, the revert menu is cleared.
				RebuildRevertList(null);
			}
			else
			{
				if (pDocumentContext.Document != null)
				{
					SetViewModeForProtectedDocuments(pDocumentContext.Document);
				}

				// For a MIP document, an Escape key press is sent to the input manager instead of
				// the security and scale handling below, and the revert menu is not rebuilt.
				if (pDocumentContext.Document != null && pDocumentContext.Document.IsMipDocument)
				{
					InputManager?.KeyDown(new System.Windows.Forms.KeyEventArgs(Keys.Escape));
				}
				else
				{
					// This branch is also reached when the context has no document; then only the
					// revert menu is rebuilt, which leaves it empty.
					Document document = pDocumentContext.Document;

					if (document != null)
					{
						// If the new document's security flags do not allow the current
						// interaction, the default interaction is set. The document's scale is
						// then set to the context's scale.
						if (!InputManager.CurrentInteraction.ValidateSecurity(document.DocSecurityFlags))
						{
							InputManager.SetDefaultInteraction(false);
						}
						document.SetScale(pDocumentContext.Scale);
					}

					RebuildRevertList(document);
				}
			}
		}

		private BBDialogResult DocumentsOnFileLockedContinue(string pFileName)
		{
			// When called off the main thread, the invoker runs this same method synchronously on
			// the main thread and returns its result.
			IMainThreadInvoker invoker = this.GetInvoker();
			if (invoker.InvokeRequired)
			{
				return (BBDialogResult)invoker.Invoke(
					new HandlerStringRetDialogResult(this.DocumentsOnFileLockedContinue),
					pFileName);
			}

			DialogQuestion alert = new DialogQuestion();
			// Literal \n sequences in the localized question are turned into CRLF before the file
			// name is formatted in. The Yes, No or Retry answer is converted to BBDialogResult.
			alert.SetupQuestion(CoreLoc.Translated.StrFileLocked,
				string.Format(CoreLoc.Translated.StrFileLockedQuestion.Replace("\\n", "\r\n"), pFileName),
				DialogQuestion.DialogQuestionEnum.Yes_No_Retry);

			return alert.ShowDialog(this.ParentWindow).ToBB();
		}

		private void m_oDocuments_OnDocSave(Document pDocument)
		{
			if (pDocument == this.ActiveDocument)
			{
				// Editing an annotation "Select Text" for instance.
				// Must reset default interaction, to avoid having an editing annotation once the file is saved.
				InputManager.SetDefaultInteraction();
			}
			// Whichever document is active, the saved document's tab in the active workspace, if
			// it has one, loses its active and focused annotation.
			if (ActiveWorkspaceControl.GetTabHeader(pDocument) is PDFTabHeaderControl activeTab)
			{
				activeTab.DocumentContext.ActiveAnnotation = null;
				activeTab.DocumentContext.ClearFocusedAnnotation();
			}
		}

		private void m_oDocuments_OnDocOpened(Document pDocument)
		{
			Windows.Helpers.DocumentAnalyticsHelper.EventTrackOpened(pDocument);
		}
		private void m_oDocuments_OnDocClosed(Document pDocument, bool pBool)
		{
			Windows.Helpers.DocumentAnalyticsHelper.EventTrackClosed(pDocument);
		}
		private void m_oDocuments_OnDocSaved(Document pDocument)
		{
			// A save can add a revision, so the revert menu is rebuilt when the saved document is the active one.
			if (pDocument == this.ActiveDocument)
			{
				this.RebuildRevertList(pDocument);
			}
			// The display is refreshed after every save, whether or not the saved document is the
			// active one.
			this.RefreshDisplay();
		}

		private void m_oDocuments_OnDocDirty(Document pDocument)
		{
			this.RefreshDisplay();
		}

		private void m_oDocuments_OnDMSRebuild(Document pDocument, string pText)
		{
			RebuildDocEvent(pDocument, pText);
		}

		private void m_oDocuments_OnSubmitHTMLPost(string pURL, byte[] pPostData, string pContentType)
		{
			// A form submission with POST data opens as a new web tab in the active workspace.
			ActiveWorkspaceControl.AddWebTabWithPost(pURL, pPostData, pContentType);
		}

		private void m_oDocuments_OnSubmitEmailPost(string pEmailAddress, string pCC, string pBCC, string pSubject, string pContents, string pFileName)
		{
			// JavaScript app.ExportAsFDF() / app.submitForm()
			try
			{
				// Each address field is normalized separately and then passed to the mail call
				// with the main window handle as owner. Failures are reported and swallowed.
				var tos = EmailAttachment.NormalizeEmail(pEmailAddress);
				var ccs = EmailAttachment.NormalizeEmail(pCC);
				var bccs = EmailAttachment.NormalizeEmail(pBCC);
				EmailAttachment.Email(ParentWindow.Handle, tos, ccs, bccs, pSubject, pContents, pFileName);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void m_oDocuments_OnPrintDocument(Document pDoc, bool pShowUI, int pStart, int pEnd, bool pNoCancel, bool pShrinkToFit, bool pPrintAsImage, bool pReverse, bool pAnnotations)
		{
			// JavaScript app.printd()
			JSPrintDoc(pDoc, pShowUI, pStart, pEnd, pNoCancel, pShrinkToFit, pPrintAsImage, pReverse, pAnnotations);
		}

		private void m_oDocuments_OnFileAttachmentLaunch(FileAttachment pFileAttachment, FileAttachment.FileAttachmentLaunchMode pLaunchMode)
		{
			// The extract dialog is prepared for every mode, but an unknown mode returns before
			// any action.
			var dialogFileExtract = new DialogFileExtract();
			dialogFileExtract.SetFileAttachment(pFileAttachment);

			switch (pLaunchMode)
			{
				default: return;
				case FileAttachment.FileAttachmentLaunchMode.Save:
					dialogFileExtract.SaveFile();
					break;
				case FileAttachment.FileAttachmentLaunchMode.SaveAs:
					dialogFileExtract.ShowDialog();
					break;
				case FileAttachment.FileAttachmentLaunchMode.Open:
					// Open goes ahead at once for a .pdf extension, compared case-insensitively.
					// Any other extension first shows an OK/Cancel warning whose show-again state
					// is stored under OpenFileAttachMsg, and the file opens only on OK.
					if (String.Compare(Path.GetExtension(pFileAttachment.FileName), ".pdf", ignoreCase: true) == 0 ||            // Note: Common red team trojan delivery mechanism.
						DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel,
							DialogMessage.DialogMessageEnum.Warn,
						CoreLoc.Translated.WarnStartOnlyOpenTrustedSourceFiles,
						"OpenFileAttachMsg") == DialogResult.OK)
					{
						dialogFileExtract.OpenFile();
					}
					break;
			}
		}

		private Document m_oDocuments_OnFileAttachmentPDFOpen(FileAttachment pFileAttachment)
		{
			if (String.Compare(Path.GetExtension(pFileAttachment.FileName), ".pdf", ignoreCase: true) == 0)     // Only do code on PDF extension.
			{
				try
				{
					// The temp file name is the key in the owning document's collection, so an
					// attachment that is already open is returned without being extracted again.
					var temp_file_name = pFileAttachment.GetTempFileName();
					var xldoc = pFileAttachment.Document.Documents[temp_file_name];
					if (xldoc != null) { return xldoc; }
					// Opening happens only if extraction reports success and the file exists. The
					// document opens as primary only when the owning document has no package
					// document; if a package document exists, the new document is registered with
					// it.
					if (pFileAttachment.ExtractFileTo(temp_file_name) &&
						File.Exists(temp_file_name))    // Security MUST be same for attachments...
					{
						var result = DradeZa.Documents.DocumentOpenResultEnu.Success;
						var is_primary = pFileAttachment.Document.PackageDocument == null;
						xldoc = pFileAttachment.Document.Documents.Open(temp_file_name, is_primary, out result, null, default(System.Threading.CancellationToken), true, false);

						pFileAttachment.Document.PackageDocument?.AddAttachedDocument(pFileAttachment, xldoc);

						return xldoc;
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
				}
			}
			// Returns null for a non-PDF name, a failed extraction or any caught error.
			return null;
		}

		/// <summary>
		/// A form field update redraws that document's views.
		/// </summary>
		private void Documents_OnFormFieldUpdate(Document pDocument, string pText)
		{
			((IRefreshView)this.Core).DoViewRefresh(pDocument, GraphicsUtil.RefreshFlags.RF_REDRAW);
		}
	}
}
