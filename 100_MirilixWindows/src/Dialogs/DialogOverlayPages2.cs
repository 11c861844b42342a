/*
 * Runs the modal dialog that collects PDF documents as layers and then either overlays them into a
 * new document (Overlay mode) or merges them into a chosen target document (AddLayer, ImportLayer
 * and WaterMark modes). The static entry points build the dialog and call Init, which seeds the
 * layer list and creates the progress view model. They then show the dialog again and again while
 * it closes with Retry, so points or a region can be picked on the main canvas between showings.
 * Button handlers edit the list and shared state such as freed colors, the resumable add batch and
 * a temporary Documents collection, and RefreshDisplay syncs the controls after each change. On
 * OK, ProcessOverlay recolors copies of each layer's pages, hands them to
 * DialogInsertPages.ApplyLayeredPage, and commits or rolls back the target's transaction.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Application.StudioRemote.Drawings;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI.Notifications;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.Util;
using DradeZa.Utilities.Extensions;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.API.Client.Models;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.Messages;
using Mirilix.Windows.StampPreviewer;
using Mirilix.Windows.Tabs;
using Revu.Core.API;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// Dialog to Overlay pages.
    /// </summary>
    public class DialogOverlayPages2 : Dialog
    {

        #region class (private) constants

        /// <summary>
        /// Key under which the show-again manager files the instructions message shown before the
        /// first manual alignment pick in GetManualPoints.
        /// </summary>
        private const string KEY_OVERLAY_GET_POINTS_MSG = "OverlayGetPointsMsg";
        /// <summary>
        /// Token taken once per process and passed as the cache or process id to page copies, color
        /// processing and form conversion; Documents_OnProgressDoc reacts only to progress events
        /// carrying this id.
        /// </summary>
        private static readonly int OVERLAY_ID = UniqueID.Get();

        #endregion

        #region Enums

        /// <summary>
        /// Mode chosen by the static entry points. Overlay builds a new document from the listed
        /// layers. The other three modes work on a target document held in m_oDocumentLayerItem,
        /// and most methods tell the modes apart by testing that field for null.
        /// </summary>
        private enum DialogOverlayType
        {
            Overlay,
            AddLayer,
            WaterMark,
            ImportLayer
        }

        #region PickPointsEnum

        /// <summary>
        /// Tells the Retry round of the Show loop what to pick next: Alignment runs
        /// GetManualPoints, SelectRegion runs GetRegionPoints, and Node picks nothing, so the
        /// dialog simply shows again. Both pick routines reset it to Node when the document's tab
        /// can't be found.
        /// </summary>
        private enum PickPointsEnum
        {
            Node,
            Alignment,
            SelectRegion
        }

        #endregion

        #endregion

        /// <summary>
        /// Set once the user agrees to clear digital signatures, so later requests during the same
        /// dialog are answered yes without asking.
        /// </summary>
        private bool m_oClearSignaturesSet = false;
        /// <summary>
        /// Add/edit sub-dialog kept across a Retry round so that OnShown can reopen it and
        /// GetRegionPoints can store the drawn region on its item. It is cleared when that
        /// sub-dialog ends with OK or with any result other than Retry.
        /// </summary>
        private DialogAddDocumentLayerItem m_oDialogAddDocumentLayerItem = null;
        private DialogOverlayType m_eDialogOverlayType = DialogOverlayType.Overlay;
        /// <summary>
        /// Target item in AddLayer, ImportLayer and WaterMark modes, built by Init with the Target
        /// type and a transparent color and never placed in the list; null in Overlay mode.
        /// </summary>
        private DocumentLayerItem m_oDocumentLayerItem = null;
        /// <summary>
        /// Snapshot of the list taken by buttonOK_Click for ProcessOverlay. In Overlay mode its
        /// first entry is removed once it has become the destination.
        /// </summary>
        private List<DocumentLayerItem> m_oLayers = null;
        /// <summary>
        /// Default colors of deleted layers. buttonAdd_Click and buttonAddOpenFiles_Click reuse the
        /// oldest entry before falling back to the preference color for the item's position.
        /// </summary>
        private List<BBColor> m_oFreedLayerColors = null;
        /// <summary>
        /// Optional-content groups produced by ApplyLayeredPage and handed back to the caller
        /// through Show's out parameter; stays null if the overlay never ran.
        /// </summary>
        private List<OCGroup> m_oOCGroups = null;
        /// <summary>
        /// Documents passed in by the caller or found in the open set by UpdateSetDocuments;
        /// BuildDocumentsSelectList offers them as choices even when they aren't in the main
        /// collection.
        /// </summary>
        private List<Document> m_oSetDocuments = null;
        private List<Page> m_oSetPages = null;
        /// <summary>
        /// Last visibility of panelAlignment that RefreshDisplay acted on, so the toggle button is
        /// moved only when the panel's visibility actually changed.
        /// </summary>
        private bool m_bShowManualAlignment = false;
        /// <summary>
        /// Holds documents opened only for reading. It is created lazily by InitializeDocuments and
        /// closed as a whole on OK or Cancel.
        /// </summary>
        private Documents m_oDocuments = null;
        /// <summary>
        /// True while RefreshDisplay writes control values, so the change handlers it triggers
        /// return early instead of writing those values back into the selected item.
        /// </summary>
        private bool m_bRefreshing = false;
        private DialogProgressViewModel m_oDialogProgress = null;
        /// <summary>
        /// Progress already reported on the bar, built up stage by stage in CheckProgress.
        /// </summary>
        private float m_fProgressStep = 0;
        /// <summary>
        /// Share of the whole bar that the current stage owns.
        /// </summary>
        private float m_fProgressFactor = 0;
        /// <summary>
        /// Number of units the current stage's share is split into. CheckProgress keeps it at 1 or
        /// more so Documents_OnProgressDoc never divides by zero.
        /// </summary>
        private int m_iProgressCount = 0;
        /// <summary>
        /// Cleared by a cancel from the progress view model. CheckProgress returns it, so
        /// ProcessOverlay stops at the next checkpoint, and the finally block commits the target
        /// transaction only while it is still true.
        /// </summary>
        private bool m_bSuccess = false;
        private PickPointsEnum m_ePickPointsType = PickPointsEnum.Node;
        /// <summary>
        /// Set by Init when nothing could be added automatically; OnShown then starts the Add flow
        /// once and clears the flag.
        /// </summary>
        private bool m_bPromptForFiles = false;
        /// <summary>
        /// Copied from checkBoxBackground on OK, so ProcessOverlay reads the choice from a field
        /// rather than from the control.
        /// </summary>
        private bool m_bToBackground = false;
        /// <summary>
        /// True while an add batch is paused for a region pick; OnShown then calls buttonAdd_Click
        /// again to resume it.
        /// </summary>
        private bool m_bButtonAddInProcess = false;
        /// <summary>
        /// The paused batch, kept so the resumed call works through the same documents.
        /// </summary>
        private List<Document> m_oButtonAddInProccessDocumentList = null;
        /// <summary>
        /// The other documents of the current batch; BuildDocumentsSelectList leaves them out while
        /// one member is being added.
        /// </summary>
        private HashSet<Document> m_oButtonAddInProcessSkipList = null;
        /// <summary>
        /// Index in the paused batch at which adding resumes; -1 when no add is in progress.
        /// </summary>
        private int m_iButtonAddInProcessIndex = 0;

        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;

        #region Analytics
        /// <summary>
        /// Resolved from the utilities factory on every use rather than cached.
        /// </summary>
        private static IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();
        #endregion Analytics

        #region ShowAddLayerWatermark

        /// <summary>
        /// Opens the dialog in WaterMark mode on pDocument. pOCGroupsList receives the groups
        /// created by the overlay run, or null if the run never happened.
        /// </summary>
        internal static void ShowAddLayerWatermark(
                            Document pDocument,
                            Page pPage,
                            List<int> pSelectedPages,
                            out List<OCGroup> pOCGroupsList,
                            IShowMessage messageManager,
                            IWinDMSManager dmsManager)
        {
            Show(pDocument, pPage, pSelectedPages, DialogOverlayType.WaterMark,
                out pOCGroupsList, messageManager, dmsManager);
        }

        #endregion

        #region ShowImportLayer

        /// <summary>
        /// Opens the dialog in ImportLayer mode. Layer items are then created with their import
        /// flag set; apart from that it behaves like the other target modes.
        /// </summary>
        internal static void ShowImportLayer(
                            Document pDocument,
                            Page pPage,
                            List<int> pSelectedPages,
                            out List<OCGroup> pOCGroupsList,
                            IShowMessage messageManager,
                            IWinDMSManager dmsManager)
        {
            Show(pDocument, pPage, pSelectedPages, DialogOverlayType.ImportLayer,
                out pOCGroupsList, messageManager, dmsManager);
        }

        #endregion

        #region ShowAddLayer

        /// <summary>
        /// Opens the dialog in AddLayer mode. An OK close also records an AddLayer analytics event.
        /// </summary>
        internal static void ShowAddLayer(
            Document pDocument,
            Page pPage,
            List<int> pSelectedPages,
            out List<OCGroup> pOCGroupsList,
            IShowMessage messageManager,
            IWinDMSManager dmsManager)
        {
            Show(pDocument, pPage, pSelectedPages, DialogOverlayType.AddLayer,
                out pOCGroupsList, messageManager, dmsManager);
        }
        #endregion

        #region ShowOverlay

        /// <summary>
        /// Overlay mode starting from a single document. pFindNextDocument keeps its default of
        /// true, so Init also looks for another open document to pair with it.
        /// </summary>
        internal static void ShowOverlay(
                                Document pDocument,
                                Page pPage,
                                List<int> pSelectedPages,
                                IShowMessage messageManager,
                                IWinDMSManager dmsManager)
        {
            Show(pDocument,
                 pPage,
                 pSelectedPages,
                 DialogOverlayType.Overlay,
                 out List<OCGroup> _,
                 messageManager,
                 dmsManager);
        }

        /// <summary>
        /// Overlay mode seeded from parallel lists: entry i of pDocuments, pSelectedPages and
        /// pLayerNames describes one layer. pDocuments and pPages must each hold at least one
        /// entry, because their first elements are read directly. No other open document is added
        /// automatically.
        /// </summary>
        internal static void ShowOverlay(
                                List<Document> pDocuments,
                                List<Page> pPages,
                                List<int> pSelectedPages,
                                List<string> pLayerNames,
                                IShowMessage messageManager,
                                IWinDMSManager dmsManager)
        {
            Show(pDocuments[0],
                 pPages[0],
                 pSelectedPages,
                 DialogOverlayType.Overlay,
                 out List<OCGroup> _,
                 messageManager,
                 dmsManager,
                 false,
                 pDocuments,
                 pPages,
                 pLayerNames);
        }
        #endregion

        #region Documents_OnShouldClearSignatures

        /// <summary>
        /// Answers the Documents collection's request to clear digital signatures. It asks once
        /// with a yes/no box, and after a yes it answers every later request with true without
        /// asking. A no leaves the flag false, so the next request asks again.
        /// </summary>
        private void Documents_OnShouldClearSignatures(Documents.ShouldClearDigitalSignaturesEventArgs pArgs)
        {
            if (!this.m_oClearSignaturesSet)
            {
                MessageBoxViewModel yesNoReMessageBoxViewModel = new MessageBoxViewModel(
                        CoreLoc.Translated.MsgClearSignatures,
                        null,
                        CoreLoc.Translated.MsgClearSignatureQuestion,
                        AlertIcons.Question,
                        false,
                        AlertButtons.YesNo.ToDialogResults());

                pArgs.ClearDigitalSignatures = (yesNoReMessageBoxViewModel.DialogService.ShowModal(yesNoReMessageBoxViewModel) == Mirilix.Core.Utilities.GUI.BBDialogResult.Yes);
                this.m_oClearSignaturesSet |= pArgs.ClearDigitalSignatures;
            }
            else
                pArgs.ClearDigitalSignatures = true;
        }

        #endregion

        #region AddDocumentsAndPages

        /// <summary>
        /// Adds one layer item per document, reading pSelectedPages and pLayerNames at the same
        /// index, so those lists must be at least as long as pDocuments. Null documents are skipped
        /// silently. Documents that forbid extraction are reported and skipped. The resulting items
        /// go straight into the list without opening the add/edit sub-dialog.
        /// </summary>
        private void AddDocumentsAndPages(List<Document> pDocuments, List<Page> pPages, List<int> pSelectedPages, List<string>pLayerNames)
        {
            // Creates the temporary collection if needed, so later opens and the OK/Cancel cleanup
            // have it to work with.
            if (this.m_oDocuments == null)
                this.InitializeDocuments();

            for (int i = 0; i < pDocuments.Count; i++)
            {
                if (pDocuments[i] != null && pDocuments[i].DocSecurityFlags.CanExtract)
                {
                    // Example: in Overlay mode with an empty list, the first document becomes
                    // OverlayBase and the second, seeing a count of 1, stays OverlayNormal;
                    // whenever a target exists, every entry becomes AddLayer.
                    DocumentLayerItem.DLIType eDLIType = DocumentLayerItem.DLIType.OverlayNormal;

                    if (this.m_oDocumentLayerItem != null)
                        eDLIType = DocumentLayerItem.DLIType.AddLayer;
                    else if (this.listViewLayers.Items.Count == 0)
                        eDLIType = DocumentLayerItem.DLIType.OverlayBase;                       

                    // The color comes from the preference slot for the item's position (position 0
                    // gets color 1; 7 and above get color 8). Unlike buttonAdd_Click, freed colors
                    // are not reused here.
                    DocumentLayerItem oDocumentLayerItem = new DocumentLayerItem(
                        this.ActivePage,
                        pDocuments[i],
                        null,
                        pSelectedPages[i],
                        pLayerNames[i],
                        BBColor.FromArgb(GetPrefLineColor(this.listViewLayers.Items.Count, eDLIType)),
                        this.m_eDialogOverlayType == DialogOverlayType.ImportLayer,
                        eDLIType);

                    this.listViewLayers.Items.Add(oDocumentLayerItem);
                }
                else if (pDocuments[i] != null && !pDocuments[i].DocSecurityFlags.CanExtract)
                     this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(pDocuments[i].FileName)));
            }

            // Kept so BuildDocumentsSelectList can still offer these documents after they have
            // been added.
            this.m_oSetDocuments = pDocuments;
            this.m_oSetPages = pPages;
        }

        #endregion

        #region Show
        /// <returns>for AddLayer, the OCGroup list of the target document</returns>
        private static void Show(
                            Document pDocument,
                            Page pPage,
                            List<int> pSelectedPages,
                            DialogOverlayType pDialogOverlayType,
                            out List<OCGroup> pOCGroupsList,
                            IShowMessage messageManager,
                            IWinDMSManager dmsManager,
                            bool pFindNextDocument = true,
                            List<Document> pDocuments = null,
                            List<Page> pPages = null,
                            List<string> pLayerNames = null)
        {
            // Assigned first because an out parameter must be set on every path, including the
            // early return when the host window has gone.
            pOCGroupsList = null;
            using (DialogOverlayPages2 dialog = new DialogOverlayPages2(messageManager, dmsManager))
            {
                // Init returns true on all its paths, so this block always runs.
                if (dialog.Init(pDialogOverlayType, pDocument, pPage, pSelectedPages, pFindNextDocument, pDocuments, pPages, pLayerNames))
                {
                    if (pDialogOverlayType == DialogOverlayType.Overlay)
                    {
                        Analytics.EventTrack(AnalyticsCategory.FunctionResult, "Overlay", "Open");
                    }

                    DialogResult dResult;
                    // With the preview group visible, the dialog becomes resizable and is sized to
                    // at least half the screen width and three quarters of its height. On a
                    // 1920x1080 screen that is max(960, Width) by max(810, Height).
                    if (dialog.groupBoxPreview.Visible)
                    {
                        dialog.FormBorderStyle = FormBorderStyle.Sizable;
                        dialog.MinimumSize = new Size(720, 720);
                        Screen screen = Screen.FromControl(Redline.Core.ParentWindow);
                        if (screen != null)
                        {
                            dialog.Width = Math.Max((int)(screen.Bounds.Width * 0.5f), dialog.Width);
                            dialog.Height = Math.Max((int)(screen.Bounds.Height * 0.75f), dialog.Height);
                        }
                    }
                    else
                    {

                        // Without the preview, the dialog is fixed-size and shrinks by the preview
                        // group's height, so only the layer controls remain.
                        dialog.MinimumSize = new Size(720, 250);
                        dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                        dialog.Height -= dialog.groupBoxPreview.Height;
                    }

                    // ShowDialog is repeated while it returns Retry. A handler sets DialogResult
                    // to Retry to close the form for a moment, the pick routine matching
                    // PickPointsType runs on the canvas, and the next showing continues with the
                    // picked data. Any other result ends the loop.
                    dResult = DialogResult.None;
                    do
                    {
                        // Leaves without showing again if the host core is gone or its parent
                        // window was disposed during a pick round; pOCGroupsList then stays null.
                        if (Redline.Core == null || Redline.Core.ParentWindow.IsDisposed)
                            return;

                        dResult = dialog.ShowDialog(Revu.Application.ParentWindow);

                        // A Retry with the Node pick type runs no pick and just shows the dialog
                        // again.
                        if (dResult == DialogResult.Retry)
                        {
                            if (dialog.PickPointsType == PickPointsEnum.Alignment)
                                dialog.GetManualPoints();
                            else if (dialog.PickPointsType == PickPointsEnum.SelectRegion)
                                dialog.GetRegionPoints();
                        }

                    } while (dResult == DialogResult.Retry);

                    // Only an OK close refreshes the host document view and, in AddLayer mode,
                    // records the analytics event.
                    if (dResult == DialogResult.OK)
                    {
                        if (pDialogOverlayType == DialogOverlayType.AddLayer)
                        {
                            Analytics.EventTrack(AnalyticsCategory.PDFAdd, "AddLayer");
                        }

                        Redline.Core.RefreshDocument();
                    }

                    if (pDialogOverlayType == DialogOverlayType.Overlay)
                    {
                        Analytics.EventTrack(AnalyticsCategory.FunctionResult, "Overlay", "Close");
                    }
                }

                // Still null unless ProcessOverlay filled it through ApplyLayeredPage.
                pOCGroupsList = dialog.m_oOCGroups;
                dialog.Dispose();

                // Gives keyboard focus back to the active document canvas after the modal dialog
                // is gone.
                Redline.Core.ActiveDocumentCanvas.Focus();
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Resets every working field and switches the target combo box to owner drawing, so
        /// comboBoxDocument_DrawItem renders each Document entry from its file name.
        /// </summary>
        public DialogOverlayPages2(IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            this._dmsManager = dmsManager;
            this.m_bToBackground = false;
            this.m_bPromptForFiles = false;

            InitializeComponent();

            this.m_oDocumentLayerItem = null;
            this.m_oLayers = null;
            this.m_oFreedLayerColors = new List<BBColor>();
            this.m_oSetDocuments = null;
            this.m_oSetPages = null;
            this.m_oDocuments = null;
            this.m_bShowManualAlignment = false;
            this.m_bRefreshing = false;

            this.m_ePickPointsType = PickPointsEnum.Node;

            this.m_bButtonAddInProcess = false;
            this.m_oButtonAddInProccessDocumentList = null;
            this.m_oButtonAddInProcessSkipList = null;
            // -1 means no add is in progress; buttonAdd_Click returns it to -1 whenever a batch
            // finishes.
            this.m_iButtonAddInProcessIndex = -1;

            this.comboBoxTargetDocument.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboBoxTargetDocument.DrawItem += new DrawItemEventHandler(comboBoxDocument_DrawItem);
            this._messageManager = messageManager;
        }

        #endregion

        #region InitializeDocuments

        /// <summary>
        /// Creates the private collection for documents opened only for reading, and routes its
        /// signature-clearing prompt to this dialog and its password prompt to the application.
        /// Every path that opens into m_oDocuments calls this first when the field is null.
        /// </summary>
        private void InitializeDocuments()
        {
            this.m_oDocuments = new Documents(null);
            this.m_oDocuments.OnShouldClearSignatures += Documents_OnShouldClearSignatures;
            this.m_oDocuments.OnPromptPassword += Revu.Application.DocumentsOnPromptPassword;
        }

        #endregion

        #region Init


        /// <summary>
        /// Configures the controls for the mode, seeds the list or the target item, creates the
        /// progress view model and hooks the host's progress event. It must run before the first
        /// ShowDialog, because RefreshDisplay and OnShown depend on the state set here.
        /// </summary>
        private bool Init(DialogOverlayType pDialogOverlayType,
                    Document pDocument,
                    Page pPage,
                    List<int> pSelectedPages,
                    bool pFindNextDocument = true,
                    List<Document> pDocuments = null,
                    List<Page> pPages = null,
                    List<string> pLayerNames = null)
        {
            m_eDialogOverlayType = pDialogOverlayType;

            switch (m_eDialogOverlayType)
            {
                // Overlay mode has no target, so the target row and the background checkbox are
                // hidden. The list moves up to the label's position and stretches down to 6 pixels
                // above the Add button; for example, a label at Y=20 and Add at Y=300 give a
                // height of 274.
                case DialogOverlayType.Overlay:
                    checkBoxBackground.Visible = false;
                    labelTargetDocument.Visible = false;
                    comboBoxTargetDocument.Visible = false;
                    buttonTargetDetail.Visible = false;

                    listViewLayers.Location = new Point(listViewLayers.Location.X, labelTargetDocument.Location.Y);
                    listViewLayers.Height = buttonAdd.Location.Y - listViewLayers.Location.Y - 6;
                    // The starting document becomes the base layer when it allows extraction,
                    // isn't a remote drawing, and no explicit list was passed. Otherwise the
                    // explicit lists are used, but only when all four are given.
                    if (pDocument != null && pDocument.DocSecurityFlags.CanExtract && pDocuments == null &&
                        !(pDocument.RemoteDocument is DrawingRemoteDocument))                   
                    {
                        DocumentLayerItem.DLIType eDLIType = DocumentLayerItem.DLIType.OverlayBase;

                        DocumentLayerItem oDocumentLayerItem = new DocumentLayerItem(
                            null,
                            pDocument,
                            pSelectedPages,
                            pPage != null ? pPage.Index : 0,
                            GetUniqueLayerName(pDocument),
                            BBColor.FromArgb(GetPrefLineColor(this.listViewLayers.Items.Count, eDLIType)), false, eDLIType);

                        this.listViewLayers.Items.Add(oDocumentLayerItem);
                    }
                    else if (pDocuments != null && pPages != null && pSelectedPages != null && pLayerNames != null)
                        AddDocumentsAndPages(pDocuments, pPages, pSelectedPages, pLayerNames);

                    // Pairs the base with the first other open document that FindNextDocument
                    // accepts, on that document's current page. When none is found, the Add flow
                    // opens automatically once the dialog is shown.
                    if (pFindNextDocument)
                    {
                        Document oFoundDocument = FindNextDocument();
                        if (oFoundDocument != null && oFoundDocument.DocSecurityFlags.CanExtract)
                        {
                            // The context is fetched again here to read the document's active page
                            // index.
                            DocumentContext oDocContext = Redline.Core.FindDocumentContext(oFoundDocument);
                            if (oDocContext != null)
                            {
                                DocumentLayerItem.DLIType eDLIType = DocumentLayerItem.DLIType.OverlayNormal;

                                DocumentLayerItem oDocumentLayerItem = new DocumentLayerItem(
                                    this.ActivePage,
                                    oFoundDocument,
                                    null,
                                    oDocContext.ActivePageIndex,
                                    GetUniqueLayerName(oFoundDocument),
                                    BBColor.FromArgb(GetPrefLineColor(this.listViewLayers.Items.Count, eDLIType)),
                                    false,
                                    eDLIType);

                                this.listViewLayers.Items.Add(oDocumentLayerItem);
                            }
                        }
                        else
                            m_bPromptForFiles = true;
                    }
                    break;

                // Target modes: the starting document becomes the hidden target item, with a
                // transparent color and the Target type, on the caller's selected pages and
                // current page.
                case DialogOverlayType.AddLayer:
                case DialogOverlayType.ImportLayer:
                case DialogOverlayType.WaterMark:

                    if (pDocument != null)
                    {
                        this.m_oDocumentLayerItem = new DocumentLayerItem(null,
                                                                            pDocument,
                                                                           pSelectedPages,
                                                                           pPage != null ? pPage.Index : 0,
                                                                           null,
                                                                           BBColor.Transparent,
                                                                           false,
                                                                           DocumentLayerItem.DLIType.Target);
                    }

                    // Starts the Add flow on first show when Add Open Files would find nothing to
                    // add.
                    m_bPromptForFiles = CheckAddOpenFiles() == false;

                    break;
            }

            // Progress starts empty. A count of 1 gives Documents_OnProgressDoc a non-zero divisor
            // before ProcessOverlay sets up its first stage.
            this.m_fProgressFactor = 0;
            this.m_fProgressStep = 0;
            this.m_iProgressCount = 1;
            // The progress view model runs ProcessOverlay as its work and calls
            // DialogProgress_OnProgressCancel when the user cancels.
            this.m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrOverlayingPages, true);
            this.m_oDialogProgress.OnProgressProcess += ProcessOverlay;
            this.m_oDialogProgress.OnProgressCancel += DialogProgress_OnProgressCancel;

            // Hooks the host collection's progress event; Dispose removes the handler, and only
            // events carrying OVERLAY_ID move the bar.
            Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;

            switch (m_eDialogOverlayType)
            {
                case DialogOverlayType.AddLayer:
                    Text = CoreLoc.Translated.StrLayers;
                    break;
                case DialogOverlayType.ImportLayer:
                    Text = CoreLoc.Translated.StrImportLayer;
                    break;
                case DialogOverlayType.WaterMark:
                    Text = CoreLoc.Translated.StrWaterMark;
                    checkBoxBackground.Visible = true;
                    break;
                case DialogOverlayType.Overlay:
                    Text = CoreLoc.Translated.StrOverlayPages2;
                    break;
            }

            // Syncs buttons and fields with the seeded list before the dialog first appears.
            RefreshDisplay();

            return true;
        }

        #endregion

        #region OnLoad

        /// <summary>
        /// Positions the up, down and delete buttons beside the layer list after the base form has
        /// loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            FormsUtil.LayoutVerticalButtons(this.listViewLayers, new Button[] { this.buttonUp, this.buttonDown, this.buttonDelete });
        }

        #endregion

        #region PrefLineColor

        /// <summary>
        /// Maps a list position to one of eight preference colors: Target and AddLayer types use
        /// the layer-add palette, and everything else uses the overlay palette. Positions 0 to 6
        /// get colors 1 to 7, while 7 and any other value, negative ones included, fall through to
        /// color 8. Example: an AddLayer item at index 2 gets LayerAddPagesColor3.
        /// </summary>
        private int GetPrefLineColor(int pIndex, DocumentLayerItem.DLIType pDLIType)
        {
            switch (pDLIType)
            {
                case DocumentLayerItem.DLIType.AddLayer:
                case DocumentLayerItem.DLIType.Target:
                    {
                        switch (pIndex)
                        {
                            case 0:
                                return APreferences.Keg.LayerAddPagesColor1;
                            case 1:
                                return APreferences.Keg.LayerAddPagesColor2;
                            case 2:
                                return APreferences.Keg.LayerAddPagesColor3;
                            case 3:
                                return APreferences.Keg.LayerAddPagesColor4;
                            case 4:
                                return APreferences.Keg.LayerAddPagesColor5;
                            case 5:
                                return APreferences.Keg.LayerAddPagesColor6;
                            case 6:
                                return APreferences.Keg.LayerAddPagesColor7;
                            // The default label shares the case 7 branch, so any out-of-range
                            // index reuses the last color.
                            default:
                            case 7:
                                return APreferences.Keg.LayerAddPagesColor8;
                        }
                    };
                case DocumentLayerItem.DLIType.OverlayBase:
                case DocumentLayerItem.DLIType.OverlayNormal:
                default:
                    {
                        switch (pIndex)
                        {
                            case 0:
                                return APreferences.Keg.OverlayPagesColor1;
                            case 1:
                                return APreferences.Keg.OverlayPagesColor2;
                            case 2:
                                return APreferences.Keg.OverlayPagesColor3;
                            case 3:
                                return APreferences.Keg.OverlayPagesColor4;
                            case 4:
                                return APreferences.Keg.OverlayPagesColor5;
                            case 5:
                                return APreferences.Keg.OverlayPagesColor6;
                            case 6:
                                return APreferences.Keg.OverlayPagesColor7;
                            default:
                            case 7:
                                return APreferences.Keg.OverlayPagesColor8;
                        }
                    };
            }
        }

        #endregion



        #region comboBoxDocument_DrawItem

        /// <summary>
        /// Owner-draws target combo entries. The closed edit area shows only the file name, while
        /// the drop-down list shows the full path, cut with an ellipsis to fit. Disabled entries
        /// use the gray text color. Index -1, drawn when nothing is selected, paints the background
        /// only. Exceptions are reported rather than rethrown, so a drawing failure stays inside
        /// the paint event.
        /// </summary>
        private void comboBoxDocument_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                if (e.Index > -1)
                {
                    Document oDocument = comboBoxTargetDocument.Items[e.Index] as Document;
                    if (oDocument != null)
                    {
                        e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                        Color foreColor = e.ForeColor;
                        if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                        {
                            foreColor = SystemColors.GrayText;
                        }

                        if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
                        {
                            TextFormatFlags Flags = TextFormatFlags.VerticalCenter |
                                                   TextFormatFlags.PreserveGraphicsClipping |
                                                   TextFormatFlags.PreserveGraphicsTranslateTransform;

                            string strText = Path.GetFileName(oDocument.FileName);
                            Rectangle oRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);

                            TextRenderer.DrawText(e.Graphics, strText, e.Font, oRect, foreColor, Flags);
                        }
                        else
                        {
                            TextFormatFlags Flags = TextFormatFlags.EndEllipsis |
                                                    TextFormatFlags.VerticalCenter |
                                                    TextFormatFlags.PreserveGraphicsClipping |
                                                    TextFormatFlags.PreserveGraphicsTranslateTransform;

                            string strText = oDocument.FileName;
                            Rectangle oRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);

                            TextRenderer.DrawText(e.Graphics, strText, e.Font, oRect, foreColor, Flags);
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
            }
        }

        #endregion

        #region DrawSubItem

        /// <summary>
        /// Owner-draws the color column (index 1) as a 12-pixel swatch centered in its cell; every
        /// other column falls back to default drawing. A transparent layer color is shown as a
        /// white square crossed by a red diagonal, so it stays visible on any background.
        /// </summary>
        private void listViewLayers_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                Color clrBackground = e.SubItem.BackColor;

                // This column doesn't use default drawing, so the selected row's cell background
                // is painted here: the highlight color when the list has focus, button face
                // otherwise.
                if (e.Item.Selected)
                {
                    if (listViewLayers.Focused)
                        clrBackground = SystemColors.Highlight;
                    else
                        clrBackground = SystemColors.ButtonFace;

                    Brush oBkBrush = new SolidBrush(clrBackground);
                    e.Graphics.FillRectangle(oBkBrush, e.SubItem.Bounds);
                    oBkBrush.Dispose();
                }

                int iSquareSize = 12;
                // Centering example: a cell at X=100 that is 60 wide gives (60-12)/2+100 = 124 for
                // the swatch's left edge.
                int iX = (e.SubItem.Bounds.Width - iSquareSize) / 2 + e.SubItem.Bounds.X;
                int iY = (e.SubItem.Bounds.Height - iSquareSize) / 2 + e.SubItem.Bounds.Y;

                // Compares packed ARGB values, so any color whose packed value equals that of
                // Color.Transparent is treated as transparent.
                bool bDrawTransparent = (e.Item as DocumentLayerItem).LayerColor.ToArgb() == Color.Transparent.ToArgb();
                BBColor bbColor = (e.Item as DocumentLayerItem).LayerColor;
                if (bDrawTransparent)
                {
                    bbColor = BBColor.White;
                }

                var oBrushLayerColor = new SolidBrush(bbColor.ToGDIColor());
                var oRect = new Rectangle(iX, iY, iSquareSize, iSquareSize);
                e.Graphics.FillRectangle(oBrushLayerColor, oRect);

                if (bDrawTransparent)
                {
                    // Draw a red diagonal line to signify transparency/white
                    e.Graphics.DrawLine(Pens.Red, oRect.Left, oRect.Bottom, oRect.Right, oRect.Top);
                }

                e.Graphics.DrawRectangle(Pens.Black, oRect);
                oBrushLayerColor.Dispose();
                return;
            }

            // Other columns keep the list's own drawing.
            e.DrawDefault = true;

        }

        #endregion

        #region listViewLayers_DrawColumnHeader

        /// <summary>
        /// With OwnerDraw set, the list raises this event for headers as well; setting DrawDefault
        /// keeps the standard header look.
        /// </summary>
        private void listViewLayers_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        #endregion

        #region RefreshDisplay

        /// <summary>
        /// Brings every control into line with the current list, selection and target. That covers
        /// the toggle button's place and arrow, the target combo's choices, which buttons are
        /// enabled, the alignment fields of a single selected item, and the Align button's caption.
        /// m_bRefreshing stays true for the whole pass so the change handlers it triggers don't
        /// write back, and the finally block clears it even if a step throws.
        /// </summary>
        private void RefreshDisplay()
        {
            m_bRefreshing = true;

            try
            {
                // Reacts only when the panel's visibility differs from the recorded state. A shown
                // panel moves the button to the panel's right edge with a back arrow; a hidden
                // panel moves it to the panel's left corner with a forward arrow.
                if (this.m_bShowManualAlignment != this.panelAlignment.Visible)
                {
                    if (this.panelAlignment.Visible)
                    {
                        this.buttonAlignManually.Location = new Point(this.panelAlignment.Location.X + this.panelAlignment.Width - this.buttonAlignManually.Width, this.buttonAlignManually.Location.Y);
                        this.buttonAlignManually.Image = global::Mirilix.Windows.Properties.Resources.nav_previous;
                        this.m_bShowManualAlignment = true;
                    }
                    else
                    {
                        this.buttonAlignManually.Location = this.panelAlignment.Location;
                        this.buttonAlignManually.Image = global::Mirilix.Windows.Properties.Resources.nav_next;
                        this.m_bShowManualAlignment = false;
                    }
                }

                // The combo is rebuilt from BuildDocumentsSelectList with the target item, so the
                // current target stays in the list, and it is reselected by reference; if the
                // target isn't found, nothing is selected.
                if (this.m_oDocumentLayerItem != null)
                {
                    try
                    {
                        this.comboBoxTargetDocument.SuspendLayout();
                        this.comboBoxTargetDocument.Items.Clear();
                        this.comboBoxTargetDocument.Items.AddRange(BuildDocumentsSelectList(this.m_oDocumentLayerItem));

                        for (int i = 0; i < this.comboBoxTargetDocument.Items.Count; i++)
                        {
                            if (this.comboBoxTargetDocument.Items[i] == this.m_oDocumentLayerItem.Document)
                            {
                                this.comboBoxTargetDocument.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    catch (Exception oEx)
                    {
                        PDFUtil.Report.Err(oEx);
                    }
                    finally
                    {
                        this.comboBoxTargetDocument.ResumeLayout();
                    }
                }

                int iCountItemsSelected = this.listViewLayers.SelectedItems.Count;

                // Up, down and delete work on any selection; Edit needs exactly one selected item.
                this.buttonDown.Enabled = iCountItemsSelected > 0;
                this.buttonUp.Enabled = iCountItemsSelected > 0;
                this.buttonDelete.Enabled = iCountItemsSelected > 0;
                this.buttonEdit.Enabled = iCountItemsSelected == 1;

                // Align needs two things to align: two list items in Overlay mode, or a target
                // plus at least one item.
                this.buttonAlign.Enabled = (this.listViewLayers.Items.Count > 1 || (this.m_oDocumentLayerItem != null && this.listViewLayers.Items.Count > 0));
                if (iCountItemsSelected == 1)
                {
                    DocumentLayerItem oDocumentLayerItem = this.listViewLayers.SelectedItems[0] as DocumentLayerItem;
                    // The base layer is the reference, so its fields show identity values (offset
                    // 0, scale 1, rotation 0) and the panel is locked.
                    if (oDocumentLayerItem.GetDLIType() == DocumentLayerItem.DLIType.OverlayBase)
                    {
                        this.numericUpDownOffsetX.Value = 0;
                        this.numericUpDownOffsetY.Value = 0;
                        this.numericUpDownScale.Value = 1;
                        this.numericUpDownRotation.Value = 0;
                        this.panelAlignment.Enabled = false;
                    }
                    else
                    {
                        // Values are converted by the item relative to the active page size.
                        // Setting a NumericUpDown's Value outside its Minimum..Maximum throws, so
                        // the converted values must stay within ±50000 for offsets, 0.01 to 10 for
                        // scale and ±360 for rotation.
                        this.numericUpDownOffsetX.Value = (decimal)oDocumentLayerItem.OffsetXFormatted(this.ActivePageWidth);
                        this.numericUpDownOffsetY.Value = (decimal)oDocumentLayerItem.OffsetYFormatted(this.ActivePageHeight);
                        this.numericUpDownScale.Value = (decimal)oDocumentLayerItem.ScaleFormated(this.ActivePageWidth, ActivePageHeight);
                        this.numericUpDownRotation.Value = (decimal)oDocumentLayerItem.Rotation;
                        this.panelAlignment.Enabled = true;
                    }
                }
                else
                {
                    this.numericUpDownOffsetX.Value = 0;
                    this.numericUpDownOffsetY.Value = 0;
                    this.numericUpDownScale.Value = 1;
                    this.numericUpDownRotation.Value = 0;
                    this.panelAlignment.Enabled = false;
                }

                // Enabled only while some open document could still be added, as decided by
                // CheckAddOpenFiles.
                this.buttonAddOpenFiles.Enabled = CheckAddOpenFiles();

                // The same button clears alignment when any item has align points and starts
                // picking otherwise, matching buttonAlign_Click.
                this.buttonAlign.Text = CheckAligned() ? CoreLoc.Translated.StrClearAlignment : CoreLoc.Translated.StrAlignPoints;
            }
            finally
            {
                m_bRefreshing = false;
            }
        }

        #endregion

        #region OnShow

        /// <summary>
        /// Runs once the form is visible, so any resumed work opens on top of it. The branches are
        /// exclusive and checked in this order: an add batch paused by Retry continues, a kept
        /// sub-dialog is reopened after a region pick, or the first Add flow starts when Init found
        /// nothing to add.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (m_bButtonAddInProcess)
            {
                buttonAdd_Click(null, null);
            }
            else if (m_oDialogAddDocumentLayerItem != null)
            {
                ShowDialogAddDocumentLayerItem();
            }
            else if (m_bPromptForFiles)
            {
                // Cleared first so later showings after a Retry don't start the Add flow again.
                m_bPromptForFiles = false;
                buttonAdd_Click(null, null);
            }
        }

        #endregion

        #region buttonAlignManually_Click

        /// <summary>
        /// Toggles the manual alignment panel; RefreshDisplay then moves the toggle button and
        /// swaps its arrow to match.
        /// </summary>
        private void buttonAlignManually_Click(object sender, EventArgs e)
        {
            this.panelAlignment.Visible = !this.panelAlignment.Visible;

            RefreshDisplay();
        }

        #endregion


        #region buttonAdd_Click

        /// <summary>
        /// Adds documents as layers. A fresh click takes the first document that can be offered,
        /// or, when there is none, lets the user browse for several files. Each document is checked
        /// for duplicates and extraction rights, given a type and a color, and passed to the
        /// add/edit sub-dialog. If that sub-dialog requests a region pick, the batch and index are
        /// saved and the method returns; OnShown calls it again after the pick, and the loop
        /// resumes at the saved index.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            Document targetDocument = null;
            // Called with null so every offerable document is listed; the sorted list's first
            // entry becomes the default choice.
            var documentsSelectList = BuildDocumentsSelectList(null);
            if (documentsSelectList.Length > 0)
                targetDocument = documentsSelectList[0];

            List<Document> oDocumentlist = null;
            // When resuming, the saved batch is reused instead of choosing again.
            if (this.m_bButtonAddInProcess)
            {
                oDocumentlist = this.m_oButtonAddInProccessDocumentList;
            }
            else
            {
                oDocumentlist = new List<Document>();
                if (targetDocument == null)
                    BrowseDocument(targetDocument, oDocumentlist, true);
                else
                    oDocumentlist.Add(targetDocument);
            }

            if (oDocumentlist.Count > 0)
            {
                // Example: a batch of three paused at index 1 resumes at 1, reopens the kept
                // sub-dialog for that entry, then handles index 2 from scratch.
                int startIdx = this.m_bButtonAddInProcess ? this.m_iButtonAddInProcessIndex : 0;

                for (int i = startIdx; i < oDocumentlist.Count; i++)
                {
                    Document oDocument = oDocumentlist[i];
                    // Rebuilt for each entry as all the other batch members, which
                    // BuildDocumentsSelectList then leaves out while this entry is being added.
                    m_oButtonAddInProcessSkipList = new HashSet<Document>(oDocumentlist);
                    m_oButtonAddInProcessSkipList.Remove(oDocument);

                    // The resumed entry already has its sub-dialog and item, so it is shown again
                    // instead of building a new one.
                    if (m_bButtonAddInProcess == true && i == startIdx)
                    {
                        ShowDialogAddDocumentLayerItem();
                    }
                    else
                    {
                        bool bAlreadyExists = false;
                        // A document already used by a list item is reported and skipped.
                        foreach (DocumentLayerItem oDocItem in this.listViewLayers.Items)
                        {
                            if (oDocItem.Document == oDocument)
                            {
                                this._messageManager.DoErrorMessage(CoreLoc.Translated.StrDocumentAlreadyExistsAsNewLayer);
                                bAlreadyExists = true;
                            }
                        }

                        if (bAlreadyExists)
                            continue;

                        // A document that forbids extraction can't be copied into a layer, so it
                        // is reported and skipped.
                        if (oDocument.DocSecurityFlags.CanExtract == false)
                        {
                            this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(oDocument.FileName)));
                            continue;
                        }

                        // first calculate the type and determine the color for the layer item
                        DocumentLayerItem.DLIType eDLIType = DocumentLayerItem.DLIType.OverlayNormal;

                        if (this.m_oDocumentLayerItem != null)
                            eDLIType = DocumentLayerItem.DLIType.AddLayer;
                        else if (this.listViewLayers.Items.Count == 0)
                            eDLIType = DocumentLayerItem.DLIType.OverlayBase;

                        // Freed colors are reused oldest first; otherwise the preference color for
                        // the next position is used. Example: after deleting a layer, the next
                        // added layer takes that layer's default color whatever its position.
                        BBColor prefColor = BBColor.FromArgb(GetPrefLineColor(this.listViewLayers.Items.Count, eDLIType));
                        if (this.m_oFreedLayerColors != null && this.m_oFreedLayerColors.Count > 0)
                        {
                            prefColor = m_oFreedLayerColors[0];
                            this.m_oFreedLayerColors.RemoveAt(0);
                        }

                        // New items start at page index 0 and get a name that clashes with neither
                        // target layers nor other list items.
                        DocumentLayerItem oDocumentLayerItemAdd = new DocumentLayerItem(
                            this.ActivePage,
                            oDocument, null,
                            0,
                            GetUniqueLayerName(oDocument),
                            prefColor,
                            this.m_eDialogOverlayType == DialogOverlayType.ImportLayer,
                            eDLIType);


                        // Kept in a field so that a Retry for a region pick can reach it from
                        // OnShown and GetRegionPoints. The last argument marks the item as the
                        // base when it will be the first overlay layer.
                        this.m_oDialogAddDocumentLayerItem = new DialogAddDocumentLayerItem(_messageManager);
                        if (this.m_oDialogAddDocumentLayerItem.Init(this, oDocumentLayerItemAdd, true, eDLIType == DocumentLayerItem.DLIType.OverlayBase)
                            && ShowDialogAddDocumentLayerItem() == DialogResult.Cancel)
                        {
                            // document may have already been opened for reading, close it (even though it created before the layer was cancelled)
                            if (this.m_oDocuments != null && this.m_oDocuments.Contains(oDocument))
                                this.m_oDocuments.Close(oDocument);
                        }
                    }

                    // ShowDialogAddDocumentLayerItem sets this form's DialogResult to Retry when a
                    // region pick is requested. Saving the batch and index here lets the Show loop
                    // close the form, run the pick and reopen it at the same place.
                    if (DialogResult == DialogResult.Retry)
                    {
                        this.m_bButtonAddInProcess = true;
                        this.m_oButtonAddInProccessDocumentList = oDocumentlist;
                        this.m_iButtonAddInProcessIndex = i;
                        return;
                    }
                }
            }

            // Reached when the batch has finished: all in-process state is cleared, so the next
            // click starts afresh.
            this.m_bButtonAddInProcess = false;
            this.m_oButtonAddInProccessDocumentList = null;
            this.m_oButtonAddInProcessSkipList = null;
            this.m_iButtonAddInProcessIndex = -1;
        }

        #endregion

        #region ShowDialogAddDocumentLayerItem

        /// <summary>
        /// Shows the kept sub-dialog and acts on its result. OK adds the returned item only when
        /// the sub-dialog was adding, then drops the sub-dialog. Retry moves the item's document
        /// from the temporary collection into the host, requests a region pick and closes this form
        /// with Retry, but keeps the sub-dialog for OnShown. Any other result drops the sub-dialog.
        /// The display is refreshed in every case.
        /// </summary>
        private DialogResult ShowDialogAddDocumentLayerItem()
        {
            DialogResult result = this.m_oDialogAddDocumentLayerItem.ShowDialog(this);

            switch (result)
            {
                case DialogResult.OK:

                    if (this.m_oDialogAddDocumentLayerItem.AddingDocumentLayerItem)
                        this.listViewLayers.Items.Add(this.m_oDialogAddDocumentLayerItem.DocumentLayerItemReturn);

                    this.m_oDialogAddDocumentLayerItem = null;

                    break;

                case DialogResult.Retry:
                    
                    if (this.m_oDialogAddDocumentLayerItem != null)
                        TransferDocumentFromTemp(this.m_oDialogAddDocumentLayerItem.DocumentLayerItem);

                    this.m_ePickPointsType = PickPointsEnum.SelectRegion;
                    // Setting DialogResult on a modal form closes it, which hands Retry back to
                    // the loop in Show.
                    this.DialogResult = DialogResult.Retry;
                    break;

                // Dialog Cancelled by Client application or external event (C502298)
                default:

                    // Clean up
                    this.m_oDialogAddDocumentLayerItem = null;
                    break;
            }

            RefreshDisplay();
            return result;
        }
        #endregion

        #region buttonEdit_Click

        /// <summary>
        /// Edits the single selected item in a new sub-dialog; the item counts as the base when
        /// there is no target and it sits at index 0.
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            if (this.listViewLayers.SelectedItems.Count == 1)
            {
                DocumentLayerItem oDocItem = this.listViewLayers.SelectedItems[0] as DocumentLayerItem;

                this.m_oDialogAddDocumentLayerItem = new DialogAddDocumentLayerItem(_messageManager);
                if (this.m_oDialogAddDocumentLayerItem.Init(this, oDocItem, false, this.m_oDocumentLayerItem == null && oDocItem.Index == 0))
                    ShowDialogAddDocumentLayerItem();

                RefreshDisplay();
            }
        }

        #endregion

        #region listViewLayers_DoubleClick

        private void listViewLayers_DoubleClick(object sender, EventArgs e)
        {
            this.buttonEdit_Click(sender, e);
        }
        #endregion

        #region BuildDocumentsSelectList

        /// <summary>
        /// Returns the sorted documents that may be chosen: open documents, then temporary ones,
        /// then the caller's, each at most once and only if extractable and not in the batch skip
        /// list. Documents already used by list items or by the target are removed, except the
        /// document of pDocumentLayerItem, so an item being edited keeps its own choice. With a
        /// null or Target item, DMS documents that can't be edited are also removed.
        /// </summary>
        internal Document[] BuildDocumentsSelectList(DocumentLayerItem pDocumentLayerItem)
        {
            HashSet<Document> oDocumentList = new HashSet<Document>();

            // add documents from core
            foreach (Document oDoc in Redline.Core.Documents)
            {
                // The set would ignore duplicates anyway; testing Contains first also skips the
                // extraction check for documents already taken.
                var include = (!oDocumentList.Contains(oDoc)
                              && (m_oButtonAddInProcessSkipList == null || !m_oButtonAddInProcessSkipList.Contains(oDoc)));

                if (include)
                    if (oDoc.DocSecurityFlags.CanExtract) // don't include a file that would not work with AddToLayer
                        oDocumentList.Add(oDoc);
            }

            // add documents from temp
            if (m_oDocuments != null)
                foreach (Document oDoc in m_oDocuments)
                {
                    var include = (!oDocumentList.Contains(oDoc)
                              && (m_oButtonAddInProcessSkipList == null || !m_oButtonAddInProcessSkipList.Contains(oDoc)));

                    if (include)
                        if (oDoc.DocSecurityFlags.CanExtract) // don't include a file that would not work with AddToLayer
                            oDocumentList.Add(oDoc);
                }

            // add in documents from added documents
            if (m_oSetDocuments != null)
                foreach (Document oDoc in this.m_oSetDocuments)
                {
                    var include = (!oDocumentList.Contains(oDoc)
                                && (m_oButtonAddInProcessSkipList == null || !m_oButtonAddInProcessSkipList.Contains(oDoc)));

                    if (include)
                        if (oDoc.DocSecurityFlags.CanExtract) // don't include a file that would not work with AddToLayer
                            oDocumentList.Add(oDoc);
                }

            // remove out any documents already in the list
            foreach (DocumentLayerItem oDocumentLayerItem in this.listViewLayers.Items)
            {
                // Example: while editing item B whose document is Y, every other item's document
                // is removed but Y stays.
                if (pDocumentLayerItem == null || oDocumentLayerItem.Document != pDocumentLayerItem.Document)
                    if (oDocumentList.Contains(oDocumentLayerItem.Document))
                        oDocumentList.Remove(oDocumentLayerItem.Document);
            }

            if (this.m_oDocumentLayerItem != null)
            {
                if (pDocumentLayerItem == null || m_oDocumentLayerItem.Document != pDocumentLayerItem.Document)
                    if (oDocumentList.Contains(this.m_oDocumentLayerItem.Document))
                        oDocumentList.Remove(this.m_oDocumentLayerItem.Document);
            }

            if (pDocumentLayerItem == null || pDocumentLayerItem.GetDLIType() == DocumentLayerItem.DLIType.Target)
            {
                // Issue 3874 don't allow going to DMS checked in file if it is the current document because
                //            AutomatedCheckInNonQA will try to set the checkin properties by calling a property dialog to the document
                //            and cause a crash.  If the document is not active, then the checkin properties aren't shown.
                oDocumentList.RemoveWhere(p => p.DMSDocument != null && p.DMSDocument.CanEdit(false) == false);
            }

            List<Document> oDocumentSelectList = new List<Document>();
            oDocumentSelectList.AddRange(oDocumentList);
            // List.Sort uses Document's default comparer, so the order is whatever Document's own
            // comparison defines.
            oDocumentSelectList.Sort();

            return oDocumentSelectList.ToArray();
        }

        #endregion

        /// <summary>
        /// Lets the user choose PDF files through the DMS open dialog and appends the resulting
        /// documents to pDocuments, which must not be null. OK maps each chosen DMS entry to a
        /// document. Retry falls back to a standard file dialog whose start folder comes from
        /// pDocument, the last list item, the target or the preference folder, in that order.
        /// Returns true when pDocuments holds any document afterward, including ones it held before
        /// the call.
        /// </summary>
        internal bool BrowseDocument(Document pDocument, List<Document> pDocuments,
            bool pAllowMultiselect)
        {
            List<ADMSDocument> oADMSDocuments = null;

            DialogResult result = _dmsManager.OpenFilesDialog(
                APreferences.Keg.InitialOpenDirectory,
                true,
                pAllowMultiselect,
                false,
                false,
                DMSFileFilterType.PDF,
                out oADMSDocuments);

            switch (result)
            {
                case DialogResult.OK:
                    // Without multiselect, only the first DMS entry is used.
                    if (pAllowMultiselect)
                    {
                        foreach (ADMSDocument oADMSDocument in oADMSDocuments)
                        {
                            Document oDocument = GetDocument(oADMSDocument);
                            if (oDocument != null)
                                pDocuments.Add(oDocument);
                        }
                    }
                    else
                    {
                        ADMSDocument oADMSDocument = oADMSDocuments[0];
                        Document oDocument = GetDocument(oADMSDocument);
                        if (oDocument != null)
                            pDocuments.Add(oDocument);
                    }
                    break;
                case DialogResult.Retry:
                    OpenFileDialog browseForPage = new OpenFileDialog();
                    browseForPage.DefaultExt = ".pdf";

                    // Only a starting document without a DMS entry seeds both the file name and
                    // the folder.
                    if (pDocument != null && pDocument.DMSDocument == null)
                    {
                        browseForPage.FileName = pDocument.FileName;
                        browseForPage.InitialDirectory = Path.GetDirectoryName(browseForPage.FileName);
                    }
                    else
                    {
                        if (this.listViewLayers.Items.Count > 0)
                        {
                            Document oDocument = (this.listViewLayers.Items[this.listViewLayers.Items.Count - 1] as DocumentLayerItem).Document;
                            if (oDocument != null && oDocument.DMSDocument == null)
                            {
                                browseForPage.InitialDirectory = Path.GetDirectoryName(oDocument.FileName);
                            }
                        }

                        // Each fallback applies only while the start folder is still empty.
                        if (string.IsNullOrEmpty(browseForPage.InitialDirectory) && this.m_oDocumentLayerItem != null)
                        {
                            Document oDocument = this.m_oDocumentLayerItem.Document;
                            if (oDocument != null && oDocument.DMSDocument == null)
                            {
                                browseForPage.InitialDirectory = Path.GetDirectoryName(oDocument.FileName);
                            }
                        }

                        if (string.IsNullOrEmpty(browseForPage.InitialDirectory))
                        {
                            // The preference folder is used only when the DMS manager says it
                            // isn't a DMS location, because OpenFileDialog browses the file
                            // system.
                            if (_dmsManager.IsADMS(APreferences.Keg.InitialOpenDirectory) == false)
                            {
                                browseForPage.InitialDirectory = APreferences.Keg.InitialOpenDirectory;
                            }
                        }
                    }

                    browseForPage.Filter = CoreLoc.Translated.StrFilterPDF;
                    browseForPage.FilterIndex = 0;
                    browseForPage.Multiselect = pAllowMultiselect;

                    if (browseForPage.ShowDialog(this) == DialogResult.OK)
                    {
                        // Each file is opened separately; a failure is reported and the remaining
                        // files still load.
                        foreach (string pFilename in browseForPage.FileNames)
                        {
                            try
                            {
                                Document oDocument = GetDocument(pFilename);
                                if (oDocument != null)
                                {
                                    if (oDocument.DocSecurityFlags.CanExtract)
                                        pDocuments.Add(oDocument);
                                    else
                                        this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(oDocument.FileName)));
                                }
                                else
                                    this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrErrOpeningFile, Path.GetFileName(pFilename)));
                            }
                            catch (Exception oEx)
                            {
                                this._messageManager.DoErrorMessage(oEx.Message);
                            }
                        }
                    }
                    break;
            }

            return pDocuments != null && pDocuments.Count > 0;
        }

        #region GetDocument

        /// <summary>
        /// Resolves a path to a document by looking first among the host's active and inactive
        /// documents, then in the temporary collection, and only then by a fresh open through the
        /// DMS manager into the temporary collection. A document found in the host is recorded in
        /// m_oSetDocuments when the open set contains it, so it stays offerable.
        /// </summary>
        private Document GetDocument(string pFilename)
        {
            Document oDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(pFilename);

            if (this.m_oDocuments == null)
                InitializeDocuments();

            if (oDocument == null)
            {
                // was opened for reading temporarily, return it
                oDocument = this.m_oDocuments[pFilename];

                if (oDocument == null)
                    oDocument = this._dmsManager.Open(pFilename, false, false, out _,
                                documents: this.m_oDocuments,
                                createDirectories: true,
                                saveChanges: true);
            }
            else
            {
                // use a active and/or inactive document, still needs to be made sure that it was opened for reading
                UpdateSetDocuments(oDocument);
            }

            return oDocument;
        }

        /// <summary>
        /// Same lookup for a DMS entry, keyed by its remote path. A new document is opened from the
        /// local copy into the temporary collection, and null is returned unless that open
        /// succeeds. For a document already loaded, the checkout state of its DMS entry is updated
        /// from the incoming entry. File format errors are reported and give null; other exceptions
        /// propagate to the caller.
        /// </summary>
        private Document GetDocument(ADMSDocument pADMSDocument)
        {
            try
            {
                Document oDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(pADMSDocument.RemoteFilePath);
                Documents.DocumentOpenResultEnu eOpenResult;

                if (this.m_oDocuments == null)
                    InitializeDocuments();

                if (oDocument == null)
                {
                    oDocument = this.m_oDocuments.Open(pADMSDocument.LocalFileName, false, out eOpenResult, false, pADMSDocument);
                    if (eOpenResult != Documents.DocumentOpenResultEnu.OpenSuccess)
                        return null;
                }
                else
                {
                    ADMSDocument oADMSDocActive = oDocument.DMSDocument as ADMSDocument;

                    // update checkout state with the incoming, more accurate checkout state                                                     
                    oADMSDocActive.UpdateCheckOut(pADMSDocument);
                    this.UpdateSetDocuments(oDocument);
                }

                return oDocument;
            }
            catch (PDFFileFormateException oEx)
            {
                PDFUtil.Report.Err(oEx);
                _messageManager.DoErrorMessage(oEx.Message);
            }

            return null;
        }
        #endregion

        #region GetExitsingLayers
        /// <summary>
        /// Names of the optional-content groups already in the target's catalog; an empty array in
        /// Overlay mode or when the target has no such properties.
        /// </summary>
        internal string[] GetExitsingLayers()
        {
            List<string> oLayerNameList = new List<string>();

            if (this.m_oDocumentLayerItem != null && this.m_oDocumentLayerItem.Document != null && this.m_oDocumentLayerItem.Document.DocCatalog != null &&
                this.m_oDocumentLayerItem.Document.DocCatalog.OCProperties != null)
            {
                foreach (OCGroup oOCGroup in this.m_oDocumentLayerItem.Document.DocCatalog.OCProperties.GetOCGroups())
                {
                    oLayerNameList.Add(oOCGroup.Name);
                }
            }
            return oLayerNameList.ToArray();
        }
        #endregion

        #region GetUniqueLayerName

        /// <summary>
        /// Starts from the document's short file name without extension and appends a rising number
        /// until the name clashes with neither a target group nor another document's list item.
        /// Items of pDocument itself are ignored, so an item never clashes with its own name. Any
        /// change triggers a full recheck, because a new suffix may match a name already passed.
        /// Example: with existing layers plan and plan1, a document named plan gets plan2.
        /// </summary>
        internal string GetUniqueLayerName(Document pDocument)
        {
            int iName = 0;
            string strLayerName = pDocument.TitleBuilder.BuildShortFileNameWithoutExtension();
            string strTestLayerName = strLayerName;
            bool bRetest = true;

            while (bRetest == true)
            {
                bRetest = false;

                if (this.m_oDocumentLayerItem != null && this.m_oDocumentLayerItem.Document != null &&
                this.m_oDocumentLayerItem.Document.DocCatalog != null &&
                this.m_oDocumentLayerItem.Document.DocCatalog.OCProperties != null)
                {
                    foreach (OCGroup oOCGroup in this.m_oDocumentLayerItem.Document.DocCatalog.OCProperties.GetOCGroups())
                    {
                        if (strTestLayerName == oOCGroup.Name)
                        {
                            strTestLayerName = strLayerName + (++iName).ToString();
                            bRetest = true;
                        }
                    }
                }

                foreach (DocumentLayerItem docLayer in this.listViewLayers.Items)
                {
                    if (docLayer.Document != pDocument)
                        if (docLayer.LayerName == strTestLayerName)
                        {
                            strTestLayerName = strLayerName + (++iName).ToString();
                            bRetest = true;
                        }
                }
            }

            return strTestLayerName;
        }

        #endregion

        #region ActivePageWidth

        /// <summary>
        /// Width of the reference page: the target's current page when a target exists, otherwise
        /// the first list item's; -1 when neither exists.
        /// </summary>
        public float ActivePageWidth
        {
            get
            {
                if (this.m_oDocumentLayerItem != null)
                    return this.m_oDocumentLayerItem.CurrentPage.Width;
                else if (this.listViewLayers.Items.Count > 0)
                    return ((DocumentLayerItem)this.listViewLayers.Items[0]).CurrentPage.Width;
                else
                    return -1;
            }
        }

        #endregion

        #region ActivePageHeight

        /// <summary>
        /// Height of the same reference page that ActivePageWidth uses, with -1 under the same
        /// conditions.
        /// </summary>
        public float ActivePageHeight
        {
            get
            {
                if (this.m_oDocumentLayerItem != null)
                    return this.m_oDocumentLayerItem.CurrentPage.Height;
                else if (this.listViewLayers.Items.Count > 0)
                    return ((DocumentLayerItem)this.listViewLayers.Items[0]).CurrentPage.Height;
                else
                    return -1;
            }
        }
        #endregion

        #region ActivePage

        /// <summary>
        /// Page that new items are built against; null before any item exists, which is the case
        /// for the first layer added in Overlay mode.
        /// </summary>
        public Page ActivePage
        {
            get
            {
                if (this.m_oDocumentLayerItem != null)
                    return this.m_oDocumentLayerItem.CurrentPage;
                else if (this.listViewLayers.Items.Count > 0)
                    return ((DocumentLayerItem)this.listViewLayers.Items[0]).CurrentPage;
                else
                    return null;
            }
        }

        #endregion


        #region listViewLayers_SelectedIndexChanged

        /// <summary>
        /// A selection change refreshes the alignment fields and the button states.
        /// </summary>
        private void listViewLayers_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDisplay();
        }
        #endregion

        #region comboBoxTargetDocument_SelectedIndexChanged
        /// <summary>
        /// Ignores changes made by RefreshDisplay itself. A user choice swaps the target item's
        /// document and resets the item to the active page. The combo is shown only in target
        /// modes, where m_oDocumentLayerItem is set.
        /// </summary>
        private void comboBoxTargetDocument_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            if (this.comboBoxTargetDocument.SelectedItem != this.m_oDocumentLayerItem.Document && this.comboBoxTargetDocument.SelectedItem != null)
            {
                this.m_oDocumentLayerItem.ReplaceDocument(this.comboBoxTargetDocument.SelectedItem as Document);
                this.m_oDocumentLayerItem.ResetLayerItem(this.ActivePage, false);
            }

            RefreshDisplay();
        }
        #endregion

        #region buttonTargetDetail_Click

        /// <summary>
        /// Opens the sub-dialog on the target item itself; the last argument is true unless
        /// Background is checked.
        /// </summary>
        private void buttonTargetDetail_Click(object sender, EventArgs e)
        {
            if (this.m_oDocumentLayerItem != null)
            {
                DialogAddDocumentLayerItem oDialog = new DialogAddDocumentLayerItem(_messageManager);
                if (oDialog.Init(this, this.m_oDocumentLayerItem, false, !this.checkBoxBackground.Checked))
                    oDialog.ShowDialog();

                RefreshDisplay();
            }
        }
        #endregion

        #region buttonUp_Click

        /// <summary>
        /// Moves each selected item up one place, walking the selection from the top with a
        /// boundary that grows by one per item, so selected items already packed at the top stay in
        /// order. Example: with A, B, C and only C selected, C moves to index 1. Types are then
        /// recomputed for every item, because the type depends on position, as in buttonAdd_Click
        /// where the first item in Overlay mode is OverlayBase.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            try
            {
                this.listViewLayers.SuspendLayout();
                int iUpBoundary = 0;
                for (int i = 0; i < this.listViewLayers.SelectedItems.Count; i++)
                {
                    DocumentLayerItem oItem = this.listViewLayers.SelectedItems[i] as DocumentLayerItem;
                    if (oItem.Index > iUpBoundary)
                    {
                        int iLoc = oItem.Index;
                        this.listViewLayers.Items.Remove(oItem);
                        this.listViewLayers.Items.Insert(iLoc - 1, oItem);
                    }
                    iUpBoundary++;
                }

                foreach (DocumentLayerItem docItem in this.listViewLayers.Items)
                    docItem.UpdateDLIType(this.m_oDocumentLayerItem != null);
            }
            finally
            {
                this.listViewLayers.ResumeLayout();
            }

            RefreshDisplay();
        }

        #endregion

        #region buttonDown_Click

        /// <summary>
        /// Mirror of buttonUp_Click: it walks the selection from the bottom with a boundary that
        /// shrinks per item, so selected items already at the bottom stay put, and types are
        /// recomputed afterward.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            try
            {
                this.listViewLayers.SuspendLayout();
                int iLowBoundary = this.listViewLayers.Items.Count - 1;
                for (int i = this.listViewLayers.SelectedItems.Count - 1; i >= 0; i--)
                {
                    DocumentLayerItem oItem = this.listViewLayers.SelectedItems[i] as DocumentLayerItem;
                    if (oItem.Index < iLowBoundary)
                    {
                        int iLoc = oItem.Index;
                        this.listViewLayers.Items.Remove(oItem);
                        this.listViewLayers.Items.Insert(iLoc + 1, oItem);
                    }
                    iLowBoundary--;
                }

                foreach (DocumentLayerItem docItem in this.listViewLayers.Items)
                    docItem.UpdateDLIType(this.m_oDocumentLayerItem != null);
            }
            finally
            {
                this.listViewLayers.ResumeLayout();
            }

            RefreshDisplay();
        }
        #endregion

        #region buttonDelete_Click

        /// <summary>
        /// Removes selected items from the end of the selection backward, so earlier positions in
        /// SelectedItems stay valid while the list shrinks. Each removed item's default color is
        /// kept for the next add, and types are recomputed because positions changed.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                this.listViewLayers.SuspendLayout();

                for (int i = this.listViewLayers.SelectedItems.Count - 1; i >= 0; i--)
                {
                    DocumentLayerItem docItem = this.listViewLayers.SelectedItems[i] as DocumentLayerItem;
                    if (docItem != null)
                        m_oFreedLayerColors.Add(docItem.DefaultLayerColor);
                    this.listViewLayers.Items.Remove(this.listViewLayers.SelectedItems[i]);
                }

                foreach (DocumentLayerItem docItem in this.listViewLayers.Items)
                    docItem.UpdateDLIType(this.m_oDocumentLayerItem != null);
            }
            finally
            {
                this.listViewLayers.ResumeLayout();
            }

            RefreshDisplay();
        }
        #endregion

        #region numericUpDownRotation_ValueChanged

        /// <summary>
        /// Writes the new rotation to the single selected item; writes made by RefreshDisplay are
        /// ignored.
        /// </summary>
        private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            if(this.listViewLayers.SelectedItems.Count == 1)
            {
                (this.listViewLayers.SelectedItems[0] as DocumentLayerItem).Rotation = (float)this.numericUpDownRotation.Value;
                RefreshDisplay();
            }
            RefreshDisplay();
        }
        #endregion

        #region numericUpDownScale_ValueChanged

        /// <summary>
        /// Scale is converted by the item relative to the active page size before it is stored.
        /// </summary>
        private void numericUpDownScale_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            if (this.listViewLayers.SelectedItems.Count == 1)
            {
                (this.listViewLayers.SelectedItems[0] as DocumentLayerItem).SetScaleFormated(this.ActivePageWidth, this.ActivePageHeight, (float)this.numericUpDownScale.Value);
                RefreshDisplay();
            }
        }
        #endregion

        #region numericUpDownOffsetX_ValueChanged

        /// <summary>
        /// Stores the horizontal offset, converted relative to the active page width.
        /// </summary>
        private void numericUpDownOffsetX_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            if (this.listViewLayers.SelectedItems.Count == 1)
            {
                (this.listViewLayers.SelectedItems[0] as DocumentLayerItem).SetOffsetXFormatted(this.ActivePageWidth, (float)this.numericUpDownOffsetX.Value);
                RefreshDisplay();
            }
        }
        #endregion

        #region numericUpDownOffsetY_ValueChanged

        /// <summary>
        /// Stores the vertical offset, converted relative to the active page height.
        /// </summary>
        private void numericUpDownOffsetY_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            if (this.listViewLayers.SelectedItems.Count == 1)
            {
                (this.listViewLayers.SelectedItems[0] as DocumentLayerItem).SetOffsetYFormatted(this.ActivePageHeight,(float)this.numericUpDownOffsetY.Value);
                RefreshDisplay();
            }
        }
        #endregion

        #region FindNextDocument
        /// <summary>
        /// Returns the first open document, in the host's order, that isn't the target, allows
        /// extraction and remote save-as, isn't a remote drawing, isn't already a list item (file
        /// names compared without regard to case) and has a document context; null when none
        /// qualifies.
        /// </summary>
        private Document FindNextDocument()
        {
            foreach (Document oDoc in Redline.Core.GetDocuments())
            {
                bool bActuallyRemote = oDoc.RemoteDocument is DrawingRemoteDocument;

                if (this.m_oDocumentLayerItem == null || this.m_oDocumentLayerItem.Document == null || String.Compare(this.m_oDocumentLayerItem.Document.FileName, oDoc.LocalFileName, true) != 0)
                {
                    if (oDoc.DocSecurityFlags.CanExtract && oDoc.DocSecurityFlags.CanSaveAsRemote && !bActuallyRemote)
                    {
                        bool bFound = false;
                        for (int i = 0; i < this.listViewLayers.Items.Count; i++)
                        {
                            if (String.Compare((this.listViewLayers.Items[i] as DocumentLayerItem).FileName, oDoc.LocalFileName, true) == 0)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            DocumentContext oDocContext = Redline.Core.FindDocumentContext(oDoc);
                            if (oDocContext != null)
                                return oDoc;
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region buttonAddOpenFiles_Click
        /// <summary>
        /// Adds every open document that qualifies, using FindNextDocument's tests apart from the
        /// remote-drawing check. Each item starts with the document's active page as its page list.
        /// The count grows as items are added, so in an empty Overlay list the first item becomes
        /// the base and later ones stay normal.
        /// </summary>
        private void buttonAddOpenFiles_Click(object sender, EventArgs e)
        {
            foreach (Document oDoc in Redline.Core.GetDocuments())
            {
                if (this.m_oDocumentLayerItem == null || String.Compare(this.m_oDocumentLayerItem.FileName, oDoc.LocalFileName, true) != 0)
                {
                    if (oDoc.DocSecurityFlags.CanExtract && oDoc.DocSecurityFlags.CanSaveAsRemote)
                    {
                        bool bFound = false;
                        for (int i = 0; i < this.listViewLayers.Items.Count; i++)
                        {
                            if (String.Compare((this.listViewLayers.Items[i] as DocumentLayerItem).FileName, oDoc.LocalFileName, true) == 0)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            DocumentContext oDocContext = Redline.Core.FindDocumentContext(oDoc);
                            if (oDocContext != null)
                            {
                                List<int> oPageIndexes = new List<int>(new int[] { oDocContext.ActivePageIndex });

                                DocumentLayerItem.DLIType eDLIType = DocumentLayerItem.DLIType.OverlayNormal;
                                if (this.m_oDocumentLayerItem != null)
                                    eDLIType = DocumentLayerItem.DLIType.AddLayer;
                                else if (this.listViewLayers.Items.Count == 0)
                                    eDLIType = DocumentLayerItem.DLIType.OverlayBase;

                                // Freed colors are used first, then the preference color for the
                                // next position, as in buttonAdd_Click.
                                BBColor prefColor = BBColor.FromArgb(GetPrefLineColor(this.listViewLayers.Items.Count, eDLIType));
                                if (this.m_oFreedLayerColors != null && this.m_oFreedLayerColors.Count > 0)
                                {
                                    prefColor = m_oFreedLayerColors[0];
                                    this.m_oFreedLayerColors.RemoveAt(0);
                                }

                                DocumentLayerItem oDocumentLayerItem = new DocumentLayerItem(
                                    this.ActivePage,
                                    oDoc,
                                    oPageIndexes,
                                    0,
                                    GetUniqueLayerName(oDoc), prefColor,
                                    this.m_eDialogOverlayType == DialogOverlayType.ImportLayer,
                                    eDLIType);

                                this.listViewLayers.Items.Add(oDocumentLayerItem);
                            }
                        }
                    }
                }
            }

            RefreshDisplay();
        }
        #endregion

        #region CheckAddOpenFiles()
        /// <summary>
        /// Tells whether buttonAddOpenFiles_Click could find anything, using the same filters
        /// without the document-context test, and returns at the first qualifying document. False
        /// when the host or its document collection is missing or empty.
        /// </summary>
        private bool CheckAddOpenFiles()
        {
            if (Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0)
                return false;

            foreach (Document oDoc in Redline.Core.Documents)
            {
                if (this.m_oDocumentLayerItem == null || String.Compare(this.m_oDocumentLayerItem.FileName, oDoc.LocalFileName, true) != 0)
                {
                    if (oDoc.DocSecurityFlags.CanExtract && oDoc.DocSecurityFlags.CanSaveAsRemote)
                    {
                        bool bFound = false;
                        for (int i = 0; i < this.listViewLayers.Items.Count; i++)
                        {
                            if (String.Compare((this.listViewLayers.Items[i] as DocumentLayerItem).FileName, oDoc.LocalFileName, true) == 0)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        #region buttonDefaults_Click

        /// <summary>
        /// Opens the defaults dialog; the flag tells it whether the dialog is in Overlay mode,
        /// which has no target.
        /// </summary>
        private void buttonDefaults_Click(object sender, EventArgs e)
        {
            DialogLayerAddDefaults dialog = new DialogLayerAddDefaults();
            if (dialog.Init(this.m_oDocumentLayerItem == null))
                dialog.ShowDialog();
        }
        #endregion

        #region buttonAlign_Click
        /// <summary>
        /// Read by the Show loop after a Retry to choose the pick routine.
        /// </summary>
        private PickPointsEnum PickPointsType
        {
            get { return m_ePickPointsType; }
        }

        /// <summary>
        /// True when any list item holds align points; the target item isn't checked.
        /// </summary>
        private bool CheckAligned()
        {
            if (this.listViewLayers.Items.Count > 0)
            {
                foreach (DocumentLayerItem docLayerItem in this.listViewLayers.Items)
                {
                    if (docLayerItem.AlignPoints != null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works as a toggle. If any item is aligned, the points of all list items are cleared.
        /// Otherwise each list item's document is moved into the host, and the form closes with
        /// Retry so the Show loop runs GetManualPoints.
        /// </summary>
        private void buttonAlign_Click(object sender, EventArgs e)
        {
            if (CheckAligned())
            {
                foreach (DocumentLayerItem docLayerItem in this.listViewLayers.Items)
                    docLayerItem.AlignPoints = null;

                RefreshDisplay();
            }
            else
            {
                foreach (DocumentLayerItem docLayerItem in this.listViewLayers.Items)
                {
                    // Points are picked on the main canvas, so each document must be open in the
                    // host rather than only in the temporary collection.
                    TransferDocumentFromTemp(docLayerItem);
                }

                this.m_ePickPointsType = PickPointsEnum.Alignment;
                this.DialogResult = DialogResult.Retry;
            }
        }

        /// <summary>
        /// Records a host document in m_oSetDocuments, without duplicates, and only when the open
        /// set contains it.
        /// </summary>
        private void UpdateSetDocuments(Document pDocument)
        {
            if (!SetContainsInactiveDocument(pDocument))
                return;

            if (this.m_oSetDocuments == null)
                this.m_oSetDocuments = new List<Document>();

            if (!this.m_oSetDocuments.Contains(pDocument))
                this.m_oSetDocuments.Add(pDocument);
        }

        /// <summary>
        /// Looks up the dock tab registered as "Sets"; false when that tab is missing, isn't a set
        /// tab, or has no set file loaded.
        /// </summary>
        private bool SetContainsInactiveDocument(Document pDocument)
        {
            bool bResult = false;

            DockTabPageSet oDockTabPSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
            if (oDockTabPSet != null && oDockTabPSet.PageSetBEXFile != null)
            {
                bResult = oDockTabPSet.PageSetBEXFile.ContainsDocument(pDocument);
            }

            return bResult;
        }

        /// <summary>
        /// Makes sure the item's document is open in the host so its pages can be shown for
        /// picking; documents that already have a context are left alone. A document held by the
        /// set but not by the temporary collection is activated in place. Otherwise the temporary
        /// copy is closed, the same file is reopened in the host, the item is pointed at the new
        /// document, and the kept sub-dialog is told about the swap. Returns false when activation
        /// gives no context or the reopened document can't replace the old one.
        /// </summary>
        private bool TransferDocumentFromTemp(PageRangeDocItem pDocItem)
        {
            if (Redline.Core.FindDocumentContext(pDocItem.Document) == null)
            {
                // Captured before closing, so the reopen keeps the same DMS entry.
                var remote = pDocItem.Document.DMSDocument as ADMSDocument;
                // Is this document in the temps?
                if (!this.m_oDocuments.ContainsInactive(pDocItem.Document) && SetContainsInactiveDocument(pDocItem.Document))
                {
                    // if the document is in set docs but not this.m_oDocuments then it has become active for some other reason
                    //   activate it so that alignment can continue
                    ((IActiveDataOLD)Redline.Core).ActivateDocument(pDocItem.Document);

                    if (remote != null)
                    {
                        remote.RefreshCheckOutState();
                    }

                    Redline.Core.Documents.ActivateNewDocument(pDocItem.Document);

                    if (Redline.Core.FindDocumentContext(pDocItem.Document) == null)
                    {
                        return false;
                    }
                }
                else
                {
                    // Names are saved first, because the reopen and the error message still need
                    // them after the old document is closed.
                    string strFilename = pDocItem.FileName;
                    string strShortFilename = pDocItem.ShortFileName;
                    m_oDocuments.Close(pDocItem.Document);
                    Documents.DocumentOpenResultEnu eOpenResult;
                    Document docSource = Redline.Core.Documents.Open(strFilename, false, out eOpenResult, dmsDoc: remote, doubleCheckForDuplicateFile: true);
                    if (!pDocItem.ReplaceDocument(docSource))
                    {
                        this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrProblemReopeningDoc, strShortFilename));
                        return false;
                    }

                    if (this.m_oDialogAddDocumentLayerItem != null)
                    {
                        this.m_oDialogAddDocumentLayerItem.UpdateReplacedDocument(pDocItem, docSource);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects three alignment points for each document, the target first if there is one,
        /// then the list items in order. For each, the document's tab is activated and moved to the
        /// item's first page, or to page 0 when it has no page list, and the user picks points. The
        /// first pick fixes a region and rotation that are passed to every later pick. A cancelled
        /// pick clears the points of all list items.
        /// </summary>
        private void GetManualPoints()
        {
            bool bFirstItem = true;
            bool bAlignmentFailed = false;
            List<DocumentLayerItem> oDocItems = new List<DocumentLayerItem>();

            if (m_oDocumentLayerItem != null)
                oDocItems.Add(this.m_oDocumentLayerItem);

            foreach (DocumentLayerItem odocLayerItem in this.listViewLayers.Items)
                oDocItems.Add(odocLayerItem);

            int iFixedRotation = 0;
            List<BBPointF> fixedRegion = null;
            foreach (DocumentLayerItem docLayerItem in oDocItems)
            {
                DocumentContext docContext = Redline.Core.ActiveDocumentContext;
                if (docContext == null || docLayerItem.Document != docContext.Document)
                {
                    // With no visible tab for a document, picking stops at once: points already
                    // taken stay, and the pick type becomes Node.
                    PDFTabHeaderControl oTabHeaderFound = Revu.Application.MainWorkspaceContainerControl.TryGetTabFirstVisible(docLayerItem.Document);
                    if (oTabHeaderFound == null)
                    {
                        this.m_ePickPointsType = PickPointsEnum.Node;
                        return;
                    }

                    if (oTabHeaderFound.WorkspaceControl != Revu.Application.ActiveWorkspaceControl)
                    {
                        Revu.Application.MainWorkspaceContainerControl.DoActivate(oTabHeaderFound.WorkspaceControl);
                    }

                    oTabHeaderFound.WorkspaceControl.ActiveTabHeader = oTabHeaderFound;
                }

                docContext = Redline.Core.ActiveDocumentContext;

                List<int> oPages = docLayerItem.Pages;
                if (oPages != null)
                {
                    if (docContext.ActivePageIndex != oPages[0])
                        docContext.SetActivePageIndex(oPages[0]);
                }
                else
                    docContext.SetActivePageIndex(0);

                // The instructions appear only before the first pick; literal \r\n sequences in
                // the translated text are turned into real line breaks.
                if (bFirstItem)
                    Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrManualCompareInstructions.Replace("\\r\\n", "\r\n"), KEY_OVERLAY_GET_POINTS_MSG);

                Page pageReturned;
                BBPointF[] pPointsReturned;
                // Asks for 3 points. fixedRegion and iFixedRotation are null and 0 on the first
                // call and carry the first document's result after that.
                if (Revu.Application.GetPoints(3, false, out pageReturned, fixedRegion, iFixedRotation, docLayerItem.IsTarget, out pPointsReturned))
                {
                    if (fixedRegion == null)
                    {
                        fixedRegion = new List<BBPointF>(pPointsReturned);
                        iFixedRotation = pageReturned.Rotate;
                    }

                    // Only list items are mapped back through the inverse of the page rotation;
                    // the target's points are kept as returned.
                    if (docLayerItem != this.m_oDocumentLayerItem)
                    {
                        RotatePoints(pageReturned, ref pPointsReturned, true);
                    }
                    
                    docLayerItem.AlignPoints = pPointsReturned;
                    // An aligned item is limited to the single page its points were picked on.
                    docLayerItem.ForceRangeToSinglePage(pageReturned.Index);
                }
                else
                {
                    bAlignmentFailed = true;
                    break;
                }

                bFirstItem = false;
            }

            if (bAlignmentFailed == true)
            {
                foreach (DocumentLayerItem DItem in this.listViewLayers.Items)
                    DItem.AlignPoints = null;
            }

            RefreshDisplay();
        }

        /// <summary>
        /// Lets the user draw a region for the kept sub-dialog's item on the item's first page, and
        /// stores the region together with the page it was drawn on. Returns early when no
        /// sub-dialog is kept or the document has no visible tab; a cancelled draw leaves the item
        /// unchanged. The item's page list must hold at least one entry, because its first entry is
        /// read directly.
        /// </summary>
        private void GetRegionPoints()
        {
            if (this.m_oDialogAddDocumentLayerItem == null)
                return;

            DocumentLayerItem oDocItem = m_oDialogAddDocumentLayerItem.DocumentLayerItem;
            DocumentContext docContext = Redline.Core.ActiveDocumentContext;

            if (docContext == null || docContext.Document != oDocItem.Document)
            {
                PDFTabHeaderControl oTabHeaderFound = Revu.Application.MainWorkspaceContainerControl.TryGetTabFirstVisible(oDocItem.Document);
                if (oTabHeaderFound == null)
                {
                    this.m_ePickPointsType = PickPointsEnum.Node;
                    return;
                }

                if (oTabHeaderFound.WorkspaceControl != Revu.Application.ActiveWorkspaceControl)
                {
                    Revu.Application.MainWorkspaceContainerControl.DoActivate(oTabHeaderFound.WorkspaceControl);
                }

                oTabHeaderFound.WorkspaceControl.ActiveTabHeader = oTabHeaderFound;
            }

            docContext = Redline.Core.ActiveDocumentContext;

            if (docContext.ActivePageIndex != m_oDialogAddDocumentLayerItem.DocumentLayerItem.Pages[0])
                docContext.SetActivePageIndex(m_oDialogAddDocumentLayerItem.DocumentLayerItem.Pages[0]);

            Page pagePicked;
            BBPointF[] pointsDrawn;
            if (Revu.Application.GetRegion(out pagePicked, out pointsDrawn, false))
            {
                oDocItem.Region = pointsDrawn;
                oDocItem.ForceRangeToSinglePage(pagePicked.Index);
            }

            RefreshDisplay();
        }

        /// <summary>
        /// Maps the points through a matrix built from the page's rotation: a translation chosen
        /// per angle, then the rotation, inverted when pInvert is true. Pages with rotation 0 are
        /// left unchanged, and other angles besides 90, 180 and 270 get the rotation without any
        /// translation. Example: for a 612 by 792 page at 90 degrees, the translation is (791, 0).
        /// </summary>
        private void RotatePoints(Page pPage, ref BBPointF[] pPoints, bool pInvert)
        {
            if (pPage.Rotate != 0)
            {
                BBMatrix oMatrix = BBMatrix.Identity;

                switch (pPage.Rotate)
                {
                    case 90:
                        oMatrix.Translate((pPage.Height - 1), 0); // Minus 1 due to this rotation using normals which can hit boundaries
                        break;
                    case 180:
                        oMatrix.Translate(pPage.Width, pPage.Height);
                        break;
                    case 270:
                        oMatrix.Translate(0, pPage.Width - 1);// Minus 1 due to this rotation using normals which can hit boundaries
                        break;
                }

                oMatrix.Rotate(pPage.Rotate);
                if (pInvert)
                    oMatrix.Invert();

                oMatrix.TransformPoints(pPoints);
            }
        }

        #endregion

        #region listViewLayers_KeyDown
        /// <summary>
        /// The Delete key removes the selected items, exactly like the delete button.
        /// </summary>
        private void listViewLayers_KeyDown(object sender, KeyEventArgs e)
        {
            Keys keyData = e.KeyData;

            if (keyData == Keys.Delete)
            {
                this.buttonDelete_Click(sender, e);
            }
        }

        #endregion

        #region OK

        /// <summary>
        /// Checks the list and then runs the overlay. While focus is on a NumericUpDown, the close
        /// is cancelled and nothing runs. With no items, or with only one item and no target, an
        /// error is shown and the dialog stays open. Otherwise the list is copied into m_oLayers,
        /// ProcessOverlay runs through the progress view model, and the temporary collection is
        /// closed.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.ActiveControl is NumericUpDown)
            {
                // Setting DialogResult to None keeps the modal form open after the click.
                this.DialogResult = DialogResult.None;
                return;
            }

            if (this.listViewLayers.Items.Count == 0)
            {
                this._messageManager.DoErrorMessage(CoreLoc.Translated.StrErrNoDocumentsToOverlay);
                this.DialogResult = DialogResult.None;
                return;
            }

            if (this.m_oDocumentLayerItem == null && listViewLayers.Items.Count == 1)
            {
                this._messageManager.DoErrorMessage(CoreLoc.Translated.StrErrOnlyOneDocumentSelectedForOverlay);
                this.DialogResult = DialogResult.None;
                return;
            }

            this.m_bToBackground = this.checkBoxBackground.Checked;

            this.m_bSuccess = false;
            this.m_oLayers = new List<DocumentLayerItem>();
            foreach (DocumentLayerItem layerItem in this.listViewLayers.Items)
                this.m_oLayers.Add(layerItem);

            // The temporary documents are closed after the progress task call, releasing the files
            // that were opened only for reading.
            this.m_oDialogProgress.RunProgressTask(false);

            if (this.m_oDocuments != null)
            {
                this.m_oDocuments.CloseAll(false, false);
                this.m_oDocuments = null;
            }
        }

        #endregion

        #region Cancel

        /// <summary>
        /// Closes every document opened only for reading before the dialog goes away.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (this.m_oDocuments != null)
            {
                this.m_oDocuments.CloseAll(false, false);
                this.m_oDocuments = null;
            }

        }
        #endregion

        #region ProcessOverlay

        /// <summary>
        /// Does the overlay work inside the progress view model. With a target, its pages are
        /// recolored in place under a transaction and may be wrapped as a background form. Without
        /// one, the first layer's pages are copied into a new temporary document and recolored.
        /// Each other layer gets the same treatment in its own copy, and ApplyLayeredPage merges
        /// all sources into the target pages or into a new overlay document, which is activated.
        /// Cancel is checked between stages, and the finally block ends or rolls back the
        /// transaction.
        /// </summary>
        private void ProcessOverlay(DialogProgressViewModel pDialogProgress)
        {
            Stopwatch oWatch = new Stopwatch();
            oWatch.Start();

            DocumentTransaction oDT = null;

            try
            {
                // Created if needed, because the page copies below are made in this collection.
                if (this.m_oDocuments == null)
                    InitializeDocuments();

                this.m_bSuccess = true;
                // The first stage owns 10% of the bar as a single unit; CheckProgress closes it at
                // the first checkpoint.
                this.m_fProgressFactor = 0.1f;
                this.m_iProgressCount = 1;

                Document oDestDocument = null;
                DocumentLayerItem oDestItem = null;
                
                int iDestinationPageCount = 0;
                int iSourcePageCountTotal = 0;
                if (this.m_oDocumentLayerItem != null)
                {
                    oDestItem = this.m_oDocumentLayerItem;
                    oDestDocument = oDestItem.Document;
                    // The target's edits are grouped in one transaction, which the finally block
                    // ends or cancels.
                    oDT = oDestItem.Document.TransactionStart(CoreLoc.Translated.StrAddLayer, DocTransRebuildEnum.Post);

                    int lineColor = this.m_oDocumentLayerItem.LayerColor.ToArgb();
                    int fillColor = this.m_oDocumentLayerItem.BackgroundColor.ToArgb();                    

                    iDestinationPageCount = oDestItem.Pages.Count;

                    if (!CheckProgress(pDialogProgress, 0.3f, oDestItem.Pages.Count))
                        return;

                    // Target pages are touched only when the target has a line or fill color, or
                    // when Background is on and the target is semi-transparent or uses a blend
                    // mode other than normal.
                    if(lineColor != Color.Transparent.ToArgb() || fillColor != Color.Transparent.ToArgb()
                        || this.m_bToBackground && (oDestItem.Opacity < 1.0f || oDestItem.BlendMode != GraphicsUtil.BlendModeEnum.Normal))
                    {
                        foreach (int pageindex in oDestItem.Pages)
                        {
                            Page oDestPage = oDestDocument.DocCatalog.Pages[pageindex];
                            // Flattened markups are removed unless the preference for the current
                            // mode keeps them; in WaterMark and ImportLayer modes they are never
                            // removed here.
                            if ((m_eDialogOverlayType == DialogOverlayType.Overlay && !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups) ||
                                (m_eDialogOverlayType == DialogOverlayType.AddLayer && !APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups))
                            {
                                UnflattenDeleteMarkups(oDestPage);
                            }

                            // The color process runs for a line color, or for a fill color when
                            // not going to the background; with Background on, the fill is handled
                            // by the form step below instead.
                            if (lineColor != Color.Transparent.ToArgb() || (fillColor != Color.Transparent.ToArgb() && !this.m_bToBackground))
                            {
                                using (PDFCleanseColorProcess cleanseColorDrawProcess = oDestPage.ProcessColorBegin(OVERLAY_ID))
                                {
                                    if (cleanseColorDrawProcess != null)
                                    {
                                        if (lineColor != Color.Transparent.ToArgb())
                                        {
                                            // The tint runs from the layer color to white. With
                                            // advanced shading, each color is scaled along it;
                                            // otherwise each is replaced by the line color through
                                            // SetNewColorWhiteCheck. Images are scaled along the
                                            // same tint.
                                            ColorInterpolation tintLayerColor = new ColorInterpolation(this.m_oDocumentLayerItem.LayerColor, BBColor.White);

                                            foreach (CleanseColorItem oCleanseColorItem in cleanseColorDrawProcess.ColorDictionary.Values)
                                            {
                                                if (APreferences.Keg.OverlayPagesAdvancedColorShading)
                                                    oCleanseColorItem.SetColorScale(tintLayerColor);
                                                else
                                                    oCleanseColorItem.SetNewColorWhiteCheck(lineColor);
                                            } 

                                            cleanseColorDrawProcess.SetColorScaleImage(tintLayerColor, false);
                                        }

                                        if (fillColor != Color.Transparent.ToArgb() && !this.m_bToBackground)
                                        {
                                            cleanseColorDrawProcess.SetBackgrounColor(this.m_oDocumentLayerItem.BackgroundColor);
                                        }

                                        cleanseColorDrawProcess.RunProcess();
                                    }
                                }
                            }

                            // When going to the background put the page in a form and obscure fill color if the item is transparent.
                            if (this.m_bToBackground)
                            {
                                // A background target becomes a form on its page when it needs
                                // opacity, blending or a fill.
                                if (oDestItem.Opacity < 1.0f || oDestItem.BlendMode != GraphicsUtil.BlendModeEnum.Normal || fillColor != Color.Transparent.ToArgb())
                                {
                                    oDestPage.PageToFormObjOnPage(oDestItem.BlendMode, oDestItem.Opacity, oDestItem.BackgroundColor, overwritePreviousForms: true, pToken: OVERLAY_ID);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Overlay mode: the first layer is the destination. Its pages are copied into
                    // a new document in the temporary collection, and a failed copy closes that
                    // document and ends the run.
                    oDestItem = this.m_oLayers[0];
                    oDestDocument = this.m_oDocuments.CreateNewDocument(Path.GetFileName(oDestItem.Document.FileName), true);

                    if (!oDestDocument.DocCatalog.Pages.Insert(-1, oDestItem.Document, oDestItem.Pages, false, false, false, true, false, OVERLAY_ID, true))
                    {
                        this.m_oDocuments.Close(oDestDocument);
                        return;
                    }

                    oDestDocument.DocCatalog.LoadData();

                    if (!CheckProgress(pDialogProgress, 0.3f, oDestItem.Pages.Count))
                        return;

                    int lineColor = oDestItem.LayerColor.ToArgb();
                    foreach (Page oDestPage in oDestDocument.DocCatalog.Pages)
                    {
                        if ((m_eDialogOverlayType == DialogOverlayType.Overlay && !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups) ||
                            (m_eDialogOverlayType == DialogOverlayType.AddLayer && !APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups))
                        {
                            UnflattenDeleteMarkups(oDestPage);
                        }

                        if (lineColor != Color.Transparent.ToArgb())
                        {
                            using (PDFCleanseColorProcess cleanseColorDrawProcess = oDestPage.ProcessColorBegin(OVERLAY_ID))
                            {
                                if (cleanseColorDrawProcess != null)
                                {
                                    ColorInterpolation tintLayerColor = new ColorInterpolation(oDestItem.LayerColor, BBColor.White);

                                    foreach (CleanseColorItem oCleanseColorItem in cleanseColorDrawProcess.ColorDictionary.Values)
                                    {
                                        if (APreferences.Keg.OverlayPagesAdvancedColorShading)
                                            oCleanseColorItem.SetColorScale(tintLayerColor);
                                        else
                                            oCleanseColorItem.SetNewColorWhiteCheck(lineColor);
                                    }

                                    cleanseColorDrawProcess.SetColorScaleImage(tintLayerColor, false);
                                    cleanseColorDrawProcess.RunProcess();
                                }
                            }
                        }
                    }

                    // Removed so the source loop below handles only the remaining items; the
                    // destination is added to the source list separately.
                    this.m_oLayers.RemoveAt(0);
                }

                // The destination's page count starts the total that sizes the merge stage.
                iSourcePageCountTotal = oDestItem.Pages.Count;

                oDestItem.BlendMode = GraphicsUtil.BlendModeEnum.Normal; // reset its mode in case the boolean setting gets above images that don't support it

                if (!CheckProgress(pDialogProgress, 0.1f, 1))
                    return;

                List<InsertFileData> oInsertFiles = new List<InsertFileData>();
                // Destination description for ApplyLayeredPage. Without a target it is also added
                // as the first source, so its content is merged along with the rest.
                InsertFileData oDestFileData = new InsertFileData(oDestItem);

                if (this.m_oDocumentLayerItem == null)
                    oInsertFiles.Add(new InsertFileData(oDestDocument, oDestItem));

                foreach (DocumentLayerItem docLayerItem in this.m_oLayers)
                {
                    Document oLayerSourceDocument = this.m_oDocuments.CreateNewDocument(Path.GetFileName(docLayerItem.Document.FileName), true);
                    // Each layer's pages are copied into their own temporary document, and the
                    // recoloring below runs on that copy; a failed copy closes it and ends the
                    // run.
                    if (!oLayerSourceDocument.DocCatalog.Pages.Insert(1, docLayerItem.Document, docLayerItem.Pages, false, false, false, true, false, OVERLAY_ID, true))
                    {
                        this.m_oDocuments.Close(oLayerSourceDocument);
                        return;
                    }

                    oLayerSourceDocument.DocCatalog.LoadData();
                    iSourcePageCountTotal += oLayerSourceDocument.DocCatalog.Pages.Count;

                    // The layers share 30% of the bar equally; for example, three layers take 10%
                    // each.
                    if (!CheckProgress(pDialogProgress, 0.3f / this.m_oLayers.Count, oLayerSourceDocument.DocCatalog.Pages.Count))
                        return;

                    // iDestinationPageCount ends as the largest page count among the destination
                    // and all sources. Example: a 2-page destination with layers of 3 and 1 pages
                    // gives 3, so a new overlay document gets pages 0 to 2.
                    if (iDestinationPageCount < oDestDocument.DocCatalog.Pages.Count)
                        iDestinationPageCount = oDestDocument.DocCatalog.Pages.Count;
                    if (iDestinationPageCount < oLayerSourceDocument.DocCatalog.Pages.Count)
                        iDestinationPageCount = oLayerSourceDocument.DocCatalog.Pages.Count;

                    int lineColor = docLayerItem.LayerColor.ToArgb();
                    foreach (Page oSourcePage in oLayerSourceDocument.DocCatalog.Pages)
                    {
                        if ((m_eDialogOverlayType == DialogOverlayType.Overlay && !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups) ||
                            (m_eDialogOverlayType == DialogOverlayType.AddLayer && !APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups))
                        {
                            UnflattenDeleteMarkups(oSourcePage);
                        }

                        if (lineColor != Color.Transparent.ToArgb())
                        {
                            using (PDFCleanseColorProcess cleanseColorDrawProcess = oSourcePage.ProcessColorBegin(OVERLAY_ID))
                            {
                                if (cleanseColorDrawProcess != null)
                                {
                                    ColorInterpolation tintLayerColor = new ColorInterpolation(docLayerItem.LayerColor, BBColor.White);

                                    foreach (CleanseColorItem oCleanseColorItem in cleanseColorDrawProcess.ColorDictionary.Values)
                                    {
                                        if (APreferences.Keg.OverlayPagesAdvancedColorShading)
                                            oCleanseColorItem.SetColorScale(tintLayerColor);
                                        else
                                            oCleanseColorItem.SetNewColorWhiteCheck(lineColor);
                                    }

                                    cleanseColorDrawProcess.SetColorScaleImage(tintLayerColor, false);
                                    cleanseColorDrawProcess.RunProcess();
                                }
                            }
                        }
                    }

                    oInsertFiles.Add(new InsertFileData(oLayerSourceDocument, docLayerItem));
                }

                // Target if any
                Document oTargetDocument = null;
                List<int> oTargetPageIndexes = new List<int>();

                if (this.m_oDocumentLayerItem != null)
                {
                    oTargetDocument = this.m_oDocumentLayerItem.Document;

                    oTargetPageIndexes.AddRange(this.m_oDocumentLayerItem.Pages);
                }
                else
                {
                    // Overlay mode writes into a new document in the host's main collection,
                    // covering page indexes 0 to iDestinationPageCount-1.
                    oTargetDocument = Redline.Core.Documents.CreateNewDocument(CoreLoc.Translated.StrOverlayPDF, true);

                    for (int i = 0; i < iDestinationPageCount; i++)
                        oTargetPageIndexes.Add(i);
                }

                if (!CheckProgress(pDialogProgress, 0.3f, iSourcePageCountTotal))
                    return;

                // Apply Overlay Function to ALL
                DialogInsertPages.ApplyLayeredPage(
                    pDocTarget: oTargetDocument,
                    pPageIndexes: oTargetPageIndexes,
                    pDestInfo: oDestFileData,
                    pSourceInfos: oInsertFiles,
                    isTarget: this.m_oDocumentLayerItem != null,
                    pPromptForMissing: true,
                    pToBackGround: this.m_bToBackground,
                    pOCGroupList: out this.m_oOCGroups,
                    pCache: OVERLAY_ID);

                // Closes the merge stage by adding its share to the bar.
                this.m_fProgressStep += this.m_fProgressFactor;
                pDialogProgress.Progress = this.m_fProgressStep;

                // A cancel during the merge discards the new overlay document; a target's edits
                // are rolled back in the finally block.
                if (m_bSuccess == false)
                {
                    if (this.m_oDocumentLayerItem == null)
                        Redline.Core.Documents.Close(oTargetDocument);
                    return;
                }

                // Invoke runs the activation on the dialog's UI thread: the new overlay document
                // in Overlay mode, or the target when it is in the host's collection.
                if (this.m_oDocumentLayerItem == null)
                    this.Invoke(new HandlerDocument(Redline.Core.Documents.ActivateNewDocument), new object[] { oTargetDocument });
                else
                    if (Redline.Core.Documents.Contains(this.m_oDocumentLayerItem.Document))
                    this.Invoke(new HandlerDocument(((IActiveDataOLD)Redline.Core).ActivateDocument), new object[] { this.m_oDocumentLayerItem.Document });

                oWatch.Stop();
                // Elapsed seconds with one decimal in invariant culture, for example 12.3, tagged
                // as a success.
                string strReport = string.Format(CultureInfo.InvariantCulture, "{0:0.0}", oWatch.Elapsed.TotalSeconds);
                UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Function, "Overlay", strReport + " (success)");
            }
            catch (Exception oEx)
            {
                // Any exception rolls the target transaction back and clears oDT, so the finally
                // block leaves it alone even though m_bSuccess may still be true.
                PDFUtil.Report.Err(oEx);
                if (oDT != null)
                {
                    oDT.Document.TransactionCancelInvoke(Redline.Core.GetInvoker());
                    oDT = null;
                }
                oWatch.Stop();
                string strReport = string.Format(CultureInfo.InvariantCulture, "{0:0.0}", oWatch.Elapsed.TotalSeconds);
                UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Function, "Overlay", strReport + " (failed)");
            }
            finally
            {
                if (oDT != null)
                {
                    // Ends the transaction. A target held only in the temporary collection is
                    // saved here, because buttonOK_Click closes that collection once this run
                    // returns.
                    if (m_bSuccess == true)
                    {
                        oDT.Document.TransactionEnd();

                        if (this.m_oDocuments.Contains(this.m_oDocumentLayerItem.Document))
                        {
                            // Process Remote file issues

                            if (m_oDocumentLayerItem.Document.DMSDocument != null)
                            {
                                // For a DMS file: when available, it is checked out first and
                                // checked back in after saving; when it still can't be edited, the
                                // edits are cancelled and the user is told it is checked out by
                                // someone else.
                                bool bCheckedInAgain = false;
                                bool bSave = true;

                                if (this.m_oDocumentLayerItem.Document.DMSDocument.IsAvailable(true))
                                {
                                    this.m_oDocumentLayerItem.Document.DMSDocument.AutomatedCheckout(OVERLAY_ID);
                                    bCheckedInAgain = true;
                                }

                                if (this.m_oDocumentLayerItem.Document.DMSDocument.CanEdit(false) == false)
                                {
                                    this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrFileIsCurrentlyCheckedOutByAnotherUser, Path.GetFileName(this.m_oDocumentLayerItem.Document.FileName)));
                                    oDT.Document.TransactionCancelInvoke(Redline.Core.GetInvoker());
                                    bSave = false;
                                }

                                if (bSave)
                                {
                                    this.m_oDocumentLayerItem.Document.Save(APreferences.Keg.DocumentSaveMode);

                                    if (bCheckedInAgain)
                                        this.m_oDocumentLayerItem.Document.DMSDocument.AutomatedCheckin(-1, CoreLoc.Translated.StrOverlay);
                                }
                            }
                            else
                                this.m_oDocumentLayerItem.Document.Save(APreferences.Keg.DocumentSaveMode);
                        }
                    }
                    else
                    {
                        // On cancel the target's edits are rolled back.
                        oDT.Document.TransactionCancelInvoke(Redline.Core.GetInvoker());
                        oDT = null;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the current stage by adding its share to the bar, opens the next stage with
        /// pProgressFactor split into pProgressCount units (at least 1), and returns whether the
        /// run should go on. Example with two layers: the checkpoints move the bar to 0.1, 0.4,
        /// 0.5, 0.65 and 0.8.
        /// </summary>
        private bool CheckProgress(DialogProgressViewModel pDialogProgress, float pProgressFactor, int pProgressCount)
        {
            this.m_fProgressStep += this.m_fProgressFactor;
            this.m_iProgressCount = Math.Max(pProgressCount, 1);
            this.m_fProgressFactor = pProgressFactor;
            pDialogProgress.Progress = this.m_fProgressStep;

            return m_bSuccess;
        }

        /// <summary>
        /// Maps a document's progress report into the current stage as step + progress × factor /
        /// count. Example: at step 0.4 with factor 0.3 over 3 units, a report of 0.5 shows 0.45.
        /// Reports from other work are ignored by their id.
        /// </summary>
        private void Documents_OnProgressDoc(Document pDocument, float pProgress, int pProgressID)
        {
            if (pProgressID == OVERLAY_ID)
                this.m_oDialogProgress.Progress = ((((pProgress * (this.m_fProgressFactor / this.m_iProgressCount)) + this.m_fProgressStep)));
        }

        /// <summary>
        /// Closes the dialog with Cancel and makes the next CheckProgress stop the run.
        /// </summary>
        private void DialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            this.DialogResult = DialogResult.Cancel;
            this.m_bSuccess = false;
        }

        /// <summary>
        /// Passes the page to the shared overlay helper with this dialog's id.
        /// </summary>
        private void UnflattenDeleteMarkups(Page pPage)
        {
            OverlayPages.OverlayPagesManager.UnflattenDeleteMarkups(pPage, OVERLAY_ID);
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Besides the designer components, unhooks the progress handler Init added to the host's
        /// collection, so the disposed dialog no longer receives those events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && Redline.Core != null && Redline.Core.Documents != null)
                Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
            base.Dispose(disposing);
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Designer-built layout; texts and positions come from the form's resources. The target
        /// combo is a drop-down list, and the layer list is owner-drawn in details view with four
        /// columns. The numeric fields have two decimals and are limited to ±50000 for offsets,
        /// 0.01 to 10 for scale in steps of 0.01, and ±360 for rotation.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogOverlayPages2));
            this.groupBoxLayers = new System.Windows.Forms.GroupBox();
            this.checkBoxBackground = new System.Windows.Forms.CheckBox();
            this.buttonAddOpenFiles = new System.Windows.Forms.Button();
            this.comboBoxTargetDocument = new System.Windows.Forms.ComboBox();
            this.labelTargetDocument = new System.Windows.Forms.Label();
            this.buttonTargetDetail = new System.Windows.Forms.Button();
            this.listViewLayers = new System.Windows.Forms.ListView();
            this.columnHeaderDocument = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderColor = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLayer = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPages = new System.Windows.Forms.ColumnHeader();
            this.buttonAlign = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.groupBoxPreview = new System.Windows.Forms.GroupBox();
            this.buttonAlignManually = new System.Windows.Forms.Button();
            this.panelAlignment = new System.Windows.Forms.Panel();
            this.numericUpDownOffsetY = new System.Windows.Forms.NumericUpDown();
            this.labelOffsetY = new System.Windows.Forms.Label();
            this.numericUpDownOffsetX = new System.Windows.Forms.NumericUpDown();
            this.labelOffsetX = new System.Windows.Forms.Label();
            this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
            this.labelScale = new System.Windows.Forms.Label();
            this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
            this.labelRotation = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.buttonDefaults = new System.Windows.Forms.Button();
            this.groupBoxLayers.SuspendLayout();
            this.groupBoxPreview.SuspendLayout();
            this.panelAlignment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxLayers
            // 
            resources.ApplyResources(this.groupBoxLayers, "groupBoxLayers");
            this.groupBoxLayers.Controls.Add(this.checkBoxBackground);
            this.groupBoxLayers.Controls.Add(this.buttonAddOpenFiles);
            this.groupBoxLayers.Controls.Add(this.comboBoxTargetDocument);
            this.groupBoxLayers.Controls.Add(this.labelTargetDocument);
            this.groupBoxLayers.Controls.Add(this.buttonTargetDetail);
            this.groupBoxLayers.Controls.Add(this.listViewLayers);
            this.groupBoxLayers.Controls.Add(this.buttonAlign);
            this.groupBoxLayers.Controls.Add(this.buttonEdit);
            this.groupBoxLayers.Controls.Add(this.buttonAdd);
            this.groupBoxLayers.Controls.Add(this.buttonDelete);
            this.groupBoxLayers.Controls.Add(this.buttonDown);
            this.groupBoxLayers.Controls.Add(this.buttonUp);
            this.groupBoxLayers.Name = "groupBoxLayers";
            this.groupBoxLayers.TabStop = false;
            // 
            // checkBoxBackground
            // 
            resources.ApplyResources(this.checkBoxBackground, "checkBoxBackground");
            this.checkBoxBackground.Name = "checkBoxBackground";
            this.checkBoxBackground.UseVisualStyleBackColor = true;
            // 
            // buttonAddOpenFiles
            // 
            resources.ApplyResources(this.buttonAddOpenFiles, "buttonAddOpenFiles");
            this.buttonAddOpenFiles.Name = "buttonAddOpenFiles";
            this.buttonAddOpenFiles.UseVisualStyleBackColor = true;
            this.buttonAddOpenFiles.Click += new System.EventHandler(this.buttonAddOpenFiles_Click);
            // 
            // comboBoxTargetDocument
            // 
            resources.ApplyResources(this.comboBoxTargetDocument, "comboBoxTargetDocument");
            this.comboBoxTargetDocument.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTargetDocument.DropDownWidth = 580;
            this.comboBoxTargetDocument.FormattingEnabled = true;
            this.comboBoxTargetDocument.Name = "comboBoxTargetDocument";
            this.comboBoxTargetDocument.SelectedIndexChanged += new System.EventHandler(this.comboBoxTargetDocument_SelectedIndexChanged);
            // 
            // labelTargetDocument
            // 
            resources.ApplyResources(this.labelTargetDocument, "labelTargetDocument");
            this.labelTargetDocument.Name = "labelTargetDocument";
            // 
            // buttonTargetDetail
            // 
            resources.ApplyResources(this.buttonTargetDetail, "buttonTargetDetail");
            this.buttonTargetDetail.Name = "buttonTargetDetail";
            this.buttonTargetDetail.UseVisualStyleBackColor = true;
            this.buttonTargetDetail.Click += new System.EventHandler(this.buttonTargetDetail_Click);
            // 
            // listViewLayers
            // 
            resources.ApplyResources(this.listViewLayers, "listViewLayers");
            this.listViewLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDocument,
            this.columnHeaderColor,
            this.columnHeaderLayer,
            this.columnHeaderPages});
            this.listViewLayers.FullRowSelect = true;
            this.listViewLayers.HideSelection = false;
            this.listViewLayers.Name = "listViewLayers";
            this.listViewLayers.OwnerDraw = true;
            this.listViewLayers.UseCompatibleStateImageBehavior = false;
            this.listViewLayers.View = System.Windows.Forms.View.Details;
            this.listViewLayers.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewLayers_DrawColumnHeader);
            this.listViewLayers.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewLayers_DrawSubItem);
            this.listViewLayers.SelectedIndexChanged += new System.EventHandler(this.listViewLayers_SelectedIndexChanged);
            this.listViewLayers.DoubleClick += new System.EventHandler(this.listViewLayers_DoubleClick);
            this.listViewLayers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewLayers_KeyDown);
            // 
            // columnHeaderDocument
            // 
            resources.ApplyResources(this.columnHeaderDocument, "columnHeaderDocument");
            // 
            // columnHeaderColor
            // 
            resources.ApplyResources(this.columnHeaderColor, "columnHeaderColor");
            // 
            // columnHeaderLayer
            // 
            resources.ApplyResources(this.columnHeaderLayer, "columnHeaderLayer");
            // 
            // columnHeaderPages
            // 
            resources.ApplyResources(this.columnHeaderPages, "columnHeaderPages");
            // 
            // buttonAlign
            // 
            resources.ApplyResources(this.buttonAlign, "buttonAlign");
            this.buttonAlign.Name = "buttonAlign";
            this.buttonAlign.UseVisualStyleBackColor = true;
            this.buttonAlign.Click += new System.EventHandler(this.buttonAlign_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = global::Mirilix.Windows.Properties.Resources.delete;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Image = global::Mirilix.Windows.Properties.Resources.down;
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Image = global::Mirilix.Windows.Properties.Resources.up;
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // groupBoxPreview
            // 
            resources.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
            this.groupBoxPreview.Controls.Add(this.buttonAlignManually);
            this.groupBoxPreview.Controls.Add(this.panelAlignment);
            this.groupBoxPreview.Controls.Add(this.pictureBox);
            this.groupBoxPreview.Name = "groupBoxPreview";
            this.groupBoxPreview.TabStop = false;
            // 
            // buttonAlignManually
            // 
            resources.ApplyResources(this.buttonAlignManually, "buttonAlignManually");
            this.buttonAlignManually.Image = global::Mirilix.Windows.Properties.Resources.nav_next;
            this.buttonAlignManually.Name = "buttonAlignManually";
            this.buttonAlignManually.UseVisualStyleBackColor = true;
            this.buttonAlignManually.Click += new System.EventHandler(this.buttonAlignManually_Click);
            // 
            // panelAlignment
            // 
            this.panelAlignment.Controls.Add(this.numericUpDownOffsetY);
            this.panelAlignment.Controls.Add(this.labelOffsetY);
            this.panelAlignment.Controls.Add(this.numericUpDownOffsetX);
            this.panelAlignment.Controls.Add(this.labelOffsetX);
            this.panelAlignment.Controls.Add(this.numericUpDownScale);
            this.panelAlignment.Controls.Add(this.labelScale);
            this.panelAlignment.Controls.Add(this.numericUpDownRotation);
            this.panelAlignment.Controls.Add(this.labelRotation);
            resources.ApplyResources(this.panelAlignment, "panelAlignment");
            this.panelAlignment.Name = "panelAlignment";
            // 
            // numericUpDownOffsetY
            // 
            this.numericUpDownOffsetY.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownOffsetY, "numericUpDownOffsetY");
            this.numericUpDownOffsetY.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
            this.numericUpDownOffsetY.Minimum = new decimal(new int[] {
            50000,
            0,
            0,
            -2147483648});
            this.numericUpDownOffsetY.Name = "numericUpDownOffsetY";
            this.numericUpDownOffsetY.ValueChanged += new System.EventHandler(this.numericUpDownOffsetY_ValueChanged);
            // 
            // labelOffsetY
            // 
            resources.ApplyResources(this.labelOffsetY, "labelOffsetY");
            this.labelOffsetY.Name = "labelOffsetY";
            // 
            // numericUpDownOffsetX
            // 
            this.numericUpDownOffsetX.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownOffsetX, "numericUpDownOffsetX");
            this.numericUpDownOffsetX.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
            this.numericUpDownOffsetX.Minimum = new decimal(new int[] {
            50000,
            0,
            0,
            -2147483648});
            this.numericUpDownOffsetX.Name = "numericUpDownOffsetX";
            this.numericUpDownOffsetX.ValueChanged += new System.EventHandler(this.numericUpDownOffsetX_ValueChanged);
            // 
            // labelOffsetX
            // 
            resources.ApplyResources(this.labelOffsetX, "labelOffsetX");
            this.labelOffsetX.Name = "labelOffsetX";
            // 
            // numericUpDownScale
            // 
            this.numericUpDownScale.DecimalPlaces = 2;
            this.numericUpDownScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownScale, "numericUpDownScale");
            this.numericUpDownScale.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownScale.Name = "numericUpDownScale";
            this.numericUpDownScale.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownScale.ValueChanged += new System.EventHandler(this.numericUpDownScale_ValueChanged);
            // 
            // labelScale
            // 
            resources.ApplyResources(this.labelScale, "labelScale");
            this.labelScale.Name = "labelScale";
            // 
            // numericUpDownRotation
            // 
            this.numericUpDownRotation.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
            this.numericUpDownRotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numericUpDownRotation.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
            this.numericUpDownRotation.Name = "numericUpDownRotation";
            this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
            // 
            // labelRotation
            // 
            resources.ApplyResources(this.labelRotation, "labelRotation");
            this.labelRotation.Name = "labelRotation";
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // buttonDefaults
            // 
            resources.ApplyResources(this.buttonDefaults, "buttonDefaults");
            this.buttonDefaults.Name = "buttonDefaults";
            this.buttonDefaults.UseVisualStyleBackColor = true;
            this.buttonDefaults.Click += new System.EventHandler(this.buttonDefaults_Click);
            // 
            // DialogOverlayPages2
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonDefaults);
            this.Controls.Add(this.groupBoxPreview);
            this.Controls.Add(this.groupBoxLayers);
            this.Name = "DialogOverlayPages2";
            this.Controls.SetChildIndex(this.groupBoxLayers, 0);
            this.Controls.SetChildIndex(this.groupBoxPreview, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonDefaults, 0);
            this.groupBoxLayers.ResumeLayout(false);
            this.groupBoxLayers.PerformLayout();
            this.groupBoxPreview.ResumeLayout(false);
            this.groupBoxPreview.PerformLayout();
            this.panelAlignment.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Dialog Item Declaration

        /// <summary>
        /// Designer-created controls; components is disposed in Dispose when it is set.
        /// </summary>
        private IContainer components;
        private GroupBox groupBoxLayers;
        private Button buttonAlign;
        private Button buttonEdit;
        private Button buttonAdd;
        private Button buttonDelete;
        private Button buttonDown;
        private Button buttonUp;
        private GroupBox groupBoxPreview;
        private System.Windows.Forms.ListView listViewLayers;
        private System.Windows.Forms.ColumnHeader columnHeaderDocument;
        private System.Windows.Forms.ColumnHeader columnHeaderColor;
        private System.Windows.Forms.ColumnHeader columnHeaderLayer;
        private System.Windows.Forms.ColumnHeader columnHeaderPages;
        private Button buttonAlignManually;
        private System.Windows.Forms.Panel panelAlignment;
        private System.Windows.Forms.PictureBox pictureBox;
        private ComboBox comboBoxTargetDocument;
        private Label labelTargetDocument;
        private Button buttonTargetDetail;
        private Button buttonAddOpenFiles;
        private System.Windows.Forms.NumericUpDown numericUpDownOffsetY;
        private System.Windows.Forms.Label labelOffsetY;
        private System.Windows.Forms.NumericUpDown numericUpDownOffsetX;
        private System.Windows.Forms.Label labelOffsetX;
        private System.Windows.Forms.NumericUpDown numericUpDownScale;
        private System.Windows.Forms.Label labelScale;
        private System.Windows.Forms.NumericUpDown numericUpDownRotation;
        private System.Windows.Forms.Label labelRotation;
        private Button buttonDefaults;
        private CheckBox checkBoxBackground;

        #endregion


    }
}
