/*
 * Wires the form-field tools into the application and carries out form commands. The constructor
 * registers features, toolbar entries, a lazily built Forms menu, string-keyed interaction
 * factories and the forms dock tab; later calls look these up by the same strings. TryCanCopyItem
 * decides from the selected widgets and the document's security flags what Copy and Delete may do.
 * Automatic detection starts in AutoDetectFormFieldsForDocument, which may offer OCR and then runs
 * a cancellable progress task. Its DoAutoDetect adds suggested fields page by page through the
 * main-thread invoker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Application.FormDetection;
using Mirilix.Core.Application.FormDetection.Strategies;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Redline;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dock.ADockTabs;
using Mirilix.Windows.Dock.eXtreme;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Units;
using Mirilix.Windows.Tools;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add.Acroforms;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Core.Utilities.Debugging;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Dialogs.AcroForms.eXtreme
{
    public class AcroformsManager
    {
        /// <summary>
        /// Looked up from the utilities factory on every access rather than stored.
        /// </summary>
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        /// <summary>
        /// Toolbar category that groups the form tools.
        /// </summary>
        private const string CATEGORY_FORM = "Form";
        /// <summary>
        /// Top-level Forms menu; its dropdown holds one placeholder separator until BuildMenu fills
        /// it.
        /// </summary>
        private readonly NorraReltripMenuItem m_oFormMenuItem;
        private readonly InputManager _inputManager;
        private readonly IShowMessage _messageManager;
        private readonly Mirilix.Windows.DMS.IWinDMSManager _dmsManager;

        public AcroformsManager(FeatureManager pFeatureManager, ToolbarManager pToolbarManager, IMenuManager pMenuManager, InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, DockTabs pDockTabs, IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _messageManager = messageManager;

            // Each registration pairs a key and label with the delegate run on invoke and its
            // shortcut keys; an empty Keys array means no shortcut. Ctrl+Shift+F opens the forms
            // editor and Ctrl+Shift+J opens the global scripts dialog.
            pFeatureManager.Register("Form.Editor", CoreLoc.Translated.StrFeatureAcroforms, "Forms", delegate { Acroforms(); }, Keys.Shift | Keys.Control | Keys.F);
            pFeatureManager.Register("Form.Button", CoreLoc.Translated.StrAcroformButtonName, "FormsButton", delegate { AddButton(); }, new Keys[0]);
            pFeatureManager.Register("Form.TextField", CoreLoc.Translated.StrFeatureAddTextBox, "FormsTextField", delegate { AddText(); }, new Keys[0]);
            pFeatureManager.Register("Form.ListBox", CoreLoc.Translated.StrAcroformListBoxName, "FormsListBox", delegate { AddListBox(); }, new Keys[0]);
            pFeatureManager.Register("Form.ComboBox", CoreLoc.Translated.StrAcroformComboBoxName, "FormsComboBox", delegate { AddComboBox(); }, new Keys[0]);
            pFeatureManager.Register("Form.CheckBox", CoreLoc.Translated.StrAcroformCheckBoxName, "FormsCheckBox", delegate { AddCheckBox(); }, new Keys[0]);
            pFeatureManager.Register("Form.RadioButton", CoreLoc.Translated.StrFeatureAddRadioButton, "FormsRadioButton", delegate { AddRadioButton(); }, new Keys[0]);
            pFeatureManager.Register("Form.DigitalSignature", CoreLoc.Translated.StrAddDigitalSignature, "FormsDigitalSignature", delegate { AddSignature(); }, new Keys[0]);
            pFeatureManager.Register("GlobalScripts", CoreLoc.Regional.StrGlobalJavaScript, string.Empty, delegate { GlobalScriptsFct(); }, Keys.Shift | Keys.Control | Keys.J);

            // Passing null makes detection fall back to the active document.
            pFeatureManager.Register("AutoCreate", CoreLoc.Translated.StrFeatureAutoCreate, "FormsAutomator", delegate { AutoDetectFormFieldsForDocument(null); }, new Keys[0]);
            pFeatureManager.Register("Help.Forms", CoreLoc.Translated.StrFormHelp, delegate { HelpUtil.ShowRevuExtremeFormsHelp(Redline.Core.ParentWindow as Control); }, new Keys[0]);

            pToolbarManager.AddCategory(AcroformsManager.CATEGORY_FORM, CoreLoc.Translated.StrForm);

            // Entries given a third argument name the interaction registered under that same key
            // further down.
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.Editor");
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.TextField", "AddAcroformTextField");
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.RadioButton");
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.CheckBox", "AddAcroformCheckBox");
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.ListBox", "AddAcroformListBox");
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.ComboBox", "AddAcroformComboBox");
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.Button", "AddAcroformButton");
            pToolbarManager.InitializeItem(AcroformsManager.CATEGORY_FORM, "Form.DigitalSignature", "AddAcroformDigitalSignature");

            m_oFormMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureForm);
            // The placeholder marks the menu as not yet built; both menu handlers treat a count of
            // one as that state before calling BuildMenu.
            m_oFormMenuItem.DropDownItems.Add(new NorraReltripSeparator());
            m_oFormMenuItem.DropDownOpening += m_oFormMenuItem_DropDownOpening;
            pMenuManager.EmplaceMenu(MenuManager.FormsMenuKey, m_oFormMenuItem);
            // Menu strip activation is a second route to building the menu, handled by
            // MenuStrip_MenuActivate.
            pMenuManager.MenuStrip.MenuActivate += MenuStrip_MenuActivate;

            _inputManager = pInputManager;
            // Each factory builds a new interaction for the requested key and hands it the same
            // input, units and batch-annotation managers. These key strings are the ones
            // SetAddMode and Acroforms pass to SetCurrentInteraction.
            pInputManager.RegisterInteraction("AddAcroformField", delegate (string pKey)
            {
                // AddAcroformField maps to the field editor, which SetAddMode keeps beneath any
                // add tool.
                return new AcroformFieldEditor(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("EditAcroformField", delegate (string pKey)
            {
                return new EditAcroformField(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("AddAcroformDigitalSignature", delegate (string pKey)
            {
                return new AddAcroformDigitalSignature(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("AddAcroformTextField", delegate (string pKey)
            {
                return new AddAcroformTextField(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("AddAcroformCheckBox", delegate (string pKey)
            {
                return new AddAcroformCheckBox(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("AddAcroformListBox", delegate (string pKey)
            {
                return new AddAcroformListBox(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("AddAcroformComboBox", delegate (string pKey)
            {
                return new AddAcroformComboBox(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("AddAcroformRadioButton", delegate (string pKey)
            {
                return new AddAcroformRadioButton(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            pInputManager.RegisterInteraction("AddAcroformButton", delegate (string pKey)
            {
                return new AddAcroformButton(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            });
            // The tab content comes from this delegate, which creates a DockTabAcroforms with the
            // message manager and initializes it with the key and text; Alt+Q is its shortcut.
            DockTabItem value = new DockTabItem("Acroforms", CoreLoc.Translated.StrFeatureForms, "Forms", Keys.Q | Keys.Alt, null, false, delegate (string pKey, string pText)
            {
                DockTabAcroforms dockTabAcroforms = new DockTabAcroforms(_messageManager);
                dockTabAcroforms.Initialize(pKey, pText);
                return dockTabAcroforms;
            });
            // Registered as Acroforms, the key that Delete and Acroforms use to find the tab
            // through Redline.Core.DockTabs.
            pDockTabs.AppendDockTab("Acroforms", value);
        }

        /// <summary>
        /// Reports what the current selection allows. It returns false when nothing is selected,
        /// when any selected item is not a form widget, or when a signature field already holds a
        /// signature. It returns true with all three flags false when there is no document context.
        /// Copy follows the signature-field permission if every selected widget is a signature
        /// field, and the form-field permission otherwise. Cut and delete additionally require that
        /// no selected item is locked or read-only.
        /// </summary>
        public bool TryCanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
        {
            pCanCopy = false;
            pCanCut = false;
            pCanDelete = false;
            DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            if (documentContext == null)
            {
                return true;
            }

            List<Annotation> activeAnnotations = documentContext.ActiveAnnotations;
            if (activeAnnotations == null || activeAnnotations.Count == 0)
            {
                return false;
            }

            // flag stays true only while every widget seen is a signature field; flag2 becomes
            // true as soon as any item is locked or read-only.
            bool flag = true;
            bool flag2 = false;
            foreach (Annotation item in activeAnnotations)
            {
                if (item == null || !(item is AnnotationWidget))
                {
                    return false;
                }

                if (((AnnotationWidget)(object)item).FormField is AcroFormFieldSignature acroFormFieldSignature)
                {
                    if (acroFormFieldSignature.Signature != null)
                    {
                        return false;
                    }
                }
                else
                {
                    flag = false;
                }

                if (item.Locked || item.ReadOnly)
                {
                    flag2 = true;
                }
            }

            DocSecurityFlags docSecurityFlags = documentContext.Document.DocSecurityFlags;
            if (flag)
            {
                pCanCopy = docSecurityFlags.CanAddSignatureFields;
            }
            else
            {
                pCanCopy = docSecurityFlags.CanAddFormFields;
            }

            // Example: an unlocked text field plus an unsigned, locked signature field gives flag
            // false, so copy follows CanAddFormFields, and flag2 true, so cut and delete are both
            // false.
            pCanCut = pCanCopy && !flag2;
            pCanDelete = pCanCut;
            return true;
        }

        /// <summary>
        /// Puts the selected widgets on the clipboard as a BBCopyItem and returns whether anything
        /// was copied. Only the copy flag from TryCanCopyItem is used, not its return value.
        /// </summary>
        public bool Copy(bool pUserFullBounds)
        {
            TryCanCopyItem(out var pCanCopy, out var _, out var _);
            if (!pCanCopy)
            {
                return false;
            }

            DocumentContext documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            if (documentContext == null)
            {
                return false;
            }

            List<Annotation> activeAnnotations = documentContext.ActiveAnnotations;
            if (activeAnnotations.Count == 0)
            {
                if (!Redline.Core.TextManager.IsTextSelected())
                {
                    return false;
                }

                Redline.Core.TextManager.CopyText();
                return true;
            }

            // The copy is anchored to the first selected annotation's page and rectangle, or to
            // the bounding box of the whole selection when pUserFullBounds is set.
            Core.Graphics.BBRectangleF userRect = activeAnnotations[0].Rect;
            if (pUserFullBounds)
            {
                userRect = Annotation.FindBoundingBoxControlPoints(activeAnnotations, null, pForResize: false);
            }
            BBCopyItem bBCopyItem = new BBCopyItem(activeAnnotations[0].Page, userRect, null);
            foreach (Annotation item in activeAnnotations)
            {
                if (!(item is AnnotationWidget pCommandAnnot))
                {
                    continue;
                }

                bBCopyItem.AddItem(pCommandAnnot, userRect);
            }

            // Sorting and resource storing run after every widget has been added, so they act on
            // the complete set.
            bBCopyItem.SortAnnotations();
            bBCopyItem.StoreGlobalResources();

            DataObject dataObject = new DataObject();
            // Stored under this format name, so pasting code must read the same string.
            dataObject.SetData("Mirilix.Windows.View.Input.BBCopyItem", bBCopyItem);
            // With exactly one annotation, its non-empty Contents is also placed on the clipboard
            // as plain text, so it can be pasted as text elsewhere.
            if (activeAnnotations.Count == 1)
            {
                string contents = activeAnnotations[0].Contents;
                if (!string.IsNullOrEmpty(contents))
                {
                    dataObject.SetText(contents);
                }
            }

            // copy: true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(dataObject, copy: true);
            return true;
        }

        /// <summary>
        /// Deletes the selected form widgets through the Acroforms dock tab. Does nothing without
        /// delete permission, without that tab, or without a selection.
        /// </summary>
        public void Delete()
        {
            TryCanCopyItem(out _, out _, out var pCanDelete);
            if (!pCanDelete)
            {
                return;
            }

            var dockTab = Redline.Core.DockTabs["Acroforms"] as DockTabAcroforms;
            if (dockTab == null)
            {
                return;
            }

            var documentContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            if (documentContext?.ActiveAnnotations == null)
            {
                return;
            }

            // Only widgets are passed on; TryCanCopyItem already denies delete for any selection
            // containing something else.
            var affectedWidgets = new List<AnnotationWidget>();
            foreach (Annotation item in documentContext.ActiveAnnotations)
            {
                if (item is AnnotationWidget widget)
                {
                    affectedWidgets.Add(widget);
                }
            }

            dockTab.DeleteFormFields(affectedWidgets);
        }

        /// <summary>
        /// This builds the menu when it is activated while the cursor is outside the menu strip,
        /// and only if the dropdown holds no more than the placeholder separator.
        /// </summary>
        private void MenuStrip_MenuActivate(object sender, EventArgs e)
        {
            MenuManager menuManager = Revu.Application.MenuManager;
            if (!menuManager.MenuStrip.RectangleToScreen(menuManager.MenuStrip.Bounds).Contains(Cursor.Position))
            {
                if (m_oFormMenuItem.DropDownItems.Count <= 1)
                {
                    BuildMenu();
                }
            }
        }

        /// <summary>
        /// Builds the menu only on first opening; a count above one means the real items are
        /// already present.
        /// </summary>
        private void m_oFormMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (m_oFormMenuItem.DropDownItems.Count > 1)
            {
                return;
            }

            BuildMenu();
        }

        /// <summary>
        /// Replaces the placeholder with items built from FeatureManager entries. The Document
        /// entries and Form.ToggleHighlightFields are not registered in this class's constructor.
        /// </summary>
        private void BuildMenu()
        {
            m_oFormMenuItem.DropDownItems.Clear();
            FeatureManager featureManager = Redline.Core.FeatureManager;
            List<ToolStripItem> list = new List<ToolStripItem>
            {
                featureManager["AutoCreate"].BuildMenuItem(),
                featureManager["Form.TextField"].BuildMenuItem(),
                featureManager["Form.RadioButton"].BuildMenuItem(),
                featureManager["Form.CheckBox"].BuildMenuItem(),
                featureManager["Form.ListBox"].BuildMenuItem(),
                featureManager["Form.ComboBox"].BuildMenuItem(),
                featureManager["Form.Button"].BuildMenuItem(),
                featureManager["Form.DigitalSignature"].BuildMenuItem(),
                new NorraReltripSeparator(),
                featureManager["Document.FormImportData"].BuildMenuItem(),
                featureManager["Document.FormExportData"].BuildMenuItem(),
                featureManager["Document.FormMergeData"].BuildMenuItem(),
                featureManager["Document.FormMigrateTypewrittenText"].BuildMenuItem(),
                new NorraReltripSeparator(),
                featureManager["Form.ToggleHighlightFields"].BuildMenuItem(),
                featureManager["Document.FormResetData"].BuildMenuItem(),
                new NorraReltripSeparator(),
                featureManager["GlobalScripts"].BuildMenuItem()
            };
            m_oFormMenuItem.DropDownItems.AddRange(list.ToArray());
        }

        private void GlobalScriptsFct()
        {
            // ShowDialog blocks until the dialog closes, so the document's scripts are refreshed
            // only after editing ends.
            new DialogDocumentJavascript(_messageManager).ShowDialog(Redline.Core.ParentWindow);
            Redline.Core.ActiveDocument.RefreshJavaScript();
        }

        /// <summary>
        /// Runs as the progress task's work: for each page of the active document it asks the
        /// detector for suggestions, adds them, and then reports the outcome. It returns without
        /// any outcome message if there is no document or if cancellation is seen.
        /// </summary>
        private void DoAutoDetect(DialogProgressViewModel pProgress, CancellationToken ct)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc == null) return;

            int iTotalNewFields = 0;
            IMainThreadInvoker iMainThreadInvoker = Redline.Core.GetInvoker();

            // Progress<T> raises ProgressChanged on the synchronization context captured at
            // construction, or on the thread pool if there is none. The first item is a percentage
            // turned into a fraction, so 45 becomes 0.45.
            Progress<Tuple<int, string>> progress1 = new Progress<Tuple<int, string>>();
            progress1.ProgressChanged += (x, y) =>
            {
                pProgress.Progress = (y.Item1 / 100.0);
                pProgress.Message = y.Item2;
            };

            try
            {
                Analytics.EventTrack(AnalyticsCategory.Forms, "ProcessStarted");
                FormDetectionOptions formOptions = new FormDetectionOptions();
                // Detection options are read from a JSON file in the preference folder when one
                // exists; otherwise the defaults are used.
                string optionsPath = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, "FormDetectionOptions.json");
                if (File.Exists(optionsPath))
                {
                    formOptions = FormDetectionOptions.Restore(optionsPath);
                }

                FormDetector formDetector = new FormDetector(doc.Pages.Count, formOptions);
                foreach (Page page in doc.Pages)
                {
                    // Cancellation is checked before and after each page's detection; returning
                    // here also skips the summary step at the end.
                    if (ct.IsCancellationRequested) return;

                    var pageSuggestions = formDetector.SuggestFormFieldsForPage(page, progress1, ct, Revu.Application.RenderService);

                    if (ct.IsCancellationRequested) return;

                    // The total counts suggestions and decides between the no-fields message and
                    // the refresh below.
                    iTotalNewFields += pageSuggestions.Count;

                    // Each page's additions form their own transaction, ended in finally so a
                    // failure while adding does not leave it open.
                    doc.TransactionStart(CoreLoc.Translated.StrTransactionDetectFormFields);
                    try
                    {
                        // Changes to the document go through the main-thread invoker, while
                        // detection itself runs on the calling thread.
                        iMainThreadInvoker.Invoke(() => formDetector.AddSuggestedFormFieldsToPage(page, pageSuggestions, progress1, ct));
                    }
                    finally
                    {
                        doc.TransactionEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is reported on the main thread, then control falls through to the
                // summary with whatever count was reached.
                Analytics.EventTrack(AnalyticsCategory.Forms, "ExceptionCaught");
                iMainThreadInvoker.Invoke(() => PDFUtil.Report.Err(ex));
            }

            // Example: three pages with 0, 2 and 1 suggestions total 3, so the document is
            // refreshed and the forms tab opened. A total of zero shows the Windows Media error
            // when that check fails, and otherwise a message naming the file.
            if (iTotalNewFields == 0)
            {
                iMainThreadInvoker.Invoke(() =>
                {
                    if (!GenericRegistryValues.IsWindowsMediaInstalled())
                    {
                        Revu.Application.ShowMissingWindowsMediaError();
                    }
                    else
                    {
                        this._messageManager.DoMessage(String.Format(CoreLoc.Translated.StrNoFormFieldsDetected, Path.GetFileName(doc.LocalFileName)));
                    }
                });
            }
            else
            {
                iMainThreadInvoker.Invoke(() => Redline.Core.RefreshDocument());
                iMainThreadInvoker.Invoke(Acroforms);
            }
        }

        /// <summary>
        /// Entry point for automatic detection. When no page has text it asks whether to run OCR:
        /// Cancel stops, Yes runs OCR first, and No continues without it. A failure during this
        /// check is reported, but detection still starts.
        /// </summary>
        private void AutoDetectFormFieldsForDocument(Document doc)
        {
            if (doc == null)
            {
                doc = Redline.Core.ActiveDocument;
            }
            if (doc == null) return;

            try
            {
                //Before we start checking if OCR needs to be performed
                bool docHasTextData = false;
                // Scanning stops at the first page with any text, so only a document with no text
                // on any page triggers the question.
                foreach (var page in doc.Pages)
                {
                    page.LoadText();
                    if (page.TextData?.FirstCommand != null)
                    {
                        docHasTextData = true;
                        break;
                    }
                }

                if (!docHasTextData)
                {
                    DialogQuestion dialogQuestion = new DialogQuestion();
                    dialogQuestion.SetupQuestion(UtilitiesFactory.Worker.GetBrand().ProductNameShort, String.Format(CoreLoc.Translated.StrNoTextOCRPrompt, Path.GetFileName(doc.LocalFileName)), DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                    var dialogResult = dialogQuestion.ShowDialog();
                    if (dialogResult == DialogResult.Cancel) return;

                    if (dialogResult == DialogResult.Yes)
                    {
                        Revu.Application.OCRManager.OCR();
                    }
                }
            }
            catch (Exception e)
            {
                Analytics.EventTrack(AnalyticsCategory.Forms, "ExceptionCaught");
                PDFUtil.Report.Err(e);
            }

            // The progress dialog drives the work: processing calls DoAutoDetect with the token,
            // and cancelling signals that token's source.
            DialogProgressViewModel progress = new DialogProgressViewModel(CoreLoc.Translated.StrAutoDetectFormFields, true);
            var cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = cancellationTokenSource.Token;

            progress.OnProgressProcess += (x) => DoAutoDetect(x, cancellationToken);
            progress.OnProgressCancel += (x) => cancellationTokenSource.Cancel();
            progress.RunProgressTask();
        }

        /// <summary>
        /// Shows the forms tab and makes the field editor the current interaction.
        /// </summary>
        private void Acroforms()
        {
            ((Redline.Core.DockTabs["Acroforms"] as DockTabAcroforms)).ShowTab();
            _inputManager.SetCurrentInteraction("AddAcroformField");
        }

        private void AddCheckBox()
        {
            SetAddMode("AddAcroformCheckBox");
        }

        private void AddListBox()
        {
            SetAddMode("AddAcroformListBox");
        }

        private void AddComboBox()
        {
            SetAddMode("AddAcroformComboBox");
        }

        private void AddRadioButton()
        {
            SetAddMode("AddAcroformRadioButton");
        }

        private void AddButton()
        {
            SetAddMode("AddAcroformButton");
        }

        private void AddSignature()
        {
            SetAddMode("AddAcroformDigitalSignature");
        }

        private void AddText()
        {
            SetAddMode("AddAcroformTextField");
        }

        /// <summary>
        /// Switches to the add tool for pKey. If an add tool is already current, the same key does
        /// nothing, and a different key pops the current tool and replaces it so tools do not pile
        /// up. Otherwise the field editor is made current first, unless it already is, and the add
        /// tool is set after it.
        /// </summary>
        private void SetAddMode(string pKey)
        {
            Interaction currentInteraction = _inputManager.CurrentInteraction;
            if (currentInteraction is AAddAcroFormField aAddAcroFormField)
            {
                if (aAddAcroFormField.Key == pKey)
                {
                    return;
                }

                _inputManager.PopInteraction();
                _inputManager.SetCurrentInteraction(pKey, pExpectedKeyless: true);
            }
            else
            {
                if (!(currentInteraction is AcroformFieldEditor))
                {
                    _inputManager.SetCurrentInteraction("AddAcroformField");
                }

                _inputManager.SetCurrentInteraction(pKey, pExpectedKeyless: true);
            }
        }
    }
}
