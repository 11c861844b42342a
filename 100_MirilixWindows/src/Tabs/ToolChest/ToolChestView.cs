namespace Mirilix.Windows.Tabs.ToolChest
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows.Forms;
    using System.Xml;
    using Mirilix.Core.Entitlement;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Logger;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.Interfaces;
    using Mirilix.Core.Utilities.IO;
    using Mirilix.Core.Utilities.UI.Support;
    using Mirilix.Core.XFA;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Legend;
    using DradeZa.Remote;
    using DradeZa.Util;
    using Mirilix.Revu.ViewModel.Core.Measurements;
    using Mirilix.Revu.Model.Core.Measurements;
    using Mirilix.Windows.Dialogs;
    using Mirilix.Windows.DMS;
    using Mirilix.Windows.Helpers;
    using Mirilix.Windows.Support;
    using Mirilix.Windows.Tabs.FileManager;
    using Mirilix.Windows.UI;
    using Mirilix.Windows.UI.Themes;
    using Mirilix.Windows.UI.Themes.Interfaces;
    using Mirilix.Windows.UI.Utilities;
    using Mirilix.Windows.UI.WinForms.Controls;
    using Mirilix.Windows.View;
    using Mirilix.Windows.View.Input;
    using Mirilix.Revu.Model.Core;
    using DradeZa.Measurement;
    using Mirilix.Types.Core.Measurements;
    using System.IO;
    using Mirilix.Windows.Tabs.ToolChest2;
    using ToolSetLock = Mirilix.Redline.DockTabs.ToolChest.ToolSetLock;
    using Mirilix.Core.Application;
    using Mirilix.Revu.Model.Core.Interfaces;
    using Mirilix.Framework.Dialogs;
    using Redline = Mirilix.Framework.Redline;
    using Constants = Mirilix.Framework.Constants;
    using MeasureParser = DradeZa.Measurement.MeasureParser;
    using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;

    /// <summary>
    /// Collapsable tool set which contains tools that can be drawn on the screen and edited(Color, fill, width, height) and can be persisted to an XML file and reloaded.
    /// </summary>
    [DebuggerDisplay("ToolChestView {Title}")]
    public class ToolChestView: IToolSetModel
    {
        /// <summary>
        /// XML element name used both to select item nodes in LoadUserSettings and to wrap each
        /// item in SaveUserSettings, so saved files read back only while the two uses share this
        /// constant.
        /// </summary>
        private const string KEY_TOOLCHEST_ITEM_HEADER = "ToolChestItem";
        /// <summary>
        /// Flyout width in scaled UI pixels; ShowFlyout uses its negative as the X offset when the
        /// chest is docked on the right, so the flyout opens this far to the left of the tab
        /// instead of past its right edge.
        /// </summary>
        private readonly int TOOLSETFLYOUT_WIDTH = FormsUtil.ScaleUIHiRes(128);

        #region Members

        #region Files & Initialization
        /// <summary>
        /// Owning tool chest dock tab
        /// </summary>
        protected DockTabToolChest m_oDockTabToolChest;

        /// <summary>
        /// Locker for this ToolSet
        /// </summary>
        protected ToolSetLock m_oToolSetLock = null;

        /// <summary>
        /// Context Menu to show on the tool set header.
        /// </summary>
        protected BBContextMenuStrip m_oContextMenu = null;
        
        /// <summary>
        /// Last time the Context menu was closed value
        /// </summary>
        protected DateTime m_oContextMenuClosed;

        /// <summary>
        /// Custom user icon for the toolset
        /// </summary>
        protected Image m_oCustomIcon = null;

        /// <summary>
        /// Menu occurrences
        /// </summary>
        private NorraReltripMenuItem m_oMenuItem;

        /// <summary>
        /// Menu occurrences
        /// </summary>
        private NorraReltripMenuItem m_oMenuItemView;

        /// <summary>
        /// The selected item
        /// </summary>
        private ToolChestItem m_oSelectedItem;

        #endregion Files & Initialization

        #region Rendering

        /// <summary>
        /// The rows that contain the items to be drawn in this tool set.
        /// </summary>
        protected List<ToolChestRow> m_oRows;

        /// <summary>
        /// The columns that contain the items to be drawn in this tool set.
        /// </summary>
        protected IList<ToolChestColumn> m_oColumns;
        
        /// <summary>
        /// Area that renders the rectangle box to draw the title and expand arrow.
        /// </summary>
        protected BBRectangle m_oHeaderBox;

        /// <summary>
        /// Over the header
        /// </summary>
        protected bool m_bOverHeader;

        /// <summary>
        /// Mouse pressed in header
        /// </summary>
        protected bool m_bMouseDownInHeader;

        /// <summary>
        /// Icon that renders the rectangle box to draw the items in this tool set.
        /// </summary>
        protected BBRectangle m_oIconBox;

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        protected BBRectangle m_oIconBounds;

        /// <summary>
        /// Height of the item box.
        /// </summary>
        protected int m_iItemHeight;

        /// <summary>
        /// Width of the item box.
        /// </summary>
        protected int m_iItemWidth;

        /// <summary>
        /// Title of the tool set.
        /// </summary>
        protected string m_sTitle;
        
        /// <summary>
        /// Buttons we can press from the header.
        /// </summary>
        protected ItemButton m_oSettingsButton;

        /// <summary>
        /// Buttons we can press from the header.
        /// </summary>
        protected ItemButton m_oLockButton;

        /// <summary>
        /// Buttons we can press from the header.
        /// </summary>
        protected ItemButton m_oScaleButton;

        /// <summary>
        /// Buttons we can press from the header.
        /// </summary>
        protected RectangularItemButton m_oOverflowButton;

        /// <summary>
        /// Buttons we can press from the header.
        /// </summary>
        private ItemButton m_oUploadToCloudButton;

        /// <summary>
        /// Spinner drawn inside the upload button while an upload runs; TimerUploadingTick advances
        /// it and Draw paints it only while the timer is enabled and the button has no image.
        /// </summary>
        private readonly ProgressSpinner _spinner;
        /// <summary>
        /// Ticks every 100 ms once ShowUploadSpinner attaches TimerUploadingTick and enables it;
        /// HideUploadSpinner detaches the handler and stops it again.
        /// </summary>
        private readonly System.Timers.Timer _timerUploading;

        #endregion Rendering

        #region Configuration

        /// <summary>
        /// Load status
        /// </summary>
        protected ToolChestView.ToolSetLoadStatus m_eLoadStatus;

        /// <summary>
        /// Size of the item box in pixels that will be drawn.
        /// </summary>
        protected int m_iItemSize;

        /// <summary>
        /// Space between the item box in pixels that will be drawn.
        /// </summary>
        protected int m_iItemSpacing;
        
        /// <summary>
        /// Whether to show the content of pop up tool set
        /// </summary>
        protected bool m_bCollapsed;

        /// <summary>
        /// Whether the tool set is hidden
        /// </summary>
        protected bool m_bHidden;

        /// <summary>
        /// Whether the tool set is loaded when not hidden
        /// </summary>
        protected bool m_bHiddenNeedsLoading;

        /// <summary>
        /// Whether the tool set is from DefaultToolChest.xml, indicates whether it should return to the left top corner after
        /// it was removed from the first row.
        /// </summary>
        protected bool m_bFromTopLevel;
                
        /// <summary>
        /// Modifications have been made to this ToolSet.  Save before closing.
        /// </summary>
        protected bool m_bDirty;
        
        /// <summary>
        /// Marks this item as locked by this user.
        /// </summary>
        protected bool m_bLockedByMe;

        /// <summary>
        /// Indicates if this ToolSet can be locked by a user.
        /// </summary>
        protected bool m_bLockable;

        /// <summary>
        /// View symbols or detail.
        /// </summary>
        protected bool m_bViewSymbol;

        /// <summary>
        /// Access Error
        /// </summary>
        protected BBFileAccessResult m_eFileAccess;

        /// <summary>
        /// Path to tool set file
        /// </summary>
        protected string m_sPath;

        /// <summary>
        /// The flyout tool chest drop down button
        /// </summary>
        protected NorraReltripDropDownButton m_oToolStripDropDownButtonFlyout = null;

        /// <summary>
        /// The flyout tool chest drop down
        /// </summary>
        protected ToolSetFlyoutDropDown m_oToolSetFlyoutDropDown = null;
        
        #endregion Configuration

        #region Multithreaded

        /// <summary>
        /// Object to sync
        /// </summary>
        protected object m_oSyncRoot;

        /// <summary>
        /// Index of the column border being dragged in detail view, or -1 when no resize is under
        /// way; OnMouseDown sets it, OnMouseMove reads it to resize, and OnMouseUp clears it.
        /// </summary>
        private int m_iMovingColumnIndex; 

        #endregion Multithreaded

        #region Dynamic Scale
        /// <summary>
        /// Whether to maintain a certain markup scale
        /// </summary>
        protected bool m_bDoMarkupScale;

        /// <summary>
        /// The target scale
        /// </summary>
        protected Measure m_oMeasureScale;
        #endregion Dynamic Scale

        #endregion Members

        #region Initialization
        /// <summary>
        /// Tool set contains tools that can be drawn on the screen and edited(Color, fill, width, height) and can be persisted to an XML file and reloaded.
        /// </summary>
        public ToolChestView(DockTabToolChest pDockTabToolChest, string pTitle, string pPath, IList<ToolChestColumn> pColumns, InputManager inputManager, IWinDMSManager dmsManager)
        {
            // The DMS manager is handed to ToolChestItem.FromXML for every item built in
            // LoadUserSettings.
            _dmsManager = dmsManager;
            // Leaves no hosting document yet; the Context getter creates and activates one on
            // first read, so building a tool set does not open a document by itself.
            ClearContext();

            m_oColumns = pColumns;
            // -1 means no column is being resized until a mouse press lands on a column border in
            // detail view.
            m_iMovingColumnIndex = -1;
            // One sync object guards the rows, selection, lock state and loading for this tool
            // set; Monitor is reentrant, so methods here that take it can call each other on the
            // same thread.
            m_oSyncRoot = new object();
            m_oToolSetLock = null;
            m_oCustomIcon = null;
            m_oContextMenu = null;
            m_oToolSetFlyoutDropDown = null;
            m_oMeasureScale = null;
            m_bDoMarkupScale = false;
            m_bDirty = false;
            m_oDockTabToolChest = pDockTabToolChest;
            m_oRows = new List<ToolChestRow>();
            m_sPath = pPath;
            m_sTitle = pTitle;
            m_iItemHeight = 0;
            m_iItemWidth = 0;
            m_oSelectedItem = null;
            m_iItemSize = 0;
            m_iItemSpacing = 0;
            m_bCollapsed = false;
            m_bHidden = false;
            // A new set is treated as not yet loaded, so the first time it becomes visible the
            // Hidden setter or the load-complete handler reads it from file.
            m_bHiddenNeedsLoading = true;
            m_bFromTopLevel = false;
            // Symbol view is the default; detail view switches layout to columns and adds the
            // detail header height used throughout the point-to-row maths.
            m_bViewSymbol = true;
            
            // Each header button carries its own click handler; OnMouseDown and OnMouseUp pass
            // events to the buttons, which decide whether a click landed on them.
            m_oSettingsButton = new ItemButton("Settings", CoreLoc.Translated.StrSettings, new MouseEventScorllHandler(OnSettingsClick));
            m_oLockButton = new ItemButton("LockBlue", CoreLoc.Translated.StrUnlock, new MouseEventScorllHandler(OnLockClick));
            m_oScaleButton = new ItemButton("ToolChestScale", CoreLoc.Translated.StrSetScale, new MouseEventScorllHandler(OnScaleClick));
            // The upload button starts hidden with no image, tooltip or click handler; the upload
            // spinner and failure methods below drive its image, tooltip and visibility.
            m_oUploadToCloudButton = new ItemButton((string)null, null, null) { Visible = false };
            _spinner = new ProgressSpinner();
            // No Elapsed handler is attached here; ShowUploadSpinner attaches TimerUploadingTick,
            // so the timer does nothing until an upload starts.
            _timerUploading = new System.Timers.Timer
            {
                Interval = 100
            };
            // The overflow button is wider than the square header buttons; Draw swaps its image
            // between left and right arrows to match the dock side.
            m_oOverflowButton = new RectangularItemButton("RightArrow", CoreLoc.Translated.StrOverflow, new MouseEventScorllHandler(OnOverflowClick), ItemButton.DEFAULT_BUTTON_SIZE, 20);
            // Two menu items share one caption and one click handler; both toggle Hidden, and
            // Checked tracks visibility, so the Hidden setter keeps both in step.
            m_oMenuItem = new NorraReltripMenuItem(m_sTitle);
            m_oMenuItem.Click += new EventHandler(m_oMenuItem_Click);
            m_oMenuItem.Checked = true;
            m_oMenuItemView = new NorraReltripMenuItem(m_sTitle);
            m_oMenuItemView.Click += new EventHandler(m_oMenuItem_Click);
            m_oMenuItemView.Checked = true;

            // None means nothing has been read yet; AskForLock refuses edits and Draw shows a
            // not-initialized message until the status moves on.
            m_eLoadStatus = ToolChestView.ToolSetLoadStatus.None;
            // Analytics and entitlement services are fetched once here; entitlement checks decide
            // whether the scale and legend features are enabled in the header and menu.
            _analytics = UtilitiesFactory.Worker.GetAnalytics();
            _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            _inputManager = inputManager;

            // While the application is still starting, loading is deferred to the load-complete
            // event, whose handler unsubscribes itself after running once.
            if (!Revu.Application.LoadComplete)
            {
                Redline.Core.OnRedlineLoadComplete += new DradeZa.Handler(m_oRedline_OnRedlineLoadComplete);
            }

            // The core object doubles as the error message sink for CheckLockFile and is handed to
            // the lock object in InitializeToolSet.
            _messageManager = Redline.Core;
        }

        /// <summary>
        /// Copies saved profile state onto this set; assigning Hidden goes through the setter, so
        /// making a not-yet-loaded set visible also reads it from file.
        /// </summary>
        internal void ApplyConfig(ToolSetProfileConfigItem toolSetProfileConfigItem)
        {
            Hidden = toolSetProfileConfigItem.Hidden;
            Collapsed = toolSetProfileConfigItem.Collapsed;
            FromTopLevel = toolSetProfileConfigItem.FromTopLevel;
            ViewSymbol = toolSetProfileConfigItem.ViewSymbol;
            // My Tools and Recents keep their built-in title and icon, so profile values for those
            // two are ignored.
            if (!IsMyToolsOrRecents)
            {
                Title = toolSetProfileConfigItem.Title;
                CustomIcon = toolSetProfileConfigItem.CustomIcon;
            }
        }

        /// <summary>
        /// Creates a temporary document named from the title and path, makes it the active
        /// document, and wraps it as the context into which this set's items are deserialized.
        /// </summary>
        private BBCopyItemContext CreateAnnotationHostingContext(DockTabToolChest pDockTabToolChest, string pTitle, string pPath)
        {
            Documents documents = pDockTabToolChest.AnnotationModelSource.Documents;
            Document pdfDocument = documents.CreateTempDocument(GetContextFileName(pTitle, pPath));
            documents.ActivateNewDocument(pdfDocument);
            return new BBCopyItemContext(pdfDocument);
        }
        
        /// <summary>
        /// Create a file name that will work with all of the various color to color functions.
        /// </summary>
        private static string GetContextFileName(string title, string path)
        {
            // With neither title nor path, every such tool set gets the same fixed name.
            if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(path))
            {
                return "Filename.pdf";
            }
            
            // A path-less set uses its title unchanged, so characters in the title are not
            // replaced.
            if (string.IsNullOrEmpty(path))
            {
                return title + ".pdf";
            }
            
            // Each character that is not an ASCII letter, digit, space or hyphen becomes an
            // underscore; for title Markups and path C:\Tools\a.btx the result is
            // Markups_C__Tools_a_btx.pdf.
            Regex rg = new Regex(@"[^a-zA-Z0-9 -]");
            string result = rg.Replace(path, "_");
            
            if (!string.IsNullOrEmpty(title))
            {
                result = title + "_" + result;
            }

            return result + ".pdf";	
        }

        /// <summary>
        /// Applies a search text to every item and records whether all of them were filtered out;
        /// if another thread holds the sync object the call does nothing and IsAllFiltered keeps
        /// its old value.
        /// </summary>
        public void Filter(string pText)
        {
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    // Starts true only for non-empty text, so an empty filter always clears
                    // IsAllFiltered; a non-empty text on a set with no rows leaves it true.
                    bool pAllFiltered = !String.IsNullOrEmpty(pText);
                    foreach (ToolChestRow oRow in Rows)
                    {
                        foreach (ToolChestItem lItem in oRow.Items)
                        {
                            // Any item whose Filter call returns false proves the set is not fully
                            // filtered; every item is still visited so each one updates its own
                            // filter state.
                            if (!lItem.Filter(pText))
                            {
                                pAllFiltered = false;
                            }
                        }
                    }
                    // SetSize, Draw and the selection methods read this flag to hide the whole
                    // set, header included.
                    IsAllFiltered = pAllFiltered;
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
        }
        
        private BBCopyItemContext _annotationHostingContext;
        /// <summary>
        /// Lazily creates the hosting document on first read; ClearContext or ClearModelSource
        /// reset the field so the next read builds a fresh document.
        /// </summary>
        public BBCopyItemContext Context
        {
            get
            {
                if (_annotationHostingContext == null)
                    _annotationHostingContext = CreateAnnotationHostingContext(m_oDockTabToolChest, m_sTitle, m_sPath);
                
                return _annotationHostingContext;
            }
        }

        private void ClearContext()
        {
            _annotationHostingContext = null;
        }

        public DradeZa.Measurement.Measure MeasureScale
        {
            get { return m_oMeasureScale; }
        }

        /// <summary>
        /// Ask the tool set whether it should do a markup dynamically
        /// </summary>
        public bool DoMarkupScale
        {
            // Dynamic scaling needs both the toggle set by OnScaleClick and a stored target scale;
            // with no scale the toggle alone has no effect.
            get
            {
                return m_bDoMarkupScale && m_oMeasureScale != null;
            }
        }
        #endregion Initialization
        
        #region Cleanup
        /// <summary>
        /// Runs once when the application finishes loading; if the sync object is busy at that
        /// moment the work is skipped, and the handler unsubscribes either way.
        /// </summary>
        private void m_oRedline_OnRedlineLoadComplete()
        {
            if (Monitor.TryEnter(m_oSyncRoot)) 
            {
                try
                {
                    // A never-loaded set reads its file now; afterwards it still counts as needing
                    // a load if it is hidden, so a hidden set is read again when it is first
                    // shown.
                    if (m_eLoadStatus == ToolChestView.ToolSetLoadStatus.None)
                    {
                        ToolChestViewToolSet vts = this as ToolChestViewToolSet;
                        if (vts != null)
                        {
                            vts.LoadFromFile(true);
                            m_bHiddenNeedsLoading = m_bHidden;
                        }
                    }
                    else
                    {
                        // A set already past None only needs its lock object, which
                        // InitializeToolSet creates now that the application has finished loading.
                        InitializeToolSet(false);    
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            Redline.Core.OnRedlineLoadComplete -= new DradeZa.Handler(m_oRedline_OnRedlineLoadComplete);
        }

        /// <summary>
        /// The base class reports that no lock is needed; CheckLockFile uses the result to choose
        /// lockability and which error to show.
        /// </summary>
        protected virtual BBFileAccessResult LoadFileAccess()
        {
            return BBFileAccessResult.NoLockRequired;
        }

        /// <summary>
        /// Format string for the Shared access case in CheckLockFile; it takes the title as its
        /// only argument.
        /// </summary>
        protected virtual string ReadOnlyErrorMessage
        {
            get
            {
                return CoreLoc.Translated.StrFormatIsReadOnly;
            }
        }

        /// <summary>
        /// Refresh the lock.
        /// </summary>
        protected bool CheckLockFile(bool pProcessLocked, bool pShowErrors)
        {
            // Works out whether the set can be locked and, when asked, whether the current user
            // holds the lock; returns false when the set is not loaded or when an access error is
            // shown.
            lock (m_oSyncRoot)
            {
                if (m_eLoadStatus != ToolChestView.ToolSetLoadStatus.Success)
                {
                    // An unloaded set is treated as lockable but not locked, so it stays read-only
                    // until loading succeeds.
                    m_bLockable = true;
                    m_bLockedByMe = false;
                    return false;
                }

                m_eFileAccess = LoadFileAccess();
                
                // Recents is never lockable and always counts as locked by the user, so its items
                // are always editable.
                if (IsRecents)
                {
                    m_bLockable = false;
                    m_bLockedByMe = true;
                    return true;
                }
                
                // Check full path location against the PREFERENCE_LOCATION_PATH
                if (m_eFileAccess == BBFileAccessResult.NoLockRequired)
                {
                    // A file whose directory matches the preference location path is not lockable;
                    // any other directory needs the lock protocol.
                    m_bLockable = !Win32Util.ComparePaths(Mirilix.Core.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetDirectoryName(FullPath));
                }
                else
                {
                    m_bLockable = true;
                }

                // Errors are shown only when asked; with pShowErrors false an access failure falls
                // through, and the method can still return true.
                if (pShowErrors)
                {
                    switch (m_eFileAccess)
                    {
                        case BBFileAccessResult.NoLockRequired:
                            break;
                        case BBFileAccessResult.DirNotFound:
                            _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrFormatDirectoryNotFound, m_sPath));
                            return false;
                        case BBFileAccessResult.FileAccessDeny:
                            _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrFormatAccessDenied, m_sTitle));
                            return false;
                        case BBFileAccessResult.Shared:
                            _messageManager.DoErrorMessage(String.Format(this.ReadOnlyErrorMessage, m_sTitle));
                            return false;
                        case BBFileAccessResult.UnknownAccess:
                            _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrFormatUnknownAccess, m_sTitle));
                            return false;
                    }
                }

                // Lockable sets ask the lock object, which InitializeToolSet must have created
                // before this is called with pProcessLocked true; non-lockable sets count as
                // locked by the user.
                if (pProcessLocked)
                {
                    if (m_bLockable)
                        m_bLockedByMe = m_oToolSetLock.IsMyLock();
                    else
                        m_bLockedByMe = true;
                }
                return true;
            }
        }
        #endregion Cleanup

        #region Configuration

        /// <summary>
        /// Toggles visibility from either menu item, then has the dock tab recompute all tool set
        /// sizes since hidden sets take no height.
        /// </summary>
        private void m_oMenuItem_Click(object sender, EventArgs e)
        {
            Hidden = !Hidden;
            m_oDockTabToolChest.SetSizes();

            // Only the View menu item also brings the chest tab to the front, so showing a set
            // from there makes it visible at once.
            if (sender == m_oMenuItemView)
            {
                m_oDockTabToolChest.ShowTab();
            }
        }

        /// <summary>
        /// Base timing values are zero; subclasses that load from file may report real durations.
        /// </summary>
        public virtual TimeSpan LoadTime
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        public virtual TimeSpan FileOpenTime
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        #endregion Configuration

        #region Properties

        /// <summary>
        /// Display settings string for debug
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        #endregion Properties

        #region Properties: Redline View Interface

        /// <summary>
        /// Refreshes the menu items when the title changes.
        /// </summary>
        public string Title
        {
            get
            {
                return m_sTitle;
            }
            set
            {
                m_sTitle = value;
                if (value != null)
                {
                    // Menu text treats & as a mnemonic marker, so each one is doubled to show
                    // literally; A&B becomes A&&B and displays as A&B.
                    string pTitle = value.Replace("&", "&&");
                    m_oMenuItem.Text = pTitle;
                    m_oMenuItemView.Text = pTitle;
                }
                else
                {
                    m_oMenuItem.Text = "";
                    m_oMenuItemView.Text = "";
                }

                // The flyout button only exists after ToolStripDropDownButtonFlyout is first read,
                // so its tooltip is updated only once it exists.
                if (m_oToolStripDropDownButtonFlyout != null)
                {
                    m_oToolStripDropDownButtonFlyout.ToolTipText = m_oMenuItem.Text;
                }
            }
        }

        public virtual bool IsCached
        {
            get { return false; }
        }

        #endregion Properties: Redline View Interface

        #region Properties (Public)

        /// <summary>
        /// The visible rectangle on the screen that contains the title and can contain tools.
        /// </summary>
        public BBRectangle HeaderRectangle
        {
            get
            {
                return m_oHeaderBox;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen that contains the title and can contain tools.
        /// </summary>
        public BBRectangle IconRectangle
        {
            get
            {
                return m_oIconBox;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public BBRectangle IconBounds
        {
            get
            {
                return m_oIconBounds;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public Rectangle SettingsBox
        {
            get
            {
                return m_oSettingsButton.Bounds;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public Rectangle Scalebox
        {
            get
            {
                return m_oScaleButton.Bounds;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public Rectangle LockBox
        {
            get
            {
                return m_oLockButton.Bounds;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public Rectangle OverflowBox
        {
            get
            {
                return m_oOverflowButton.Bounds;
            }
        }
        /// <summary>
        /// Whether the tool set is a flyout window
        /// </summary>
        public bool IsFlyout
        {
            get
            {
                // True only while a flyout drop-down has been created and is on screen; AddItemTo
                // uses it to leave the collapse state alone while dropping into a flyout.
                return m_oToolSetFlyoutDropDown != null && m_oToolSetFlyoutDropDown.Visible;
            }
        }
        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public int Top
        {
            get
            {
                return m_oHeaderBox.Y;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public int Left
        {
            get
            {
                return m_oHeaderBox.X;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public int Width
        {
            get
            {
                return m_oHeaderBox.Width;
            }
        }

        /// <summary>
        /// The visible rectangle on the screen.
        /// </summary>
        public int Height
        {
            get
            {
                // Total height is the header plus the icon box, both of which SetSize sets to zero
                // when the set is hidden or fully filtered.
                return m_oHeaderBox.Height + m_oIconBox.Height;
            }
        }
    
        /// <summary>
        /// Whether modifications have been made to this ToolSet
        /// </summary>
        public bool Dirty
        {
            get
            {
                return m_bDirty;
            }
        }

        /// <summary>
        /// Shared for display
        /// </summary>
        public List<ToolChestRow> Rows
        {
            get
            {
                return m_oRows;
            }
        }

        /// <summary>
        /// Load status
        /// </summary>
        public ToolChestView.ToolSetLoadStatus Status
        {
            get
            {
                return m_eLoadStatus;
            }
        }

        /// <summary>
        /// Indicates whether this tool set is numbered
        /// </summary>
        public virtual bool IsNumbered
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// whether the tool is for recents
        /// </summary>
        public virtual bool IsRecents
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// whether the tool set is My Tools
        /// </summary>
        public virtual bool IsMyTools
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// whether the tool view items as symbol.
        /// </summary>
        public bool ViewSymbol
        {
            get
            {
                return m_bViewSymbol;
            }
            internal set
            {
                m_bViewSymbol = value;
            }
        }

        /// <summary>
        /// Is tool set My Tools an recents
        /// </summary>
        public bool IsMyToolsOrRecents
        {
            get
            {
                // Either kind of built-in set keeps its title and icon in ApplyConfig.
                return IsMyTools || IsRecents;
            }
        }

        /// <summary>
        /// Check if the tool set is filtered or not
        /// </summary>
        public bool IsAllFiltered
        {
            // Written by Filter and read by layout, drawing and selection, which treat a fully
            // filtered set like a hidden one.
            get;
            set;
        }

        /// <summary>
        /// whether the tool set is hidden
        /// </summary>
        public bool Hidden 
        {
            get
            {
                return m_bHidden;
            }
            set
            {
                // If another thread holds the sync object the assignment is silently dropped;
                // otherwise a repeated value returns early, so the menu checks and any file load
                // happen only on a real change.
                if (Monitor.TryEnter(m_oSyncRoot))
                {
                    try
                    {
                        if (m_bHidden == value)
                        {
                            return;
                        }

                        m_bHidden = value;
                        m_oMenuItem.Checked = !value;
                        m_oMenuItemView.Checked = !value;

                        // The first show of a not-yet-loaded set reads its file; the pending flag
                        // is cleared only after LoadFromFile returns, so a failed load is reported
                        // and tried again on the next show.
                        if (!m_bHidden && m_bHiddenNeedsLoading)
                        {
                            try
                            {
                                ToolChestViewToolSet vts = this as ToolChestViewToolSet;
                                if (vts != null)
                                {
                                    vts.LoadFromFile(true);
                                    m_bHiddenNeedsLoading = false;
                                }
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e);
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(m_oSyncRoot);
                    }
                }
            }
        }

        /// <summary>
        /// Ask the tool set to lock
        /// </summary>
        public virtual bool AskForLock()
        {
            // Returns true only when the set is loaded and the user already holds or just took the
            // lock; a busy sync object returns false without asking.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    string msg = null;
                    DialogMessage.DialogMessageEnum type = DialogMessage.DialogMessageEnum.Msg;

                    // Status None or Loading gives an informational message and Error gives an
                    // error dialog; all three refuse the action.
                    switch (m_eLoadStatus)
                    {
                        case ToolChestView.ToolSetLoadStatus.None:
                            msg = CoreLoc.Translated.StrToolSetNotInitalizedTryAgainLater;
                            break;
                        case ToolChestView.ToolSetLoadStatus.Loading:
                            msg = CoreLoc.Translated.StrToolSetLoadingPleaseTryAgainAfterCompleted;
                            break;
                        case ToolChestView.ToolSetLoadStatus.Error:
                            msg = CoreLoc.Regional.StrErrorLoadingToolSetCanNotCompleteThisActionAtThisTime;
                            type = DialogMessage.DialogMessageEnum.Err;
                            break;
                    }

                    if (msg != null)
                    {
                        DialogMessage lMsg = new DialogMessage(type, msg);
                        lMsg.ShowDialog();
                        return false;
                    }
                    else if (!LockedByMe)
                    {
                        // Ask for lock
                        var confirmDialog = new DialogQuestion();
                        // Literal backslash-n sequences in the translated text become Windows line
                        // breaks before the question is shown.
                        confirmDialog.SetupQuestion(CoreLoc.Translated.StrToolSetLock, 
                                                       String.Format(CoreLoc.Translated.StrYouCurrentlyDoNotHaveAlockOn, m_sTitle).Replace("\\n", "\r\n"),
                                                       DialogQuestion.DialogQuestionEnum.Yes_No); 
                        
                        // The dialog is parented to the main window, so it is modal to the
                        // application.
                        if (confirmDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                        {
                            // Setting LockedByMe runs ProcessLock, which may fail to take the
                            // lock, so the property is read back to return the real outcome.
                            LockedByMe = true;
                            return LockedByMe;
                        }
                        return false;
                    }

                    return true;
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            return false;
        }

        /// <summary>
        /// Indicates if this ToolSet can be locked by a user.
        /// </summary>
        public bool Lockable
        {
            get
            {
                return m_bLockable;
            }
        }

        public bool LockedByMe
        {
            get 
            {
                return m_bLockedByMe;
            }
            set
            {
                // Setting goes through ProcessLock with saving enabled, so releasing the lock
                // first writes unsaved changes to file.
                ProcessLock(value, true);
            }
        }

        /// <summary>
        /// Takes or releases the file lock; nothing happens unless the set is lockable, loaded and
        /// not busy, or when the lock state already matches the request.
        /// </summary>
        protected void ProcessLock(bool pLock, bool pSaveChanges)
        {
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    if (m_bLockable && m_eLoadStatus == ToolChestView.ToolSetLoadStatus.Success)
                    {
                        if (m_bLockedByMe == pLock)
                        {
                            return;
                        }
                        else if (m_bLockedByMe)
                        {
                            // On release, a dirty set is saved first when pSaveChanges is true;
                            // CancelChanges clears the dirty flag beforehand so discarded edits
                            // are not written.
                            if (pSaveChanges && m_bDirty && this is ToolChestViewToolSet)
                            {
                                (this as ToolChestViewToolSet).SaveToFile(false, false);
                            }

                            // State and button image change only when the lock object reports the
                            // unlock succeeded; on failure the user still holds the lock.
                            if (m_oToolSetLock.Unlock())
                            {
                                m_bLockedByMe = false;
                                m_oLockButton.ImageName = "LockBlue";
                                m_oDockTabToolChest.Invalidate();
                            }
                        }
                        else
                        {
                            // The old value is kept so the button image and repaint happen only
                            // when the lock state actually changed.
                            bool lPrevious = m_bLockedByMe;

                            // The timestamp is refreshed before the access check; CheckLockFile is
                            // called with errors shown, so an access problem gives a dialog and
                            // leaves the set unlocked.
                            UpdateTimeStamp();
                            if (CheckLockFile(false, true))
                            {
                                m_bLockedByMe = m_oToolSetLock.Lock();
                            }
                            else
                                m_bLockedByMe = false;

                            if (lPrevious != m_bLockedByMe)
                            {
                                // The check mark image means locked by the user and the blue lock
                                // means not locked; OnLockClick sets the matching tooltip.
                                m_oLockButton.ImageName = m_bLockedByMe ? "CheckMark" : "LockBlue";
                                m_oDockTabToolChest.Invalidate();
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
        }
        
        /// <summary>
        /// Whether to show the content of pop up tool set
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return m_bCollapsed;
            }
            set
            {
                m_bCollapsed = value;
            }
        }

        /// <summary>
        /// Determines if this tool set is from DefaultToolChest.xml, indicates whether it should return to the left top corner after
        /// it was removed from the first row.
        /// </summary>
        public bool FromTopLevel
        {
            get
            {
                return m_bFromTopLevel;
            }
            set
            {
                m_bFromTopLevel = value;
            }
        }
        /// <summary>
        /// Determines if this tool set is from DefaultToolChest.xml, indicates whether it should return to the left top corner after
        /// it was removed from the first row.
        /// </summary>
        public bool InTopLevel
        {
            // The top-level flag is stored by the application's tool set manager, not in this
            // object.
            get
            {
                return Revu.Application.ToolSetManager.GetInTopLevel(this);
            }
            set
            {
                Revu.Application.ToolSetManager.SetInTopLevel(this, value);
                // Taking a set out of the top level also clears FromTopLevel, so it no longer
                // returns to the corner position described above.
                if (!value)
                {
                    m_bFromTopLevel = false;
                }
            }
        }
        /// <summary>
        /// Path to tool set file
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_sPath;
            }
            internal set
            {
                m_sPath = value;
            }
        }

        public bool IsPathRelative
        {
            get
            {
                // Relative paths are resolved against the application configuration path by
                // FullPath and RelativePath.
                return !System.IO.Path.IsPathRooted(m_sPath);
            }
        }

        /// <summary>
        /// Returns path to tool set file that includes the filename and extension.
        /// </summary>
        public virtual string FullPath
        {
            get
            {
                // Combines the stored path with the application configuration path; subclasses may
                // override, and CheckLockFile uses its directory to decide lockability.
                return Win32Util.GetFullPath(Revu.Application.ConfigurationPath, m_sPath);
            }
        }

        /// <summary>
        /// Returns path to tool set file that includes the filename and extension.
        /// </summary>
        public string RelativePath
        {
            get
            {
                return Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, m_sPath);
            }
        }


        /// <summary>
        /// This is for the main menu.
        /// </summary>
        public ToolStripMenuItem MenuItem
        {
            get
            {
                return m_oMenuItem;
            }
        }

        /// <summary>
        /// This is for the main menu.
        /// </summary>
        public ToolStripMenuItem MenuItemView
        {
            get
            {
                return m_oMenuItemView;
            }
        }

        #endregion Properties (Public)

        #region Properties (Internal)

        /// <summary>
        /// Updates the rectangle to be drawn on the screen.
        /// </summary>
        internal void SetBounds(BBRectangle pBounds)
        {
            // Stores the visible bounds only; neither overload changes the header or icon box that
            // drawing and hit testing use.
            m_oIconBounds = pBounds;
        }

        /// <summary>
        /// Updates the rectangle to be drawn on the screen.
        /// </summary>
        internal void SetBounds(int x, int y, int width, int height)
        {
            m_oIconBounds = new BBRectangle(x, y, width, height);
        }

        /// <summary>
        /// Updates the rectangle to be drawn on the screen.
        /// </summary>
        internal virtual void SetSize(int x, int y, int width, int headerHeight, int pItemSize, int pItemSpacing)
        {
            // Set Item Size
            if (m_bViewSymbol)
            {
                // Symbol view pads each item on both sides and detail view on one; with item size
                // 32 and spacing 4 an item is 40 pixels high in symbol view and 36 in detail view.
                m_iItemHeight = pItemSize + (pItemSpacing * 2);
                m_iItemWidth = pItemSize + (pItemSpacing * 2);
            }
            else
            {
                m_iItemHeight = pItemSize + (pItemSpacing * 1);
                m_iItemWidth = pItemSize + (pItemSpacing * 1);
            }
            m_iItemSpacing = pItemSpacing;
            m_iItemSize = pItemSize;
            
            // Figure out header height.
            if (m_bHidden || IsAllFiltered)
            {
                // A hidden or fully filtered set gets a zero-height header, so it takes no space
                // in the chest.
                headerHeight = 0;
            }
            m_oHeaderBox = new BBRectangle(x, y, width, headerHeight);

            // Figure out box height.
            int lHeight = (m_oRows.Count * m_iItemHeight) + (m_iItemSpacing * 2) + DetailHeaderHeight;
            // The icon box is rows times item height plus top and bottom spacing plus the detail
            // header; 3 rows at 40 with spacing 4 in symbol view give 120 + 8 + 0 = 128.
            if (m_bCollapsed || m_bHidden || IsAllFiltered)
            {
                 lHeight = 0;
            }
            else if (m_oRows.Count == 0)
            {
                // An empty, expanded set still gets one row of height so there is a target to drop
                // items onto; with the sizes above that is 48.
                lHeight = m_iItemHeight + (m_iItemSpacing * 2);
            }
            // The icon box sits directly under the header; MoveItemTo, AddItemTo and the selection
            // methods map points relative to its top-left corner.
            m_oIconBox = new BBRectangle(x, y + headerHeight, width, lHeight);

            // Rows start below the top spacing and the detail column header; each row box is item
            // size plus twice the spacing tall and the next starts one item height lower.
            int lBorderY = m_oIconBox.Y + m_iItemSpacing + DetailHeaderHeight;
            // If another thread holds the sync object, the header and icon box are updated but the
            // rows, flyout and columns keep their old layout until the next call.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    foreach (ToolChestRow lRow in m_oRows)
                    {
                        BBRectangle lBorderBox = new BBRectangle(m_oIconBox.X,
                                                                 lBorderY,
                                                                 m_oIconBox.Width,
                                                                 m_iItemSize + (m_iItemSpacing * 2));

                        lRow.SetSize(lBorderBox, m_iItemSize, m_iItemSpacing, m_bViewSymbol);
                        lBorderY = lBorderY + m_iItemHeight;
                    }

                    // An existing flyout is resized with the new item sizes, capped at the height
                    // of the main workspace container.
                    if (m_oToolSetFlyoutDropDown != null)
                    {
                        MainWorkspaceContainerControl wc = Revu.Application.MainWorkspaceContainerControl;
                        m_oToolSetFlyoutDropDown.SetToolChestView(this, m_iItemSize, m_iItemSpacing, wc.Height);
                    }

                    // Column widths are recomputed only in detail view, where Draw and the mouse
                    // handlers use them.
                    if (m_oColumns != null && !m_bViewSymbol)
                    {
                        ToolChestColumn.SetSizes(m_oColumns, m_iItemSize, m_iItemSpacing, width);
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
        }

        /// <summary>
        /// Base hook called after MoveItemTo and AddItemTo change the rows; subclasses that track
        /// unsaved changes override it.
        /// </summary>
        public virtual void SetDirty()
        {
            
        }

        /// <summary>
        /// Base hook called by ProcessLock before taking the lock; this base version does nothing
        /// and returns false.
        /// </summary>
        internal virtual bool UpdateTimeStamp()
        {
            return false;
        }

        /// <summary>
        /// Moves the ToolChest item from one Borders to another and returns true if moved.
        /// </summary>
        internal bool MoveItemTo(ToolChestItem pToolChestItem, BBPoint pPoint)
        {
            // Moves an item to the slot under a point; returns false when the item is not in any
            // row, the target equals its current slot, the lock is refused, or an error is
            // reported.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    int lOldRowNum;
                    int lOldItemNum = -1;

                    // Find the Row the Item is in.                
                    for (lOldRowNum = 0; lOldRowNum < m_oRows.Count; lOldRowNum++)
                    {
                        // The search stops at the first row holding the item; if no row does, the
                        // loop ends with lOldItemNum still -1.
                        lOldItemNum = m_oRows[lOldRowNum].Items.IndexOf(pToolChestItem);
                        
                        if (lOldItemNum > -1)
                        {
                           break;
                        }
                    }

                    if (lOldItemNum == -1)
                    { 
                       return false;
                    }

                    // Row index comes from integer division of the point's offset inside the box;
                    // with box top 100, spacing 4, symbol view and item height 40, Y 150 gives 42
                    // / 40 = row 1.
                    int lNewRowNum = (pPoint.Y - m_oIconBox.Y - DetailHeaderHeight - (m_iItemSpacing * 2)) / m_iItemHeight;
                    if (lNewRowNum < 0)
                    {
                        // Points above the first row clamp to row 0 rather than failing.
                        lNewRowNum = 0;
                    }
                    
                    int lNewItemNum = 0;
                    if (m_bViewSymbol)
                    {
                        // Slot index is the horizontal offset divided by item width, so X 85 in a
                        // box at X 0 with width 40 is slot 2; in detail view every drop targets
                        // slot 0.
                        lNewItemNum = (pPoint.X - m_oIconBox.X) / m_iItemWidth;
                    }
                    if (lNewItemNum < 0)
                    {
                        lNewItemNum = 0;
                    }

                    // Is something changing
                    if (lNewRowNum == lOldRowNum && lNewItemNum == lOldItemNum)
                    {
                        // Dropping an item back on its own slot changes nothing, so no lock is
                        // asked for.
                        return false;
                    }

                    // Ask for lock.
                    if (AskForLock())
                    {
                        // AskForLock takes the same sync object again, which succeeds because
                        // Monitor is reentrant on this thread; moving to a lower row shifts the
                        // target slot one place right.
                        if (lNewRowNum > lOldRowNum)
                        {
                            lNewItemNum = lNewItemNum + 1;
                        }

                        ToolChestItem pRemoveItem = m_oRows[lOldRowNum].RemoveAt(lOldItemNum);
                        if (pRemoveItem != null)
                        {
                            // Add the item to the end of the last row.
                            if (m_oRows.Count <= lNewRowNum)
                            {
                                // Targets past the last row append the item to the end of the last
                                // row.
                                m_oRows[m_oRows.Count - 1].AddItem(pToolChestItem, false);
                            }
                            else
                            {
                                m_oRows[lNewRowNum].InsertItem(lNewItemNum, pToolChestItem, false);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        SetDirty();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    return false;
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the ToolChest item from one Borders to another and returns true if moved.
        /// </summary>
        internal bool AddItemTo(ToolChestItem pToolChestItem, Point pPoint)
        {
            // Inserts an item at the slot under a point; unlike MoveItemTo the lock is asked for
            // first, before any position is worked out.
            if (Monitor.TryEnter(m_oSyncRoot)) 
            {
                try
                {                
                    if (!AskForLock())
                    {
                        return false;
                    }

                    // Don't need to auto expand, when flyout thanks to tool chest calls.
                    if (!IsFlyout)
                    {
                        // A collapsed set is expanded so the dropped item is visible.
                        m_bCollapsed = false;
                    }

                    if (m_oRows.Count == 0)
                    {
                        // An empty set gets one row first so the item has somewhere to go.
                        m_oRows.Add(new ToolChestRow(this, "", true));
                    }
                    
                    int lNewRowNum = (pPoint.Y - m_oIconBox.Y - DetailHeaderHeight - (m_iItemSpacing * 2)) / m_iItemHeight;
                    if (lNewRowNum < 0)
                    {
                        lNewRowNum = 0;
                    }
                    
                    int lNewItemNum = 0;
                    if (m_bViewSymbol)
                    {
                        lNewItemNum = (pPoint.X - m_oIconBox.X) / m_iItemWidth;
                    }
                    if (lNewItemNum < 0)
                    {
                        lNewItemNum = 0;
                    }
                    
                    // Add the item to the end of the last row.
                    if (m_oRows.Count <= lNewRowNum)
                    {
                        // Past the last row the item is appended there, matching MoveItemTo.
                        m_oRows[m_oRows.Count - 1].AddItem(pToolChestItem, false);
                    }
                    else
                    {
                        m_oRows[lNewRowNum].InsertItem(lNewItemNum, pToolChestItem, false);
                    }
                        
                    SetDirty();
                    return true;
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    return false;
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            return false;
        }

        /// <summary>
        /// Marks the set as failed to load; Draw then shows the load error text and AskForLock
        /// refuses edits with an error dialog.
        /// </summary>
        internal void MarkCorrupt(string pTitle)
        {
            m_eLoadStatus = ToolChestView.ToolSetLoadStatus.Error;
            this.Title = pTitle;
        }

        /// <summary>
        /// Initialize the toolset on first access
        /// </summary>
        internal void InitializeToolSet(bool pAddNew)
        {
            // Called after a load or for a brand-new set; pAddNew marks a new set loaded and dirty
            // so it is written out later.
            lock (m_oSyncRoot)
            {
                if (pAddNew)
                {
                    m_eLoadStatus = ToolChestView.ToolSetLoadStatus.Success;
                    m_bDirty = true;
                }

                // The lock object is made once, only after loading succeeded and the application
                // finished starting; it is then checked without showing errors.
                if (m_eLoadStatus == ToolChestView.ToolSetLoadStatus.Success && m_oToolSetLock == null && Revu.Application.LoadComplete)
                {
                    m_oToolSetLock = new ToolSetLock(this, _messageManager);
                    CheckLockFile(true, false);
                }
            }
        }

        /// <summary>
        /// Replaces the items with those read from profile XML; status is set to Loading first, so
        /// SaveUserSettings and AskForLock see a load in progress.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            lock (m_oSyncRoot)
            {
                m_eLoadStatus = ToolChestView.ToolSetLoadStatus.Loading;
                
                // Clears the current items and, when needed, swaps out the hosting document before
                // new items are read.
                ClearDeleteItems();

                XmlNodeList items = pXmlNode.SelectNodes(KEY_TOOLCHEST_ITEM_HEADER);
                if (items != null)
                {
                    foreach (XmlNode toolChestItemNode in items)
                    {
                        Context.ProcessNewPageNeeded();
                        // Each item node is built against the shared hosting context; nodes that
                        // come back null are skipped.
                        ToolChestItem lItem = ToolChestItem.FromXML(toolChestItemNode, Context, _dmsManager);
                        if (lItem != null)
                        {
                            AddItem(lItem);
                        }
                    }
                }

                // Only Recents becomes Success here; for other sets this method leaves the status
                // at Loading.
                if (this.IsRecents)
                {
                    m_eLoadStatus = ToolChestView.ToolSetLoadStatus.Success;
                }
            }
        }

        /// <summary>
        /// Writes each item, row by row, as its own element; rows themselves are not written.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Wait for load to complete.
            int lAttemptCount = 8; 
            // Waits at most 8 times 250 ms, two seconds, for a load in progress and then writes
            // whatever items exist; the counter only drops while the status is Loading.
            while (m_eLoadStatus == ToolChestView.ToolSetLoadStatus.Loading && lAttemptCount-- > 0)
            {
                Thread.Sleep(250);
            }

            lock (m_oSyncRoot)
            {
                foreach (ToolChestRow lRow in m_oRows)
                {
                    foreach (ToolChestItem lItem in lRow.Items)
                    {
                        pXmlTextWriter.WriteStartElement(KEY_TOOLCHEST_ITEM_HEADER);
                        lItem.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Passing an empty point clears every row's selection; the empty check in SelectItem keeps
        /// this from toggling the collapse state.
        /// </summary>
        internal void ClearSelectedItem()
        {
            lock (this.m_oSyncRoot)
            {
                SelectItem(BBPoint.Empty, true, false);
            }
        }
        /// <summary>
        /// Select the nth item
        /// </summary>
        internal ToolChestItem SelectItem(int pNum)
        {
            // Selects by item number; each row is asked, and the last row that returns an item
            // wins, while hidden or fully filtered sets select nothing.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    if (!m_bHidden && !IsAllFiltered)
                    {
                        ToolChestItem lSelectedItem = null;
                        ToolChestItem lTempSelectedItem;
                        
                        foreach (ToolChestRow lRow in m_oRows)
                        {
                            lTempSelectedItem = lRow.UpdateSelection(pNum);
                            if (lTempSelectedItem != null)
                            {
                                lSelectedItem = lTempSelectedItem;
                            }
                        }

                        m_oSelectedItem = lSelectedItem;
                    }
                    else
                    {
                        m_oSelectedItem = null;
                    }

                    return m_oSelectedItem;
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            return null;
        }

        /// <summary>
        /// Select the last non filtered item.
        /// </summary>
        internal int GetNextNonFilteredItem(int pNum)
        {
            // Asks rows top to bottom and returns the first item number found; -1 when none is
            // found, the set is hidden or filtered, or the sync object is busy.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    if (!m_bHidden && !IsAllFiltered)
                    {
                        int lItemNum;
                        
                        foreach (ToolChestRow lRow in m_oRows)
                        {
                            if (lRow.TryGetNextNonFilteredItem(pNum, out lItemNum))
                            {
                                return lItemNum;
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            return -1;
        }

        /// <summary>
        /// Select the last non filtered item.
        /// </summary>
        internal int GetPrevNonFilteredItem(int pNum)
        {
            // Same as GetNextNonFilteredItem but walks the rows bottom to top.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
               try
               {
                  if (!m_bHidden && !IsAllFiltered)
                  {
                     int lItemNum;
                     for (int lRowNum = m_oRows.Count - 1; lRowNum >= 0; lRowNum--)
                     {
                        if (m_oRows[lRowNum].TryGetPrevNonFilteredItem(pNum, out lItemNum))
                        {
                           return lItemNum;
                        }
                     }
                  }
               }
               finally
               {
                  Monitor.Exit(m_oSyncRoot);
               }
            }

            return -1;
        }

        /// <summary>
        /// Get an item at a location.
        /// </summary>
        internal virtual ToolChestItem GetItem(BBPoint p)
        {
            // Hit test only: returns the first row's item under the point without changing
            // selection, and null when collapsed, hidden, filtered, outside the box or busy.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    if (!m_bCollapsed && !m_bHidden && !IsAllFiltered && m_oIconBox.Contains(p))
                    {
                        ToolChestItem lTempSelectedItem = null;
                        foreach (ToolChestRow lRow in m_oRows)
                        {
                            lTempSelectedItem = lRow.GetItem(p);
                            if (lTempSelectedItem != null)
                            {
                                return lTempSelectedItem;
                            }
                        }
                    } 
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            return null;
        }

        /// <summary>
        /// Handles a click in the set: header buttons are ignored, a header click toggles collapse
        /// when pSelectHeader is true, and a click in the icon box updates selection.
        /// </summary>
        internal virtual ToolChestItem SelectItem(BBPoint p, bool pSelectHeader, bool pTemporarySelect)
        {
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    // If they pressed a button, don't select header.
                    if (pSelectHeader)
                    {
                        // A point on any visible header button returns null before the collapse
                        // toggle, so button clicks never fold the set.
                        Rectangle lHeaderBox = m_oSettingsButton.Bounds; 
                        if (lHeaderBox.Contains(p.ToGDI()))
                        {
                            return null;
                        }
                        lHeaderBox = m_oOverflowButton.Bounds; 
                        if (lHeaderBox.Contains(p.ToGDI()))
                        {
                            return null;
                        }
                        if (this.m_bLockable)
                        {
                            lHeaderBox = m_oLockButton.Bounds;
                            if (lHeaderBox.Contains(p.ToGDI()))
                            {
                                return null;
                            }
                        }
                        if (this.m_oMeasureScale != null)
                        {
                            lHeaderBox = m_oScaleButton.Bounds;
                            if (lHeaderBox.Contains(p.ToGDI()))
                            {
                                return null;
                            }
                        }
                        if (m_oUploadToCloudButton.Visible)
                        {
                            lHeaderBox = m_oUploadToCloudButton.Bounds;
                            if (lHeaderBox.Contains(p.ToGDI()))
                            {
                                return null;
                            }
                        }

                        // We are selecting the header, update the tool set open/collapse status.
                        if (m_oHeaderBox.Contains(p) && !p.IsEmpty)
                        {
                            // The empty-point check keeps ClearSelectedItem from toggling the
                            // collapse state.
                            m_bCollapsed = !m_bCollapsed;
                        }
                    }

                    if (!m_bCollapsed && !m_bHidden && !IsAllFiltered && (m_oIconBox.Contains(p)))
                    {
                        ToolChestItem lSelectedItem = null;
                        ToolChestItem lTempSelectedItem;
                        foreach (ToolChestRow lRow in m_oRows)
                        {
                            // Every row updates its own selection from the point, so items in
                            // other rows are cleared; the last row that returns an item wins.
                            lTempSelectedItem = lRow.UpdateSelection(p, pTemporarySelect);
                            if (lTempSelectedItem != null)
                            {
                                lSelectedItem = lTempSelectedItem;
                            }
                        }

                        if (lSelectedItem != null)
                        {
                            // Items can be edited only while the user holds the lock.
                            lSelectedItem.Editable = this.LockedByMe;
                        }

                        m_oSelectedItem = lSelectedItem;

                    }
                    else
                    {
                        // Outside the box, or when the set is collapsed, hidden or filtered, every
                        // row is cleared so no item stays selected.
                        foreach (ToolChestRow lRow in m_oRows)
                        {
                            lRow.UpdateSelection(BBPoint.Empty, false);
                        }
                        m_oSelectedItem = null;
                    }

                    return m_oSelectedItem;
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            return null;
        }

        internal void SelectItem(ToolChestItem item)
        {
            // Selects a known item through its own row; a null item, or a busy sync object, leaves
            // the current selection in place.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    if (item != null)
                    {
                        item.ToolChestRow.UpdateSelection(item);

                        item.Editable = this.LockedByMe;

                        m_oSelectedItem = item;
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
        }
        /// <summary>
        /// Updates the item which is selected and whether it is drawn as clicked.
        /// Mainly used for flyouts.
        /// </summary>
        internal virtual ToolChestItem SelectItemFlyout(BBPoint p, bool pTemporarySelect)
        {
            // Flyout selection skips the collapsed, hidden and filtered checks that SelectItem
            // makes, since the flyout shows items while the set itself may be collapsed.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    ToolChestItem lSelectedItem = null;
                    ToolChestItem lTempSelectedItem;
                    foreach (ToolChestRow lRow in m_oRows)
                    {
                        lTempSelectedItem = lRow.SelectItemFlyout(p, pTemporarySelect);
                        if (lTempSelectedItem != null)
                        {
                            lSelectedItem = lTempSelectedItem;
                        }
                    }

                    if (lSelectedItem != null)
                    {
                        lSelectedItem.Editable = this.LockedByMe;
                    }
                    m_oSelectedItem = lSelectedItem;

                    return m_oSelectedItem;
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }

            return null;
        }

        /// <summary>
        /// The selected item.
        /// </summary>
        internal ToolChestItem SelectedItem
        {
            get
            {
                return m_oSelectedItem;
            }
        }

        /// <summary>
        /// Add an item to the tool set.
        /// </summary>
        internal virtual bool AddItem(ToolChestItem pToolChestItem)
        {
            return false;
        }

        /// <summary>
        /// Insert an item in the given position to the tool set.
        /// </summary>
        internal virtual bool InsertItem(int pIndex, ToolChestItem pToolChestItem)
        {
            return false;
        }

        /// <summary>
        /// For CleanUp
        /// </summary>
        internal virtual void ClearDeleteItems()
        {
            // Clears items in every row; ClearModelSource runs first, and reading Context there
            // creates the hosting document if none exists yet.
            lock (m_oSyncRoot)
            {
                ClearModelSource();

                if (m_oRows != null)
                {
                    foreach (ToolChestRow lRow in m_oRows)
                    {
                        lRow.ClearItems();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the context document from the model source when it holds annotations.
        /// </summary>
        private void ClearModelSource()
        {
            // Only a document that holds annotations is removed and reset; an empty one is kept
            // and reused by the next Context read.
            if (Context.Document.Annotations.Any())
            {
                m_oDockTabToolChest.RemoveFromModelSource(Context.Document);
                ClearContext();
                return;
            }

            return;
        }

        /// <summary>
        /// Remove changes that have been made since the last call to SaveToFile
        /// </summary>
        internal void CancelChanges()
        {
            // Drops unsaved edits by reloading from file; this runs only when the user holds the
            // lock and the set is a ToolChestViewToolSet.
            lock (m_oSyncRoot)
            {
                if (m_bLockedByMe)
                {
                    ToolChestViewToolSet vts = this as ToolChestViewToolSet;
                    if (vts != null)
                    {
                        // Don't hit the file system if anything did not happen.
                        if (m_bDirty)
                        {
                            // The dirty flag is cleared before the lock is released, so
                            // ProcessLock has nothing to save; the file is then read back and the
                            // pending-load flag cleared.
                            m_bDirty = false;
                            this.LockedByMe = false;

                            vts.LoadFromFile(true);
                            m_bHiddenNeedsLoading = false;
                        }
                        else
                        {
                            // A clean set only releases its lock, without touching the file
                            // system.
                            this.LockedByMe = false;
                        }
                    }
                }
            }
        }

        #endregion Properties (Internal)

        #region Settings (Public)
        /// <summary>
        /// Base title shown in the header; subclasses may override to add more detail.
        /// </summary>
        public virtual string GetDisplayTitle()
        {
            return m_sTitle;
        }

        public ITheme Theme
        {
            get
            {
                return m_oDockTabToolChest.ChestItemTheme;
            }
        }

        public Color ItemHoveringColor
        {
            get
            {
                return m_oDockTabToolChest.ItemHoveringColor;
            }
        }

        public Color ItemSelectedColor
        {
            get
            {
                return m_oDockTabToolChest.ItemSelectedColor;
            }
        }

        public Color ItemPressedColor
        {
            get
            {
                return m_oDockTabToolChest.ItemPressedColor;
            }
        }

        public Color ItemSelectedHoverColor
        {
            get
            {
                return m_oDockTabToolChest.ItemSelectedHoverColor;
            }
        }

        public Color ItemSelectedPressedColor
        {
            get
            {
                return m_oDockTabToolChest.ItemSelectedPressedColor;
            }
        }

        /// <summary>
        /// Draw the tool set on the given graphics object and rectangle.
        /// </summary>
        public virtual void Draw(Graphics g, System.Drawing.Font pHeaderFont, BBRectangle pDrawBounds)
        {
            // Paints the header and, when expanded, the icon box; nothing is drawn when neither
            // rectangle meets the redraw area or when the set is hidden or fully filtered.
            if (!pDrawBounds.IntersectsWith(m_oHeaderBox) && !pDrawBounds.IntersectsWith(m_oIconBox))
            {
                return;
            }

            if (m_bHidden || this.IsAllFiltered)
            {
                return;
            }

            // Width reserved for header buttons, used only for the hover and press fill: overflow
            // and settings always, then lock, scale and upload when each is shown.
            int lButtonWidth = m_oOverflowButton.Width + ItemButton.DEFAULT_BUTTON_SIZE;
            
            // Docked on the right, the overflow button sits at the left edge, so the header starts
            // after it; on the left it sits at the right edge and the header starts at 0.
            if (m_oDockTabToolChest.DockSide == DockSideEnu.Right)
            {
                m_oHeaderBox.X = m_oOverflowButton.Width;
            }
            else
            {
                m_oHeaderBox.X = 0;
            }
            
            if (this.m_bLockable)
            {
                lButtonWidth += ItemButton.DEFAULT_BUTTON_SIZE;
            }
            if (this.m_oMeasureScale != null)
            {
                lButtonWidth += ItemButton.DEFAULT_BUTTON_SIZE;
            }
            if (m_oUploadToCloudButton.Visible)
            {
                lButtonWidth += ItemButton.DEFAULT_BUTTON_SIZE;
            }
            
            Rectangle lRectangle = new Rectangle(m_oHeaderBox.X, 
                                                 m_oHeaderBox.Y, 
                                                 m_oHeaderBox.Width - lButtonWidth,
                                                 m_oHeaderBox.Height);
            // Press shading takes priority over hover shading; both blend the focus colour into
            // the background and skip the button area.
            if (m_bMouseDownInHeader)
            {
                using (SolidBrush brush = new SolidBrush(BBTheme.Theme.UIBackgroundColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity)))
                {
                    g.FillRectangle(brush, lRectangle);
                }
            }
            else if (m_bOverHeader)
            {
                using (SolidBrush brush = new SolidBrush(BBTheme.Theme.UIBackgroundColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity)))
                {
                    g.FillRectangle(brush, lRectangle);
                }
            }

            // The collapse arrow is drawn at the left of the header and its bounds set where the
            // title may begin.
            BBRectangle lCollapsedBounds = g.DrawCollapseButton(m_oHeaderBox.ToGDI(), m_bCollapsed, DrawingJustificationEnu.Left, BBTheme.Theme.PrimaryTextColor).ToBB();
            
            int lSelectArea = m_oHeaderBox.Width;
            int lOverflow = 0;
            if (m_oDockTabToolChest.DockSide == DockSideEnu.Right)
            {
                m_oOverflowButton.ImageName = "LeftArrow";
                // The overflow button is painted only while collapsed; when expanded only its
                // bounds are set, and OnOverflowClick ignores clicks while expanded.
                if (m_bCollapsed)
                {
                    Point lOverflowBox = new Point(0, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oOverflowButton.Height) / 2);
                    using (SolidBrush brush = new SolidBrush(BBTheme.Theme.UIForegroundColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, 0)))
                    {
                        g.FillRectangle(brush, new Rectangle(lOverflowBox.X, lOverflowBox.Y, m_oOverflowButton.Width, m_oOverflowButton.Height));
                    }
                    m_oOverflowButton.Draw(g, lOverflowBox);
                }
                else
                {
                    m_oOverflowButton.SetBounds(new Point(0, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oOverflowButton.Height) / 2));
                }
            }
            else
            {
                // On the left dock the overflow width is counted into the running right-edge
                // offset, so the other buttons line up to its left.
                lOverflow += m_oOverflowButton.Width;
                m_oOverflowButton.ImageName = "RightArrow";
                if (m_bCollapsed)
                {
                    Point lOverflowBox = new Point(m_oHeaderBox.Width - lOverflow, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oOverflowButton.Height) / 2);
                    using (SolidBrush brush = new SolidBrush(BBTheme.Theme.UIForegroundColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, 0)))
                    {
                        g.FillRectangle(brush, new Rectangle(lOverflowBox.X, lOverflowBox.Y, m_oOverflowButton.Width, m_oOverflowButton.Height));
                    }
                    m_oOverflowButton.Draw(g, lOverflowBox);
                }
                else
                {
                    m_oOverflowButton.SetBounds(new Point(m_oHeaderBox.Width - lOverflow, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oOverflowButton.Height) / 2));
                }
            }
            // Buttons are laid out right to left, each one DEFAULT_BUTTON_SIZE further from the
            // right edge: settings, then lock, scale and upload when shown.
            lOverflow += ItemButton.DEFAULT_BUTTON_SIZE;
            
            m_oSettingsButton.Draw(g, new Point(m_oHeaderBox.Width - lOverflow, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oSettingsButton.Height) / 2));

            // Hidden buttons have their bounds cleared so hover and click tests cannot hit them;
            // lSelectArea tracks the left edge of the leftmost drawn button.
            if (m_bLockable)
            {
                lOverflow = lOverflow + ItemButton.DEFAULT_BUTTON_SIZE;
                m_oLockButton.Draw(g, new Point(m_oHeaderBox.Width - lOverflow, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oSettingsButton.Height) / 2));

                lSelectArea = m_oLockButton.Bounds.X - DrawingUtil.BUTTON_SPACER;
            }
            else
            {
                m_oLockButton.ClearBounds();
                lSelectArea = m_oSettingsButton.Bounds.X - DrawingUtil.BUTTON_SPACER;
            }

            if (this.m_oMeasureScale != null)
            {
                lOverflow = lOverflow + ItemButton.DEFAULT_BUTTON_SIZE;
                m_oScaleButton.Checked = this.m_bDoMarkupScale;
                // The scale button is enabled only with the toolset calibration feature, and shows
                // as checked while dynamic scaling is on.
                m_oScaleButton.Enabled = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CalibrateToolSets");
                m_oScaleButton.Draw(g, new Point(m_oHeaderBox.Width - lOverflow, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oSettingsButton.Height) / 2));

                lSelectArea = m_oScaleButton.Bounds.X - DrawingUtil.BUTTON_SPACER;
            }
            else
            {
                m_oScaleButton.ClearBounds();
            }

            if (m_oUploadToCloudButton.Visible)
            {
                lOverflow = lOverflow + ItemButton.DEFAULT_BUTTON_SIZE;
                m_oUploadToCloudButton.Draw(g, new Point(m_oHeaderBox.Width - lOverflow, m_oHeaderBox.Y + (m_oHeaderBox.Height - m_oSettingsButton.Height) / 2));

                lSelectArea = m_oUploadToCloudButton.Bounds.X - DrawingUtil.BUTTON_SPACER;

                // An empty image name with the timer running means an upload is in progress, so
                // the spinner is drawn in place of an icon.
                if (_timerUploading.Enabled && string.IsNullOrEmpty(m_oUploadToCloudButton.ImageName))
                {
                    var barWidth = 14;
                    var point = new Point(m_oUploadToCloudButton.Bounds.X + (m_oUploadToCloudButton.Width/2), m_oUploadToCloudButton.Bounds.Y + (m_oUploadToCloudButton.Height/2) - 1);
                    _spinner.Draw(g, BBTheme.Theme.MirilixBlueColor, m_oUploadToCloudButton.Width - barWidth, point);
                }
            }
            else
            {
                m_oUploadToCloudButton.ClearBounds();
            }

            // The title fills the space between the collapse arrow and the leftmost button, each
            // side less a spacer; if that width is zero or negative no title is drawn.
            int lItemLeft = lCollapsedBounds.X + lCollapsedBounds.Width + DrawingUtil.BUTTON_SPACER;
            int lItemTop = m_oHeaderBox.Y;
            int lItemWidth = lSelectArea - lItemLeft;
            int lItemHeight = m_oHeaderBox.Height;
            if (lItemWidth > 0)
            {
                string lDisplayTitle = GetDisplayTitle();
                Rectangle lHeaderTextArea = new Rectangle(lItemLeft, lItemTop, lItemWidth, lItemHeight);
                DrawingUtil.DrawText(g, pHeaderFont, lDisplayTitle, lHeaderTextArea, BBTheme.Theme.PrimaryTextColor, true, true);
            }

            if (!m_bCollapsed)
            {
                using (SolidBrush brush = new SolidBrush(this.Theme.CanvasColor))
                {
                    g.FillRectangle(brush, m_oIconBox.ToGDI());
                }

                // Draw the icon box.
                string lLoadText = null;
                // Any status other than Success replaces the items with a centred message in red
                // and returns, so rows and column headers are not drawn.
                switch (m_eLoadStatus)
                {
                    case ToolChestView.ToolSetLoadStatus.None:
                        lLoadText = CoreLoc.Translated.StrNotInitialized;
                        break;
                    case ToolChestView.ToolSetLoadStatus.Error:
                        lLoadText = CoreLoc.Translated.StrErrorLoadingToolSet;
                        break;
                    case ToolChestView.ToolSetLoadStatus.Loading:
                        lLoadText = CoreLoc.Translated.StrLoading;
                        break;
                    case ToolChestView.ToolSetLoadStatus.Success:
                        lLoadText = null;
                        break;
                }

                if (lLoadText != null)
                {
                    Size lSize = DrawingUtil.MeasureText(pHeaderFont, lLoadText, m_oIconBox.Width, TextFormatFlags.Default);
                    Point lPoint = new Point((m_oIconBox.Width - lSize.Width) / 2 + m_oIconBox.X, (m_oIconBox.Height - lSize.Height) / 2 + m_oIconBox.Y);
                    DrawingUtil.DrawText(g, pHeaderFont, lLoadText, lPoint, BBTheme.Theme.RedColor);
                    return;
                }
                else
                {
                    // If another thread holds the sync object this frame shows only the empty box;
                    // the rows appear on the next paint.
                    if (Monitor.TryEnter(m_oSyncRoot))
                    {
                        try
                        {
                            // Walk the rows and draw them.
                            foreach (ToolChestRow lRow in m_oRows)
                            {
                                // Each row paints only within the redraw bounds; in detail view
                                // the column headers are drawn over the box afterwards.
                                lRow.Draw(g, pDrawBounds);
                            }
                            if (!m_bViewSymbol)
                            {
                                foreach (ToolChestColumn oColumn in m_oColumns)
                                {
                                    oColumn.DrawHeader(g, m_oIconBox.ToGDI(), this.Theme);
                                }
                            }
                        }
                        finally
                        {
                            Monitor.Exit(m_oSyncRoot);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw flyout items that need to be on top
        /// </summary>
        internal void DrawFlyout(Graphics pGraphics)
        {
            // Flyout parts of items are drawn in a separate pass so they can sit on top of
            // everything else.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    foreach (ToolChestRow lRow in m_oRows)
                    {
                        foreach (ToolChestItem lItem in lRow.Items)
                        {
                            lItem.DrawFlyout(pGraphics);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
        }

        /// <summary>
        /// Show the flyout
        /// </summary>
        protected bool ShowFlyout(bool pFlyoutFromHeader)
        {
            // Only allow one to appear every x clicks.
            if (m_oToolSetFlyoutDropDown != null && !m_oToolSetFlyoutDropDown.Visible && !m_oToolSetFlyoutDropDown.ClosedDelayTime())
            {
                // After a flyout closes it cannot reopen until its delay has passed, so a click
                // that closed it does not reopen it at once.
                return false;
            }

            // The flyout opens at the top-right corner of either the header or the icon box,
            // converted to screen coordinates.
            BBRectangle lFlyoutBox = pFlyoutFromHeader ? m_oHeaderBox : m_oIconBox;
            Point lPoint = new Point(lFlyoutBox.Right, lFlyoutBox.Top);
            if (m_oDockTabToolChest.DockSide == DockSideEnu.Right)
            {
                Rectangle lRectangle = Revu.Application.DockContainer.RectangleToScreen(Revu.Application.DockContainer.Bounds);
                // Docked on the right, the flyout is placed its scaled width to the left of the
                // tab instead.
                lPoint = new Point(-TOOLSETFLYOUT_WIDTH, lFlyoutBox.Top);
            }
            // Records a flyout-open event with the tool set manager's analytics, if a manager
            // exists.
            Revu.Application.ToolSetManager?.Analytics.EventTrack(AnalyticsCategory.General_Interaction_Metrics, "ToolSetFlyout");

            return ShowFlyout(m_oDockTabToolChest.PointToScreen(lPoint));
        }

        /// <summary>
        /// Show the flyout window at the given screen coordinate
        /// </summary>
        public bool ShowFlyout(Point pScreenLocation)
        {
            // Same reopen delay check as the other overload, for callers that pass a screen point
            // directly.
            if (m_oToolSetFlyoutDropDown != null && !m_oToolSetFlyoutDropDown.Visible && !m_oToolSetFlyoutDropDown.ClosedDelayTime())
            {
                return false;
            }

            // The drop-down is created on first use and attached to the toolbar flyout button if
            // that button already exists.
            if (m_oToolSetFlyoutDropDown == null)
            {
                m_oToolSetFlyoutDropDown = new ToolSetFlyoutDropDown(this.m_oDockTabToolChest, this, _inputManager);
                if (this.m_oToolStripDropDownButtonFlyout != null)
                {
                    this.m_oToolStripDropDownButtonFlyout.DropDown = m_oToolSetFlyoutDropDown;
                }
            }
            // Any open flyout is closed before it is sized and shown again.
            m_oToolSetFlyoutDropDown.Close(ToolStripDropDownCloseReason.AppFocusChange);
            
            Rectangle lRectangle = Revu.Application.DockContainer.RectangleToScreen(Revu.Application.DockContainer.Bounds);
            // The flyout is sized with the current item size and spacing, capped at the dock
            // container height less the tab header, and reports its height.
            int lHeight = m_oToolSetFlyoutDropDown.SetToolChestView(this, m_iItemSize, m_iItemSpacing,
                                                                    lRectangle.Height - Constants.TAB_HEADER_SIZE);
            // A flyout that would run past the container bottom is moved up by exactly the
            // overflow, so its bottom plus the slider width lands on the container bottom.
            if (pScreenLocation.Y + lHeight + Constants.SLIDER_WIDTH > lRectangle.Bottom)
            {
                pScreenLocation.Y -= pScreenLocation.Y + lHeight + Constants.SLIDER_WIDTH - lRectangle.Bottom;
            }

            m_oToolSetFlyoutDropDown.Show(pScreenLocation);
            return true;
        }

        /// <summary>
        /// Returns the number of items in the tool set.
        /// </summary>
        public int ItemCount
        {
            // Counts items across all rows without taking the sync object.
            get
            {
                int result = 0;
                foreach (ToolChestRow row in m_oRows)
                {
                    result += row.Items.Count;
                }
                return result;
            }
        }

        /// <summary>
        /// Passes the press to each header button; a press on the header itself counts only when
        /// the pointer was already over it, as tracked by OnMouseMove.
        /// </summary>
        public virtual void OnMouseDown(MouseEventArgs e,  bool invalidate = false)
        {
            invalidate |= m_oSettingsButton.CheckMouseDown(null, e);
            invalidate |= m_oLockButton.CheckMouseDown(null, e);
            invalidate |= m_oScaleButton.CheckMouseDown(null, e);
            invalidate |= m_oOverflowButton.CheckMouseDown(null, e);

            if (m_bOverHeader && m_oHeaderBox.Contains(e.Location.ToBB()))
            {
                m_bMouseDownInHeader = true;
                invalidate = true;
            }

            if (invalidate)
            {
                m_oDockTabToolChest.Invalidate();
            }

            // In detail view a press on a column border starts a resize; symbol view never resizes
            // columns.
            if (!m_bViewSymbol)
            {
                m_iMovingColumnIndex = ToolChestColumn.GetMovingColumnIndex(m_oColumns, e.Location);
            }
            else
            {
                m_iMovingColumnIndex = -1;
            }
        }

        /// <summary>
        /// Updates hover state for buttons and header, resizes a dragged column and sets the
        /// cursor; the dock tab repaints only when something changed.
        /// </summary>
        public virtual void OnMouseMove(MouseEventArgs e,  bool invalidate = false)
        {
            invalidate |= m_oSettingsButton.CheckOverChanged(null, e.Location);
            invalidate |= m_oLockButton.CheckOverChanged(null, e.Location);
            invalidate |= m_oScaleButton.CheckOverChanged(null, e.Location);
            invalidate |= m_oUploadToCloudButton.CheckOverChanged(null, e.Location);
            invalidate |= m_oOverflowButton.CheckOverChanged(null, e.Location);
            
            bool lOverHeader = m_oHeaderBox.Contains(e.Location.ToBB());
            // The header counts as hovered only when the pointer is inside it and over none of its
            // buttons, so button hover and header hover never show together.
            bool lNewOverHeader = !(m_oSettingsButton.MouseOver || m_oLockButton.MouseOver || m_oScaleButton.MouseOver || m_oUploadToCloudButton.MouseOver || m_oOverflowButton.MouseOver) && lOverHeader;
            if (lNewOverHeader != m_bOverHeader)
            {
                m_bOverHeader = lNewOverHeader;
                invalidate = true;
            }

            // While a border is dragged, columns are resized to the pointer X within the header
            // width on every move.
            if (this.m_oColumns != null && !m_bViewSymbol && m_iMovingColumnIndex != -1)
            {
                ToolChestColumn.ResizeColumns(m_oColumns, m_iMovingColumnIndex, e.X, this.Width);
                invalidate = true;
            }

            if (invalidate)
            {
                m_oDockTabToolChest.Invalidate();
            }
         
            // The resize cursor shows while dragging or over a border and the default cursor
            // otherwise; the cursor is set only when it differs.
            if (this.m_oColumns != null && !m_bViewSymbol)
            {
                if (m_iMovingColumnIndex != -1 || ToolChestColumn.IsAnyColumnBorderPoint(m_oColumns, e.Location))
                {
                    if (System.Windows.Forms.Cursor.Current != CursorManager.ResizeVerticalSplitter)
                    {
                        System.Windows.Forms.Cursor.Current = CursorManager.ResizeVerticalSplitter;
                    }
                }
                else if (System.Windows.Forms.Cursor.Current != Cursors.Default)
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// True while a column border drag is under way.
        /// </summary>
        public bool HasResizingColumn()
        {
            return m_iMovingColumnIndex != -1;
        }

        /// <summary>
        /// Releases button presses and the header press, repainting if any was active, and always
        /// ends a column resize.
        /// </summary>
        public virtual void OnMouseUp(MouseEventArgs e,  bool invalidate = false)
        {
            invalidate |= m_oSettingsButton.CheckMouseUp(null, e);
            invalidate |= m_oLockButton.CheckMouseUp(null, e);
            invalidate |= m_oScaleButton.CheckMouseUp(null, e);
            invalidate |= m_oOverflowButton.CheckMouseUp(null, e);
            
            invalidate |= m_bMouseDownInHeader;
            m_bMouseDownInHeader = false;

            if (invalidate)
            {
                m_oDockTabToolChest.Invalidate();
            }

            m_iMovingColumnIndex = -1;
        }
        
        /// <summary>
        /// Leaving the dock tab clears header hover so no stale highlight remains.
        /// </summary>
        public virtual void OnDockTabMouseLeave(EventArgs e)
        {
            m_bOverHeader = false;
        }

        /// <summary>
        /// Set once the settings menu is built; later clicks refresh the existing items instead of
        /// rebuilding them.
        /// </summary>
        private bool _settingsInit = false;

        /// <summary>
        /// This builds the Context Menu that is displayed on request.
        /// </summary>
        private void InitSettingsMenu()
        {
            // Builds the settings menu once: view mode, scale, legends, export, save, pin and
            // hide.
            List<ToolStripItem> menuItems = new List<ToolStripItem>();
            
            // View Symbol.
            ToolStripMenuItem lSymbolMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrSymbol, "ToolChestSymbol", new EventHandler(MenuItemViewSymbol));
            // Symbol and detail items act as a pair; only the one matching the current view starts
            // checked.
            ToolStripMenuItem lDetailMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrDetail, "ToolChestDetail", new EventHandler(MenuItemViewDetail));
            if (m_bViewSymbol)
            {
                lSymbolMenuItem.Checked = true;
            }
            else
            {
                lDetailMenuItem.Checked = true;
            }
            menuItems.Add(lSymbolMenuItem);
            menuItems.Add(lDetailMenuItem);
            menuItems.Add(new NorraReltripSeparator());

            // Set Scale
            bool enabled = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CalibrateToolSets");
            // Setting a scale needs the toolset calibration feature; the remove item is added only
            // when a scale already exists.
            ToolStripMenuItem setScaleMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrSetScale, "ToolChestScale", new EventHandler(MenuItemSetScale)) {Enabled = enabled};
            menuItems.Add(setScaleMenuItem);

            if (this.m_oMeasureScale != null)
            {
                var lRemoveScaleMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrRemoveScale, null, new EventHandler(MenuItemRemoveScale)) { Enabled = enabled };
                menuItems.Add(lRemoveScaleMenuItem);
            }

            NorraReltripMenuItem lLegendsMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureMarkupLegend, "Legends");
            var doc = Redline.Core.ActiveDocument;
            var isStudio = doc != null && doc.RemoteDocument is StudioRemoteDocument;
            // Legends need an active document that is not a Studio remote document, plus the
            // legends feature; the sub-menu is filled only when enabled.
            lLegendsMenuItem.Enabled = doc != null && !isStudio && _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateLegends");
            if (lLegendsMenuItem.Enabled)
                Revu.Application.LegendWizard.PopulateToolsetLegendDropdown(lLegendsMenuItem, this);

            menuItems.Add(lLegendsMenuItem);
            
            // Export, Save and Hide
            menuItems.Add(new NorraReltripSeparator());
            menuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrExport, "Export", new EventHandler(MenuItemExport)));
            ToolStripMenuItem lSaveMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrSave, "Save", new EventHandler(MenuItemSave));
            // Save is enabled only while there are unsaved changes.
            lSaveMenuItem.Enabled = Dirty;
            menuItems.Add(lSaveMenuItem);

            ToolStripMenuItem lPinMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrPin, "Pin");
            // The pin sub-menu is looked up with this set's Key, so sets with the same path or
            // title share pin entries.
            lPinMenuItem.DropDown = Revu.Application.GetPinDropDown(Key);
            menuItems.Add(lPinMenuItem);
            
            menuItems.Add(new NorraReltripSeparator());
            menuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureHide, null, new EventHandler(MenuItemHide)));
            
            // The close handler records the close time and resets the settings button hover.
            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(menuItems.ToArray());
            m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(ContextMenu_Closed);

            _settingsInit = true;
        }

        /// <summary>
        /// Builds the menu on first use; later calls bring the view checks, scale items, legends
        /// and save state up to date, then show it below the settings button.
        /// </summary>
        public virtual void OnSettingsClick(object sender, MouseEventArgs e, int pScrollOffset)
        {
            if (!_settingsInit)
            {
                InitSettingsMenu();
            }
            else
            {
                // Setup the view state based on the list.
                NorraReltripMenuItem lSymbolMenuItem = m_oContextMenu.Items[m_oContextMenu.Items.IndexOfKey(CoreLoc.Translated.StrSymbol)] as NorraReltripMenuItem;
                // Items are found with IndexOfKey using their translated captions as keys; only
                // the item for the current view is checked here, and the view handlers uncheck the
                // other.
                NorraReltripMenuItem lDetailMenuItem = m_oContextMenu.Items[m_oContextMenu.Items.IndexOfKey(CoreLoc.Translated.StrDetail)] as NorraReltripMenuItem;
                if (m_bViewSymbol)
                {
                    if (lSymbolMenuItem != null)
                    {
                        lSymbolMenuItem.Checked = true;
                    }
                }
                else
                {
                    if (lDetailMenuItem != null)
                    {
                        lDetailMenuItem.Checked = true;
                    }
                }

                // The remove-scale item is inserted right after Set Scale when a scale has
                // appeared since the last show, and removed when the scale is gone.
                int lSetScaleIndex = m_oContextMenu.Items.IndexOfKey(CoreLoc.Translated.StrSetScale);
                var lHasRemove = m_oContextMenu.Items.ContainsKey(CoreLoc.Translated.StrRemoveScale);

                var enabled = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CalibrateToolSets");

                var lHasMeasure = this.m_oMeasureScale != null;
                if (lHasMeasure && !lHasRemove && lSetScaleIndex > -1)
                {
                    var item = new NorraReltripMenuItem(CoreLoc.Translated.StrRemoveScale, null, new EventHandler(MenuItemRemoveScale)) { Enabled = enabled };
                    m_oContextMenu.Items.Insert(lSetScaleIndex + 1, item);
                    
                }

                if (!lHasMeasure && lHasRemove)
                {
                    m_oContextMenu.Items.RemoveByKey(CoreLoc.Translated.StrRemoveScale);
                }
                                                
                // Refresh the variables on legends
                var doc = Redline.Core.ActiveDocument;
                // Legends are re-evaluated on every show because the active document can change
                // between clicks.
                var isStudio = doc?.RemoteDocument is StudioRemoteDocument;
                var legends = m_oContextMenu.Items[m_oContextMenu.Items.IndexOfKey(CoreLoc.Translated.StrFeatureMarkupLegend)] as NorraReltripMenuItem;
                if (legends != null)
                {
                    legends.Enabled = doc != null && !isStudio && _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateLegends");
                    if (legends.Enabled)
                        Revu.Application.LegendWizard.PopulateToolsetLegendDropdown(legends, this);
                }

                NorraReltripMenuItem lSaveMenuItem = m_oContextMenu.Items[m_oContextMenu.Items.IndexOfKey(CoreLoc.Translated.StrSave)] as NorraReltripMenuItem;
                if (lSaveMenuItem != null)
                {
                    lSaveMenuItem.Enabled = Dirty;
                }
            }

           
            // The menu opens at the settings button's lower-left corner, moved up by the scroll
            // offset of the chest.
            m_oContextMenu.Show(m_oDockTabToolChest, new Point(m_oSettingsButton.Bounds.Left, m_oSettingsButton.Bounds.Bottom - pScrollOffset));
        }

        /// <summary>
        /// Flips the lock through ProcessLock, then sets the tooltip from the result, which may not
        /// match the request if locking failed.
        /// </summary>
        public virtual void OnLockClick(object sender, MouseEventArgs e, int pScrollOffset)
        {
            this.LockedByMe = !this.LockedByMe;
            m_oLockButton.ToolTip = LockedByMe ? CoreLoc.Translated.StrLock : CoreLoc.Translated.StrUnlock;
            m_oDockTabToolChest.SetSizes();
            m_oDockTabToolChest.Invalidate();
        }

        /// <summary>
        /// Toggles dynamic scaling; DoMarkupScale stays false until a target scale is also stored.
        /// </summary>
        public virtual void OnScaleClick(object sender, MouseEventArgs e, int pScrollOffset)
        {
            m_bDoMarkupScale = !m_bDoMarkupScale;
            m_oDockTabToolChest.Invalidate();
            _analytics.EventTrack(AnalyticsCategory.General_Interaction_Metrics, m_bDoMarkupScale ? "DynamicScaleOn" : "DynamicScaleOff");
        }

        /// <summary>
        /// Only acts while collapsed: an open flyout is closed, otherwise one opens from the header
        /// because m_bCollapsed is true here.
        /// </summary>
        public virtual void OnOverflowClick(object sender, MouseEventArgs e, int pScrollOffset)
        {
            if (!m_bCollapsed)
                return;

            if (m_oToolSetFlyoutDropDown != null && m_oToolSetFlyoutDropDown.Visible)
                m_oToolSetFlyoutDropDown.Close(ToolStripDropDownCloseReason.AppFocusChange);
            else
                this.ShowFlyout(m_bCollapsed);

            m_oDockTabToolChest.Invalidate();
        }

        /// <summary>
        /// Switching view changes item sizes and the detail header height, so the dock tab
        /// recomputes all sizes before repainting.
        /// </summary>
        private void MenuItemViewSymbol(object sender, EventArgs e)
        {
            m_bViewSymbol = true;
            m_oDockTabToolChest.SetSizes();
            m_oDockTabToolChest.Invalidate();
            _analytics.EventTrack(AnalyticsCategory.General_Interaction_Metrics, "SymbolsModeApplied");
            ((ToolStripMenuItem)m_oContextMenu.Items[m_oContextMenu.Items.IndexOfKey(CoreLoc.Translated.StrDetail)] as NorraReltripMenuItem).Checked = false;
        }

        private void MenuItemViewDetail(object sender, EventArgs e)
        {
            m_bViewSymbol = false;
            m_oDockTabToolChest.SetSizes();
            m_oDockTabToolChest.Invalidate();
            _analytics.EventTrack(AnalyticsCategory.General_Interaction_Metrics, "DetailsModeApplied");
            ((ToolStripMenuItem)m_oContextMenu.Items[m_oContextMenu.Items.IndexOfKey(CoreLoc.Translated.StrSymbol)] as NorraReltripMenuItem).Checked = false;
        }

        /// <summary>
        /// Opens the scale dialog seeded with the first scale it can find: the set's own measure,
        /// then the active page's whole-page viewport measure, then the default preset.
        /// </summary>
        private async void MenuItemSetScale(object sender, EventArgs e)
        {
            try
            {   
                if (this is ToolChestViewToolSet)
                {
                    ToolChestViewToolSet tVTS = this as ToolChestViewToolSet;
                    var scale = default(Scale);

                    if (tVTS.MeasureScale != null && this.TryGetScaleFromMeasure(tVTS.MeasureScale, out scale))
                    {
                        // scale is set
                    }
                    else if (Redline.Core.ActivePage?.ViewPortWholePage?.Measure != null && this.TryGetScaleFromMeasure(Redline.Core.ActivePage.ViewPortWholePage.Measure, out scale))
                    {
                        // scale is set
                    }
                    else
                    {
                        scale = DefaultPresetScales.DefaultScale;
                    }

                    // Calibration is offered only when there is an active document context.
                    var vm = new ToolSetScaleViewModel(scale, tVTS.Title)
                    {
                        CanCalibrate = Redline.Core.RevuContextModel.ActiveDocumentContextModel != null
                    };

                    await this.ShowSetScaleDialog(vm);
                }
            }
            catch (Exception lE)
            {
                PDFUtil.Report.Err(lE);
            }
        }

        /// <summary>
        /// Parses a measure into a scale from its mark and actual values; any exception from
        /// parsing, including a number that float.Parse rejects, returns false with a default
        /// scale.
        /// </summary>
        private bool TryGetScaleFromMeasure(Measure measure, out Scale scale)
        {
            try
            {
                MeasureParser.ParseMeasure(measure, out var aUnitMark, out var aUnitActual, out var markValue, out var actualValue, out var aMarkFmt, out var aActualFmt, out var scaleString, out var sanScale, out var sanPrec, out var sanScaleUnit, out var prec, out var scaleUnit);
                scale = new Scale(float.Parse(markValue), aUnitMark, float.Parse(actualValue), aUnitActual, false);
                return true;
            }
            catch
            {
                scale = default;
                return false;
            }
        }

        /// <summary>
        /// Opens the <see cref="DialogSetScaleOrCalibrate"/> for this <see cref="ToolChestViewToolSet"/> and handles the dialog result appropriately.
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private async Task ShowSetScaleDialog(ToolSetScaleViewModel vm)
        {
            // The helper gets the calibration helper, active document context, analytics, view
            // model and this set, and its CheckScale call drives the dialog.
            var tvts = this as ToolChestViewToolSet;
            if (tvts == null)
            {
                return;
            }
            var helper = new ToolSetScaleHelper(new CalibrationHelper(_inputManager), Redline.Core.RevuContextModel.ActiveDocumentContextModel, _analytics, vm, tvts, m_oDockTabToolChest);

            await helper.CheckScale(false, false);
        }

        /// <summary>
        /// Removes the markup scale from the tool set
        /// </summary>
        private void MenuItemRemoveScale(object sender, EventArgs e)
        {
            // Clears the stored scale through the subclass and repaints, so the scale button is
            // hidden on the next draw.
            try
            {
                if (this is ToolChestViewToolSet)
                {
                    (this as ToolChestViewToolSet).SetScaleMeasure(null);
                    m_oDockTabToolChest.Invalidate();
                    _analytics.EventTrack(AnalyticsCategory.General_Interaction_Metrics, "DynamicScaleRemoved");
                }
            }
            catch (Exception lE)
            {
                PDFUtil.Report.Err(lE);
            }
        }

        /// <summary>
        /// Export failures are reported with a tool-set export error message rather than thrown.
        /// </summary>
        private void MenuItemExport(object sender, EventArgs e)
        {
            try
            {
                if (this is ToolChestViewToolSet)
                {
                    (this as ToolChestViewToolSet).Export(m_oDockTabToolChest);
                }
            }
            catch (Exception lE)
            {
                PDFUtil.Report.Err(lE, CoreLoc.Translated.StrErrorExportingToolSet);
            }
        }

        /// <summary>
        /// Saves through the subclass; failures are reported, not thrown.
        /// </summary>
        private void MenuItemSave(object sender, EventArgs e)
        {
            try
            {
                if (this is ToolChestViewToolSet)
                {
                    (this as ToolChestViewToolSet).SaveToFile(true, false); 
                }
            }
            catch (Exception lE)
            {
                PDFUtil.Report.Err(lE);
            }
        }

        /// <summary>
        /// Hides the set and recomputes sizes so the remaining sets close the gap.
        /// </summary>
        protected void MenuItemHide(object sender, EventArgs e)
        {
            this.Hidden = true;
            m_oDockTabToolChest.SetSizes();
        }

        /// <summary>
        /// The close time is recorded, and passing an empty point to the settings button clears its
        /// hover state.
        /// </summary>
        protected void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_oContextMenuClosed = DateTime.Now;
            m_oSettingsButton.CheckOverChanged(null, Point.Empty);
            m_oDockTabToolChest.Invalidate();
        }

        internal void Invalidate()
        {
            m_oDockTabToolChest.Invalidate();
        }

        /// <summary>
        /// Only a visible flyout is refreshed: sizes are recomputed and its context reset.
        /// </summary>
        internal void InvalidateFlyout()
        {
            if (m_oToolSetFlyoutDropDown != null && m_oToolSetFlyoutDropDown.Visible)
            {
                m_oDockTabToolChest.SetSizes();
                m_oToolSetFlyoutDropDown.ResetContext();
            }
        }

        /// <summary>
        /// Draw the column details for an item
        /// </summary>
        internal void DrawDetailColumns(Graphics g, ToolChestItem pToolChestItem, AnnotationMarkup pAnnMarkup, Point pOffset)
        {
            // No markup is unsupported.
            if (pAnnMarkup == null)
            {
                // Without markup nothing is drawn; an unsupported version shows one message in
                // column 1 and nothing else.
                return;
            }
            else if (!pToolChestItem.IsSupportedVersion)
            {
                m_oColumns[1].Draw(g, pToolChestItem.SelectBox.ToGDI(), pOffset, CoreLoc.Translated.StrUnsupportedTool, this.Theme);
                return;
            }
            
            // Columns are indexed 1 to 3 here, so detail view needs at least four columns; each
            // column is skipped when the item is edited through that field.
            if (pToolChestItem.EditDetail != ToolChestItemEditDetailsEnum.Subject)
            {
                m_oColumns[1].Draw(g, pToolChestItem.SelectBox.ToGDI(), pOffset, pAnnMarkup.DisplayText, this.Theme);
            }

            // Unsupported tools that have markup values.
            if (!pToolChestItem.IsEntitled)
            {
                // Items the user is not entitled to show an unsupported note in column 2 instead
                // of their contents.
                m_oColumns[2].Draw(g, pToolChestItem.SelectBox.ToGDI(), pOffset, CoreLoc.Translated.StrUnsupportedTool, this.Theme);
            }
            else if (!pAnnMarkup.IsMeasure || pToolChestItem.DisplayMode == ToolChestItemDisplayMode.drawing)
            {
                // Contents appear for non-measure markups, or measures in drawing mode, unless the
                // item is edited through its comment.
                if (pToolChestItem.EditDetail != ToolChestItemEditDetailsEnum.Comment)
                {
                    m_oColumns[2].Draw(g, pToolChestItem.SelectBox.ToGDI(), pOffset, pAnnMarkup.Contents, this.Theme);
                }
            }

            // Not all annotations have a label.
            if (((long)pAnnMarkup.SupportedProperties & 8388608L) == 8388608L)
            { 
                // The label column is drawn only when that bit of SupportedProperties is set, the
                // item is not edited through its label, and the label is not empty.
                if (pToolChestItem.EditDetail != ToolChestItemEditDetailsEnum.Label)
                {
                    if (!String.IsNullOrEmpty(pAnnMarkup.Label))
                    {
                        m_oColumns[3].Draw(g, pToolChestItem.SelectBox.ToGDI(), pOffset, pAnnMarkup.Label, this.Theme);
                    }
                }
            }
        }

        public int DetailHeaderHeight
        {
            get
            {
                // Detail view reserves 18 scaled pixels above the rows for column headers; symbol
                // view reserves none.
                if (!m_bViewSymbol)
                    return FormsUtil.ScaleUIHiRes(18);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns the column whose interior holds the X coordinate; both edges are excluded, so
        /// with start 100 and width 50 only X from 101 to 149 matches.
        /// </summary>
        internal ToolChestColumn GetColumn(Point pLocation)
        {
            foreach(ToolChestColumn lColumn in m_oColumns)
            {
                if (lColumn.Start < pLocation.X && lColumn.Start + lColumn.Width > pLocation.X)
                {
                    return lColumn;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the toolbar flyout button on first read, using the custom icon if set, and makes
        /// a drop-down for it only when none exists yet.
        /// </summary>
        public ToolStripDropDownButton ToolStripDropDownButtonFlyout
        {
            get
            {
                if (m_oToolStripDropDownButtonFlyout == null)
                {
                    m_oToolStripDropDownButtonFlyout = new NorraReltripDropDownButton(this.Title, IconImageName, "");
                    if (this.m_oCustomIcon != null)
                    {
                        m_oToolStripDropDownButtonFlyout.ImageOverride = this.m_oCustomIcon;
                    }

                    if (m_oToolSetFlyoutDropDown == null)
                    {
                        m_oToolSetFlyoutDropDown = new ToolSetFlyoutDropDown(this.m_oDockTabToolChest, this, _inputManager);
                        m_oToolStripDropDownButtonFlyout.DropDown = m_oToolSetFlyoutDropDown;
                    }
                    m_oToolStripDropDownButtonFlyout.DropDownOpening += ToolStripDropDownButtonFlyout_DropDownOpening;
                }
                return m_oToolStripDropDownButtonFlyout;
            }
        }

        /// <summary>
        /// A hidden set that was never loaded is unhidden just long enough to load from file, then
        /// hidden again in finally even if loading failed.
        /// </summary>
        private void ToolStripDropDownButtonFlyout_DropDownOpening(object sender, EventArgs e)
        {
            // We have to open the tool before we can open the flyout.
            if (this.m_bHidden && this.m_bHiddenNeedsLoading)
            {
                try
                {
                    ToolChestViewToolSet vts = this as ToolChestViewToolSet;
                    if (vts != null)
                    {
                        // Set loading state and the sync hidden variables in a thread safe way.
                        m_eLoadStatus = ToolChestView.ToolSetLoadStatus.None;
                        m_bHidden = false;

                        vts.LoadFromFile(false);
                        m_bHiddenNeedsLoading = false;
                    }
                }
                catch (Exception exp)
                {
                    PDFUtil.Report.Err(exp);
                }
                finally
                {
                    m_bHidden = true;
                }
            }

            // Blocks this thread, polling every 50 ms, until the status is no longer Loading, then
            // recomputes sizes before the drop-down opens.
            while(m_eLoadStatus == ToolChestView.ToolSetLoadStatus.Loading)
            {
                Thread.Sleep(50);
            }
            m_oDockTabToolChest.SetSizes();
            m_oToolSetFlyoutDropDown.Close(ToolStripDropDownCloseReason.AppFocusChange);

            Revu.Application?.ToolSetManager?.Analytics?.EventTrack(AnalyticsCategory.General_Interaction_Metrics, "ToolSetPinOpen");
        }

        /// <summary>
        /// Unique identifier for this tool set based on path and title
        /// </summary>
        public string Key
        {
            // Hashes the path, or the title when there is no path, with MD5, so two path-less sets
            // with the same title get the same key.
            get
            {
                string lKey = string.Empty;
                if (!string.IsNullOrEmpty(m_sPath))
                {
                    lKey = m_sPath;
                }
                else
                {
                    lKey = m_sTitle;
                }

                return PDFUtil.ByteToStr(Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(PDFUtil.StrToByte(lKey))); 
            }
        }

        /// <summary>
        /// Setting the icon also updates any existing flyout button and refreshes the whole
        /// display.
        /// </summary>
        public Image CustomIcon
        {
            get
            {
                return m_oCustomIcon;
            }
            set
            {
                m_oCustomIcon = value;
                if (m_oToolStripDropDownButtonFlyout != null)
                {
                    m_oToolStripDropDownButtonFlyout.ImageOverride = m_oCustomIcon;
                }

                Redline.Core.RefreshDisplay();
            }
        }

        public Image DisplayIcon
        {
            get
            {
                // A custom icon wins; otherwise the icon is looked up by IconImageName in the
                // current theme.
                return m_oCustomIcon ?? BBTheme.Theme.Images.GetImageFromName(this.IconImageName);
            }
        }

        public virtual string IconImageName
        {
            get
            {
                // My Tools always uses its own icon name; a custom icon yields null so callers use
                // the image itself.
                if (IsMyTools)
                {
                    return "MyTools";
                }
                else if (m_oCustomIcon != null)
                {
                    return null;
                }

                return "ToolSet";
            }
        }

        /// <summary>
        /// Raises ToolChestItemAdded for subscribers; nothing happens if there are none.
        /// </summary>
        internal void DoToolChestItemAdded(ToolChestItem obj)
        {
            ToolChestItemAdded?.Invoke(obj);
        }

        internal event Action<ToolChestItem> ToolChestItemAdded;

        internal void DoToolChestItemUpdated(ToolChestItem obj)
        {
            ToolChestItemUpdated?.Invoke(obj);
        }

        internal event Action<ToolChestItem> ToolChestItemUpdated;
 
        /// <summary>
        /// Posts the size update to the core invoker with BeginInvoke, so it runs later on that
        /// thread and the caller does not wait.
        /// </summary>
        internal void UpdateToolChestSizes()
        {
            Redline.Core.GetInvoker().BeginInvoke(new Action(() =>
            {
                m_oDockTabToolChest.SetSizes();
            }));
        }

        /// <summary>
        /// Runs on each timer tick: advances the spinner and repaints only the upload button's
        /// rectangle.
        /// </summary>
        private void TimerUploadingTick(object sender, EventArgs e)
        {
            _spinner.Tick();
            m_oDockTabToolChest.InvalidateRectangle(m_oUploadToCloudButton.Bounds);
        }

        #endregion Settings (Public)

        #region Settings Buttons
        /// <summary>
        /// A new list is built on each read; the overflow button is not included.
        /// </summary>
        internal List<ItemButton> Buttons
        {
            get
            {
                return new List<ItemButton>
                {
                    m_oSettingsButton,
                    m_oLockButton,
                    m_oScaleButton,
                    m_oUploadToCloudButton
                };
            }
        }

        private readonly IAnalytics _analytics;
        protected readonly IShowMessage _messageManager;
        private readonly IEntitlementService _entitlementService;

        /// <summary>
        /// Shows the spinner: the handler is attached, the timer started, and the image cleared so
        /// Draw paints the spinner in the visible button.
        /// </summary>
        internal void ShowUploadSpinner()
        {
            _timerUploading.Elapsed += TimerUploadingTick;
            _timerUploading.Enabled = true;

            m_oUploadToCloudButton.ImageName = string.Empty;
            m_oUploadToCloudButton.ToolTip = CoreLoc.Translated.StrSendingToBBCloud;
            m_oUploadToCloudButton.Visible = true;
        }

        /// <summary>
        /// Stops the spinner; the button stays visible if it has an image, so a failure icon set by
        /// ShowUploadFailure is not hidden here.
        /// </summary>
        internal void HideUploadSpinner()
        {
            _timerUploading.Elapsed -= TimerUploadingTick;
            _timerUploading.Enabled = false;

            if (string.IsNullOrEmpty(m_oUploadToCloudButton.ImageName))
            {
                m_oUploadToCloudButton.Visible = false;
            }

            m_oDockTabToolChest.InvalidateRectangle(m_oUploadToCloudButton.Bounds);
        }

        /// <summary>
        /// Stops the spinner first, then turns the button into an error icon with a failure
        /// tooltip.
        /// </summary>
        internal void ShowUploadFailure()
        {
            HideUploadSpinner();

            m_oUploadToCloudButton.ImageName = "ToolChestUploadError";
            m_oUploadToCloudButton.ToolTip = CoreLoc.Translated.StrUnableToSendToolSet;
            m_oUploadToCloudButton.Visible = true;

            m_oDockTabToolChest.InvalidateRectangle(m_oUploadToCloudButton.Bounds);
        }

        /// <summary>
        /// Clears the failure state, leaving the button hidden with no image.
        /// </summary>
        internal void HideUploadFailure()
        {
            m_oUploadToCloudButton.ImageName = string.Empty;
            m_oUploadToCloudButton.Visible = false;
            m_oDockTabToolChest.InvalidateRectangle(m_oUploadToCloudButton.Bounds);
        }
        #endregion Settings Buttons
 
        protected readonly InputManager _inputManager;
        private readonly IWinDMSManager _dmsManager;

        #region Load Status
        /// <summary>
        /// None before any load, Loading while items are being read, Success once loaded or created
        /// new, Error after MarkCorrupt; only Success allows locking and editing.
        /// </summary>
        public enum ToolSetLoadStatus
        {
            None,
            Loading,
            Success,
            Error,
        }
        #endregion Load Status
    }
}
