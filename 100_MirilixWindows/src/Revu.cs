/*
 * Part of the main application form class. It routes tab, printing, import and profile requests to
 * the managers held in its fields, and it starts Studio sessions. Tab work goes through
 * MainWorkspaceContainerControl and its active WorkspaceControl, both reached through
 * m_oRevuControl, so that control must exist before any of them is used. Each import or add method
 * checks that the file exists, hands it to the matching manager, and then shows either a success
 * dialog or an error message unless pSilent is set. The Studio entry points take an XML session
 * file, a URL or a session ID; they wait until the form is shown, marshal the work through the
 * main-thread invoker, and then drive the dock tab keyed "Studio".
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.RecentsDb;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Recents;
using Mirilix.Windows.Support;
using Mirilix.Windows.View;
using Mirilix.Windows.Dialogs;
using System.IO;
using DradeZa;
using DradeZa.Acquisition;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Settings;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Property;
using Mirilix.Windows.Support.Scripting;
using Mirilix.Windows.Support.Signatures;
using Mirilix.Windows.Tools;
using Mirilix.Windows.Web;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Controls;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.ToolChest;
using System.Drawing;
using Mirilix.Windows.Dialogs.AcroForms.eXtreme;
using Mirilix.Windows.Dock;
using System.Windows;
using Mirilix.Windows.RSVPLight;
using Mirilix.Windows.Dialogs.DocumentSecurity;
using Mirilix.Windows.Dialogs.Redaction;
using System.Runtime.CompilerServices;
using Mirilix.Windows.Support.ReduceFileSize;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using System.Xml;
using Mirilix.Windows.Dialogs.OCR;
using Studio.Client.SDK.ServerManagement;
using Mirilix.Windows.Support.IM3;
using Mirilix.Windows.Dialogs.BatchHyperlink;
using Mirilix.Common.Logging.Models;
using Mirilix.FeatureFlags.Core;
using PDF = DradeZa.Util.PDFUtil;
using Mirilix.Windows.Dialogs.Script;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.BatchSlipsheet;
using Mirilix.Windows.Dialogs.PagesManagement.HeaderFooter;
using System.Windows.Threading;
using Mirilix.Core.PDF.Events;
using Mirilix.Core.PDF.Models;
using Mirilix.Core.RecentsDb.Events;
using Mirilix.Core.Localization;
using Mirilix.Revu.Support.Analytics;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.View.MarkupButtons;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview.PhotoCarousel;
using Mirilix.Windows.View.MarkupButtons.PopupMenus;
using Mirilix.Core.Support.FileDialog;
using Mirilix.Windows.Tabs.Studio.Studio;
using Mirilix.Windows.Tabs.Studio.StudioURLHandlers;
using Mirilix.Windows.Tabs.Studio.LaunchAccess;
using Mirilix.Windows.Tabs.Studio;
using DradeZa.Studio;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.View.DocumentTab.StudioTab;
using Mirilix.Windows.View.Rendering;
using Mirilix.Windows.View.SelectionMode;
using Mirilix.Windows.Support.FrameworkWrappers;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Core.Graphics;
using Mirilix.Core.Rendering;
using Mirilix.DataStructures;
using Mirilix.Windows.Chromium;
using Mirilix.Windows.ContextMenu;
using Mirilix.Core.Framework;
using Mirilix.Core.UI;
using Mirilix.Core.Layouts;
using Mirilix.Core.Locations.Assets.Bim360;
using Mirilix.Windows.Fonts;
using Mirilix.Windows.Input;
using Mirilix.Windows.PopupTask;
using BB = Mirilix;
using Mirilix.Windows.StampPreviewer;
using Mirilix.Windows.Support.Log;
using Mirilix.Windows.Tabs.PropertyPanels.Text;
using Mirilix.Core.Brand;
using Mirilix.Core.Framework.RZ;
using Mirilix.Core.Licensing;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application.ViewModels.Studio;
using Brush = System.Windows.Media.Brush;
using Color = System.Drawing.Color;
using Microsoft.Ink;
using Point = DradeZa.Point;
using Rectangle = System.Drawing.Rectangle;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Layout;
using ScriptExecuteResult = Mirilix.Core.Scripting.ScriptExecuteResult;
using ScriptType = Mirilix.Core.Scripting.ScriptType;
using static Microsoft.Ink.Ink;
using Size = System.Drawing.Size;
using static Mirilix.Revu.Support.CommandShellContext;
using DropDownButton = Mirilix.Windows.ToolBar.DropDownButton;
using static Mirilix.Windows.Support.RevuConstants;
using Exception = System.Exception;
using Mirilix.Windows.Menu.PDFTab;
using Mirilix.Windows.View.MarkupButtons.PopupTasks;
using Mirilix.Windows.View.MarkupButtons.PropertyPanel;
using Mirilix.Windows.View.Transmittals;
using Mirilix.Windows.Support.ProductGtp;
using Mirilix.Windows.View.MarkupButtons.PropertyPanel.MarkupPropertyPanel;
using Mirilix.Core.Spatial;
using DradeZa.Documents.Models;
using Mirilix.Windows.Input.Touch;
using Mirilix.Windows.Chromium.EventArguments;
using Mirilix.Windows.View.DocumentTab.ChatTab;
using Mirilix.Windows.View.DocumentTab.ChatTab.Chat;
using DradeZa.Models.BIM360;
using Newtonsoft.Json;
using Mirilix.Windows.View.DocumentTab.ChatTab.SASToken;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Windows.Support.DocumentSecurity.AutoBlurring;
using Mirilix.Windows.View.Ribbon.LeftRibbon;
using Mirilix.Core.Application.Rendering.Client;
using Mirilix.Core.Application.Rendering.Client.BB3D;
using Mirilix.Core.Application.Rendering.BB3D.FileImporter;
using Mirilix.Core.Photos;
using Mirilix.Core.MarkupList;
using Mirilix.Core.Application;
using Mirilix.Revu.Model.Core.Services;
using Mirilix.Revu.ViewModel.Core.Studio.Projects.BIM360;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.Support;
using Mirilix.Windows.Tabs.Studio.Projects.BIM360;
using Mirilix.Core.Entitlement;
using Mirilix.Windows.Dialogs.TabBulkOption;
using Mirilix.Studio.Client.SDK.Exceptions;
using Mirilix.Revu.Support.UndoRedo;
using Mirilix.Windows.View.MarkupButtons.PropertyPanel.CommandSettings.Text;
using Mirilix.Windows.Support.AutoAlignment;
using System.Linq;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.UI.Input;
using Mirilix.Windows.Workflows;
using Mirilix.Windows.View.Ribbon.CommandShell;
using Mirilix.MIP;

namespace Mirilix.Windows
{
    public partial class Revu
        : Redline
        , IUserSettings
        , IParentForm
        , IPhotoPreviewModelFactory
    {
        private const string KEY_OVERLAY_ALIGN_POINTS_WARNING_MSG = "OverlayAlignPointsWarningMsg";

        private const int PASSWORD_RETRY_COUNT = 3;
        private IMainThreadInvoker m_oInvoker;
        public static Revu Application = null;
        static Support.MultiRevuManager _MultiRevuManager = null;
        /// <summary>
        /// Host control that owns the dock container and the workspace container. DockContainer,
        /// MainWorkspaceContainerControl and ActiveWorkspaceControl all dereference it. The queue
        /// methods read its IsShown flag and subscribe to its OnRevuShown event so that Studio work
        /// waits until the form is on screen.
        /// </summary>
        private RevuControl m_oRevuControl;
        private RecentFilesDb m_oRecentFilesDb;
        private DragManager m_oDragManager;
        /// <summary>
        /// Backs IsProfileInstalled, ImportProfile and SetProfileDirectory, and is saved after
        /// AddToolSet. ActivateProfile goes through the ProfileManager property instead of this
        /// field.
        /// </summary>
        private ProfileManager m_oProfileManager;
        private WorkflowManager _workflowManager;
        private MenuManager m_oMenuManager;
        private ToolbarManager m_oToolbarManager;
        /// <summary>
        /// Owns stamp installation; IsStampInstalled and ImportStamp only forward to it.
        /// </summary>
        private AnnotationToolbarManager m_oAnnotationToolbarManager;
        /// <summary>
        /// Its HomePages list gives NewWebTab the URL for a fresh web tab.
        /// </summary>
        private WebFavoritesManager m_oFavoritesManager;
        private RecentFileManager m_oRecentFileManager;
        private LegendWizard m_oLegendWizzrd;
        private ExcelLiveLinkManager m_oExcelLiveLinkManager;
        private SignatureManager m_oSignatureManager;
        private ReduceFileSizeOptionsManager m_oReduceFileSizeOptionsManager;
        private HeaderFooterManager m_oHeaderFooterManager;
        private DocSecurityPolicyManager m_oDocSecurityPolicyManager;
        private AnnotationPropertyManager m_oAnnotationPropertyManager;
        private AnnotationStateManager m_oAnnotationStateManager;
        private ToolSetManager m_oToolSetManager;
        private HatchSetManager m_oHatchSetManager;
        private LineSetManager m_oLineSetManager;
        private RedactionManager _redactionManager;
        private OCRManager _ocrManager;
        private BatchHyperlinkManager _batchHyperlinkManager;
        private AcroformsManager _acroformsManager;
        private ScriptManager _scriptManager;
        private BookmarksManager _bookmarksManager;
        private BatchSlipsheetManager _batchSlipsheetManager;
        private ComparisonSettingsManager _comparisonSettingsManager;
        private TemplateManager m_oTemplateManager;
        private DefaultsManager m_oDefaultsManager;
        private ClipboardManager m_oClipboardManager;
        private RoomExtractionManager _roomExtractionManager;
        private IWheelManager m_oWheelManager;
        private AutoAlignmentManager _autoAlignmentManager;
        private RenderService _renderService;
        private IMeasurementTotalsViewModel _measurementTotalsViewModel;
        private EmailMenuBuilder _emailMenuBuilder;
        private ProtectedDocuments m_oProtectedDocuments;

        const string REDACTION = "Redaction";
        const string OCR = "OCR";
        const string BATCH_HYPERLINK = "BatchHyperlink";
        const string ACROFORMS = "Acroforms";
        const string FORMS = "Forms";
        const string SCRIPT = "Script";
        const string BOOKMARKS_MANAGER = "BookmarksManager";
        const string BATCH_SLIPSHEET = "BatchSlipSheet";
        /// <summary>
        /// This is an expression-bodied property, so it calls UtilitiesFactory.Worker on every read
        /// instead of caching the service in a field.
        /// </summary>
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();
        /// <summary>
        /// Also resolved on every read. CreateStudioSessionFromXML uses it to check the
        /// "Collaboration.CreateProjectsSessions" feature before it reads the session file.
        /// </summary>
        private IEntitlementService EntitlementService => UtilitiesFactory.Worker.GetEntitlementService();

        public DockContainer DockContainer
        {
            get
            {
                // Passes straight through to the host control, so it throws if m_oRevuControl has
                // not been assigned yet.
                return m_oRevuControl.DockContainer;
            }
        }
        public MainWorkspaceContainerControl MainWorkspaceContainerControl
        {
            get
            {
                // Every tab operation in this class starts here, either directly or through
                // ActiveWorkspaceControl.
                return m_oRevuControl.MainWorkspaceContainerControl;
            }
        }

        public void NewWebTab()
        {
            // If the input manager cannot reset to the default interaction, no tab is opened.
            // Print and GetOrCreateStudioDashboardTab start with the same guard.
            if (!InputManager.SetDefaultInteractionAndClearInputFlags()) return;

            // Uses the tooltip text of the first home page as the URL. With no home pages,
            // FirstOrDefault returns null, the ?. gives null, and the line below falls back to the
            // regional company URL.
            var url = m_oFavoritesManager.HomePages.FirstOrDefault()?.ToolTipText;
            ActiveWorkspaceControl.OpenWebTab(url ?? CoreLoc.Regional.CompanyURL);
        }

        public StudioDashboardTabHeaderControl GetOrCreateStudioDashboardTab(StudioProjectViewModel pViewModel = null)
        {
            // When the guard refuses, the caller gets null instead of a tab, so callers must
            // handle a null result.
            if (!InputManager.SetDefaultInteractionAndClearInputFlags()) return null;

            // Invoke is synchronous and returns the lambda's value, so the tab found or created on
            // the main thread is handed back to the caller.
            return GetInvoker().Invoke(() =>
            {
                // Looks for an existing dashboard tab for this view model first, so repeated calls
                // for the same project reuse one tab instead of opening duplicates.
                var tab = MainWorkspaceContainerControl.TryFindExistingStudioDashboardTab(pViewModel);
                if (tab == null)
                {
                    // The split-view preference decides where a new dashboard goes. When it is
                    // true, the container splits out a separate dashboard; when it is false, the
                    // tab is added to the active workspace.
                    tab = APreferences.Keg.StudioOpenProjectDocsSplitView
                        ? MainWorkspaceContainerControl.SplitOutProjectDashboard(pViewModel)
                        : ActiveWorkspaceControl.AddTab(pViewModel);
                }

                return tab;
            });
        }

        public Task CloseStudioDashboardTab(StudioProjectViewModel pViewModel)
        {
            // Picks the first workspace that holds a dashboard header for this project's ID. Other
            // workspaces are not searched after a match.
            var workspace = MainWorkspaceContainerControl.FirstOrDefault(v => v.GetDashboardTabHeader(pViewModel.Project.Id.Value) != null);
            // The removal runs through the workspace control's Invoke so it happens on that
            // control's thread. If no workspace matched, workspace is null and nothing is removed.
            workspace?.Invoke(new Action(() =>
            {
                workspace.RemoveTab(pViewModel);
            }));

            // All the work above finishes before this line, so the returned task is already
            // complete and awaiting it never waits.
            return Task.CompletedTask;
        }

        public void DoStudioDashboardTabActivated(StudioDashboardTabHeaderControl pTabHeader)
        {
            // Relays tab activation to the OnStudioDashboardTabActivated subscribers. The ?. makes
            // the call a no-op when nobody has subscribed.
            OnStudioDashboardTabActivated?.Invoke(pTabHeader);
        }
        public void DoStudioDashboardTabClosed(StudioDashboardTabHeaderControl pTabHeader)
        {
            // Same relay for tab closing, through OnStudioDashboardTabClosed.
            OnStudioDashboardTabClosed?.Invoke(pTabHeader);
        }

        public WorkspaceControl ActiveWorkspaceControl
        {
            get
            {
                // Re-read on every access, so it always reflects the workspace that the container
                // currently marks as active.
                return MainWorkspaceContainerControl.ActiveWorkspaceControl;
            }
        }

        public override void Print()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags()) return;

            try
            {
                // With no active PDF document, only a Chromium web tab can print, and it uses its
                // own print dialog. Any other tab type falls through and nothing is printed.
                if (ActiveDocument == null)
                {
                    if (ActiveWorkspaceControl.ActiveTabHeader is ChromiumWebTabHeaderControl wt)
                        wt.ShowPrintDialog();
                }
                else
                {
                    base.Print();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either print path are handed to ErrSilent and do not propagate
                // to the caller.
                PDFUtil.Report.ErrSilent(ex);
            }
        }

        public void CloseActiveDocument()
        {
            // Passes false for pbNoSave.
            CloseDocument(ActiveWorkspaceControl.ActiveTabHeader, false);
        }

        public void CloseDocument(AWorkspaceTabHeaderControl pTabHeader, bool pbNoSave)
        {
                // A null header returns without doing anything, so callers may pass an empty
                // ActiveTabHeader.
                if (pTabHeader == null)
                {
                    return;
                }

                // PDF tabs close through the document overload, which receives pbNoSave. Every
                // other tab type is closed by the container and pbNoSave is ignored, followed by a
                // display refresh.
                if (pTabHeader is PDFTabHeaderControl)
                {
                    var oDocument = (pTabHeader as PDFTabHeaderControl).Document;
                    CloseDocument(oDocument, pbNoSave);
                }
                else
                {
                    MainWorkspaceContainerControl.Close(pTabHeader);
                    this.RefreshDisplay();
                }
        }

        /// <summary>
        /// Is the specific stamp installed.
        /// </summary>
        public bool IsStampInstalled(string pName)
        {
            return m_oAnnotationToolbarManager.IsStampInstalled(pName);
        }

        /// <summary>
        /// Install a single stamp file.
        /// </summary>
        /// <param name="pPath">Path to file</param>
        /// <param name="pSilent">Suppress results</param>
        public void ImportStamp(string pPath, bool pSilent)
        {
            m_oAnnotationToolbarManager.ImportStamp(pPath, pSilent);
        }

        /// <summary>
        /// Install a single tool set file.
        /// </summary>
        /// <param name="pPath">Path to file.</param>
        /// <param name="pSilent">Suppress Results</param>
        public void ImportToolSet(string pPath, bool pSilent)
        {
            // If the file is missing, nothing is imported; the error message appears only when
            // pSilent is false.
            if (System.IO.File.Exists(pPath))
            {
                bool bSuccess = false;

                // The ToolChestView feature flag picks the importer: the tool chest view model
                // when it is on, the dock tab keyed "Tool Chest Classic" when it is off.
                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolChestView])
                    bSuccess = ToolSetManager.DockTabToolChestViewModel.Import(pPath, pSilent);
                else
                    bSuccess = (DockTabs["Tool Chest Classic"] as DockTabToolChest).Import(pPath, pSilent);

                // The success dialog needs both a true import result and pSilent false. A failed
                // import shows nothing from this method.
                if (bSuccess && !pSilent)
                {
                    DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyImportedToolSet);
                    oMessage.ShowDialog(this.ParentWindow);
                }
            }
            else if (!pSilent)
            {
                DoErrorMessage(CoreLoc.Translated.StrCouldNotFindToolSet);
            }
        }

        /// <summary>
        /// Import a single hatch set.
        /// </summary>
        /// <param name="pPath">Path to file</param>
        /// <param name="pSilent">Suppress results</param>
        public void ImportHatchSet(string pPath, bool pSilent)
        {
            if (System.IO.File.Exists(pPath))
            {
                // The success message depends on ImportSet returning true.
                if (HatchSetManager.ImportSet(pPath, pSilent))
                {
                    if (!pSilent)
                    {
                        DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyImportedHatchSet);
                        oMessage.ShowDialog(this.ParentWindow);
                    }
                }

                // The refresh runs whenever the file exists, even if the import failed.
                HatchSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                DoErrorMessage(CoreLoc.Translated.StrCouldNotFindHatchSet);
            }
        }

        /// <summary>
        /// Install a single line style set.
        /// </summary>
        /// <param name="pPath">Path to file.</param>
        /// <param name="pSilent">Suppress results</param>
        public void ImportLineStyleSet(string pPath, bool pSilent)
        {
            if (System.IO.File.Exists(pPath))
            {
                // Same pattern as ImportHatchSet: the message needs success, and the refresh below
                // runs whenever the file exists.
                if (LineSetManager.ImportSet(pPath, pSilent))
                {
                    if (!pSilent)
                    {
                        DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyImportedLineStyleSet);
                        oMessage.ShowDialog(this.ParentWindow);
                    }
                }

                LineSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                DoErrorMessage(CoreLoc.Translated.StrCouldNotFindLineStyleSet);
            }
        }

        /// <summary>
        /// Add a single tool set file and save the profile.
        /// </summary>
        /// <param name="pPath">Path to file.</param>
        /// <param name="pSilent">Suppress Results</param>
        public void AddToolSet(string pPath, bool pSilent)
        {
            if (System.IO.File.Exists(pPath))
            {
                // The feature flag picks the target in the same way as ImportToolSet. Both
                // branches pass the same argument list, with pPath and pSilent in the second and
                // fourth positions.
                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolChestView])
                {
                    if (ToolSetManager.DockTabToolChestViewModel.AddToolSet(false, pPath, false, pSilent, false))
                    {
                        if (!pSilent)
                        {
                            DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyAddedToolSet);
                            oMessage.ShowDialog(this.ParentWindow);
                        }
                    }

                    // The profile is saved whether AddToolSet succeeded or not, as long as the
                    // file exists.
                    m_oProfileManager.Save(true);
                }
                else
                {
                    if ((DockTabs["Tool Chest Classic"] as DockTabToolChest).AddToolChestViewToolSet(false, pPath, false, pSilent, false))
                    {
                        if (!pSilent)
                        {
                            DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyAddedToolSet);
                            oMessage.ShowDialog(this.ParentWindow);
                        }
                    }

                    // The classic branch also saves the profile regardless of the add result.
                    m_oProfileManager.Save(true);
                }
            }
            else if (!pSilent)
            {
                DoErrorMessage(CoreLoc.Translated.StrCouldNotFindToolSet);
            }
        }

        /// <summary>
        /// Add a single hatch set file without saving the profile.
        /// </summary>
        /// <param name="pPath">Path to file.</param>
        /// <param name="pSilent">Suppress Results</param>
        public void AddHatchSet(string pPath, bool pSilent)
        {
            if (System.IO.File.Exists(pPath))
            {
                // The result of AddSet is not checked. For any existing file, the success message
                // below appears whenever pSilent is false.
                HatchSetManager.AddSet(pPath, false);

                if (!pSilent)
                {
                    DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyAddedHatchSet);
                    oMessage.ShowDialog(this.ParentWindow);
                }

                HatchSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                DoErrorMessage(CoreLoc.Translated.StrCouldNotFindHatchSet);
            }
        }

        /// <summary>
        /// Add a single line style file without saving the profile.
        /// </summary>
        /// <param name="pPath">Path to file.</param>
        /// <param name="pSilent">Suppress Results</param>
        public void AddLineStyleSet(string pPath, bool pSilent)
        {
            if (System.IO.File.Exists(pPath))
            {
                // Like AddHatchSet, the add result is not checked, so the success dialog depends
                // only on the file existing and pSilent.
                LineSetManager.AddSet(pPath, false);

                if (!pSilent)
                {
                    DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyAddedLineStyleSet);
                    oMessage.ShowDialog(this.ParentWindow);
                }

                LineSetManager.RefreshDisplay();
            }
            else if (!pSilent)
            {
                DoErrorMessage(CoreLoc.Translated.StrCouldNotFindLineStyleSet);
            }
        }

        /// <summary>
        /// Whether a profile with the specified name exists.
        /// </summary>
        /// <param name="pName">The name of the profile retrieved using ProfileItem.ProfileName.</param>
        public bool IsProfileInstalled(string pName)
        {
            bool installed = false;
            // Linear scan that stops at the first match. The == comparison is ordinal and
            // case-sensitive, so "Default" does not match "default". A null pName matches only an
            // item whose ProfileName is null.
            foreach (ProfileItem oItem in m_oProfileManager.Profiles)
            {
                if (oItem.ProfileName == pName)
                {
                    installed = true;
                    break;
                }
            }

            return installed;
        }

        /// <summary>
        /// Import a profile.
        /// </summary>
        /// <param name="pPath">Path to profile (*.zip)</param>
        /// <param name="pSilent">Suppress dialogs</param>
        public void ImportProfile(string pPath, bool pSilent)
        {
            if (System.IO.File.Exists(pPath))
            {
                // The success dialog depends on Import returning true and pSilent being false. A
                // false result shows nothing here.
                if (m_oProfileManager.Import(pPath, pSilent))
                {
                    if (!pSilent)
                    {
                        DialogMessage oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyImportedProfile);
                        oMessage.ShowDialog(this.ParentWindow);
                    }
                }
            }
            else if (!pSilent)
            {
                DoErrorMessage(CoreLoc.Translated.StrCouldNotFindProfile);
            }
        }

        /// <summary>
        /// Activates a profile by name.
        /// </summary>
        /// <param name="pName">The name of the profile retrieved using ProfileItem.ProfileName.</param>
        /// <param name="pSilent">Suppress Dialogs.</param>
        public void ActivateProfile(string pName, bool pSilent)
        {
            // Remove file extension if present
            string oProf = Path.GetFileNameWithoutExtension(pName);

            // Activate the profile
            this.ProfileManager.ActivateProfile(oProf);
        }

        /// <summary>
        /// Set the active profile directory.
        /// </summary>
        /// <param name="pPath">Path</param>
        /// <param name="pSilent">Suppress dialogs</param>
        public void SetProfileDirectory(string pPath, bool pSilent)
        {
            try
            {
                // A null or nonexistent path returns false here, so ProfilePath is left unchanged
                // and only the not-found message is shown.
                if (Directory.Exists(pPath))
                {
                    // Anything the ProfilePath setter throws is caught below.
                    m_oProfileManager.ProfilePath = pPath;
                }
                else if (!pSilent)
                {
                    this.DoErrorMessage(CoreLoc.Translated.StrCouldNotFindProfilePath + " " + pPath);
                }
            }
            catch (Exception pEx)
            {
                // The formatted message is always logged through Report.Err. It is shown to the
                // user only when pSilent is false.
                string pErrorMsg = String.Format(CoreLoc.Translated.StrErrorSettingProfilePath, pPath);
                PDFUtil.Report.Err(pEx, pErrorMsg);
                if (!pSilent)
                    this.DoErrorMessage(pErrorMsg);
            }
        }

        /// <summary>
        /// Allow for thread safe calls to import a XML file and create a studio session.
        /// </summary>
        /// <param name="pStudioFile">The session file.</param>
        public void QueueCreateStudioSessionFromXML(string pStudioFile)
        {
            // Before the form is shown, the call is deferred: a handler on OnRevuShown later posts
            // CreateStudioSessionFromXML through BeginInvoke. After the form is shown, the method
            // runs directly on the caller's thread, and its Task is not awaited.
            if (!m_oRevuControl.IsShown)
            {
                m_oRevuControl.OnRevuShown += () =>
                {
                    GetInvoker().BeginInvoke(new Func<string, Task>(CreateStudioSessionFromXML), pStudioFile);
                };
            }
            else
            {
                CreateStudioSessionFromXML(pStudioFile);
            }
        }

        private async Task CreateStudioSessionFromXML(string pStudioFile)
        {
            try
            {
                // Stops when the cached token says Studio is disabled for the organization or the
                // user. If NamedUserTokenCache is null, both comparisons are false and the checks
                // continue.
                if (Redline.Core.NamedUserTokenCache?.StudioAccess == StudioAccessType.OrgDisabled || Redline.Core.NamedUserTokenCache?.StudioAccess == StudioAccessType.UserDisabled)
                {
                    // Display message telling user Studio is disabled. Do not start session.
                    var messageViewModel = new MessageBoxViewModel(CoreLoc.Translated.StrStartStudioSession, CoreLoc.Translated.StrFeatureDisabled,
                              CoreLoc.Translated.StrAdministratorHasDisabledFeature + "\n" + CoreLoc.Translated.StrContactAdministratorForMoreInfo,
                              AlertButtons.Ok, AlertIcons.Warning, false);

                    messageViewModel.DialogService.ShowModal(messageViewModel, null);
                    return;
                }

                // Checked after the disabled-access test. Without the entitlement, the user sees
                // an upgrade message and the file is never opened.
                if (!EntitlementService.IsFeatureEnabled("Collaboration.CreateProjectsSessions"))
                {
                    DoErrorMessage(CoreLoc.Translated.PleaseUpgradeAccessFeature);

                    return;
                }

                XmlDocument oDoc = new XmlDocument();
                // Clearing the resolver means no external resources referenced from the XML are
                // fetched while it loads.
                oDoc.XmlResolver = null;
                // The whole file is read as UTF-8 and then parsed. Unreadable files and malformed
                // XML throw into the catch below, which reports the error.
                using (var oStreamReader = new StreamReader(pStudioFile, Encoding.UTF8))
                {
                    string oXML = oStreamReader.ReadToEnd();
                    oDoc.LoadXml(oXML);
                }

                // A file without a Studio/Session element throws here, and the surrounding catch
                // reports the error without creating a session.
                XmlNode xSessionNode = oDoc.SelectSingleNode("Studio").SelectSingleNode("Session");
                // Name, RestrictAttendees and Notification are optional children of Session. Each
                // missing node falls back to a default below.
                XmlNode xName = xSessionNode.SelectSingleNode("Name");
                XmlNode xRestrictAttendees = xSessionNode.SelectSingleNode("RestrictAttendees");
                XmlNode xNotification = xSessionNode.SelectSingleNode("Notification");

                // Permissions itself is optional. When it is missing, the ?. chain leaves all five
                // permission nodes null, so every permission takes its preference default.
                var xPermissions = xSessionNode.SelectSingleNode("Permissions");
                var xPermissionSaveAs = xPermissions?.SelectSingleNode("SaveAs");
                var xPermissionPrint = xPermissions?.SelectSingleNode("Print");
                var xPermissionMarkup = xPermissions?.SelectSingleNode("Markup");
                var xPermissionMarkupAlert = xPermissions?.SelectSingleNode("MarkupAlert");
                var xPermissionAddDoc = xPermissions?.SelectSingleNode("AddDoc");

                // With no Name element, the session gets the localized default name StrSession.
                string oName = (xName == null) ? CoreLoc.Translated.StrSession : xName.InnerText;
                // bool.Parse accepts "true" or "false" in any case, with surrounding whitespace
                // allowed. For example, <RestrictAttendees>False</RestrictAttendees> gives false,
                // but "1" or "yes" throws FormatException. That aborts the whole session creation
                // with an error message.
                bool oRestrictAttendees = (xRestrictAttendees == null)
                    ? APreferences.Keg.SessionAttendeeLoginPasswordRequired
                    : bool.Parse(xRestrictAttendees.InnerText);
                bool oNotification = (xNotification == null) ? APreferences.Keg.SessionEmailNotification : bool.Parse(xNotification.InnerText);

                // Example: <Permissions><Print>false</Print></Permissions> sets permissionPrint to
                // false. SaveAs, Markup, MarkupAlert and AddDoc then take the SessionAttendee
                // preference values.
                bool permissionSaveAs = xPermissionSaveAs == null ? APreferences.Keg.SessionAttendeeSave : bool.Parse(xPermissionSaveAs.InnerText);
                bool permissionPrint = xPermissionPrint == null ? APreferences.Keg.SessionAttendeePrint : bool.Parse(xPermissionPrint.InnerText);
                bool permissionMarkup = xPermissionMarkup == null ? APreferences.Keg.SessionAttendeeMarkup : bool.Parse(xPermissionMarkup.InnerText);
                bool permissionMarkupAlert = xPermissionMarkupAlert == null ? APreferences.Keg.SessionAttendeeMarkupAlert : bool.Parse(xPermissionMarkupAlert.InnerText);
                bool permissionAddDoc = xPermissionAddDoc == null ? APreferences.Keg.SessionAttendeeAddDocuments : bool.Parse(xPermissionAddDoc.InnerText);

                List<string> files = new List<string>();
                // Only direct Document children of Session are collected, in file order, using
                // their inner text. A file with none creates a session with an empty list.
                foreach (XmlNode xFile in xSessionNode.SelectNodes("Document"))
                {
                    files.Add(xFile.InnerText);
                }

                // If the Studio dock tab is missing or is not a DockTabStudio, the method ends
                // without a message and no session is created.
                var studioTab = DockTabs["Studio"] as DockTabStudio;
                if (studioTab != null)
                {
                    studioTab.ShowTab();
                    // This call is awaited, so failures while creating the session reach the same
                    // catch as the parsing errors.
                    await studioTab.StudioPanel.CreateNewSession(
                        oName,
                        oNotification,
                        oRestrictAttendees,
                        permissionSaveAs,
                        permissionPrint,
                        permissionMarkup,
                        permissionMarkupAlert,
                        permissionAddDoc,
                        files);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged through Report.Err and its message is shown to the user,
                // for parse and creation failures alike.
                PDFUtil.Report.Err(ex, ex.Message);
                DoErrorMessage(ex.Message);
            }
        }

        void OnAutoLoginComplete(object sender, EventArgs eventArgs)
        {
            // Replays every URL that was queued while auto-login was in progress. Each one goes
            // synchronously through the invoker and back into QueueOpenStudioURL.
            foreach (var url in QueueStudioURLs)
            {
                GetInvoker().Invoke(new Action<string>(QueueOpenStudioURL), url);
            }

            // Clearing the queue and unsubscribing means this handler runs once per subscription.
            // The next busy-login period subscribes it again.
            QueueStudioURLs.Clear();
            StudioManager.Instance.StudioViewModel.AutoLoginCompleted -= OnAutoLoginComplete;
        }

        public void QueueOpenStudioURL(string pStudioURL)
        {
            // Before the form is shown, the call re-posts itself after OnRevuShown fires and
            // returns at once, so none of the checks below run yet.
            if (!m_oRevuControl.IsShown)
            {
                m_oRevuControl.OnRevuShown += () =>
                {
                    GetInvoker().BeginInvoke(new Action<string>(QueueOpenStudioURL), pStudioURL);
                };
                return;
            }

            // While the view model is busy and nobody is logged in, the URL is queued instead of
            // opened. OnAutoLoginComplete replays it later.
            if (((ApplicationViewModel)StudioManager.Instance.StudioViewModel).IsBusy && !StudioManager.Instance.StudioViewModel.IsLoggedIn)
            {
                QueueStudioURLs.Add(pStudioURL);
                // Subscribes only when AutoLoginCompleted has no handler, so several queued URLs
                // share one subscription instead of replaying the queue several times.
                if (StudioManager.Instance.StudioViewModel.IsAutoLoginCompletedNull())
                {
                    StudioManager.Instance.StudioViewModel.AutoLoginCompleted += OnAutoLoginComplete;
                }
                return;
            }

            // Showing the tab is posted asynchronously, so the URL handling below may start before
            // the tab appears on the right dock.
            if (!DockTabs["Studio"].IsShown)
            {
                GetInvoker().BeginInvoke(new Action(() =>
                {
                    DockTabs["Studio"].ShowTab(DockSideEnu.Right);
                }));
            }

            // HyperlinkActive is set before the handler is constructed and processes the URL.
            StudioManager.Instance.StudioViewModel.SessionViewModel.HyperlinkActive = true;
            StudioURLHandler oHandler = new StudioURLHandler(pStudioURL, _messageManager, DMSManager);

            // HyperlinkActive is cleared in every case except when the handler reports both Result
            // and UserCancelled as true.
            if (!oHandler.Result || !oHandler.UserCancelled)
            {
                StudioManager.Instance.StudioViewModel.SessionViewModel.HyperlinkActive = false;
            }

            // This fallback runs only when the user is logged in, the handler neither succeeded
            // nor was cancelled, and the server is allowed. It opens the URL as a DMS project
            // file, checking it out if the checkout-on-open preference is set. The open result is
            // discarded.
            if (StudioManager.Instance.StudioViewModel.IsLoggedIn && !oHandler.Result && !oHandler.UserCancelled && oHandler.ServerAllowed)
            {
                DocumentOpenResultEnu eOpenResult;
                DMSStudioProject.Instance.OpenFile(pStudioURL, APreferences.Keg.DMSProjectsCheckoutOnOpen, out eOpenResult);
            }
        }

        /// <summary>
        /// Thread safe method to join session.
        /// </summary>
        /// <param name="pSessionID">The ID of the session to join.</param>
        public void QueueJoinStudioSession(string pSessionID)
        {
            // Uses the same deferral as QueueCreateStudioSessionFromXML. Once the form is shown,
            // JoinStudioSession is called directly and its Task is not awaited.
            if (!m_oRevuControl.IsShown)
            {
                m_oRevuControl.OnRevuShown +=
                    () => GetInvoker().BeginInvoke(new Func<string, Task>(JoinStudioSession), pSessionID);
            }
            else
            {
                JoinStudioSession(pSessionID);
            }
        }

        /// <summary>
        /// Attempts to join the session with the matching ID. Can be called from a non UI thread.
        /// </summary>
        /// <param name="pSessionID">The ID of the session to join.</param>
        private async Task JoinStudioSession(string pSessionID)
        {
            // Cached Server URL Check
            var serverUrl = GetCachedServerURL(pSessionID);
            // The server URL is chosen in a fixed order: the URL cached for this session ID, then
            // the active server's URL if it is not blank, then the DefaultStudioUrl preference.
            // For example, with no cache entry and an active server whose ServerUrl is empty, the
            // preference is used.
            if (string.IsNullOrEmpty(serverUrl))
            {
                // Check Active Server
                var studioServer = StudioManager.Instance.StudioViewModel.ServerListManager.Active;
                if (studioServer != null && !string.IsNullOrWhiteSpace(studioServer.ServerUrl))
                {
                    serverUrl = studioServer.ServerUrl;
                }
                else
                {
                    // Default to production.
                    serverUrl = APreferences.Keg.DefaultStudioUrl;
                }
            }

            // The tab is shown synchronously here, unlike in QueueOpenStudioURL.
            if (!DockTabs["Studio"].IsShown)
            {
                DockTabs["Studio"].ShowTab(DockSideEnu.Right);
            }

            
            // A logged-in user's server is not changed here. A server mismatch is handled after
            // sign-in, through the change-servers dialog below.
            if (!StudioManager.Instance.StudioViewModel.IsLoggedIn)
            {
                // Set active server.
                StudioManager.Instance.StudioViewModel.ServerListManager.SetActive(serverUrl, true);
            }
            
            // Retrieve Studio Tab.
            var studioTab = DockTabs["Studio"] as DockTabStudio;
            // A missing or differently typed Studio tab ends the attempt without a message.
            if (studioTab == null)
            {
                return; // fail silently
            }

            // Show Tab
            studioTab.ShowTab();

            // Sign in user.
            await studioTab.StudioPanel.SignInOnline();

            // Check if we successfully logged in
            if (StudioManager.Instance.StudioViewModel.IsLoggedIn)
            {
                // Check if Session Exists
                var exists = await StudioManager.Instance.StudioViewModel.StudioUser.SessionExists(pSessionID);

                // If it does, call JoinSession
                if (exists)
                {
                    // The session exists on the current server, so the join goes ahead and nothing
                    // below runs.
                    studioTab.StudioPanel.JoinSession(pSessionID);
                    return;
                }
            }
            else
            {
                // If sign-in did not log the user in, the method stops without showing an error.
                return;
            }

            // Reaching this point means the user is logged in, but the session was not found on
            // the current server.
            bool showSignInDialog = true;

            // Check Campaign Server URL check.
            // Only show change server if we are white listing.
            if (!string.Equals(serverUrl, StudioManager.Instance.StudioViewModel.ActiveServer, StringComparison.CurrentCultureIgnoreCase))
            {
                var manager = StudioManager.Instance.StudioViewModel.ServerListManager;
                var studioUsingWhiteList = manager is ServerWhiteListManager;
                // With a whitelist manager, a URL that matches none of its servers is refused with
                // a permission error and no switch. Other manager types skip this check.
                if (studioUsingWhiteList && manager.Servers.All(a => !string.Equals(serverUrl, a.ServerUrl, StringComparison.CurrentCultureIgnoreCase)))
                {
                    DoErrorMessage(string.Format(CoreLoc.Translated.StrYouDoNotHavePermissionToAccessX, serverUrl));
                    return;
                }

                // The dialog shows the target URL and the lowercased active server. Any answer
                // other than Yes skips the second sign-in and join attempt.
                var dialog = new DialogChangeServers(serverUrl, StudioManager.Instance.StudioViewModel.ActiveServer.ToLower(), true);
                if (dialog.ShowDialog() != DialogResult.Yes)
                {
                    showSignInDialog = false;
                }
                else
                {
                    // The server switch is awaited before the sign-in below.
                    await StudioManager.Instance.StudioViewModel.SwitchServerCommand.ExecuteAsync(serverUrl);
                }
            }

            // Runs when the servers already matched or the user accepted the switch. It signs in
            // again and joins only if the user is then logged in.
            if (showSignInDialog)
            {
                studioTab?.StudioPanel.SignInOnline();

                // Successful auto log in, try to join session.
                if (StudioManager.Instance.StudioViewModel.IsLoggedIn)
                {
                    studioTab?.StudioPanel.JoinSession(pSessionID);
                }
            }
        }
    }
}
