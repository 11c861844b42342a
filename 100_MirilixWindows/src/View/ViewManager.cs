namespace Mirilix.Windows.View
{
	using System;
	using System.IO;
	using System.Timers;
	using System.Diagnostics;
    using System.Collections.Generic;
    using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
    using Mirilix.Core.Graphics;
    using Mirilix.Framework;
    using Mirilix.Framework.View;
    using Mirilix.Framework.Support;
    using Mirilix.Framework.Support.Frame;
    using Mirilix.Core.Registration;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.Interop;
    using Mirilix.Windows.Registration;
	using DradeZa;
	using DradeZa.Annotations;
    using DradeZa.Util;
    using User32 = Mirilix.Core.Utilities.Interop.User32;
    using Mirilix.Utilities;
    using Mirilix.Windows.Properties;

    using Microsoft.StylusInput;
    using Microsoft.StylusInput.PluginData;

    using Mirilix.Windows.View.Input;
    using Mirilix.Windows.View.Input.Tablet;
    using Mirilix.Windows.View.DocumentTab;
    using Mirilix.Windows.View.DocumentTab.WebTab;
    using Mirilix.Windows.View.DocumentTab.PDFTab;
    using Mirilix.Windows.View.DocumentTab.PackageTab;
    using Mirilix.Windows.View.Input.Text;
    using Mirilix.Windows.Dialogs.PagesManagement;

    /// ---------------------------------------------------------------------------------------------
    /// <summary>
    /// DocumentViewManager, Manages all of the tabbed documents that are open.
    /// </summary>
    /// ---------------------------------------------------------------------------------------------
    public class ViewManager : UserControl, IDragTarget
    {
        private List<ADocumentTab> mTabsAll; //All tabs available in Revu
        private List<ADocumentTab> mTabsActivated; //All tabs that have been activated
        private List<ADocumentTab> mTabsVisible;   //All tabs that should be shown in the panel
        private IViewContainer mViewParent;
        private ADocumentTab mActiveTab;
        private Document mOnActivateRedirectIfEqual;
        private bool mIgnoreNextFocus;
        private HandlerDocumentContext mMakeActiveHandler;
        private FlagsViewEx mFlagsEx;

        //Pen plugin members
        private RealTimeStylus mRealTimeStylus;
        private APenPlugin mPenStylusPlugin;

        //Page end
        private AnnotationMarkup mAnnotationParent;

        //Header Show/Animation
        private const int AnimationHeaderDuration = 200;      //ms
        private const int AnimationHeaderClickDelay = 1000;   //ms

        // Window placement show commands
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_MINIMIZE = 6;
        private const int SW_SHOWMINNOACTIVE = 7;

        private bool mAutoHideHeader;
        private AnimationHeaderStateEnum mAnimationHeaderState;
        private System.Timers.Timer mAnimationHeaderTimer;
        private Stopwatch mAnimationHeaderTimerStopwatch;
        private int mAnimationHeaderHeight;
        private DateTime mTimeMouseLastInHeader;
        private System.Windows.Forms.Timer mHeaderTimer;
        private int mDragInsertIndex;
        private int mSuspendHeaderLayoutCounter;

        //Buttons
        private static readonly Image sListArrowImage;
        private static readonly Image sListArrowGrayImage;

        //Designer
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel mPanelTabs;
        private System.Windows.Forms.Panel mPanelButtons;
        private System.Windows.Forms.Button mButtonClose;
        private System.Windows.Forms.Button mButtonList;
        private System.Windows.Forms.ContextMenuStrip mContextMenuStripOpenFiles;
        private System.Windows.Forms.ToolTip toolTip;
        private FlagsHeader mFlagsHeader;
        private DocumentView mDocumentView;
        private System.Windows.Forms.Panel mPanelHoverHeader;

        //-----------------------------------------------------------------------------------------
        #region Construction, Initialization
        //-----------------------------------------------------------------------------------------

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewManager()
        {
            InitializeComponent();
            mSuspendHeaderLayoutCounter = 0;

            //
            // Initialize members
            //
            mViewParent = null;
            mTabsAll = new List<ADocumentTab>();
            mTabsActivated = new List<ADocumentTab>();
            mTabsVisible = new List<ADocumentTab>();
            mActiveTab = null;
            mOnActivateRedirectIfEqual = null;
            mIgnoreNextFocus = false;

            this.MAT_PanelBackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            mPanelHoverHeader.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            this.mContextMenuStripOpenFiles.ImageScalingSize = FormsUtil.ImageScalingSize;
            this.mContextMenuStripOpenFiles.Renderer = ColorUtil.BB_RENDERER;
            this.mContextMenuStripOpenFiles.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            AllowDrop = true;

            //Controls
            mMakeActiveHandler = null;

            mDragInsertIndex = -1;

            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate += this.OnColorUpdate_Event;
            }

            //Flags Header
            mFlagsHeader.Initialize(mDocumentView.FlagsView, this);

            //Flags View Extension
            if (Revu.Application != null && !Revu.Application.Reader)
            {
                mFlagsEx = new FlagsViewEx(mDocumentView.FlagsView);

                this.mDocumentView.SetCornerButton(Resources.blank_page, Resources.StrInsertBlankPage, this.InsertBlankPageCallback);
            }
            else
            {
                mFlagsEx = null;
            }

            mButtonClose.Image = GenerateImage(Resources.file_close_16x16, FormsUtil.ImageScalingSizeSmall);
            mButtonList.Image = sListArrowGrayImage;

            mAutoHideHeader = false;
            mAnimationHeaderState = AnimationHeaderStateEnum.None;
            mAnimationHeaderTimer = new System.Timers.Timer();
            mAnimationHeaderTimer.Interval = 33; //ms, 30Hz feel about right, older comp lag at much higher rates
            mAnimationHeaderTimer.Elapsed += this.AnimationHeaderTimer_Elapsed;
            mAnimationHeaderTimerStopwatch = new Stopwatch();

            mHeaderTimer = new System.Windows.Forms.Timer();
            mHeaderTimer.Interval = 200;
            mHeaderTimer.Tick += this.HeaderTimer_Tick;

            mPanelHoverHeader.MouseHover += this.PanelHoverHeader_MouseHover;

            //Register to trap drag events that may want to hover over the tabs and ultimately just ignore
            //whatever they're dragging
            if (Revu.Application != null)
            {
                Revu.Application.DragManager.RegisterDragTarget(typeof(ADocumentTab), this);
            }
        }//ViewManager

        /// <summary>
        /// Clean up when destroying this window
        /// </summary>
        public void Destroy()
        {
            Revu.Application.DragManager.UnregisterTarget(this);

            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate -= this.OnColorUpdate_Event;
            }

            if (mDocumentView != null && mDocumentView.DocumentCanvas != null)
            {
                mDocumentView.DocumentCanvas.Detach();
            }
        }

        /// <summary>
        /// This manger's current IViewContainer that holds it
        /// </summary>
        public IViewContainer ViewParent
        {
            get { return this.mViewParent; }
        }

        /// <summary>
        /// Sets the IViewContainer that will hold this
        /// </summary>
        /// <param name="pParent"></param>
        public void SetViewParent(IViewContainer pParent)
        {
            mViewParent = pParent;
        }//SetViewParent

        #endregion

        /// <summary>
        /// Command handler for when the tablet pen performs a stroke.
        /// </summary>
        /// <param name="pPoints"></param>
        private void OnStroke_TabletPenEvent(List<BBPointF> pPoints)
        {
            Redline.Core.InputManager.CurrentInteraction.OnTabletStroke(pPoints);
        }

        /// <summary>
        /// Command handler for when the tablet pen performs a page commit.
        /// ie. pen-up at the end of a stroke strength of 0 meaning the pen is not being pressed 
        /// on to the tablet surface.
        /// </summary>
        private void OnPageCommit_TabletPenEvent()
        {
            Redline.Core.InputManager.CurrentInteraction.OnTabletPageCommit();
        }

        /// <summary>
        /// Command handler for when the tablet pen performs a stylus down.
        /// </summary>
        private void OnStylusDown_TabletPenEvent()
        {
            Redline.Core.InputManager.CurrentInteraction.OnTabletStylusDown();
        }

        /// <summary>
        /// Command handler for when the tablet pen performs a stylus up.
        /// </summary>
        private void OnStylusUp_TabletPenEvent()
        {
            Redline.Core.InputManager.CurrentInteraction.OnTabletStylusUp();
        }

        //-----------------------------------------------------------------------------------------
        #region Pen Plugin
        //-----------------------------------------------------------------------------------------

        /// <summary>
        /// Creates the pen plugin.
        /// </summary>
        private void CreatePenPlugin()
        {
            if (TabletUtil.SupportsTabletSDK) //Configured to use MIcrosoft's Tablet PC SDK
            {
                if (!DocumentCanvas.UseTabletTouchToPanZoom)
                {
                    if (mRealTimeStylus != null)
                    {
                        mRealTimeStylus.ClearStylusQueues();
                        mRealTimeStylus.Enabled = false;
                        mRealTimeStylus.Dispose();
                    }
                    mRealTimeStylus = new RealTimeStylus(this.DocumentCanvas);

                    // Requests only X, Y and pressure packets.
                    mRealTimeStylus.SetDesiredPacketDescription(new[] { Microsoft.Ink.PacketProperty.X, Microsoft.Ink.PacketProperty.Y, Microsoft.Ink.PacketProperty.NormalPressure });

                    mPenStylusPlugin = new PenStylusPlugin(this.DocumentCanvas);
                    mRealTimeStylus.AsyncPluginCollection.Add((PenStylusPlugin)mPenStylusPlugin);
                }
                else
                {
                    mPenStylusPlugin = new PenStylusPlugin(this.DocumentCanvas, false);
                }
				
            }
            else //Configured to use the mouse based plugin
            {
                mPenStylusPlugin = new PenMousePlugin(this.DocumentCanvas);
            }

            // A Shift key already held down is passed to the new plugin so its state matches the
            // keyboard.
            if (Redline.Core.InputManager.SHIFTDown)
            {
                mPenStylusPlugin.OnShiftDown();
            }

            mPenStylusPlugin.OnStroke += this.OnStroke_TabletPenEvent;
            mPenStylusPlugin.OnPageCommit += this.OnPageCommit_TabletPenEvent;
            mPenStylusPlugin.OnStylusDown += this.OnStylusDown_TabletPenEvent;
            mPenStylusPlugin.OnStylusUp += this.OnStylusUp_TabletPenEvent;
        }//CreatePenPlugin

        /// <summary>
        /// Completely resets the tablet plugin scheme.
        /// </summary>
        /// <param name="pTabletEnabled">Is the tablet enabled?</param>
        /// <param name="pReInitialize">if true, a new tablet will be allocated, which takes some time</param>
        public void ResetPenPlugin(bool pTabletEnabled, bool pReInitialize)
        {
            // Dropping the plugin makes Init_PenPlugin create a fresh one when it is enabled; when
            // disabled it stays null.
            mPenStylusPlugin = null;
            if (pReInitialize)
            {
                if (mRealTimeStylus != null)
                {
                    mRealTimeStylus.ClearStylusQueues();
                    mRealTimeStylus.Enabled = false;
                    mRealTimeStylus.Dispose();
                    mRealTimeStylus = null;
                }
                Init_PenPlugin(pTabletEnabled);
            }
        }

        /// <summary>
        /// Update the state of the pen plugin
        /// </summary>
        /// <param name="pbEnable"></param>
        internal void Init_PenPlugin(bool pbEnable)
        {
            if (mPenStylusPlugin == null)
            {
                if (pbEnable)
                {
                    CreatePenPlugin();
                }
                else
                {
                    return;
                }
            }

            //
            // If the tablet pen object exists, set it's state.
            //
            if (TabletUtil.SupportsTabletSDK && !DocumentCanvas.UsePointerApi && mRealTimeStylus != null)
            {
                // mRealTimeStylus is null when touch pans and zooms, because CreatePenPlugin does
                // not create one then.
                if (mRealTimeStylus.Enabled != pbEnable)
                {
                    // Disabling is done by recreating the stylus object with the same packet
                    // layout and plugin, rather than just turning it off.
                    if (mRealTimeStylus.Enabled)
                    {
                        //RealTimeStylus does not provide a 'Clean' way to get the Stylus being pressed to not become 'mouse clicks' in the UI
                        mRealTimeStylus.ClearStylusQueues();
                        mRealTimeStylus.Enabled = false;
                        mRealTimeStylus.Dispose();
                        mRealTimeStylus = null;

                        mRealTimeStylus = new RealTimeStylus(this.DocumentCanvas);

                        mRealTimeStylus.SetDesiredPacketDescription(new[] { Microsoft.Ink.PacketProperty.X, Microsoft.Ink.PacketProperty.Y, Microsoft.Ink.PacketProperty.NormalPressure });
                        mRealTimeStylus.AsyncPluginCollection.Add((PenStylusPlugin)mPenStylusPlugin);
                    }
                    else
                    {
                        mRealTimeStylus.Enabled = true;
                    }
                }
            }
            mPenStylusPlugin.Enabled = pbEnable;

            if (!pbEnable)
            {
                mPenStylusPlugin.Mode = APenPlugin.PenStylusModeEnu.None;
            }
        }//Init_PenPlugin

        /// <summary>
        /// Returns the current PenPlugin being used by the tabs (DocumentPage).
        /// </summary>
        public APenPlugin PenPlugin
        {
            get
            {
                if (mPenStylusPlugin == null)
                {
                    CreatePenPlugin();
                }

                return mPenStylusPlugin;
            }
        }//PenPlugin


        /// <summary>
        /// Returns true if the stylus plugin managed to be
        /// created
        /// </summary>
        public bool DoesPenPluginExist
        {
            get { return mPenStylusPlugin != null; }
        }//DoesPenPluginExist
        #endregion

        /// <summary>
        /// The inserts the blank page.
        /// </summary>
        private void InsertBlankPageCallback()
        {
			Redline.Core.DoActivate(this.mDocumentView);

			// Do nothing if no document is open
			DocumentContext docContext = this.mDocumentView.DocumentContext;
			if (docContext == null)
			{
				return;
			}

	        // Get the page number as SHOWN (i.e. 1 based)
	        int pageNumber = docContext.ActivePageIndex + 1;

            // Ends any text edit in progress before the page insert starts.
            AInteraction intr = Redline.Core.InputManager.CurrentInteraction;
            if (intr is EditText)
            {
                Redline.Core.InputManager.SetDefaultInteraction(false);
            }
            
			docContext.Document.TransactionStart( Resources.StrInsertBlankPage, DocTransRebuildEnum.TextPaginate, docContext.GetPagePosition(pageNumber) );
			try
			{
				// Get the current page size
				Page page = docContext.ActivePage;

				// Convert to inches
				float width = page.Width / DocGeomUtils.POINTS_PER_INCH;
				float height = page.Height / DocGeomUtils.POINTS_PER_INCH;

				// Insert the blank pages and refresh the UI
				DialogInsertBlankPage.ApplyInsertBankPages(docContext.Document, pageNumber, width, height, 1, (Page.PageStyleEnum)DradeZa.APreferences.Keg.DefaultPageStyle);
			}
			finally { docContext.Document.TransactionEnd(); }

	        // This fixes the move flags view not updating the layout
	        docContext.SetPage(pageNumber, true); 
			Redline.Core.RefreshDocument();

            // After refreshing, give focus back to the canvas.
            this.DocumentCanvas.Focus();
        }

        //-----------------------------------------------------------------------------------------
        #region Drag Drop
        //-----------------------------------------------------------------------------------------

        /// <summary>
        /// Drag and drop behavior
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDragOver(DragEventArgs e)
        {
            DocumentCanvas canvas = this.DocumentCanvas;
            DocumentContext context = canvas.DocumentContext;

            if (context == null)
            {
                base.OnDragOver(e);
                return;
            }

            bool isLinkValid = true;  //Is this drag the right format to even attempt a hyperlink?
            bool isLink = false;    //Are we hitting the page with a hyperlink?

            // Check dragging a link or a file
            if (e.Data.GetDataPresent("UniformResourceLocator"))
            {
                isLink = true;
                isLinkValid = false;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] files = (String[])e.Data.GetData(DataFormats.FileDrop);

                if (files != null && files.Length == 1)
                {
                    isLink = true;
                }

                // In Reader mode, a drop that contains any file which isn't a PDF is rejected.
                if (Revu.Application.Reader && files != null)
                {
                    foreach (String file in files)
                    {
                        if (Path.GetExtension(file).ToLower() != ".pdf")
                        {
                            e.Effect = DragDropEffects.None;
                            isLinkValid = false;
                            break;
                        }
                    }
                }
            }

            // Mouse over an annotation
            if (isLink)
            {
                Point pos = canvas.PointToClient(new Point(e.X, e.Y));
                
				Redline.Core.InputManager.MouseMove(canvas, new MouseEventArgs(MouseButtons.None, 0, pos.X, pos.Y, 0));
                
				AnnotationMarkup markup = Redline.Core.InputManager.MouseOverAnnotation as AnnotationMarkup;

                // Allow link drop if we're over an annotation, or have access to comment
                if (markup != null && !markup.Locked && context.Document.DocSecurityFlags.CanComment)
                {
                    mAnnotationParent = markup;

                    //if was hover on a group child
                    if (mAnnotationParent.IsGroupedChild)
                    {
                        //use the group parent
                        mAnnotationParent = mAnnotationParent.GroupParent as AnnotationMarkup;
                    }
                    e.Effect = DragDropEffects.Link;
                    return;
                }
                else if (isLinkValid)
                {
                    mAnnotationParent = null;
                    e.Effect = DragDropEffects.All;
                    return;
                }
                else
                {
                    mAnnotationParent = null;
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }

            //Default to base class
            base.OnDragOver(e);
        }

		/// <summary>
		/// Drag and drop behavior
		/// </summary>
		protected override void OnDragEnter(DragEventArgs e)
		{
			if (e.Data.GetDataPresent("UniformResourceLocator"))
			{
				e.Effect = DragDropEffects.Link;
				return;
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.All;
				return;
			}
			else
			{
				string[] formats = e.Data.GetFormats();
				if (formats != null && formats.Length == 1)
				{
					// The drag format name is a type name. It counts as a tab only when its direct
					// base class, or the base class of that one, is ADocumentTab.
					Type type = Type.GetType(formats[0]);
					bool valid = false;

					if (type != null)
					{
						Type p = type.BaseType;
						for (int i = 0; i < 2; ++i)
						{
							if (p == null)
							{
								break;
							}

							if (p == typeof(ADocumentTab))
							{
								valid = true;
								break;
							}
							p = p.BaseType;
						}
					}

					if (valid)
					{
						ADocumentTab tab = e.Data.GetData(type) as ADocumentTab;
						// Dragging a tab over its own manager's view is not a valid drop.
						if (tab.ViewManager != this)
						{
							if (!CanTabDetach(tab))
							{
								e.Effect = DragDropEffects.None;
								return;
							}

							e.Effect = DragDropEffects.Move;
							return;
						}
						else
						{
							e.Effect = DragDropEffects.None;
							return;
						}
					}
				}		
			}

			//Default to the dock container
			Revu.Application.DockContainer.OnDragEnter(this, e);
		}

        protected override void OnDragDrop(DragEventArgs e)
        {
            //hyperlink drag, not opening anything 
            if (mAnnotationParent != null)
            {
                if (e.Data.GetDataPresent("UniformResourceLocator"))
                {
                    // Resolve URL from the dropped stream
                    Stream streamURL = e.Data.GetData("UniformResourceLocator") as Stream;
                    if (streamURL != null)
                    {
                        string url = PDFUtil.StreamToString(streamURL);
                        if (!string.IsNullOrEmpty(url))
                        {
                            // Removes NUL characters from both ends of the URL read from the
                            // stream.
                            url = url.Trim( new[] { '\0' } );

                            // When the data includes the BB_DMSType format, its string value is
                            // also passed to the hyperlink call.
                            if (e.Data.GetDataPresent("BB_DMSType"))
                            {
                                string separator = e.Data.GetData("BB_DMSType") as string;
                                if (!string.IsNullOrEmpty(separator))
                                {
                                    Revu.Application.AddHyperlinkToPage(this.DocumentCanvas.DocumentContext, this.mAnnotationParent, separator, url);
                                    return;
                                }
                            }
                            else
                            {
                                Revu.Application.AddHyperlinkToPage( this.DocumentCanvas.DocumentContext, this.mAnnotationParent, url );
                                return;
                            }
                        }
                    }
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // Set URL to path of dropped file
                    String[] files = (String[])e.Data.GetData(DataFormats.FileDrop);
                    if (files != null && files.Length == 1)
                    {
                        Revu.Application.AddFileHyperlinkToPage(this.DocumentCanvas.DocumentContext, this.mAnnotationParent, files[0]);
                        return;
                    }
                }
            }                      

            string[] formats = e.Data.GetFormats();
			if (formats != null && formats.Length == 1)
			{
				Type type = Type.GetType( formats[0] );
				bool valid = false;

				if ( type != null )
				{
					Type parent = type.BaseType;
					for ( int i = 0; i < 2; i++ )
					{
						if ( parent == null )
						{
							break;
						}

						if( parent == typeof( ADocumentTab ) )
						{
							valid = true;
							break;
						}
						parent = parent.BaseType;
					}
				}
				
				if( valid )
				{
					ADocumentTab tab = e.Data.GetData(type) as ADocumentTab;
					this.InsertTab(tab, this.mTabsAll.Count ); //default is move to the end
					return;
				}
			}

            //Default to the dock container
            Revu.Application.DockContainer.OnDragDrop(this, e);
        }//OnDragDrop

        #endregion

        //-----------------------------------------------------------------------------------------
        #region Theme
        //-----------------------------------------------------------------------------------------

        /// <summary>
        /// The color scheme has changed re-update with new colors we can use
        /// </summary>
        private void OnColorUpdate_Event()
        {
            this.mContextMenuStripOpenFiles.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            this.MAT_PanelBackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            this.mPanelHoverHeader.BackColor = ColorUtil.BB_COLOR_TABLE.FrameBackground;
            UpdateListButtons();

			if (this.mFlagsEx != null)
			{
				this.mFlagsEx.UpdateColorsUsed();
			}
        }//OnColorUpdate_Event

        #endregion

        //-----------------------------------------------------------------------------------------
        #region Tab Creation
        //-----------------------------------------------------------------------------------------

        /// <summary>
        /// Returns the number of opened documents.
        /// </summary>
        public int DocumentCount
        {
            get { return this.mTabsAll.Count; }
        }//DocumentCount


        /// <summary>
        /// Helper method to create a new web tab and automatically set handlers on it.
        /// 
        /// If pMakeActive is true then the generated tab will be focused on immediately.
        /// Otherwise it will not be focused on.
        /// 
        /// Not that POST options are only used for pURL, and if pGoHome is given they are ignored.
        /// </summary>
        /// <param name="pURL">The url to go to</param>
        /// <param name="pPostData">The bytestream of data to submit to the webpage in the POST form.  May be null.</param>
        /// <param name="pContentType">The content-type header to set for the pPostData.  May be null</param>
        /// <param name="pMakeActive">True to immediately make this tab active</param>
        /// <param name="pGoHome">True to go to the user defined home web page, otherwise pURL</param>
        /// <returns>The Generated web tab</returns>
        public WebDocumentTab AddWebTab(String pURL, byte[] pPostData, String pContentType, bool pMakeActive, bool pGoHome)
        {
            WebDocumentTab webTab = new WebDocumentTab();
            webTab.SetViewManager(this);
            
            if (pGoHome)
            {
                webTab.GoHome();
            }
            else if (pPostData != null)
            {
                webTab.Navigate(pURL, pPostData, pContentType);
            }
            else
            {
                webTab.Navigate(pURL);
            }

            this.mPanelTabs.Controls.Add(webTab);
            this.mTabsAll.Add(webTab);

            if (pMakeActive)
            {
                this.ActiveTab = webTab;
            }
            else
            {
                ((ADocumentTab)webTab).UpdateTextSize();
                ((ADocumentTab)webTab).UpdateLayout();
                RefreshHeader();
            }
            return webTab;
        }//AddWebTab


        /// <summary>
        /// Helper method to create a new web tab and automatically set handlers on it.
        /// 
        /// If pMakeActive is true then the generated tab will be focused on immediately.
        /// Otherwise it will not be focused on.
        /// </summary>
        /// <param name="pURL">The url to go to</param>
        /// <param name="pMakeActive">Set false to not make it the current active tab</param>
        /// <returns>The Generated web tab</returns>
        public WebDocumentTab AddWebTab(String pURL, bool pMakeActive)
        {
            return this.AddWebTab(pURL, (byte[])null, null, pMakeActive, false);
        }//AddWebTab


        /// <summary>
        /// Helper method to create a new web tab and automatically set handlers on it.
        /// 
        /// The generated tab will immediately become active
        /// </summary>
        /// <param name="pURL">The url to go to</param>
        /// <returns>The Generated web tab</returns>
        public WebDocumentTab AddWebTab(String pURL)
        {
            return this.AddWebTab(pURL, (byte[])null, null, true, false);
        }//AddWebTab

        internal Document OnActivateRedirectIfEqual
        {
            get { return mOnActivateRedirectIfEqual; }
            set { mOnActivateRedirectIfEqual = value; }
        }//OnActivateRedirectIfEqual

        internal bool IgnoreNextFocus
        {
            get { return mIgnoreNextFocus; }
            set { mIgnoreNextFocus = value; }
        }

        /// <summary>
        /// Adds a new document tab to the document view manager.  This method does NOT include adding a new tab to the 
        /// list of open documents.  This method will create a new document tab and it will become
        /// the active document.
        /// </summary>
        /// <param name="pDocument">Reference to the document to open.</param> 
        public ADocumentTab AddDocumentTab( Document pDocument )
        {
            ADocumentTab tab = GetTab( pDocument );
            if ( tab != null )
            {
                this.ActiveTab = tab;
                return tab;
            }

            bool hasRemote = HasRemoteTab();

            //
            // Generate new tab
            ADocumentTab docTab = null;
            if (pDocument.IsPackage)
            {
                docTab = new PDFPackageTab();
                docTab.SetViewManager(this);
                (docTab as PDFPackageTab).SetDocument(pDocument);
            }
            else
            {
                docTab = new PDFDocumentTab();
                docTab.SetViewManager(this);
                (docTab as PDFDocumentTab).SetDocument(pDocument, mDocumentView.LastSetPageLayout);
            }
            mPanelTabs.Controls.Add(docTab);

            //
            // Process new document before making it active
            mTabsAll.Add(docTab);

            // This load is a little strange pop-out web viewers get
            // paired with our newly opened document from the web
            // one last time don't redirect it 
            if (!pDocument.IsRemote || !hasRemote)
            {
                if (pDocument != this.mOnActivateRedirectIfEqual)
                {
                    this.ActiveTab = docTab;
                }
                else
                {
                    docTab.Visible = false;
                    RefreshHeader();
                }
            }
            else
            {
                docTab.Visible = false;
                RefreshHeader();
            }

            this.OnActivateRedirectIfEqual = null;

            return docTab;
        }//AddDocumentTab

        /// <summary>
        /// Adds a new document tab to the document view manager.  This method does NOT include adding a new tab to the 
        /// list of open documents.  This method will create a new document tab and it will become
        /// the active document.
        /// </summary>
        /// <param name="pDocument">Reference to the document to open.</param> 
        /// <param name="pIndex">Index where to insert the tab</param> 
        public ADocumentTab InsertDocumentTab(Document pDocument, int pIndex)
        {
            ADocumentTab tab = GetTab(pDocument);
            if (tab != null)
            {
                this.ActiveTab = tab;
                InsertTab(tab, pIndex);
                return tab;
            }

            bool hasRemote = HasRemoteTab();

            //
            // Generate new tab
            ADocumentTab docTab = null;
            if (pDocument.IsPackage)
            {
                docTab = new PDFPackageTab();
                docTab.SetViewManager(this);
                (docTab as PDFPackageTab).SetDocument(pDocument);
            }
            else
            {
                docTab = new PDFDocumentTab();
                docTab.SetViewManager(this);
                (docTab as PDFDocumentTab).SetDocument(pDocument, mDocumentView.LastSetPageLayout);
            }
            mPanelTabs.Controls.Add(docTab);


            // Process new document before making it active
            this.mTabsVisible.Insert(pIndex, docTab);
            if (pIndex >= 0 && pIndex < this.mTabsVisible.Count-1)
            {
                ADocumentTab insertBeforeTab = this.mTabsVisible[pIndex + 1];
                int destIndex = this.mTabsAll.IndexOf(insertBeforeTab);

                this.mTabsAll.Insert(destIndex >= 0 ? destIndex : 0, docTab);
            }
            else
            {
                this.mTabsAll.Add(docTab);
            }


            // This load is a little strange pop-out web viewers get
            // paired with our newly opened document from the web
            // one last time don't redirect it 
            if (!pDocument.IsRemote || !hasRemote)
            {
                if (pDocument != this.mOnActivateRedirectIfEqual)
                {
                    this.ActiveTab = docTab;
                }
                else
                {
                    docTab.Visible = false;
                    RefreshHeader();
                }
            }
            else
            {
                docTab.Visible = false;
                RefreshHeader();
            }

            this.OnActivateRedirectIfEqual = null;

            return docTab;
        }//InsertDocumentTab

        /// <summary>
        /// Return true if there current are other tabs that are remote.
        /// </summary>
        /// <returns>Returns true, if any of this manager's document tabs currently are remote</returns>
        private bool HasRemoteTab()
        {
            foreach (ADocumentTab docTab in this.mTabsAll)
            {
                if (docTab is PDFDocumentTab && (docTab as PDFDocumentTab).Document.IsRemote)
                {
                    return true;
                }
            }
            return false;
        }//HasRemoteTab

        /// <summary>
        /// Get the height of the tab header panel.
        /// </summary>
        internal int TabManagerHeight
        {
            get
            {
                return this.mPanelTabs.Height;
            }
        }//TabManagerHeight

        internal Panel TabContainerPanel
        {
            get { return this.mPanelTabs; }
        }//TabContainerPanel

        /// <summary>
        /// Set to true to make this manger be hidden when not in use,
        /// and auto-animate showing it when needed
        /// </summary>
        public bool AutoHideHeader
        {
            get { return this.mAutoHideHeader; }
            set {
                if (this.mAutoHideHeader != value) 
                { 
                    this.mAutoHideHeader = value;
                    if (this.mAutoHideHeader)
                    {
                        // simply hide panelTabs and not animate anything
                        mPanelTabs.Visible = false;
                        mPanelTabs.Dock = DockStyle.None;
                        this.mPanelHoverHeader.Visible = true;
                    }
                    else
                    {
                        mPanelTabs.Visible = true;
                        mPanelTabs.Dock = DockStyle.Top;
                        mPanelHoverHeader.Visible = false;
                        RefreshHeader();
                    }
                } 
            }
        }//AutoHideHeader


        private enum AnimationHeaderStateEnum { None, Opening, Closing, Open }
        
        /// <summary>
        /// Animation tick action
        /// </summary>
        private void AnimationHeaderTimer_Elapsed(object pSender, ElapsedEventArgs e)
        {
            bool done = false;

            switch( this.mAnimationHeaderState )
            {
                case AnimationHeaderStateEnum.Opening:
                    // Runs on a thread-pool timer thread, so control updates are marshalled to the
                    // UI thread through Invoke.
                    done = this.mPanelTabs.Location.Y == 0;
                    break;
                case AnimationHeaderStateEnum.Closing:
                    done = this.mPanelTabs.Location.Y == -this.mPanelTabs.Height;
                    break;
            }

            if (done)
            {
                this.mAnimationHeaderTimer.Stop();
                this.mAnimationHeaderTimerStopwatch.Stop();

                this.mTimeMouseLastInHeader = DateTime.Now;
                switch (this.mAnimationHeaderState)
                {
                    case AnimationHeaderStateEnum.Opening:
                        this.Invoke(new Handler(this.OnAnimationHeaderOpenComplete));
                        break;
                    case AnimationHeaderStateEnum.Closing:
                        this.Invoke(new Handler(this.OnAnimationHeaderCloseComplete));
                        break;
                }
            }
            else
            {
                // animate self
                int visibleheight = (int)Math.Round(mAnimationHeaderTimerStopwatch.ElapsedMilliseconds / (float)AnimationHeaderDuration * mAnimationHeaderHeight);

                int newloc = 0;
                switch (this.mAnimationHeaderState)
                {
                    case AnimationHeaderStateEnum.Opening:
                        newloc = visibleheight - this.mAnimationHeaderHeight;
                        if (newloc > 0)
                        {
                            newloc = 0;
                        }

                        break;
                    case AnimationHeaderStateEnum.Closing:
                        newloc = -visibleheight;
                        if (newloc < -this.mPanelTabs.Height)
                        {
                            newloc = -this.mPanelTabs.Height;
                        }
                        break;

                }
                // The form may be disposed between ticks; without this check Invoke would throw.
                if( !IsDisposed )
                    this.Invoke(new HandlerInt(this.AnimationHeaderTimer_Update), new object[] { newloc });

            }//else not done, continue animating

        }//AnimationHeaderTimer_Elapsed

        /// <summary>
        /// Animation tick update
        /// </summary>
        private void AnimationHeaderTimer_Update(int pLocation)
        {
            if (this.mPanelTabs.Location.Y != pLocation)
            {
                this.mPanelTabs.SuspendLayout();
                this.mPanelTabs.Location = new Point(0, pLocation);
                this.mPanelTabs.ResumeLayout();
            }
        }//AnimationHeaderTimer_Update

        /// <summary>
        /// Start opening the hidden header when the mouse hovers over it
        /// </summary>
        private void PanelHoverHeader_MouseHover(object pSender, EventArgs e)
        {
            // Only starts from the fully hidden state, so repeated hovers during an animation or
            // while open are ignored.
            if (this.mAnimationHeaderState != AnimationHeaderStateEnum.None)
            {
                return;
            }

            try
            {
                mAnimationHeaderState = AnimationHeaderStateEnum.Opening;
                this.mAnimationHeaderHeight = this.mPanelTabs.Height;

                //
                // Init the animated opening
                mPanelTabs.Location = new Point(0, -this.mAnimationHeaderHeight);
                mPanelTabs.Width = this.Width;
                mPanelTabs.BringToFront();
                mPanelTabs.Visible = true;
                RefreshHeader();
                mAnimationHeaderTimerStopwatch.Reset();
                mAnimationHeaderTimerStopwatch.Start();

                mAnimationHeaderTimer.Start();
            }
            finally
            {
                // MouseHover is weird in a NON-frame Panel setting
                // It will incorrectly think the mouse has hovered away
                // while the panel is moving
                FormsUtil.ResetMouseHover(this.mPanelHoverHeader.Handle);
            }
        }//PanelHoverHeader_MouseHover


        /// <summary>
        /// Close panel animation of disappearing tabs 
        /// </summary>
        private void OnAnimationHeaderCloseComplete()
        {
            this.mAnimationHeaderState = AnimationHeaderStateEnum.None;

            //
            // close the panel
            this.mPanelTabs.SendToBack();
            mPanelTabs.Visible = false;
        }//OnAnimationHeaderCloseComplete

        private void OnAnimationHeaderOpenComplete()
        {
            this.mAnimationHeaderState = AnimationHeaderStateEnum.Open;

            //
            //Watch for focus loss to the panel open
            this.mHeaderTimer.Start();
        }//OnAnimationHeaderOpenComplete

        /// <summary>
        /// Animate panel tabs closing after some time
        /// </summary>
        private void HeaderTimer_Tick(object pSender, EventArgs e)
        {
            Point p = this.mPanelTabs.PointToClient(Cursor.Position);
            bool inPanel = this.mPanelTabs.Bounds.Contains(p);
            if (inPanel)
            {
                this.mTimeMouseLastInHeader = DateTime.Now;
            }
            else
            {
                TimeSpan diff = DateTime.Now - mTimeMouseLastInHeader;
                // The header starts to close once the cursor has been outside it for more than
                // AnimationHeaderClickDelay.
                if (diff.TotalMilliseconds > AnimationHeaderClickDelay)
                {
                    mHeaderTimer.Stop();

                    mAnimationHeaderState = AnimationHeaderStateEnum.Closing;

                    mAnimationHeaderTimerStopwatch.Reset();
                    this.mAnimationHeaderTimerStopwatch.Start();

                    mAnimationHeaderTimer.Start();
                }
            }
        }//HeaderTimer_Tick

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // While the header floats over the view it is not docked, so its width is kept
            // matching the control by hand.
            if (mAnimationHeaderState != AnimationHeaderStateEnum.None)
            {
                mPanelTabs.Width = this.Width;
            }
        }//OnResize

        internal void AddDocumentTab(ADocumentTab pTab)
        {
            AddDocumentTab(pTab, true);
        }//AddDocumentTab

        internal void AddDocumentTab(ADocumentTab pTab, bool pMakeActive )
        {
            if (pTab == null)
            {
                return;
            }

            // Only PDF and start panel tabs are handled here; for any other tab type toImport
            // stays null.
            ADocumentTab toImport = null;
            if (pTab is PDFDocumentTab)
            {
                PDFDocumentTab pdfTab = pTab as PDFDocumentTab;
                Document doc = pdfTab.DocumentContext.Document;
                ADocumentTab foundTab = GetTab(doc);
                if (foundTab != null)
                {
                    if (pMakeActive)
                    {
                        this.ActiveTab = foundTab;
                    }
                    return;
                }
                else
                {
                    // A PDF tab from elsewhere is not moved. A new tab is created here that shares
                    // the source's DocumentContext, and the source tab stays where it is.
                    PDFDocumentTab pdfDocTab = new PDFDocumentTab();
                    pdfDocTab.SetViewManager(this);
                    pdfDocTab.SetDocumentContext(pdfTab.DocumentContext);
                    toImport = pdfDocTab;
                }
            }
            else if(pTab is StartPanelDocumentTab)
            {
                toImport = pTab;
                toImport.SetViewManager(this);
            }

            mPanelTabs.Controls.Add(toImport);
            mTabsAll.Add(toImport);

            if (pMakeActive)
            {
                this.ActiveTab = toImport;
            }
            else
            {
                toImport.UpdateTextSize();
                toImport.UpdateLayout();
                RefreshHeader();
            }
        }

        public void InsertTab(ADocumentTab pDocumentTab, PointF pPoint)
        {
            if (pDocumentTab != null)
            {
                int index = this.FindInsertionIndex(pPoint);
                this.InsertTab(pDocumentTab, index);
            }
        }

        public int FindInsertionIndex(PointF pPoint)
        {
            int index = this.mTabsVisible.Count;

            for (int i = 0; i < this.mTabsVisible.Count; ++i)
            {
                // Determine the insert index.  For tab insertion (unlike spreadsheets) you drop the tab
                // at the location hovered by the mouse as long as it is past the middle of the hover tab.
                if (this.mTabsVisible[i].Left + this.mTabsVisible[i].Width / 2 > pPoint.X)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Inserts the tab at specified position
        /// </summary>
        /// <param name="pDocumentTab"></param>
        /// <param name="pIndex"></param>
        public void InsertTab(ADocumentTab pDocumentTab, int pIndex)
        {
            if (pDocumentTab != null)
            {
                // Is it the same manager?
                if (pDocumentTab.ViewManager == this)
                {
                    // Is the tab already visible?
                    if (this.mTabsVisible.Contains(pDocumentTab))
                    {
                        // Removing the tab first shifts every later index down by one, so a target
                        // after the old position is decremented. Example: moving index 1 to index
                        // 3 ends up at index 2 of the shortened list.
                        int oldIndex = this.mTabsVisible.IndexOf(pDocumentTab);
                        if (oldIndex < pIndex)
                        {
                            --pIndex;
                        }
                        this.mTabsVisible.Remove(pDocumentTab);

                        // Make sure invalid indices don't go past end of list
                        if (pIndex > this.mTabsVisible.Count)
                        {
                            pIndex = this.mTabsVisible.Count;
                        }

                        // slide the tab in the Visible/All list at the same display index
                        if (pIndex < this.mTabsVisible.Count)
                        {
                            ADocumentTab relocateBeforeTab = this.mTabsVisible[pIndex];
                            this.mTabsAll.Remove(pDocumentTab);
                            this.mTabsAll.Insert(this.mTabsAll.IndexOf(relocateBeforeTab), pDocumentTab);
                        }
                        else if (this.mTabsVisible.Count > 0)
                        {
                            ADocumentTab relocateAfterTab = this.mTabsVisible[this.mTabsVisible.Count - 1];
                            this.mTabsAll.Remove(pDocumentTab);
                            this.mTabsAll.Insert(this.mTabsAll.IndexOf(relocateAfterTab) + 1, pDocumentTab);
                        }
                        this.mTabsVisible.Insert(pIndex, pDocumentTab);

                        RefreshHeader();
                    }
                }
                // The tab is from another manager
                else
                {
                    // A tab coming from another manager is removed there without activation,
                    // cleanup or unsplit, so its state survives the move; it is then appended to
                    // mTabsAll here and activated.
                    ViewManager sourceManager = pDocumentTab.ViewManager;
                    sourceManager.RemoveDocumentTab(pDocumentTab, true, false, false);
                    Revu.Application.DockContainer.DocumentViewManager.SetActiveViewManager(this);

                    pDocumentTab.SetViewManager( this );
                    mPanelTabs.Controls.Add( pDocumentTab );
                    mTabsAll.Add( pDocumentTab );
                    
                    // Make sure invalid indices don't go past end of list
                    if (pIndex > this.mTabsVisible.Count)
                    {
                        pIndex = this.mTabsVisible.Count;
                    }

                    this.mTabsVisible.Insert( pIndex, pDocumentTab );
                    this.ActiveTab = pDocumentTab;
                }

            }
        }//InsertTab

        /// <summary>
        /// Remove a tab from the view without changing if it's the active document
        /// </summary>
        public void RemoveDocumentTab( Document pDocument, bool pAllowActivation = true, bool pCleanup = true, bool pUnsplitting = false )
        {
            foreach ( ADocumentTab tab in mTabsAll )
            {
                if ( tab is PDFDocumentTab )
                {
                    PDFDocumentTab ptab = tab as PDFDocumentTab;
                    if ( ptab.Document == pDocument )
                    {
                        RemoveDocumentTab( ptab, pAllowActivation, pCleanup, pUnsplitting );
                        break;
                    }
                }
                else if ( tab is PDFPackageTab )
                {
                    PDFPackageTab ptab = tab as PDFPackageTab;
                    if ( ptab.Document == pDocument )
                    {
                        RemoveDocumentTab( ptab, pAllowActivation, pCleanup, pUnsplitting );
                        break;
                    }
                }
            }
        }//RemoveDocumentTab

        public ADocumentTab GetTab( Document pDocument )
        {
            foreach ( ADocumentTab tab in mTabsAll )
            {
                if ( tab is PDFDocumentTab && (tab as PDFDocumentTab).Document == pDocument )
                {
                    return tab;
                }
                else if ( tab is PDFPackageTab && (tab as PDFPackageTab).Document == pDocument )
                {
                    return tab;
                }
            }

            return null;
        }//GetTab


        /// <summary>
        /// DocumentView Property
        /// </summary>
        public DocumentView DocumentView
        {
            get { return this.mDocumentView; }
        }//DocumentView


        /// <summary>
        /// DocumentCanvas Property
        /// </summary>
        public DocumentCanvas DocumentCanvas
        {
            get { return this.mDocumentView.DocumentCanvas; }
        }//DocumentCanvas


        /// <summary>
        /// Get the active document tab
        /// </summary>
        public ADocumentTab ActiveTab
        {
            get
            {
                return this.mActiveTab;
            }
            set
            {
                try
                {
                    // A tab not owned by this manager is ignored. Null is allowed and clears the
                    // active tab.
                    if (value != null && !this.mTabsAll.Contains(value))
                    {
                        return;
                    }

                    DocumentContext activeContext = (this.mActiveTab is PDFDocumentTab ? (this.mActiveTab as PDFDocumentTab).DocumentContext : null);
                    DocumentContext valueContext = (value is PDFDocumentTab ? (value as PDFDocumentTab).DocumentContext : null);

                    // True when either the old or the new tab carries a DocumentContext. In that
                    // case the core is notified before and after the switch; otherwise only the
                    // display is refreshed.
                    bool isSwitchingContexts = activeContext != null || valueContext != null;

                    if (this.mActiveTab != value)
                    {
                        if(isSwitchingContexts)
                            Redline.Core.DoBeforeDocumentContextSwitch(activeContext, valueContext);

                        if (this.mActiveTab != null)
                        {
                            this.mActiveTab.ProcessDeactivate();
                        }

                        this.mActiveTab = value;

                        if (this.mActiveTab != null)
                        {
                            this.mActiveTab.UpdateTextSize();
                            this.mActiveTab.UpdateLayout();
                            // Moves the tab to the end of mTabsActivated, so the last entry is
                            // always the most recently activated tab. GetRecentActivatedTab
                            // depends on this.
                            this.mTabsActivated.Remove(this.mActiveTab);
                            this.mTabsActivated.Add(this.mActiveTab);
                            this.mActiveTab.ProcessActivate();
                        }

                        //
                        // Hide the Flags View if we switch to a tab that doesn't support it.
                        //
                        this.mDocumentView.UpdateFlagsVisible(valueContext);
                        this.mFlagsHeader.OnResizeFlagsView();

                        // this will Resize() the WHOLE tab list, need to call this before
                        // changing the active document, because if the active document is changed while it is 
                        // no longer visible, this will cause the mTabsVisible indices to alter while processing the 
                        // new active doc.
                        RefreshHeader();

                        //If this tab is activated we want focus to go to the document.  However sometimes
                        //we dont want to give focus to the document, and have it stay on the main window.
                        if (!this.mIgnoreNextFocus && this.mActiveTab != null)
                        {
                            this.mActiveTab.DoFocus();
                        }

                        Revu.Application.DockContainer.DocumentViewManager.SetActiveTab(this.mActiveTab);

                        //
                        // This fixes the change DocumentContext mismatch, when switching document -> web tab
                        if (this.mMakeActiveHandler != null)
                        {
                            if (valueContext != null)
                            {
                                DocumentCanvas canvas = this.mDocumentView.DocumentCanvas;
                                canvas.UpdateDocumentContext(valueContext);   
                            }

                            mMakeActiveHandler(valueContext);
                            mMakeActiveHandler = null;
                        }
                        else if (valueContext != null)
                        {
                            DocumentCanvas canvas = this.mDocumentView.DocumentCanvas;
                            canvas.BeginRefresh();
                            canvas.UpdateDocumentContext(valueContext);

                            canvas.RefreshSize(true);
                            canvas.EndRefresh();
                        }

                        if (isSwitchingContexts)
                        {
                            Redline.Core.DoDocumentContextSwitch(valueContext);
                        }
                        else
                        {
                            Redline.Core.RefreshDisplay();   //in case the flags view changed
                        }

                        if (this.mActiveTab is PDFPackageTab)
                        {
                            Redline.Core.DoPackageDocumentSwitch((this.mActiveTab as PDFPackageTab).Document.PackageDocument);
                        }
                    }
                }
                finally
                {
                    // IgnoreNextFocus applies to one activation only. It is reset even when the
                    // setter returns early or throws.
                    this.mIgnoreNextFocus = false;
                }
            }
        }//ActiveTab

        //
        // Controls
        //

        /// <summary>
        /// Register a handler to execute when making a given document active
        /// ( Helper to bind Ribbon changes to activation after change is made )
        /// </summary>
        /// <param name="pHandler">Do this function after a document becomes active</param>
        internal void SetActivationHandler(HandlerDocumentContext pHandler)
        {
            this.mMakeActiveHandler = pHandler;
        }//SetActivationHandler

        /// <summary>
        /// Is there a become active callback handler in place?
        /// </summary>
        internal bool HasActivateHander
        {
            get { return this.mMakeActiveHandler != null; }
        }

        /// <summary>
        /// Add and control a control to the document tabs.
        /// </summary>
        /// <param name="pControl">Web browser tab with a certain type of file opened.</param>
        internal void AddControl(Control pControl)
        {
            this.SuspendLayout();
            try
            {
                Controls.Add(pControl);
                // While the header floats, the new control goes at z-order 1, below the header, so
                // it doesn't cover the animated tabs.
                if (mAnimationHeaderState != AnimationHeaderStateEnum.None)
                {
                    this.Controls.SetChildIndex(pControl, 1);
                }
                else
                {
                    pControl.BringToFront();
                }
                pControl.Dock = DockStyle.Fill;
                pControl.Visible = true;
                this.mDocumentView.Visible = false;
            }
            finally
            {
                this.ResumeLayout();
            }
        }//AddControl


        internal void RemoveControl(Control pControl)
        {
            this.SuspendLayout();
            try
            {
                mDocumentView.Location = pControl.Location;
                mDocumentView.Size = pControl.Size;
                if (mAnimationHeaderState != AnimationHeaderStateEnum.None)
                {
                    this.Controls.SetChildIndex(mDocumentView, 1);
                }
                else
                {
                    mDocumentView.BringToFront();
                }
                mDocumentView.Visible = true;
                pControl.Visible = false;

                if (this.Controls.Contains(pControl))
                {
                    this.Controls.Remove(pControl);
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }//RemoveControl

        #endregion

        //-----------------------------------------------------------------------------------------
        #region Header Management
        //-----------------------------------------------------------------------------------------
        
        /// <summary>
        /// Returns the collection of all open (activated) documents.
        /// </summary>
        internal List<ADocumentTab> TabsAll
        {
            get { return mTabsAll; }
        }//TabsAll

        /// <summary>
        /// Returns the collection of currently visible documents.
        /// </summary>
        internal List<ADocumentTab> TabsVisible
        {
            get { return mTabsVisible; }
        }//TabsVisible

        /// <summary>
        /// Returns the Header Bar/Panel Control
        /// </summary>
        internal FlagsHeader MAT_FlagsHeader
        {
            get { return mFlagsHeader; }
        }//MAT_FlagsHeader


        //
        // Methods
        //

        internal bool CanTabDetach(ADocumentTab pTab)
        {
            // Refuses to move the last tab out of the only manager. Also refuses when this manager
            // already shows the same document or already holds the tab.
            DocumentViewManager dvm = pTab.ViewManager.ViewParent as DocumentViewManager;
            if (dvm != null && dvm.GetViewManagerCount(dvm) == 1 && pTab.ViewManager.DocumentCount <= 1)
            {
                //Not even an original tab to split with 
                return false;
            }

            //
            // A document that already has a tab in this manager
            // cannot be moved here again.
            PDFDocumentTab pdfBeingMoved = pTab as PDFDocumentTab;
            if (pdfBeingMoved != null)
            {
                foreach (ADocumentTab toCheck in mTabsAll)
                {
                    PDFDocumentTab toCheckPdf = toCheck as PDFDocumentTab;
                    if (toCheckPdf != null)
                    {
                        if (pdfBeingMoved.Document == toCheckPdf.Document)
                        {
                            return false;
                        }
                    }
                }
            }

            return !mTabsAll.Contains(pTab);
        }//CanTabDetach

        internal ADocumentTab GetRecentActivatedTab()
        {
            if (this.mTabsActivated.Count > 0)
            {
                return this.mTabsActivated[this.mTabsActivated.Count - 1];
            }
            if (this.mTabsAll.Count > 0)
            {
                return this.mTabsAll[this.mTabsAll.Count - 1];
            }

            return null;
        }//GetRecentActivatedTab

        /// <summary>
        /// Removes the specified document tab.
        /// </summary>
        /// <param name="pDocumentTab">Index for referencing tab to close.</param>
        /// <param name="pAllowActivation">If true, activate the most recently active tab if pDocumentTab was the active tab.</param>
        /// <param name="pCleanup">If true, run the cleanup method of the tab being removed.</param>
        /// <param name="pUnsplitting">If true, this remove is part of an unsplit so don't pop up web viewers</param>
        internal void RemoveDocumentTab(ADocumentTab pDocumentTab, bool pAllowActivation = true, bool pCleanup = true, bool pUnsplitting = false)
        {
            //
            // Remove the control from the panel
            if (this.mTabsAll.Contains(pDocumentTab))
            {
                this.mPanelTabs.Controls.Remove(pDocumentTab);

                PDFDocumentTab docTab = pDocumentTab as PDFDocumentTab;
                if (docTab != null)
                {
                    Redline.Core.DoBeforeDocumentContextClose(docTab.DocumentContext, !pUnsplitting);
                }
                else if (pDocumentTab is PDFPackageTab)
                {
                    Redline.Core.DoBeforePackageDocumentClose((pDocumentTab as PDFPackageTab).Document.PackageDocument);
                }

                // ProcessClose runs only on the active tab, and it runs before the tab leaves the
                // lists.
                if (pDocumentTab == this.mActiveTab)
                {
                    pDocumentTab.ProcessClose();
                }

                this.mTabsAll.Remove(pDocumentTab);
                this.mTabsActivated.Remove(pDocumentTab);

                // Manage tabs list regardless of visibility
                // after removing the tab
                if (pAllowActivation)
                {
                    int all = this.mTabsAll.Count;
                    // Activate the next document
                    if (pDocumentTab == this.mActiveTab && all > 0)
                    {
                        this.ActiveTab = GetRecentActivatedTab();
                    }
                    // Close all documents
                    else if (all == 0)
                    {
                        this.mActiveTab = null;
                        RefreshHeader();
                    }
                    else
                    {
                        RefreshHeader();
                    }
                }
                else
                {
                    if (pDocumentTab == this.mActiveTab)
                    {
                        this.mActiveTab = null;
                    }
                }

                if (pCleanup)
                {
                    pDocumentTab.Cleanup();
                }

                if (docTab != null)
                {
                    Redline.Core.DoDocumentContextClosed(docTab.DocumentContext);
                }

                if (!pUnsplitting)
                {
                    Revu.Application.DockContainer.DocumentViewManager.CloseViewManagerIfEmpty(pDocumentTab);
                }
                // The tab is detached from this manager last, after cleanup and the close
                // notifications have run.
                pDocumentTab.SetViewManager(null); 
            }
        }//RemoveDocumentTab

        /// <summary>
        /// Remove all open documents.
        /// </summary>
        internal void RemoveAllDocumentTabs(bool pCleanup, bool pUnsplitting)
        {
            // Remove each document
            for (int i = this.mTabsAll.Count - 1; i >= 0; --i)
            {
                this.RemoveDocumentTab(this.mTabsAll[i], false, pCleanup, pUnsplitting);
            }
            mActiveTab = null;
            RefreshHeader();
        }//RemoveAllDocumentTabs

        /// <summary>
        /// Insert the specified document tab.  If it's the first reference of this document, simply add it
        /// </summary>
        /// <param name="pTab">Document to close and open in another viewManager</param>
        /// <param name="pMakeActive">True to set this document to the active tab</param>
        internal void InsertDocumentTab(ADocumentTab pTab, bool pMakeActive)
        {
            if (this.mTabsAll.Contains(pTab))
            {
                return;
            }


            pTab.SetViewManager(this);

            this.mPanelTabs.Controls.Add(pTab);
            this.mTabsAll.Add(pTab);

            if (pMakeActive)
            {
                this.ActiveTab = pTab;
            }
            else
            {
                RefreshHeader();
            }
        }//InsertDocumentTab

        /// <summary>
        /// Gets or sets the back color of the tab header panel.
        /// </summary>
        internal Color MAT_PanelBackColor
        {
            get { return this.mPanelTabs.BackColor; }
            set
            {
                this.mPanelTabs.BackColor = value;
                this.mButtonClose.FlatAppearance.BorderColor = mPanelTabs.BackColor;
                this.mButtonList.FlatAppearance.BorderColor = mPanelTabs.BackColor;
                this.mPanelTabs.Refresh();
            }
        }//MAT_PanelBackColor


        internal void OnTabHeaderMouseDown(object pSender, MouseEventArgs e)
        {
			// Clicking a tab that isn't active, or any tab in a manager that isn't the active one,
			// activates both the tab and the manager. Right-clicking the active tab opens the
			// menu; left-clicking it refocuses it.
			if ((this.mActiveTab == null) || (this.mActiveTab != pSender) || Revu.Application.DockContainer.DocumentViewManager.ActiveViewManager != this)
			{
				foreach (ADocumentTab tab in this.mTabsAll)
				{
					if (tab == pSender)
					{
						tab.HideToolTip();

						this.ActiveTab = tab;
						Revu.Application.DockContainer.DocumentViewManager.SetActiveViewManager(this);

						if (e.Button == MouseButtons.Right)
						{
							Revu.Application.MenuManager.ShowTabContextMenu(tab.PointToScreen(e.Location));
						}
						break;
					}
				}
			}
			else if (this.mActiveTab == pSender)
			{
				this.mActiveTab.HideToolTip();
				
				if (e.Button == MouseButtons.Right)
                {
					Revu.Application.MenuManager.ShowTabContextMenu(this.mActiveTab.PointToScreen(e.Location));
                }
                else
                {
                    this.mActiveTab.DoFocus();
                }
			}
		}//OnTabHeaderMouseDown

        internal void UpdateTabStates()
        {
            foreach (ADocumentTab tab in this.mTabsVisible)
            {
                tab.Invalidate();
            }
        }//UpdateTabStates

        internal void SuspendHeaderLayout()
        {
            ++this.mSuspendHeaderLayoutCounter;
        }

        /// <summary>
        /// The counter never goes below zero, so an extra Resume just triggers a refresh.
        /// </summary>
        internal void ResumeHeaderLayout()
        {
            if (this.mSuspendHeaderLayoutCounter > 0)
            {
                --this.mSuspendHeaderLayoutCounter;
            }

            if (this.mSuspendHeaderLayoutCounter == 0)
            {
                this.RefreshHeader();
            }
        }

        //
        // Sizes and updates the tab visible states 
        internal void RefreshHeader()
        {
            // While SuspendHeaderLayout calls are outstanding, layout is deferred; the last
            // ResumeHeaderLayout performs it.
            if (mSuspendHeaderLayoutCounter > 0)
            {
                return;
            }

            //
            // Nothing to lay out without an active tab
            if (mActiveTab == null || Revu.Application == null)
            {
                return;
            }

            //
            // Don't do any updates while minimized
            FormCustomFrame form = Revu.Application.RevuControl.FindForm() as FormCustomFrame;
            bool ignore = false;
            if (form != null)
            {
                var placement = new User32.WINDOWPLACEMENT();
                if (User32.GetWindowPlacement(form.Handle, placement))
                {
                    switch (placement.showCmd)
                    {
                        case SW_SHOWMINIMIZED:
                        case SW_MINIMIZE:
                        case SW_SHOWMINNOACTIVE:     
                            ignore = true;
                            break;
                    }

                }

            }
            if (ignore)
            {
                return;
            }

            if (!this.mPanelTabs.Visible)
            {
                return;
            }

            // Prune first any visible entries whose tab was removed from mTabsAll, so later index
            // lookups into mTabsAll never return -1 for a stale tab.
            int i;
            for (i = this.mTabsVisible.Count - 1; i >= 0; --i)
            {
                if (!this.mTabsAll.Contains(this.mTabsVisible[i]))
                {
                    this.mTabsVisible.RemoveAt(i);
                }
            }
            if (this.mTabsAll.Count == 0)
            {
                return;
            }

            // Width for the tabs is the header minus the button panel and the flags header. When
            // that is negative, leave the current layout as it is.
            int width = this.mPanelTabs.Width - this.mPanelButtons.Width - this.mFlagsHeader.Width;
            if (width < 0)
            {
                return;
            }

            // Recently added, add the newly activated tab to be visible when
            // recreating the entire collection of room available
            if (this.mTabsVisible.Count == 0)
            {
                int accuW = width;
                for (i = 0; i < this.mTabsAll.Count; ++i)
                {
                    if (this.mTabsAll[i].VisibleSize >= accuW)
                    {
                        break;
                    }

                    this.mTabsAll[i].Visible = true;
                    this.mTabsVisible.Add(this.mTabsAll[i]);
                    accuW -= this.mTabsAll[i].VisibleSize;
                }
            }

            // The active tab is always made visible, even when it pushes the list past the
            // available width; the trim loop below then makes room for it.
            if (!this.mTabsVisible.Contains(this.mActiveTab))
            {
                this.mActiveTab.Visible = true;
                this.mTabsVisible.Add(this.mActiveTab);
            }

            //
            // Decide how many tabs can fit in the header
            // remove from the end of the visible list
            bool removed = false;
            int prefWidth = 0;

            foreach (ADocumentTab tab in this.mTabsVisible)
            {
                prefWidth += tab.VisibleSize;
            }

            if (this.mTabsVisible.Count > 1)
            {
                // Drop visible tabs from the end until the preferred widths fit, skipping the
                // active tab so it always stays in the header. With only the active tab left, r
                // becomes -1 and the loop breaks even if it still overflows. With a single visible
                // tab this loop is skipped entirely.
                while (prefWidth > width)
                {
                    int r = this.mTabsVisible.Count - 1;
                    ADocumentTab tab = this.mTabsVisible[r];
                    if (tab == this.mActiveTab)
                    {
                        --r;
                        if (r < 0)
                        {
                            break;
                        }
                        tab = this.mTabsVisible[r];
                    }
                    tab.Visible = false;
                    this.mTabsVisible.RemoveAt(r);
                    prefWidth -= tab.VisibleSize;
                    removed = true;
                }
            }

            //
            // Only fill up free space on open.
            // Not on tab removal, because it is anoying 
            if (!removed)
            {
                //
                // Fill up free space  
                int spaceUnit = width - prefWidth;
                // Walks all tabs in order. A hidden tab is shown while its preferred width fits
                // the space left. After the first one that doesn't fit, every later hidden tab
                // stays hidden, so the header never skips over a tab.
                bool bhidden = false;

                for (int r = 0; r < this.mTabsAll.Count; ++r)
                {
                    // Don't touch tabs that are already visible
                    if ( this.mTabsVisible.Contains( this.mTabsAll[r] ) )
                    {
                        continue;
                    }

                    //
                    // Space is guaranteed once a tab can fit until the first tab that
                    // can't, everybody underneath it is hidden. ( a tab cannot fit )
                    if (!bhidden && this.mTabsAll[r].VisibleSize < spaceUnit)
                    {
                        this.mTabsAll[r].Visible = true;

                        //
                        //Where do you need to go in the order?
                        bool appended = true;

                        // Puts the newly shown tab into mTabsVisible at the position that keeps
                        // the same relative order as mTabsAll.
                        for (i = 0; i < this.mTabsVisible.Count; ++i)
                        {
                            int indexOf = this.mTabsAll.IndexOf(this.mTabsVisible[i]);

                            // e.g. 0, 2, (insert 1), 3
                            if (r < indexOf)
                            {
                                this.mTabsVisible.Insert(i, this.mTabsAll[r]);
                                appended = false;
                                break;
                            }
                            // e.g., 0, 1, (insert 2), 4
                            else if (i < this.mTabsVisible.Count - 1)
                            {
                                int insertAfterIndexOf = this.mTabsAll.IndexOf(this.mTabsVisible[i + 1]);
                                if (r > indexOf && r < insertAfterIndexOf)
                                {
                                    this.mTabsVisible.Insert(i + 1, this.mTabsAll[r]);
                                    appended = false;
                                    break;
                                }
                            }
                        }
                        if (appended)
                        {
                            this.mTabsVisible.Add(this.mTabsAll[r]);
                        }

                        spaceUnit -= this.mTabsAll[r].VisibleSize;
                    }
                    else
                    {
                        this.mTabsAll[r].Visible = false;
                        bhidden = true;
                    }
                }
            }//not removed

            //
            // Render from the visible list
            int maxPreferred = 0;
            int visibleWidth = 0;
            int maxWidthTotal = 0;
            foreach (ADocumentTab tab in this.mTabsVisible)
            {
                visibleWidth += tab.VisibleSize;
                maxWidthTotal += tab.FullSize;
            }
            
            if (this.mTabsVisible.Count > 0)
            {
                int remainingWidth = width - visibleWidth;
                int splitWidth = remainingWidth / this.mTabsVisible.Count;

                // Tabs that reach their maximum width before the free space is shared out
                HashSet<ADocumentTab> settingFromPreferredTabs = new HashSet<ADocumentTab>();

                // Shares the free width out evenly. A tab whose maximum is smaller than preferred
                // plus its share is pinned at its maximum and its surplus is taken from the pool,
                // which raises the share for the rest. Repeat until no new tab gets pinned.
                // Example: width 300, two tabs preferred 100 each, the first with max 120: split
                // is 50; tab one pins (170 > 120), visibleWidth goes to 220, and tab two then gets
                // 100 + 80 = 180.
                int lastnextCount = -1;
                while ( lastnextCount != settingFromPreferredTabs.Count )
                {
                    lastnextCount = settingFromPreferredTabs.Count;

                    foreach (ADocumentTab tab in this.mTabsVisible)
                    {
                        if (!settingFromPreferredTabs.Contains(tab))
                        {
                            if (tab.FullSize < (tab.VisibleSize + splitWidth))
                            {
                                visibleWidth += (tab.FullSize - tab.VisibleSize);
                                settingFromPreferredTabs.Add(tab);
                            }
                        }
                    }
                    remainingWidth = width - visibleWidth;

                    if (settingFromPreferredTabs.Count < this.mTabsVisible.Count)
                    {
                        splitWidth = remainingWidth / (this.mTabsVisible.Count - settingFromPreferredTabs.Count);
                    }
                    else
                    {
                        splitWidth = 0;// every visible tab is at its maximum width
                    }
                }


                for (i = 0; i < this.mTabsVisible.Count; ++i)
                {
                    ADocumentTab tab = this.mTabsVisible[i];
                    tab.SetHeaderIndex(i);

                    // When the header is wider than the sum of all maximum widths, every tab gets
                    // its maximum and the leftover space stays empty.
                    if (width > maxWidthTotal) //special case all visible tabs fit at their maximum width
                    {
                        tab.Resize(tab.FullSize);
                    }
                    else if (settingFromPreferredTabs.Contains(tab) )
                    {
                        tab.Resize(tab.FullSize);
                    }
                    else
                    {
                        tab.Resize(tab.VisibleSize + splitWidth);
                    }

                    if (!tab.Visible)
                    {
                        tab.Visible = true;
                    }

                    if (tab == this.mActiveTab)
                    {
                        tab.BackColor = Color.White;
                    }
                    else
                    {
                        tab.BackColor = SystemColors.Control;
                    }

                    // Each tab is placed one pixel left of where the previous one ends, so
                    // neighbouring borders overlap. Tops are set so tabs of different heights line
                    // up along the bottom of the header.
                    tab.Left = maxPreferred;
                    tab.Top = Constants.TAB_HEADER_SIZE - tab.Height;
                    maxPreferred += (tab.Width - 1);
                }
            }

            this.mPanelTabs.Refresh();
            UpdateListButtons();
        }//RefreshHeader

        static ViewManager()
        {
            ViewManager.sListArrowImage = ViewManager.GenerateImage(Resources.tab_dropdown_16x16, FormsUtil.ImageScalingSizeSmall);
            ViewManager.sListArrowGrayImage = ViewManager.GenerateImage(Resources.tab_dropdown_gray_16x16, FormsUtil.ImageScalingSizeSmall);
        }

        private static Image GenerateImage(Image pImage, Size pPreferredSize)
        {
            // An image that already has the requested size is returned as is, not copied.
            if (pImage.Size == pPreferredSize)
            {
                return pImage;
            }

            Bitmap newimage = new Bitmap(pPreferredSize.Width, pPreferredSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            
            using (Graphics g = Graphics.FromImage( newimage ))
            {
                //Start from a fully transparent background
                g.Clear(Color.Transparent);

                //Draw the image scaled to the preferred size
                g.DrawImage(pImage, 0, 0, pPreferredSize.Width, pPreferredSize.Height);
            }

            return newimage;
        }

        private void UpdateListButtons()
        {
            // The list arrow shows its active image only when some tabs are hidden.
            if (this.mTabsAll.Count != this.mTabsVisible.Count)
            {
                if (this.mButtonList.Image != sListArrowImage)
                {
                    this.mButtonList.Image = sListArrowImage;
                }
            }
            else
            {
                if (this.mButtonList.Image != sListArrowGrayImage)
                {
                    this.mButtonList.Image = sListArrowGrayImage;
                }
            }
        }//UpdateListButtons

        // Set the buttons sizes
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.mPanelTabs.Height = Constants.TAB_HEADER_SIZE;
            this.mDocumentView.Top = Constants.TAB_HEADER_SIZE;
            this.mDocumentView.Width = this.Width;
            this.mDocumentView.Height = this.Height - Constants.TAB_HEADER_SIZE;

            this.mButtonList.Size = this.mButtonList.PreferredSize;
            // Centers the buttons vertically in the header, one pixel higher.
            int top = this.mPanelTabs.Height / 2 - this.mButtonList.Height / 2 - 1;
            this.mButtonList.Top = top;

            this.mButtonClose.Size = this.mButtonClose.PreferredSize;
            this.mButtonClose.Top = top;

            this.mPanelButtons.Width = this.mButtonList.Width + this.mButtonClose.Width + 4;
            this.mPanelButtons.Left = this.Width - this.mFlagsHeader.Width - this.mPanelButtons.Margin.Right - this.mFlagsHeader.Margin.Left;
            this.mButtonList.Left = 0;
            this.mButtonClose.Left = this.mButtonList.Width;

            this.mButtonList.FlatAppearance.BorderColor = this.mPanelTabs.BackColor;
            this.mButtonClose.FlatAppearance.BorderColor = this.mPanelTabs.BackColor;
        }//OnLoad


        /// <summary>
        /// Close the active document.
        /// </summary>
        private void OnButtonCloseClick(object pSender, EventArgs e)
        {
			if (this.mActiveTab != null)
            {
                Revu.Application.DockContainer.DocumentViewManager.SetActiveViewManager(this);
				Revu.Application.DockContainer.DocumentViewManager.Close( this.mActiveTab );
            }
        }//OnButtonCloseClick


        /// <summary>
        /// Show the list of open documents.
        /// </summary>
        private void OnButtonListDropDownOpening(object pSender, EventArgs e)
        {
			Revu.Application.DockContainer.DocumentViewManager.SetActiveViewManager(this);

			mContextMenuStripOpenFiles.Items.Clear();
            List<ADocumentTab> startPanels = new List<ADocumentTab>();
            List<ADocumentTab> webPanels = new List<ADocumentTab>();
            List<ADocumentTab> pdfPanels = new List<ADocumentTab>();
            foreach (ADocumentTab tab in this.mTabsAll)
            {
                if (tab is StartPanelDocumentTab)
                {
                    startPanels.Add(tab);
                }
                else if (tab is WebDocumentTab)
                {
                    webPanels.Add(tab);
                }
                else if (tab is PDFDocumentTab)
                {
                    pdfPanels.Add(tab);
                }
                else if (tab is PDFPackageTab)
                {
                    pdfPanels.Add(tab);
                }
            }

            startPanels.Sort(new Comparison<ADocumentTab>(this.CompareTabsByName));
            webPanels.Sort(new Comparison<ADocumentTab>(this.CompareTabsByName));
            pdfPanels.Sort(new Comparison<ADocumentTab>(this.CompareTabsByName));

            if (startPanels.Count > 0)
            {
                this.AddMenuItems(startPanels);

                if (webPanels.Count > 0 || pdfPanels.Count > 0)
                {
                    this.mContextMenuStripOpenFiles.Items.Add(new ToolStripSeparator());
                }
            }
            if (webPanels.Count > 0)
            {
                this.AddMenuItems(webPanels);

                if (pdfPanels.Count > 0)
                {
                    this.mContextMenuStripOpenFiles.Items.Add(new ToolStripSeparator());
                }
            }
            if (pdfPanels.Count > 0)
            {
                this.AddMenuItems(pdfPanels);
            }

            Point held = this.mButtonList.PointToScreen( new Point( 0, this.mButtonList.Height ));
            
            //if menu is out of bounds of screen - bring it back into view
            Screen scr = Screen.FromPoint(held);
            // Pushes the menu left so its right edge stays on the same screen as the button.
            if ((this.mContextMenuStripOpenFiles.Width + held.X) > scr.Bounds.Right)
            {
                held.X = scr.Bounds.Right - this.mContextMenuStripOpenFiles.Width;
            }
            this.mContextMenuStripOpenFiles.Show(held);
        }//OnButtonListDropDownOpening


        private void AddMenuItems(List<ADocumentTab> pTabs)
        {
            foreach (ADocumentTab tab in pTabs)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = tab.Text;
                item.ToolTipText = tab.GetToolTipText();
                item.Tag = tab;

                if (tab == this.mActiveTab)
                {
                    item.Checked = true;
                }

                this.mContextMenuStripOpenFiles.Items.Add(item);
            }
        }//AddMenuItems

        private int CompareTabsByName(ADocumentTab pA, ADocumentTab pB)
        {
            return pA.Text.CompareTo(pB.Text);
        }//CompareTabsByName

        /// <summary>
        /// Relayout the tabs when the header panel is resized.
        /// </summary>
        private void OnTabHeader_Resize(object pSender, EventArgs e)
        {
            RefreshHeader();
        }//OnTabHeader_Resize


        /// <summary>
        /// Command handler for the Document List context menu.
        /// </summary>
        private void OnDocumentListContextMenuItemClick(object pSender, ToolStripItemClickedEventArgs e)
        {
            //Return if the click is invalid
            if (e == null || e.ClickedItem == null)
            {
                return;
            }

            if (e.ClickedItem.Tag is ADocumentTab)
            {
                this.ActiveTab = e.ClickedItem.Tag as ADocumentTab;
            } 
        }//OnDocumentListContextMenuItemClick

        private void OnDocumentListClosed(object pSender, ToolStripDropDownClosedEventArgs e)
        {
            mContextMenuStripOpenFiles.Items.Clear();
        }//OnDocumentListClosed


        private void OnPanel_DragOver(object pSender, DragEventArgs e)
        {
            string[] formats = e.Data.GetFormats();
            if (formats != null && formats.Length == 1)
            {
                Type type = Type.GetType(formats[0]);
                bool valid = false;

                if (type != null)
                {
                    Type p = type.BaseType;
                    for (int i = 0; i < 2; ++i)
                    {
                        if (p == null)
                        {
                            break;
                        }

                        if (p == typeof(ADocumentTab))
                        {
                            valid = true;
                            break;
                        }
                        p = p.BaseType;
                    }
                }

                if (valid)
                {
                    ADocumentTab tab = e.Data.GetData(type) as ADocumentTab;
                    if (tab.ViewManager != this && !CanTabDetach(tab))
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }

                    e.Effect = DragDropEffects.Move;
                    return;
                }
            }

            //Default
            Revu.Application.RevuControl.OnDragEnter(pSender, e);
        }

        private void OnPanel_DragDrop(object pSender, DragEventArgs e)
        {
            string[] formats = e.Data.GetFormats();
            if (formats != null && formats.Length == 1)
            {
                Type type = Type.GetType( formats[0] );
                bool valid = false;

                if ( type != null )
                {
                    Type parent = type.BaseType;
                    for ( int i = 0; i < 2; i++ )
                    {
                        if ( parent == null )
                        {
                            break;
                        }

                        if( parent == typeof( ADocumentTab ) )
                        {
                            valid = true;
                            break;
                        }
                        parent = parent.BaseType;
                    }
                }
                
                if( valid )
                {
                    ADocumentTab tab = e.Data.GetData(type) as ADocumentTab;

                    Point where = this.mPanelTabs.PointToClient(new Point(e.X, e.Y));
                    InsertTab(tab, where);
                    return;
                }
            }

            Revu.Application.RevuControl.OnDragDrop(pSender, e);
        }//OnPanel_DragDrop

        private void OnPanel_MouseDown(object pSender, MouseEventArgs e)
        {
			Revu.Application.DockContainer.DocumentViewManager.SetActiveViewManager(this);

			if (e.Button == MouseButtons.Right)
            {
                Revu.Application.MenuManager.ShowEmptyContextMenu(this.mPanelTabs.PointToScreen(e.Location));
            }
        }//OnPanel_MouseDown

        internal bool CanTabMoveRight(ADocumentTab pTab)
        {
            int index = this.mTabsVisible.IndexOf(pTab);
            if (index < 0)
            {
                return false;
            }
            // The active tab and a tab directly left of the active tab cannot move right, nor can
            // the last or a hidden tab.
            if (this.ActiveTab == pTab)
            {
                return false;
            }

            if (index == this.mTabsVisible.Count - 1)
            {
                return false;
            }
            ADocumentTab sibling = this.mTabsVisible[index + 1];
            if (this.ActiveTab == sibling)
            {
                return false;
            }
            return true;
        }//CanTabMoveRight
        #endregion

        //-----------------------------------------------------------------------------------------
        #region Menu Handlers
        //-----------------------------------------------------------------------------------------

        private void OnNewBlankClicked(object pSender, EventArgs e)
		{
            Revu.Application.NewFileBlank();
        }


        private void OnOpenWebTabClicked(object pSender, EventArgs e)
        {
            Revu.Application.NewWebTab();
        }


        private void OnNewCreateClicked(object pSender, EventArgs e)
        {
            Revu.Application.NewFileCreate(false);
        }
        
        private void OnCombinePDFsClicked(object pSender, EventArgs e)
        {
            Revu.Application.CombinePDFs();
        }
        

        private void OnOpenClicked(object pSender, EventArgs e)
		{
			Revu.Application.Open();
		}
        #endregion

        //-----------------------------------------------------------------------------------------
        #region IDragTarget Interface
        //-----------------------------------------------------------------------------------------

        public Rectangle DragScreenBounds
        {
		    get { return RectangleToScreen(this.mPanelTabs.Bounds); }
	    }//DragScreenBounds


	    public bool OnDragEnter(object pData)
        {
            ADocumentTab initalHoverTab = pData as ADocumentTab;
            if (initalHoverTab != null)
            {
                if (initalHoverTab.ViewManager != this)
                {
                    if (!CanTabDetach(initalHoverTab))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public void OnDragExit()
        {
            //kill any drag indicator
            if (mDragInsertIndex >= 0)
            {
                ADocumentTab insertTab = null;
                if (mDragInsertIndex >= 0)
                {
                    if (mDragInsertIndex < this.mTabsVisible.Count)
                    {
                        insertTab = this.mTabsVisible[mDragInsertIndex];
                    }
                    else if (this.mTabsVisible.Count > 0)
                    {
                        insertTab = this.mTabsVisible[this.mTabsVisible.Count - 1];
                    }
                }

                mDragInsertIndex = -1;

                if (insertTab != null)
                {
                    insertTab.Invalidate();
                }
            }
        }

        public bool OnDragDrop(object pData, Point pLocation)
        {
            ADocumentTab tab = pData as ADocumentTab;
            if (tab != null)
            {
                Point where = this.mPanelTabs.PointToClient( pLocation );
                InsertTab(tab, where);
                return true;
            }

            return false;
        }

        public void OnDragMove(object pData, Point pLocation)
        {
            ADocumentTab tab = pData as ADocumentTab;
            if (tab != null)
            {
                Point where = this.mPanelTabs.PointToClient(pLocation);

                int newIndex = this.FindInsertionIndex(where);
                if (newIndex != mDragInsertIndex)
                {

                    // Determine if index is invalid
                    // If it's the same as the tab dragging
                    // OR inserting directly before or after the dragging tab
                    int indexOf = this.mTabsVisible.IndexOf(tab);
                    if (indexOf >= 0)
                    {
                        // matches case e.g., 0, (dragging 1), 2,  3
                        if (newIndex >= indexOf && newIndex <= indexOf + 1)
                        {
                            newIndex = -1;
                        }
                    }

                    ADocumentTab oldInsertTab = null;
                    if (mDragInsertIndex >= 0)
                    {
                        // An index past the end marks the slot after the last tab, so the last tab
                        // is redrawn for it.
                        if (mDragInsertIndex < this.mTabsVisible.Count)
                        {
                            oldInsertTab = this.mTabsVisible[mDragInsertIndex];
                        }
                        else if (this.mTabsVisible.Count > 0)
                        {
                            oldInsertTab = this.mTabsVisible[this.mTabsVisible.Count - 1];
                        }
                    }


                    mDragInsertIndex = newIndex;

                    if (mDragInsertIndex >= 0)
                    {
                        if (mDragInsertIndex < this.mTabsVisible.Count)
                        {
                            this.mTabsVisible[mDragInsertIndex].Invalidate();
                        }
                        else if (this.mTabsVisible.Count > 0)
                        {
                            this.mTabsVisible[this.mTabsVisible.Count - 1].Invalidate();
                        }
                    }

                    if (oldInsertTab != null)
                    {
                        oldInsertTab.Invalidate();
                    }
                }


            }
        }
        public int DragInsertIndex { get { return mDragInsertIndex; } }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewManager));
            this.mPanelTabs = new System.Windows.Forms.Panel();
            this.mPanelButtons = new System.Windows.Forms.Panel();
            this.mButtonClose = new System.Windows.Forms.Button();
            this.mButtonList = new System.Windows.Forms.Button();
            this.mFlagsHeader = new Mirilix.Windows.View.FlagsHeader();
            this.mContextMenuStripOpenFiles = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mDocumentView = new Mirilix.Framework.View.DocumentView();
            this.mPanelHoverHeader = new System.Windows.Forms.Panel();
            this.mPanelTabs.SuspendLayout();
            this.mPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPanelTabs
            // 
            this.mPanelTabs.AllowDrop = true;
            this.mPanelTabs.BackColor = System.Drawing.SystemColors.ControlDark;
            this.mPanelTabs.Controls.Add(this.mPanelButtons);
            this.mPanelTabs.Controls.Add(this.mFlagsHeader);
            resources.ApplyResources(this.mPanelTabs, "panelHeader");
            this.mPanelTabs.Name = "panelHeader";
            this.mPanelTabs.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnPanel_DragDrop);
            this.mPanelTabs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnPanel_MouseDown);
            this.mPanelTabs.Resize += new System.EventHandler(this.OnTabHeader_Resize);
            this.mPanelTabs.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnPanel_DragOver);
            // 
            // mPanelButtons
            // 
            this.mPanelButtons.Controls.Add(this.mButtonClose);
            this.mPanelButtons.Controls.Add(this.mButtonList);
            resources.ApplyResources(this.mPanelButtons, "panelButtons");
            this.mPanelButtons.Name = "panelButtons";
            // 
            // mButtonClose
            // 
            resources.ApplyResources(this.mButtonClose, "buttonClose");
            this.mButtonClose.Name = "buttonClose";
            this.mButtonClose.TabStop = false;
            this.mButtonClose.Click += new System.EventHandler(this.OnButtonCloseClick);
            // 
            // mButtonList
            // 
            resources.ApplyResources(this.mButtonList, "buttonList");
            this.mButtonList.Name = "buttonList";
            this.mButtonList.TabStop = false;
            this.mButtonList.Click += new System.EventHandler(this.OnButtonListDropDownOpening);
            // 
            // mFlagsHeader
            // 
            resources.ApplyResources(this.mFlagsHeader, "flagsHeader");
            this.mFlagsHeader.Name = "flagsHeader";
            // 
            // mContextMenuStripOpenFiles
            // 
            this.mContextMenuStripOpenFiles.Name = "contextMenuStripOpenFiles";
            resources.ApplyResources(this.mContextMenuStripOpenFiles, "contextMenuStripOpenFiles");
            this.mContextMenuStripOpenFiles.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.OnDocumentListClosed);
            this.mContextMenuStripOpenFiles.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnDocumentListContextMenuItemClick);
            // 
            // mDocumentView
            // 
            resources.ApplyResources(this.mDocumentView, "documentView");
            this.mDocumentView.FlagsCollapsed = false;
            this.mDocumentView.FlagsWidth = 120;
            this.mDocumentView.HScrollBarPanelVisible = true;
            this.mDocumentView.Name = "documentView";
            // 
            // mPanelHoverHeader
            // 
            this.mPanelHoverHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.mPanelHoverHeader, "panelHeaderHover");
            this.mPanelHoverHeader.Name = "panelHeaderHover";
            // 
            // ViewManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mDocumentView);
            this.Controls.Add(this.mPanelTabs);
            this.Controls.Add(this.mPanelHoverHeader);
            this.Name = "ViewManager";
            this.mPanelTabs.ResumeLayout(false);
            this.mPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
