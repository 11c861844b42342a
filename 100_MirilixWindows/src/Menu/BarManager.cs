/*
 * Builds and maintains a tabbed button bar: a ButtonTabs strip attached to a ButtonBar that holds
 * one ButtonGroup per menu area. Groups start empty and are filled lazily, the first time each is
 * activated or when preferences finish loading. Every fill places the group's own buttons between
 * a common leading and trailing set, then applies button and menu edits that other code queued
 * earlier by group key. RefreshDisplay enables buttons from the active document's security flags,
 * handlers adjust full-screen visibility, icon size and colors, and the IUserSettings methods
 * persist the active tab, collapse, text and per-tab visibility.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Windows.PDF;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using Mirilix.Framework.User;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Bar;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Profiles;
using DradeZa.HeaderFooter;
using Mirilix.Utilities.MediaFoundation;
using Mirilix.Utilities.DirectShow;
using DradeZa;
using Mirilix.Windows.Tools;
using DradeZa.Util;
using Mirilix.Redline.Support.Preferences;

namespace Mirilix.Windows.Menu
{
    using Redline = Mirilix.Framework.Redline;
    using DialogManageProfiles = Mirilix.Redline.Dialogs.Profiles.DialogManageProfiles;

	/// <summary>
	/// Most button fields stay null until their group is filled by PopulateGroup; only the groups,
	/// shared drop-downs, mProfilesButton, mStampButton and mRevertMenuItem exist right after
	/// construction.
	/// </summary>
	public class BarManager : IUserSettings
	{
		/// <summary>
		/// Group keys passed to ButtonBar.AddGroup. They are also the group part of queued edits:
		/// InsertButtons and DeleteButton take them directly, and InsertMenuItemsInDropDownAt puts
		/// them before the ':' separator.
		/// </summary>
		public const string KEY_FILE = "File";
		public const string KEY_EDIT = "Edit";
		public const string KEY_VIEW = "View";
		public const string KEY_DOCUMENT = "Document";
		public const string KEY_MARKUP = "Markup";
		public const string KEY_MEASURE = "Measure";
		public const string KEY_WINDOW = "Window";
		public const string KEY_HELP = "Help";

		/// <summary>
		/// Keys of buttons that PopulateStandardButtonsBegin adds to every group;
		/// UpdateFullScreenButtons finds the hideable separator again by this key.
		/// </summary>
		public const string KEY_GENERAL_TABACCESS = "TabAccess";
		public const string KEY_GENERAL_HIDABLE_SEPARATOR = "HideableSeparator";

		/// <summary>
		/// Keys of drop-down buttons built in the populate methods, which are the names callers
		/// pass as pDropDown. KEY_FILE_CREATEPDF also serves as a feature name when the Create menu
		/// is built.
		/// </summary>
		public const string KEY_FILE_CREATEPDF = "File.CreatePDF";
		public const string KEY_FILE_BATCHPROCESSING = "File.BatchProcessing";
		public const string KEY_FILE_MARKUPS = "File.Markups";
		public const string KEY_FILE_EXPORT = "File.Export";

		public const string KEY_EDIT_HISTORY = "Edit.History";
		public const string KEY_EDIT_CLIPBOARD = "Edit.Clipboard";
		public const string KEY_EDIT_CONTENT = "Edit.Content";
		public const string KEY_EDIT_SELECT = "Edit.Select";
		public const string KEY_EDIT_SPELLING = "Edit.Spelling";

		public const string KEY_VIEW_TABS = "View.Tabs";
		public const string KEY_VIEW_TOOLBARS = "View.Toolbars";
		public const string KEY_VIEW_PROFILES = "View.Profiles";
		public const string KEY_VIEW_ROTATEVIEW = "View.RotateView";
		public const string KEY_VIEW_NAVIGATE = "View.Navigate";
		public const string KEY_VIEW_INTERFACE = "View.Interface";

		public const string KEY_DOCUMENT_SIGNATURES = "Document.Signatures";
		public const string KEY_DOCUMENT_FORMS = "Document.Forms";
		public const string KEY_DOCUMENT_PAGES = "Document.Pages";
		public const string KEY_DOCUMENT_COMPARISON = "Document.Comparison";
		public const string KEY_DOCUMENT_REVIEW = "Document.Review";
		public const string KEY_DOCUMENT_PROCESS = "Document.Process";

		public const string KEY_MARKUP_STAMP = "Markup.Stamp";
		public const string KEY_MARKUP_TEXT = "Markup.Text";
		public const string KEY_MARKUP_PEN = "Markup.Pens";
		public const string KEY_MARKUP_LINES = "Markup.Lines";
		public const string KEY_MARKUP_SHAPES = "Markup.Shapes";
		public const string KEY_MARKUP_SKETCH_TO_SCALE = "Markup.SketchToScale";
		public const string KEY_MARKUP_IMAGE = "Markup.Image";
		public const string KEY_MARKUP_CAMERA = "Markup.ImageFromCamera";

		public const string KEY_MEASURE_LINEAR = "Measure.Linear";
		public const string KEY_MEASURE_GEOMETRIC = "Measure.Geometric";

		/// <summary>
		/// Keys of the Studio button and the trailing View and Settings drop-downs added to every
		/// group; KEY_GENERAL_STUDIO also names the dock tab that OnStudioClick shows.
		/// </summary>
		public const string KEY_GENERAL_STUDIO = "Studio";
		public const string KEY_GENERAL_VIEW = "View";
		public const string KEY_GENERAL_SETTINGS = "Settings";

		public const string KEY_HELP_CONTACT = "Help.Contact";

		/// <summary>
		/// The tab strip and the bar it is attached to; both are created in InitializeBar and
		/// docked at the top.
		/// </summary>
		private ButtonBar mButtonBar;
		private ButtonTabs mButtonTabs;

		/// <summary>
		/// One group per tab. mGroupDocument stays null in Reader mode, so RefreshDisplay checks it
		/// for null before reading Count.
		/// </summary>
		private ButtonGroup mGroupFile;
		private ButtonGroup mGroupEdit;
		private ButtonGroup mGroupView;
		private ButtonGroup mGroupDocument;
		private ButtonGroup mGroupMarkup;
		private ButtonGroup mGroupMeasure;
		private ButtonGroup mGroupWindow;
		private ButtonGroup mGroupHelp;

		/// <summary>
		/// Drop-downs shared by the matching standard button in every group. Each is built once and
		/// attached to many buttons. mPrintDropDown is created only in Reader mode, and
		/// mTabAccessDropDown stays empty until it is first opened.
		/// </summary>
		private ButtonBarDropDown mTabAccessDropDown; //tab access
		private ButtonBarDropDown mTemplatesDropDown;
		private ButtonBarDropDown mSaveDropDown; //save
		private ButtonBarDropDown mViewDropDown; //view
		private ButtonBarDropDown mPrintDropDown; //print
		private ButtonBarDropDown mSettingsDropDown; //settings

		/// <summary>
		/// Collects one Email split button per filled group, since PopulateStandardButtonsBegin
		/// runs for every group.
		/// </summary>
		private List<ButtonSplit> mEmailButtons;

		/// <summary>
		/// Created in every mode so RefreshDisplay can always set it, but added to the Save
		/// drop-down only outside Reader mode.
		/// </summary>
		private ToolStripMenuItem mRevertMenuItem;

		/// <summary>
		/// Set when their group is filled; some exist only in one mode, which is why RefreshDisplay
		/// checks them before use.
		/// </summary>
		private ButtonDropDown mMarkupsButton;
		private ButtonDropDown mExportButton;

		private ButtonDropDown mHistoryButton;

		private ButtonDropDown mClipboardButton;
		private ButtonDropDown mContentButton;
		private ButtonDropDown mSelectButton;
		private ButtonDropDown mSpellingButton;

		/// <summary>
		/// Created in InitializeBar and added to the View group when that group is filled;
		/// RefreshProfileDropDown and UpdateProfileChecks work on its drop-down items.
		/// </summary>
		private ButtonSplit mProfilesButton;

		private ButtonDropDown mRotateViewButton;
		private ButtonDropDown mNavigateButton;

		/// <summary>
		/// Created when the Document group is filled (outside Reader mode); until then
		/// UpdateSecurityPolicies returns at once.
		/// </summary>
		private ButtonBarDropDown mSecurityDropDown;

		/// <summary>
		/// Built in the File group in Reader mode and in the Document group otherwise, so
		/// RefreshDisplay checks it outside any group block.
		/// </summary>
		private ButtonDropDown mSignaturesButton;
		private ButtonDropDown mPagesButton;
		private ButtonDropDown mComparisonButton;
		private ButtonDropDown mReviewButton;
		private ButtonDropDown mProcessButton;
		/// <summary>
		/// Created in InitializeBar, unlike its neighbours, so RefreshDisplay sets it without a
		/// null check; the Markup fill adds it to its group.
		/// </summary>
		private ButtonDropDown mStampButton;

		/// <summary>
		/// mReviewButton above comes from the Document group outside Reader mode and from the
		/// Markup group in Reader mode.
		/// </summary>
		private ButtonDropDown mTextButton;
		private ButtonDropDown mPenButton;
		private ButtonDropDown mLinesButton;
		private ButtonDropDown mShapesButton;
		private ButtonDropDown mSketchToScaleButton;

		/// <summary>
		/// Split buttons built by the feature manager; mHyperlinkButton exists only outside Reader
		/// mode.
		/// </summary>
		private ButtonSplit mImageButton;
		private ButtonSplit mHyperlinkButton;

		private ButtonDropDown mLinearButton;
		private ButtonDropDown mGeometricButton;

		/// <summary>
		/// Queued edits, keyed by "group:dropdown" for menu items and by group key for buttons.
		/// PopulateStandardButtonsEnd applies and removes them when that group is first filled, so
		/// an entry queued for a group that is already filled stays in the dictionary.
		/// </summary>
		private Dictionary<string, List<APendingDropDownItem>> mPendingDropDownItems;
		private Dictionary<string, List<APendingButtonItem>> mPendingButtonItems;

		/// <summary>
		/// Icon caches filled on first use by the Image32_Get methods.
		/// </summary>
		private Bitmap mTabAccessIcon;
		private Bitmap mNewIcon;
		private Bitmap mOpenIcon;
		private Bitmap mSaveIcon;
		private Bitmap mPrintIcon;
		private Bitmap mEmailIcon;
		private Bitmap mStudioIcon;
		private Bitmap mViewIcon;
		private Bitmap mSettingsIcon;

		/// <summary>
		/// Raised from OnBarBeforeGroupActivate after the group has been filled, so handlers see
		/// its buttons.
		/// </summary>
		public event ButtonGroup.ButtonGroupHandler OnBeforeGroupActivate;

		/// <summary>
		/// InitializeBar runs before any subscription, so handlers such as DoColorUpdate and
		/// OnPreferencesLoaded find mButtonBar and mButtonTabs already set.
		/// </summary>
		public BarManager()
		{
			InitializeBar();

			Redline.Core.OnColorUpdate += DoColorUpdate;

			// Registers this instance under the name "Bar"; LoadUserSettings and SaveUserSettings
			// read and write that node's children.
			Redline.Core.PreferenceManager.Register("Bar", this, false);
			Redline.Core.PreferenceManager.OnLoaded += OnPreferencesLoaded;
			Redline.Core.InputManager.MouseDownEvent += OnInputMouseDown;
			Revu.Application.DocSecurityPolicyManager.OnUpdated += UpdateSecurityPolicies;
			Redline.Core.OnFullScreenToggle += HandleFullScreenToggle;
			Mirilix.Framework.Redline.Core.OnFullScreenInitialLoad += HandleFullScreenInitialLoad;
		}

		/// <summary>
		/// Every mouse press reported by the input manager cancels any keyboard accelerators
		/// pending on the tab strip.
		/// </summary>
		private void OnInputMouseDown(Object pSender, MouseEventArgs pMouseEvent)
		{
			mButtonTabs.CancelKeyboardAccelerators();
		}

		/// <summary>
		/// Fills whichever group is active once preferences are loaded, which LoadUserSettings may
		/// have set from the saved "Active" key; PopulateGroup ignores a null or already filled
		/// group.
		/// </summary>
		private void OnPreferencesLoaded(double pParam)
		{
			PopulateGroup(mButtonBar.Active);
		}

		/// <summary>
		/// Rebuilds the tail of the security drop-down. Item 0 is always the Change Permissions
		/// entry, item 1 is a separator only when policies exist, and one item per policy follows.
		/// </summary>
		private void UpdateSecurityPolicies()
		{
			//update the document security policies
			if (mSecurityDropDown == null) return;

			List<string> lSecurityPolicies = Revu.Application.DocSecurityPolicyManager.DocSecurityPolicyNames;
			// A leading empty name is dropped, so a list holding just "" counts as having no
			// policies.
			if(lSecurityPolicies.Count > 0 && String.IsNullOrEmpty(lSecurityPolicies[0])) lSecurityPolicies.RemoveAt(0);

			// Keeps permissions plus separator when policies exist, else permissions alone.
			// Example: items [perm, sep, A, B] with three policies gives lIndex 2, trimming to
			// [perm, sep] before the three are re-added; with no policies lIndex 1 trims to
			// [perm].
			int lIndex = lSecurityPolicies.Count > 0 ? 2 : 1;

			while (mSecurityDropDown.Items.Count > lIndex)
			{
				mSecurityDropDown.Items.RemoveAt(lIndex);
			}

			// The separator is added only when nothing but the permissions item is left, e.g. on
			// the first call or after a rebuild with no policies.
			if (lSecurityPolicies.Count > 0 && mSecurityDropDown.Items.Count == 1)
			{
				mSecurityDropDown.Items.Add(new ToolStripSeparator());
			}

			ToolStripMenuItem lMenuItem;
			// Each rebuild creates fresh items; they all share OnSetSecurity as their Click
			// handler, which receives the clicked item as sender.
			foreach (string lSecurityPolicy in lSecurityPolicies)
			{
				lMenuItem = new ToolStripMenuItem(lSecurityPolicy);
				lMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
				lMenuItem.Click += Revu.Application.DocSecurityPolicyManager.OnSetSecurity;
				mSecurityDropDown.Items.Add(lMenuItem);
			}
		}

		/// <summary>
		/// Both a toggle and the initial full-screen load route to the same update.
		/// </summary>
		private void HandleFullScreenToggle(bool pFullScreen)
		{
			UpdateFullScreenButtons(pFullScreen);
		}

		private void HandleFullScreenInitialLoad(bool pFullScreen)
		{
			UpdateFullScreenButtons(pFullScreen);
		}

		/// <summary>
		/// Applies full-screen state to buttons that already exist. Groups filled later get the
		/// same state from PopulateStandardButtonsBegin and the populate methods.
		/// </summary>
		private void UpdateFullScreenButtons(bool pFullScreen)
		{
			bool lHasTablet = TabletUtil.IsTabletPC;

			foreach (ButtonGroup lGroup in mButtonBar)
			{
				foreach (AButtonItem lButton in lGroup)
				{
					ButtonSplit lButtonSplit = lButton as ButtonSplit;
					if (lButtonSplit != null)
					{
						// Split buttons enter tablet mode only when full screen is on and the
						// machine is a tablet PC.
						lButtonSplit.FullScreenTabletMode = pFullScreen && lHasTablet;
					}
					else if (lButton.Key == KEY_GENERAL_HIDABLE_SEPARATOR)
					{
						// The hideable separator is hidden in full screen in every group, File
						// included.
						lButton.Hidden = pFullScreen;
					}
				}

				// The File group keeps its leading standard buttons visible in full screen; the
				// other groups hide them. PopulateStandardButtonsBegin uses the same rule through
				// lHideHideableButtons.
				if (lGroup != mGroupFile)
				{
					foreach (AButtonItem lButton in lGroup)
					{
						switch (lButton.Key)
						{
							case "Document.New":
							case "File.Open":
							case "Document.Save":
							case "Document.Print":
							case "Document.Email":
							case KEY_GENERAL_STUDIO:
								lButton.Hidden = pFullScreen;
								break;

							default:
								break;
						}
					}
				}
			}

			// Larger icons apply only in full screen on a tablet PC while the large-icons
			// preference is off.
			bool lTabletFsToolbarEnabled = pFullScreen && TabletUtil.IsTabletPC && !Mirilix.Framework.Dependencies.WinPreferences.Keg.UIUseLargeIcons;

			// Chooses 48 in that case and 32 otherwise, both passed through FormsUtil.ScaleUIHiRes
			// before use.
			int lIconSize = lTabletFsToolbarEnabled ?
				FormsUtil.ScaleUIHiRes(48) :
				FormsUtil.ScaleUIHiRes(32);

			mButtonTabs.UpdateButtonSizes(pFullScreen, lIconSize);
		}
	
		/// <summary>
		/// Recolors the bar, the tabs and the shared drop-downs, which are not children of the bar.
		/// </summary>
		private void DoColorUpdate()
		{
			mButtonBar.DoColorUpdate();
			mButtonTabs.DoColorUpdate();

			// mSecurityDropDown is null until the Document group is filled; the other drop-downs
			// are created in InitializeBar before this handler is subscribed.
			if (mTemplatesDropDown != null) ColorUtil.UpdateContextMenu(mTemplatesDropDown);
			if (mSaveDropDown != null) ColorUtil.UpdateContextMenu(mSaveDropDown);
			if (mViewDropDown != null) ColorUtil.UpdateContextMenu(mViewDropDown);
			if (mSettingsDropDown != null) ColorUtil.UpdateContextMenu(mSettingsDropDown);

			if (mTabAccessDropDown != null) ColorUtil.UpdateContextMenu(mTabAccessDropDown);
			if (mSecurityDropDown != null) ColorUtil.UpdateContextMenu(mSecurityDropDown);
			mButtonTabs.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
		}

		/// <summary>
		/// Enables buttons from the active document. With no document lHasDoc is false and most
		/// buttons are disabled. The group Count checks skip fields that are still null because
		/// their group has not been filled.
		/// </summary>
		public void RefreshDisplay()
		{
			DocumentContext lCurDocContext = Redline.Core.ActiveDocumentContext;
			// The null-conditional yields null when no document context is active; lHasDoc comes
			// first in every condition below, so lCurDoc is not dereferenced when null.
			DradeZa.Document lCurDoc = lCurDocContext?.Document;
			bool lHasDoc = lCurDoc != null;

			// Revert needs a revertable, local document whose security flags allow reverting.
			mRevertMenuItem.Enabled = lHasDoc && lCurDoc.Revertable && !lCurDoc.IsRemote && lCurDoc.DocSecurityFlags.CanRevert;

			if (mGroupFile.Count > 0)
			{
                if (mMarkupsButton != null)
                {
                    mMarkupsButton.Enabled = lHasDoc;
                }
				if (mExportButton != null)
				{
					// Export also needs the CanCopy permission.
					mExportButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanCopy;
				}
			}

			if (mGroupEdit.Count > 0)
			{
				mClipboardButton.Enabled = lHasDoc;

				mHistoryButton.Enabled = lHasDoc;

                if (mContentButton != null)
                {
                    mContentButton.Enabled = lHasDoc;
                }

				mSelectButton.Enabled = lHasDoc;
				mSpellingButton.Enabled = lHasDoc;
			}

			if (mGroupView.Count > 0)
			{
				mRotateViewButton.Enabled = lHasDoc;
				mNavigateButton.Enabled = lHasDoc;
			}

            if (mSignaturesButton != null)
            {
                mSignaturesButton.Enabled = lHasDoc;
            }

            if (mReviewButton != null)
            {
                // Checked outside the group blocks because the Review button belongs to the
                // Document group or, in Reader mode, to the Markup group.
                mReviewButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;
            }
		
			// mGroupDocument is null in Reader mode.
			if (mGroupDocument != null && mGroupDocument.Count > 0)
			{
				if (mPagesButton != null)
				{
					mPagesButton.Enabled = lHasDoc;
				}
                if (mComparisonButton != null)
                {
                    // Comparison stays enabled once built, even with no document open.
                    mComparisonButton.Enabled = true;
                }
				if (mProcessButton != null)
				{
					mProcessButton.Enabled = lHasDoc;
				}
			}

			// mStampButton exists from construction, so it is set even before the Markup group is
			// filled.
			mStampButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;

			if (mGroupMarkup.Count > 0)
			{
				// Every markup tool needs the CanComment permission.
				mTextButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;
				mPenButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;
				mLinesButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;
				mShapesButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;
				mSketchToScaleButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;
				mImageButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanComment;

				if (mHyperlinkButton != null)
				{
					// Hyperlinks need both CanEdit and CanSaveRemote.
					mHyperlinkButton.Enabled = lHasDoc && lCurDoc.DocSecurityFlags.CanEdit && lCurDoc.DocSecurityFlags.CanSaveRemote;
				}
			}

			if (mGroupMeasure.Count > 0)
			{
				mLinearButton.Enabled = lHasDoc;
				mGeometricButton.Enabled = lHasDoc;
			}
		}

        public ButtonTabs ButtonTabs
		{
			get { return mButtonTabs; }
		}

        public ButtonBar ButtonBar
		{
			get { return mButtonBar; }
		}

        public ToolStripMenuItem RevertMenuItem
		{
			get { return mRevertMenuItem; }
		}

        /// <summary>
        /// Returns the list itself, which grows as more groups are filled.
        /// </summary>
        public List<ButtonSplit> EmailButtons
		{
			get { return mEmailButtons; }
		}
        
		public ButtonDropDown StampButton
		{
			get
			{
				return mStampButton;
			}
		}

        public ButtonBarDropDown TemplatesDropDown
		{
			get {return mTemplatesDropDown;}
		}
        
		/// <summary>
		/// Hands the live item collection of the profiles drop-down to ToolbarManager.ᐂ.
		/// </summary>
		public void RefreshProfileDropDown()
		{
            if (mProfilesButton != null)
            {
                ToolbarManager.ᐂ(mProfilesButton.DropDown.Items);
            }
		}

		/// <summary>
		/// Queues menu items rather than inserting them: they go in when PopulateStandardButtonsEnd
		/// fills pGroup, so this must be called before that group is first filled. pIndices is a
		/// path; one value is a position in the drop-down, while longer paths pick nested menu
		/// items first. Calls for the same key are applied in call order.
		/// </summary>
		public void InsertMenuItemsInDropDownAt(string pGroup, string pDropDown, ToolStripItem[] pItems, params int[] pIndices)
		{
			if (pIndices == null || pIndices.Length == 0) throw new Exception("At least one index is required");

			// Builds keys such as "File:File.Export". PopulateStandardButtonsEnd splits at the
			// first ':', so a group key containing ':' would never match.
			string key = pGroup + ":" + pDropDown;
			List<APendingDropDownItem> pendingItems;
            if (!mPendingDropDownItems.TryGetValue(key, out pendingItems))
            {
                pendingItems = new List<APendingDropDownItem>();
                mPendingDropDownItems.Add(key, pendingItems);
            }

			pendingItems.Add(new PendingAddDropDownItem(pItems, pIndices));
		}

		/// <summary>
		/// Queues pButtons to be inserted as a block at pIndex of the group as built, counting the
		/// leading standard buttons. Example: outside Reader mode those take positions 0 to 7, so
		/// index 8 is the first group-specific button; in Reader mode there is no New button and it
		/// is 7.
		/// </summary>
		public void InsertButtons(string pGroup, AButtonItem[] pButtons, int pIndex)
		{
			List<APendingButtonItem> pendingItems;
            if (!mPendingButtonItems.TryGetValue(pGroup, out pendingItems))
            {
				pendingItems = new List<APendingButtonItem>();
				mPendingButtonItems.Add(pGroup, pendingItems);
			}

			pendingItems.Add(new PendingAddButtonItem(pButtons, pIndex));
		}

		/// <summary>
		/// Queues removal of the button at pIndex, counted the same way as InsertButtons; it is
		/// applied after earlier queued edits for the group, with its index shifted to match them.
		/// </summary>
		public void DeleteButton(string pGroup, int pIndex)
		{
			List<APendingButtonItem> pendingItems;
            if (!mPendingButtonItems.TryGetValue(pGroup, out pendingItems))
            {
				pendingItems = new List<APendingButtonItem>();
				mPendingButtonItems.Add(pGroup, pendingItems);
			}

			pendingItems.Add(new PendingDeleteButtonItem(pIndex));
		}

		/// <summary>
		/// Checks the menu item whose Tag equals pProfile under == and unchecks the rest;
		/// separators and other non-menu items fail the cast and are skipped.
		/// </summary>
		internal void UpdateProfileChecks(ProfileItem pProfile)
		{
            if (mProfilesButton != null)
            {
				foreach (ToolStripItem lItem in mProfilesButton.DropDown.Items)
				{
					ToolStripMenuItem lMenuItem = lItem as ToolStripMenuItem;
                    if (lMenuItem != null)
                    {
						lMenuItem.Checked = lMenuItem.Tag as ProfileItem == pProfile;
					}
				}
			}
		}

        #region private methods
		private void InitializeBar()
		{
			mButtonBar = new ButtonBar();
            mButtonTabs = new ButtonTabs();
			// Attaches the bar to the tab strip before anything else, then forwards the strip's
			// extra key events to the input manager.
			mButtonTabs.AttachBar(mButtonBar);
			mButtonTabs.OnKeyDownExtra += OnTabsKeyDown;
			mButtonTabs.OnKeyUpExtra += OnTabsKeyUp;
			mButtonTabs.OnKeyPressExtra += OnTabsKeyPress;

			// Reader mode decides which groups, drop-downs and menu items exist from here on.
			bool lReader = Revu.Application.Reader;
			Control lToolStripContainerRef = Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel;

			mButtonTabs.AttachGradientControls(mButtonTabs, lToolStripContainerRef);
			mButtonBar.AttachGradientControls(mButtonTabs, lToolStripContainerRef);
			
			mButtonTabs.Dock = DockStyle.Top;
			mButtonBar.Dock = DockStyle.Top;

			// Heights come from the bar's preferred values, not from docking.
			mButtonTabs.Height = mButtonBar.PreferredTabRowHeight;
			mButtonBar.Height = mButtonBar.PreferredHeight;

			// Groups are added in this order; the Document group exists only outside Reader mode.
			mGroupFile = mButtonBar.AddGroup(KEY_FILE, Resources.StrFeatureFile);
			mGroupEdit = mButtonBar.AddGroup(KEY_EDIT, Resources.StrFeatureEdit);
			mGroupView = mButtonBar.AddGroup(KEY_VIEW, Resources.StrFeatureView);
			if (!lReader)
			{
				mGroupDocument = mButtonBar.AddGroup(KEY_DOCUMENT, Resources.StrFeatureDocument);
			}
			mGroupMarkup = mButtonBar.AddGroup(KEY_MARKUP, Resources.StrFeatureMarkup);
			mGroupMeasure = mButtonBar.AddGroup(KEY_MEASURE, Resources.StrFeatureMeasure);
			mGroupWindow = mButtonBar.AddGroup(KEY_WINDOW, Resources.StrFeatureWindow);
			mGroupHelp = mButtonBar.AddGroup(KEY_HELP, Resources.StrFeatureHelp);

			// Left empty; OnTabAccessBeforeDropDown fills it the first time it opens.
			mTabAccessDropDown = new ButtonBarDropDown();
			mTabAccessDropDown.OnBeforeDropDown += OnTabAccessBeforeDropDown;
			mTemplatesDropDown = new ButtonBarDropDown();
			mSaveDropDown = new ButtonBarDropDown();
			mRevertMenuItem = new ToolStripMenuItem(Resources.StrFeatureRevertAs);

			mEmailButtons = new List<ButtonSplit>();

			FeatureManager lFeat = Redline.Core.FeatureManager;

			// Only Reader mode gets a print drop-down; PopulateStandardButtonsBegin attaches it to
			// a split Print button there and uses a plain button otherwise.
			if (lReader)
			{
				mPrintDropDown = new ButtonBarDropDown();
				mPrintDropDown.Items.Add(lFeat["Document.BatchPrint"].BuildMenuItem(Resources.StrBatchPrint, null));
			}

			// Profiles and Stamp are built now rather than during a fill; the View and Markup
			// fills add these same instances.
			mProfilesButton = new ButtonSplit(KEY_VIEW_PROFILES, Resources.StrFeatureProfiles, Resources.profiles_32x32);
			mProfilesButton.OnClick += OnProfilesClick;

			mStampButton = new ButtonDropDown(KEY_MARKUP_STAMP, Resources.StrFeatureStamp, Resources.stamps_32x32);

			// lItems is reused for each drop-down below; AddRange receives a ToArray copy, so the
			// later Clear calls do not empty menus already filled.
			List<ToolStripItem> lItems = new List<ToolStripItem>();
			lItems.Add(lFeat["Document.SaveAs"].BuildMenuItem());
			lItems.Add(lFeat["Document.SaveAll"].BuildMenuItem());
			if (!lReader)
			{
				lItems.Add(mRevertMenuItem);
			}
			lItems.Add(lFeat.GetGroup("Group.DocumentPublish").BuildMenuItem());
			mSaveDropDown.Items.AddRange(lItems.ToArray());

			ColorUtil.UpdateContextMenu(mSaveDropDown);

			mViewDropDown = new ButtonBarDropDown();
			mSettingsDropDown = new ButtonBarDropDown();

			lItems.Clear();
			lItems.Add(lFeat["View.ActualSize"].BuildMenuItem());
			lItems.Add(lFeat["View.FitPage"].BuildMenuItem());
			lItems.Add(lFeat["View.FitWidth"].BuildMenuItem());
			lItems.Add(new ToolStripSeparator());
			lItems.Add(lFeat["View.Single"].BuildMenuItem());
			lItems.Add(lFeat["View.Continuous"].BuildMenuItem());
			lItems.Add(lFeat["View.SideBySide"].BuildMenuItem());
			lItems.Add(lFeat["View.SideBySideContinuous"].BuildMenuItem());
			lItems.Add(lFeat["View.ShowCoverPageInSideBySide"].BuildMenuItem());
			lItems.Add(new ToolStripSeparator());
			lItems.Add(lFeat["Toggle.FullScreen"].BuildMenuItem());
			lItems.Add(lFeat["Presentation"].BuildMenuItem());
			lItems.Add(new ToolStripSeparator());
			lItems.Add(lFeat["Refresh"].BuildMenuItem(Resources.StrFeatureRefresh2, null));
			mViewDropDown.Items.AddRange(lItems.ToArray());

			lItems.Clear();
			lItems.Add(lFeat["Toggle.Grid"].BuildMenuItem());
			lItems.Add(lFeat["Toggle.GridSnap"].BuildMenuItem());
			lItems.Add(lFeat["Toggle.ContentSnap"].BuildMenuItem());
			lItems.Add(lFeat["Toggle.MarkupSnap"].BuildMenuItem());
			lItems.Add(lFeat["Toggle.Reuse"].BuildMenuItem());
			lItems.Add(lFeat["Toggle.Sync"].BuildMenuItem());
			lItems.Add(lFeat["Toggle.Crosshair"].BuildMenuItem());
			lItems.Add(new ToolStripSeparator());
			lItems.Add(lFeat["Administrator"].BuildMenuItem());
			lItems.Add(lFeat["Document.Properties"].BuildMenuItem());
			lItems.Add(lFeat["Edit.Preferences"].BuildMenuItem());
			mSettingsDropDown.Items.AddRange(lItems.ToArray());


			// Every activation of a group goes through OnBarBeforeGroupActivate, which fills it on
			// first use.
			mButtonBar.OnBeforeGroupActivate += OnBarBeforeGroupActivate;
			// A cloned bar gets the same activation handler, so its groups are also routed through
			// PopulateGroup.
			mButtonTabs.OnButtonBarCloned += OnButtonBarCloned;

			// Created last; the Insert and Delete methods need them as soon as construction ends.
			mPendingDropDownItems = new Dictionary<string, List<APendingDropDownItem>>();
			mPendingButtonItems = new Dictionary<string, List<APendingButtonItem>>();
		}

		/// <summary>
		/// Key events raised on the tab strip are passed on to the input manager's own key
		/// handlers.
		/// </summary>
		private void OnTabsKeyDown(Object pSender, KeyEventArgs pEventArgs)
		{
			Mirilix.Framework.Redline.Core.InputManager.KeyDown(pEventArgs);
		}

		private void OnTabsKeyUp(Object pSender, KeyEventArgs pEventArgs)
		{
			Mirilix.Framework.Redline.Core.InputManager.KeyUp(pEventArgs);
		}
		
		private void OnTabsKeyPress(Object pSender, KeyPressEventArgs pEventArgs)
		{
			Mirilix.Framework.Redline.Core.InputManager.KeyPress(pEventArgs);
		}

		/// <summary>
		/// Builds the dock-tab list only when the menu is empty, so it is built once on first
		/// opening and reused after that.
		/// </summary>
		private void OnTabAccessBeforeDropDown(Object pSender, EventArgs pEventArgs)
		{
			if (mTabAccessDropDown.Items.Count == 0)
			{
				//initialize with tabs
				mTabAccessDropDown.Items.AddRange(Revu.Application.DockContainer.BuildDockTabMenuItemList(null));
			}
		}

		/// <summary>
		/// Fills the group before raising OnBeforeGroupActivate, so subscribers see its buttons.
		/// </summary>
		private void OnBarBeforeGroupActivate(ButtonGroup pGroup)
		{
			PopulateGroup(pGroup);
			if (OnBeforeGroupActivate != null)
				OnBeforeGroupActivate.Invoke(pGroup);
		}
		
		private void OnButtonBarCloned(ButtonBar pBar)
		{
			pBar.OnBeforeGroupActivate += OnBarBeforeGroupActivate;
		}

		/// <summary>
		/// Each Populate method adds the tab-access button first, so Count &gt; 0 marks a filled
		/// group and a group is never refilled here. A group matching none of the fields is left
		/// empty, but Core.RefreshDisplay still runs.
		/// </summary>
		private void PopulateGroup(ButtonGroup pGroup)
		{
			if (pGroup == null) return;
			if (pGroup.Count > 0) return;

			FeatureManager lFeatureManager = Redline.Core.FeatureManager;

			if (pGroup == mGroupFile)
			{
				PopulateFileGroup(lFeatureManager, pGroup);
			}
			else if (pGroup == mGroupEdit)
			{
				PopulateEditGroup(lFeatureManager, pGroup);
			}
			else if (pGroup == mGroupView)
			{
				PopulateViewGroup(lFeatureManager, pGroup);
			}
			else if (pGroup == mGroupDocument)
			{
				PopulateDocumentGroup(lFeatureManager, pGroup);
			}
			else if (pGroup == mGroupMarkup)
			{
				PopulateMarkupGroup(lFeatureManager, pGroup);
			}
			else if (pGroup == mGroupMeasure)
			{
				PopulateMeasureGroup(lFeatureManager, pGroup);
			}
			else if (pGroup == mGroupWindow)
			{
				PopulateWindowGroup(lFeatureManager, pGroup);
			}
			else if (pGroup == mGroupHelp)
			{
				PopulateHelpGroup(lFeatureManager, pGroup);
			}

			Mirilix.Framework.Redline.Core.RefreshDisplay();
		}

		/// <summary>
		/// Reader mode gets only signature and form tools here; other modes get create, combine,
		/// batch, export and markup tools. Both end with the web tab button.
		/// </summary>
		private void PopulateFileGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			bool lReader = Revu.Application.Reader;

			if (lReader)
			{
				// In Reader mode the Signatures and Forms drop-downs live in this group because
				// there is no Document group.
				mSignaturesButton = new ButtonDropDown(KEY_DOCUMENT_SIGNATURES, Resources.StrFeatureSignatures, Resources.signatures_32x32);
				mSignaturesButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Signature.ValidateAll"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.SignatureDigitalIDs"].BuildMenuItem(),
					pFeatureManager["Signature.TrustedIdentities"].BuildMenuItem()
				});
				pGroup.Add(mSignaturesButton);

				ButtonDropDown lFormsDropDown = new ButtonDropDown(KEY_DOCUMENT_FORMS, Resources.StrFeatureForms, Resources.forms_32x32);
				lFormsDropDown.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.FormExportData"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Form.ToggleHighlightFields"].BuildMenuItem(),
					pFeatureManager["Document.FormResetData"].BuildMenuItem()
				});
				pGroup.Add(lFormsDropDown);
			}
			else
			{
				ButtonDropDown lCreateDropDown = new ButtonDropDown(KEY_FILE_CREATEPDF, Resources.StrFeatureCreatePDF2, Resources.create_32x32);
				lCreateDropDown.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager[KEY_FILE_CREATEPDF].BuildMenuItemAllowInvisible(Resources.StrFeatureFromFile, null),
					pFeatureManager["File.BatchCreatePDF"].BuildMenuItemAllowInvisible(Resources.StrFeatureFromMultipleFiles, null),
					pFeatureManager["File.Scan"].BuildMenuItem(Resources.StrFeatureFromScannerorCamera, null),
					pFeatureManager["File.CreateLayeredPDF"].BuildMenuItem(),
					pFeatureManager["Document.NewPackage"].BuildMenuItem()
				});
				pGroup.Add(lCreateDropDown);

				pGroup.Add(pFeatureManager["File.CombinePDFs"].BuildBarButton(Resources.combine_32x32));

				ButtonDropDown lBatchProcessingDropDown = new ButtonDropDown(KEY_FILE_BATCHPROCESSING, Resources.StrFeatureBatchProcessing, Resources.batch_32x32);
				lBatchProcessingDropDown.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.BatchCompare"].BuildMenuItem(),
					pFeatureManager["Document.BatchOverlayPages"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.BatchSecurity"].BuildMenuItem(),
					pFeatureManager["Document.BatchHeadersAndFooters"].BuildMenuItem(),
					pFeatureManager["Document.BatchCropAndPagesSetup"].BuildMenuItem(),
					pFeatureManager["Document.BatchRotatePages"].BuildMenuItem(),
					pFeatureManager["Document.BatchApplyStamp"].BuildMenuItem(),
					pFeatureManager["Document.BatchSplitDocuments"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.BatchReduceFileSize"].BuildMenuItem(),
					pFeatureManager["Document.BatchRepairPageContent"].BuildMenuItem(),
					pFeatureManager["Document.BatchFlatten"].BuildMenuItem(),
                    new ToolStripSeparator(),
					pFeatureManager["Document.BatchPrint"].BuildMenuItem()
				});
                pGroup.Add(lBatchProcessingDropDown);

				// Kept in a field so RefreshDisplay can tie it to the CanCopy permission.
				mExportButton = new ButtonDropDown(KEY_FILE_EXPORT, Resources.StrFeatureExport, Resources.export_as_32x32);
				mExportButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.ExportAsPDFA"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.ExportAsTIFF"].BuildMenuItem(),
					pFeatureManager["Document.ExportAsJPEG"].BuildMenuItem(),
					pFeatureManager["Document.ExportAsPNG"].BuildMenuItem(),
					pFeatureManager["Document.ExportAsGIF"].BuildMenuItem(),
					pFeatureManager["Document.ExportAsBMP"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.ExportAsText"].BuildMenuItem(),
					pFeatureManager["Document.ExportAsRTF"].BuildMenuItem(),
					pFeatureManager["Document.ExportAsHTML"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager.GetGroup("Group.ExportAsWord").BuildMenuItem(),
					pFeatureManager.GetGroup("Group.ExportAsExcel").BuildMenuItem(),
					pFeatureManager.GetGroup("Group.ExportAsPowerPoint").BuildMenuItem()
				});
				pGroup.Add(mExportButton);

				// Kept in a field so RefreshDisplay can disable it when no document is open.
				mMarkupsButton = new ButtonDropDown(KEY_FILE_MARKUPS, Resources.StrFeatureMarkups, Resources.markups_32x32);
				mMarkupsButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Markup.Import"].BuildMenuItem(),
					pFeatureManager.GetGroup("Export").BuildMenuItem(),
					pFeatureManager.GetGroup("Group.MarkupSummary").BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager.GetGroup("Group.ExportAnnotationsAs").BuildMenuItem()
				});
				pGroup.Add(mMarkupsButton);
			}

			pGroup.Add(pFeatureManager["View.WebTabNew"].BuildBarButton(Resources.webtab_32x32));

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		/// <summary>
		/// History, Clipboard, Select and Spelling are built in every mode, which lets
		/// RefreshDisplay set them without null checks once the group is filled.
		/// </summary>
		private void PopulateEditGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			bool lReader = Revu.Application.Reader;

			mHistoryButton = new ButtonDropDown(KEY_EDIT_HISTORY, Resources.StrFeatureHistory, Resources.history_32x32);
			mHistoryButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Edit.Undo"].BuildMenuItem(),
				pFeatureManager["Edit.Redo"].BuildMenuItem()
			});
			pGroup.Add(mHistoryButton);

			mClipboardButton = new ButtonDropDown(KEY_EDIT_CLIPBOARD, Resources.StrFeatureClipboard, Resources.markups_edit_32x32);
			mClipboardButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Edit.Cut"].BuildMenuItem(),
				pFeatureManager["Edit.Copy"].BuildMenuItem(),
				pFeatureManager["Edit.Paste"].BuildMenuItem(),
				pFeatureManager["Edit.PasteInPlace"].BuildMenuItem(),
				pFeatureManager["Delete"].BuildMenuItem()
			});
			pGroup.Add(mClipboardButton);

			pGroup.Add(pFeatureManager["Markup.FormatPainter"].BuildBarButton(Resources.format_painter_32x32));

			if (!lReader)
			{
				mContentButton = new ButtonDropDown(KEY_EDIT_CONTENT, Resources.StrFeatureContent, Resources.content_32x32);
				mContentButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Edit.Text"].BuildMenuItem(),
					pFeatureManager["Edit.CutContent"].BuildMenuItem(),
					pFeatureManager["Edit.EraseContent"].BuildMenuItem()
				});
				pGroup.Add(mContentButton);
			}

			mSelectButton = new ButtonDropDown(KEY_EDIT_SELECT, Resources.StrFeatureSelect, Resources.select_32x32);
			mSelectButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Edit.SelectText"].BuildMenuItem(),
				pFeatureManager["Edit.SelectAllText"].BuildMenuItem(),
				new ToolStripSeparator(),
				pFeatureManager["Pan"].BuildMenuItem(),
				pFeatureManager["Select"].BuildMenuItem(),
				pFeatureManager["SelectAll"].BuildMenuItem(),
				pFeatureManager["Lasso"].BuildMenuItem()
			});
			pGroup.Add(mSelectButton);

			pGroup.Add(pFeatureManager["Snapshot"].BuildBarButton(Resources.snapshot_32x32));

			// Search is left out when IS_CES_BUILD is set; its result list comes from the
			// "Group.SearchResults" feature group.
			if (!Redline.IS_CES_BUILD)
			{
				ButtonBarDropDown lSearchResultsDropDown = pFeatureManager.GetGroup("Group.SearchResults").BuildBarDropDown();
				ButtonSplit lSearch = pGroup.Add(pFeatureManager["Search"].BuildBarSplitButton(Resources.search_32x32, lSearchResultsDropDown)) as ButtonSplit;
				// Tablet mode here follows only ProfileManager.FullScreen; a later
				// UpdateFullScreenButtons call also requires a tablet PC.
				lSearch.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;
			}

			mSpellingButton = new ButtonDropDown(KEY_EDIT_SPELLING, Resources.StrFeatureSpelling, Resources.spelling_32x32);
			mSpellingButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["SpellCheck"].BuildMenuItem(),
				pFeatureManager["LookUp"].BuildMenuItem()
			});
			pGroup.Add(mSpellingButton);

			if (!lReader)
			{
				pGroup.Add(pFeatureManager["Markup.3D"].BuildBarButton(Resources.add_3d_32x32));
			}

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		private void PopulateViewGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			ButtonDropDown lTabsDropDown = new ButtonDropDown(KEY_VIEW_TABS, Resources.StrFeatureTabs, Resources.tabs_32x32);
			// The dock-tab list is taken at fill time, when this group is first activated.
			lTabsDropDown.DropDown.Items.AddRange(Revu.Application.DockContainer.BuildDockTabMenuItemList(null));
			pGroup.Add(lTabsDropDown);

			ButtonDropDown lToolbarsDropDown = new ButtonDropDown(KEY_VIEW_TOOLBARS, Resources.StrFeatureToolbars, Resources.toolbars_32x32);
			Revu.Application.ToolbarManager.BuildToolbarMenuItemList(lToolbarsDropDown.DropDown.Items);
			pGroup.Add(lToolbarsDropDown);

			// Adds the profiles button created in InitializeBar.
			pGroup.Add(mProfilesButton);
			mProfilesButton.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;

			mRotateViewButton = new ButtonDropDown(KEY_VIEW_ROTATEVIEW, Resources.StrFeatureRotateView, Resources.rotate_view_32x32);
			mRotateViewButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["View.RotateClockwise"].BuildMenuItem(Resources.StrFeatureClockwise, null),
				pFeatureManager["View.RotateCounterclockwise"].BuildMenuItem(Resources.StrFeatureCounterclockwise, null)
			});
			pGroup.Add(mRotateViewButton);

			mNavigateButton = new ButtonDropDown(KEY_VIEW_NAVIGATE, Resources.StrFeatureNavigate, Resources.navigate_32x32);
			mNavigateButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Pan"].BuildMenuItem(),
				pFeatureManager["Zoom"].BuildMenuItem(),
				new ToolStripSeparator(),
				pFeatureManager["View.PageFirst"].BuildMenuItem(),
				pFeatureManager["View.PagePrevious"].BuildMenuItem(),
				pFeatureManager["View.PageNext"].BuildMenuItem(),
				pFeatureManager["View.PageLast"].BuildMenuItem(),
				pFeatureManager["View.GoToPage"].BuildMenuItem(),
				new ToolStripSeparator(),
				pFeatureManager["View.PreviousView"].BuildMenuItem(),
				pFeatureManager["View.NextView"].BuildMenuItem(),
				new ToolStripSeparator(),
				pFeatureManager["View.DocumentPrevious"].BuildMenuItem(),
				pFeatureManager["View.DocumentNext"].BuildMenuItem()
			});
			pGroup.Add(mNavigateButton);

			pGroup.Add(pFeatureManager["Toggle.Rulers"].BuildBarButton(Resources.rulers_32x32));

			ButtonDropDown lInterfaceDropDown = new ButtonDropDown(KEY_VIEW_INTERFACE, Resources.StrFeatureInterface, Resources.interface_32x32);
			lInterfaceDropDown.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Toggle.MenuBar"].BuildMenuItem(),
				pFeatureManager["Toggle.StatusBar"].BuildMenuItem(),
				pFeatureManager["Toggle.NavBar"].BuildMenuItem(),
				pFeatureManager["Toggle.AutoHideTabs"].BuildMenuItem(),
				pFeatureManager["Toggle.Panels"].BuildMenuItem()
			});
			pGroup.Add(lInterfaceDropDown);

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		/// <summary>
		/// In Reader mode this group is never created, and the branch below is skipped whenever
		/// Reader is set, leaving only the standard buttons.
		/// </summary>
		private void PopulateDocumentGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			bool lReader = Revu.Application.Reader;

			if (!lReader)
			{
				mSecurityDropDown = new ButtonBarDropDown();
				mSecurityDropDown.Items.Add(pFeatureManager["Document.ChangePermissions"].BuildMenuItem());
				// Runs right after the permissions item is added, so item 0 is in place before the
				// policy items are laid out after it.
				UpdateSecurityPolicies();

				ButtonSplit lSecuritySplit = pGroup.Add(pFeatureManager["Document.Security"].BuildBarSplitButton(Resources.security_32x32, mSecurityDropDown)) as ButtonSplit;
				lSecuritySplit.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;

				mSignaturesButton = new ButtonDropDown(KEY_DOCUMENT_SIGNATURES, Resources.StrFeatureSignatures, Resources.signatures_32x32);
				mSignaturesButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.Sign"].BuildMenuItem(),
					pFeatureManager["Markup.DigitalSignature"].BuildMenuItem(),
					pFeatureManager["Document.SignatureCertify"].BuildMenuItem(),
					pFeatureManager["Signature.ValidateAll"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.SignatureDigitalIDs"].BuildMenuItem(),
					pFeatureManager["Signature.TrustedIdentities"].BuildMenuItem()
				});
				pGroup.Add(mSignaturesButton);

				ButtonDropDown lFormsDropDown = new ButtonDropDown(KEY_DOCUMENT_FORMS, Resources.StrFeatureForms, Resources.forms_32x32);
				lFormsDropDown.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.FormImportData"].BuildMenuItem(),
					pFeatureManager["Document.FormExportData"].BuildMenuItem(),
					pFeatureManager["Document.FormMergeData"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Form.ToggleHighlightFields"].BuildMenuItem(),
					pFeatureManager["Document.FormMigrateTypewrittenText"].BuildMenuItem(),
					pFeatureManager["Document.FormResetData"].BuildMenuItem()
				});
				pGroup.Add(lFormsDropDown);

				mPagesButton = new ButtonDropDown(KEY_DOCUMENT_PAGES, Resources.StrFeaturePages, Resources.pages_32x32);
				mPagesButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.ApplyStamp"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.InsertBlankPage"].BuildMenuItem(),
					pFeatureManager["Document.InsertPages"].BuildMenuItem(),
					pFeatureManager["Document.InsertLayeredPage"].BuildMenuItem(),
					pFeatureManager["Document.InsertFromScanner"].BuildMenuItem(),
					pFeatureManager["Document.ExtractPages"].BuildMenuItem(),
					pFeatureManager["Document.Split"].BuildMenuItem(),
					pFeatureManager["Document.ReplacePages"].BuildMenuItem(),
					pFeatureManager["Document.DeletePages"].BuildMenuItem(),
					pFeatureManager["Document.RotatePages"].BuildMenuItem(),
					pFeatureManager["Document.CropPages"].BuildMenuItem(),
					pFeatureManager["Document.NumberPages"].BuildMenuItem()
				});
				pGroup.Add(mPagesButton);

				ButtonSplit lHeadersFooterSplit = pFeatureManager["Document.HeadersAndFooters"].BuildBarSplitButton(Resources.headers_footers_32x32);
				// OnHeadersFootersOpening enables or disables Items[1], so the Add entry must stay
				// first and the Edit entry second.
				lHeadersFooterSplit.DropDown.Opening += OnHeadersFootersOpening;
				lHeadersFooterSplit.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.HeadersAndFootersAdd"].BuildMenuItem(),
					pFeatureManager["Document.HeadersAndFootersEdit"].BuildMenuItem()
				});
				pGroup.Add(lHeadersFooterSplit);
				lHeadersFooterSplit.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;

				mComparisonButton = new ButtonDropDown(KEY_DOCUMENT_COMPARISON, Resources.StrFeatureComparison, Resources.comparison_32x32);
				mComparisonButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.Compare"].BuildMenuItem(),
					pFeatureManager["Document.OverlayPages"].BuildMenuItem()
				});
				pGroup.Add(mComparisonButton);

				mReviewButton = new ButtonDropDown(KEY_DOCUMENT_REVIEW, Resources.StrFeatureReview, Resources.review_32x32);
				mReviewButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Markup.ReviewText"].BuildMenuItem(),
					pFeatureManager["Markup.Underline"].BuildMenuItem(),
					pFeatureManager["Markup.Squiggly"].BuildMenuItem(),
					pFeatureManager["Markup.Strikethrough"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.MarkupSpellingMistakes"].BuildMenuItem()
				});
				pGroup.Add(mReviewButton);

				mProcessButton = new ButtonDropDown(KEY_DOCUMENT_PROCESS, Resources.StrFeatureProcess, Resources.process_32x32);
				mProcessButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.ReduceFileSize"].BuildMenuItem(),
					pFeatureManager["Document.PDFArchive"].BuildMenuItem(),
					pFeatureManager["Document.RepairPageContent"].BuildMenuItem(),
					pFeatureManager["Document.FormMigrateTypewrittenText"].BuildMenuItem(),
					pFeatureManager["Document.ColorProcessing"].BuildMenuItem(),
					pFeatureManager["Document.TranslateMarkups"].BuildMenuItem()
				});
				pGroup.Add(mProcessButton);

				ButtonSplit lFlatten = pFeatureManager["Document.Flatten"].BuildBarSplitButton(Resources.flatten_32x32);
				lFlatten.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Document.UnFlatten"].BuildMenuItem()
				});
				pGroup.Add(lFlatten);
				lFlatten.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;

				pGroup.Add(pFeatureManager["Document.PageSetup"].BuildBarButton(Resources.page_setup_32x32));
			}

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		/// <summary>
		/// Reader mode leaves Flag out of the text tools and puts the Review drop-down in this
		/// group instead of the Document group.
		/// </summary>
		private void PopulateMarkupGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			bool lReader = Revu.Application.Reader;

			ToolStripItem[] lTextItems;
			if (lReader)
			{
				lTextItems = new ToolStripItem[]
				{
					pFeatureManager["Markup.TextBox"].BuildMenuItem(),
					pFeatureManager["Markup.Callout"].BuildMenuItem(),
					pFeatureManager["Markup.Typewriter"].BuildMenuItem(),
					pFeatureManager["Markup.Note"].BuildMenuItem()
				};
			}
			else
			{
				lTextItems = new ToolStripItem[]
				{
					pFeatureManager["Markup.TextBox"].BuildMenuItem(),
					pFeatureManager["Markup.Callout"].BuildMenuItem(),
					pFeatureManager["Markup.Typewriter"].BuildMenuItem(),
					pFeatureManager["Markup.Note"].BuildMenuItem(),
					pFeatureManager["Markup.Flag"].BuildMenuItem()
				};
			}
			mTextButton = new ButtonDropDown(KEY_MARKUP_TEXT, Resources.StrFeatureText, Resources.text_32x32);
			mTextButton.DropDown.Items.AddRange(lTextItems);
			pGroup.Add(mTextButton);

			mPenButton = new ButtonDropDown(KEY_MARKUP_PEN, Resources.StrFeaturePen, Resources.pen_32x32);
			mPenButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Markup.Pen"].BuildMenuItem(),
				pFeatureManager["Markup.Highlight"].BuildMenuItem(),
				pFeatureManager["Eraser"].BuildMenuItem()	
			});
			pGroup.Add(mPenButton);

			mLinesButton = new ButtonDropDown(KEY_MARKUP_LINES, Resources.StrFeatureLines, Resources.lines_32x32);
			mLinesButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Markup.Line"].BuildMenuItem(),
				pFeatureManager["Markup.Arrow"].BuildMenuItem(),
				pFeatureManager["Markup.Arc"].BuildMenuItem(),
				pFeatureManager["Markup.Polyline"].BuildMenuItem(),
				pFeatureManager["Markup.Dimension"].BuildMenuItem()
			});
			pGroup.Add(mLinesButton);

			mShapesButton = new ButtonDropDown(KEY_MARKUP_SHAPES, Resources.StrFeatureShapes, Resources.shapes_32x32);
			mShapesButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Markup.Rectangle"].BuildMenuItem(),
				pFeatureManager["Markup.Ellipse"].BuildMenuItem(),
				pFeatureManager["Markup.Polygon"].BuildMenuItem(),
				pFeatureManager["Markup.Cloud"].BuildMenuItem(),
				pFeatureManager["Markup.Cloud9"].BuildMenuItem()
			});
			pGroup.Add(mShapesButton);

			mSketchToScaleButton = new ButtonDropDown(KEY_MARKUP_SKETCH_TO_SCALE, Resources.StrFeatureSketchToScale, Resources.sketch_to_scale_32x32);
			mSketchToScaleButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Markup.PolygonSketchToScale"].BuildMenuItem(),
				pFeatureManager["Markup.RectangleSketchToScale"].BuildMenuItem(),
				pFeatureManager["Markup.EllipseSketchToScale"].BuildMenuItem(),
				pFeatureManager["Markup.PolylineSketchToScale"].BuildMenuItem()
			});
			pGroup.Add(mSketchToScaleButton);

			ToolStripItem[] lImageItems = new ToolStripItem[]
			{
				pFeatureManager["Markup.ImageFromScanner"].BuildMenuItem(),
				pFeatureManager["CropImage"].BuildMenuItem()
			};

			mImageButton = pFeatureManager[KEY_MARKUP_IMAGE].BuildBarSplitButton(Resources.images_32x32);
			mImageButton.DropDown.Items.AddRange(lImageItems);
			pGroup.Add(mImageButton);
			mImageButton.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;

			// The camera button is added only if a camera device exists when the group is filled.
			if (MFCameraAPI.CameraDeviceExists)
			{
				pGroup.Add(pFeatureManager[KEY_MARKUP_CAMERA].BuildBarButton(Resources.take_picture_32x32));
			}

			if (!lReader)
			{
				mHyperlinkButton = pFeatureManager["Markup.Hyperlink"].BuildBarSplitButton(Resources.hyperlinks_32x32);
				mHyperlinkButton.DropDown.Items.Add(pFeatureManager["Document.CreateHyperlinksFromURLs"].BuildMenuItem());
				pGroup.Add(mHyperlinkButton);
				mHyperlinkButton.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;
			}

			pGroup.Add(pFeatureManager["Markup.FileAttachment"].BuildBarButton(Resources.attachments_32x32));

			if (lReader)
			{
				mReviewButton = new ButtonDropDown(KEY_DOCUMENT_REVIEW, Resources.StrFeatureReview, Resources.review_32x32);
				mReviewButton.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["Markup.ReviewText"].BuildMenuItem(),
					pFeatureManager["Markup.Underline"].BuildMenuItem(),
					pFeatureManager["Markup.Squiggly"].BuildMenuItem(),
					pFeatureManager["Markup.Strikethrough"].BuildMenuItem(),
					new ToolStripSeparator(),
					pFeatureManager["Document.MarkupSpellingMistakes"].BuildMenuItem()
				});
				pGroup.Add(mReviewButton);
			}

			// Adds the stamp button created in InitializeBar last, before the trailing standard
			// buttons.
			pGroup.Add(mStampButton);

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		private void PopulateMeasureGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			pGroup.Add(pFeatureManager["Measure.Tool"].BuildBarButton(Resources.measure_tool_32x32));

			pGroup.Add(pFeatureManager["Measure.Calibrate"].BuildBarButton(Resources.calibrate_32x32));

			mLinearButton = new ButtonDropDown(KEY_MEASURE_LINEAR, Resources.StrFeatureMeasureLinear, Resources.linear_32x32);
			mLinearButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Measure.Length"].BuildMenuItem(),
				pFeatureManager["Measure.Perimeter"].BuildMenuItem()
			});
			pGroup.Add(mLinearButton);

			pGroup.Add(pFeatureManager["Measure.Area"].BuildBarButton(Resources.area_32x32));

			pGroup.Add(pFeatureManager["Measure.Volume"].BuildBarButton(Resources.volume_32x32));

			pGroup.Add(pFeatureManager["Measure.AreaCutout"].BuildBarButton(Resources.cutouts_32x32));

			pGroup.Add(pFeatureManager["Measure.Count"].BuildBarButton(Resources.counts_32x32));

			mGeometricButton = new ButtonDropDown(KEY_MEASURE_GEOMETRIC, Resources.StrFeatureMeasureGeometric, Resources.geometric_32x32);
			// Both radius items carry a radius type argument and show the shortcut of
			// "Measure.Radius" rather than their own.
			ToolStripMenuItem lRichMenu = pFeatureManager["Measure.RadiusCenter"].BuildMenuItem(
				Resources.StrRadiusCenter, DockTabMeasure2.RadiusTypeEnum.Center);
			lRichMenu.ShortcutKeyDisplayString = pFeatureManager["Measure.Radius"].ShortcutString;
			ToolStripMenuItem lRich3Point = pFeatureManager["Measure.Radius3Point"].BuildMenuItem(
				Resources.StrRadiusThreePoint, DockTabMeasure2.RadiusTypeEnum.ThreePoint);
			lRich3Point.ShortcutKeyDisplayString = pFeatureManager["Measure.Radius"].ShortcutString;

			mGeometricButton.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["Measure.Diameter"].BuildMenuItem(),
				pFeatureManager["Measure.Angle"].BuildMenuItem(),
				lRichMenu,
				lRich3Point,	
			});
			pGroup.Add(mGeometricButton);

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		private void PopulateWindowGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			pGroup.Add(pFeatureManager["View.Split"].BuildBarButton(Resources.split_vertical_32x32));
			pGroup.Add(pFeatureManager["View.SplitHorizontal"].BuildBarButton(Resources.split_horizontal_32x32));
			pGroup.Add(pFeatureManager["View.UnSplit"].BuildBarButton(Resources.unsplit_32x32));
			pGroup.Add(pFeatureManager["View.SplitToggle"].BuildBarButton(Resources.toggle_32x32));
			pGroup.Add(pFeatureManager["View.Switch"].BuildBarButton(Resources.switch_32x32));
			pGroup.Add(pFeatureManager["View.Balance"].BuildBarButton(Resources.balance_32x32));
			pGroup.Add(pFeatureManager["View.CloseAll"].BuildBarButton(Resources.close_all_32x32));
			pGroup.Add(pFeatureManager["Toggle.StayOnTop"].BuildBarButton(Resources.always_on_top_32x32));

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		private void PopulateHelpGroup(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			PopulateStandardButtonsBegin(pFeatureManager, pGroup);

			bool lReader = Revu.Application.Reader;

			// The Help split uses KEY_HELP as its feature name; Reader mode leaves out the quick
			// start guide.
			ButtonSplit lHelpSplit = pFeatureManager[KEY_HELP].BuildBarSplitButton(Resources.help_32x32);
			if (lReader)
			{
				lHelpSplit.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["StartPage"].BuildMenuItem(),
					pFeatureManager["KeyboardShortcuts"].BuildMenuItem()
				});
			}
			else
			{
				lHelpSplit.DropDown.Items.AddRange(new ToolStripItem[]
				{
					pFeatureManager["StartPage"].BuildMenuItem(),
					pFeatureManager["QuickStartGuide"].BuildMenuItem(),
					pFeatureManager["KeyboardShortcuts"].BuildMenuItem()
				});
			}
			pGroup.Add(lHelpSplit);
			lHelpSplit.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;

			pGroup.Add(pFeatureManager["Resources"].BuildBarButton(Resources.resources_32x32));

			// The product updates icon depends on Reader mode.
			Bitmap lProductUpdatesIcon = lReader ? Resources.product_updates_vu_32x32 : Resources.product_updates_32x32;
			pGroup.Add(pFeatureManager["ProductUpdates"].BuildBarButton(lProductUpdatesIcon));

			ButtonDropDown lContactDropDown = new ButtonDropDown(KEY_HELP_CONTACT, Resources.StrFeatureContact, Resources.contact_32x32);
			lContactDropDown.DropDown.Items.AddRange(new ToolStripItem[]
			{
				pFeatureManager["ContactTechnicalSupport"].BuildMenuItem(),
				pFeatureManager["Suggestion"].BuildMenuItem()
			});
			pGroup.Add(lContactDropDown);

			if (!lReader)
			{
				pGroup.Add(pFeatureManager["Registration"].BuildBarButton(Resources.register_unregister_32x32));
			}

			pGroup.Add(pFeatureManager["Administrator"].BuildBarButton(Resources.administrator_32x32));

			pGroup.Add(pFeatureManager["About"].BuildBarButton(Resources.about_32x32));

			PopulateStandardButtonsEnd(pFeatureManager, pGroup);
		}

		/// <summary>
		/// Adds the leading buttons every group starts with, in this order: tab access, New (not in
		/// Reader mode), Open, Save, Print, Email, Studio, hideable separator. Indices passed to
		/// InsertButtons and DeleteButton count these.
		/// </summary>
		public void PopulateStandardButtonsBegin(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			bool lReader = Revu.Application.Reader;

			// Every group's tab-access button shares mTabAccessDropDown; it shows its icon only,
			// without text or arrow.
			ButtonDropDown lTabAccess = new ButtonDropDown(KEY_GENERAL_TABACCESS, Resources.StrTabAccess, Image32_GetTabAccessIcon(), mTabAccessDropDown);
			lTabAccess.ShowDropDownArrow = false;
			lTabAccess.HideText = true;
			pGroup.Add(lTabAccess);

			// Only groups other than File hide their leading buttons in full screen, matching
			// UpdateFullScreenButtons.
			bool lHideHideableButtons = Revu.Application.ProfileManager.FullScreen && pGroup != mGroupFile;

			if (!lReader)
			{
				ButtonSplit lNew = pGroup.Add(pFeatureManager["Document.New"].BuildBarSplitButton(Resources.new_32x32, mTemplatesDropDown)) as ButtonSplit;
				lNew.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;
				lNew.Hidden = lHideHideableButtons;
			}

			ButtonNormal lOpen = pGroup.Add(pFeatureManager["File.Open"].BuildBarButton(Image32_GetOpenIcon())) as ButtonNormal;
			lOpen.Hidden = lHideHideableButtons;

			ButtonSplit lSave = pGroup.Add(pFeatureManager["Document.Save"].BuildBarSplitButton(Image32_GetSaveIcon(), mSaveDropDown)) as ButtonSplit;
			lSave.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;
			lSave.Hidden = lHideHideableButtons;

			if (!lReader)
			{
				ButtonNormal lPrint = pGroup.Add(pFeatureManager["Document.Print"].BuildBarButton(Image32_GetPrintIcon())) as ButtonNormal;
				lPrint.Hidden = lHideHideableButtons;
			}
			else
			{
				ButtonSplit lPrint = pGroup.Add(pFeatureManager["Document.Print"].BuildBarSplitButton(Image32_GetPrintIcon(), mPrintDropDown)) as ButtonSplit;
				lPrint.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;
				// In Reader mode the print drop-down stays usable even when the button itself is
				// disabled.
				lPrint.DropDownAlwaysEnabled = true;
				lPrint.Hidden = lHideHideableButtons;
			}

			ButtonSplit lEmail = pGroup.Add(pFeatureManager["Document.Email"].BuildBarSplitButton(Image32_GetEmailIcon(), Revu.Application.Instance.DropDownEmail)) as ButtonSplit;
			lEmail.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;
			lEmail.Hidden = lHideHideableButtons;
			// Recorded so EmailButtons returns the Email button of every filled group.
			mEmailButtons.Add(lEmail);

			ButtonNormal lStudio = new ButtonNormal(KEY_GENERAL_STUDIO, Resources.StrFeatureStudio, Image32_GetStudioIcon());
			lStudio.OnClick += OnStudioClick;
			lStudio.Hidden = lHideHideableButtons;
			pGroup.Add(lStudio);

			ButtonSeparator lHideableSeparator = new ButtonSeparator(KEY_GENERAL_HIDABLE_SEPARATOR, false);
			// Hidden by full screen alone, in the File group too.
			lHideableSeparator.Hidden = Revu.Application.ProfileManager.FullScreen;
			pGroup.Add(lHideableSeparator);
		}

		/// <summary>
		/// Shows the dock tab registered under the Studio key.
		/// </summary>
		private void OnStudioClick(Object pSender, EventArgs pEventArgs)
		{
			Redline.Core.DockTabs[KEY_GENERAL_STUDIO].ShowTab();
		}

		/// <summary>
		/// Adds the trailing separator, View and Settings buttons, then applies queued button
		/// edits, then queued drop-down edits, then recolors. Button edits come first so their
		/// indices count the trailing buttons, and so a drop-down inserted by them can receive
		/// queued menu items.
		/// </summary>
		public void PopulateStandardButtonsEnd(FeatureManager pFeatureManager, ButtonGroup pGroup)
		{
			pGroup.Add(new ButtonSeparator(true));
			
			pGroup.Add(new ButtonDropDown(KEY_GENERAL_VIEW, Resources.StrFeatureView2, Image32_GetViewIcon(), mViewDropDown));

			pGroup.Add(new ButtonDropDown(KEY_GENERAL_SETTINGS, Resources.StrFeatureSettings, Image32_GetSettingsIcon(), mSettingsDropDown));

			List<APendingButtonItem> pendingButtons;
			if (mPendingButtonItems.TryGetValue(pGroup.Key, out pendingButtons))
			{
				List<int> deleteIndices = new List<int>();
				List<int> insertIndices = new List<int>();
				foreach (APendingButtonItem item in pendingButtons)
				{
					// Shifts the queued index by earlier edits. Example: insert two at 3 records 3
					// and 4; a later delete at 5 becomes 6 then 7, which is where the original
					// item 5 now sits.
					int index = item.Index;

					foreach (int insertValue in insertIndices)
					{
						if (insertValue <= index)
						{
							index++;
						}
					}

					// An earlier delete below the index moves it down one; a delete at 2 followed
					// by an insert at 5 inserts at 4.
					foreach (int deleteValue in deleteIndices)
					{
						if (deleteValue < index)
						{
							index--;
						}
					}

					PendingAddButtonItem lAddButtons = item as PendingAddButtonItem;
					if (lAddButtons != null)
					{
						pGroup.InsertRange(index, lAddButtons.Buttons);

						foreach (AButtonItem lButtonItem in lAddButtons.Buttons)
						{
							ButtonSplit lSplitButton = lButtonItem as ButtonSplit;
							if (lSplitButton != null)
							{
								// Inserted split buttons take the same full-screen tablet flag as
								// the built-in ones.
								lSplitButton.FullScreenTabletMode = Revu.Application.ProfileManager.FullScreen;
							}
						}

						// Records every position taken by the block so later entries shift past
						// all of them.
						for (int i = 0; i < lAddButtons.Buttons.Length; i++)
						{
							insertIndices.Add(index++);
						}
					}

					PendingDeleteButtonItem lDeleteButtons = item as PendingDeleteButtonItem;
					if (lDeleteButtons != null)
					{
						pGroup.RemoveAt(index);
						deleteIndices.Add(index);
					}
				}

				// Removed once applied, so the queue for this group is cleared.
				mPendingButtonItems.Remove(pGroup.Key);
			}

			// Matching keys are collected first because removing entries from
			// mPendingDropDownItems while enumerating its Keys would throw
			// InvalidOperationException.
			List<string> foundKeys = new List<string>();
			foreach (string key in mPendingDropDownItems.Keys)
			{
				// Keys have the form "Group:DropDown", as built by InsertMenuItemsInDropDownAt.
				// The check index > 0 skips keys with an empty group part. Every key that matches
				// this group is collected.
				int index = key.IndexOf(':');
				if (index > 0)
				{
					string group = key.Substring(0, index);
					if (group == pGroup.Key)
					{
						foundKeys.Add(key.Substring(index + 1));
					}
				}
			}

			foreach (string foundKey in foundKeys)
			{
				// Skips keys like "File:" whose drop-down part is empty.
				if (String.IsNullOrEmpty(foundKey)) continue;
				ButtonDropDown lFoundDropDown = null;
				// Takes the first button with the key; if that button is not a ButtonDropDown, or
				// none matches, the queue stays in the dictionary.
				foreach (AButtonItem button in pGroup)
				{
					if (button.Key == foundKey)
					{
						lFoundDropDown = button as ButtonDropDown;
						break;
					}
				}

				if (lFoundDropDown != null)
				{
					string fullKey = pGroup.Key + ":" + foundKey;
					// The indexer cannot miss here because fullKey was rebuilt from a key found in
					// the dictionary.
					List<APendingDropDownItem> pendingDropDownItems = mPendingDropDownItems[fullKey];

					// One multi-index entry sends the whole queue for this drop-down down the
					// complex path, including its single-index entries.
					bool handleComplex = false;
					foreach (APendingDropDownItem item in pendingDropDownItems)
					{
						if (item.Indices.Length > 1)
						{
							handleComplex = true;
							break;
						}
					}

					List<int> insertedValues = new List<int>();
					List<int> deletedValues = new List<int>();
					if (handleComplex)
					{
						// Parent menus are resolved before any insert or delete, so the leading
						// indices of every queued entry refer to the menu as built. Only the last
						// index is shifted by earlier queued edits made in the same menu. With
						// indices [3, 1], item 3 of the drop-down is the parent and the new items go
						// in at position 1 of its submenu. A single index addresses the top level.
						Dictionary<APendingDropDownItem, ToolStripItemCollection> lPendingParents = new Dictionary<APendingDropDownItem, ToolStripItemCollection>();
						List<KeyValuePair<ToolStripItemCollection, int>> lInsertedInParents = new List<KeyValuePair<ToolStripItemCollection, int>>();
						List<KeyValuePair<ToolStripItemCollection, int>> lDeletedInParents = new List<KeyValuePair<ToolStripItemCollection, int>>();
						foreach (APendingDropDownItem pendingItem in pendingDropDownItems)
						{
							// A single-index entry resolves to the drop-down's top-level items.
							ToolStripItemCollection lParentItems = lFoundDropDown.DropDown.Items;
							if (pendingItem.Indices.Length > 1)
							{
								// Every index but the last must address a ToolStripMenuItem;
								// otherwise lParent is null and the next access throws.
								ToolStripMenuItem lParent = lFoundDropDown.DropDown.Items[pendingItem.Indices[0]] as ToolStripMenuItem;
								for (int i = 1; i < pendingItem.Indices.Length - 1; i++)
								{
									lParent = lParent.DropDownItems[pendingItem.Indices[i]] as ToolStripMenuItem;
								}
								lParentItems = lParent.DropDownItems;
							}
							lPendingParents[pendingItem] = lParentItems;
						}

						foreach (APendingDropDownItem pendingItem in pendingDropDownItems)
						{
							ToolStripItemCollection lParentItems = lPendingParents[pendingItem];
							int index = pendingItem.Indices[pendingItem.Indices.Length - 1];
							// Shifts apply only to edits made in the same collection, compared by
							// reference. Example: after inserting two items at 1 under parent 3, a
							// queued [3, 2] moves 1 <= 2 to 3, then 2 <= 3 to 4.
							foreach (KeyValuePair<ToolStripItemCollection, int> insertValue in lInsertedInParents)
							{
								if (insertValue.Key == lParentItems && insertValue.Value <= index)
								{
									index++;
								}
							}

							// Each earlier delete at or below the index in the same collection
							// moves it down one.
							foreach (KeyValuePair<ToolStripItemCollection, int> deleteValue in lDeletedInParents)
							{
								if (deleteValue.Key == lParentItems && deleteValue.Value <= index)
								{
									index--;
								}
							}

							if (pendingItem is PendingAddDropDownItem)
							{
								PendingAddDropDownItem lAddItem = pendingItem as PendingAddDropDownItem;
								foreach (ToolStripItem insertItem in lAddItem.Items)
								{
									// Items of one entry go in consecutively from the adjusted
									// index, in array order.
									int useIndex = index++;
									lParentItems.Insert(useIndex, insertItem);
									lInsertedInParents.Add(new KeyValuePair<ToolStripItemCollection, int>(lParentItems, useIndex));
								}
							}
							else if (pendingItem is PendingDeleteDropDownItem)
							{
								lParentItems.RemoveAt(index);
								lDeletedInParents.Add(new KeyValuePair<ToolStripItemCollection, int>(lParentItems, index));
							}
						}
					}
					else
					{
						// All entries address top-level items. Example: inserting two at 0 records
						// 0 and 1, so a later entry at 3 becomes 4 and then 5.
						foreach (APendingDropDownItem pendingItem in pendingDropDownItems)
						{
							int index = pendingItem.Indices[0];
							foreach (int insertValue in insertedValues)
							{
								if (insertValue <= index)
								{
									index++;
								}
							}

							// Each earlier delete at or below the index moves it down one.
							foreach (int deleteValue in deletedValues)
							{
								if (deleteValue <= index)
								{
									index--;
								}
							}

							if (pendingItem is PendingAddDropDownItem)
							{
								PendingAddDropDownItem lAddItem = pendingItem as PendingAddDropDownItem;
								foreach (ToolStripItem insertItem in lAddItem.Items)
								{
									int useIndex = index++;
									lFoundDropDown.DropDown.Items.Insert(useIndex, insertItem);
									insertedValues.Add(useIndex);
								}
							}
							else if (pendingItem is PendingDeleteDropDownItem)
							{
								lFoundDropDown.DropDown.Items.RemoveAt(index);
								deletedValues.Add(index);
							}
						}
					}

					// Removed only when the drop-down was found and the edits applied.
					mPendingDropDownItems.Remove(fullKey);
				}
			}

			// Recolors every button, inserted ones included.
			foreach (AButtonItem lItem in pGroup)
			{
				lItem.DoColorUpdate();
			}
		}
		#endregion private methods

		#region images

		/// <summary>
		/// Each getter caches its resource bitmap in a field on first use and returns the cached
		/// one after that.
		/// </summary>
		private Bitmap Image32_GetTabAccessIcon()
		{
			if (mTabAccessIcon == null)
			{
				mTabAccessIcon = Resources.tab_access_20x32;
			}

			return mTabAccessIcon;
		}
		
		private Bitmap Image32_GetNewIcon()
		{
			if (mNewIcon == null)
			{
				mNewIcon = Mirilix.Windows.Properties.Resources.new_32x32;
			}

			return mNewIcon;
		}
		
		private Bitmap Image32_GetOpenIcon()
		{
			if (mOpenIcon == null)
			{
				mOpenIcon = Mirilix.Windows.Properties.Resources.open_32x32;
			}

			return mOpenIcon;
		}
		
		private Bitmap Image32_GetSaveIcon()
		{
			if (mSaveIcon == null)
			{
				mSaveIcon = Mirilix.Windows.Properties.Resources.save_32x32;
			}

			return mSaveIcon;
		}
		
		private Bitmap Image32_GetPrintIcon()
		{
			if (mPrintIcon == null)
			{
				mPrintIcon = Mirilix.Windows.Properties.Resources.print_32x32;
			}

			return mPrintIcon;
		}
		
		private Bitmap Image32_GetEmailIcon()
		{
			if (mEmailIcon == null)
			{
				mEmailIcon = Mirilix.Windows.Properties.Resources.email_32x32;
			}

			return mEmailIcon;
		}

		private Bitmap Image32_GetStudioIcon()
		{
			if (mStudioIcon == null)
			{
				mStudioIcon = Mirilix.Windows.Properties.Resources.studio_32x32;
			}

			return mStudioIcon;
		}

		private Bitmap Image32_GetViewIcon()
		{
			if (mViewIcon == null)
			{
				mViewIcon = Mirilix.Windows.Properties.Resources.view_32x32;
			}

			return mViewIcon;
		}

		/// <summary>
		/// Chooses the icon by Reader mode at the first call; later calls return that choice.
		/// </summary>
		private Bitmap Image32_GetSettingsIcon()
		{
			if (mSettingsIcon == null)
			{
				if (Revu.Application.Reader)
				{
					mSettingsIcon = Mirilix.Windows.Properties.Resources.vu_settings_32x32;
				}
				else
				{
					mSettingsIcon = Mirilix.Windows.Properties.Resources.revu_settings_32x32;
				}
			}

			return mSettingsIcon;
		}
		#endregion

		#region IUserSettings implementation

		/// <summary>
		/// Reads the children of the "Bar" node: Active, Collapsed and ShowText elements, plus any
		/// number of Tab elements each holding Key and Visible.
		/// </summary>
		public void LoadUserSettings(XmlNode pXmlNode)
		{
			XmlNode lActiveNode = pXmlNode.SelectSingleNode("Active");
			if (lActiveNode != null)
			{
				// FirstChild.Value reads the element's text; an empty element has no child and
				// this throws NullReferenceException.
				string lActiveKey = lActiveNode.FirstChild.Value;
				// A key matching no group leaves the active group unchanged.
				ButtonGroup lActiveGroup = mButtonBar[lActiveKey];
				if (lActiveGroup != null)
				{
					mButtonBar.Active = lActiveGroup;
				}
			}

			lActiveNode = pXmlNode.SelectSingleNode("Collapsed");
			if (lActiveNode != null)
			{
				// Boolean.Parse accepts "True" or "False" in any case and throws FormatException
				// otherwise; SaveUserSettings writes bool.ToString output, which reads back.
				bool lCollapsed = Boolean.Parse(lActiveNode.FirstChild.Value);
				mButtonTabs.Collapsed = lCollapsed;
			}

			lActiveNode = pXmlNode.SelectSingleNode("ShowText");
			if (lActiveNode != null)
			{
				bool lShowText = Boolean.Parse(lActiveNode.FirstChild.Value);
				mButtonTabs.ShowText = lShowText;
			}

			XmlNodeList lTabNodes = pXmlNode.SelectNodes("Tab");
			if (lTabNodes != null)
			{
				// A Tab missing Key or Visible is ignored, and a repeated key keeps its last
				// value.
				Dictionary<string, bool> lKeyToVisibility = new Dictionary<string, bool>();
				foreach (XmlNode lTabNode in lTabNodes)
				{
					lActiveNode = lTabNode.SelectSingleNode("Key");
					if (lActiveNode != null)
					{
						string lTabKey = lActiveNode.FirstChild.Value;
						lActiveNode = lTabNode.SelectSingleNode("Visible");
						if (lActiveNode != null)
						{
							bool lTabVisible = Boolean.Parse(lActiveNode.FirstChild.Value);
							lKeyToVisibility[lTabKey] = lTabVisible;
						}
					}
				}

				// Groups without a saved entry keep their current visibility.
				bool lChanged = false;
				foreach (ButtonGroup lGroup  in mButtonBar)
				{
					string lKey = lGroup.Key;
					bool lShow;
					if (lKeyToVisibility.TryGetValue(lKey, out lShow))
					{
						if (lShow != lGroup.Visible)
                        {
							lGroup.Visible = lShow;
							lChanged = true;
						}
					}
				}
				
				// Repaints only when some group's visibility actually changed.
				if (lChanged)
				{
					mButtonTabs.Invalidate();
					mButtonBar.Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Writes the same layout LoadUserSettings reads, with one Tab element per group in bar
		/// order.
		/// </summary>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			// Active is written only when a group is active.
			if (mButtonBar.Active != null)
			{
				pXmlTextWriter.WriteElementString("Active", mButtonBar.Active.Key);
			}

			pXmlTextWriter.WriteElementString("Collapsed", mButtonTabs.Collapsed.ToString());
			pXmlTextWriter.WriteElementString("ShowText", mButtonTabs.ShowText.ToString());

			foreach (ButtonGroup lGroup in mButtonBar)
			{
				pXmlTextWriter.WriteStartElement("Tab");
				pXmlTextWriter.WriteElementString("Key", lGroup.Key);
				pXmlTextWriter.WriteElementString("Visible", lGroup.Visible.ToString());
				pXmlTextWriter.WriteEndElement();
			}
		}

		#endregion

		/// <summary>
		/// Lets other code cancel pending tab-strip accelerators.
		/// </summary>
		internal void CancelKeyboardAccelerators()
		{
			mButtonTabs.CancelKeyboardAccelerators();
		}

		/// <summary>
		/// The handler is attached to the drop-down's Opening event, so the sender is that
		/// drop-down and Items[1] is the Edit entry.
		/// </summary>
		private void OnHeadersFootersOpening(Object pSender, EventArgs pEventArgs)
		{
			ToolStripDropDown lMenu = pSender as ToolStripDropDown;
			lMenu.Items[1].Enabled = PageHeaderFooter.CanEnableEditHeadersAndFooters(Redline.Core.ActiveDocument);
		}

		/// <summary>
		/// Opens the profiles dialog modally over the parent window, but only when the input
		/// manager reports it returned to default interaction and cleared its input flags.
		/// </summary>
		private static void OnProfilesClick(Object pSender, EventArgs pEventArgs)
		{
			if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogManageProfiles lDialog = new DialogManageProfiles();
			lDialog.ShowDialog(Redline.Core.ParentWindow);
		}

		#region private classes

		/// <summary>
		/// Base of a queued button edit; Index counts positions in the group as built and is fixed
		/// at construction.
		/// </summary>
		private abstract class APendingButtonItem
		{
			private int mIndex;

			public APendingButtonItem(int pIndex)
			{
				Index = pIndex;
			}

			public int Index
			{
				get
				{
					return mIndex;
				}
				private set
				{
					mIndex = value;
				}
			}
		}

		/// <summary>
		/// Inserts Buttons as one block starting at Index, in array order.
		/// </summary>
		private class PendingAddButtonItem : APendingButtonItem
		{
			private AButtonItem[] mButtons;

			public PendingAddButtonItem(AButtonItem[] pButtons, int pIndex)
				: base(pIndex)
			{
				Buttons = pButtons;
			}

			public AButtonItem[] Buttons
			{
				get
				{
					return mButtons;
				}
				private set
				{
					mButtons = value;
				}
			}
		}

		/// <summary>
		/// Removes the single button at Index.
		/// </summary>
		private class PendingDeleteButtonItem : APendingButtonItem
		{
			public PendingDeleteButtonItem(int pIndex)
				: base(pIndex)
			{
				//do nothing
			}
		}

		/// <summary>
		/// Base of a queued menu edit. Indices is a path: all but the last value select nested menu
		/// items, and the last is the position in the target collection.
		/// </summary>
		private abstract class APendingDropDownItem
		{
			private int[] mIndices;

			public APendingDropDownItem(int[] pIndices)
			{
				Indices = pIndices;
			}

			public int[] Indices
			{
				get
				{
					return mIndices;
				}
				private set
				{
					mIndices = value;
				}
			}
		}

		/// <summary>
		/// Inserts Items consecutively at the position the path ends on.
		/// </summary>
		private class PendingAddDropDownItem : APendingDropDownItem
		{
			private ToolStripItem[] mItems;

			public PendingAddDropDownItem(ToolStripItem[] pItems, int[] pIndices)
				: base(pIndices)
			{
				Items = pItems;
			}

			public ToolStripItem[] Items
			{
				get
				{
					return mItems;
				}
				private set
				{
					mItems = value;
				}
			}
		}

		/// <summary>
		/// Removes the item at the position the path ends on.
		/// </summary>
		private class PendingDeleteDropDownItem : APendingDropDownItem
		{
			public PendingDeleteDropDownItem(int[] pIndices)
				: base(pIndices)
			{
				//do nothing
			}
		}

		#endregion private classes
	}
}
