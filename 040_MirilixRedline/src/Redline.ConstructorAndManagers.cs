/*
 * Builds the main control: the constructor creates every helper manager, then SetRedline links
 * each one back to the control, subscribes to the document engine's events, loads preferences and
 * applies the UI brightness. Calls from the document engine can arrive on other threads and are
 * passed through EventPerform, which runs them on the control's UI thread. LoadUserSettings and
 * SaveUserSettings read and write the visibility of the menu bar, status bar and navigation bar in
 * XML, after the toolbar manager has handled its own part. A temporary document and a shared list
 * of annotations hold annotations that are being built or copied. The rest of the code switches
 * between measure modes, finds the focused child control, and works out which pages count as
 * selected in the thumbnails tab.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using DradeZa;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Support;
using Mirilix.Redline.View.Input.Add;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Support.Preferences;


namespace Mirilix.Redline
{
    public partial class Redline : UserControl, IRedlineControl
    {
        /// <summary>
        /// SetRedline subscribes this control's own mRedlineClose to this event, so raising it also
        /// runs that handler.
        /// </summary>
        public event RedlineHandler OnRedlineClosed;
        public event AnnotationMultiHandler OnAnnotationsSwitch;
        public event AnnotationHandler OnAnnotationPrimarySwitch;
        public event RedlineHandler OnAnnotationsRebuild;
        public event RedlineHandler OnDocumentPropertiesUpdate;
        public event RedlineHandler OnRedlineLoadComplete;
        public event RedlineHandler OnDrawIdleStart;
        public event RedlineHandler OnDrawIdleStop;
        public event RedlineHandler OnSuspendRefresh;
        public event RedlineHandler OnResumeRefresh;

        public static event RedlineHandlerForm OnShowFormRequest;

        /// <summary>
        /// The delegate is kept in a field so the very same instance can be removed from the static
        /// Application.ThreadException in the Disposed handler; an inline anonymous delegate could
        /// not be unsubscribed later.
        /// </summary>
        private System.Threading.ThreadExceptionEventHandler mThreadExceptionHandler;

        public Redline()
        {
            PaintCounter = 3;
            loadStartTime = DateTime.Now;
            mThis = this;
            mMultiMeasure = false;
            m_regstein = new Mirilix.Registration.RegStein();
            // The registration object is created first because its serial and version numbers are
            // written into the log header on the next lines.
            string SerialNumber = m_regstein.GetSerialNumber(PRODUCT_CODES);
            string ver = m_regstein.GetVersionNumber(PRODUCT_CODES[0]);

            PDF.Util.PDFUtil.Report.StartLog("Revu.log", DEMO_TITLE_VERSION_EXTN, ver, SerialNumber, true);

            // This subscribes to a static event; the handler is removed again when this control
            // is disposed.
            PDF.Documents.OnProcessInvoke += EventPerform;
            mDocMan_OnProcessInvoke();

            m_strAppName.Text = Properties.Resources.RevuString() + " " + Utilities.Brand.BrandManager.ProductNameShort;

            // The mouse-wheel timer starts disabled with a 250 ms interval; each tick is passed on
            // to HandleMouseWheelTimerTick.
            mMouseWheelTimer = new Timer();
            mMouseWheelTimer.Enabled = false;
            mMouseWheelTimer.Interval = 250;
            mMouseWheelTimer.Tick += delegate (object obj, EventArgs e) { HandleMouseWheelTimerTick(obj, e); };
            mMouseWheelTimerEnabled = false;

            // Application.ThreadException is static as well; the handler is removed again when
            // this control is disposed.
            mThreadExceptionHandler = delegate(object obj, System.Threading.ThreadExceptionEventArgs e) { UnhandledException(obj, e); };
            Application.ThreadException += mThreadExceptionHandler;
            // Both handlers removed here are on static events, which would otherwise keep this
            // control reachable and keep calling it after it was disposed.
            this.Disposed += delegate(object obj, EventArgs e)
            {
                PDF.Documents.OnProcessInvoke -= EventPerform;
                Application.ThreadException -= mThreadExceptionHandler;
            };

            mClosingDocOnly = false;

            mDocMan = new DradeZa.Documents();

            // The Defaults Manager
            DefaultM = new Support.Defaults.DefaultsManager();

            // The AutoComplete Manager
            AutoComplete = new Support.AutoComplete.AutoCompleteManager();

            DigitalIdManager = new Support.Security.DigitalIDManager(this);

            m_WebFavoritesManager = new Support.Web.WebFavoritesManager();

            m_JavaScriptManager = new JavaScript.JavaScriptManager(this);

            mHeaderFooterMgr = new Dialogs.PagesManagement.HeaderFooter.HeaderFooterManager();

            mdsPolicyMgr = new Dialogs.DocumentSecurity.DocSecurityPolicyManager();

            m_comparisonSettingsMgr = new Dialogs.PagesManagement.CompareDocuments.ComparisonSettingsManager();

            // The print menu item is enabled only while the registration check over PRODUCT_CODES
            // reports the product as not registered.
            mMenuToolPrint.Enabled = !m_regstein.IsRegistered(PRODUCT_CODES);

            mCurrentInteractionMode = InteractionModeEnu.PanZoom;
            mRedlineResuming = false;

            // The Page Manager
            PageMan = new Support.PageMan.PageManager(this);

            // The Redline Preference Keg and Manager
            PreferenceM = new Support.Preferences.PreferenceManager(this);
            PreferenceKeg = new Support.Preferences.PreferenceKegManager();

            // The Recents File Manager
            mRecentsFileMan = new Support.Recents.RecentFileManager(this, mnuFileRecentFiles);

            // The Tool Manager
            ToolM = new Support.Toolbar.ToolbarManager(this);

            // The Annotation Property Manager
            AnnotationPropM = new Support.Annotations.AnnotationPropertyManager(this);

            // The Redaction Code Manager
            RedactionCodeM = new DockTabs.PropertyPanels.Redaction.RedactionCodeManager(this);

            // The HatchSetMgr
            HatchSetManager = new DockTabs.PropertyPanels.Hatch.HatchSetManager(this);

            // The Annotation Tool Manager
            AnnotationToolM = new Support.Annotations.AnnotationToolbarManager(this);

            BatchAnnotationM = new Support.Annotations.BatchAnnotationManager(this);

            // The Annotation Manager
            AnnotationM = new Support.Annotations.AnnotationManager(this);

            // The Spell Checker
            Speller = new Support.SpellCheck.SpellManager(this);

            // The Comment Template Manager
            mTemplateMan = new Support.Templates.TemplateManager(this);

            mUndoMan = new Support.Undo.UndoManager();

            // The Units Manager
            UnitsMan = new Support.Units.UnitsManager(this);

            // The DialogShowAgain manager
            mDialogShowAgainManager = new Support.DialogShowAgain.DialogShowAgainManager(this);

            mViewRedGreenBlindTypes = ViewRedGreenBlindTypesEnu.None;

            // The Input Manager
            InputM = new View.Input.InputManager(this);

            // SetRedline is called with this control itself, so the dock container receives the
            // same object that every other manager is given.
            SetRedline(this);

            // Every tool strip panel, menu and strip gets the same shared renderer and color table
            // so the whole control is drawn in one theme.
            this.mToolBarTop.TopToolStripPanel.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;
            this.mToolBarTop.LeftToolStripPanel.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;
            this.mToolBarTop.RightToolStripPanel.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;
            this.mToolBarTop.BottomToolStripPanel.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;

            mMenuTop.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;
            this.mStatusStrip.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;

            this.mMenuToolContextMain.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;

            mToolY009_UnderlineBtn.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;

            mDContainer.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER;

            BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.Control;
            this.mMenuTop.ForeColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;
            this.mStatusStrip.ForeColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;
            Mirilix.Utilities.GUI.Support.ColorUtil.UpdateContextMenu(this.mMenuToolContextMain);
            this.mToolY009_UnderlineBtn.ForeColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;
            this.mDContainer.ForeColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;

            // MainMenu handle color update
            foreach (ToolStripItem menuTopItem in mMenuTop.Items)
            {
                ToolStripMenuItem tsMenuItem = menuTopItem as ToolStripMenuItem;
                if (tsMenuItem != null)
                {
                    Mirilix.Utilities.GUI.Support.ColorUtil.UpdateMenuItem(tsMenuItem);
                }
            }
        }


        /// <summary>
        /// When called off the UI thread, Control.Invoke runs the handler on the UI thread and
        /// blocks the caller until it has finished; on the UI thread the handler runs directly.
        /// </summary>
        private void EventPerform(DradeZa.Documents.Handler UIHandler)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(UIHandler);
            }
            else
            {
                UIHandler();
            }
        }



        /// <summary>
        /// The whole body is in one try block: any exception is logged and not rethrown, so every
        /// step after the failing one does not run. Each call adds all the event handlers below
        /// again, so a second call would make them fire twice.
        /// </summary>
        public void SetRedline(Redline pRedline)
        {
            try
            {
                PreferenceM.Register("Redline", this, false);

                // Create a temp document that's used for creating params
                m_pTempDocument = mDocMan.CreateTempDocument("Filename.pdf");

                // The shared list of temporary or copied annotations starts empty; getTempAnnot
                // returns null until something is added.
                mTempAnnoList = new List<DradeZa.Annotations.Annotation>();

                // the preference manager needs the defaults reg before that class is loaded.
                PreferenceM.DefaultsRegistrationMan().SetRedline(this);

                // Default Manager & Redline
                DefaultM.SetRedline(this);

                // Autocomplete Manager
                AutoComplete.SetRedline(this);

                // attach redline to the dock container
                this.mDockContainer.SetRedline(pRedline);

                mRecentsFileMan.SetRedline(this);

                mTemplateMan.SetRedline(this);

                PreferenceKeg.SetRedline(this);

                mUndoMan.SetRedline(this);

                mHeaderFooterMgr.SetRedline(this);

                mdsPolicyMgr.SetRedline(this);
                m_comparisonSettingsMgr.SetRedline(this);

                mDialogShowAgainManager.SetRedline(this);

                RedactionCodeM.SetRedline(this);

                HatchSetManager.SetRedline(this);

                m_WebFavoritesManager.SetRedline(this);

                // The password prompt passes bCancel by reference, so PromptPasswordHandle can
                // tell the document engine to cancel.
                mDocMan.OnPromptPassword += delegate(string strMessage, string strDialogTitle, ref bool bCancel) { PromptPasswordHandle(strMessage, strDialogTitle, ref bCancel); };

                mDocMan.OnFileLockedContinue += delegate(string strFilename) { return fileLockedDisplayMessage(strFilename); };

                OnRedlineClosed += new RedlineHandler(mRedlineClose);
                OnDocumentTabChange += new DocumentTabHandler(mDocumentTabChanged);

                mDocMan.OnDocDirty += delegate(PDF.Document pDoc) { mDocDirty(pDoc); };
                mDocMan.OnDocSave += delegate(PDF.Document pDoc) { mDocSave(pDoc); };
                mDocMan.OnDocSaved += delegate(PDF.Document pDoc) { mDocSaved(pDoc); };
                mDocMan.OnWarning += delegate(string strWarningMessage) { mDocWarning(strWarningMessage); };
                mDocMan.OnWarningHelp += delegate(string strWarningMessage, string strHelpReference) { mDocWarningHelp(strWarningMessage, strHelpReference); };
                mDocMan.OnError += delegate(string strErrorMessage) { mDocError(strErrorMessage); };
                mDocMan.OnErrorHelp += delegate(string strWarningMessage, string strHelpReference) { mDocErrorHelp(strWarningMessage, strHelpReference); };
                mDocMan.OnDocError += delegate(DradeZa.Document DocumentError, string strDocumentMessage) { mDocError(DocumentError, strDocumentMessage); };
                mDocMan.OnDocErrorRetry += delegate(DradeZa.Document DocumentError, string strDocumentMessage) { mDocLoadErrorRetry(DocumentError, strDocumentMessage); };
                mDocMan.OnDocWarning += delegate(DradeZa.Document DocumentWarning, string strDocumentMessage) { mDocWarning(DocumentWarning, strDocumentMessage); };
                // mDocWarningDoNotShow sets bDoNotShowAgain, which the document engine reads back
                // through the out parameter.
                mDocMan.OnWarningDoNotShowAgain += delegate(string strTypeCache, string strWarning, out bool bDoNotShowAgain) { mDocWarningDoNotShow(strTypeCache, strWarning, out bDoNotShowAgain); };
                mDocMan.OnDocMessage += delegate(DradeZa.Document Document, string strMessage) { mDocMessage(Document, strMessage); };

                // The HTML post result is handed back to the document engine through the out
                // parameter sRslt.
                mDocMan.OnSubmitHTMLPost += delegate(string sURL, string sOptions, string sParams, out string sRslt) { mDocHTMLPosts(sURL, sOptions, sParams, out sRslt); };
                mDocMan.OnSubmitEmailPost += delegate(string sMailTo, string sSubject, string sCC, string sBCC, string sBody) { mDocSubmitEmail(sMailTo, sSubject, sCC, sBCC, sBody); };

                // These subscriptions are on static events of other classes, so they are raised
                // for any instance of those classes, not only for ones owned by this control.
                DradeZa.PreferenceKeg.OnPreferencesUpdated += delegate() { mPreferencesUpdated(); };
                DropDown.ColorDropDown.OnGetColor += delegate(out Color color) { return mColorDropDown_OnGetColor(out color); };

                DropDown.ColorDropDownControl.OnCustomColorGet += delegate() { return mColoDropDownCustomColorsOnGet(); };
                DropDown.ColorDropDownControl.OnCustomColorSet += delegate(int[] customColors) { mColoDropDownCustomColorsOnSet(customColors); };


                mDocMan.OnShowRegistration += delegate(bool showDemo) { mDocMan_OnShowRegistration(showDemo); };

                // Layout is suspended while the preferences load and the brightness is applied, so
                // the control lays out once at the end instead of after each change.
                this.SuspendLayout();
                // Tell the Manager to load the preferences
                PreferenceM.Load();



                // set the alpha blending gdi or gdi+
                bool classMode = DradeZa.PreferenceKeg.UIClassicMode;
                float briteness = DradeZa.PreferenceKeg.UIBrightness;
                // Brightness is applied only when classic mode is on or the brightness differs
                // from 0 under CompareFloat; for example, classic off with brightness 0 skips the
                // call.
                if (classMode || !PDF.Util.PDFUtil.CompareFloat(0f, briteness))
                {
                    this.SetUIBrightness(classMode, briteness);
                }

                this.ResumeLayout(false);
                this.PerformLayout();
            }
            catch (Exception exception)
            {
                PDF.Util.PDFUtil.Report.Err(exception);
            }
        }


        /// <summary>
        /// Answers the color dropdown's static request by forwarding to GetColor; both the result
        /// and the out color come from there.
        /// </summary>
        private bool mColorDropDown_OnGetColor(out Color color)
        {
            return GetColor(out color);
        }

        private int[] mColoDropDownCustomColorsOnGet()
        {
            // Custom dropdown colors are stored in the preference keg, so they are the same for
            // every dropdown; the array is stored and returned as given.
            return DradeZa.PreferenceKeg.CustomColors;
        }

        private void mColoDropDownCustomColorsOnSet(int[] customColors)
        {
            DradeZa.PreferenceKeg.CustomColors = customColors;
        }

        /// <summary>
        /// A resolution below 50 restores the default base scale; otherwise both axes are scaled by
        /// resolution over 72, so 144 gives 2.0 and 96 gives about 1.33.
        /// </summary>
        private void mPreferencesUpdated()
        {
            float iResolution = DradeZa.PreferenceKeg.Resolution;

            if (iResolution < 50f)
            {
                this.BaseScaleX = c_dBaseScaleX;
                this.BaseScaleY = c_dBaseScaleY;
            }
            else
            {
                this.BaseScaleY = this.BaseScaleX = (iResolution / 72f);
                // This flag is set only in this branch; the branch for a low resolution leaves it
                // as it was.
                mResolutionScaled = true;
            }
        }


        /// <summary>
        /// pXmlNode must be the parent of the MenuBar, StatusBar and NavigationBar elements that
        /// SaveUserSettings writes. A missing section leaves that bar as it is, and a section
        /// without a Visible child makes the bar visible.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            ToolM.LoadUserSettings(pXmlNode);

            XmlNode pXmlSubNode = null;
            XmlNode rootNode = pXmlNode.SelectSingleNode("MenuBar");

            if (rootNode != null)
            {
                pXmlSubNode = rootNode.SelectSingleNode("Visible");

                // bool.Parse accepts only true or false, ignoring case and surrounding spaces, and
                // throws FormatException on anything else; an empty Visible element has no
                // FirstChild and throws NullReferenceException.
                bool newVisible = pXmlSubNode != null ? bool.Parse(pXmlSubNode.FirstChild.Value) : true;

                // The visibility is assigned only when it changes, so an unchanged setting causes
                // no layout or visibility events.
                if (this.mMenuTop.Visible != newVisible)
                {
                    this.mMenuTop.Visible = newVisible;
                }
            }

            rootNode = pXmlNode.SelectSingleNode("StatusBar");

            if (rootNode != null)
            {
                pXmlSubNode = rootNode.SelectSingleNode("Visible");

                bool newVisible = pXmlSubNode != null ? bool.Parse(pXmlSubNode.FirstChild.Value) : true;

                if (this.mStatusStrip.Visible != newVisible)
                {
                    this.mStatusStrip.Visible = newVisible;
                }
            }

            rootNode = pXmlNode.SelectSingleNode("NavigationBar");

            if (rootNode != null)
            {
                pXmlSubNode = rootNode.SelectSingleNode("Visible");

                bool newVisible = pXmlSubNode != null ? bool.Parse(pXmlSubNode.FirstChild.Value) : true;

                // Unlike the two bars above, the navigation bar is always passed to
                // NavBarSetVisible, even when its visibility has not changed.
                this.mDockContainer.DocumentManager.NavBarSetVisible(newVisible);
            }
        }

        /// <summary>
        /// The toolbar manager writes its settings first, then three elements follow, each with a
        /// Visible child holding "True" or "False" from bool.ToString, which LoadUserSettings can
        /// parse back.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            ToolM.SaveUserSettings(pXmlTextWriter);

            pXmlTextWriter.WriteStartElement("MenuBar");
            pXmlTextWriter.WriteElementString("Visible", this.mMenuTop.Visible.ToString());
            pXmlTextWriter.WriteEndElement();

            pXmlTextWriter.WriteStartElement("StatusBar");
            pXmlTextWriter.WriteElementString("Visible", this.mStatusStrip.Visible.ToString());
            pXmlTextWriter.WriteEndElement();

            pXmlTextWriter.WriteStartElement("NavigationBar");
            pXmlTextWriter.WriteElementString("Visible", this.mDockContainer.DocumentManager.PDFNavBar.Visible.ToString());
            pXmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the most deeply focused control inside this one, or this control itself when
        /// focus is elsewhere.
        /// </summary>
        internal Control GetMyControl()
        {
            Control main = this.GetFocusedControl((Control)this);
            return (main == null) ? this : main;
        }

        /// <summary>
        /// Walks down the tree of child controls that contain focus until it reaches the focused
        /// one; returns null when neither this control nor any child holds focus.
        /// </summary>
        private Control GetFocusedControl(Control control)
        {
            if (control.Focused)
            {
                return control;
            }
            foreach (Control subC in control.Controls)
            {
                if (subC.Focused)
                {
                    return subC;
                }
                else if (subC.ContainsFocus)
                {
                    // Only the first child that contains focus is searched; its result, null
                    // included, is returned without looking at later siblings.
                    return GetFocusedControl(subC);
                }
            }
            return null;
        }



        /// <summary>
        /// Every key combination with both Shift and Alt held, Ctrl+Shift+Alt included, goes to the
        /// input manager and is marked handled, so the base class never sees it; for example,
        /// Shift+Alt+M never reaches a menu shortcut.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData & Keys.Shift) == Keys.Shift && (keyData & Keys.Alt) == Keys.Alt)
            {
                InputM.KeyDown(new KeyEventArgs(keyData));
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        internal DradeZa.Document getTempDocument
        {
            get
            {
                return m_pTempDocument;
            }
        }

        internal DradeZa.Page getTempPage
        {
            get
            {
                // This assumes the temporary document from SetRedline exists and has a page;
                // otherwise the access throws.
                return m_pTempDocument.DocCatalog.Pages[0];
            }
        }

        /// <summary>
        /// The first entry of the shared annotation list, or null when the list is empty.
        /// </summary>
        internal DradeZa.Annotations.Annotation getTempAnnot
        {
            get
            {
                if (mTempAnnoList.Count > 0)
                {
                    return mTempAnnoList[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces the list's contents with the single annotation; passing null leaves the list
        /// empty.
        /// </summary>
        internal void setCopyAnnotation(DradeZa.Annotations.Annotation annotation)
        {
            mTempAnnoList.Clear();

            if (annotation != null)
            {
                mTempAnnoList.Add(annotation);
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers and the Clear calls in this class
        /// affect each other.
        /// </summary>
        internal List<DradeZa.Annotations.Annotation> getCopyAnnotations
        {
            get
            {
                return mTempAnnoList;
            }
        }
        /// <summary>
        /// The caller's list object itself becomes the shared list, so later Clear calls here empty
        /// that caller's list too.
        /// </summary>
        internal void setCopyAnnotations(List<DradeZa.Annotations.Annotation> annotations)
        {
            mTempAnnoList = annotations;
        }

        /// <summary>
        /// This is used several places, To reset the interaction mode to the default.
        /// </summary>
        private void ResetInteractionMode()
        {
            // Nothing happens when there is no active view manager.
            Mirilix.Redline.View.ViewManager viewMan = this.ActiveViewManager;
            if (viewMan != null)
            {
                Mirilix.Redline.View.Input.DefaultInteraction mouseEvent = this.InputM.GetActiveMouseEventHandler();
                // When the active mouse handler adds annotations, a new temporary annotation is
                // built and the view and input manager stop pointing at an active one; for any
                // other handler, only the shared annotation list is emptied.
                if (mouseEvent is IAddAnnotation)
                {
                    ((IAddAnnotation)mouseEvent).BuildTempAnnotation();
                    PDFDocumentTab PDFViewTab = viewMan.ActiveTab as PDFDocumentTab;
                    // The view is cleared only when the active tab is a PDF document tab; other
                    // tab kinds keep their state.
                    if (PDFViewTab != null)
                    {
                        PDFViewTab.GetPDFView().ActiveAnnotation = null;
                        this.InputM.CurrentInputAnnotation = null;
                    }
                }
                else
                {
                    mTempAnnoList.Clear();
                }
            }
        }

        internal Mirilix.Registration.RegStein getRegStein
        {
            get
            {
                return m_regstein;
            }
        }

        internal View.Input.InputManager getInputManager
        {
            get
            {
                return this.InputM;
            }
        }

        internal Support.Defaults.DefaultsManager getDefaultM
        {
            get
            {
                return DefaultM;
            }
        }

        internal Support.AutoComplete.AutoCompleteManager getAutoCompleteM
        {
            get
            {
                return this.AutoComplete;
            }
        }

        internal Support.Security.DigitalIDManager getDigitalIDManager
        {
            get
            {
                return DigitalIdManager;
            }
        }

        internal Support.Web.WebFavoritesManager getWebFavoritesManager
        {
            get
            {
                return m_WebFavoritesManager;
            }
        }
        internal JavaScript.JavaScriptManager getJavaScriptManager
        {
            get
            {
                return m_JavaScriptManager;
            }
        }
        internal Support.PageMan.PageManager getPageMan
        {
            get
            {
                return PageMan;
            }
        }

        internal Support.Preferences.PreferenceManager getPreferenceM
        {
            get
            {
                return PreferenceM;
            }
        }

        internal Support.Preferences.PreferenceKegManager getPreferenceKeg
        {
            get
            {
                return PreferenceKeg;
            }
        }
        internal Support.Recents.RecentFileManager getRecentsFileMan
        {
            get
            {
                return mRecentsFileMan;
            }
        }

        internal Support.Undo.UndoManager getUndoMan
        {
            get
            {
                return mUndoMan;
            }
        }
        internal Support.Annotations.AnnotationManager getAnnotationM
        {
            get
            {
                return AnnotationM;
            }
        }
        internal Support.SpellCheck.SpellManager getSpell
        {
            get
            {
                return Speller;
            }
        }
        internal Support.Templates.TemplateManager getTemplateMan
        {
            get
            {
                return mTemplateMan;
            }
        }

        internal Support.Annotations.AnnotationToolbarManager getAnnotationToolM
        {
            get
            {
                return AnnotationToolM;
            }
        }

        internal Support.Annotations.AnnotationPropertyManager getAnnotationPropM
        {
            get
            {
                return AnnotationPropM;
            }
        }

        internal DockTabs.PropertyPanels.Redaction.RedactionCodeManager getRedactionCodeM
        {
            get
            {
                return RedactionCodeM;
            }
        }

        internal DockTabs.PropertyPanels.Hatch.HatchSetManager getHatchSetMgr
        {
            get
            {
                return HatchSetManager;
            }
        }

        internal Support.Annotations.BatchAnnotationManager getBatchAnnotationM
        {
            get
            {
                return this.BatchAnnotationM;
            }
        }

        internal Support.Toolbar.ToolbarManager getToolM
        {
            get
            {
                return ToolM;
            }
        }

        internal Support.Units.UnitsManager getUnitsMan
        {
            get
            {
                return UnitsMan;
            }
        }

        internal Support.DialogShowAgain.DialogShowAgainManager getDSAMgr
        {
            get
            {
                return mDialogShowAgainManager;
            }
        }

        internal bool RedlineReopening
        {
            get
            {
                return mRedlineResuming;
            }
            set
            {
                mRedlineResuming = value;
            }
        }

        internal bool RedlineReusing
        {
            get
            {
                // Reuse applies either while reopening or when the Reuse preference is set.
                return mRedlineResuming || DradeZa.PreferenceKeg.Reuse;
            }
        }

        /// <summary>
        /// A tool chest tab with a custom menu turns dynamic defaults off, whatever the preference
        /// says; without one, the DynamicDefault preference decides.
        /// </summary>
        internal bool dynamicDefaults()
        {
            DockTabToolChest tcHest = this.mDockContainer.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
            if (tcHest != null && tcHest.CustomMenu != null)
            {
                return false;
            }
            else
            {
                return DradeZa.PreferenceKeg.DynamicDefault;
            }
        }

        /// <summary>
        /// Clears both the view's active annotation and its focused annotation, but only when the
        /// active tab is a PDF document tab.
        /// </summary>
        internal void ClearFocusedAnnotation()
        {
            View.ViewManager viewMan = this.ActiveViewManager;
            if (viewMan != null)
            {
                PDFDocumentTab PDFViewTab = viewMan.ActiveTab as PDFDocumentTab;
                if (PDFViewTab != null)
                {
                    PDFViewTab.GetPDFView().ActiveAnnotation = null;
                    PDFViewTab.GetPDFView().ClearFocusedAnnotation();
                }
            }
        }
        /// <summary>
        /// For any of the seven measure modes, switching to the default mode and back passes
        /// through a mode change in each direction, so the same measure mode is entered afresh; all
        /// other modes are left alone.
        /// </summary>
        internal void ClearAnnotationMeasureType()
        {
            InteractionModeEnu currentMode = mCurrentInteractionMode;
            switch (currentMode)
            {
                case InteractionModeEnu.MeasureAngle:
                case InteractionModeEnu.MeasureArea:
                case InteractionModeEnu.MeasureDiameter:
                case InteractionModeEnu.MeasureLength:
                case InteractionModeEnu.MeasurePerimeter:
                case InteractionModeEnu.MeasureVolume:
                case InteractionModeEnu.MeasureCount:
                    {
                        this.CurrentInteractionMode = this.InputM.DefaultInterractionMode;
                        this.CurrentInteractionMode = currentMode;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// The cast requires the measure dock tab to exist: a missing tab throws
        /// NullReferenceException when its measure type is read.
        /// </summary>
        internal void SetLastUsedMeasureTool()
        {
            DockTabMeasure2 measureBox = ((DockTabMeasure2)(DockContainer.FindDockTab(typeof(DockTabMeasure2))));
            this.SetMeasureMode(measureBox.CurrentMeasureType);
        }

        /// <summary>
        /// Moves to the measure type that the measure dock tab reports as next, under the same
        /// precondition that the tab exists.
        /// </summary>
        internal void CycleMeasureTool()
        {
            DockTabMeasure2 measureBox = ((DockTabMeasure2)(DockContainer.FindDockTab(typeof(DockTabMeasure2))));
            this.SetMeasureMode(measureBox.GetNextMeasureType());
        }

        /// <summary>
        /// When leaving the count mode, the active mouse handler is reset first; the shared
        /// annotation list is always emptied before the new mode is set.
        /// </summary>
        internal void SetMeasureMode(InteractionModeEnu mode)
        {
            try
            {
                if (this.mCurrentInteractionMode == InteractionModeEnu.MeasureCount)
                {
                    this.InputM.GetActiveMouseEventHandler().Reset();
                }
                mTempAnnoList.Clear();
                this.SetInteractionMode(mode);
            }
            catch (Exception)
            {
                // If measuring fails, fall back to the length measure mode.
                this.CurrentInteractionMode = InteractionModeEnu.MeasureLength;
            }
        }

        // Is Standalone Revu?
        private bool isStandAloneRevu
        {
            // True only when the control sits in a form whose title starts with
            // DEMO_TITLE_VERSION_EXTN; it is false when there is no form or when reading the title
            // throws.
            get
            {
                try
                {
                    Form form = this.FindForm();
                    if (form == null)
                    {
                        return false;
                    }

                    return form.Text.StartsWith(DEMO_TITLE_VERSION_EXTN);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reports the flag that the constructor sets to false.
        /// </summary>
        internal bool DocIsClosing()
        {
            return mClosingDocOnly;
        }

        /// <summary>
        /// The resource prefix is prepended to the address before a web tab is opened; any failure,
        /// including a missing active view manager, is logged and not rethrown.
        /// </summary>
        internal void OpenURL(string sURL)
        {
            try
            {
                string fileURL = Properties.Resources.WebStartPrefix() + sURL;

                this.ActiveViewManager.AddWebTab(fileURL);
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Returns null when there is no thumbnails tab, when the page box holds no indices, or
        /// when it holds one index equal to the active page; otherwise returns the tab's list,
        /// which may itself be null.
        /// </summary>
        internal List<int> GetSelectedPages()
        {
            // try getting the selected pages of the current document first, if in fact we are loaded and there is a current document.
            DockTabThumbnails tabThumb = this.DockContainer.FindDockTab(typeof(DockTabThumbnails)) as DockTabThumbnails;
            if (tabThumb != null)
            {
                // Do some checking to assure the "current" picked page is not the actual current page.
                // This would occur if PageMan.getSelectPageIndices() attempted to pick up a implicit current page when the actual selection differs.
                DradeZa.Page activePage = null;
                List<int> selectedIndices = tabThumb.BoxPageIndices();
                if (selectedIndices != null)
                {
                    if (selectedIndices.Count == 0) // if the pagebox is "o", don't do anything. (BugFix 3.4.0.11)
                    {
                        return null;
                    }
                    else if (selectedIndices.Count == 1)
                    {
                        // activePage starts as null, so it takes the active page whenever there is
                        // one.
                        DradeZa.Page docPage = this.ActivePage;
                        if (docPage != null && activePage == null)
                        {
                            activePage = docPage;
                        }
                        if (activePage != null)
                        {
                            // A single selection that is only the current page counts as no
                            // selection: with index 3 selected and page 3 active the result is
                            // null, while index 3 with page 5 active returns [3].
                            if (selectedIndices[0] == activePage.Index)
                            {
                                return null;
                            }
                        }
                    }
                }
                // Two or more indices are returned as they are, whatever the active page; for
                // example [2, 3] is returned unchanged.
                return selectedIndices;
            }
            else
            {
                return null;
            }
        }

        internal static void DrawDebugRectangle(string message, string comment)
        {
        }

        internal static int DrawDebugInfo(string message)
        {
            return 0;
        }

        internal static void DebugMessageOut(string message)
        {
        }

        internal static bool RedlineActiveAtExit()
        {

            return false;
        }
    }


}
