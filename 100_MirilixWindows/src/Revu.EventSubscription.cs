/*
 * Builds the Revu application's managers in a fixed order during initialization, then subscribes
 * handlers to document, application, login, entitlement, preference and colour-picker events
 * before handing off to OnInitialize_part2. Several lifecycle events are also forwarded to
 * EventsCore.Dispatcher through lambdas, so other listeners see the same context changes. Dialog
 * ownership is resolved through a static override that, when set, takes precedence over the main
 * control. The file also covers closing the host form and deciding whether a DMS logout may go
 * ahead by closing the documents tied to that DMS.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using HeaderFooterManager = Mirilix.Core.Application.HeaderFooterManagerBase;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.XFA;
using Mirilix.Fonts;
using Mirilix.MIP;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using SelviDex.Toolchest;
using Mirilix.Script;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.AcroForms.eXtreme;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;
using Mirilix.Windows.Dialogs.BatchHyperlink;
using Mirilix.Windows.Dialogs.BatchSlipsheet;
using Mirilix.Windows.Dialogs.OCR;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.Redaction;
using Mirilix.Windows.Dialogs.Script;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tools;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Controls;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.MarkupButtons;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.Web;
using Mirilix.XFA;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.ReduceFileSize;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Windows.Utilities.UI.DropDown;
using Mirilix.Windows.Recents;
using Mirilix.Redline.DockTabs.ToolChest;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.DocumentSecurity;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using Mirilix.Redline.Support.Defaults;
using Mirilix.Redline.Support.Templates;
using Mirilix.Redline.Support.Web;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory, IWin32Window
    {
        #region Event subscription
        /// <summary>
        /// The base initialization and interaction registration run before any manager is created.
        /// Later constructors take earlier ones as arguments, so the order matters:
        /// _emailMenuBuilder comes before the toolbar and menu managers, and m_oMenuManager and
        /// m_oToolbarManager come before the recent-file, acroforms, OCR, redaction and script
        /// managers that receive them.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            RegisterInteractions();

            m_oDragManager = new DragManager();
            m_oFavoritesManager = new WebFavoritesManager();
            _comparisonSettingsManager = new ComparisonSettingsManager();
            m_oHatchSetManager = new HatchSetManager(_messageManager, EntitlementService);
            m_oLineSetManager = new LineSetManager(_messageManager, EntitlementService);
            m_oDocSecurityPolicyManager = new DocSecurityPolicyManager(_messageManager);
            // Registers its settings, so it must exist before OnInitialize_part2 loads the
            // preferences.
            m_oEulaManager = new EulaManager();
            // When the ExcelLiveLink feature is not enabled the field is left null, so any code
            // that uses m_oExcelLiveLinkManager has to handle null.
            m_oExcelLiveLinkManager = EntitlementService.IsFeatureEnabled("ExcelLiveLink")
                ? new ExcelLiveLinkManager(this)
                : null;
            DialogServiceRegistration.Initialize();
            _measurementTotalsViewModel = new MeasurementTotalsViewModel(RevuContextModel,
                BatchAnnotationManager);
            _renderService = new RenderService();
            _emailMenuBuilder = new EmailMenuBuilder(_messageManager);
            m_oToolbarManager = new ToolbarManager(_emailMenuBuilder, InputManager, _messageManager, DMSManager);
            m_oDefaultsManager = new DefaultsManager();
            m_oSignatureManager = new SignatureManager();


            // The control is initialized with this instance only after the toolbar, defaults and
            // signature managers above have been constructed.
            m_oRevuControl.DoInitializeComponent(this);

            // Reads the security policy manager and the toolbar container of m_oRevuControl,
            // so it must follow both.
            m_oBarManager = new BarManager();

            m_oToolSetManager = new ToolSetManager(InputManager, DMSManager);
            m_oLegendWizzrd = new LegendWizard(Analytics, InputManager);

            m_oMenuManager = new MenuManager(_emailMenuBuilder, FeatureManager, InputManager);

            m_oAnnotationToolbarManager =
                new AnnotationToolbarManager(FeatureManager, MenuManager, _messageManager, EntitlementService);

            // The recent-files menu is taken from m_oMenuManager by its key, so this line has to
            // follow the MenuManager construction.
            m_oRecentFileManager = new RecentFileManager(m_oMenuManager.EmplaceMenu(MenuManager.RecentFilesMenuKey),
                _messageManager, DMSManager);

            m_oClipboardManager = new ClipboardManager(Analytics, EntitlementService, _messageManager,
                InputManager, PDFUtil.Report);
            m_oProtectedDocuments = new ProtectedDocuments(Documents);

            // The wheel manager is created only on systems where the radial controller is
            // supported; on other systems m_oWheelManager is not assigned here.
            if (CompatibilityUtil.IsRadialControllerSupported())
            {
                m_oWheelManager = new UWP.WheelManager.WheelManager();
            }
            
            // The manager receives a lambda rather than a document, so TempDocument is read each
            // time the lambda runs instead of once at construction.
            m_oHeaderFooterManager = new HeaderFooterManager(() => TempDocument);

            m_oReduceFileSizeOptionsManager = new ReduceFileSizeOptionsManager(true);
            m_oAnnotationPropertyManager = new AnnotationPropertyManager(_messageManager, InputManager);
            
            m_oTemplateManager = new TemplateManager(this);

            m_oAnnotationStateManager.Initialize();
            HighResResourceManager.Initialize(typeof(Properties.Resources), "Mirilix.Windows.Properties.Resources");
            
            // DockTabs is cast to the concrete DockTabs type for the acroforms and bookmarks
            // managers; if it were any other type the cast would throw here.
            _acroformsManager = new AcroformsManager(Redline.Core.FeatureManager, m_oToolbarManager, m_oMenuManager,
                InputManager, UnitsManager, BatchAnnotationManager, (DockTabs)Redline.Core.DockTabs, this, DMSManager);
            _batchHyperlinkManager = new BatchHyperlinkManager(Redline.Core.PreferenceManager, m_oMenuManager, _messageManager,
                InputManager, DMSManager);
            _bookmarksManager = new BookmarksManager((DockTabs)Redline.Core.DockTabs, _messageManager);
            // Each of the OCR and script managers takes DialogService from its own newly created
            // ViewModel instance.
            _ocrManager = new OCRManager(Redline.Core.FeatureManager, m_oToolbarManager, m_oMenuManager,
                new ViewModel().DialogService, _messageManager, InputManager, DMSManager);
            _redactionManager = new RedactionManager(Redline.Core.FeatureManager, m_oToolbarManager, m_oMenuManager, InputManager,
                UnitsManager, BatchAnnotationManager, _messageManager, DMSManager, EntitlementService);
            _scriptManager = new ScriptManager(Redline.Core.FeatureManager, m_oToolbarManager, m_oMenuManager,
                new ViewModel().DialogService, _messageManager, DMSManager, EntitlementService);
            _batchSlipsheetManager = new BatchSlipsheetManager(Redline.Core.FeatureManager, m_oMenuManager);

            MultiRevuManager.Initialize();

            // Any exception in preference registration, the subscriptions below or
            // OnInitialize_part2 is reported and swallowed. Subscriptions made before the failure
            // stay in place, and later ones are skipped, as is part 2.
            try
            {
                // This instance is registered with the preference manager under "Redline" before
                // any event handler is attached.
                PreferenceManager.Register("Redline", this);

                // The Documents collection is read once into a local, and every document-level
                // subscription below goes through that one reference.
                var oDocuments = Documents;
                oDocuments.OnFileLockedContinue += DocumentsOnFileLockedContinue;
                OnDocumentContextSwitch += Redline_OnDocumentContextSwitch;
                oDocuments.OnPromptPassword += DocumentsOnPromptPassword;
                oDocuments.OnDestination += DocumentsOnDestination;
                oDocuments.OnAction += DoAction;
                oDocuments.OnAnnotationDeactivate += DocumentsOnAnnotationDeactivate;
                oDocuments.OnDocOpened += m_oDocuments_OnDocOpened;
                oDocuments.OnDocClosed += m_oDocuments_OnDocClosed;
                oDocuments.OnDocDirty += m_oDocuments_OnDocDirty;
                oDocuments.OnDMSRebuild += m_oDocuments_OnDMSRebuild;
                oDocuments.OnDocSave += m_oDocuments_OnDocSave;
                oDocuments.OnDocSaved += m_oDocuments_OnDocSaved;
                oDocuments.OnWarning += m_oDocuments_OnWarning;
                oDocuments.OnWarningHelp += m_oDocuments_OnWarningHelp;
                oDocuments.OnError += m_oDocuments_OnError;
                oDocuments.OnDocError += m_oDocuments_OnDocError;
                oDocuments.OnDocErrorRetry += m_oDocuments_OnDocErrorRetry;
                oDocuments.OnDocWarning += m_oDocuments_OnDocWarning;
                oDocuments.OnWarningDoNotShowAgain += m_oDocuments_OnWarningDoNotShowAgain;
                oDocuments.OnDocMessage += m_oDocuments_OnDocMessage;
                oDocuments.OnSubmitResponse += m_oDocuments_OnFormSubmitResponse;
                oDocuments.OnSubmitHTMLPost += m_oDocuments_OnSubmitHTMLPost;
                oDocuments.OnSubmitEmailPost += m_oDocuments_OnSubmitEmailPost;
                oDocuments.OnPrintDocument += m_oDocuments_OnPrintDocument;
                oDocuments.OnFileAttachmentLaunch += m_oDocuments_OnFileAttachmentLaunch;
                oDocuments.OnFileAttachmentPDFOpen += m_oDocuments_OnFileAttachmentPDFOpen;
                oDocuments.OnFormFieldUpdate += Documents_OnFormFieldUpdate;
                oDocuments.OnSelectFile += Documents_OnSelectFile;
                oDocuments.OnShouldClearSignatures += Documents_OnShouldClearSignatures;
                oDocuments.OnSignatureCertificationFoundError += Documents_OnSignatureCertificationFoundError;
                oDocuments.OnProcessEventQueue += Documents_OnProcessEventQueue;
                oDocuments.OnXfaPrompt += Documents_OnXfaPrompt;
                // The page-set events for reverse slip sheet, batch match and overlay pages are
                // raised on this instance, not on the Documents collection.
                OnPageSetUpdate += Application_OnPageSetReverseSlipSheet;
                OnPageSetBatchMatch += Application_DoPageSetBatchMatch;
                OnPageSetOverlayPages += Application_OnPageSetOverlayPages;
                OnDocumentContextSettled += Redline_OnDocumentContextSettled;
                // OnScaleUpdated has two subscribers: this toolbar combo refresh and the
                // dispatcher forwarding further down. OnDocumentContextSettled likewise has two.
                OnScaleUpdated += m_oToolbarManager.RefreshScaleCombo;
                OnBeforeAnnotationsRebuild += Core_OnBeforeAnnotationsRebuild;
                OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
                OnResetPenPlugins += Core_OnResetPenPlugins;

                InputManager.OnBeforeInteractionModeInit += InputManager_OnBeforeInteractionModeInit;
                OnDocumentViewSwitch += Redline_OnDocumentViewSwitch;
                // These lambdas re-raise each context event on EventsCore.Dispatcher with the same
                // arguments. They are anonymous, so they cannot be removed later with -=.
                OnScaleUpdated += c => EventsCore.Dispatcher.RaiseScaleUpdated(c);
                OnBeforeDocumentContextSwitch += (c, d) => EventsCore.Dispatcher.RaiseBeforeDocumentContextSwitch(c, d);
                OnBeforeDocumentContextPageSwitch +=
                    context => EventsCore.Dispatcher.RaiseBeforeDocumentContextPageSwitch(context);
                OnDocumentContextOpened += (context, pBool) =>
                    EventsCore.Dispatcher.RaiseDocumentContextOpened(context, pBool);
                OnDocumentContextPageSwitch += context => EventsCore.Dispatcher.RaiseDocumentContextPageSwitch(context);
                OnBeforeDocumentContextClose += context =>
                    EventsCore.Dispatcher.RaiseBeforeDocumentContextClose(context);
                OnDocumentContextClosed += context => EventsCore.Dispatcher.RaiseDocumentContextClosed(context);
                OnDocumentContextSettled += context => EventsCore.Dispatcher.RaiseDocumentContextSettled(context);
                OnDocumentContextUpdate += (context, pBool) =>
                    EventsCore.Dispatcher.RaiseDocumentContextUpdate(context, pBool);

                // Login, logout and entitlement changes are handled on this instance; the logout
                // handler is attached to OnBeforeLogOut, so it runs before the logout happens.
                NamedUserTokenCache.OnLogin += NamedUserTokenCache_OnLogin;
                NamedUserTokenCache.OnBeforeLogOut += NamedUserTokenCache_OnLogOut;
                EntitlementService.EntitlementChanged += OnEntitlementChanged;
                // These are static events on the preference kegs and colour controls, so they keep
                // a reference to this instance for as long as they stay subscribed.
                WinPreferences.Keg.OnTabTruncationChanged += PreferenceKeg_OnTabTruncationChanged;
                WinPreferencesBase.Keg.OnTabletTouchPanZoomChanged += PreferenceKeg_OnTabletTouchPanZoomChanged;
                ColorDropDown.OnGetColor += ColorDropDown_OnGetColor;
                // ColorDropDownControl and BBColorPicker share the same custom-colour get and set
                // handlers, and ColorDropDown and BBColorPickerPopup share the same colour getter.
                ColorDropDownControl.OnCustomColorGet += ColorDropDownControl_OnCustomColorGet;
                ColorDropDownControl.OnCustomColorSet += ColorDropDownControl_OnCustomColorSet;
                BBColorPicker.OnCustomColorGet += ColorDropDownControl_OnCustomColorGet;
                BBColorPicker.OnCustomColorSet += ColorDropDownControl_OnCustomColorSet;
                BBColorPickerPopup.OnGetColor += ColorDropDown_OnGetColor;

                // Passing false to ResumeLayout re-enables layout logic without forcing the
                // pending layout to run immediately.
                m_oRevuControl.SuspendLayout();
                m_oRevuControl.ResumeLayout(false);
                // Part 2 runs last, after all handlers are attached, and still inside the try
                // block.
                OnInitialize_part2();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }


        /// <summary>
        /// Logs the first family name of the theme's media font; an empty family list or a missing
        /// factory throws, and that exception is reported instead of propagated.
        /// </summary>
        private void CheckResolvedThemeFont()
        {
            try
            {
                var fontName = BBTheme.Theme.FontFactory.MediaFontFamily.FamilyNames.First().ToString();
                PDFUtil.Report.Log($"Resolved Font: {fontName}");
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        #endregion
        
        #region Event handlers
        /// <summary>
        /// Closes the form that hosts MainWindow. It returns true only if the form's handle is gone
        /// afterwards, so a close that was cancelled returns false. It also returns false when no
        /// hosting form is found.
        /// </summary>
        public bool Close()
        {
            var parent = ((Control)MainWindow)?.FindForm();
            if (parent != null)
            {
                parent.Close();
                return !parent.IsHandleCreated;
            }
            return false;
        }


        #endregion

        #region Helper functions

        public IMeasurementTotalsViewModel MeasurementTotalsViewModel => _measurementTotalsViewModel;

        /// <summary>
        /// This checks m_oRevuControl directly and ignores ParentWindowOverride.
        /// </summary>
        public bool ParentWindowHasValidHandle => m_oRevuControl.IsHandleCreated;

        /// <summary>
        /// The override is static, so setting it changes the dialog owner that every caller of
        /// ParentWindow and ParentWindowStatic sees.
        /// </summary>
        public static IWin32Window ParentWindowOverride { get; set; }

        /// <summary>
        /// When ParentWindowOverride is non-null it wins; otherwise dialogs are owned by
        /// m_oRevuControl.
        /// </summary>
        public override IWin32Window ParentWindow => ParentWindowOverride ?? m_oRevuControl;

        /// <summary>
        /// Revu owns dialogs as its parent window does.
        /// </summary>
        IntPtr IWin32Window.Handle => ParentWindow.Handle;

        /// <summary>
        /// This yields null when there is no override and Application is null.
        /// </summary>
        public static IWin32Window ParentWindowStatic => ParentWindowOverride ?? Application?.ParentWindow;

        #endregion

        /// <summary>
        /// Returns false for a null DMS or one that is not logged in. It collects the open
        /// documents whose DMS document belongs to pDMS; with none found the logout is allowed
        /// straight away. Otherwise the user is asked, and the logout is allowed only after a Yes
        /// answer and approval from CheckClosingFiles. For example, two connected documents and a
        /// No answer leave both open and return false.
        /// </summary>
        bool ADMS_CanLogout(ADMS pDMS)
        {
            if (pDMS == null || pDMS.DMSState != DMSState.loggedIn)
                return false;

            List<Document> oConnectedDocuments = new List<Document>();

            foreach (Document oOpenDoc in Documents)
                if( oOpenDoc.DMSDocument != null )
                    if ((oOpenDoc.DMSDocument as ADMSDocument).DMS == pDMS)
                        oConnectedDocuments.Add(oOpenDoc);

            if (oConnectedDocuments.Count > 0)
            {
                DialogQuestion oLogoutQuestion = new DialogQuestion();
                // The message is built from the DMS config's text and its second sub-item, so the
                // config needs at least two sub-items.
                string sMessage = string.Format(CoreLoc.Translated.StrCloseAllDocumentsDMS, pDMS.DMSConfig.Text, pDMS.DMSConfig.SubItems[1].Text); 
                oLogoutQuestion.SetupQuestion(CoreLoc.Translated.StrDMSLogout, sMessage, DialogQuestion.DialogQuestionEnum.Yes_No);
                if (oLogoutQuestion.ShowDialog(ParentWindow) == DialogResult.Yes)
                {
                    // The connected documents are closed only if CheckClosingFiles accepts the
                    // whole list; otherwise the method falls through to return false.
                    if (true == CheckClosingFiles(false, oConnectedDocuments))
                    {
                        // Closing from the separately collected list avoids changing the Documents
                        // collection while it is being enumerated. Each document is closed through
                        // its own Documents owner.
                        foreach (var oDoc in oConnectedDocuments)
                            oDoc.Documents.Close(oDoc);

                        return true;
                    }
                }
            }
            else
            { return true; }

            return false;
        }

    }
}
