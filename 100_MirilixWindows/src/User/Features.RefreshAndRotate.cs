/*
 * Keeps the application's feature commands in step with the current state and carries out the
 * view, page-rotation, markup and navigation commands. RefreshDisplay first moves itself onto the
 * UI thread. It then reads the active document, its security flags and the workspace layout once,
 * passes them to the sub-refresh methods and sets the enabled, checked and label state of each
 * command, finishing with the window, DMS, redaction and paste groups. Page rotation goes through
 * FeatureRotate into the batch rotate view model, while view rotation only changes the displayed
 * angle. The flag, note and paste commands each place their annotations inside a
 * BatchAnnotationManager Begin/End pair, so each command forms one grouped change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using static Mirilix.Core.Utilities.Features.FeatureSafe;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.Documents;
using DradeZa.Fonts.RichText;
using DradeZa.Security;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DocComponents;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Undo;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.StudioTab;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.User;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using FormRedline = Mirilix.Redline.FormRedline;

namespace Mirilix.Windows.User
{
	using Redline = Mirilix.Framework.Redline;
	using AnnotationImages = Mirilix.Framework.Support.Annotations.AnnotationImages;
	using DMSState = Mirilix.Framework.DMS.DMSState;
	using ADMSDocument = Mirilix.Framework.DMS.ADMSDocument;
	using DockTabPageSet = Mirilix.Framework.Tabs.DockTabPageSet;
	using DockTabThumbnails = Mirilix.Framework.Tabs.DockTabThumbnails;

	public partial class Features : AFeatures
	{
		/// <summary>
		/// Attaches the undo manager's opening and closing handlers to a split button and ignores
		/// any other object; each call adds the handlers again, so calling it twice on one button
		/// subscribes twice.
		/// </summary>
		internal void SetupUndoMenuItemsOpening(object pObject)
		{
			var splitButton = pObject as ToolStripSplitButton;
			if (splitButton != null)
			{
				splitButton.DropDownOpening += Revu.UndoManager.UndoButtonDropDownOpening;
				splitButton.DropDown.Closing += Revu.UndoManager.UndoRedoButtonDropDownClosing;
			}
		}

		/// <summary>
		/// Redo counterpart of the undo setup; it shares the same Closing handler as undo, so both
		/// drop-downs close through one path.
		/// </summary>
		internal void SetupRedoMenuItemsOpening(object pObject)
		{
			var splitButton = pObject as ToolStripSplitButton;
			if (splitButton != null)
			{
				splitButton.DropDownOpening += Revu.UndoManager.RedoButton_DropDownOpening;
				splitButton.DropDown.Closing += Revu.UndoManager.UndoRedoButtonDropDownClosing;
			}
		}

		/// <summary>
		/// Rebuilds the state of every command from scratch on each call, so any command it does
		/// not set here keeps whatever an earlier refresh or a sub-refresh left on it.
		/// </summary>
		public override void RefreshDisplay()
		{
		  var invoker = Revu.GetInvoker();
		  if (invoker.InvokeRequired)
		  {
			// BeginInvoke queues the call and returns at once, so a refresh requested from a
			// worker thread runs later on the UI thread and reads the state as it is at that
			// moment.
			invoker.BeginInvoke(new DradeZa.Handler(this.RefreshDisplay), new object[0]);
			return;
		  }

			base.RefreshDisplay();

			var fm = this.FeatureManager;
			var adc = this.Revu.ActiveDocumentContext;
			var pdfDoc = adc == null ? null : adc.Document;
			bool isDocOpen = pdfDoc != null;
			// Most editing commands below are gated on isNative, which is false both with no
			// document and with a Mip document.
			bool isNative = (pdfDoc != null && !pdfDoc.IsMipDocument);
			// With no document open, a flags value is still supplied, so later secFlags reads need
			// no null checks.
			var secFlags =
				isDocOpen
				? pdfDoc.DocSecurityFlags
				: DocSecurityFlags.SECURITY_FLAGS_NONE;
			var workspaceControl = this.Revu.ActiveWorkspaceControl;
			bool isTabActive = workspaceControl.ActiveTabHeader != null;
			bool isChrome =  workspaceControl.ActiveTabHeader is ChromiumWebTabHeaderControl &&  isNative;
			bool isUndocked = false;
			bool hasParentWorkSpace = false;

			// For an undocked workspace, hasParentWorkSpace becomes true only if some docked
			// workspace other than this one does not already hold the active tab; it drives
			// whether ViewReDock can be enabled.
			if (workspaceControl.ViewParent is FormUndockedWorkspaceContainer)
			{
				isUndocked = true;
				foreach (WorkspaceControl control in Revu.MainWorkspaceContainerControl)
				{
					if (!(control.ViewParent is FormUndockedWorkspaceContainer)
						&& control != workspaceControl
						&& !control.HasTab(workspaceControl.ActiveTabHeader))
					{
						hasParentWorkSpace = true;
						break;
					}
				}
			}

			bool hasCopyItems;
			bool hasCutItems;
			bool hasDeleteableItems;
			// One clipboard query fills all three flags, which then feed cut, copy, multiply and
			// delete and are also passed to the markup refresh.
			this.Revu.ClipboardManager.CanCopyItem(
				out hasCopyItems,
				out hasCutItems,
				out hasDeleteableItems);

			// The interaction key is read once and compared with literal keys below to check the
			// matching tool toggles.
			String currentKey = this.FeatureManager.InputManager.CurrentInteraction.Key;
			this.RefreshDisplayFile();
			this.RefreshDisplayDocument();
			this.RefreshDisplayMarkup(hasDeleteableItems);
			this.RefreshDisplayMeasure();

			fm[EditCut].CanEnable = hasCutItems && isNative;
			fm[EditCopy].CanEnable = hasCopyItems && isNative;
			// Because of the null-conditional, a null context gives a null count and the lifted
			// comparison yields false, so EditMultiply stays disabled.
			fm[EditMultiply].CanEnable = hasCopyItems && isNative && (adc?.ActiveAnnotations.Count > 0);
			fm[EditDelete].CanEnable = hasDeleteableItems && isNative;

			var undoManager = this.Revu.UndoManager;
			bool canUndo = undoManager.CanUndo(pdfDoc);
			bool canRedo = undoManager.CanRedo(pdfDoc);
			fm[EditUndo].CanEnable = canUndo;
			fm[EditRedo].CanEnable = canRedo;

			// The undo history menu may not exist; when it does, its enabled state mirrors
			// canUndo.
			var undoHistoryMenu = this.Revu.MenuManager.GetMenu(MenuManager.UndoHistoryMenuKey);
			if (undoHistoryMenu != null)
			{
				undoHistoryMenu.Enabled = canUndo;
			}

			fm[EditText].CanEnable = secFlags.CanEdit && isNative;
			fm[EditText].Checked = currentKey == "EditText";

			fm[EraseContent].CanEnable = secFlags.CanEdit && isNative;
			fm[EraseContent].Checked = currentKey == "EraseContent";

			fm[CutContent].CanEnable = secFlags.CanEdit && secFlags.CanCopy && isNative;
			fm[CutContent].Checked = currentKey == "CutContent";

			fm[AddNote].CanEnable = secFlags.CanComment && isNative;
			fm[AddBookmark].CanEnable =
				secFlags.CanAssembleDocument
				&& secFlags.CanSaveRemote && isNative;
			fm[AddFlag].CanEnable = secFlags.CanComment && secFlags.CanAssembleDocument && isNative;

			fm[CopyPathToClipboard].CanEnable = (isDocOpen || isChrome) && isNative;

			fm[Lasso].CanEnable = secFlags.CanComment && isNative;
			fm[Lasso].Checked = currentKey == "LassoSelect";

			var hotWord = this.Revu.TextManager.HotWord;
			// The hot word counts only for native documents, while selected text counts without
			// that test; both commands below still require isNative.
			bool hotWordIsAvailable = !String.IsNullOrEmpty(hotWord) && isNative;
			var selectedText = this.Revu.TextManager.SelectedText;
			bool selectedTextIsAvailable = !String.IsNullOrEmpty(selectedText);
			var textLookUpTerm = "";
			// Selected text wins over the hot word. Text at least MaxSearchStrDisplayLen
			// characters long is cut to exactly that many characters plus "...".
			if (selectedTextIsAvailable)
			{
				textLookUpTerm = selectedText.Length < MaxSearchStrDisplayLen
					? selectedText
					: selectedText.Substring(0, MaxSearchStrDisplayLen) + "...";
				// "\r\n" is replaced before the lone "\r" and "\n", so a Windows line break
				// becomes one space rather than two.
				textLookUpTerm = textLookUpTerm.Replace("\r\n", " ")
					.Replace("\r", " ").Replace("\n", " ");
			}
			else if (hotWordIsAvailable)
			{
				textLookUpTerm = hotWord;
			}

			fm[LookUp].CanEnable = (hotWordIsAvailable || selectedTextIsAvailable) && isNative;
			fm[LookUp].UpdateDisplayString(CoreLoc.Translated.StrFeatureLookUp + " " + textLookUpTerm);

			fm[SearchHotWord].CanEnable = (hotWordIsAvailable || selectedTextIsAvailable) && isNative;
			fm[SearchHotWord].UpdateDisplayString(
				CoreLoc.Translated.StrAutoCompleteCategorySearch + " " + textLookUpTerm);
			fm[SpellCheck].CanEnable = (secFlags.CanComment || secFlags.CanFillFormFields) && isNative;

			bool hasSearchResults = false;
			// Search results are checked only once the search tab is loaded; otherwise the results
			// group stays disabled.
			if (this.Revu.DockTabs.IsLoaded(Search))
			{
				DockTabSearch2 pDockTabSearch =
					this.Revu.DockTabs[Search] as DockTabSearch2;
				hasSearchResults = pDockTabSearch.HasResults;
			}

			fm.GetGroup(GroupSearchResults).CanEnable = hasSearchResults && isNative;

			DockTabPageSet.RefreshDisplaySetFeatures();

			// The same entitlement service is reused further down to decide studio access for the
			// DMS commands.
			var studio = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService();

			fm[StudioNewProject].CanEnable = studio.IsFeatureEnabled("Collaboration.CreateProjectsSessions");

			fm[ToggleMenubar].Checked = this.Revu.MenuManager.MenuStrip.Visible;

			fm[ToggleStatusBar].Checked = this.Revu.RevuControl.StatusStrip.Visible;
			fm[ToggleNavBar].Checked = this.Revu.MainWorkspaceContainerControl.UseNavBar;
			fm[ToggleDynamicProperties].Checked = this.Revu.RevuControl.IsDynamicPropertiesVisible();
			fm[ToggleFullScreen].Checked = this.Revu.ProfileManager.FullScreen;
			fm[ToggleAutoHideTabs].Checked = this.Revu.RevuControl.AutoHideTabs;
			fm[ToggleAutoHidePanelAccess].Checked = this.Revu.RevuControl.AutoHidePanelAccess;

			fm[ToggleShiftKey].CanEnable = isDocOpen;
			fm[ToggleShiftKey].Checked = this.FeatureManager.InputManager.SHIFTDown;

			fm[ToggleReuse].Checked = APreferences.Keg.Reuse;
			fm[ToggleSync].Checked = APreferences.Keg.SynchronizeViews;

			fm[ToggleCrosshair].Checked = APreferences.Keg.MouseCrosshairs;
			fm[TogglePanels].UpdateDisplayString(
				this.Revu.DockContainer.HidePanels
				? CoreLoc.Translated.StrFeatureShowPanels
				: CoreLoc.Translated.StrFeatureHidePanels);

			// Back and forward view history both also require an open document.
			fm[ViewPreviousView].CanEnable =
				isDocOpen
	&& this.Revu.MainWorkspaceContainerControl.ContainsBackwardHistory;
			fm[ViewNextView].CanEnable =
				isDocOpen
	&& this.Revu.MainWorkspaceContainerControl.ContainsForwardHistory;

			fm[ViewDocumentPrevious].CanEnable = isTabActive;
			fm[ViewDocumentNext].CanEnable = isTabActive;

			bool hasDocument = isDocOpen;
			fm[Presentation].CanEnable = hasDocument;
			fm[ViewRotateCounterclockwise].CanEnable = hasDocument;
			fm[ViewRotateClockwise].CanEnable = hasDocument;

			fm[ViewWorkflows].CanEnable = this.Revu.WorkflowManager.HasWorkflows;

			var mainWorkspaceContainerControl = this.Revu.MainWorkspaceContainerControl;
			var isSplit = workspaceControl.IsSplit;
			// A studio dashboard tab counts as an open document here, so splitting is offered even
			// when no document is loaded.
			var hasOpenDocuments =
				this.Revu.Documents.Count > 0
	 || workspaceControl.ActiveTabHeader is StudioDashboardTabHeaderControl;

			fm[ViewUnsplit].CanEnable = isSplit;
			fm[ViewSplit].CanEnable =
				hasOpenDocuments
				&& mainWorkspaceContainerControl.CanSplit();
			fm[ViewSplitHorizontal].CanEnable =
				hasOpenDocuments
				&& mainWorkspaceContainerControl.CanSplit();
			fm[ViewSplitToggle].CanEnable = isSplit;
			fm[ViewSwitch].CanEnable = mainWorkspaceContainerControl.CanSwitch();
			fm[ViewBalance].CanEnable = isSplit;

			// FindForm returns null when the control is not hosted in a form; in that case the
			// stay-on-top check is left as it was.
			var container = this.Revu.RevuControl.FindForm();

			if (container != null)
			{
				fm[ToggleStayOnTop].Checked = container.TopMost;
			}


			fm[ViewCloseAll].CanEnable = isTabActive;
			fm[ViewCloseTab].CanEnable = isTabActive;
			fm[ViewCloseOtherTabs].CanEnable = workspaceControl.TabHeaders.Count > 1;

			// ReDock is shown only for an undocked workspace and is enabled only when a docked
			// workspace exists to return the tab to.
			fm[ViewDetach].CanEnable =  mainWorkspaceContainerControl.CanUndockTab;
			fm[ViewReDock].Visible = isUndocked;
			fm[ViewReDock].CanEnable = hasParentWorkSpace;

			this.RefreshMainWindowFeatures(this.Revu);

			// Three DMS cases follow: no active config disables all four commands; a studio
			// project config without studio access also disables them; otherwise login and open
			// are enabled, and save-as and check-in are decided by the document's context menu
			// builder, or disabled when no document is open.
			var config = _dmsManager.ActiveDMSConfig;

			if (config != null)
			{
				// The login state is reset before the logged-in state is applied, so a state from
				// an earlier refresh does not linger after logging out.
				fm[DMSLogin].ResetFeatureState();
				bool isLoggedIn = config.DMSState == DMSState.loggedIn;
				if (isLoggedIn)
				{
					fm[DMSLogin].SetFeatureState(Features.DMSLogin_StateOut);
				}

				if (config is DMSStudioProjectConfig
						&& !studio.IsFeatureEnabled("Collaboration.StudioAccess"))
				{
					fm[DMSLogin].CanEnable = false;
					fm[DMSOpen].CanEnable = false;
					fm[DMSSaveAs].CanEnable = false;
					fm[DMSCheckin].CanEnable = false;
					fm[DMSCheckin].ResetFeatureState(); // reset state so that next feature update
					// if we have a current document, allow the DMS integration to modify the State and
					// CanEnable params
				}
				else
				{
					fm[DMSLogin].CanEnable = true;
					fm[DMSOpen].CanEnable = true;

					// When the document's builder is not an AContextMenuBuilder, a
					// StandardPDFContextMenuBuilder is created just for this update.
					if (pdfDoc != null)
					{
						(pdfDoc.ContextMenuBuilder as AContextMenuBuilder
							?? new StandardPDFContextMenuBuilder(pdfDoc, _dmsManager)
							).UpdateDMSToolbarFeatureAvailability(isLoggedIn);
					}
					else
					{
						fm[DMSSaveAs].CanEnable = false;
						fm[DMSCheckin].CanEnable = false;
						fm[DMSCheckin].ResetFeatureState();
					}
				}
			}
			else
			{
				fm[DMSLogin].ResetFeatureState();
				fm[DMSLogin].CanEnable = false;
				fm[DMSOpen].CanEnable = false;
				fm[DMSSaveAs].CanEnable = false;
				fm[DMSCheckin].CanEnable = false;
				fm[DMSCheckin].ResetFeatureState();
			}

			#region Redaction
			// Redaction commands are updated only when a redaction manager exists; otherwise they
			// keep their previous state.
			if (Mirilix.Windows.Revu.Application.RedactionManager != null)
			{
				bool canRedactText = Redline.Core.TextManager.IsTextSelected();
				bool isDocRemote = isDocOpen ? pdfDoc.IsRemote : false;

				fm.GetGroup(Features.GroupRedaction).CanEnable = isDocOpen
								&& isNative
								&& secFlags.CanEdit
								&& secFlags.CanSaveRemote
								&& Redline.FeatureSafe.GetFeature(FeatureSafeEnu.RedRMRedaction);

				// isNative already implies an open document, so marking selected text for
				// redaction needs no separate open check.
				fm[Features.SelectedTextMarkForRedaction].CanEnable = canRedactText
				  && secFlags.CanComment
				  && !isDocRemote
				  && isNative;
			}
			#endregion // Redaction
			fm[ViewHide].CanEnable = (adc?.ActiveAnnotations.Count > 0);
			// Paste state is refreshed last, using its own fresh read of the document state.
			this.RefreshPaste();
		}

		/// <summary>
		/// In full screen both window commands are disabled. Otherwise they are set only when the
		/// control's parent is a FormRedline; for any other parent, they keep their previous state.
		/// </summary>
		private void RefreshMainWindowFeatures(Revu Revu)
		{
			var fm = this.FeatureManager;
			if (Revu.ProfileManager.FullScreen)
			{
				fm[WindowMinimize].CanEnable = false;
				fm[WindowRestore].CanEnable = false;
				return;
			}

			var parentForm = Revu.RevuControl.Parent as FormRedline;
			if (parentForm != null)
			{
				// Restore applies when the window is maximized or minimized, and minimize when it
				// is normal or maximized; for example, a maximized window enables both.
				fm[WindowRestore].CanEnable = parentForm.WindowState == FormWindowState.Maximized
					  || parentForm.WindowState == FormWindowState.Minimized;
				fm[WindowMinimize].CanEnable = parentForm.WindowState == FormWindowState.Normal
					  || parentForm.WindowState == FormWindowState.Maximized;
				return;
			}
		}

		/// <summary>
		/// Recomputes the document and security state itself, so it can be called without a full
		/// RefreshDisplay.
		/// </summary>
		private void RefreshPaste()
		{
			var adc = this.Revu.ActiveDocumentContext;
			var pdfDoc = adc == null ? null : adc.Document;
			bool isDocOpen = pdfDoc != null;
			bool isNative = (pdfDoc != null && !pdfDoc.IsMipDocument);
			var secFlags =
				isDocOpen
				? pdfDoc.DocSecurityFlags
				: DocSecurityFlags.SECURITY_FLAGS_NONE;

			bool canPasteAnnotations;
			// Any exception from the clipboard check is swallowed, and paste is disabled;
			// Debug.Assert signals the failure only in debug builds.
			try
			{
				canPasteAnnotations = this.Revu.ClipboardManager.CanPasteItem();
			}
			catch
			{
				Debug.Assert(false);
				canPasteAnnotations = false;
			}

			var fm = this.FeatureManager;
			fm[EditPaste].CanEnable = canPasteAnnotations && isNative;
			fm[EditPasteInPlace].CanEnable = canPasteAnnotations && isNative;

			fm[DocumentPastePages].CanEnable =
				secFlags.CanAssembleDocument
				&& PageClipboardUtil.CanPastePages() && isNative;
		}


		/// <summary>
		/// Turns only the displayed view by 90 degrees, without changing the document or checking
		/// security flags; with no active context nothing happens.
		/// </summary>
		[FeatureAttributes(ViewRotateClockwise)]
		public void FeatureRotateViewClockwise()
		{
			var dc = this.Revu.ActiveDocumentContext;
			dc?.SetRotation(dc.Rotation + 90);
		}

		/// <summary>
		/// Counterclockwise view rotation subtracts 90 from the current view rotation.
		/// </summary>
		[FeatureAttributes(ViewRotateCounterclockwise)]
		public void FeatureRotateViewCounterClockwise()
		{
			var dc = this.Revu.ActiveDocumentContext;
			dc?.SetRotation(dc.Rotation - 90);
		}

		/// <summary>
		/// Rotates pages, not just the view, by +90 through FeatureRotate.
		/// </summary>
		[FeatureAttributes(RotateClockwise)]
		public void FeatureRotateClockwise()
		{
			this.FeatureRotate(90);
		}

		/// <summary>
		/// Page rotation by -90 through FeatureRotate.
		/// </summary>
		[FeatureAttributes(RotateCounterclockwise)]
		public void FeatureRotateCounterclockwise()
		{
			this.FeatureRotate(-90);
		}

		/// <summary>
		/// With edit rights, rotates the thumbnail selection, or only the active page, silently
		/// through the batch rotate path. Without edit rights, it turns the view by the same amount
		/// instead, leaving the document unchanged.
		/// </summary>
		private void FeatureRotate(int rotation)
		{
			var dc = this.Revu.ActiveDocumentContext;
			if (dc != null)
			{
				if (dc.Document.DocSecurityFlags.CanEdit)
				{
					//special case for when the mouse is hovered over a thumbnail.
					List<int> selectedPages = null;

					// If the Thumbnails tab is not a DockTabThumbnails, or it returns no
					// selection, the list falls back to just the active page index.
					DockTabThumbnails tabThumbnails =
						this.Revu.DockTabs["Thumbnails"]
						as DockTabThumbnails;

					if (tabThumbnails != null)
					{
						selectedPages =
							tabThumbnails.GetSelectedPages();
					}

					if (selectedPages == null)
					{
						selectedPages = new List<int>();
						selectedPages.Add(dc.ActivePageIndex);
					}

					this.FeatureDocumentRotatePages(
						dc.ActivePage,
						selectedPages,
						rotation,
						true);
				}
				else
				{
					dc?.SetRotation(dc.Rotation + rotation);
				}
			}
		}

		/// <summary>
		/// Rotates pages through the batch rotate dialog, which starts on the active page's document
		/// and the given pages with the given rotation chosen. Silently, the rotation is applied
		/// without the dialog; if that stops (a prompt is refused), the dialog is shown instead.
		/// </summary>
		private void FeatureDocumentRotatePages(Page pActivePage, List<int> pSelectedPages, int pRotation, bool pSilent)
		{
			// If the input manager cannot return to the default interaction, nothing is rotated
			// and no dialog opens.
			if (!this.FeatureManager.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			// A null active page gives the view model a null document and a page index of 0.
			var viewModel = new Dialogs.PagesManagement.DialogBatchRotatePagesViewModel(pRotation, pActivePage?.Document, pActivePage?.Index ?? 0, pSelectedPages, _dmsManager);
			if (pSilent && viewModel.RotatePages(true))
			{
				return;
			}

			viewModel.DialogService.ShowModal(viewModel);
		}

		/// <summary>
		/// Places a free-text flag at the context-menu or cursor point and brings up the Flags tab
		/// if needed. It sizes the flag from the page rotation and flag direction, then makes the
		/// flag active and starts editing its text.
		/// </summary>
		[FeatureAttributes(AddFlag)]
		private void FeatureAddFlag(object sender, EventArgs e)
		{
			var dc = this.Revu.ActiveDocumentView.DocumentContext;
			if (dc == null)
			{
				return;
			}

			BBPointF pPoint = this.GetPDFPoint(sender);

			var DockTabFlags = Redline.Core.DockTabs["Flags"] as DockTabFlags;
			if (DockTabFlags != null && DockTabFlags.IsActive() == false)
			{
				DockTabFlags.ShowTab();
			}

			// Default flag styling comes from the DefaultsManager entry for AddFlag; when that
			// entry is not a free-text annotation, the fixed styling below is used.
			this.Revu.TempAnnotation = this.Revu.DefaultsManager.GetDefaultAnnotation(AddFlag);

			AnnotationFreeText pFlag = dc.ActivePage.Annotations.Add(AnnotationTypeEnu.FreeText,
				this.Revu.TempAnnotation as AnnotationFreeText) as
				AnnotationFreeText;
			if (!(this.Revu.TempAnnotation is AnnotationFreeText))
			{
				// The flag has no style assigned. Fall back on sensible defaults
				pFlag.LineColor = BBColor.Black;
				pFlag.Color = BBTheme.Theme.RedColor.ToBBColor();
				pFlag.BorderWidth = 0;
				pFlag.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.White);
				pFlag.Opacity = 1.0f;
				pFlag.OpacityFill = 0.6f;
			}

			pFlag.SetSubject();

			// The remainder keeps multiple turns equivalent: for example, a page rotation of 450
			// gives 90. Any remainder other than 0, 90, 180 or 270 falls to the default layout.
			int rotate = dc.ActivePage.Rotate % 360;

			// Flip the flag direction based on the immediate page rotation modulo 360º (to account for multiple applications of flipping).
			if (pFlag.FlagDirection == FlagDirectionEnu.Left)
			{
				switch (rotate)
				{
					case 0:
						rotate = 180;
						break;
					case 180:
						rotate = 0;
						break;
					case 90:
						rotate = 270;
						break;
					case 270:
						rotate = 90;
						break;
				}
			}

			// The flag is 18 units on its short side and 144 on its long side. For example, at
			// rotation 0 and point (100, 200), the rectangle starts at (109, 191) and measures 144
			// by 18, so it begins 9 units right of the point and is centred on its y.
			const float halfFlagDimension = 9f;
			const float flagLength = 2 * halfFlagDimension;
			const float flagWidth = 8 * flagLength;
			switch (rotate)
			{
				// At 180 the rectangle ends 9 units before the point: for point (100, 200) it
				// starts at x = 100 - 144 - 9 = -53.
				case 180:
					pFlag.RectangleF = new BBRectangleF(
						pPoint.X - flagWidth - halfFlagDimension,
						pPoint.Y - halfFlagDimension,
						flagWidth,
						flagLength);
					break;

				// At 90 the flag is upright, 18 by 144, starting 9 units past the point on the y
				// axis.
				case 90:
					pFlag.RectangleF = new BBRectangleF(
						pPoint.X - halfFlagDimension,
						pPoint.Y + halfFlagDimension,
						flagLength,
						flagWidth);
					break;

				// At 270 it extends the other way on y: for point y = 200, it starts at 200 - 144
				// - 9 = 47.
				case 270:
					pFlag.RectangleF = new BBRectangleF(
						pPoint.X - halfFlagDimension,
						pPoint.Y - flagWidth - halfFlagDimension,
						flagLength,
						flagWidth);
					break;

				case 0:
				default:
					pFlag.RectangleF = new BBRectangleF(
						pPoint.X + halfFlagDimension,
						pPoint.Y - halfFlagDimension,
						flagWidth,
						flagLength);
					break;
			}

			// Rebuild is called only after geometry and style are both set, so it works from the
			// final values.
			pFlag.Rebuild();

			DockTabFlags?.FlagsView.JumpToEnd();

			// The new flag becomes both the active annotation and the input annotation before the
			// interaction switches, so text editing targets it.
			dc.ActiveAnnotation = pFlag;
			this.FeatureManager.InputManager.CurrentInputAnnotation = pFlag;
			this.Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.Annotations);

			this.FeatureManager.InputManager.SetCurrentInteraction("EditFreeTextContent");
		}

		/// <summary>
		/// Adds a note at the context-menu or cursor point inside one annotation batch; End always
		/// runs and labels the batch with StrAddX, formatted with the note's display text, plus the
		/// note's image name.
		/// </summary>
		[FeatureAttributes(AddNote)]
		private void FeatureAddNote(object sender, EventArgs e)
		{
			var dc = this.Revu.ActiveDocumentView.DocumentContext;
			if (dc == null)
			{
				return;
			}

			BBPointF pPoint = this.GetPDFPoint(sender);

			var pPage = dc.ActivePage;
			var pDoc = pPage.Document;

			this.Revu.TempAnnotation = this.Revu.DefaultsManager.GetDefaultAnnotation("AddText");

			AnnotationText anno = null;
			try
			{
				this.Revu.BatchAnnotationManager.Begin(pDoc, "", dc.GetPagePosition());

				anno = pPage.Annotations.Add(
					AnnotationTypeEnu.Text,
					this.Revu.TempAnnotation as
					AnnotationText) as AnnotationText;

				// TempAnnotation is cleared right after use, so the AddText default does not carry
				// over to later additions.
				this.Revu.TempAnnotation = null;

				anno.PointF = pPoint;
				anno.Rebuild();

				dc.ActiveAnnotation = anno;
				this.Revu.ShowPopup(anno, false);
			}
			finally
			{
				this.Revu.BatchAnnotationManager.End(
					pDoc,
					String.Format(CoreLoc.Translated.StrAddX, anno.DisplayText),
					AnnotationImages.GetImageName(anno, false));
			}
		}

		/// <summary>
		/// When called from a context-menu item, uses the menu's screen location, which is where it
		/// opened; otherwise it uses the current cursor position. Either point is converted to
		/// client and then to PDF coordinates.
		/// </summary>
		private BBPointF GetPDFPoint(object sender)
		{
			var dv = this.Revu.ActiveDocumentView.DocumentCanvas;
			BBPointF pPoint;

			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				ContextMenuStrip ctxtMenu = menuItem.Owner as ContextMenuStrip;
				if (ctxtMenu != null)
				{
					Point p = dv.PointToClient(ctxtMenu.Location);
					pPoint = dv.ScreenToPDF((BBPointF)p.ToBB());

					return pPoint;
				}
			}

			pPoint = dv.ScreenToPDF((BBPointF)dv.PointToClient(Cursor.Position).ToBB());

			return pPoint;
		}

		[FeatureAttributes(DocumentChangeNextInDir)]
		private void FeatureDocumentChangeNextInDir(object sender, EventArgs e)
		{
			this.DocumentChangeInDir(1);
		}

		[FeatureAttributes(DocumentChangePrevInDir)]
		private void FeatureDocumentChangePrevInDir(object sender, EventArgs e)
		{
			this.DocumentChangeInDir(-1);
		}

		/// <summary>
		/// Steps through the PDFs in the current file's folder, in sorted order and with
		/// wrap-around. For example, with a, b and c and c open, +1 gives index 3, which wraps to 0
		/// and opens a. If the current file is not in the list, IndexOf gives -1, so +1 opens the
		/// first file and -1 gives -2, which wraps to the last.
		/// </summary>
		private void DocumentChangeInDir(int pDirection)
		{
			var dv = this.Revu.ActiveDocumentView;
			var dc = this.Revu.ActiveDocumentContext;
			if (dc == null)
			{
				return;
			}

			// If the check on closing files returns false, the user stays on the current document.
			if (this.Revu.CheckClosingFiles(false, true) == false)
			{
				return;
			}

			// Both the current name and every listed name are lower-cased, so the IndexOf match
			// ignores case.
			string curFileName = dc.Document.FullFileName.ToLower();

			string curDir = Path.GetDirectoryName(curFileName);
			if (Directory.Exists(curDir))
			{
				string[] files = BBDirectory.GetFilesSafe(curDir, "*.pdf");
				for (int i = 0; i < files.Length; ++i)
					files[i] = files[i].ToLower();

				var fileList = new List<string>(files);
				fileList.Sort();
				if (fileList.Count == 0)
				{
					return;
				}

				int curIndex = fileList.IndexOf(curFileName) + pDirection;

				if (curIndex >= fileList.Count)
				{
					curIndex = 0;
				}
				else if (curIndex < 0)
				{
					curIndex = fileList.Count - 1;
				}

				string newFile = fileList[curIndex];
				this.OpenInPlace(newFile);
			}
		}


		/// <summary>
		/// Does nothing for a missing file. The DocumentOpenInPlace flag is raised for the whole
		/// attempt, and the finally block clears it on every early return or exception.
		/// </summary>
		private void OpenInPlace(string pFileName)
		{
			if (System.IO.File.Exists(pFileName))
			{
				var control = this.Revu.MainWorkspaceContainerControl;
				try
				{
					control.DocumentOpenInPlace = true;
					// A document that is already loaded and has a context is simply activated; one
					// not loaded at all is opened first, and the method stops if opening fails.
					Document pDoc = this.Revu.Documents.GetActiveAndInactiveDocument(pFileName);
					DocumentContext pDocCtx = this.Revu.FindDocumentContext(pDoc);
					if (pDoc != null && pDocCtx != null)
					{
						this.Revu.ActivateDocumentContext(pDocCtx, false);
						return;
					}

					if (pDoc == null)
					{
						DocumentOpenResultEnu result;
						pDoc = this.Revu.Documents.Open(pFileName, true, out result);
						if (pDoc == null)
						{
							return;
						}
					}

					DocumentContext pActiveDocCtx = this.Revu.ActiveDocumentContext;
					if (pActiveDocCtx == null || pDoc != pActiveDocCtx.Document)
					{
						pDocCtx = this.Revu.FindDocumentContext(pDoc);
						if (pDocCtx == null)
						{
							// The DMS check-out state is refreshed before a document without a
							// context is activated, so the new context starts from the current
							// check-out status.
							if (pDoc.DMSDocument != null)
							{
								(pDoc.DMSDocument as ADMSDocument).RefreshCheckOutState();
							}

							this.Revu.Documents.ActivateNewDocument(pDoc, false);
							pDocCtx = this.Revu.FindDocumentContext(pDoc);
							if (pDocCtx == null)
							{
								return;
							}
						}

						if (pDocCtx != pActiveDocCtx)
						{
							this.Revu.ActivateDocumentContext(pDocCtx, false);
						}
					}
				}
				finally
				{
					control.DocumentOpenInPlace = false;
				}
			}
		}

		/// <summary>
		/// Pastes clipboard measurements inside a batch and then awaits a scale check on them. On
		/// success each annotation is remeasured, the batch is ended and the view refreshed; on
		/// failure, including a paste that throws, the default interaction is restored and the
		/// batch is cancelled.
		/// </summary>
		private static async Task CheckScaleAndPasteMeasurement(
			bool pPasteInPlace,
			BBPointF pPastePoint,
			InputManager inputManager)
		{
			bool pasteSuccess = false;
			Document document = Redline.Core.ActiveDocumentContext.Document;
			List<DradeZa.Annotations.Annotation> newAnnotations = new List<DradeZa.Annotations.Annotation>();
			try
			{
				// Suppress undo history entries
				Redline.Core.BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrPasteMeasurement);

				pasteSuccess = Revu.Application.ClipboardManager.PasteItem(
				  pIsAnnotationOnly: true,
				  pPastePoint: pPastePoint,
				  pPasteInPlace: pPasteInPlace,
				  pPasteOnTop: true,
				  pSuppressAdderUndo: false,
				  pAnnotations: out newAnnotations);

				if (pasteSuccess)
				{
					pasteSuccess = await CheckScaleHelpers.CheckScaleOnPastedMeasurements(
						Redline.Core.ActivePage,
						newAnnotations,
						Redline.Core.RevuContextModel.ActiveDocumentContextModel,
						Redline.Core.RevuContextModel.ActiveScaleModel,
						inputManager);
				}
			}
			finally
			{
				// Drawing is suspended during the remeasure or cancel step, and the inner finally
				// clears the flag even if that step throws.
				try
				{
					DocumentCanvas.SuspendDraw = true;

					if (pasteSuccess)
					{
						// Force text pastes to remeasure with new scale,
						// just in case this is the first scale on the page
						// and the updated text annotation has no markup.
						foreach (var newAnno in newAnnotations)
						{
							newAnno.Edit();
							(newAnno as AnnotationMarkup)?.ReformatMeasure(
								pUpdateTextAnnotation: false,
								pUpdateUserText: true);
							newAnno.Rebuild();
						}

						Redline.Core.BatchAnnotationManager.End(document);
						((IRefreshView)Redline.Core).DoViewRefresh(document, GraphicsUtil.RefreshFlags.Annotations);
					}
					else
					{
						// If CheckScale fails, exit the cloned interaction.
						inputManager.SetDefaultInteraction();
						Redline.Core.BatchAnnotationManager.Cancel(document);
					}
				}
				finally
				{
					DocumentCanvas.SuspendDraw = false;
				}
			}
		}

		/// <summary>
		/// Label for the batch slip-sheet command: the localized text followed by the regional
		/// ellipsis string.
		/// </summary>
		public static string FeatureBatchSlipSheet
		{
			get
			{
				return CoreLoc.Translated.StrFeatureBatchSlipsheetPages + CoreLoc.Regional.StrEllipsis;
			}
		}
	}


}
