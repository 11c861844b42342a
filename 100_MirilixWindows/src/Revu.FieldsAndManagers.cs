using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.Localization;
using HeaderFooterManager = Mirilix.Core.Application.HeaderFooterManagerBase;
using Mirilix.Core.Logger;
using Mirilix.Core.Entitlement;
using Mirilix.Core.PDF;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.FeatureFlags.Core;
using Mirilix.Core.Utilities.Extensions;
using DradeZa;
using static DradeZa.Documents;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.BatchHyperlink;
using Mirilix.Windows.Dialogs.BatchSlipsheet;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.DocumentSecurity;
using Mirilix.Windows.Dialogs.OCR;
using Mirilix.Windows.Dialogs.Redaction;
using Mirilix.Windows.Dialogs.Script;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Recents;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.AutoAlignment;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.StudioURLHandlers;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tools;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.StudioTab;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.Web;
using Mirilix.Windows.Workflows;
using Mirilix.Windows.Dialogs.AcroForms.eXtreme;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.WebTab;
using _System = System;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using System.Collections.Concurrent;

using Microsoft.Ink;
using System.Collections.Immutable;
using Microsoft.Win32;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.ReduceFileSize;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Redline.Support.Preferences;
using Mirilix.Redline.DockTabs.ToolChest;
using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
using DockContainer = Mirilix.Redline.Dock.DockContainer;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using Mirilix.Redline.Support.Defaults;
using Mirilix.Redline.Support.Templates;
using Mirilix.Redline.Support.Web;

//
// Revu.cs
//
// This is the main file. This is what brings everything together under one roof.
// This is the only class in the project that is allowed know about every other class.
//

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The revu application. This is the main interface to the Mirilix PDF viewer.
    /// </summary>
    public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        #region Private Fields

        private const string KEY_OVERLAY_ALIGN_POINTS_WARNING_MSG = "OverlayAlignPointsWarningMsg";

        private const string KEY_ViewModeMsg = "KeyViewModeMsg";

        const string REDACTION = "Redaction";
        const string OCR = "OCR";
        const string BATCH_HYPERLINK = "BatchHyperlink";
        const string ACROFORMS = "Acroforms";
        const string FORMS = "Forms";
        const string SCRIPT = "Script";
        const string BOOKMARKS_MANAGER = "BookmarksManager";
        const string BATCH_SLIPSHEET = "BatchSlipSheet";

        private const int PASSWORD_RETRY_COUNT = 3;

        // Utilities
        IMainThreadInvoker m_oInvoker;

        /// <summary>
        /// Single instance of this class.
        /// </summary>
        // This creates a global pointer by default that is visable to
        // every class in the namespace. Makes development work for stuff
        // like the button classes much easier and more flexible. When
        // using this class into a exe or dll will change the visabilty
        // to public. This will allow access outside this class
        public static Revu Application;

        private static MultiRevuManager _MultiRevuManager;

        #region Managers

        #region Main Foreground Managers

        /// <summary>
        /// main form control that contains our Dock and Workspace
        /// </summary>
        private RevuControl m_oRevuControl;

        /// <summary>
        /// manager used to keep track of recent pdf files
        /// </summary>
        private RecentFilesDb m_oRecentFilesDb;

        /// <summary>
        /// provides the drag/drop support
        /// </summary>
        private DragManager m_oDragManager;

        /// <summary>
        /// manages the current set of profiles
        /// </summary>
        private ProfileManager m_oProfileManager;

        /// <summary>
        /// manages the current set of workflows
        /// </summary>
        private WorkflowManager _workflowManager;

        /// <summary>
        /// manages the state of the menu bar
        /// </summary>
        private MenuManager m_oMenuManager;

        /// <summary>
        /// manages the state of toolbars
        /// </summary>
        private ToolbarManager m_oToolbarManager;

        /// <summary>
        /// handles annotations from the standard toolbar like text, icons etc..
        /// </summary>
        private AnnotationToolbarManager m_oAnnotationToolbarManager;

        /// <summary>
        /// handles web FavoritesTab manager
        /// </summary>
        private WebFavoritesManager m_oFavoritesManager;

        /// <summary>
        /// handles recentfile tools
        /// </summary>
        private RecentFileManager m_oRecentFileManager;

        /// <summary>
        /// Generates legends for stamps
        /// </summary>
        private LegendWizard m_oLegendWizzrd;

        /// <summary>
        /// Hands the excel live link settings
        /// </summary>
        private ExcelLiveLinkManager m_oExcelLiveLinkManager;


        /// <summary>
        /// Handles reduced filesize options
        /// </summary>
        private ReduceFileSizeOptionsManager m_oReduceFileSizeOptionsManager;


        /// <summary>
        /// Handles headers and footers
        /// </summary>
        private HeaderFooterManager m_oHeaderFooterManager;

        /// <summary>
        /// Handles document security policies
        /// </summary>
        private DocSecurityPolicyManager m_oDocSecurityPolicyManager;

        /// <summary>
        /// Builds the ribbon tabs and keeps their settings
        /// </summary>
        private BarManager m_oBarManager;

        /// <summary>
        /// Keeps the user's acceptance of the licence agreement
        /// </summary>
        private EulaManager m_oEulaManager;

        /// <summary>
        /// hands the state of the annotations
        /// </summary>
        private AnnotationPropertyManager m_oAnnotationPropertyManager;

        /// <summary>
        /// manage state of annotations
        /// </summary>
        private AnnotationStateManager m_oAnnotationStateManager;

        /// <summary>
        /// handles tool sets and markup sets
        /// </summary>
        private ToolSetManager m_oToolSetManager;

        /// <summary>
        /// hathsets named and config with xml file of hathes
        /// </summary>
        private HatchSetManager m_oHatchSetManager;

        /// <summary>
        /// Line Style Managet that alow pdf's to have own line defines
        /// </summary>
        private LineSetManager m_oLineSetManager;

        /// <summary>
        /// Manages the licensing and functionality of the redaction feature
        /// </summary>
        private RedactionManager _redactionManager;

        private OCRManager _ocrManager;

        /// <summary>
        /// Handles licensing and functionality of the batch hyperlink feature
        /// </summary>
        private BatchHyperlinkManager _batchHyperlinkManager;

        /// <summary>
        /// Handles licensing and functionality of the acroforms feature
        /// </summary>
        private AcroformsManager _acroformsManager;

        /// <summary>
        /// Handles licensing and functionality of the scripting feature
        /// </summary>
        private ScriptManager _scriptManager;

        /// <summary>
        /// Handles licensing and functionality of the AI bookmarks feature
        /// </summary>
        private BookmarksManager _bookmarksManager;

        /// <summary>
        /// Handles licensing and functionality of the Batch Slipsheet feature
        /// </summary>
        private BatchSlipsheetManager _batchSlipsheetManager;

        /// <summary>
        /// Handles document comparison settings
        /// </summary>
        private ComparisonSettingsManager _comparisonSettingsManager;

        /// <summary>
        /// handles templates
        /// </summary>
        private TemplateManager m_oTemplateManager;

        /// <summary>
        /// defaults manager
        /// </summary>
        private DefaultsManager m_oDefaultsManager;

        /// <summary>
        /// clipboard move manager
        /// </summary>
        private ClipboardManager m_oClipboardManager;

        private SignatureManager m_oSignatureManager;

        private readonly IShowMessage _messageManager;

        private RoomExtractionManager _roomExtractionManager;

        /// <summary>
        /// wheel manager for pdf's
        /// </summary>
        private IWheelManager m_oWheelManager;

        /// <summary>
        /// Auto-alignment manager
        /// </summary>
        private AutoAlignmentManager _autoAlignmentManager;

        private Core.Application.Rendering.RenderServices.RenderService _renderService;

        private IMeasurementTotalsViewModel _measurementTotalsViewModel;

        private EmailMenuBuilder _emailMenuBuilder;

        #endregion

        #region Studio

        //Studio

        public StudioDashboardTabHeaderControl GetOrCreateStudioDashboardTab(StudioProjectViewModel pViewModel = null)
        {
            // Any pending interaction must be cleared first. If that is refused, no tab is found
            // or created and the caller gets null.
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return null;
            }

            // Tab lookup and creation run on the UI thread through the invoker.
            return this.GetInvoker().Invoke(() =>
            {
                var oDashboardTab = MainWorkspaceContainerControl.TryFindExistingStudioDashboardTab(pViewModel);

                // With the split-view preference off, a new dashboard tab is added to the active
                // workspace. With it on, the dashboard is split out into its own workspace.
                if (oDashboardTab == null)
                {
                    if (!APreferences.Keg.StudioOpenProjectDocsSplitView)
                    {
                        return this.ActiveWorkspaceControl.AddTab(pViewModel);
                    }

                    oDashboardTab = MainWorkspaceContainerControl.SplitOutProjectDashboard(pViewModel);
                }

                return oDashboardTab;
            });
        }

        public Task CloseStudioDashboardTab(StudioProjectViewModel pViewModel)
        {
            // This locates the workspace that holds the dashboard for this project ID. If none
            // holds it, nothing is removed. pViewModel.Project.Id must have a value or Value
            // throws.
            WorkspaceControl oWorkspace = MainWorkspaceContainerControl.FirstOrDefault(v => v.GetDashboardTabHeader(pViewModel.Project.Id.Value) != null);

            // Removal is marshalled to the workspace's UI thread. The returned task is already
            // complete, so callers should not expect to await the removal.
            oWorkspace?.Invoke(new Action(() =>
            {
                oWorkspace.RemoveTab(pViewModel);
            }));

            return Task.CompletedTask;
        }

        public void DoStudioDashboardTabActivated(StudioDashboardTabHeaderControl pTabHeader)
        {
            OnStudioDashboardTabActivated?.Invoke(pTabHeader);
        }

        public void DoStudioDashboardTabClosed(StudioDashboardTabHeaderControl pTabHeader)
        {
            OnStudioDashboardTabClosed?.Invoke(pTabHeader);
        }

        #endregion
        #endregion

        private MIP.ProtectedDocuments m_oProtectedDocuments;

        #endregion


        #region Properties

        private IAnalytics Analytics
        {
            get
            {
                return UtilitiesFactory.Worker.GetAnalytics();
            }
        }

        private IEntitlementService EntitlementService
        {
            get
            {
                return UtilitiesFactory.Worker.GetEntitlementService();
            }
        }

        public DockContainer DockContainer { get { return m_oRevuControl.DockContainer; } }
        public MainWorkspaceContainerControl MainWorkspaceContainerControl { get { return m_oRevuControl.MainWorkspaceContainerControl; } }

        /// <summary>
        /// The e-mail templates (names, templates and their management dialog), made on first use.
        /// </summary>
        public EmailTemplatesManager Instance
        {
            get { return m_oEmailTemplatesManager ?? (m_oEmailTemplatesManager = new EmailTemplatesManager()); }
        }
        private EmailTemplatesManager m_oEmailTemplatesManager;

        /// <summary>
        /// Opens a new tab at the Mirilix Web page.
        /// </summary>
        public void NewWebTab()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            // The first home page favourite, stored in its tooltip text, is the start URL. With no
            // home pages, the regional company URL is used.
            string browserStartUrl = this.m_oFavoritesManager.HomePages.FirstOrDefault()?.ToolTipText;
            this.ActiveWorkspaceControl.AddWebTab(browserStartUrl ?? CoreLoc.Regional.CompanyURL,true);
        }

        public WorkspaceControl ActiveWorkspaceControl { get => this.MainWorkspaceContainerControl.ActiveWorkspaceControl; }

        /// <summary>
        /// The Studio manager the Studio tab and its sections share.
        /// </summary>
        public StudioManager StudioManagerInstance => StudioManager.Instance;

        /// <summary>
        /// prints the file
        /// </summary>
        public override void Print()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            try
            {
                // With no active PDF document, only a Chromium web tab can print. Any other tab
                // type makes this a no-op.
                if (this.ActiveDocument == null)
                {
                    ChromiumWebTabHeaderControl oWebTabHeader = this.ActiveWorkspaceControl.ActiveTabHeader as ChromiumWebTabHeaderControl;
                    if (oWebTabHeader != null)
                        oWebTabHeader.ShowPrintDialog();
                }
                else
                    base.Print();
            }
            catch (Exception oException)
            {
                // Print failures are reported silently and are not shown to the user.
                PDFUtil.Report.ErrSilent(oException);
            }
        }

        public void CloseActiveDocument()
        {
            CloseDocument(this.ActiveWorkspaceControl.ActiveTabHeader, false);
        }

        public void CloseDocument( AWorkspaceTabHeaderControl pTabHeader, bool pbNoSave )
        {
            if (pTabHeader == null)
            {
                return;
            }

            // A PDF tab is closed through the document path so save handling applies. Other tabs
            // are closed directly, then the display is refreshed.
            if ( pTabHeader is PDFTabHeaderControl )
            {
                Document toClose = ( pTabHeader as PDFTabHeaderControl ).Document;
                CloseDocument(toClose, pbNoSave);
            }
            else
            {
                this.MainWorkspaceContainerControl.Close(pTabHeader);
                this.RefreshDisplay();
            }
        }

        #endregion

        #region ScriptSupport

        /// <summary>
        /// Check if user already has the stamp
        /// </summary>
        /// <param name="pName">Path to the preset file</param>
        /// <returns>True if Installed</returns>
        public bool IsStampInstalled(string pName)
        {
            return this.m_oAnnotationToolbarManager.IsStampInstalled(pName);
        }

        /// <summary>
        /// Import a stamp
        /// </summary>
        /// <param name="pPath">Path to the preset file</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void ImportStamp(string pPath, bool pSilent)
        {
            this.m_oAnnotationToolbarManager.ImportStamp(pPath, pSilent);
        }

        /// <summary>
        /// Import a ToolSet
        /// </summary>
        /// <param name="pPath">Path to the Toolset</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void ImportToolSet(string pPath, bool pSilent)
        {
            // This assumes the Tool Chest dock tab is registered under this exact key. If it is
            // not, or has another type, the cast yields null and Import throws.
            var pDockTab = this.DockTabs["Tool Chest"] as DockTabToolChest;
            if (File.Exists(pPath))
            {
                if (pDockTab.Import(pPath, pSilent))
                {
                    if (!pSilent)
                    {
                        DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrSuccessfullyImportedToolSet);
                        oDialog.ShowDialog(this.ParentWindow);
                    }
                }
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindToolSet);
            }
        }

        /// <summary>
        /// Import a HatchSet
        /// </summary>
        /// <param name="pPath">Path to the Toolset</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void ImportHatchSet(string pPath, bool pSilent)
        {
            if (File.Exists(pPath))
            {
                if (this.m_oHatchSetManager.ImportSet(pPath, pSilent))
                {
                    if (!pSilent)
                    {
                        DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrSuccessfullyImportedHatchSet);
                        oDialog.ShowDialog(this.ParentWindow);
                    }
                }
                // The display is refreshed even when the import fails, as long as the file exists.
                this.m_oHatchSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindHatchSet);
            }
        }

        /// <summary>
        /// Import a Line Style
        /// </summary>
        /// <param name="pPath">Path to the Toolset</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void ImportLineStyleSet(string pPath, bool pSilent)
        {
            if (File.Exists(pPath))
            {

                if (this.m_oLineSetManager.ImportSet(pPath, pSilent))
                {
                    if (!pSilent)
                    {
                        DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrSuccessfullyImportedLineStyleSet);
                        oDialog.ShowDialog(this.ParentWindow);
                    }
                }
                // The display is refreshed even when the import fails, as long as the file exists.
                this.m_oLineSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindLineStyleSet);
            }
        }

        /// <summary>
        /// Check if user already has the toolset
        /// </summary>
        /// <param name="pName">Path to the preset file</param>
        /// <returns>True if Installed</returns>
        public bool IsToolsetInstalled(string pName)
        {
            var pDockTab = this.DockTabs["Tool Chest"] as DockTabToolChest;
            return pDockTab.FindToolChestView(pName) != null;
        }

        /// <summary>
        /// Add a toolset automaticaly
        /// </summary>
        /// <param name="pPath">Path to the preset file</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void AddToolSet(string pPath, bool pSilent)
        {
            var pDockTab = this.DockTabs["Tool Chest"] as DockTabToolChest;
            if (File.Exists(pPath))
            {
                if (pDockTab.AddToolChestViewToolSet(false, pPath, false, pSilent, false, false))
                {
                    if (!pSilent)
                    {
                        DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrSuccessfullyAddedToolSet);
                        oDialog.ShowDialog(this.ParentWindow);
                    }
                }
                // Profiles are saved whenever the file exists, even if adding the tool set failed.
                this.m_oProfileManager.Save(true);
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindToolSet);
            }
        }

        /// <summary>
        /// Add a HatchSet to the PDF and Default Settings
        /// </summary>
        /// <param name="pPath">path to the hatcset xml file</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void AddHatchSet(string pPath, bool pSilent)
        {
            if (File.Exists(pPath))
            {
                // The success message appears whenever the file exists. The result of AddSet is
                // not checked.
                this.m_oHatchSetManager.AddSet(pPath, false);
                if (!pSilent)
                {
                    DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrSuccessfullyAddedHatchSet);
                    oDialog.ShowDialog(this.ParentWindow);
                }
                this.m_oHatchSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindHatchSet);
            }
        }

        /// <summary>
        /// Add a line style to the PDF and Default Settings
        /// </summary>
        /// <param name="pPath">path to the line set xml file</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void AddLineStyleSet(string pPath, bool pSilent)
        {
            if (File.Exists(pPath))
            {
                // The success message appears whenever the file exists. The result of AddSet is
                // not checked.
                this.m_oLineSetManager.AddSet(pPath, false);
                if (!pSilent)
                {
                    DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrSuccessfullyAddedLineStyleSet);
                    oDialog.ShowDialog(this.ParentWindow);
                }
                this.m_oLineSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindLineStyleSet);
            }
        }

        /// <summary>
        /// Check if user already has the profile
        /// </summary>
        /// <param name="pName">Path to the preset file</param>
        /// <returns>True if Installed</returns>
        public bool IsProfileInstalled(string pName)
        {
            // The match is exact and case-sensitive against the profile name. pName is compared as
            // a name, not as a path.
            bool bFound = false;

            foreach (ProfileItem pi in this.m_oProfileManager.Profiles)
            {
                if (pi.ProfileName == pName)
                {
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Import a Profile
        /// </summary>
        /// <param name="pPath">Path to the Profile</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void ImportProfile(string pPath, bool pSilent)
        {
            if (File.Exists(pPath))
            {
                if (this.m_oProfileManager.Import(pPath, pSilent))
                {
                    if (!pSilent)
                    {
                        DialogMessage oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Mirilix.Windows.Properties.Resources.StrSuccessfullyImportedProfile);
                        oDialog.ShowDialog(this.ParentWindow);
                    }
                }
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindProfile);
            }
        }

        /// <summary>
        /// Activate a Profile
        /// </summary>
        /// <param name="pName">Path to the Profile</param>
        /// <param name="pSilent">true for no dialogs</param>
        public void ActivateProfile(string pName, bool pSilent)
        {
            // The name is passed on without its extension. pSilent has no effect here.
            string sName = Path.GetFileNameWithoutExtension(pName);
            this.ProfileManager.ActivateProfile(sName);
        }

        /// <summary>
        /// Sets the Profile save direcory
        /// </summary>
        /// <param name="pPath">Path to the directory</param>
        ///<param name="pSilent">True for not popups, false for popups when error</param>
        public void SetProfileDirectory(string pPath, bool pSilent)
        {
            try
            {
                // A directory that does not exist leaves the profile path unchanged. Exceptions
                // from the setter are always logged, and shown only when not silent.
                if (Directory.Exists(pPath))
                {
                    this.m_oProfileManager.ProfilePath = pPath;
                }
                else if(!pSilent)
                {
                    this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindProfilePath + " " + pPath);
                }
            }
            catch (Exception ex)
            {
                var msg = string.Format(CoreLoc.Translated.StrErrorSettingProfilePath, pPath);
                PDFUtil.Report.Err(ex, msg);
                if (!pSilent)
                {
                    this.DoErrorMessage(msg);
                }
            }
        }

        //Studio 
        /// <summary>
        /// Creates a Studio session from a .studio file
        /// </summary>
        /// <param name="pStudioFile">path to studio file</param>
        public void QueueCreateStudioSessionFromXML(string pStudioFile)
        {
            //invoke method when windows comes to front
            if (!this.m_oRevuControl.IsShown)
            {
                this.m_oRevuControl.OnRevuShown += delegate
                {
                    this.GetInvoker().BeginInvoke(new Func<string, Task>(this.CreateStudioSessionFromXML), pStudioFile);
                };
                return;
            }

            this.CreateStudioSessionFromXML(pStudioFile);
        }

        private async Task CreateStudioSessionFromXML(string pStudioFile)
        {
            try
            {
                // Creating a session needs the collaboration entitlement. Without it the user gets
                // an upgrade message and the file is not read.
                if (!this.EntitlementService.IsFeatureEnabled("Collaboration.CreateProjectsSessions"))
                {
                    this.DoErrorMessage(CoreLoc.Translated.PleaseUpgradeAccessFeature);
                    return;
                }

                var studioFile = new XmlDocument();
                // With XmlResolver set to null, external entities and DTDs in the session file are
                // never resolved.
                studioFile.XmlResolver = null;
                using (StreamReader strmReader = new StreamReader(pStudioFile, Encoding.UTF8))
                {
                    var studioFileContent = strmReader.ReadToEnd();
                    studioFile.LoadXml(studioFileContent);
                }

                // The file must have a Studio root containing a Session element. If either is
                // missing this throws a null reference, which the catch below logs and reports
                // to the user.
                XmlNode root = studioFile.SelectSingleNode(@"Studio").SelectSingleNode(@"Session");

                XmlNode xmlName = root.SelectSingleNode(@"Name");
                XmlNode xmlRestrictAttendees = root.SelectSingleNode(@"RestrictAttendees");
                XmlNode xmlNotification = root.SelectSingleNode(@"Notification");

                var permissions = root.SelectSingleNode("Permissions");
                XmlNode xmlSaveAs = permissions?.SelectSingleNode(@"SaveAs");
                XmlNode xmlPrint = permissions?.SelectSingleNode(@"Print");
                XmlNode xmlMarkup = permissions?.SelectSingleNode(@"Markup");
                XmlNode xmlMarkupAlert = permissions?.SelectSingleNode(@"MarkupAlert");
                XmlNode xmlAddDoc = permissions?.SelectSingleNode(@"AddDoc");


                // Each missing element falls back to its user preference. Present elements must
                // parse as "True" or "False" ignoring case. Any other text throws and aborts
                // session creation with an error message.
                string sessionName = (xmlName == null) ? CoreLoc.Translated.StrSession : xmlName.InnerText;
                bool bLogin = (xmlRestrictAttendees == null) ? APreferences.Keg.SessionAttendeeLoginPasswordRequired : 
                    Boolean.Parse(xmlRestrictAttendees.InnerText);
                bool bEmail = (xmlNotification == null) ? APreferences.Keg.SessionEmailNotification : 
                    Boolean.Parse(xmlNotification.InnerText);
                bool bSave = (xmlSaveAs == null) ? APreferences.Keg.SessionAttendeeSave : Boolean.Parse(xmlSaveAs.InnerText);
                bool bPrint = (xmlPrint == null) ? APreferences.Keg.SessionAttendeePrint : Boolean.Parse(xmlPrint.InnerText);
                bool bMarkup = (xmlMarkup == null) ? APreferences.Keg.SessionAttendeeMarkup : Boolean.Parse(xmlMarkup.InnerText);
                bool bMarkupAlert = (xmlMarkupAlert == null) ? APreferences.Keg.SessionAttendeeMarkupAlert : 
                    Boolean.Parse(xmlMarkupAlert.InnerText);
                bool bAddDoc = (xmlAddDoc == null) ? APreferences.Keg.SessionAttendeeAddDocuments : Boolean.Parse(xmlAddDoc.InnerText);

                // Every Document child contributes its text as one entry. Duplicates are kept and
                // an empty list is allowed.
                List<string> arrOfDocs = new List<string>();
                foreach (XmlNode xmlDoc in root.SelectNodes(@"Document"))
                {
                    arrOfDocs.Add(xmlDoc.InnerText);
                }

                // If the Studio dock tab is absent or of another type, the parsed settings are
                // discarded without notice.
                var studioTab = this.DockTabs["Studio"] as DockTabStudio; //Studio
                if (studioTab != null)
                {
                    studioTab.ShowTab();
                    await studioTab.StudioPanel.CreateNewSession(sessionName, bEmail, bLogin, bSave, bPrint, bMarkup, bMarkupAlert, 
                    bAddDoc, arrOfDocs);

                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, ex.Message);
                this.DoErrorMessage(ex.Message);
            }
        }

        //Studio
        void OnAutoLoginComplete(object sender, EventArgs eventArgs)
        {
            // This replays every URL queued during auto-login on the UI thread, then clears the
            // queue and unsubscribes, so the handler runs once per login.
            foreach(var url in this.QueueStudioURLs)
            {
                // Each replay runs QueueOpenStudioURL again, which can re-queue the URL if login
                // is still busy at that moment.
                this.GetInvoker().Invoke(new Action<string>(this.QueueOpenStudioURL), url);
            }
            this.QueueStudioURLs.Clear();
            StudioManager.Instance.StudioViewModel.AutoLoginCompleted -= this.OnAutoLoginComplete;
        }

        /// <summary>
        /// Opens a Studio session in Studio tab
        /// </summary>
        /// <param name="pStudioURL">URL to Shared Session Document</param>
        public void QueueOpenStudioURL(string pStudioURL)
        {
            //invoke method when windows comes to front
            if (!this.m_oRevuControl.IsShown)
            {
                this.m_oRevuControl.OnRevuShown += delegate
                {
                    this.GetInvoker().BeginInvoke(new Action<string>(this.QueueOpenStudioURL), pStudioURL);
                };
                return;
            }

            // While auto-login is still running, the URL is parked in QueueStudioURLs and replayed
            // by OnAutoLoginComplete. The handler is attached only when AutoLoginCompleted has no
            // subscribers, so queuing several URLs subscribes once.
            if (StudioManager.Instance.StudioViewModel.IsBusy && !StudioManager.Instance.StudioViewModel.IsLoggedIn)
            {
                this.QueueStudioURLs.Add(pStudioURL);
                if (StudioManager.Instance.StudioViewModel.IsAutoLoginCompletedNull())
                {
                    StudioManager.Instance.StudioViewModel.AutoLoginCompleted += this.OnAutoLoginComplete;
                }
            }
            else
            {
                if (!this.DockTabs["Studio"].IsShown)
                {
                    this.DockTabs["Studio"].ShowTab(DockSideEnu.Right);
                }
                StudioManager.Instance.StudioViewModel.SessionViewModel.HyperlinkActive = true;
                var oStudioUrlHandler = new StudioURLHandler(pStudioURL, this._messageManager, this.DMSManager);
                // HyperlinkActive stays true only when the handler both succeeded and the user
                // cancelled. In every other outcome it is reset to false.
                if(!oStudioUrlHandler.Result || !oStudioUrlHandler.UserCancelled)
                    StudioManager.Instance.StudioViewModel.SessionViewModel.HyperlinkActive = false;

                bool bProjectIsOpen = oStudioUrlHandler.Result;
                // When a logged-in user's link did not open a project, was not cancelled and
                // points to an allowed server, the link is handed to the DMS project opener
                // instead. openResult is not used afterwards.
                if (StudioManager.Instance.StudioViewModel.IsLoggedIn && !bProjectIsOpen && !oStudioUrlHandler.UserCancelled && oStudioUrlHandler.ServerAllowed)
                {
                    DocumentOpenResultEnu openResult;
                    DMSStudioProject.Instance.OpenFile(
                        pStudioURL, 
                        APreferences.Keg.DMSProjectsCheckoutOnOpen, 
                        out openResult);
                }
            }
        }

        /// <summary>
        /// Profile a popup to join a Studio Session
        /// </summary>
        /// <param name="pSessionID"></param>
        public void QueueJoinStudioSession(string pSessionID)
        {
            //invoke method when windows comes to front
            if (!this.m_oRevuControl.IsShown)
            {
                this.m_oRevuControl.OnRevuShown += delegate
                {
                    this.GetInvoker().BeginInvoke(new Func<string, Task>(this.JoinStudioSession), pSessionID);
                };
                return;
            }

            this.JoinStudioSession(pSessionID);
        }

        private async Task JoinStudioSession(string pSessionID)
        {
            //check recent if known then use that servers url, else default
            string sServerUrl = this.GetCachedServerURL(pSessionID);

            // Server choice falls back in order: the cached server for this session, then the
            // active server from the server list if its URL is not blank, then the default Studio
            // URL preference.
            if (string.IsNullOrEmpty(sServerUrl))
            {
                //if db has values
                // use for startup
                var activeServer = StudioManager.Instance.StudioViewModel.ServerListManager.Active;
                if (activeServer != null && !string.IsNullOrWhiteSpace(activeServer.ServerUrl))
                {
                    sServerUrl = activeServer.ServerUrl;
                }
                else
                {
                    //some defaults for startup
                    sServerUrl = APreferences.Keg.DefaultStudioUrl;
                }
            }

            if (!this.DockTabs["Studio"].IsShown)
            {
                this.DockTabs["Studio"].ShowTab(DockSideEnu.Right);
            }

            if (!StudioManager.Instance.StudioViewModel.IsLoggedIn)
            {
                # pragma warning disable CS4014

                // This is deliberately not awaited (CS4014 is suppressed), so activating the
                // server may still be running when SignInOnline below starts.
                StudioManager.Instance.StudioViewModel.ServerListManager.SetActive(sServerUrl);

                # pragma warning restore CS4014
            }

            var studioTab = this.DockTabs["Studio"] as DockTabStudio; 
            if (studioTab == null)
            {
                return;
            }

            studioTab.ShowTab();
            studioTab.StudioPanel.SignInOnline();

            // If the user is still not signed in, give up without a dialog. If signed in and the
            // session exists on the current server, join it directly and skip the server-switch
            // prompt.
            if (StudioManager.Instance.StudioViewModel.IsLoggedIn)
            {
                if (await StudioManager.Instance.StudioViewModel.StudioUser.SessionExists(pSessionID))
                {
                    studioTab.StudioPanel.JoinSession(pSessionID);
                    return;
                }
            }
            else
            {
                return;
            }

            bool showSignInDialog = true;
            // Prompt to switch servers if joining a session on a different server.
            if (!string.Equals(sServerUrl, StudioManager.Instance.StudioViewModel.ActiveServer, StringComparison.CurrentCultureIgnoreCase))
            {
                var serverManager = StudioManager.Instance.StudioViewModel.ServerListManager;

                // A whitelist manager forbids servers outside its list. In that case an error is
                // shown and no switch dialog is offered.
                if (serverManager is ServerWhiteListManager
                    && serverManager.Servers.All(a => !string.Equals(sServerUrl, a.ServerUrl, StringComparison.CurrentCultureIgnoreCase)))
                {
                    this.DoErrorMessage(String.Format(CoreLoc.Translated.StrYouDoNotHavePermissionToAccessX, sServerUrl));
                    return;
                }

                // The dialog result must be Yes to switch. Any other result skips both the sign-in
                // and the join below.
                var dialog = new DialogChangeServers(sServerUrl, StudioManager.Instance.StudioViewModel.ActiveServer.ToLower(), true);

                showSignInDialog = dialog.ShowDialog() == DialogResult.Yes;
                if (showSignInDialog)
                {
                    await StudioManager.Instance.StudioViewModel.SwitchServerCommand.ExecuteAsync(sServerUrl, false);
                }
            }

            if (showSignInDialog)
            {
                // This call is not awaited, so IsLoggedIn on the next line is read before this
                // sign-in completes. The join happens only if the user was already logged in after
                // the server switch.
                studioTab?.StudioPanel.SignInOnline();
                if (StudioManager.Instance.StudioViewModel.IsLoggedIn)
                {
                    studioTab?.StudioPanel.JoinSession(pSessionID);
                }              
            }
        }

        /// <summary>
        /// Search the Local File System for a cached Server URL
        /// based on the predefined Local File System cache structure
        /// </summary>
        /// <param name="pSessionID">Session to find server url</param>
        /// <returns>Server URL if cache is found or Empty String</returns>
        private string GetCachedServerURL(string pSessionID)
        {
            var baseSessionCachePath = StudioManager.Instance.StudioViewModel.Descriptor.StudioBehaviors.SessionCacheRootPathProvider.GetBasePath();
            var serverURL = string.Empty;

            // A missing or unreadable cache root, or any other IO failure, is swallowed. The
            // method then returns whatever was found so far, or an empty string, and the caller
            // falls back to the active or default server.
            try
            {
                // Each subfolder directly under the session cache root is named after a server
                // URL, and each holds one subfolder per session ID. A server is matched when it
                // holds a folder named exactly pSessionID, compared case-sensitively.
                var serverDirectoryNames = Directory.EnumerateDirectories(baseSessionCachePath)
                .Select(dir => new DirectoryInfo(dir).Name);

                foreach(var baseName in serverDirectoryNames)
                {
                    var serverPath = Path.Combine(baseSessionCachePath, baseName);
                    if (Directory.Exists(serverPath))
                    {
                        var sessionDirs = Directory.EnumerateDirectories(serverPath).Select(dir => new DirectoryInfo(dir).Name);
                        if (sessionDirs.Any(sessionDir => sessionDir == pSessionID))
                        {
                            // There is no break, so if several servers cache the same session ID,
                            // the last one enumerated wins. Enumeration order is whatever the file
                            // system returns.
                            serverURL = baseName;
                        }
                    }
                    
                }
            }
            catch (_System.Exception){}

            // Never null. An empty string means no cached server was found.
            return serverURL;
           
        }

        #endregion
    }
}
