/*
 * Builds the program's base command set and keeps its on-screen state current. The constructor
 * binds each feature key string to a label resource, an optional icon, an action delegate and zero
 * or more keyboard shortcuts through FeatureManager.Register. RefreshDisplay later sets Enabled
 * and Checked on those same keys from the active document, its security flags, the current input
 * interaction and the stored preferences. The three-argument constructor first chains to the
 * one-argument constructor, which does all the registering, and only then stores the services a
 * derived feature set reads. Most actions fetch the active context, a dock tab by name or the
 * input manager from Redline.Core when they run, and most do nothing when that is absent.
 * Interaction names such as "PanZoom", "SelectText", "SelectSnapshot" and "ZoomRectangle" are set
 * by the actions and compared in RefreshDisplay, so both places must use the same strings.
 */
using System.Windows.Forms;
using Mirilix.Framework.View.Input;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.User
{
    //
    // Class: AFeatures
    //
    // Used to register all feature delegates and objects.
    public abstract class AFeatures
    {
        //
        // Variables: _analytics, _entitlementService, _messageManager
        //
        // Set once by the constructor that takes them, before any feature of a derived class is registered.
        protected readonly Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics;
        /// <summary>
        /// Protected readonly: derived feature sets can read it, but only a constructor of this
        /// class can assign it.
        /// </summary>
        protected readonly Mirilix.Core.Entitlement.IEntitlementService _entitlementService;
        protected readonly Mirilix.Windows.IShowMessage _messageManager;

        //
        // Property: FeatureManager
        //
        // The manager the features were registered with.
        protected FeatureManager FeatureManager { get; private set; }

        //
        // Property: MeasurementCreationContextModel
        //
        // The measurement creation state (last used measurement tool) the measure features read.
        protected Mirilix.Revu.Model.Core.Interfaces.IMeasurementCreationContextModel MeasurementCreationContextModel { get; private set; }

        //
        // Constructor: AFeatures
        //
        // Registers the base features, and keeps the manager, the measurement creation state and the
        // message service for a derived feature set; analytics and entitlement come from UtilitiesFactory.
        protected AFeatures(FeatureManager pFeatureManager, Mirilix.Revu.Model.Core.Interfaces.IMeasurementCreationContextModel pMeasurementCreationContextModel, Mirilix.Windows.IShowMessage messageManager)
            : this(pFeatureManager)
        {
            // These assignments run only after the chained constructor has finished every base
            // registration. The base delegates never read these members, so that order does not
            // affect them. Only this constructor assigns them, so an object built through the
            // one-argument constructor leaves the property and the three fields at their default
            // values.
            FeatureManager = pFeatureManager;
            MeasurementCreationContextModel = pMeasurementCreationContextModel;
            // Both services are fetched once, here, from the shared UtilitiesFactory worker and
            // kept for the object's lifetime. Whatever the factory would return later is not seen
            // by this object.
            _analytics = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics();
            _entitlementService = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService();
            // The message service is the caller's own instance, stored as given.
            _messageManager = messageManager;
        }

        //
        // Constructor: AFeatures
        //
        // Constructor for instance/object of this class.
        //
        // Parameters:
        // pFeatureManager - Instance of FeatureManager
        protected AFeatures(FeatureManager pFeatureManager)
        {
            // Each arrow key, plain or with Shift, only sets a pan direction on the input manager.
            // Both forms of a key end in the same call, so the delegate makes no difference
            // between them, and what happens with that direction is up to the input manager.
            pFeatureManager.Register(ArrowUp, string.Empty, delegate
            {
                Redline.Core.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Up);
            }, Keys.Up, Keys.Shift | Keys.Up);
            pFeatureManager.Register(ArrowDown, string.Empty, delegate
            {
                Redline.Core.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Down);
            }, Keys.Down, Keys.Shift | Keys.Down);
            pFeatureManager.Register(ArrowLeft, string.Empty, delegate
            {
                Redline.Core.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Left);
            }, Keys.Left, Keys.Shift | Keys.Left);
            pFeatureManager.Register(ArrowRight, string.Empty, delegate
            {
                Redline.Core.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.Right);
            }, Keys.Right, Keys.Shift | Keys.Right);
            // Shift+F5 calls RefreshDocument with true. The line-weights toggle below uses the
            // call without an argument.
            pFeatureManager.Register(DocumentRefresh, Mirilix.Properties.Resources.StrFeatureRefreshDocument, delegate
            {
                Redline.Core.RefreshDocument(true);
            }, Keys.Shift | Keys.F5);
            // Ctrl+F7 flips the stored form-highlight preference and then calls DoViewRefresh so
            // the view is drawn again with the new value. RefreshDisplay reads the same preference
            // for the checked state.
            pFeatureManager.Register(FormToggleHighlightFields, Mirilix.Properties.Resources.StrFeatureHighlightFields, delegate
            {
                APreferences.Keg.FormsHighlight = !APreferences.Keg.FormsHighlight;
                Redline.Core.DoViewRefresh();
            }, Keys.Control | Keys.F7);
            // Tab moves the selection to the next annotation of the active document. With no
            // active context the key does nothing.
            pFeatureManager.Register(MarkupNext, string.Empty, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext2 = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext2 != null)
                {
                    activeDocumentContext2.SelectNextAnnotation();
                }
            }, Keys.Tab);
            // Keys.LButton (1) and Keys.Back (8) combine to 9, the value of Keys.Tab, so this
            // shortcut is Shift+Tab, the reverse of MarkupNext.
            pFeatureManager.Register(MarkupPrevious, string.Empty, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.SelectPreviousAnnotation();
                }
            }, Keys.Shift | Keys.LButton | Keys.Back);
            // Hiding markups is handed to the dock tab stored under the name "Markups". The as
            // cast yields null when that tab is not a DockTabMarkup, and then nothing happens.
            // This command has no shortcut.
            pFeatureManager.Register(MarkupHide, Mirilix.Properties.Resources.StrHideMarkups, Mirilix.Properties.Resources.hide_markups, delegate
            {
                Framework.Tabs.DockTabMarkup dockTabMarkup = Redline.Core.DockTabs["Markups"] as Framework.Tabs.DockTabMarkup;
                if (dockTabMarkup != null)
                {
                    dockTabMarkup.ToggleMarkups();
                }
            });
            // Shift+V switches input to the "PanZoom" interaction. RefreshDisplay shows Pan
            // checked only while that key is current.
            pFeatureManager.Register(Pan, Mirilix.Properties.Resources.StrFeaturePan, Mirilix.Properties.Resources.pan, delegate
            {
                Redline.Core.InputManager.SetCurrentInteraction("PanZoom");
            }, Keys.Shift | Keys.V);
            // Page-set commands are registered only when IS_CES_BUILD is false. In the other build
            // these keys are never given to the manager.
            if (!Redline.IS_CES_BUILD)
            {
                // Each page-set action looks up the "Sets" dock tab and acts only if it is a
                // DockTabPageSet. Add Files passes a one-element array holding the active
                // document's full path, so only the open document is added.
                pFeatureManager.Register(PageSetAddFiles, Mirilix.Properties.Resources.StrPageSetAddFiles, Mirilix.Properties.Resources.sets_add_files, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet3 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet3 != null)
                    {
                        dockTabPageSet3.PageSetBEXFile.AddFiles(new string[] { Redline.Core.ActiveDocument.FullFileName });
                    }
                });
                // The cast makes null bind to the image parameter. That selects the overload that
                // takes an icon and registers this command without one.
                pFeatureManager.Register(PageSetRemoveFiles, Mirilix.Properties.Resources.StrPageSetRemoveFiles, (System.Drawing.Bitmap)null, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet2 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet2 != null)
                    {
                        dockTabPageSet2.On_ContextMenuRemoveFiles();
                    }
                });
                pFeatureManager.Register(PageSetClose, Mirilix.Properties.Resources.StrPageSetClose, Mirilix.Properties.Resources.sets_close, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet != null)
                    {
                        dockTabPageSet.PageSetClose(false);
                    }
                });
                // Modify, New, Open, Print, Save, Save As and the thumbnail toggle all follow the
                // same pattern: look up the tab, then forward to one DockTabPageSet member, with
                // no shortcut.
                pFeatureManager.Register(PageSetModify, Mirilix.Properties.Resources.StrPageSetModify, Mirilix.Properties.Resources.sets_modify_singular, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet16 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet16 != null)
                    {
                        dockTabPageSet16.PageSetEdit();
                    }
                });
                pFeatureManager.Register(PageSetNew, Mirilix.Properties.Resources.StrPageSetNew, Mirilix.Properties.Resources.sets_new, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet15 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet15 != null)
                    {
                        dockTabPageSet15.On_ContextMenuNewSet();
                    }
                });
                pFeatureManager.Register(PageSetOpen, Mirilix.Properties.Resources.StrPageSetOpen, Mirilix.Properties.Resources.sets_open, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet14 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet14 != null)
                    {
                        dockTabPageSet14.PageSetOpen();
                    }
                });
                pFeatureManager.Register(PageSetPrint, Mirilix.Properties.Resources.StrPageSetPrint, Mirilix.Properties.Resources.sets_print, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet13 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet13 != null)
                    {
                        dockTabPageSet13.OnContextMenuPrintPageSetDocuments();
                    }
                });
                pFeatureManager.Register(PageSetSave, Mirilix.Properties.Resources.StrPageSetSave, Mirilix.Properties.Resources.sets_save, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet12 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet12 != null)
                    {
                        dockTabPageSet12.PageSetSave();
                    }
                });
                pFeatureManager.Register(PageSetSaveAs, Mirilix.Properties.Resources.StrPageSetSaveAs, Mirilix.Properties.Resources.sets_save_as, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet11 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet11 != null)
                    {
                        dockTabPageSet11.PageSetSaveAs();
                    }
                });
                pFeatureManager.Register(PageSetTogglePageThumbnails, Mirilix.Properties.Resources.StrSetsToggleThumbnails, Mirilix.Properties.Resources.sets_toggle_view, delegate
                {
                    Framework.Tabs.DockTabPageSet dockTabPageSet = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
                    if (dockTabPageSet != null)
                    {
                        dockTabPageSet.PageSetToggleThumbnails();
                    }
                });
            }
            


            // The properties action prefers the annotation the input manager currently holds and
            // falls back to the active annotation of the document context. The parent window's
            // handle is passed to the certificate dialog.
            pFeatureManager.Register(SignatureProperties, Mirilix.Properties.Resources.StrFeatureProperties, Mirilix.Properties.Resources.properties, delegate
            {
                DradeZa.Annotations.Annotation inputAnnot = Redline.Core.InputManager.CurrentInputAnnotation;
                if (inputAnnot == null)
                {
                    Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                    if (activeDocumentContext != null)
                    {
                        inputAnnot = activeDocumentContext.ActiveAnnotation;
                    }
                }
                // The as cast turns a missing or non-widget annotation into null, which ends the
                // action without any message.
                DradeZa.Annotations.AnnotationWidget annotationWidget = (inputAnnot as DradeZa.Annotations.AnnotationWidget);
                if (annotationWidget != null)
                {
                    DradeZa.Forms.AcroFormFieldSignature acroFormFieldSignature = (annotationWidget.FormField as DradeZa.Forms.AcroFormFieldSignature);
                    // Both tests are needed: the field must be a signature field and it must
                    // already carry a signature, so an empty signature field opens nothing.
                    if (acroFormFieldSignature != null && acroFormFieldSignature.Signature != null)
                    {
                        DradeZa.Signature.WinSignatureProcessor.ShowCertificate(Redline.Core.ParentWindow.Handle, acroFormFieldSignature.Signature);
                    }
                }
            });
            // Validate uses the same annotation lookup as Properties and checks that one
            // signature. With no signed field nothing runs, not even the refresh.
            pFeatureManager.Register(SignatureValidate, Mirilix.Properties.Resources.StrFeatureValidateSignature, delegate
            {
                DradeZa.Annotations.Annotation inputAnnot = Redline.Core.InputManager.CurrentInputAnnotation;
                if (inputAnnot == null)
                {
                    Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                    if (activeDocumentContext != null)
                    {
                        inputAnnot = activeDocumentContext.ActiveAnnotation;
                    }
                }
                DradeZa.Annotations.AnnotationWidget annotationWidget = (inputAnnot as DradeZa.Annotations.AnnotationWidget);
                if (annotationWidget != null)
                {
                    DradeZa.Forms.AcroFormFieldSignature acroFormFieldSignature = (annotationWidget.FormField as DradeZa.Forms.AcroFormFieldSignature);
                    if (acroFormFieldSignature != null && acroFormFieldSignature.Signature != null)
                    {
                        acroFormFieldSignature.ValidateSignature();
                        // The view refresh follows the validation so that the drawn signature
                        // state matches the new result.
                        Redline.Core.DoViewRefresh();
                    }
                }
            });
            // Validate All runs Validate on the active document's AcroForm. A document without an
            // AcroForm is skipped, and RefreshDisplay keeps the command disabled for it.
            pFeatureManager.Register(SignatureValidateAll, Mirilix.Properties.Resources.StrFeatureValidateSignatures, Mirilix.Properties.Resources.digsig_valid, delegate
            {
                DradeZa.Document activeDocument = Redline.Core.ActiveDocument;
                if (activeDocument != null)
                {
                    DradeZa.Forms.AcroForm acroForm = activeDocument.DocCatalog.AcroForm;
                    if (acroForm != null)
                    {
                        acroForm.Validate();
                        Redline.Core.DoViewRefresh();
                    }
                }
            });
            // The trusted identities dialog is shown modally over the parent window and is
            // disposed by the using block once it closes.
            pFeatureManager.Register(SignatureTrustedIdentities, Mirilix.Properties.Resources.StrFeatureTrustedIdentities, delegate
            {
                using (Mirilix.Framework.Dialogs.Signatures.DialogManageTrustedIdentities dialogManageTrustedIdentities = new Mirilix.Framework.Dialogs.Signatures.DialogManageTrustedIdentities())
                    dialogManageTrustedIdentities.ShowDialog(Redline.Core.ParentWindow);
            });
            // V makes Select the current interaction. The feature key constant doubles as the
            // interaction key, so RefreshDisplay compares the current key with Select directly.
            pFeatureManager.Register(Select, Mirilix.Properties.Resources.StrFeatureSelect, Mirilix.Properties.Resources.pointer, delegate
            {
                Redline.Core.InputManager.SetCurrentInteraction(Select);
            }, Keys.V);
            // Ctrl+A selects all through the input manager. RefreshDisplay enables it from the
            // CanComment flag, not from CanCopy.
            pFeatureManager.Register(SelectAll, Mirilix.Properties.Resources.StrFeatureSelectAll, delegate
            {
                Redline.Core.InputManager.SelectAll();
            }, Keys.Control | Keys.A);
            // Shift+T enters the "SelectText" interaction, whose key differs from this feature's
            // own key "Edit.SelectText". RefreshDisplay checks against "SelectText".
            pFeatureManager.Register(SelectText, Mirilix.Properties.Resources.StrFeatureSelectText, Mirilix.Properties.Resources.select_text, delegate
            {
                Redline.Core.InputManager.SetCurrentInteraction("SelectText");
            }, Keys.Shift | Keys.T);
            // Ctrl+Shift+A and the deselect command below act only on the text selection.
            // RefreshDisplay ties both to CanCopy.
            pFeatureManager.Register(SelectAllText, Mirilix.Properties.Resources.StrFeatureSelectAllText, delegate
            {
                Redline.Core.InputManager.SelectAllText();
            }, Keys.Control | Keys.Shift | Keys.A);
            pFeatureManager.Register(SelectDeselectAllText, Mirilix.Properties.Resources.StrFeatureDeselectAllText, delegate
            {
                Redline.Core.InputManager.DeselectAllText();
            });
            // G enters the "SelectSnapshot" interaction, which RefreshDisplay also gates by
            // CanCopy.
            pFeatureManager.Register(Snapshot, Mirilix.Properties.Resources.StrFeatureSnapshot, Mirilix.Properties.Resources.snapshot, delegate
            {
                Redline.Core.InputManager.SetCurrentInteraction("SelectSnapshot");
            }, Keys.G);
            // Ctrl+F5 flips the Dimmer property of the active canvas, not a preference.
            // RefreshDisplay sets neither Enabled nor Checked for this key.
            pFeatureManager.Register(ToggleDimmer, Mirilix.Properties.Resources.StrFeatureDimmer, delegate
            {
                Mirilix.Framework.View.DocumentCanvas activeDocumentCanvas = Redline.Core.ActiveDocumentCanvas;
                if (activeDocumentCanvas != null)
                {
                    activeDocumentCanvas.Dimmer = !activeDocumentCanvas.Dimmer;
                }
            }, Keys.Control | Keys.F5);
            // The flags, grid and snap toggles forward to Redline.Core. RefreshDisplay takes their
            // checked state from the view and the preferences.
            pFeatureManager.Register(ToggleFlags, Mirilix.Properties.Resources.StrFeatureFlags, Mirilix.Properties.Resources.flag, delegate
            {
                Redline.Core.ToggleFlags();
            });
            pFeatureManager.Register(ToggleGrid, Mirilix.Properties.Resources.StrFeatureShowGrid, Mirilix.Properties.Resources.show_grid, delegate
            {
                // Shift+F9 toggles the grid. Snap to grid below uses the same keys plus Control.
                Redline.Core.ToggleShowGrid();
            }, Keys.Shift | Keys.F9);
            pFeatureManager.Register(ToggleRulers, Mirilix.Properties.Resources.StrFeatureRulers, delegate
            {
                Redline.Core.ToggleRulers();
            }, Keys.Control | Keys.R);
            // Shift, F9 and Control combine to Ctrl+Shift+F9. Content and markup snapping below
            // have no shortcut.
            pFeatureManager.Register(ToggleSnapToGrid, Mirilix.Properties.Resources.StrFeatureSnapToGrid, Mirilix.Properties.Resources.snap_to_grid, delegate
            {
                Redline.Core.ToggleSnapToGrid();
            }, Keys.Shift | Keys.F9 | Keys.Control);
            pFeatureManager.Register(ToggleSnapToContent, Mirilix.Properties.Resources.StrFeatureSnapToContent, Mirilix.Properties.Resources.snap_to_content, delegate
            {
                Redline.Core.ToggleSnapToContent();
            });
            pFeatureManager.Register(ToggleSnapToMarkup, Mirilix.Properties.Resources.StrFeatureSnapToMarkup, Mirilix.Properties.Resources.snap_to_markup, delegate
            {
                Redline.Core.ToggleSnapToMarkup();
            });
            // Shift+Z is a two-way switch. From the default interaction it enters "ZoomRectangle";
            // from any other interaction, the zoom rectangle included, it returns to the default
            // instead of entering zoom. It reuses the label resource of the Zoom command.
            pFeatureManager.Register(ToggleZoom, Mirilix.Properties.Resources.StrFeatureZoom, delegate
            {
                // What counts as default is the input manager's own DefaultInterractionMode key,
                // so changing that default changes which branch Shift+Z takes.
                if (Redline.Core.InputManager.CurrentInteraction.Key == Redline.Core.InputManager.DefaultInterractionMode)
                {
                    Redline.Core.InputManager.SetCurrentInteraction("ZoomRectangle");
                }
                else
                {
                    Redline.Core.InputManager.SetDefaultInteraction(false);
                }
            }, Keys.Shift | Keys.Z);
            pFeatureManager.Register(ViewOneFullPage, Mirilix.Properties.Resources.StrFeatureOneFullPage, Mirilix.Properties.Resources.view_fullpage, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext9 = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext9 != null)
                {
                    // Sets layout and fit together. RefreshDisplay checks this command only when
                    // both match: Page fit with SinglePage.
                    activeDocumentContext9.DocumentView.SetupUI(PageLayoutEnum.SinglePage, Mirilix.Framework.View.ZoomFitEnu.Page);
                }
            });
            pFeatureManager.Register(ViewScrollingPages, Mirilix.Properties.Resources.StrFeatureScrollingPages, Mirilix.Properties.Resources.view_scrollingpages, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    // Checked in RefreshDisplay only for Width fit together with OneColumn.
                    activeDocumentContext.DocumentView.SetupUI(PageLayoutEnum.OneColumn, Mirilix.Framework.View.ZoomFitEnu.Width);
                }
            });
            // Actual Size has two shortcuts. Back (8), Space (32) and ShiftKey (16) add up to 56,
            // the value of Keys.D8, so the first is Ctrl+8 on the main row and the second is
            // Ctrl+NumPad8.
            pFeatureManager.Register(ViewActualSize, Mirilix.Properties.Resources.StrFeatureActualSize, Mirilix.Properties.Resources.view_actual, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.DocumentCanvas.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Actual);
                }
            }, Keys.Back | Keys.Space | Keys.ShiftKey | Keys.Control, Keys.Control | Keys.NumPad8);
            // Continuous changes only the layout, to OneColumn, and leaves the zoom. Space,
            // ShiftKey, MButton (4) and LButton (1) sum to 53, Keys.D5, so its shortcuts are
            // Ctrl+5 and Ctrl+NumPad5.
            pFeatureManager.Register(ViewContinuous, Mirilix.Properties.Resources.StrFeatureContinuousmode, Mirilix.Properties.Resources.view_vertical, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.OneColumn;
                }
            }, Keys.Space | Keys.ShiftKey | Keys.Control | Keys.MButton | Keys.LButton, Keys.Control | Keys.NumPad5);
            // Fit Page changes only the zoom. 8 + 32 + 16 + 1 = 57, Keys.D9, which gives Ctrl+9
            // and Ctrl+NumPad9.
            pFeatureManager.Register(ViewFitPage, Mirilix.Properties.Resources.StrFeatureFitPage, Mirilix.Properties.Resources.view_fit_to_page, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.DocumentCanvas.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Page);
                }
            }, Keys.Back | Keys.Space | Keys.ShiftKey | Keys.Control | Keys.LButton, Keys.Control | Keys.NumPad9);
            // Space and ShiftKey give 48, Keys.D0, so Fit Width answers to Ctrl+0 and
            // Ctrl+NumPad0.
            pFeatureManager.Register(ViewFitWidth, Mirilix.Properties.Resources.StrFeatureFitWidth, Mirilix.Properties.Resources.view_fit_width, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.DocumentCanvas.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Width);
                }
            }, Keys.Space | Keys.ShiftKey | Keys.Control, Keys.Control | Keys.NumPad0);
            // Go To Page is handed to Redline.Core without a shortcut. RefreshDisplay enables it
            // only while a document is open.
            pFeatureManager.Register(ViewGoToPage, Mirilix.Properties.Resources.StrFeatureGoToPage, delegate
            {
                Redline.Core.GoToPage();
            });
            // The cover-page preference picks the variant: true gives TwoColumnRight and false
            // gives TwoColumnLeft, the same mapping the cover-page toggle below applies. The
            // shortcut sums 32 + 16 + 4 + 1 + 2 = 55, Keys.D7, so it is Ctrl+7 and Ctrl+NumPad7.
            pFeatureManager.Register(ViewSideBySideContinuous, Mirilix.Properties.Resources.StrFeatureContinuousSidebySideMode, Mirilix.Properties.Resources.view_quad, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                    {
                        activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoColumnRight;
                    }
                    else
                    {
                        activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoColumnLeft;
                    }
                }
            }, Keys.Space | Keys.ShiftKey | Keys.Control | Keys.MButton | Keys.LButton | Keys.RButton, Keys.Control | Keys.NumPad7);
            // The preference is flipped first and read back afterwards, so the new value picks the
            // layout. Only a layout already in the two-page or the two-column family is switched,
            // and it stays in its own family, moving between Left and Right. Any other layout
            // stays as it is while the preference still changes. Example: in TwoColumnLeft with
            // the preference false, one press sets it true and the layout becomes TwoColumnRight.
            pFeatureManager.Register(ViewShowCoverPageInSideBySide, Mirilix.Properties.Resources.StrShowCoverPageInSideBySide, delegate
            {
                APreferences.Keg.DocumentShowCoverPageSideBySide = !APreferences.Keg.DocumentShowCoverPageSideBySide;
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    // The flip above does not touch the layout, so this test sees the layout as it
                    // was before the press.
                    PageLayoutEnum pageLayout = activeDocumentContext.DocumentView.PageLayout;
                    if (pageLayout == PageLayoutEnum.TwoPageLeft || pageLayout == PageLayoutEnum.TwoPageRight)
                    {
                        if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                        {
                            activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoPageRight;
                            return;
                        }
                        activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoPageLeft;
                        return;
                    }
                    else if (pageLayout == PageLayoutEnum.TwoColumnLeft || pageLayout == PageLayoutEnum.TwoColumnRight)
                    {
                        if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                        {
                            activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoColumnRight;
                            return;
                        }
                        activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoColumnLeft;
                    }
                }
            });
            // Keys.Next is the Page Down key, and Keys.Prior, used by Page Up below, is the Page
            // Up key. Both call the active view directly.
            pFeatureManager.Register(ViewPageDown, Mirilix.Properties.Resources.StrFeaturePageDown, delegate
            {
                Redline.Core.ActiveDocumentView.pageDown();
            }, Keys.Next);
            // First Page takes Home and a second shortcut: MButton (4) plus Space (32) is 36,
            // Keys.Home, so the second is Ctrl+Home.
            pFeatureManager.Register(ViewPageFirst, Mirilix.Properties.Resources.StrFeatureFirstPage, Mirilix.Properties.Resources.nav_begin, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext2 = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext2 != null)
                {
                    activeDocumentContext2.FirstPage();
                }
            }, Keys.Home, Keys.Control | Keys.MButton | Keys.Space);
            // RButton (2), LButton (1) and Space (32) give 35, Keys.End, so Last Page answers to
            // End and Ctrl+End.
            pFeatureManager.Register(ViewPageLast, Mirilix.Properties.Resources.StrFeatureLastPage, Mirilix.Properties.Resources.nav_end, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext2 = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext2 != null)
                {
                    activeDocumentContext2.LastPage();
                }
            }, Keys.End, Keys.Control | Keys.RButton | Keys.LButton | Keys.Space);
            // 4 + 2 + 1 + 32 = 39, Keys.Right, so Next Page is Ctrl+Right, while the plain Right
            // arrow stays bound to panning.
            pFeatureManager.Register(ViewPageNext, Mirilix.Properties.Resources.StrFeatureNextPage, Mirilix.Properties.Resources.nav_next, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext2 = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext2 != null)
                {
                    activeDocumentContext2.NextPage();
                }
            }, Keys.Control | Keys.MButton | Keys.RButton | Keys.LButton | Keys.Space);
            // 4 + 1 + 32 = 37, Keys.Left, so Previous Page is Ctrl+Left.
            pFeatureManager.Register(ViewPagePrevious, Mirilix.Properties.Resources.StrFeaturePreviousPage, Mirilix.Properties.Resources.nav_previous, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext2 = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext2 != null)
                {
                    activeDocumentContext2.PrevPage();
                }
            }, Keys.Control | Keys.MButton | Keys.LButton | Keys.Space);
            pFeatureManager.Register(ViewPageUp, Mirilix.Properties.Resources.StrFeaturePageUp, delegate
            {
                Redline.Core.ActiveDocumentView.pageUp();
            }, Keys.Prior);
            // Rotate clockwise accepts Ctrl+Shift with either the numeric-pad plus or the main-row
            // plus key. Counterclockwise below does the same with the two minus keys.
            pFeatureManager.Register(ViewRotateClockwise, Mirilix.Properties.Resources.StrFeatureRotateViewClockwise, Mirilix.Properties.Resources.rotate_cw, delegate
            {
                Redline.Core.RotateViewClockwise();
            }, Keys.Control | Keys.Shift | Keys.Add, Keys.Control | Keys.Shift | Keys.Oemplus);
            pFeatureManager.Register(ViewRotateCounterclockwise, Mirilix.Properties.Resources.StrFeatureRotateViewCounterclockwise, Mirilix.Properties.Resources.rotate_ccw, delegate
            {
                Redline.Core.RotateViewCounterClockwise();
            }, Keys.Control | Keys.Shift | Keys.Subtract, Keys.Control | Keys.Shift | Keys.OemMinus);
            // Uses the same cover-page choice as the continuous variant, applied to the TwoPage
            // layouts. 32 + 16 + 4 + 2 = 54, Keys.D6, which gives Ctrl+6 and Ctrl+NumPad6.
            pFeatureManager.Register(ViewSideBySide, Mirilix.Properties.Resources.StrFeatureSideBySideMode, Mirilix.Properties.Resources.view_horizontal, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    if (APreferences.Keg.DocumentShowCoverPageSideBySide)
                    {
                        activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoPageRight;
                        return;
                    }
                    activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.TwoPageLeft;
                }
            }, Keys.Control | Keys.Space | Keys.ShiftKey | Keys.MButton | Keys.RButton, Keys.Control | Keys.NumPad6);
            // 32 + 16 + 4 = 52, Keys.D4, so Single Page is Ctrl+4 and Ctrl+NumPad4. Only the
            // layout changes, not the zoom.
            pFeatureManager.Register(ViewSingle, Mirilix.Properties.Resources.StrFeatureSinglePageMode, Mirilix.Properties.Resources.view_single, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.DocumentView.PageLayout = PageLayoutEnum.SinglePage;
                }
            }, Keys.Control | Keys.Space | Keys.ShiftKey | Keys.MButton, Keys.Control | Keys.NumPad4);
            // The feature key is View.DisableLineWeights, so pressing it flips LineWeightsOn and
            // RefreshDisplay shows it checked while that preference is off. The document is then
            // refreshed with the parameterless RefreshDocument.
            pFeatureManager.Register(ViewLineWeights, Mirilix.Properties.Resources.StrFeatureDisableLineWeights, Mirilix.Properties.Resources.disable_line_weights, delegate
            {
                APreferences.Keg.LineWeightsOn = !APreferences.Keg.LineWeightsOn;
                Redline.Core.RefreshDocument();
            });
            // Z always enters the zoom rectangle, unlike the Shift+Z toggle above.
            pFeatureManager.Register(Zoom, Mirilix.Properties.Resources.StrFeatureZoom, Mirilix.Properties.Resources.zoom, delegate
            {
                Redline.Core.InputManager.SetCurrentInteraction("ZoomRectangle");
            }, Keys.Z);
            // Each press multiplies the current scale by 1.333333 and zooms about the screen
            // centre, and Zoom Out multiplies by 0.75. Since 1.333333 × 0.75 = 0.99999975, one
            // press of each takes a scale of 1.0 back to just under 1.0. Plain, Shift and Ctrl
            // forms of both plus keys are bound.
            pFeatureManager.Register(ZoomIn, Mirilix.Properties.Resources.StrFeatureZoomIn, Mirilix.Properties.Resources.zoom_in, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.DocumentCanvas.ZoomToCenterScreen(activeDocumentContext.Scale * 1.333333f);
                }
            }, Keys.Add, Keys.Oemplus, Keys.Shift | Keys.Add, Keys.Shift | Keys.Oemplus, Keys.Control | Keys.Add, Keys.Control | Keys.Oemplus);
            // Bound to the two minus keys in the same six combinations. RefreshDisplay disables it
            // once the scale is at or below 0.0625.
            pFeatureManager.Register(ZoomOut, Mirilix.Properties.Resources.StrFeatureZoomOut, Mirilix.Properties.Resources.zoom_out, delegate
            {
                Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    activeDocumentContext.DocumentCanvas.ZoomToCenterScreen(activeDocumentContext.Scale * 0.75f);
                }
            }, Keys.Subtract, Keys.OemMinus, Keys.Shift | Keys.Subtract, Keys.Shift | Keys.OemMinus, Keys.Control | Keys.Subtract, Keys.Control | Keys.OemMinus);
            // Space highlighting casts the "Spaces" tab directly and calls it without a null test,
            // so the action expects that tab to be a DockTabSpaces.
            pFeatureManager.Register(SpaceHighlight, Mirilix.Properties.Resources.StrFeatureHighlightSpaces, Mirilix.Properties.Resources.rooms_highlight, delegate
            {
                (Redline.Core.DockTabs["Spaces"] as Mirilix.Framework.Tabs.DockTabSpaces).ToggleHighlight();
            });
        }

        //
        // Function: RefreshDisplay
        //
        // Refresh display display depending on if a document is open and input key.
        public virtual void RefreshDisplay()
        {
            // The states are written into Redline.Core's FeatureManager, not the one held by the
            // property. Being virtual, this method can be overridden by a derived feature set to
            // add the states of its own keys.
            FeatureManager features = Redline.Core.FeatureManager;
            Mirilix.Framework.View.DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
            // A missing context counts as no document. hasDocument means a document is open, and the
            // security flags fall back to SECURITY_FLAGS_NONE.
            DradeZa.Document document = ((activeDocumentContext != null) ? activeDocumentContext.Document : null);
            bool hasDocument = document != null;
            DradeZa.Security.DocSecurityFlags docSecurityFlags = (hasDocument ? document.DocSecurityFlags : DradeZa.Security.DocSecurityFlags.SECURITY_FLAGS_NONE);
            // The current interaction key is read once and shared by every Checked test below that
            // compares with an interaction name.
            string key = Redline.Core.InputManager.CurrentInteraction.Key;
            // The && chain keeps this order so that document, then DocCatalog, is known to be
            // non-null before AcroForm is read. Highlight Fields is enabled only for an open
            // document that allows filling and has a form.
            features[FormToggleHighlightFields].Enabled = hasDocument && docSecurityFlags.CanFillFormFields && document.DocCatalog != null && document.DocCatalog.AcroForm != null;
            features[FormToggleHighlightFields].Checked = APreferences.Keg.FormsHighlight;
            features[Pan].Enabled = hasDocument;
            features[Pan].Checked = key == "PanZoom";
            // The states of the page-set features are set by the static
            // DockTabPageSet.RefreshDisplaySetFeatures rather than here.
            Framework.Tabs.DockTabPageSet.RefreshDisplaySetFeatures();
            features[Select].Enabled = hasDocument;
            features[Select].Checked = key == Select;
            // These five entries depend only on the security flags, not on hasDocument. With no
            // document they follow whatever SECURITY_FLAGS_NONE reports.
            features[SelectAll].Enabled = docSecurityFlags.CanComment;
            features[SelectAllText].Enabled = docSecurityFlags.CanCopy;
            features[SelectDeselectAllText].Enabled = docSecurityFlags.CanCopy;
            features[SelectText].Enabled = docSecurityFlags.CanCopy;
            features[SelectText].Checked = key == "SelectText";
            features[Snapshot].Enabled = docSecurityFlags.CanCopy;
            features[Snapshot].Checked = key == "SelectSnapshot";
            // Uses the same ordered null chain as Highlight Fields, without the fill-permission
            // test.
            features[SignatureValidateAll].Enabled = hasDocument && document.DocCatalog != null && document.DocCatalog.AcroForm != null;
            features[ToggleFlags].Enabled = hasDocument;
            // hasDocument is tested first so DocumentView is never read when there is no context.
            features[ToggleFlags].Checked = hasDocument && !activeDocumentContext.DocumentView.FlagsCollapsed;
            features[ToggleRulers].Enabled = hasDocument;
            features[ToggleRulers].Checked = APreferences.Keg.ShowRulers;
            // The grid and snap toggles get only Checked here, from the preferences. This method
            // does not set their Enabled state.
            features[ToggleGrid].Checked = APreferences.Keg.ShowGrid;
            features[ToggleSnapToGrid].Checked = APreferences.Keg.SnapToGrid;
            features[ToggleSnapToContent].Checked = APreferences.Keg.SnapToContent;
            features[ToggleSnapToMarkup].Checked = APreferences.Keg.SnapToMarkup;
            // ScaleType is converted through int to ZoomFitEnu. With no context the raw value 4 is
            // cast instead.
            Mirilix.Framework.View.ZoomFitEnu zoomFitEnu = (Mirilix.Framework.View.ZoomFitEnu)((activeDocumentContext != null) ? ((int)activeDocumentContext.ScaleType) : 4);
            // With no context the layout taken for the tests below is PageLayoutEnum.None.
            PageLayoutEnum pageLayoutEnum = ((activeDocumentContext != null) ? activeDocumentContext.DocumentView.PageLayout : PageLayoutEnum.None);
            features[ViewOneFullPage].Enabled = hasDocument;
            // One full page is checked only when the fit is Page and the layout is SinglePage, so
            // Fit Page can be checked on its own.
            features[ViewOneFullPage].Checked = zoomFitEnu == Mirilix.Framework.View.ZoomFitEnu.Page && pageLayoutEnum == PageLayoutEnum.SinglePage;
            features[ViewScrollingPages].Enabled = hasDocument;
            features[ViewScrollingPages].Checked = zoomFitEnu == Mirilix.Framework.View.ZoomFitEnu.Width && pageLayoutEnum == PageLayoutEnum.OneColumn;
            features[ViewActualSize].Enabled = hasDocument;
            features[ViewActualSize].Checked = zoomFitEnu == Mirilix.Framework.View.ZoomFitEnu.Actual;
            features[ViewFitPage].Enabled = hasDocument;
            // Fit Page is checked for a Page fit in any layout, so with SinglePage it shows
            // checked together with One Full Page.
            features[ViewFitPage].Checked = zoomFitEnu == Mirilix.Framework.View.ZoomFitEnu.Page;
            features[ViewFitWidth].Enabled = hasDocument;
            features[ViewFitWidth].Checked = zoomFitEnu == Mirilix.Framework.View.ZoomFitEnu.Width;
            features[ViewGoToPage].Enabled = hasDocument;
            features[ViewSingle].Enabled = hasDocument;
            // The check is inverted because the command disables line weights: checked means
            // LineWeightsOn is false.
            features[ViewLineWeights].Checked = !APreferences.Keg.LineWeightsOn;
            features[ViewLineWeights].Enabled = hasDocument;
            features[ViewSingle].Checked = pageLayoutEnum == PageLayoutEnum.SinglePage;
            features[ViewContinuous].Enabled = hasDocument;
            features[ViewContinuous].Checked = pageLayoutEnum == PageLayoutEnum.OneColumn;
            features[ViewSideBySide].Enabled = hasDocument;
            // Both cover-page variants count as side by side, so this check mark does not change
            // when only the cover-page preference is toggled.
            features[ViewSideBySide].Checked = pageLayoutEnum == PageLayoutEnum.TwoPageRight || pageLayoutEnum == PageLayoutEnum.TwoPageLeft;
            features[ViewSideBySideContinuous].Enabled = hasDocument;
            features[ViewSideBySideContinuous].Checked = pageLayoutEnum == PageLayoutEnum.TwoColumnRight || pageLayoutEnum == PageLayoutEnum.TwoColumnLeft;
            features[ViewShowCoverPageInSideBySide].Enabled = hasDocument;
            features[ViewShowCoverPageInSideBySide].Checked = APreferences.Keg.DocumentShowCoverPageSideBySide;
            int pageIndex = activeDocumentContext != null ? activeDocumentContext.ActivePageIndex : 0;
            // The count is read through the context's Document.DocCatalog.Pages, so a non-null
            // context is expected to hold a document with a catalog.
            int count = activeDocumentContext != null ? activeDocumentContext.Document.DocCatalog.Pages.Count : 0;
            // Plain page navigation: with no document both pageIndex and count are 0, so 0 < -1 is false
            // and Next stays disabled. On page 3 of 5 (index 2), 2 < 4 enables Next and 2 > 0
            // enables Previous.
            bool canGoNext = pageIndex < count - 1;
            bool canGoPrevious = pageIndex > 0;
            // First and Last start as copies of Previous and Next, so outside a page set they are
            // enabled exactly when Previous and Next are.
            bool canGoFirst = canGoPrevious;
            bool canGoLast = canGoNext;
            // When the active document belongs to the set in the "Sets" tab, navigation follows
            // the set's item order instead of the document's own pages, and all four flags are
            // worked out again.
            Framework.Tabs.DockTabPageSet dockTabPageSet2 = Redline.Core.DockTabs["Sets"] as Framework.Tabs.DockTabPageSet;
            // All three tests are needed: a context, a "Sets" tab of the right type, and
            // membership of the active document in that set.
            if (activeDocumentContext != null && dockTabPageSet2 != null && dockTabPageSet2.IsInPageSet(activeDocumentContext.Document))
            {
                Framework.Tabs.PageSet.PageSetBEXFile pageSetBEXFile = dockTabPageSet2.PageSetBEXFile;
                // pageSetItem is the item for the active page and is kept as the start of the
                // backward walk. pageSetItem2 is a copy, so the forward walk does not move it.
                Framework.Tabs.PageSet.PageSetItem pageSetItem = pageSetBEXFile.GetPageSetItem(activeDocumentContext.ActivePage, true);
                Framework.Tabs.PageSet.PageSetItem pageSetItem2 = pageSetItem;
                // The do-while takes at least one step, so the current item never counts as its
                // own next. Category items and items whose m_bIsVisible is false are stepped over
                // until a usable item or null is reached.
                do
                {
                    pageSetItem2 = pageSetBEXFile.NextPageSetItem(pageSetItem2, true);
                }
                while (pageSetItem2 != null && (pageSetItem2.IsCategoryItem() || !pageSetItem2.m_bIsVisible));
                // Example: with items [page A, category, hidden page B, page C] and A current, the
                // walk passes the category and B and stops at C, so Next is enabled. Without C it
                // ends at null and Next is disabled.
                canGoNext = pageSetItem2 != null;
                Framework.Tabs.PageSet.PageSetItem pageSetItem3 = null;
                // pageSetItem moves with each step, so every call continues from the last item
                // visited. After the loop it holds the usable previous item or null, and it is
                // then reused for the first-item test.
                do
                {
                    pageSetItem3 = pageSetBEXFile.PreviousPageSetItem(pageSetItem, true);
                    pageSetItem = pageSetItem3;
                }
                while (pageSetItem3 != null && (pageSetItem3.IsCategoryItem() || !pageSetItem3.m_bIsVisible));
                canGoPrevious = pageSetItem3 != null;
                // Only one category item at the head of the set is skipped here. If the next item
                // is also a category, or is hidden, canGoFirst ends up false.
                pageSetItem = pageSetBEXFile.FirstPageSetItem(true);
                if (pageSetItem != null && pageSetItem.IsCategoryItem())
                {
                    pageSetItem = pageSetBEXFile.NextPageSetItem(pageSetItem, true);
                }
                canGoFirst = pageSetItem != null && !pageSetItem.IsCategoryItem() && pageSetItem.m_bIsVisible;
                // The last item gets no skipping at all. If it is a category item or hidden, canGoLast
                // is false.
                pageSetItem = pageSetBEXFile.LastPageSetItem();
                canGoLast = pageSetItem != null && !pageSetItem.IsCategoryItem() && pageSetItem.m_bIsVisible;
            }
            // Previous and Next depend only on their own flags.
            features[ViewPagePrevious].Enabled = canGoPrevious;
            features[ViewPageNext].Enabled = canGoNext;
            // First and Last also need Previous and Next, so standing on the first usable item
            // disables First even when canGoFirst is true. Example: in a set whose first item is
            // hidden, canGoFirst is false, so First stays off even while Previous is on.
            features[ViewPageFirst].Enabled = canGoFirst && canGoPrevious;
            features[ViewPageLast].Enabled = canGoLast && canGoNext;
            features[ViewRotateCounterclockwise].Enabled = hasDocument;
            features[ViewRotateClockwise].Enabled = hasDocument;
            features[Zoom].Enabled = hasDocument;
            features[Zoom].Checked = key == "ZoomRectangle";
            // Zoom In stays enabled only while the scale is more than 0.003 below MaximumZoom.
            // With a maximum of 10, a scale of 9.997 already disables it, because 9.997 < 9.997 is
            // false.
            features[ZoomIn].Enabled = activeDocumentContext != null && activeDocumentContext.Scale < APreferences.Keg.MaximumZoom - 0.003f;
            // Zoom Out is enabled only above 0.0625 (1/16), and with no context the scale is taken
            // as 0, which disables it. Example: one press at a scale of 0.08 gives 0.06, after
            // which the command is off.
            features[ZoomOut].Enabled = ((activeDocumentContext != null) ? activeDocumentContext.Scale : 0f) > 0.0625f;
        }

        //
        // Function: GetBool
        //
        // Returns the boolean value carried by the sender of a feature, or pDefault.
        protected static bool GetBool(object sender, bool pDefault)
        {
            // In this static method the name FeatureManager resolves to the FeatureManager type
            // and its static GetBool, not to the instance property of the same name. GetInt and
            // GetString below resolve the same way.
            return FeatureManager.GetBool(sender, pDefault);
        }

        //
        // Function: GetInt
        //
        // Returns the integer value carried by the sender of a feature, or pDefault.
        protected static int GetInt(object sender, int pDefault)
        {
            // Forwards to the type's static GetInt, and pDefault is returned when the sender
            // carries no integer.
            return FeatureManager.GetInt(sender, pDefault);
        }

        //
        // Function: GetString
        //
        // Returns the string value carried by the sender of a feature, or pDefault.
        protected static string GetString(object sender, string pDefault)
        {
            // Forwards to the type's static GetString, and pDefault is returned when the sender
            // carries no string.
            return FeatureManager.GetString(sender, pDefault);
        }

        //
        // Variable: ArrowUp
        //
        // const for feauter key "Arrow.Up"
        public const string ArrowUp = "Arrow.Up";

        //
        // Variable: ArrowDown
        //
        // const for feauter key "Arrow.Down"
        public const string ArrowDown = "Arrow.Down";

        //
        // Variable: ArrowLeft
        //
        // const for feauter key "Arrow.Left"
        public const string ArrowLeft = "Arrow.Left";

        //
        // Variable: ArrowRight
        //
        // const for feauter key "Arrow.Right"
        public const string ArrowRight = "Arrow.Right";

        //
        // Variable: DocumentRefresh
        //
        // const for feauter key "Document.Refresh"
        public const string DocumentRefresh = "Document.Refresh";

        //
        // Variable: FormToggleHighlightFields
        //
        // const for feauter key "Form.ToggleHighlightFields"
        public const string FormToggleHighlightFields = "Form.ToggleHighlightFields";

        //
        // Variable: MarkupNext
        //
        // const for feauter key "Markup.Next"
        public const string MarkupNext = "Markup.Next";

        //
        // Variable: MarkupPrevious
        //
        // const for feauter key "Markup.Previous"
        public const string MarkupPrevious = "Markup.Previous";

        //
        // Variable: MarkupHide
        //
        // const for feauter key "Markup.Hide"
        public const string MarkupHide = "Markup.Hide";

        //
        // Variable: Pan
        //
        // const for feauter key "Pan"
        public const string Pan = "Pan";

        //
        // Variable: PageSetAddFiles
        //
        // const for feauter key "Set.AddFiles"
        public const string PageSetAddFiles = "Set.AddFiles";

        //
        // Variable: PageSetRemoveFiles
        //
        // const for feauter key "Set.RemoveFiles"
        public const string PageSetRemoveFiles = "Set.RemoveFiles";

        //
        // Variable: PageSetClose
        //
        // const for feauter key "Set.Close"
        public const string PageSetClose = "Set.Close";

        //
        // Variable: PageSetModify
        //
        // const for feauter key "Set.Modify"
        public const string PageSetModify = "Set.Modify";

        //
        // Variable: PageSetNew
        //
        // const for feauter key "Set.New"
        public const string PageSetNew = "Set.New";

        //
        // Variable: PageSetOpen
        //
        // const for feauter key "Set.Open"
        public const string PageSetOpen = "Set.Open";

        //
        // Variable: PageSetPrint
        //
        // const for feauter key "Set.Print"
        public const string PageSetPrint = "Set.Print";

        //
        // Variable: PageSetSave
        //
        // const for feauter key "Set.Save"
        public const string PageSetSave = "Set.Save";

        //
        // Variable: PageSetSaveAs
        //
        // const for feauter key "Set.SaveAs"
        public const string PageSetSaveAs = "Set.SaveAs";

        //
        // Variable: PageSetTogglePageThumbnails
        //
        // const for feauter key "Set.ToggleThumbnails"
        public const string PageSetTogglePageThumbnails = "Set.ToggleThumbnails";

        //
        // Variable: SignatureProperties
        //
        // const for feauter key "Signature.Properties"
        public const string SignatureProperties = "Signature.Properties";

        //
        // Variable: SignatureValidate
        //
        // const for feauter key "Signature.Validate"
        public const string SignatureValidate = "Signature.Validate";

        //
        // Variable: SignatureValidateAll
        //
        // const for feauter key "Signature.ValidateAll"
        public const string SignatureValidateAll = "Signature.ValidateAll";

        //
        // Variable: SignatureTrustedIdentities
        //
        // const for feauter key "Signature.TrustedIdentities"
        public const string SignatureTrustedIdentities = "Signature.TrustedIdentities";

        //
        // Variable: Select
        //
        // const for feauter key "Select"
        public const string Select = "Select";

        //
        // Variable: SelectAll
        //
        // const for feauter key "SelectAll"
        public const string SelectAll = "SelectAll";

        //
        // Variable: SelectAllText
        //
        // const for feauter key "Edit.SelectAllText"
        public const string SelectAllText = "Edit.SelectAllText";

        //
        // Variable: SelectDeselectAllText
        //
        // const for feauter key "Edit.DeselectAllText"
        public const string SelectDeselectAllText = "Edit.DeselectAllText";

        //
        // Variable: SelectText
        //
        // const for feauter key "Edit.SelectText"
        public const string SelectText = "Edit.SelectText";

        //
        // Variable: Snapshot
        //
        // const for feauter key "Snapshot"
        public const string Snapshot = "Snapshot";

        //
        // Variable: ToggleDimmer
        //
        // const for feauter key "Toggle.Dimmer"
        public const string ToggleDimmer = "Toggle.Dimmer";

        //
        // Variable: ToggleFlags
        //
        // const for feauter key "Toggle.Flags"
        public const string ToggleFlags = "Toggle.Flags";

        //
        // Variable: ToggleGrid
        //
        // const for feauter key "Toggle.Grid"
        public const string ToggleGrid = "Toggle.Grid";

        //
        // Variable: ToggleRulers
        //
        // const for feauter key "Toggle.Rulers"
        public const string ToggleRulers = "Toggle.Rulers";

        //
        // Variable: ToggleSnapToGrid
        //
        // const for feauter key "Toggle.GridSnap"
        public const string ToggleSnapToGrid = "Toggle.GridSnap";

        //
        // Variable: ToggleSnapToContent
        //
        // const for feauter key "Toggle.ContentSnap"
        public const string ToggleSnapToContent = "Toggle.ContentSnap";

        //
        // Variable: ToggleSnapToMarkup
        //
        // const for feauter key "Toggle.MarkupSnap"
        public const string ToggleSnapToMarkup = "Toggle.MarkupSnap";

        //
        // Variable: ToggleZoom
        //
        // const for feauter key "Toggle.Zoom"
        public const string ToggleZoom = "Toggle.Zoom";

        //
        // Variable: ViewOneFullPage
        //
        // const for feauter key "View.OneFullPage"
        public const string ViewOneFullPage = "View.OneFullPage";

        //
        // Variable: ViewScrollingPages
        //
        // const for feauter key "View.ScrollingPages"
        public const string ViewScrollingPages = "View.ScrollingPages";

        //
        // Variable: ViewActualSize
        //
        // const for feauter key "View.ActualSize"
        public const string ViewActualSize = "View.ActualSize";

        //
        // Variable: ViewContinuous
        //
        // const for feauter key "View.Continuous"
        public const string ViewContinuous = "View.Continuous";

        //
        // Variable: ViewFitPage
        //
        // const for feauter key "View.FitPage"
        public const string ViewFitPage = "View.FitPage";

        //
        // Variable: ViewFitWidth
        //
        // const for feauter key "View.FitWidth"
        public const string ViewFitWidth = "View.FitWidth";

        //
        // Variable: ViewGoToPage
        //
        // const for feauter key "View.GoToPage"
        public const string ViewGoToPage = "View.GoToPage";

        //
        // Variable: ViewSideBySideContinuous
        //
        // const for feauter key "View.SideBySideContinuous"
        public const string ViewSideBySideContinuous = "View.SideBySideContinuous";

        //
        // Variable: ViewPageDown
        //
        // const for feauter key "View.PageDown"
        public const string ViewPageDown = "View.PageDown";

        //
        // Variable: ViewPageFirst
        //
        // const for feauter key "View.PageFirst"
        public const string ViewPageFirst = "View.PageFirst";

        //
        // Variable: ViewPageLast
        //
        // const for feauter key "View.PageLast"
        public const string ViewPageLast = "View.PageLast";

        //
        // Variable: ViewPageNext
        //
        // const for feauter key "View.PageNext"
        public const string ViewPageNext = "View.PageNext";

        //
        // Variable: ViewPagePrevious
        //
        // const for feauter key "View.PagePrevious"
        public const string ViewPagePrevious = "View.PagePrevious";

        //
        // Variable: ViewPageUp
        //
        // const for feauter key "View.PageUp"
        public const string ViewPageUp = "View.PageUp";

        //
        // Variable: ViewRotateClockwise
        //
        // const for feauter key "View.RotateClockwise"
        public const string ViewRotateClockwise = "View.RotateClockwise";

        //
        // Variable: ViewRotateCounterclockwise
        //
        // const for feauter key "View.RotateCounterclockwise"
        public const string ViewRotateCounterclockwise = "View.RotateCounterclockwise";

        //
        // Variable: ViewLineWeights
        //
        // const for feauter key "View.DisableLineWeights"
        public const string ViewLineWeights = "View.DisableLineWeights";

        //
        // Variable: ViewSideBySide
        //
        // const for feauter key "View.SideBySide"
        public const string ViewSideBySide = "View.SideBySide";

        //
        // Variable: ViewShowCoverPageInSideBySide
        //
        // const for feauter key "View.ShowCoverPageInSideBySide"
        public const string ViewShowCoverPageInSideBySide = "View.ShowCoverPageInSideBySide";

        //
        // Variable: ViewSingle
        //
        // const for feauter key "View.Single"
        public const string ViewSingle = "View.Single";

        //
        // Variable: Zoom
        //
        // const for feauter key "Zoom"
        public const string Zoom = "Zoom";

        //
        // Variable: ZoomIn
        //
        // const for feauter key "Zoom.In"
        public const string ZoomIn = "Zoom.In";

        //
        // Variable: ZoomOut
        //
        // const for feauter key "Zoom.Out"
        public const string ZoomOut = "Zoom.Out";

        //
        // Variable: SpaceHighlight
        //
        // const for feauter key "Space.Highlight"
        public const string SpaceHighlight = "Space.Highlight";

        //
        // Variable: ViewSetDimmerPercentage
        //
        // const for feauter key "View.SetDimmerPercentage"
        public const string ViewSetDimmerPercentage = "View.SetDimmerPercentage";
    }
}
