/*
 * Wires redaction into the application. The constructor registers three features and a group,
 * toolbar and menu items and the AddRedact interaction, and attaches to the search tab at once or
 * when that tab loads later. Marks come from three paths: switching to the AddRedact interaction,
 * turning the current text selection into a Redact annotation, or annotating checked or selected
 * search results through ProcessMarkForRedaction. After marking from search, the user is asked
 * whether to apply redactions now. The apply dialog then opens on the first processed document
 * with the others added as a batch. The latest instance built is exposed through the static Module
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tools;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Core.Entitlement;
using DradeZa.Fonts.TextData;
using Mirilix.Core.Framework.DocumentView;
using DradeZa.Security;
using DradeZa.Annotations;
using Mirilix.Core.Utilities;
using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Utilities.Features;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.User;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.Dialogs.Redaction
{
    using Redline = Mirilix.Framework.Redline;

    public class RedactionManager
    {
        /// <summary>
        /// Attached either in the constructor or in DockTabs_OnDockTabLoaded, and stays null until
        /// the search tab has loaded.
        /// </summary>
        private DockTabSearch2.SearchProcessor m_oSearchProcessor;
        private readonly InputManager _inputManager;
        private readonly BatchAnnotationManager _batchAnnotationManager;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;
        private readonly IEntitlementService _entitlementService;

        public RedactionManager(
            FeatureManager pFeatureManager, ToolbarManager pToolbarManager, IMenuManager pMenuManager, InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, IShowMessage messageManager, IWinDMSManager dmsManager,
            IEntitlementService entitlementService)
        {
            _dmsManager = dmsManager;
            // Required because every feature's enabled check below calls it; the DMS manager is
            // stored with no check.
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));

            // Enabled only when the user is entitled and the Redaction feature flag is on. The
            // handler does nothing without an active document, or when that document cannot be
            // both edited and saved remotely. The page list comes from GetSelectedPages, driven by
            // a flag read from the sender with true given as its default.
            pFeatureManager.Register("Document.ApplyRedactions", Core.Localization.CoreLoc.Translated.StrFeatureApplyRedactions, "ApplyRedaction", false,
                () => _entitlementService.IsFeatureEntitled("Document.ApplyRedactions") && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.Redaction),
                (s, e) =>
                {
                    DocumentContext docCntxt = Redline.Core.ActiveDocumentContext;
                    if (docCntxt == null)
                    {
                        return; //do nothing docs cannot be modified
                    }

                    DocSecurityFlags docFlags = docCntxt.Document.DocSecurityFlags;
                    if (docFlags.CanEdit && docFlags.CanSaveRemote)
                    {
                        FeatureDocumentApplyRedactions(Redline.Core.ActiveDocumentContext.GetSelectedPages(FeatureManager.GetBool(s, true)));
                    }
                },
                Keys.Shift | Keys.A);

            // After switching to the AddRedact interaction, the Properties tab is shown only when
            // the sender's flag reads true, with false as default; the ?. skips it when that tab
            // is not a DockTabProperties.
            pFeatureManager.Register("Markup.Redaction", Core.Localization.CoreLoc.Translated.StrFeatureMarkForRedaction + Core.Localization.CoreLoc.Regional.StrEllipsis, "Redact", false,
                () => _entitlementService.IsFeatureEntitled("Markup.Redaction") && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.Redaction),
                (s, e) =>
                {
                    MarkForRedaction();
                    if (FeatureManager.GetBool(s, false))
                    {
                        (Redline.Core.DockTabs["Properties"] as DockTabProperties)?.ShowTab();
                    }
                },
                Keys.Shift | Keys.R);

            pFeatureManager.Register("SelectedText.MarkForRedaction", Core.Localization.CoreLoc.Translated.StrFeatureMarkTextForRedaction, "Redact", false,
                () => _entitlementService.IsFeatureEntitled("SelectedText.MarkForRedaction") && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.Redaction),
                FeatureSelectedTextMarkForRedaction, Keys.Shift | Keys.K);

            // Groups the three features registered above by their keys.
            pFeatureManager.RegisterGroup("Group.Redaction", Core.Localization.CoreLoc.Translated.StrFeatureRedaction,
                new[] { "Markup.Redaction", "SelectedText.MarkForRedaction", "Document.ApplyRedactions" });

            // Set before the code manager is created; each new RedactionManager replaces the
            // static instance.
            Module = this;
            RedactionCodeManager = new RedactionCodeManager();

            pToolbarManager.InitializeItem("Edit", "Markup.Redaction", ToolbarItemFeature.FeatureTypeEnu.Button, null, true);
            pToolbarManager.InitializeItem("Edit", "Document.ApplyRedactions");
            pToolbarManager.InitializeItem("Edit", "SelectedText.MarkForRedaction");

            // The context menu item is labelled with the mark-for-redaction text plus an ellipsis;
            // the same feature also gets a plain menu item under its own key below.
            var miTextAnnot = (UI.WinForms.Controls.NorraReltripMenuItem)pFeatureManager["SelectedText.MarkForRedaction"].BuildMenuItem(Core.Localization.CoreLoc.Translated.StrFeatureMarkForRedaction + Core.Localization.CoreLoc.Regional.StrEllipsis);
            pMenuManager.EmplaceMenu(MenuManager.RedactionTextCntxtMenuKey, miTextAnnot);
            pMenuManager.EmplaceMenu(MenuManager.MarkupRedactionMenuKey, (UI.WinForms.Controls.NorraReltripMenuItem)pFeatureManager["Markup.Redaction"].BuildMenuItem());
            pMenuManager.EmplaceMenu(MenuManager.SelectedTextMarkForRedactionMenuKey, (UI.WinForms.Controls.NorraReltripMenuItem)pFeatureManager["SelectedText.MarkForRedaction"].BuildMenuItem());
            pMenuManager.EmplaceMenu(MenuManager.DocumentApplyRedactionsMenuKey, (UI.WinForms.Controls.NorraReltripMenuItem)pFeatureManager["Document.ApplyRedactions"].BuildMenuItem());

            // If the search tab already exists the processor is attached now; otherwise the
            // handler attaches it when a tab keyed "Search" loads.
            if (Redline.Core.DockTabs.IsLoaded("Search"))
            {
                var dockTabSearch = Redline.Core.DockTabs["Search"] as DockTabSearch2;
                m_oSearchProcessor = dockTabSearch.AddSearchProcessor(OnSearchProcess);
            }
            else
            {
                Redline.Core.DockTabs.OnDockTabLoaded += DockTabs_OnDockTabLoaded;
            }

            //Interactions
            _inputManager = pInputManager;
            _batchAnnotationManager = pBatchAnnotationManager;

            // Each request builds a new AddRedact with the key it is given, sharing this manager's
            // input, units and batch annotation managers.
            pInputManager.RegisterInteraction("AddRedact", key => new AddRedact(pInputManager, pUnitsManager, pBatchAnnotationManager, key));
            _messageManager = messageManager;
        }

        public static RedactionManager Module { get; private set; }

        /// <summary>
        /// Called by the search tab for each result to mark. With one metric, its bounds are used
        /// and DoQuadPoints decides whether the mark is exact. With several, the box enclosing all
        /// their bounds is used and exactness stays true. With null metrics, pRect is used and the
        /// mark covers only that rectangle.
        /// </summary>
        private void ProcessMarkForRedaction(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pRect, bool pIsNewDoc)
        {
            Page page = pSearchResult.Page;
            bool isExact = true;
            BBRectangleF bounds = pRect;

            if (pMetrics != null)
            {
                if (pMetrics.Count == 1)
                {
                    var metric = pMetrics[0];
                    isExact = metric.DoQuadPoints(page);
                    bounds = metric.Bounds;
                }
                else
                {
                    var bboxes = new List<BBRectangleF>();
                    foreach (var m in pMetrics)
                    {
                        bboxes.Add(m.Bounds);
                    }
                    bounds = GraphicUtil.FindBoundingBoxRectangles(bboxes);
                }
            }
            else
            {
                isExact = false;
            }

            // The default AddRedact annotation is passed to Annotations.Add with the Redact type,
            // so the new mark takes its settings from the stored default.
            var redAnnotation = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddRedact") as AnnotationRedact;
            var annotation = page.Annotations.Add(AnnotationTypeEnu.Redact, redAnnotation) as AnnotationRedact;

            {
                // Inflate by 1/2 pixel to make sure it fully covers the text.
                BBRectangleF rect = bounds;
                rect.Inflate(0.5f, 0.5f);

                // Exact marks get one quad point per metric, so the redaction follows each text
                // run; otherwise only the rectangle defines the area.
                if (isExact)
                {
                    foreach (var metric in pMetrics)
                    {
                        annotation.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
                    }
                }

                annotation.RectangleF = rect;

                // Rebuilt after both the quad points and the rectangle are set, so it reflects the
                // final geometry.
                annotation.Rebuild();
            }
        }

        private void DockTabs_OnDockTabLoaded(DockTab pDockTab)
        {
            // Loads of any tab other than Search are ignored.
            if (pDockTab.Key != "Search")
            {
                return;
            }
            var dockTabSearch = pDockTab as DockTabSearch2;
            //Initialize the Search Processor
            m_oSearchProcessor = dockTabSearch.AddSearchProcessor(OnSearchProcess);
        }

        public RedactionCodeManager RedactionCodeManager { get; }

        /// <summary>
        /// Checked mode returns early when nothing is checked; Selected mode has no such check. In
        /// both modes, results are validated for editing with ValidateDocumentEdit and marked
        /// through ProcessMarkForRedaction. The documents touched go to ProcessApplyRedactions. Any
        /// other mode does nothing.
        /// </summary>
        internal void OnSearchProcess(DockTabSearch2.ProcessModeEnum pProcessMode)
        {
            var dockTabSearch = Redline.Core.DockTabs["Search"] as DockTabSearch2;
            if (pProcessMode == DockTabSearch2.ProcessModeEnum.Checked)
            {
                if (!dockTabSearch.IsAnyChecked())
                {
                    return;
                }

                dockTabSearch.ProcessAnnotateSearchResults(
                    DockTabSearch2.ProcessModeEnum.Checked,
                    ProcessMarkForRedaction,
                    dockTabSearch.ValidateDocumentEdit,
                    Core.Localization.CoreLoc.Translated.StrFeatureMarkTextForRedaction,
                    "Redact",
                    out var processedDocs);
                ProcessApplyRedactions(processedDocs);
            }
            else if (pProcessMode == DockTabSearch2.ProcessModeEnum.Selected)
            {
                dockTabSearch.ProcessAnnotateSearchResults(
                    DockTabSearch2.ProcessModeEnum.Selected,
                    ProcessMarkForRedaction,
                    dockTabSearch.ValidateDocumentEdit,
                    Core.Localization.CoreLoc.Translated.StrFeatureMarkTextForRedaction,
                    "Redact",
                    out var processedDocs);
                ProcessApplyRedactions(processedDocs);
            }
        }

        private void ProcessApplyRedactions(IReadOnlyList<Document> pProcessedDocs)
        {
            // No processed documents means nothing was marked, so no question is asked.
            if (pProcessedDocs.Count == 0)
            {
                return;
            }

            using (var oDialog = new DialogQuestion())
            {
                oDialog.SetupQuestion(Core.Localization.CoreLoc.Translated.StrApplyRedaction, Core.Localization.CoreLoc.Translated.StrApplyRedactionNow, DialogQuestion.DialogQuestionEnum.Yes_No);
                // Any answer other than Yes, including closing the dialog, leaves the marks
                // unapplied.
                if (oDialog.ShowDialog(Redline.Core.ParentWindow) != DialogResult.Yes)
                {
                    return;
                }
            }
            // The first document is activated so ActiveDocumentContext refers to it before Init.
            // Documents from index 1 on are added as a batch: with three documents, document 0
            // sets up the dialog and documents 1 and 2 are added. No page list is passed here.
            var processedDoc = pProcessedDocs[0];
            ((IActiveDataOLD)Redline.Core).ActivateDocument(processedDoc);
            var dlg = new DialogApplyRedactions(_messageManager);
            DocumentContext ctx = Redline.Core.ActiveDocumentContext;
            dlg.Init(ctx.Document, ctx.ActivePageIndex, null);
            for (int i = 1; i < pProcessedDocs.Count; i++)
            {
                dlg.AddBatchDoc(pProcessedDocs[i]);
            }
            // On OK the active annotation is cleared and the view refreshed, since applying
            // changes the page content.
            if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
            {
                ctx.ActiveAnnotation = null;
                Redline.Core.RefreshDocument();
            }
            dlg.Dispose();
        }

        /// <summary>
        /// The Redaction flag is checked again here, and nothing happens if the input manager
        /// cannot return to its default interaction. The chosen pages go to Init with the active
        /// document and page.
        /// </summary>
        private void FeatureDocumentApplyRedactions(List<int> pSelectedPages)
        {
            if (!Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.Redaction))
            {
                return;
            }

            if (!_inputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            var dlg = new DialogApplyRedactions(_messageManager);

            DocumentContext ctx = Redline.Core.ActiveDocumentContext;
            if (ctx == null)
            {
                return;
            }
            dlg.Init(ctx.Document, ctx.ActivePageIndex, pSelectedPages);
            if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
            {
                ctx.ActiveAnnotation = null;
                Redline.Core.RefreshDocument();
            }
            dlg.Dispose();
        }

        private void MarkForRedaction()
        {
            if (!Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.Redaction))
            {
                return;
            }

            // The warning goes through DialogShowAgainManager under the "RedactionWarning" key
            // before the AddRedact interaction starts.
            Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn,
                       Core.Localization.CoreLoc.Translated.StrFeatureMarkForRedaction,
                       Core.Localization.CoreLoc.Translated.WarnStrMarkForRedaction,
                       "RedactionWarning");

            _inputManager.SetCurrentInteraction("AddRedact");
        }

        /// <summary>
        /// Turns the current text selection on the active page into one Redact annotation. When
        /// AddRedact is the current interaction, its temporary annotation is the template, so the
        /// settings being drawn with carry over; otherwise the stored default is used.
        /// </summary>
        private void FeatureSelectedTextMarkForRedaction(object sender, EventArgs e)
        {
            DocumentContext ctx = Redline.Core.ActiveDocumentCanvas?.DocumentContext;
            if (ctx == null)
            {
                return; // Do nothing, no active doc.
            }

            var page = ctx.ActivePage;
            PDFTextData textData = page.TextData;

            textData.ClearTextSelectedFlag();

            var metrics = textData.GetSelectedTextMetrics();

            var currentInteractionIsAddRedact = false;
            AnnotationRedact redAnnotation;
            if (_inputManager.CurrentInteraction is AddRedact)
            {
                redAnnotation = Redline.Core.TempAnnotation as AnnotationRedact;
                currentInteractionIsAddRedact = true;
            }
            else
            {
                redAnnotation = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddRedact") as AnnotationRedact;
            }

            // This return comes before the try block, so with no selection the cleanup in finally
            // does not run.
            if (metrics.Count <= 0)
            {
                return;
            }

            BBRectangleF bounds;
            var isExact = true;

            if (metrics.Count == 1)
            {
                var metric = metrics[0];

                // A single metric whose start and end share a Y value gets no quad points and is
                // marked by its rectangle only; several metrics are always exact and use the
                // enclosing box.
                if (BBMath.Equals(metric.StartPoint.Y, metric.EndPoint.Y))
                {
                    isExact = false;
                }
                bounds = metric.Bounds;
            }
            else
            {
                var bboxes = new List<BBRectangleF>();
                foreach (var m in metrics)
                {
                    bboxes.Add(m.Bounds);
                }
                bounds = GraphicUtil.FindBoundingBoxRectangles(bboxes);
            }

            // Begin and End bracket the add as one batch under the mark-text label. The finally
            // block makes sure End, deselection, the simulated mouse move and the view refresh run
            // even when adding throws.
            try
            {
                _batchAnnotationManager.Begin(page.Document, Core.Localization.CoreLoc.Translated.StrFeatureMarkTextForRedaction);
                var annotation = page.Annotations.Add(AnnotationTypeEnu.Redact, redAnnotation) as AnnotationRedact;

                {
                    // Inflate by 1/2 pixel to make sure it fully covers the text.
                    BBRectangleF rect = bounds;
                    rect.Inflate(0.5f, 0.5f);

                    if (isExact)
                    {
                        foreach (var metric in metrics)
                        {
                            annotation.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
                        }
                    }

                    annotation.RectangleF = rect;

                    annotation.Rebuild();
                    // Only when marking from the AddRedact interaction with dynamic defaults on
                    // does the new annotation become the default template for later marks.
                    if (currentInteractionIsAddRedact && Revu.Application.DynamicDefault)
                    {
                        Revu.Application.DefaultsManager.SetDefaultAnnotation(annotation);
                    }
                }
            }
            finally
            {
                _batchAnnotationManager.End(page.Document, Core.Localization.CoreLoc.Translated.StrFeatureMarkTextForRedaction, "Redact");

                _inputManager.CurrentInteraction.DeselectAllText(false, true);
                _inputManager.SimulateMouseMove();

                ((IRefreshView)Redline.Core).DoViewRefresh(page.Document);
                // When text selection is the current interaction, its selection start is cleared
                // and the cursor timer restarted if the cursor is supported.
                if (_inputManager.CurrentInteraction is SelectText interaction)
                {
                    interaction.SelectionStartNodeClear();
                    if (interaction.IsCursorSupported)
                    {
                        interaction.StartCursorTimer();
                    }
                }
            }
        }
    }
}
