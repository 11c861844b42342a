/*
 * Registers the viewer's common commands with the FeatureManager, each under a string key with a
 * translated label, a handler and optional keyboard shortcuts. The commands cover panning, markup
 * stepping, page sets, signatures, selection, snapshots, display toggles, page layout, navigation
 * and zoom. All registration happens in the constructor. Each handler reads the active document
 * context, dock tabs or user preferences when it runs, not when it is registered. RefreshDisplay
 * goes the other way: it reads that same state back and writes CanEnable and Checked onto the
 * registered entries through the FeatureManager indexer, so every key it indexes must have been
 * registered first.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Security;
using DradeZa.Signature;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Proxies.Main.Messenger;
using Mirilix.Windows.Dialogs.Signatures;
using Mirilix.Windows.Popover;
using Mirilix.Windows.Revu.Application;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Select;

namespace Mirilix.Windows.User
{
    /// <summary>
    /// Abstract base that holds the shared feature registrations. The public constants are the keys
    /// under which each feature is registered and later looked up. A derived type supplies the
    /// constructor arguments and may extend the virtual RefreshDisplay.
    /// </summary>
    public abstract class AFeatures
    {
        /// <summary>The up arrow key shortcut</summary>
        public const String ArrowUp = "Arrow.Up";
        /// <summary>The down arrow key shortcut</summary>
        public const String ArrowDown = "Arrow.Down";
        /// <summary>The left arrow key shortcut</summary>
        public const String ArrowLeft = "Arrow.Left";
        /// <summary>The right arrow key shortcut</summary>
        public const String ArrowRight = "Arrow.Right";
        /// <summary>Document.Refresh</summary>
        public const String DocumentRefresh = "Document.Refresh";
        /// <summary>The highlight form fields feature can be activated for the current document</summary>
        public const String FormToggleHighlightFields = "Form.ToggleHighlightFields";
        /// <summary>
        /// Key for stepping to the next annotation of the active document context. The constructor
        /// binds it to Tab.
        /// </summary>
        public const String MarkupNext = "Markup.Next";
        /// <summary>
        /// Key for stepping back to the previous annotation. The constructor binds it to Shift+Tab.
        /// </summary>
        public const String MarkupPrevious = "Markup.Previous";
        /// <summary>
        /// Key for showing or hiding markups through the Markups dock tab. It is registered without
        /// a keyboard shortcut.
        /// </summary>
        public const String MarkupHide = "Markup.Hide";
        /// <summary>Pan</summary>
        public const String Pan = "Pan";
        /// <summary>Set.AddFiles</summary>
        public const String PageSetAddFiles = "Set.AddFiles";
        /// <summary>Set.RemoveFiles</summary>
        public const String PageSetRemoveFiles = "Set.RemoveFiles";
        /// <summary>Set.Close</summary>
        public const String PageSetClose = "Set.Close";
        /// <summary>Set.Modify</summary>
        public const String PageSetModify = "Set.Modify";
        /// <summary>Set.New</summary>
        public const String PageSetNew = "Set.New";
        /// <summary>Set.Open</summary>
        public const String PageSetOpen = "Set.Open";
        /// <summary>Set.Print</summary>
        public const String PageSetPrint = "Set.Print";
        /// <summary>Set.Save</summary>
        public const String PageSetSave = "Set.Save";
        /// <summary>Set.SaveAs</summary>
        public const String PageSetSaveAs = "Set.SaveAs";
        /// <summary>Set.ToggleThumbnails</summary>
        public const String PageSetTogglePageThumbnails = "Set.ToggleThumbnails";
        /// <summary>Set.EditTags</summary>
        public const String PageSetEditTags = "Set.EditTags";
        /// <summary>Popover.Darkmode</summary>
        public const String PopoverDarkMode = "Popover.Darkmode";
        /// <summary>Popover.MarkupsList</summary>
        public const String PopoverMarkupsList = "Popover.MarkupsList";
        /// <summary>Signature.Properties</summary>
        public const String SignatureProperties = "Signature.Properties";
        /// <summary>Signature.Validate</summary>
        public const String SignatureValidate = "Signature.Validate";
        /// <summary>Signature.ValidateAll</summary>
        public const String SignatureValidateAll = "Signature.ValidateAll";
        /// <summary>Signature.TrustedIdentities</summary>
        public const String SignatureTrustedIdentities = "Signature.TrustedIdentities";
        /// <summary>Select</summary>
        public const String Select = "Select";
        /// <summary>SelectAll</summary>
        public const String SelectAll = "SelectAll";
        /// <summary>Edit.SelectAllText</summary>
        public const String SelectAllText = "Edit.SelectAllText";
        /// <summary>Edit.DeselectAllText</summary>
        public const String SelectDeselectAllText = "Edit.DeselectAllText";
        /// <summary>Edit.SelectText</summary>
        public const String SelectText = "Edit.SelectText";
        /// <summary>Snapshot</summary>
        public const String Snapshot = "Snapshot";
        /// <summary>SnapshotContent</summary>
        public const String ContentSnapshot = "SnapshotContent";
        /// <summary>Toggle.Dimmer</summary>
        public const String ToggleDimmer = "Toggle.Dimmer";
        /// <summary>Toggle.Grid</summary>
        public const String ToggleGrid = "Toggle.Grid";
        /// <summary>Toggle.Rulers</summary>
        public const String ToggleRulers = "Toggle.Rulers";
        /// <summary>Toggle.GridSnap</summary>
        public const String ToggleSnapToGrid = "Toggle.GridSnap";
        /// <summary>Toggle.ContentSnap</summary>
        public const String ToggleSnapToContent = "Toggle.ContentSnap";
        /// <summary>Toggle.MarkupSnap</summary>
        public const String ToggleSnapToMarkup = "Toggle.MarkupSnap";
        /// <summary>Toggles "ZoomRectangle" feature</summary>
        public const String ToggleZoom = "Toggle.Zoom";
        /// <summary>View.OneFullPage</summary>
        public const String ViewOneFullPage = "View.OneFullPage";
        /// <summary>View.ScrollingPages</summary>
        public const String ViewScrollingPages = "View.ScrollingPages";
        /// <summary>View.ActualSize</summary>
        public const String ViewActualSize = "View.ActualSize";
        /// <summary>View.Continuous</summary>
        public const String ViewContinuous = "View.Continuous";
        /// <summary>View.FitPage</summary>
        public const String ViewFitPage = "View.FitPage";
        /// <summary>View.FitWidth</summary>
        public const String ViewFitWidth = "View.FitWidth";
        /// <summary>View.GoToPage</summary>
        public const String ViewGoToPage = "View.GoToPage";
        /// <summary>View.SideBySideContinuous</summary>
        public const String ViewSideBySideContinuous = "View.SideBySideContinuous";
        /// <summary>View.PageDown</summary>
        public const String ViewPageDown = "View.PageDown";
        /// <summary>View.PageFirst</summary>
        public const String ViewPageFirst = "View.PageFirst";
        /// <summary>View.PageLast</summary>
        public const String ViewPageLast = "View.PageLast";
        /// <summary>View.PageNext</summary>
        public const String ViewPageNext = "View.PageNext";
        /// <summary>View.PagePrevious</summary>
        public const String ViewPagePrevious = "View.PagePrevious";
        /// <summary>View.PageUp</summary>
        public const String ViewPageUp = "View.PageUp";
        /// <summary>View.RotateClockwise</summary>
        public const String ViewRotateClockwise = "View.RotateClockwise";
        /// <summary>View.SetDimmerPercentage </summary>
        public const String ViewSetDimmerPercentage = "View.SetDimmerPercentage";
        /// <summary>View.RotateCounterclockwise</summary>
        public const String ViewRotateCounterclockwise = "View.RotateCounterclockwise";
        /// <summary>View.DisableLineWeights</summary>
        public const String ViewLineWeights = "View.DisableLineWeights";
        /// <summary>View.InvertColors</summary>
        public const String ViewInvertColors = "View.InvertColors";
        /// <summary>View.SideBySide</summary>
        public const String ViewSideBySide = "View.SideBySide";
        /// <summary>View.ShowCoverPageInSideBySide</summary>
        public const String ViewShowCoverPageInSideBySide = "View.ShowCoverPageInSideBySide";
        /// <summary>View.Single</summary>
        public const String ViewSingle = "View.Single";
        /// <summary>Zoom</summary>
        public const String Zoom = "Zoom";
        /// <summary>Zoom.In</summary>
        public const String ZoomIn = "Zoom.In";
        /// <summary>Zoom.Out</summary>
        public const String ZoomOut = "Zoom.Out";
        /// <summary>Space.Highlight</summary>
        public const String SpaceHighlight = "Space.Highlight";

        #region Simple Properties

        /// <summary>
        /// Analytics sink fetched from UtilitiesFactory.Worker in the constructor. The layout,
        /// ruler and color inversion handlers report events to it.
        /// </summary>
        protected readonly IAnalytics _analytics;
        /// <summary>
        /// Entitlement service, also fetched from UtilitiesFactory.Worker when the instance is
        /// built rather than passed in by the caller.
        /// </summary>
        protected readonly IEntitlementService _entitlementService;
        /// <summary>
        /// Message manager supplied by the caller. It is handed to the trusted identities dialog
        /// each time that dialog is created.
        /// </summary>
        protected readonly IShowMessage _messageManager;

        /// <summary>
        /// Registry that every feature below is added to. Handlers use its InputManager to switch
        /// interactions, and RefreshDisplay uses its indexer to update entries. It is assigned
        /// once, in the constructor.
        /// </summary>
        protected FeatureManager FeatureManager { get; private set; }
        /// <summary>
        /// Application object that supplies the active document, context, canvas, views and dock
        /// tabs at the moment a handler runs.
        /// </summary>
        protected Revu Revu { get; private set; }
        /// <summary>
        /// Measurement creation context received by the constructor. The code here only stores it
        /// for derived types.
        /// </summary>
        protected IMeasurementCreationContextModel MeasurementCreationContextModel { get; private set; }

        #endregion

        /// <summary>
        /// Stores the dependencies, then registers every feature in turn. Each feature gets its key
        /// and label, an optional extra name, sometimes a flag, a delegate and zero or more
        /// shortcuts. The delegates close over this, so they always act on this instance's Revu and
        /// FeatureManager, using whatever document is active when they fire.
        /// </summary>
        protected AFeatures(FeatureManager pFeatureManager, Revu pRevu, IMeasurementCreationContextModel pMeasurementCreationContextModel, IShowMessage messageManager)
        {
            // Must be assigned before any Register call below, because every registration
            // dereferences this property.
            FeatureManager = pFeatureManager;
            Revu = pRevu;
            MeasurementCreationContextModel = pMeasurementCreationContextModel;
            // Both services come from the factory singleton rather than from the parameters,
            // unlike the message manager.
            _analytics = UtilitiesFactory.Worker.GetAnalytics();
            _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            _messageManager = messageManager;

            #region Arrow Keys

            // The second shortcut ORs RButton, MButton and Space, which sum to 2 + 4 + 32 = 38,
            // the value of Keys.Up. With Shift added, this binding is Shift+Up. The label is
            // empty, so the entry carries no translated text.
            this.FeatureManager.Register(ArrowUp, String.Empty, delegate(System.Object sender, System.EventArgs e)
                {
                    // This handler only records a pan direction on the input manager; it does not
                    // scroll any view itself.
                    this.FeatureManager.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Up);
                }, Keys.Up, Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift);

            // Back | Space is 8 + 32 = 40, the value of Keys.Down, so the second binding is
            // Shift+Down.
            this.FeatureManager.Register(ArrowDown, String.Empty, delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Down);
                }, Keys.Down, Keys.Back | Keys.Space | Keys.Shift);

            // LButton | MButton | Space is 1 + 4 + 32 = 37, the value of Keys.Left, so the second
            // binding is Shift+Left.
            this.FeatureManager.Register(ArrowLeft, String.Empty, delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Left);
                }, Keys.Left, Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift);

            // LButton | RButton | MButton | Space is 1 + 2 + 4 + 32 = 39, the value of Keys.Right,
            // so the second binding is Shift+Right.
            this.FeatureManager.Register(ArrowRight, String.Empty, delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Right);
                }, Keys.Right, Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift);

            #endregion

            #region Document.Refresh

            // Shift+F5 resets the rendering canvas of the active document and then refreshes that
            // same document.
            this.FeatureManager.Register(DocumentRefresh, CoreLoc.Translated.StrFeatureRefreshDocument,
                delegate(System.Object sender, System.EventArgs e)
                {
                    // The canvas reset runs before RefreshDocument, so the refresh, forced by
                    // passing true, happens after the canvas has been reset.
                    this.Revu.ResetCanvasOpenGL(this.Revu.ActiveDocument);
                    this.Revu.RefreshDocument(this.Revu.ActiveDocument, true);
                }, Keys.F5 | Keys.Shift);

            #endregion

            #region Form.ToggleHighlightFields

            // Ctrl+F7 flips the global FormsHighlight preference. RefreshDisplay later copies that
            // preference into this entry's Checked state, and enables the entry only when the
            // document has a form that may be filled.
            this.FeatureManager.Register(FormToggleHighlightFields, CoreLoc.Translated.StrFeatureHighlight,
                delegate(System.Object sender, System.EventArgs e)
                {
                    // Switch the value of FormsHighlight.
                    APreferences.Keg.FormsHighlight = !APreferences.Keg.FormsHighlight;
                    // The preference is global, so every view is re-rendered, not only the active
                    // one.
                    this.Revu.DoViewRefreshAllViews(GraphicsUtil.RefreshFlags.Render);
                }, (Keys.F7 | Keys.Control));

            #endregion

            #region Markup

            // Tab moves to the next annotation. With no active document context, the handler does
            // nothing.
            this.FeatureManager.Register(MarkupNext, String.Empty,
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                        docCtx.NextAnnotation();
                }, Keys.Tab);

            // LButton | Back is 1 + 8 = 9, the value of Keys.Tab, so with Shift added this binding
            // is Shift+Tab.
            this.FeatureManager.Register(MarkupPrevious, String.Empty,
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                        docCtx.PreviousAnnotation();
                }, Keys.LButton | Keys.Back | Keys.Shift);

            // The Markups dock tab is looked up by name on every call. The as-cast yields null
            // when the tab is absent or of another type, and the handler then does nothing.
            this.FeatureManager.Register(MarkupHide, CoreLoc.Translated.StrHideMarkups, "HideMarkups",
                delegate(System.Object sender, System.EventArgs e)
                {
                    var tab = this.Revu.DockTabs["Markups"] as DockTabMarkup;
                    if (tab != null)
                        tab.ToggleMarkups();
                });

            #endregion

            #region Pan/Zoom

            // Shift+V switches to the "PanZoom" interaction. RefreshDisplay checks this entry by
            // comparing the current interaction key with the same literal, so the two strings must
            // be kept identical.
            this.FeatureManager.Register(Pan, CoreLoc.Translated.StrFeaturePan, Pan, delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SetCurrentInteraction("PanZoom");
                }, (System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Shift));

            #endregion

            #region Set

            // Each page set handler fetches the "Sets" dock tab when it fires and forwards to one
            // DockTabPageSet method. The null-conditional call turns a missing or differently
            // typed tab into a no-op.
            this.FeatureManager.Register(PageSetAddFiles, CoreLoc.Translated.StrPageSetAddFiles, "SetsAddFiles", false,
                delegate(object s, EventArgs e)
                {
                    (this.Revu.DockTabs["Sets"] as DockTabPageSet)?.PageSetAddFiles();
                });

            // The lookup and no-op behavior are the same as for adding files. This entry passes an
            // empty string where its neighbors pass a name.
            this.FeatureManager.Register(PageSetRemoveFiles, CoreLoc.Translated.StrPageSetRemoveFiles, String.Empty, false,
                delegate(object s, EventArgs e)
                {
                    (this.Revu.DockTabs["Sets"] as DockTabPageSet)?.PageSetRemoveFiles();
                });

            // The explicit null check has the same effect as the ?. form used by the neighboring
            // entries. The close call receives false.
            this.FeatureManager.Register(PageSetClose, CoreLoc.Translated.StrPageSetClose, "SetsClose",
                delegate(System.Object sender, System.EventArgs e)
                {
                    // The cast result is held in a local so the null check and the call use the
                    // same tab instance.
                    var dockTab = this.Revu.DockTabs["Sets"] as DockTabPageSet;
                    if (dockTab != null)
                        dockTab.PageSetClose(false);
                });

            // Forwards to PageSetEdit on the Sets tab when the tab exists.
            this.FeatureManager.Register(PageSetModify, CoreLoc.Translated.StrModifySet, "SetsModifySingular", false,
                delegate(object s, EventArgs e)
                {
                    (this.Revu.DockTabs["Sets"] as DockTabPageSet)?.PageSetEdit();
                });

            // Forwards to PageSetNew on the Sets tab when the tab exists.
            this.FeatureManager.Register(PageSetNew, CoreLoc.Translated.StrNewSet, "SetsNew", false,
                delegate(object s, EventArgs e)
                {
                    (this.Revu.DockTabs["Sets"] as DockTabPageSet)?.PageSetNew();
                });

            // Opens a page set through the tab. Nothing happens when the tab is missing.
            this.FeatureManager.Register(PageSetOpen, CoreLoc.Translated.StrPageSetOpen, "SetsOpen",
                delegate(System.Object sender, System.EventArgs e)
                {
                    var dockTab = this.Revu.DockTabs["Sets"] as DockTabPageSet;
                    if (dockTab != null)
                        dockTab.PageSetOpen();
                });

            // Prints through the Sets tab. Nothing happens when the tab is missing.
            this.FeatureManager.Register(PageSetPrint, CoreLoc.Translated.StrPageSetPrint, "SetsPrint",
                delegate(System.Object sender, System.EventArgs e)
                {
                    var dockTab = this.Revu.DockTabs["Sets"] as DockTabPageSet;
                    if (dockTab != null)
                        dockTab.PageSetPrint();
                });

            // Saves through the tab, with the same null-conditional no-op as the other Set
            // entries.
            this.FeatureManager.Register(PageSetSave, CoreLoc.Translated.StrPageSetSave, "SetsSave", false,
                delegate(object s, EventArgs e)
                {
                    (this.Revu.DockTabs["Sets"] as DockTabPageSet)?.PageSetSave();
                });

            // Save As through the tab, with the same null-conditional guard.
            this.FeatureManager.Register(PageSetSaveAs, CoreLoc.Translated.StrPageSetSaveAs, "SetsSaveAs", false,
                delegate(object s, EventArgs e)
                {
                    (this.Revu.DockTabs["Sets"] as DockTabPageSet)?.PageSetSaveAs();
                });

            // Toggles the thumbnail view of the page set. The tab is looked up again each time the
            // shortcut or button is used.
            this.FeatureManager.Register(PageSetTogglePageThumbnails, CoreLoc.Translated.StrSetsToggleThumbnails, "SetsToggleView",
                delegate(System.Object sender, System.EventArgs e)
                {
                    var dockTab = this.Revu.DockTabs["Sets"] as DockTabPageSet;
                    if (dockTab != null)
                        dockTab.PageSetToggleThumbnails();
                });

            // Forwards three null arguments to PageSetEditTags on the Sets tab.
            this.FeatureManager.Register(PageSetEditTags, CoreLoc.Translated.StrSetsEditTags, "EditTags", false,
                delegate(object s, EventArgs e)
                {
                    (this.Revu.DockTabs["Sets"] as DockTabPageSet)?.PageSetEditTags(null, null, null);
                });

            #endregion

            #region Signature

            // Shows the certificate of a signed signature field. The annotation currently under
            // input takes priority, and the document context's active annotation is used only when
            // there is none.
            this.FeatureManager.Register(SignatureProperties, CoreLoc.Translated.StrEditFieldProperties, "Settings",
                delegate(System.Object sender, System.EventArgs e)
                {
                    Annotation aAnnot = this.FeatureManager.InputManager.CurrentInputAnnotation;
                    // This fallback lets the command work from a menu as well as from the
                    // annotation being interacted with.
                    if (aAnnot == null)
                    {
                        var docCtx = this.Revu.ActiveDocumentContext;
                        if (docCtx != null)
                            aAnnot = docCtx.ActiveAnnotation;
                    }
                    
                    // Only form widgets qualify. Any other annotation type makes the cast null,
                    // and the handler ends without action.
                    AnnotationWidget aWidget = aAnnot as AnnotationWidget;
                    if (aWidget != null)
                    {
                        AcroFormFieldSignature aSigField = aWidget.FormField as AcroFormFieldSignature;
                        // Non-signature fields and signature fields with no signature yet are
                        // skipped, so only signed fields reach the certificate display.
                        if (aSigField != null && aSigField.Signature != null)
                        {
                            // The main window's native handle is passed along with the signature
                            // object.
                            WinSignatureProcessor.ShowCertificate(this.Revu.ParentWindow.Handle, aSigField.Signature);
                        }
                    }
                });

            // Validates one signature, using the same annotation lookup as Signature.Properties.
            this.FeatureManager.Register(SignatureValidate, CoreLoc.Translated.StrFeatureValidateSignature,
                delegate(System.Object sender, System.EventArgs e)
                {
                    // As with the properties command, the input annotation is preferred and the
                    // active annotation is the fallback.
                    Annotation aAnnot = this.FeatureManager.InputManager.CurrentInputAnnotation;
                    if (aAnnot == null)
                    {
                        var docCtx = this.Revu.ActiveDocumentContext;
                        if (docCtx != null)
                            aAnnot = docCtx.ActiveAnnotation;
                    }
                    AnnotationWidget aWidget = aAnnot as AnnotationWidget;
                    if (aWidget != null)
                    {
                        AcroFormFieldSignature aSigField = aWidget.FormField as AcroFormFieldSignature;
                        // An unsigned field has nothing to validate, so it is skipped along with
                        // non-signature fields.
                        if ((aSigField != null) && (aSigField.Signature != null))
                        {
                            aSigField.ValidateSignature();
                            // Re-renders the view of the document that owns the widget, which may
                            // differ from the active document, after the validation call returns.
                            this.Revu.DoViewRefresh(aWidget.Document, GraphicsUtil.RefreshFlags.Render);
                        }
                    }
                });

            // Starts validation of the whole AcroForm of the active document. No view refresh is
            // issued here. A missing document or form makes the handler do nothing.
            this.FeatureManager.Register(SignatureValidateAll, CoreLoc.Translated.StrFeatureValidateSignatures, "DigitalSignatureValidate",
                delegate(System.Object sender, System.EventArgs e)
                {
                    PDF.Document doc = this.Revu.ActiveDocument;
                    if (doc != null)
                    {
                        AcroForm aForm = doc.DocCatalog.AcroForm;
                        if (aForm != null)
                            aForm.ValidateAsync();
                    }
                });

            // Opens the trusted identities dialog. This entry has no name argument and no
            // shortcut.
            this.FeatureManager.Register(SignatureTrustedIdentities, CoreLoc.Translated.StrFeatureTrustedIdentities,
                delegate(System.Object sender, System.EventArgs e)
                {
                    // The dialog is shown modally over the parent window and is disposed by the
                    // using block once ShowDialog returns.
                    using (var trustedIdentitiesDlg = new DialogManageTrustedIdentities(_messageManager))
                        trustedIdentitiesDlg.ShowDialog(this.Revu.ParentWindow);
                });

            #endregion

            #region Select

            // V selects the pointer. The interaction name passed is the Select constant itself,
            // which is what RefreshDisplay compares against.
            this.FeatureManager.Register(Select, CoreLoc.Translated.StrFeatureSelect, "Pointer", delegate(System.Object sender, System.EventArgs e)
            {
                this.FeatureManager.InputManager.SetCurrentInteraction(AFeatures.Select);
            }, (System.Windows.Forms.Keys.V));

            // Ctrl+A selects everything through the input manager. RefreshDisplay gates this entry
            // on the comment permission.
            this.FeatureManager.Register(SelectAll, CoreLoc.Translated.StrFeatureSelectAll,
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SelectAll();
                }, (System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control));

            // Shift+T enters text selection. The "SelectText" literal must match the one tested in
            // RefreshDisplay.
            this.FeatureManager.Register(SelectText, CoreLoc.Translated.StrFeatureSelectText, "SelectText",
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SetCurrentInteraction("SelectText");
                }, (System.Windows.Forms.Keys.T | System.Windows.Forms.Keys.Shift));

            // Ctrl+Shift+A selects all text. It is distinct from Ctrl+A, which selects everything.
            this.FeatureManager.Register(SelectAllText, CoreLoc.Translated.StrFeatureSelectAllText,
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SelectAllText();
                }, (System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control));

            // Clears the text selection. This entry is registered without a shortcut.
            this.FeatureManager.Register(SelectDeselectAllText, CoreLoc.Translated.StrFeatureDeselectAllText,
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.DeselectAllText();
                });

            #endregion

            #region Snapshot

            // G enters snapshot mode, with markup inclusion taken from the SnapshotIncludeMarkups
            // preference. Shift+G below uses the same interaction but always excludes markups.
            this.FeatureManager.Register(Snapshot, CoreLoc.Translated.StrFeatureSnapshot, AFeatures.Snapshot, false,
                delegate(System.Object s, System.EventArgs e)
                {
                    // The interaction has to be switched first, because the next line reads
                    // CurrentInteraction in order to configure it.
                    this.FeatureManager.InputManager.SetCurrentInteraction("SelectSnapshot");
                    var aInteraction = this.FeatureManager.InputManager.CurrentInteraction as SelectSnapshot;
                    // IncludeMarkups is assigned on every activation, so an earlier Shift+G choice
                    // does not carry over into a later G.
                    aInteraction.IncludeMarkups = APreferences.Keg.SnapshotIncludeMarkups;
                }, (Keys.G));

            // Content-only snapshot. It shares the "SelectSnapshot" interaction with Snapshot, so
            // RefreshDisplay checks the Snapshot entry for both.
            this.FeatureManager.Register(ContentSnapshot, CoreLoc.Translated.StrSnapshotContent, AFeatures.ContentSnapshot, false,
                delegate (System.Object s, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SetCurrentInteraction("SelectSnapshot");
                    var aInteraction = this.FeatureManager.InputManager.CurrentInteraction as SelectSnapshot;
                    // Forced to false regardless of preferences. This is the only difference from
                    // the Snapshot handler.
                    aInteraction.IncludeMarkups = false;
                }, (Keys.G | Keys.Shift));

            #endregion

            #region System

            // Ctrl+F5 flips the dimmer on the active canvas only. No preference is touched, and
            // with no canvas nothing happens.
            this.FeatureManager.Register(ToggleDimmer, CoreLoc.Translated.StrDimmer,
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentCanvas canvas = this.Revu.ActiveDocumentCanvas;
                    if (canvas != null)
                        canvas.Dimmer = !canvas.Dimmer;
                }, (Keys.F5 | Keys.Control));

            #endregion

            #region Toggles

            // Shift+F9 flips the ShowGrid preference and re-renders every view so all open
            // documents show the change.
            this.FeatureManager.Register(ToggleGrid, CoreLoc.Translated.StrFeatureShowGrid, "ShowGrid",
                delegate(System.Object sender, System.EventArgs e)
                {
                    APreferences.Keg.ShowGrid = !APreferences.Keg.ShowGrid;
                    this.Revu.DoViewRefreshAllViews(GraphicsUtil.RefreshFlags.Render);
                }, (Keys.F9 | Keys.Shift));

            // Ctrl+R flips ShowRulers, reports to analytics only when rulers are turned on, copies
            // the new value to each open document view and then refreshes the display.
            this.FeatureManager.Register(ToggleRulers, CoreLoc.Translated.StrFeatureRulers, "ViewToggleRuler",
                delegate(System.Object sender, System.EventArgs e)
                {
                    // The new value is computed once and reused, so the preference, the analytics
                    // check and every view all agree.
                    bool aShowRulers = !APreferences.Keg.ShowRulers;
                    APreferences.Keg.ShowRulers = aShowRulers;
                    if (aShowRulers)
                        _analytics.EventTrack(AnalyticsCategory.Customize, "ShowRulers");
                    // A view is assigned only when its value differs, so views already in the new
                    // state are left alone.
                    foreach (DocumentView aDocView in this.Revu.DocumentViews)
                        if (aDocView.ShowRulers != aShowRulers)
                            aDocView.ShowRulers = aShowRulers;
                    this.Revu.RefreshDisplay();
                }, (Keys.R | Keys.Control));

            // Ctrl+Shift+F9. The snap toggles call RefreshDisplay instead of re-rendering views,
            // unlike ShowGrid.
            this.FeatureManager.Register(ToggleSnapToGrid, CoreLoc.Translated.StrFeatureSnapToGrid, "SnapToGrid", delegate(System.Object sender, System.EventArgs e)
            {
                APreferences.Keg.SnapToGrid = !APreferences.Keg.SnapToGrid;
                this.Revu.RefreshDisplay();
            }, (Keys.F9 | Keys.Shift | Keys.Control));

            // Ctrl+Shift+F8 flips snapping to content, then refreshes the display.
            this.FeatureManager.Register(ToggleSnapToContent, CoreLoc.Translated.StrFeatureSnapToContent, "SnapToContent", delegate(System.Object sender, System.EventArgs e)
            {
                APreferences.Keg.SnapToContent = !APreferences.Keg.SnapToContent;
                this.Revu.RefreshDisplay();
            }, (Keys.F8 | Keys.Shift | Keys.Control));

            // Ctrl+Shift+F7 flips snapping to markup, then refreshes the display.
            this.FeatureManager.Register(ToggleSnapToMarkup, CoreLoc.Translated.StrFeatureSnapToMarkup, "SnapToMarkup", delegate(System.Object sender, System.EventArgs e)
            {
                APreferences.Keg.SnapToMarkup = !APreferences.Keg.SnapToMarkup;
                this.Revu.RefreshDisplay();
            }, (Keys.F7 | Keys.Shift | Keys.Control));

            // Shift+Z works as a toggle. From the default interaction it enters "ZoomRectangle";
            // from any other interaction, including an active zoom rectangle, it returns to the
            // default.
            this.FeatureManager.Register(ToggleZoom, CoreLoc.Translated.StrToggleZoomTool,
                delegate(System.Object sender, System.EventArgs e)
                {
                    if (this.FeatureManager.InputManager.IsDefaultInteractionMode)
                        this.FeatureManager.InputManager.SetCurrentInteraction("ZoomRectangle");
                    else
                        this.FeatureManager.InputManager.SetDefaultInteraction(false);
                }, (Keys.Z | Keys.Shift));

            #endregion

            #region View

            // Sets single-page layout and page fit in one call. That is the same pair
            // RefreshDisplay requires before it checks this entry.
            this.FeatureManager.Register(ViewOneFullPage, CoreLoc.Translated.StrFeatureOneFullPage, "ViewFullPage",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext aDocCtx = this.Revu.ActiveDocumentContext;
                    if (aDocCtx != null)
                    {
                        aDocCtx.DocumentView.SetPageLayoutAndScaleType(PageLayoutEnum.SinglePage, ZoomFitEnu.Page);
                        _analytics.EventTrack(AnalyticsCategory.ActiveDoc, "OneFullPage");
                    }
                });

            // Sets continuous pages with width fit. The entry is checked only while both still
            // hold.
            this.FeatureManager.Register(ViewScrollingPages, CoreLoc.Translated.StrFeatureScrollingPages, "ViewScrollingPagesFitWidth",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext aDocCtx = this.Revu.ActiveDocumentContext;
                    if (aDocCtx != null)
                    {
                        aDocCtx.DocumentView.SetPageLayoutAndScaleType(PageLayoutEnum.ContinuousPages, ZoomFitEnu.Width);
                        _analytics.EventTrack(AnalyticsCategory.ActiveDoc, "ScrollingPages");
                    }
                });

            // Ctrl+8 or Ctrl+NumPad8 zooms to actual size. Back | ShiftKey | Space is 8 + 16 + 32
            // = 56, the value of Keys.D8.
            this.FeatureManager.Register(ViewActualSize, CoreLoc.Translated.StrFeatureActualSize, "ViewActual",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                        docCtx.ZoomFit(ZoomFitEnu.Actual);
                }, (Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad8 | Keys.Control));

            // Changes only the layout and keeps the current zoom fit. The first shortcut is
            // Ctrl+5, since 1 + 4 + 16 + 32 = 53 is Keys.D5; the second is Ctrl+NumPad5.
            this.FeatureManager.Register(ViewContinuous, CoreLoc.Translated.StrFeatureContinuousmode, "ViewScrollingPages",
                delegate(System.Object sender, System.EventArgs e)
                {
                    var docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                    {
                        docCtx.DocumentView.PageLayout = PageLayoutEnum.ContinuousPages;
                        _analytics.EventTrack(AnalyticsCategory.ActiveDoc, "ContinuousPages");
                    }
                }, (Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad5 | Keys.Control));

            // Fits the page without touching the layout. Ctrl+9, since 1 + 8 + 16 + 32 = 57 is
            // Keys.D9, or Ctrl+NumPad9.
            this.FeatureManager.Register(ViewFitPage, CoreLoc.Translated.StrFeatureFitPage, "ViewFitToPage",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext aDocCtx = this.Revu.ActiveDocumentContext;
                    if (aDocCtx != null)
                        aDocCtx.ZoomFit(ZoomFitEnu.Page);
                }, (Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad9 | Keys.Control));

            // Fits the width. Ctrl+0, since ShiftKey | Space is 16 + 32 = 48, the value of
            // Keys.D0, or Ctrl+NumPad0.
            this.FeatureManager.Register(ViewFitWidth, CoreLoc.Translated.StrFeatureFitWidth, "ViewFitWidth",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext aDocCtx = this.Revu.ActiveDocumentContext;
                    if (aDocCtx != null)
                        aDocCtx.ZoomFit(ZoomFitEnu.Width);
                }, (Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad0 | Keys.Control));

            // Delegates entirely to Revu.GoToPage. RefreshDisplay enables it only while a document
            // is open.
            this.FeatureManager.Register(ViewGoToPage, CoreLoc.Translated.StrFeatureGoToPage,
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.Revu.GoToPage();
                });

            // The cover page preference picks between the two continuous side-by-side layouts, and
            // either one counts as this entry being checked. The shortcut is Ctrl+7, since 1 + 2 +
            // 4 + 16 + 32 = 55 is Keys.D7, or Ctrl+NumPad7.
            this.FeatureManager.Register(ViewSideBySideContinuous, CoreLoc.Translated.StrFeatureContinuousSidebySideMode, "ViewScrollingPagesSideBySide",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                    {
                        if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                            docCtx.DocumentView.PageLayout = PageLayoutEnum.ContinuousPagesShowCoverPage;
                        else
                            docCtx.DocumentView.PageLayout = PageLayoutEnum.ContinuousTwoPages;

                        _analytics.EventTrack(AnalyticsCategory.ActiveDoc, "ContinuousSideBySide");
                    }
                }, (Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad7 | Keys.Control));

            // Flips the cover page preference. If the active view is already in a side-by-side
            // family, the view switches to the matching variant of that same family. Single and
            // plain continuous layouts stay as they are and pick up the preference the next time a
            // side-by-side mode is chosen.
            this.FeatureManager.Register(ViewShowCoverPageInSideBySide, CoreLoc.Translated.StrShowCoverPageInSideBySide,
                delegate(System.Object sender, System.EventArgs e)
                {
                    // Flipped first, so the branches below read the new value.
                    APreferences.Keg.DocumentShowCoverPageSideBySide = !APreferences.Keg.DocumentShowCoverPageSideBySide;
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;

                    if (docCtx != null)
                    {
                        PageLayoutEnum currentPageLayout = docCtx.DocumentView.PageLayout;
                        // Example: with layout ContinuousTwoPages and the preference just turned
                        // on, the view becomes ContinuousPagesShowCoverPage. Running the command
                        // again turns the preference off and restores ContinuousTwoPages.
                        if (currentPageLayout == PageLayoutEnum.ContinuousTwoPages ||
                            currentPageLayout == PageLayoutEnum.ContinuousPagesShowCoverPage)
                        {
                            if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                                docCtx.DocumentView.PageLayout = PageLayoutEnum.ContinuousPagesShowCoverPage;
                            else
                                docCtx.DocumentView.PageLayout = PageLayoutEnum.ContinuousTwoPages;
                        }
                        else if (currentPageLayout == PageLayoutEnum.TwoPages ||
                            currentPageLayout == PageLayoutEnum.TwoPagesShowCoverPage)
                        {
                            // The non-continuous pair, TwoPages and TwoPagesShowCoverPage, swaps
                            // the same way and never switches into the continuous family.
                            if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                                docCtx.DocumentView.PageLayout = PageLayoutEnum.TwoPagesShowCoverPage;
                            else
                                docCtx.DocumentView.PageLayout = PageLayoutEnum.TwoPages;
                        }
                    }
           });

            // Keys.Next is the Page Down key. The scroll goes through the active document view,
            // not through the document context.
            this.FeatureManager.Register(ViewPageDown, CoreLoc.Translated.StrFeaturePageDown,
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.Revu.ActiveDocumentView.ScrollPageDown();
                }, Keys.Next);

            // Home, or Ctrl+Home, since MButton | Space is 4 + 32 = 36, the value of Keys.Home.
            this.FeatureManager.Register(ViewPageFirst, CoreLoc.Translated.StrFeatureFirstPage, "NavBegin",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                        docCtx.FirstPage();
                }, (Keys.Home), (Keys.MButton | Keys.Space | Keys.Control));

            // End, or Ctrl+End, since LButton | RButton | Space is 1 + 2 + 32 = 35, the value of
            // Keys.End.
            this.FeatureManager.Register(ViewPageLast, CoreLoc.Translated.StrFeatureLastPage, "NavEnd",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                        docCtx.LastPage();
                },Keys.End, (Keys.LButton | Keys.RButton | Keys.Space | Keys.Control));

            // Ctrl+Right, since 1 + 2 + 4 + 32 = 39 is Keys.Right. RefreshDisplay decides whether
            // this entry is enabled, taking page sets into account.
            this.FeatureManager.Register(ViewPageNext, CoreLoc.Translated.StrFeatureNextPage, "NavNext",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                        docCtx.NextPage();
                }, (Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control));

            // Ctrl+Left, since 1 + 4 + 32 = 37 is Keys.Left.
            this.FeatureManager.Register(ViewPagePrevious, CoreLoc.Translated.StrFeaturePreviousPage, "NavPrevious",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext aDocCtx = this.Revu.ActiveDocumentContext;
                    if (aDocCtx != null)
                        aDocCtx.PrevPage();
                }, (Keys.LButton | Keys.MButton | Keys.Space | Keys.Control));

            // Keys.Prior is the Page Up key. Like Page Down, it scrolls through the active
            // document view.
            this.FeatureManager.Register(ViewPageUp, CoreLoc.Translated.StrFeaturePageUp,
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.Revu.ActiveDocumentView.ScrollPageUp();
                }, Keys.Prior);

            // Non-continuous counterpart of ViewSideBySideContinuous, choosing
            // TwoPagesShowCoverPage or TwoPages by the same preference. Ctrl+6, since 2 + 4 + 16 +
            // 32 = 54 is Keys.D6, or Ctrl+NumPad6.
            this.FeatureManager.Register(ViewSideBySide, CoreLoc.Translated.StrFeatureSideBySideMode, "ViewSideBySide",
                delegate(System.Object sender, System.EventArgs e)
                {
                    var docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                    {
                        if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                            docCtx.DocumentView.PageLayout = PageLayoutEnum.TwoPagesShowCoverPage;
                        else
                            docCtx.DocumentView.PageLayout = PageLayoutEnum.TwoPages;

                        _analytics.EventTrack(AnalyticsCategory.ActiveDoc, "SideBySide");
                    }
                }, (Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad6 | Keys.Control));

            // Ctrl+4, since MButton | ShiftKey | Space is 4 + 16 + 32 = 52, the value of Keys.D4,
            // or Ctrl+NumPad4. It sets only the layout and keeps the zoom fit.
            this.FeatureManager.Register(ViewSingle, CoreLoc.Translated.StrFeatureSinglePageMode, "ViewSingle",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                    {
                        docCtx.DocumentView.PageLayout = PageLayoutEnum.SinglePage;
                        _analytics.EventTrack(AnalyticsCategory.ActiveDoc, "SinglePage");
                    }
                }, (Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad4 | Keys.Control));

            // The preference stores whether line weights are on, while this entry represents
            // turning them off. RefreshDisplay therefore checks it with the negation of
            // LineWeightsOn.
            this.FeatureManager.Register(ViewLineWeights, CoreLoc.Translated.StrFeatureDisableLineWeights, "DisableLineWidths", 
                delegate(System.Object sender, System.EventArgs e)
                {
                    APreferences.Keg.LineWeightsOn = !APreferences.Keg.LineWeightsOn;
                    // Uses the parameterless RefreshDocument, whereas Document.Refresh passes the
                    // active document explicitly.
                    this.Revu.RefreshDocument();
                });

            // Ctrl+3, since 1 + 2 + 16 + 32 = 51 is Keys.D3, or Ctrl+NumPad3, flips InvertColors
            // for every document.
            this.FeatureManager.Register(ViewInvertColors, CoreLoc.Translated.StrFeatureDarkMode, "Invert",
                delegate (System.Object sender, System.EventArgs e)
                {
                    APreferences.Keg.InvertColors = !APreferences.Keg.InvertColors;
                    // The event name is built from the value after the flip. For example, turning
                    // inversion on records "InvertColors_ON".
                    _analytics.EventTrack(AnalyticsCategory.Rendering, "InvertColors_" + (APreferences.Keg.InvertColors ? "ON" : "OFF"));
                    this.Revu.RefreshVisibleDocuments();
                    // When the GlobalColorModePopover flag is off, the toolbar manager is told the
                    // user clicked this feature. The following check is independent of that flag,
                    // so an open popover is closed either way.
                    if (!FeatureFlagsCollection.Current[FeatureFlagDefinition.GlobalColorModePopover])
                    {
                        ToolbarManager.UserClickedFeatureWithDisabledPopoverFeatureFlag(PopoverViewModel.PopoverType.DarkMode);
                    }
                    if (ToolbarManager.PopoverIsDisplayed())
                    {
                        ToolbarManager.ClosePopoverWhenUserClicksFeature(PopoverViewModel.PopoverType.DarkMode);
                    }
                }, (Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Control), (Keys.NumPad3 | Keys.Control));

            #endregion

            #region Pan/Zoom

            // Z always enters "ZoomRectangle", whereas Shift+Z toggles between it and the default
            // interaction.
            this.FeatureManager.Register(Zoom, CoreLoc.Translated.StrFeatureZoom, AFeatures.Zoom,
                delegate(System.Object sender, System.EventArgs e)
                {
                    this.FeatureManager.InputManager.SetCurrentInteraction("ZoomRectangle");
                }, (Keys.Z));

            #endregion

            #region Zoom

            // Multiplies the scale by 1.333333 and zooms about the screen center. Combined with
            // ZoomOut's factor of 0.75, the two steps undo each other to within rounding: 1.0
            // becomes 1.333333 and then 0.99999975. The composite shortcuts sum to 1 + 2 + 8 + 16
            // + 32 + 128 = 187, Keys.Oemplus, so plus is bound bare, with Shift and with Control
            // on both the keypad and the main keyboard.
            this.FeatureManager.Register(ZoomIn, CoreLoc.Translated.StrFeatureZoomIn, "ZoomIn",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    // The new scale is derived from the current one, so repeated presses compound.
                    // For example, two presses from 1.0 give about 1.78.
                    if (docCtx != null)
                        docCtx.ZoomToCenterScreen(docCtx.Scale * 1.333333f);
                }, Keys.Add, Keys.Oemplus, (Keys.Add | Keys.Shift), (Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift), (Keys.Add | Keys.Control), (Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control));

            // Multiplies the scale by 0.75, so 2.0 becomes 1.5. The composite values sum to 189,
            // Keys.OemMinus, so minus is bound bare, with Shift and with Control on both
            // keyboards.
            this.FeatureManager.Register(ZoomOut, CoreLoc.Translated.StrFeatureZoomOut, "ZoomOut",
                delegate(System.Object sender, System.EventArgs e)
                {
                    DocumentContext docCtx = this.Revu.ActiveDocumentContext;
                    if (docCtx != null)
                        docCtx.ZoomToCenterScreen(docCtx.Scale * 0.75f);
                }, Keys.Subtract, Keys.OemMinus, (Keys.Subtract | Keys.Shift), (Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift), (Keys.Subtract | Keys.Control), (Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control));

            #endregion

            #region Space

            // Forwards to the "Spaces" dock tab when it exists as a DockTabSpacesOld. Otherwise
            // the null-conditional makes it a no-op.
            this.FeatureManager.Register(SpaceHighlight, CoreLoc.Translated.StrFeatureHighlightSpaces, "SpacesHighlight",
                (sender, args) => (this.Revu.DockTabs["Spaces"] as DockTabSpacesOld)?.ToggleHighlight());

            #endregion
        }

        #region Display refresh methods

        /// <summary>
        /// Recomputes CanEnable and Checked for the features registered above. It draws on the
        /// active document, its security flags, whether it is a MIP document, the current
        /// interaction key and the preferences. It writes through the FeatureManager indexer with
        /// the same keys, so each key used here must have been registered. It is virtual so that
        /// derived types can extend the refresh.
        /// </summary>
        public virtual void RefreshDisplay()
        {
            DocumentContext aDocCtx = this.Revu.ActiveDocumentContext;
            Document aDoc = aDocCtx != null ? aDocCtx.Document : null;
            // Comparing with true turns a missing document into false rather than a null bool.
            bool aIsMipRestrictedDoc = aDoc?.IsMipDocument == true;

            //For now keep this flag with the worst case scenario if there is no document.
            bool aDocOpened = aDoc != null;
            DocSecurityFlags aDocSecFlags = aDocOpened ? aDoc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;
            // Key of the active interaction, compared below with the names that handlers pass to
            // SetCurrentInteraction.
            String aCurrentInteractionName = this.FeatureManager.InputManager.CurrentInteraction.Key;

            // Needs an open document, permission to fill form fields and an AcroForm. The &&
            // short-circuit guarantees aDoc is non-null before its catalog is read.
            this.FeatureManager[FormToggleHighlightFields].CanEnable = aDocOpened && aDocSecFlags.CanFillFormFields && aDoc.DocCatalog?.AcroForm != null;

            // Checked follows the preference even while the entry is disabled.
            this.FeatureManager[FormToggleHighlightFields].Checked = APreferences.Keg.FormsHighlight;

            #region General Items

            // Pan needs an open document and is checked while "PanZoom" is the current
            // interaction.
            this.FeatureManager[Pan].CanEnable = aDocOpened;
            this.FeatureManager[Pan].Checked = (aCurrentInteractionName == "PanZoom");

            #endregion

            #region Page Set

            // Page set entries are refreshed by a static method of DockTabPageSet rather than in
            // this method.
            DockTabPageSet.RefreshDisplaySetFeatures();
            
            #endregion

            #region Selection

            // MIP documents also disable the selection, text, snapshot and signature validation
            // entries in this method.
            this.FeatureManager[Select].CanEnable = (aDocOpened && !aIsMipRestrictedDoc);
            this.FeatureManager[Select].Checked = (aCurrentInteractionName == AFeatures.Select);

            // Select All is gated by the comment permission, while the text and snapshot entries
            // below depend on the copy permission.
            this.FeatureManager[SelectAll].CanEnable = (aDocSecFlags.CanComment && !aIsMipRestrictedDoc);

            this.FeatureManager[SelectAllText].CanEnable = (aDocSecFlags.CanCopy && !aIsMipRestrictedDoc);

            this.FeatureManager[SelectDeselectAllText].CanEnable = (aDocSecFlags.CanCopy && !aIsMipRestrictedDoc);

            this.FeatureManager[SelectText].CanEnable = (aDocSecFlags.CanCopy && !aIsMipRestrictedDoc);
            // Checked while "SelectText" is the current interaction, the same literal the Shift+T
            // handler passes.
            this.FeatureManager[SelectText].Checked = (aCurrentInteractionName == "SelectText");

            this.FeatureManager[Snapshot].CanEnable = aDocSecFlags.CanCopy && !aIsMipRestrictedDoc; 
            // Shared with ContentSnapshot, since both handlers enter "SelectSnapshot".
            this.FeatureManager[Snapshot].Checked = (aCurrentInteractionName == "SelectSnapshot");

            this.FeatureManager[ContentSnapshot].CanEnable = aDocSecFlags.CanCopy && !aIsMipRestrictedDoc;

            #endregion

            #region Signature

            // Needs an open document with an AcroForm and no MIP restriction. The short-circuit
            // keeps aDoc from being dereferenced when it is null.
            this.FeatureManager[SignatureValidateAll].CanEnable = (aDocOpened && aDoc.DocCatalog?.AcroForm != null) && !aIsMipRestrictedDoc;

            #endregion

            #region Toggles

            // Rulers need an open document. The grid and snap entries below are not disabled here
            // and only mirror their preferences.
            this.FeatureManager[ToggleRulers].CanEnable = aDocOpened;
            this.FeatureManager[ToggleRulers].Checked = APreferences.Keg.ShowRulers;

            this.FeatureManager[ToggleGrid].Checked = APreferences.Keg.ShowGrid;
            this.FeatureManager[ToggleSnapToGrid].Checked = APreferences.Keg.SnapToGrid;
            this.FeatureManager[ToggleSnapToContent].Checked = APreferences.Keg.SnapToContent;
            this.FeatureManager[ToggleSnapToMarkup].Checked = APreferences.Keg.SnapToMarkup;

            #endregion

            #region View

            // View Fit Mode & Layout
            ZoomFitEnu aScaleType = aDocCtx != null ? aDocCtx.ScaleType : ZoomFitEnu.Custom;
            // The scale type read above is Custom when there is no context, so none of the fit
            // entries below are checked in that case.
            PageLayoutEnum aPageLayout = aDocCtx != null ? aDocCtx.DocumentView.PageLayout : default(PageLayoutEnum);

            this.FeatureManager[ViewOneFullPage].CanEnable = aDocOpened;
            // Checked only when page fit and single layout coincide, so this entry and
            // View.FitPage can be checked at the same time.
            this.FeatureManager[ViewOneFullPage].Checked = aScaleType == ZoomFitEnu.Page && aPageLayout == PageLayoutEnum.SinglePage;

            this.FeatureManager[ViewScrollingPages].CanEnable = aDocOpened;
            // Likewise, this entry requires both width fit and continuous layout, overlapping with
            // View.FitWidth.
            this.FeatureManager[ViewScrollingPages].Checked = aScaleType == ZoomFitEnu.Width && aPageLayout == PageLayoutEnum.ContinuousPages;

            this.FeatureManager[ViewActualSize].CanEnable = aDocOpened;
            this.FeatureManager[ViewActualSize].Checked = aScaleType == ZoomFitEnu.Actual;

            this.FeatureManager[ViewFitPage].CanEnable = aDocOpened;
            this.FeatureManager[ViewFitPage].Checked = aScaleType == ZoomFitEnu.Page;

            this.FeatureManager[ViewFitWidth].CanEnable = aDocOpened;
            this.FeatureManager[ViewFitWidth].Checked = aScaleType == ZoomFitEnu.Width;

            this.FeatureManager[ViewGoToPage].CanEnable = aDocOpened;

            this.FeatureManager[ViewSingle].CanEnable = aDocOpened;
            // Inverted because this entry stands for disabling line weights.
            this.FeatureManager[ViewLineWeights].Checked = !APreferences.Keg.LineWeightsOn;
            this.FeatureManager[ViewLineWeights].CanEnable = aDocOpened;

            this.FeatureManager[ViewInvertColors].Checked = APreferences.Keg.InvertColors;
            this.FeatureManager[ViewInvertColors].CanEnable = aDocOpened;

            // Checked only for SinglePage. A one-full-page view therefore also checks this entry.
            this.FeatureManager[ViewSingle].Checked = aPageLayout == PageLayoutEnum.SinglePage;

            this.FeatureManager[ViewContinuous].CanEnable = aDocOpened;
            this.FeatureManager[ViewContinuous].Checked = aPageLayout == PageLayoutEnum.ContinuousPages;

            this.FeatureManager[ViewSideBySide].CanEnable = aDocOpened;
            // Both side-by-side variants check this entry, whatever the cover page preference is.
            this.FeatureManager[ViewSideBySide].Checked = aPageLayout == PageLayoutEnum.TwoPages || aPageLayout == PageLayoutEnum.TwoPagesShowCoverPage;

            this.FeatureManager[ViewSideBySideContinuous].CanEnable = aDocOpened;
            this.FeatureManager[ViewSideBySideContinuous].Checked = aPageLayout == PageLayoutEnum.ContinuousTwoPages || aPageLayout == PageLayoutEnum.ContinuousPagesShowCoverPage;

            this.FeatureManager[ViewShowCoverPageInSideBySide].CanEnable = aDocOpened;
            this.FeatureManager[ViewShowCoverPageInSideBySide].Checked = APreferences.Keg.DocumentShowCoverPageSideBySide;

            // If this item is paged dock with Page Set mode in continuous or side by side,
            //  do not allow previous or next unless there are previous or next visible items, respectively
            int aCurrentPage = aDocCtx != null ? aDocCtx.ActivePageIndex : 0;
            // Example without a page set: 5 pages with active index 4 allow previous but not next.
            // A document with 0 pages, or no context at all (index 0, count 0), allows neither.
            int aDocPageCount = aDocCtx?.Document.Pages?.Count ?? 0;
            bool aPreviousAllowed = aCurrentPage > 0;
            bool aNextAllowed = aCurrentPage < (aDocPageCount - 1);
            // Outside page sets, first and last follow previous and next exactly.
            bool aFirstPageAllowed = aPreviousAllowed;
            bool aLastPageAllowed = aNextAllowed;
            DockTabPageSet aPageSetDock = this.Revu.DockTabs["Sets"] as DockTabPageSet;
            // When the active document belongs to the open page set, these defaults are replaced
            // by checks over the set's visible, non-header items.
            if (aDocCtx != null && aPageSetDock != null && aPageSetDock.IsInPageSet(aDocCtx.Document))
            {
                Tabs.PageSet.PageSetBEXFile aPageSet = aPageSetDock.PageSetBEXFile;
                Tabs.PageSet.PageSetItem aCurrentItem = aPageSet.GetPageSetItem(aDocCtx.ActivePage, true);
                Tabs.PageSet.PageSetItem aItem = aCurrentItem;
                // Walks forward from the current item, skipping category headers and hidden items.
                // aItem ends as the first visible page item after it, or null at the end of the
                // set.
                while (true)
                {
                    aItem = aPageSet.GetNextPageSetItem(aItem, true);
                    // If no item is found, we are out of items and there are no
                    //  more next items in the page set
                    if (aItem == null)
                        break;
                    // Skip PageSetItem headers and invisible items
                    if (aItem.IsCategoryItem() || !aItem.m_bIsVisible)
                    {
                        continue;
                    }
                    // aItem is an item that is no a PageSet Header and is visible,
                    // therefore it should bring the user to the next page
                    break;
                }

                aNextAllowed = aItem != null;

                // Walks backward. Unlike the forward loop, which advances from aItem, this loop
                // advances from aCurrentItem, so aCurrentItem has to move on every skip.
                while (true)
                {
                    aItem = aPageSet.GetPreviousPageSetItem(aCurrentItem, true);
                    // If no item is found, we are out of items and there are no
                    //  more previous items in the page set
                    if (aItem == null)
                        break;
                    // Skip PageSetItem headers and invisible items
                    if (aItem.IsCategoryItem() || !aItem.m_bIsVisible)
                    {
                        // Without this assignment, the next iteration would fetch the same skipped
                        // item again and never finish.
                        aCurrentItem = aItem;
                        continue;
                    }
                    // aItem is an item that is no a PageSet Header and is visible,
                    // therefore it should bring the user to the previous page
                    break;
                }

                aPreviousAllowed = aItem != null;
                
                // Find the first page set item with a page to display it in the UI
                aItem = aPageSet.GetFirstPageSetItem(true);
                // Only one leading header is stepped over. The item reached must then be a visible
                // non-header item for first-page to be allowed.
                if (aItem != null && aItem.IsCategoryItem()) 
                {
                    aItem = aPageSet.GetNextPageSetItem(aItem, true);
                }

                aFirstPageAllowed = aItem != null && !aItem.IsCategoryItem() && aItem.m_bIsVisible;

                // Find the last page set item with a page to display it in the UI
                aItem = aPageSet.GetLastPageSetItem();

                // The last item is taken as it is, with no headers or hidden items skipped.
                aLastPageAllowed = aItem != null && !aItem.IsCategoryItem() && aItem.m_bIsVisible;
            }
            this.FeatureManager[ViewPagePrevious].CanEnable = aPreviousAllowed;
            this.FeatureManager[ViewPageNext].CanEnable = aNextAllowed;
            // First and last also require that a move in that direction is possible at all. On the
            // first visible item, View.PageFirst is disabled even when the set's first item is
            // visible.
            this.FeatureManager[ViewPageFirst].CanEnable = aFirstPageAllowed && aPreviousAllowed;
            this.FeatureManager[ViewPageLast].CanEnable = aLastPageAllowed && aNextAllowed;

            #endregion

            #region Zoom / Pan

            this.FeatureManager[Zoom].CanEnable = aDocOpened;
            // Checked while "ZoomRectangle" is current, which both Z and Shift+Z can make true.
            this.FeatureManager[Zoom].Checked = (aCurrentInteractionName == "ZoomRectangle");

            // Zoom in stays enabled while the scale is more than 0.003 below MaximumZoom. For
            // instance, if MaximumZoom were 10, a scale of 9.998 would disable it.
            this.FeatureManager[ZoomIn].CanEnable = aDocCtx != null ? aDocCtx.Scale < (APreferences.Keg.MaximumZoom - 0.003f) : false;
            // Zoom out is enabled only for scales above 0.0625. With no context, both zoom entries
            // are disabled.
            this.FeatureManager[ZoomOut].CanEnable = aDocCtx != null ? aDocCtx.Scale > 0.0625f : false;

            #endregion
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Inside a static method the name FeatureManager cannot reach the instance property, so it
        /// resolves to the FeatureManager type and calls its static GetBool. The sender and
        /// fallback are passed through unchanged.
        /// </summary>
        protected static bool GetBool(System.Object sender, bool pDefault)
        {
            return FeatureManager.GetBool(sender, pDefault);
        }

        /// <summary>
        /// Same static forwarding as GetBool, for integer values.
        /// </summary>
        protected static int GetInt(System.Object sender, int pDefault)
        {
            return FeatureManager.GetInt(sender, pDefault);
        }

        /// <summary>
        /// Same static forwarding as GetBool, for string values.
        /// </summary>
        protected static String GetString(System.Object sender, String pDefault)
        {
            return FeatureManager.GetString(sender, pDefault);
        }

        #endregion
    }
}
