/*
 * Wires form-field editing into the application shell. The constructor registers commands and
 * shortcuts, adds toolbar items under the "Form" category, creates a Forms menu that is filled
 * only on first use, registers input interactions by string key, and adds a dock tab that creates
 * its DockTabAcroforms when it is first needed. The command callbacks later switch the current
 * input interaction using those same keys, so each key passed to SetAddMode must match one
 * registered here. Copy and Delete first ask TryCanCopyItem whether the document's security flags
 * allow the current widget selection. Auto-detection checks for page text and offers OCR, then
 * runs a cancellable progress task that suggests fields page by page and adds them through the UI
 * invoker, one transaction per page.
 */
using Mirilix.Core.Application.FormDetection;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Acroforms.Tabs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tools;
using Mirilix.Windows.User;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add.Acroforms;
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.WPF;
using DradeZa.Forms;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using DradeZa.Security;
using DradeZa.Annotations;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.User;
using Mirilix.Windows.View.Input.Edit;

namespace Mirilix.Windows.Dialogs.AcroForms.eXtreme {
	using Redline = Mirilix.Framework.Redline;

	public class AcroformsManager {
		#region Constants

		// documentation this is named form because acroforms is not correct and as there is already a dock creator named forms
		// which do not do anything with forms, we can look up forms just fine via key
		const string CATEGORY_FORM = "Form";

		#endregion

		#region Construct & Destruct

		/// <summary>
		/// Only registration happens here; nothing runs until a feature is triggered. The units and
		/// batch annotation managers are kept only inside the interaction factories below.
		/// </summary>
		public AcroformsManager(FeatureManager pFeatureManager, ToolbarManager pToolbarManager,
			IMenuManager pMenuManager, InputManager pInputManager, UnitsManager pUnitsManager,
			BatchAnnotationManager pBatchAnnotationManager, DockTabs pDockTabs, IShowMessage messageManager, IWinDMSManager dmsManager) {
		  _dmsManager = dmsManager;
			_messageManager = messageManager;
			pFeatureManager.Register("Form.Editor", CoreLoc.Translated.StrFeatureAcroforms,
				"Forms", (a, b) => Acroforms(), Keys.Control | Keys.Shift | Keys.F);
			pFeatureManager.Register("Form.Button", CoreLoc.Translated.StrAcroformButtonName,
				"FormsButton", (a, b) => AddButton());
			pFeatureManager.Register("Form.TextField", CoreLoc.Translated.StrFeatureAddTextBox,
				"FormsTextField", (a, b) => AddText());
			pFeatureManager.Register("Form.ListBox", CoreLoc.Translated.StrAcroformListBoxName,
				"FormsListBox", (a, b) => AddListBox());
			pFeatureManager.Register("Form.ComboBox", CoreLoc.Translated.StrAcroformComboBoxName,
				"FormsComboBox", (a, b) => AddComboBox());
			pFeatureManager.Register("Form.CheckBox", CoreLoc.Translated.StrAcroformCheckBoxName,
				"FormsCheckBox", (a, b) => AddCheckBox());
			pFeatureManager.Register("Form.RadioButton", CoreLoc.Translated.StrFeatureAddRadioButton,
				"FormsRadioButton", (a, b) => AddRadioButton());
			pFeatureManager.Register(
				"Form.DigitalSignature", CoreLoc.Translated.StrAddDigitalSignature, "FormsDigitalSignature",
				(a, b) => AddSignature());
			pFeatureManager.Register("GlobalScripts", CoreLoc.Regional.StrGlobalJavaScript, "", (a, b) => GlobalScriptsFct(), Keys.Control | Keys.Shift | Keys.J);
			pFeatureManager.Register("AutoCreate", CoreLoc.Translated.StrFeatureAutoCreate,
				"FormsAutomator", (a, b) => AutoDetectFormFieldsForDocument(null));
			pFeatureManager.Register("Help.Forms", CoreLoc.Translated.StrFormHelp, (a,b) => HelpUtil.ShowRevuExtremeFormsHelp(Redline.Core.ParentWindow as Control));
			pToolbarManager.AddCategory(CATEGORY_FORM, CoreLoc.Translated.StrForm);
			// Most items pass a third argument that matches an interaction key registered further
			// down; Form.Editor and Form.RadioButton are initialized without one.
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.Editor");
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.TextField", "AddAcroformTextField");
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.RadioButton");
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.CheckBox", "AddAcroformCheckBox");
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.ListBox", "AddAcroformListBox");
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.ComboBox", "AddAcroformComboBox");
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.Button", "AddAcroformButton");
			pToolbarManager.InitializeItem(CATEGORY_FORM, "Form.DigitalSignature", "AddAcroformDigitalSignature");

			m_oFormMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureForm);
			// The single separator is a placeholder. Both menu handlers treat a count of one or
			// less as "not built yet", and BuildMenu clears it away.
			m_oFormMenuItem.DropDownItems.Add(new NorraReltripSeparator());
			m_oFormMenuItem.DropDownOpening += m_oFormMenuItem_DropDownOpening;
			pMenuManager.EmplaceMenu(MenuManager.FormsMenuKey, m_oFormMenuItem);
			
			// Also builds the menu when the strip is activated, so the Forms drop-down is filled
			// even if DropDownOpening has not fired yet.
			pMenuManager.MenuStrip.MenuActivate += MenuStrip_MenuActivate;

			_inputManager = pInputManager;
			// Each factory receives its key. "AddAcroformField" yields the AcroformFieldEditor
			// that SetAddMode checks for as the base interaction.
			pInputManager.RegisterInteraction("AddAcroformField", (pKey) => new AcroformFieldEditor(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey));
			pInputManager.RegisterInteraction("EditAcroformField",(pKey) => new EditAcroformField(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)); 
			pInputManager.RegisterInteraction("AddAcroformDigitalSignature", (pKey) => new AddAcroformDigitalSignature(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)); 
			pInputManager.RegisterInteraction("AddAcroformTextField", (pKey) => new AddAcroformTextField(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)); 
			pInputManager.RegisterInteraction("AddAcroformCheckBox",(pKey) => new AddAcroformCheckBox(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)); 
			pInputManager.RegisterInteraction("AddAcroformListBox", (pKey) => new AddAcroformListBox(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)); 
			pInputManager.RegisterInteraction("AddAcroformComboBox", (pKey) => new AddAcroformComboBox(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)); 
			pInputManager.RegisterInteraction("AddAcroformRadioButton", (pKey) => new AddAcroformRadioButton(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)); 
			pInputManager.RegisterInteraction("AddAcroformButton", (pKey) => new AddAcroformButton(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey));
			
			// The factory runs only when the tab is first needed, and it gives the tab the message
			// manager.
			var loadedDockTab = new ADockTabs.DockTabItem("Acroforms", CoreLoc.Translated.StrFeatureForms, Mirilix.Windows.UI.Themes.BBTheme.Theme.Images.GetImageFromName("Forms"), 
				Keys.Q | Keys.Alt, 
				null, false,
				(pKey, pText) =>
				{
					var tab = new DockTabAcroforms(_messageManager);
					tab.Initialize(pKey, pText);
					return tab;
				});
			
			// The "Acroforms" key is used later to fetch this tab from Redline.Core.DockTabs in
			// Delete and Acroforms.
			pDockTabs.AppendDockTab("Acroforms", loadedDockTab);
		}
    #endregion
    
    #region Methods
    /// <summary>
    /// Resolved from the utilities factory on every access; nothing is cached.
    /// </summary>
    private Mirilix.Core.Utilities.Interfaces.IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

		/// <summary>
		/// All three outputs start false. With no document context it returns true and leaves them
		/// false. It returns false when nothing is selected, when any selected item is null or not
		/// a widget, or when any signature field is already signed. Otherwise the copy flag comes
		/// from CanAddSignatureFields if every widget is a signature field, and from
		/// CanAddFormFields if not. Cut and delete also require that no widget is locked or
		/// read-only. For example, two unsigned signature fields, one of them locked, with
		/// signature fields allowed, give copy true and cut and delete false.
		/// </summary>
		public bool TryCanCopyItem(out bool pCanCopy, out bool pCanCut,
			out bool pCanDelete) {
			pCanCopy = false;
			pCanCut = false;
			pCanDelete = false;

			var context = Redline.Core.ActiveDocumentCanvas.DocumentContext;
			if (context == null)
				return true;

			var annots = context.ActiveAnnotations;
			if (annots == null || annots.Count == 0)
				return false; //no annotations maybe text is selected

			bool isSigOnly = true;
			bool boolHasLockedFields = false;
			foreach (var annot in annots) {
				if (annot == null || !(annot is AnnotationWidget))
					return false;

				var sigField = ((AnnotationWidget) annot).FormField as AcroFormFieldSignature;
				if (sigField != null) {
					if (sigField.Signature != null)
						return false;
				}
				else
					isSigOnly = false;

				if (annot.Locked || annot.ReadOnly)
					boolHasLockedFields = true;
			}

			DocSecurityFlags docFlags = context.Document.DocSecurityFlags;
			if (isSigOnly)
				pCanCopy = docFlags.CanAddSignatureFields;
			else
				pCanCopy = docFlags.CanAddFormFields;
			pCanCut = pCanCopy && !boolHasLockedFields;
			pCanDelete = pCanCut;

			return true;
		}

		/// <summary>
		/// When pUserFullBounds is true, the bounds are the box around all selected annotations'
		/// control points; otherwise they are the first annotation's rectangle. Every widget is
		/// stored against those same bounds on the first annotation's page.
		/// </summary>
		public bool Copy(bool pUserFullBounds) {

			bool canCopy;
			bool DONTCARE;
			TryCanCopyItem(out canCopy, out DONTCARE, out DONTCARE);
			if (!canCopy)
				return false;

			var context = Redline.Core.ActiveDocumentCanvas.DocumentContext;
			if (context == null)
				return false;

			var annots = context.ActiveAnnotations;
			// This text branch copies selected text when no annotations are active.
			if (annots.Count == 0) {
				if (!Redline.Core.TextManager.IsTextSelected())
					return false;
				Redline.Core.TextManager.CopyText();
				return true;
			}

			var bounds = annots[0].Rect;
			if (pUserFullBounds)
				bounds = Annotation.FindBoundingBoxControlPoints(annots);
			var item = new BBCopyItem(annots[0].Page, bounds);
			foreach (var annot in annots) {
				var widget = annot as AnnotationWidget;
				if (widget != null)
					item.AddItem(widget, bounds);
			}
			// Annotations are sorted and global resources are stored on the item before it goes
			// onto the clipboard.
			item.SortAnnotations();
			item.StoreGlobalResources();

			var cbdata = new DataObject();
			// Paste code must read the data back under this exact format name.
			cbdata.SetData("Mirilix.Windows.View.Input.BBCopyItem", item);

			// With exactly one annotation, its non-empty contents are also put on the clipboard as
			// plain text.
			if (annots.Count == 1) {
				string annotText = annots[0].Contents;
				if (!string.IsNullOrEmpty(annotText))
					cbdata.SetText(annotText);
			}

			// Passing true asks Windows Forms to keep the data on the clipboard after the
			// application exits.
			Clipboard.SetDataObject(cbdata, true);
			return true;
		}

		/// <summary>
		/// Uses only the delete permission, which also requires no locked or read-only fields. The
		/// actual removal is handed to the Acroforms dock tab, so nothing is deleted if that tab
		/// cannot be found.
		/// </summary>
		public void Delete() {
			bool DONTCARE;
			bool DONTCAREEITHER;
			bool canDelete;
			TryCanCopyItem(out DONTCARE, out DONTCAREEITHER, out canDelete);
			if (!canDelete)
				return;

			var tab = Redline.Core.DockTabs["Acroforms"] as DockTabAcroforms;

			if (tab == null)
				return;

			var docCan = Redline.Core.ActiveDocumentCanvas.DocumentContext;
			if (docCan?.ActiveAnnotations == null)
				return;

			var annots = new List<AnnotationWidget>();

			foreach (Annotation annot in docCan.ActiveAnnotations) {
				var widget = annot as AnnotationWidget;
				if (widget != null)
					annots.Add(widget);
			}

			tab.DeleteFormFields(annots);
		}

		#endregion

		#region Eventhandler
		private void MenuStrip_MenuActivate(object sender, EventArgs e) {
			var menuManager = Revu.Application.MenuManager;
			// Returns when the cursor is over the menu strip, so this path builds the menu only
			// when the strip is activated without the pointer on it.
			if (menuManager.MenuStrip.RectangleToScreen(menuManager.MenuStrip.Bounds).Contains(Cursor.Position))
				return;

			if (m_oFormMenuItem.DropDownItems.Count <= 1) //menusep is the first item
				BuildMenu();
		}

		private void m_oFormMenuItem_DropDownOpening(object sender, EventArgs e) {
			if (m_oFormMenuItem.DropDownItems.Count > 1) //menusep is the first item
				return;
			BuildMenu();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Clearing removes the placeholder separator. Afterwards the count is above one, so
		/// neither handler rebuilds the menu. Every key looked up here must already be known to the
		/// feature manager when the menu is first opened.
		/// </summary>
		void BuildMenu() {
			m_oFormMenuItem.DropDownItems.Clear();
			var features = Redline.Core.FeatureManager;
			var items = new List<ToolStripItem>();
			items.Add(features["AutoCreate"].BuildMenuItem());
			items.Add(features["Form.TextField"].BuildMenuItem());
			items.Add(features["Form.RadioButton"].BuildMenuItem());
			items.Add(features["Form.CheckBox"].BuildMenuItem());
			items.Add(features["Form.ListBox"].BuildMenuItem());
			items.Add(features["Form.ComboBox"].BuildMenuItem());
			items.Add(features["Form.Button"].BuildMenuItem());
			items.Add(features["Form.DigitalSignature"].BuildMenuItem());
			items.Add(new NorraReltripSeparator());
			items.Add(features["Document.FormImportData"].BuildMenuItem());
			items.Add(features["Document.FormExportData"].BuildMenuItem());
			items.Add(features["Document.FormMergeData"].BuildMenuItem());
			items.Add(features["Document.FormMigrateTypewrittenText"].BuildMenuItem());
			items.Add(new NorraReltripSeparator());
			items.Add(features["Form.ToggleHighlightFields"].BuildMenuItem());
			items.Add(features["Document.FormResetData"].BuildMenuItem());
			items.Add(new NorraReltripSeparator());
			items.Add(features["GlobalScripts"].BuildMenuItem());
			m_oFormMenuItem.DropDownItems.AddRange(items.ToArray());
		}

		private void GlobalScriptsFct() {
			new DialogDocumentJavascript(_messageManager).ShowDialog(Redline.Core.ParentWindow);
			// Runs only after the modal script dialog has closed.
			Redline.Core.ActiveDocument.RefreshJavaScript();
		}

		/// <summary>
		/// Runs as the progress dialog's process; UI work goes through the invoker. Progress
		/// reports carry a percentage and a message, so a report of 45 sets the bar to 0.45.
		/// Detection options use defaults unless FormDetectionOptions.json exists in the
		/// preferences folder. Cancellation is checked before and after each page's suggestion
		/// step, and returning early skips both the summary message and the refresh.
		/// </summary>
		void DoAutoDetect(DialogProgressViewModel pProgress, CancellationToken ct) {
			var doc = Redline.Core.ActiveDocument;
			if (doc == null)
				return;

			int totalFormsFound = 0;

			var invoker = Redline.Core.GetInvoker();
			var progress = new Progress<Tuple<int, string>>();
			progress.ProgressChanged += (x, y) => {
				pProgress.Progress = y.Item1 / 100.0;
				pProgress.Message = y.Item2;
			};
			try {
				Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.FormEditor, "ProcessStarted");
				var options = new FormDetectionOptions();
				var JsonFilePath = Path.Combine(Mirilix.Core.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, "FormDetectionOptions.json");
				if (File.Exists(JsonFilePath))
				  options = FormDetectionOptions.Restore(JsonFilePath);
				var detector = new FormDetector(doc.Pages.Count, options);
				foreach (Page page in doc.Pages) {
					if (ct.IsCancellationRequested)
						return;

					List<FormSuggestion> suggestedFields = detector.SuggestFormFieldsForPage(
						page, progress, ct, Revu.Application.RenderService);

					if (ct.IsCancellationRequested)
						return;

					// The count grows even when a page has no suggestions. The total is used only
					// to choose between the message and the refresh at the end.
					totalFormsFound += suggestedFields.Count;
					// Each page gets its own transaction. The finally block ends it even if adding
					// the fields on the UI thread throws.
					doc.TransactionStart(CoreLoc.Translated.StrTransactionDetectFormFields);
					try {
						invoker.Invoke(() => detector.AddSuggestedFormFieldsToPage(
							page, suggestedFields, progress, ct));
					} finally {
						doc.TransactionEnd();
					}
				}
			}
			catch (Exception e) {
				Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.FormEditor, "ExceptionCaught");
				invoker.Invoke(() => PDFUtil.Report.Err(e));
			}

			if (totalFormsFound == 0)
				invoker.Invoke(() => {
					// When the count is zero and the media check fails, the missing-media error is
					// shown instead of the "no fields detected" message.
					if (!GenericRegistryValues.IsWindowsMediaInstalled()) {
						Revu.Application.ShowMissingWindowsMediaError();
						return;
					}
					_messageManager.DoMessage(string.Format(CoreLoc.Translated.StrNoFormFieldsDetected, Path.GetFileName(doc.LocalFileName)));
				});
			else {
				// The document is refreshed first, then the form editor is opened on the new
				// fields.
				invoker.Invoke(() => Redline.Core.RefreshDocument());
				invoker.Invoke(() => Acroforms());
			}
		}

		/// <summary>
		/// A null doc means the active document. The text scan loads each page's text until the
		/// first page that has a command, then stops.
		/// </summary>
		private void AutoDetectFormFieldsForDocument(Document doc) {
			if (doc == null) {
				doc = Redline.Core.ActiveDocument;
			}

			if (doc == null)
				return;

			try {
				bool hasText = false;
				foreach (var page in doc.Pages) {
					page.LoadText();
					if (page.TextData?.FirstCommand != null) {
						hasText = true;
						break;
					}
				}

				if (!hasText) {
					var dialog = new DialogQuestion();
					var productName = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductNameShort;
					var message = string.Format(CoreLoc.Translated.StrNoTextOCRPrompt, Path.GetFileName(doc.LocalFileName));
					dialog.SetupQuestion(productName, message, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);

					var result = dialog.ShowDialog();
					// Cancel aborts detection. Yes runs OCR and then continues. No continues
					// without OCR.
					if (result == DialogResult.Cancel)
						return;
					if (result == DialogResult.Yes) {
						Revu.Application.OCRManager.OCR();
					}
				}

			}
			catch (Exception ex) {
				Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.FormEditor, "ExceptionCaught");
				PDFUtil.Report.Err(ex);
			}

			var progressViewModel = new DialogProgressViewModel(CoreLoc.Translated.StrAutoDetectFormFields, true);
			// The cancel handler cancels this source, and DoAutoDetect checks the token between
			// pages.
			var tokenSource = new CancellationTokenSource();
			var token = tokenSource.Token;
			progressViewModel.OnProgressProcess += x => DoAutoDetect(x, token);
			progressViewModel.OnProgressCancel += x => tokenSource.Cancel();
			progressViewModel.RunProgressTask();
		}

		/// <summary>
		/// Shows the dock tab first, then makes the field editor the current interaction.
		/// </summary>
		void Acroforms() {
			((DockTabAcroforms)Redline.Core.DockTabs["Acroforms"]).ShowTab();
			_inputManager.SetCurrentInteraction("AddAcroformField");
		}

		void AddCheckBox() {
			SetAddMode("AddAcroformCheckBox");
		}

		void AddListBox() {
			SetAddMode("AddAcroformListBox");
		}

		void AddComboBox() {
			SetAddMode("AddAcroformComboBox");
		}

		void AddRadioButton() {
			SetAddMode("AddAcroformRadioButton");
		}

		void AddButton() {
			SetAddMode("AddAcroformButton");
		}

		void AddSignature() {
			SetAddMode("AddAcroformDigitalSignature");
		}

		void AddText() {
			SetAddMode("AddAcroformTextField");
		}

		/// <summary>
		/// Handles three cases. If an add interaction with the same key is already current, nothing
		/// happens. If a different add interaction is current, it is popped and the new one is set
		/// with true. Otherwise the editor is made current if it is not already, and the add
		/// interaction is set on top of it. For example, picking check box and then list box from
		/// the editor puts check box on the editor, then pops it and puts list box there, so the
		/// editor stays underneath.
		/// </summary>
		void SetAddMode(string pKey) {
      var addFormInteraction = _inputManager.CurrentInteraction as AAddAcroFormField;
      if (addFormInteraction != null) {
        if (addFormInteraction.Key == pKey) {
          return;
        }

        _inputManager.PopInteraction();
        _inputManager.SetCurrentInteraction(pKey, true);
        return;
      }

      if (!(_inputManager.CurrentInteraction is AcroformFieldEditor)) {
				_inputManager.SetCurrentInteraction("AddAcroformField");
			}

			_inputManager.SetCurrentInteraction(pKey, true);
		}

		#endregion

		#region Members

		/// <summary>
		/// Filled once by BuildMenu; the placeholder count tells the handlers whether that has
		/// happened.
		/// </summary>
		readonly NorraReltripMenuItem m_oFormMenuItem;
		/// <summary>
		/// Used by every command to switch, set or pop interactions.
		/// </summary>
		readonly InputManager _inputManager;
		private readonly IShowMessage _messageManager;
		private readonly IWinDMSManager _dmsManager;
		#endregion
	}
}
