using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Security;
using DradeZa.Spaces;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dock.eXtreme;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ContextMenuEnu = Mirilix.Framework.ContextMenuEnu;

namespace Mirilix.Windows
{
	/// <summary>
	/// The main application.
	/// </summary>
	public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
	{
		/// <summary>
		/// This function rebuilds annotations in the active document.
		/// It is used when re-rendering apperances for some property change in the pen, stamp or other appearance.
		/// </summary>
		public void RebuildAnnotations(DocSecurityFlags pDocSecurtiyFlags)
		{
			DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
			if (oDocumentContext == null) return;

			List<Annotation> annotations = oDocumentContext.ActiveAnnotations;
			// Nothing is rebuilt when there are no active annotations or when the security flags
			// do not allow commenting.
			if (annotations.Count > 0 && pDocSecurtiyFlags.CanComment)
			{
				try
				{
					// Begin and End bracket all the rebuilds into one batch labelled with the
					// rebuild-markups string. The batch is keyed on the first annotation's
					// document. End sits in the finally so the batch still closes if Edit or
					// Rebuild throws partway through the list.
					BatchAnnotationManager.Begin(annotations[0].Document, CoreLoc.Translated.StrRebuildMarkups);
					foreach (Annotation oAnnot in annotations)
					{
						// Each annotation is put into edit before it is rebuilt.
						oAnnot.Edit();
						oAnnot.Rebuild();
					}

				}
				finally
				{
					BatchAnnotationManager.End(annotations[0].Document);
				}
			}
		}

		/// <summary>
		/// Returns the Control that has focus.
		/// </summary>
		/// <returns>
		/// The reference to the control that has focus, even if that control isn't actively
		/// in the focus tree.
		/// </returns>
		public Control GetFocusedControl()
		{
			Control parent = ParentWindow as Control;

			if (parent != null)
			{
				Control focused = GetFocusedHelper(parent);
				// Falls back to the parent window when no focused descendant is found.
				if (focused == null)
					return parent;
				return focused;
			}
			// Null when ParentWindow is not a Control.
			return null;
		}

		/// <summary>
		/// Follows only the first child that contains focus. Returns null when no control in the
		/// subtree is focused.
		/// </summary>
		private Control GetFocusedHelper(Control pControl)
		{
			if (pControl.Focused)
				return pControl;

			foreach (Control child in pControl.Controls)
			{
				if (child.Focused)
					return child;
				if (child.ContainsFocus)
					return GetFocusedHelper(child);
			}

			return null;
		}
		public void ShowPreferences()
		{
			// The dialog is not shown when the input manager will not return to the default
			// interaction.
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
				return;

			var dialog = new DialogPreferencesViewModel(this.DMSManager);
			dialog.DialogService.ShowModal(dialog);

			// Runs after the modal closes, so settings changed in the dialog reach document
			// properties and the display.
			DoDocumentPropertiesUpdate();
			RefreshDisplay();
		}

		public void ShowPreferences(DialogPreferencesViewModel.PreferencePanel pPanel)
		{
			ShowPreferences(pPanel, this.ParentWindow);
		}

		public void ShowPreferences(DialogPreferencesViewModel.PreferencePanel pPanel, IWin32Window pParent, bool pSetDefaultAndClearInput = true)
		{
			// Callers can skip the input reset by passing false for pSetDefaultAndClearInput.
			if (pSetDefaultAndClearInput && !InputManager.SetDefaultInteractionAndClearInputFlags())
				return;

			var dialog = new DialogPreferencesViewModel(this.DMSManager);

			// The panel is chosen before ShowModal, which blocks until the dialog closes.
			dialog.SetActivePanel(pPanel);

			dialog.DialogService.ShowModal(dialog, pParent);

			DoDocumentPropertiesUpdate();
			RefreshDisplay();
		}

		public void SetUIBrightness(float pFactor)
		{
			// The factor is clamped to the range from DarkThemeValue to LightThemeValue before a
			// theme is picked.
			if (pFactor > PreferencePanelOptionsViewModel.LightThemeValue)
				pFactor = PreferencePanelOptionsViewModel.LightThemeValue;
			if (pFactor < PreferencePanelOptionsViewModel.DarkThemeValue)
				pFactor = PreferencePanelOptionsViewModel.DarkThemeValue;

			BBTheme.Theme = PreferencePanelOptionsViewModel.GetThemeForBrightness(pFactor);
		}

		public void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, KeyPressEventArgs e)
		{
			ProcessComboBoxNumberEntryKeyPress(pCurrentText, false, e);
		}

		public void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, bool pAllowNegative, KeyPressEventArgs e)
		{
			// Backspace (char 8) always passes through.
			if (e.KeyChar == (char)8) return; // backspace

			// Disallow a '-' unless pAllowNegative is true and it isn't already in the string
			if (pAllowNegative && e.KeyChar == '-')
			{
				if (!pCurrentText.Contains("-"))
					return;
			}

			// Disallow a decimal if it's already in the string
			string sDecimal = System.Windows.Forms.Application.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
			char cDecimal = '.';
			if (sDecimal.Length > 0)
			{
				cDecimal = sDecimal[0];
			}
			if (e.KeyChar == cDecimal && !pCurrentText.Contains(sDecimal))
				return;

			// Disallow anything that isn't a digit
			if (!Char.IsDigit(e.KeyChar))
			{
				// Returning without setting Handled lets the key through. Only this branch
				// suppresses it.
				e.Handled = true;
				return;
			}
		}

		#region Spaces dock

		/// <summary>Returns true if in all-spaces mode (CTRL toggled) and on Current space</summary>
		private bool CanEditSpaces()
		{
			return DockTabSpacesOld.CanEditSpaces;
		}
		private Space GetSelectedSpace(DockTabSpacesOld dtr)
		{
			return dtr?.SelectedSpace;
		}

		#endregion

		#region Properties

		public bool DrawCrosshairs { get { return APreferences.Keg.MouseCrosshairs; } }

		#region AIS Parts

		#region Properties

		/// <summary>
		/// Gets the main thread interaction invoker which ensures that any invoked action happens on the GUI thread.
		/// </summary>
		/// <value>
		/// The main thread interaction invoker.
		/// </value>
		public override IMainThreadInvoker GetInvoker()
		{
			// The invoker is created once and cached. A registered mock is used instead of a real
			// invoker, but only if it is registered before the first call.
			if (m_oInvoker == null)
			{
				// need to check if we are mocking
				if (_registeredMockInvoker != null)
				{
					m_oInvoker = _registeredMockInvoker;
				}
				else
				{
					m_oInvoker = new WinMainThreadInvoker(m_oRevuControl);
				}
			}
			return m_oInvoker;
		}

		/// <summary>
		/// Application level status message
		/// </summary>
		/// <value>The status text on the bottom of the Redline application</value>
		public override string StatusMessage
		{
			get { return m_oRevuControl.toolStripStatusLabelMessage.Text; }
			set { m_oRevuControl.toolStripStatusLabelMessage.Text = value; }
		}

		/// <summary>
		/// Returns the DocView of the current selected document window
		/// </summary>
		/// <value>The active document view.</value>
		public override DocumentContext ActiveDocumentContext
		{
			get
			{
				// Returns null until loading completes, so callers during startup get no context.
				if (!_isRedlineLoadComplete)
					return null;

				// Only PDF tabs provide a context. Package tabs and web tabs give null.
				if (ActiveWorkspaceControl.ActiveTabHeader is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl)
					return (ActiveWorkspaceControl.ActiveTabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext;
				return null;
			}
		}

		/// <summary>
		/// Returns the current selected document window.
		/// </summary>
		/// <value>The active document.</value>
		public override Document ActivePackage
		{
			get
			{
				if (ActiveWorkspaceControl.ActiveTabHeader is Mirilix.Windows.View.DocumentTab.PackageTab.PDFPackageTabHeaderControl)
					return (ActiveWorkspaceControl.ActiveTabHeader as Mirilix.Windows.View.DocumentTab.PackageTab.PDFPackageTabHeaderControl).Document;
				return null;
			}
		}

		/// <summary>
		/// Returns a collection of open documents.
		/// </summary>
		public override List<Document> GetDocuments()
		{
			// Keep a list of the documents we already added, as the document
			// may be open in both the left and right workspaces and we only
			// want it in the list once.
			List<Document> openDocs = new List<Document>();

			// Iterate over the open tabs first finding the active workspace
			// control.
			var activeControl = ActiveWorkspaceControl;
			// The active workspace is walked first, shown tabs before the rest, so its documents
			// lead the result. The Contains checks keep a document that is open in several tabs or
			// workspaces from appearing twice.
			if (null != activeControl)
			{
				// We'll first iterate over all the tabs that are to be shown in
				// the active workspace control.
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tab in activeControl.TabHeadersShowList)
				{
					if (tab is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl &&
						!openDocs.Contains((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).Document))
					{
						openDocs.Add((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext.Document);
					}
				}

				// We'll then iterate over all the tabs that are not to be
				// shown in the active workspace control.
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tab in activeControl.TabHeaders)
				{
					if (tab is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl &&
						!openDocs.Contains((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).Document))
					{
						openDocs.Add((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext.Document);
					}
				}
			}

			// Now we'll iterate over all the workspaces, repeating the above
			// steps, so we make sure we add any documents that are open in
			// any workspace.
			foreach (WorkspaceControl workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
			{
				// We'll first check the tabs that are to be shown in the
				// workspace.
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tab in workspaceControl.TabHeadersShowList)
				{
					if (tab is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl &&
						!openDocs.Contains((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).Document))
					{
						openDocs.Add((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext.Document);
					}
				}

				// Then we'll check the tabs that are not to be shown in the
				// workspace.
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tab in workspaceControl.TabHeaders)
				{
					if (tab is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl &&
						!openDocs.Contains((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).Document))
					{
						openDocs.Add((tab as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext.Document);
					}
				}
			}

			return openDocs;
		}

		public override List<DocumentContext> GetDocumentContexts(Document pDoc)
		{
			// One entry is added per matching tab, so a document open in two workspaces yields two
			// contexts.
			List<DocumentContext> docContexts = new List<DocumentContext>();

			foreach (WorkspaceControl workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
			{
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tabHeader in workspaceControl.TabHeaders)
				{
					if (tabHeader is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl &&
						(tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).Document == pDoc)
					{
						docContexts.Add((tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext);
					}
				}
			}

			return docContexts;
		}

		public override List<DocumentContext> GetInactiveDocumentContexts(Document pDoc)
		{
			List<DocumentContext> docContexts = new List<DocumentContext>();
			var activeControl = ActiveWorkspaceControl;

			foreach (WorkspaceControl workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
			{
				// The active workspace is skipped, so only contexts shown elsewhere are returned.
				if (workspaceControl != activeControl)
				{
					foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tabHeader in workspaceControl.TabHeaders)
					{
						if (tabHeader is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl &&
						   (tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).Document == pDoc)
						{
							docContexts.Add((tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext);
						}
					}
				}
			}

			return docContexts;
		}

		public override DocumentContext FindDocumentContext(Document pDocument)
		{
			// We search the active workspace control first because when searching for an
			// annotation to show, for example, that is the preferred and most common option.
			var workspaceControl = ActiveWorkspaceControl;

			if (workspaceControl != null)
			{
				// Search order is the active tab, then the other tabs of the active workspace,
				// then the other workspaces. The first match wins.
				var tabHeader = workspaceControl.ActiveTabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl;
				if (tabHeader != null && tabHeader.Document == pDocument)
				{
					return tabHeader.DocumentContext;
				}

				foreach (var th in workspaceControl.TabHeaders)
				{
					if (th is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl &&
						(th as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).Document == pDocument)
					{
						return (th as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).DocumentContext;
					}
				}
			}

			foreach (WorkspaceControl workspaceControl2 in m_oRevuControl.MainWorkspaceContainerControl)
			{
				if (workspaceControl2 != workspaceControl)
				{
					foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tabHeader in workspaceControl2.TabHeaders)
					{

						var tabHeader2 = tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl;
						if (tabHeader2 != null &&
							tabHeader2.Document == pDocument)
						{
							return tabHeader2.DocumentContext;
						}
					}
				}
			}

			// Returned when the document is not open in any PDF tab.
			return null;
		}

		/// <summary>
		/// Gets a collection of tab headers that correspond to specified document
		/// </summary>
		/// <param name="pDoc">The document.</param>
		/// <returns>Collection of tab headers that correspond to specified document</returns>
		public List<Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl> GetPDFTabHeaders(Document pDoc)
		{
			List<Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl> tabHeaders = new List<Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl>();

			foreach (WorkspaceControl workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
			{
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tabHeader in workspaceControl.TabHeaders)
				{
					Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl tabHeader2 = tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl;
					if (tabHeader2 != null &&
						tabHeader2.Document == pDoc)
					{
						tabHeaders.Add(tabHeader2);
					}
				}
			}

			return tabHeaders;
		}

		public void ResetProgress(DocumentContext pDocumentContext)
		{
			if (pDocumentContext != null)
			{
				(pDocumentContext.Tag as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).ResetProgress();
			}
		}

		public void SetProgress(DocumentContext pDocumentContext, ProgressModeEnu pProgressMode, int pProgress)
		{
			(pDocumentContext.Tag as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl).SetProgress(pProgressMode, pProgress);
		}

		/// <summary>
		/// Returns the DocView of the current selected document window
		/// </summary>
		/// <value>The active document view.</value>
		public override DocumentView ActiveDocumentView
		{
			get
			{
				return ActiveWorkspaceControl.DocumentView;
			}
		}

		public override IEnumerable<DocumentView> DocumentViews
		{
			get
			{
				return new DocumentViewEnumerator(m_oRevuControl.MainWorkspaceContainerControl);
			}
		}

		/// <summary>
		/// Activates the specified document view
		/// </summary>
		/// <param name="pDocumentView">The scroll view.</param>
		public override void DoActivate(DocumentView pDocumentView)
		{
			// Activates the first workspace whose view matches. Nothing happens when none matches.
			foreach (Mirilix.Windows.View.WorkspaceControl wc in m_oRevuControl.MainWorkspaceContainerControl)
			{
				if (wc.DocumentView == pDocumentView)
				{
					m_oRevuControl.MainWorkspaceContainerControl.DoActivate(wc);
					return;
				}
			}
		}

		public override void ActivateDocument(Document pDocument)
		{
			ActivateDocument(pDocument, true);
		}

		public override void ActivateDocument(Document pDocument, bool pFocus)
		{
			if (pDocument == null) return;

			foreach (Mirilix.Windows.View.WorkspaceControl workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
			{
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tabHeader in workspaceControl.TabHeaders)
				{
					if (tabHeader is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl)
					{
						var tabHeader2 = tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl;
						if (tabHeader2.Document != pDocument)
						{
							continue;
						}

						// SkipDocumentFocus is set before the tab is switched, so the switch does
						// not take keyboard focus.
						if (!pFocus)
							workspaceControl.SkipDocumentFocus = true;

						workspaceControl.ActiveTabHeader = tabHeader2;
						// Only the tab within its workspace changes here. The workspace itself is
						// not activated, unlike in ActivateDocumentContext.
						return;
					}
					else if (tabHeader is Mirilix.Windows.View.DocumentTab.PackageTab.PDFPackageTabHeaderControl)
					{
						var tabHeader2 = tabHeader as Mirilix.Windows.View.DocumentTab.PackageTab.PDFPackageTabHeaderControl;
						if (tabHeader2.Document == pDocument)
						{
							if (!pFocus)
								workspaceControl.SkipDocumentFocus = true;

							workspaceControl.ActiveTabHeader = tabHeader2;
							return;
						}
					}
				}
			}
		}

		public override void ActivateDocumentContext(DocumentContext pDocumentContext, bool pFocus)
		{
			if (pDocumentContext == null) return;

			foreach (WorkspaceControl workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
			{
				foreach (Mirilix.Windows.View.DocumentTab.AWorkspaceTabHeaderControl tabHeader in workspaceControl.TabHeaders)
				{
					if (tabHeader is Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl)
					{
						var tabHeader2 = tabHeader as Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl;
						if (tabHeader2.DocumentContext == pDocumentContext)
						{
							if (!pFocus)
								workspaceControl.SkipDocumentFocus = true;

							workspaceControl.ActiveTabHeader = tabHeader2;
							// The owning workspace is activated as well, so a context in an
							// inactive split becomes the active one.
							m_oRevuControl.MainWorkspaceContainerControl.DoActivate(workspaceControl);
							return;
						}
					}
				}
			}
		}

		public override void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse)
		{
			m_oRevuControl.DockContainer.AddDockTab(pDockTab, pDockSide, pFirst, pUncollapse);
		}

		/// <summary>
		/// Sets the document view back to the last entry in the history manager.
		/// </summary>
		public void PreviousView()
		{
			m_oRevuControl.MainWorkspaceContainerControl.Backward();
		}

		/// <summary>
		/// Sets the document view forwards to the next entry in the history manager.
		/// </summary>
		public void NextView()
		{
			m_oRevuControl.MainWorkspaceContainerControl.Forward();
		}

		/// <summary>
		/// Launches the URL either internally or externally based on the open preferences.
		/// </summary>
		/// <param name="pUrl">The URL to launch.</param>
		/// <param name="bNewWindow">True to launch new window, false to launch same or default window, null to use preferences.</param>
		/// <returns></returns>
		public bool LaunchURL(string pUrl, bool? bNewWindow, bool pResolveRelativePaths)
		{
			Document oDoc;
			// A URL that is already open as a document is only brought to the front, and only when
			// it is not already active and CTRL is not held. It reports success in every one of
			// these cases.
			if ((oDoc = Documents[pUrl]) != null)
			{
				if (oDoc != ActiveDocument && !InputManager.CTRLDown)
				{
					ActivateDocument(oDoc);
				}
				return true;
			}
			// An email address gets a "mailto:" prefix when it lacks one, then goes to the
			// external launch at the end of the method.
			if (WebUtil.IsEmail(pUrl))
			{
				if (!pUrl.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
				{
					StringBuilder oMailLink = new StringBuilder();
					oMailLink.Append("mailto:");
					oMailLink.Append(pUrl);

					pUrl = oMailLink.ToString();
				}
			}
			else if (APreferences.Keg.WebShowActionURIInTab)
			{
				ADMSConfig dmsConfig = null;
				bool match;
				var decodedUrl = WebUtil.BBUrlDecode(pUrl);
				if (DMSManager.GetSiteMatch(decodedUrl, out dmsConfig, out match) && dmsConfig != null)
				{
					var sharepointConfig = dmsConfig as DMSSharePointConfig;
					if (sharepointConfig != null)
					{
						// SharePoint items are handed to the document store manager in the
						// "SP:"-prefixed form.
						string SharePointUrl = "SP:" + decodedUrl;

						if (Mirilix.Windows.Web.Util.IsPDF(decodedUrl))
						{
							// Open the document
							DocumentOpenResultEnu openResults;
							DMSManager.Open(SharePointUrl, true, true, out openResults);
							// A SharePoint PDF that fails to open falls through to the generic PDF
							// and web-tab handling below.
							if (openResults == DocumentOpenResultEnu.Ok)
							{
								return true;
							}
						}
						else
						{
							try
							{
								// A last path segment with no dot is opened as a location. For
								// example, "/lib/folder/" trims to "lib/folder", the name is
								// "folder", and there is no dot. Any exception from parsing the
								// path is swallowed, and the URL falls through to the generic
								// handling.
								if (Path.GetFileName(decodedUrl.Trim('/')).IndexOf(".") == -1)
								{
									Open(SharePointUrl);
									return true;
								}
							}
							catch
							{ }
						}
					}
					else
					{
						var studioProjectConfig = dmsConfig as DMSStudioProjectConfig;
						if (studioProjectConfig != null)
						{
							// For studio project links, an extension check that ignores case
							// decides between the PDF open path and the non-PDF open path.
							if (Path.GetExtension(pUrl).ToLower() == ".pdf")
							{
								DocumentOpenResultEnu openResults;
								DMSManager.Open(pUrl, true, true, out openResults);
								if (openResults == DocumentOpenResultEnu.Ok)
								{
									return true;
								}
							}
							else
							{
								// Not a pdf - open without a progress bar.
								DMSManager.OpenNonPDF(pUrl);
								return true;
							}

							// A studio project PDF that fails to open returns false, with no
							// fallback to a web tab or the browser.
							return false;
						}
					}
				}

				if (Mirilix.Windows.Web.Util.IsPDF(pUrl))
				{
					Mirilix.Windows.Web.Util.DownloadPdf(pUrl, this.DMSManager);
				}
				else
				{
					// Holding CTRL passes false as the second argument of AddWebTab.
					ActiveWorkspaceControl.AddWebTab(pUrl, !InputManager.CTRLDown, WebTabControlFlagsEnum.All);

				}
				return true;
			}

			// Reached for email links and whenever in-tab viewing is off.
			return Win32Util.LaunchURLInNewWindow(pUrl);
		}

		public bool RedirectActionToURL
		{
			get { return false; }
		}

		public string ConfigurationPath
		{
			get { return m_oProfileManager.ProfilePath; }
		}

		public Mirilix.Windows.View.DocumentCanvas GetDocumentCanvasFromPoint(Point pScreenPoint)
		{
			return m_oRevuControl.MainWorkspaceContainerControl.GetDocumentCanvasFromPoint(pScreenPoint);
		}

		public bool SnapToContentOverride
		{
			get { return SnapToContentMeasure; }
		}

		public void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint)
		{
			m_oMenuManager.ShowContextMenu(pContextMenu, pPoint);
		}

		#endregion

		#region Methods

		public override ADockTabs RegisterDockTabs()
		{
			return new DockTabs();
		}

		public override AFeatures RegisterFeatures()
		{
			return new Features(this.FeatureManager, this, this._messageManager, DMSManager);
		}

		public void RefreshDocumentAndMetaTabs(Document pDoc, bool pClearSearchResults)
		{
			var activeContext = ActiveDocumentContext;
			// Only acts when pDoc is the document of the active context.
			if (activeContext == null || pDoc != activeContext.Document)
				return;

			if (pClearSearchResults && DockTabs.IsLoaded("Search"))
			{
				(DockTabs["Search"] as DockTabSearch2).ClearResults();
			}

			var dockTabProperties = (DockTabs["Properties"] as DockTabProperties);
			dockTabProperties.LoadFileProperties(activeContext.Document);
			dockTabProperties.LoadCustomColumns(activeContext.Document);

			if (DockTabs.IsLoaded("Signatures"))
				(DockTabs["Signatures"] as DockTabSignatures).RefreshDocument(activeContext.Document);

			var dockTabLinks = DockTabs["Hyperlinks"] as DockTabHyperlinks;
			if (dockTabLinks != null)
			{
				dockTabLinks.RebuildDestinations(activeContext);
				dockTabLinks.RebuildHyperlinks(activeContext);
			}

			LegendWizard.ReloadLegendCollection(pDoc);

			if (_acroformsManager != null)
			{
				DockTabAcroforms dockTabAcroforms = DockTabs["Acroforms"] as DockTabAcroforms;
				DocumentContext pDocContext = FindDocumentContext(pDoc);

				// The Acroforms tab is refreshed only when the document is open in some PDF tab.
				if (pDocContext != null)
				{
					dockTabAcroforms.RefreshDocument(pDocContext);
				}
			}
		}

		public bool ExecuteNamedAction(ActionNamed pNamedAction)
		{
			if (pNamedAction.Name == ActionNamed.ActionNamedEnu.DeletePages)
			{
				// The null-conditional passes null selected pages when there is no active context.
				DocumentDeletePages(this.ActiveDocumentContext?.GetSelectedPages());
				return true;
			}
			return false;
		}

		public bool CopyItem()
		{
			return m_oClipboardManager.CopyItem(false, true, false, false, false, false);
		}

		public void ProcessInteractionModeSwitch(string pLastInteraction, string pInteraction)
		{
			// Only annotation-adding interactions other than EllipseCutout prepare a temp
			// annotation.
			if (InputManager.CurrentInteraction is IAddAnnotation currentInteraction && currentInteraction.GetType() != typeof(Mirilix.Windows.View.Input.Add.EllipseCutout))
			{
				if (TempAnnotation != null)
					TempAnnotation = null; // <-------------------- This saves positional information, so we want to clear this!

				var toolChest = DockTabs["Tool Chest"] as DockTabToolChest;

				// In properties mode the selected tool's primary annotation is used. Otherwise the
				// stored default for the new interaction is used.
				if (toolChest.IsPropertiesMode)
				{
					var item = toolChest.SelectedItem;
					if (item != null)
						TempAnnotation = item.PrimaryAnnotation;
				}
				else
					TempAnnotation = m_oDefaultsManager.GetDefaultAnnotation(pInteraction);

				currentInteraction.BuildTempAnnotation();

				var documentContext = ActiveDocumentContext;
				if (documentContext != null)
				{
					var lastInteraction = InputManager.GetInteraction(pLastInteraction);

					// The current selection survives only a switch from EditField to AddField.
					// Every other switch clears the active annotation and the input annotation.
					if (lastInteraction == null || !(lastInteraction is EditField) || !(currentInteraction is AddField))
					{
						documentContext.ActiveAnnotation = null;
						InputManager.CurrentInputAnnotation = null;
					}
				}
			}
			else if (!InputManager.CurrentInteraction.SupportsTempAnnotations)
				TempAnnotations.Clear();
		}

		public void ProcessSelectAll()
		{
			if (InputManager.CurrentInteraction is IAddAnnotation)
			{
				InputManager.SetDefaultInteraction();
			}
		}

		public bool CanPinFeature(string pFeature)
		{
			return m_oToolbarManager != null && m_oToolbarManager.ContainsItem(pFeature);
		}

		public ToolStripDropDownMenu GetPinDropDown(string pFeature)
		{
			if (m_oToolbarManager != null)
				return m_oToolbarManager.GetPinDropDown(pFeature);

			return null;
		}

		private FormRedline MainWindow
		{
			get { return RevuControl.Parent as FormRedline; }
		}

		#endregion

		#endregion

		#endregion

		#region Unused?

		/// <summary>
		/// The user settings style or brightness
		/// </summary>
		public ITheme Theme
		{
			get { return BBTheme.Theme; }
			set
			{
				// Drawing and layout are suspended around the theme change so the window repaints
				// once. They are resumed in reverse order.
				User32.SuspendDrawing(MainWindow);
				MainWindow.SuspendLayout();

				BBTheme.Theme = value;

				MainWindow.ResumeLayout();
				User32.ResumeDrawing(MainWindow);
			}
		}

		public event EventHandler ViewModeChanged;

		/// <summary>
		/// If true all modification is disabled.
		/// </summary>
		public override bool IsInViewMode
		{
			get { return DocSecurityFlags.IsInViewMode; }
		}

		public override async Task Login(bool pCanShowDisconnectedWarning)
		{
			await NamedUserTokenCache.InteractiveLogin(Thread.CurrentThread, pCanShowDisconnectedWarning);
			UpdateActiveUserData();
			// View mode is on when the preference is Enabled, or when it is Default and the
			// markup-mode entitlement is missing.
			SetInViewMode(this.Preference.ViewModePreference == ViewModeSettingsEnu.Enabled || (this.Preference.ViewModePreference == ViewModeSettingsEnu.Default && !this.EntitlementService.IsFeatureEnabled("Application.MarkupMode")), false);
			Configuration.AACore.Google.GoogleManager.LoadContactNames(pCanShowDisconnectedWarning);
		}

		public override async Task LoginRefresh(bool pCanShowDisconnectedWarning)
		{
			await NamedUserTokenCache.LoginRefresh(pCanShowDisconnectedWarning);
			UpdateActiveUserData();
			// If we don't have authorization on a refresh switch to view mode.
			if (!EntitlementService.IsFeatureEnabled("Application.MarkupMode"))
			{
				// A refresh can only turn view mode on, never off.
				SetInViewMode(true, false);
			}
		}

		public override async Task<bool> Logout()
		{
			var loggedOut = await NamedUserTokenCache.Logout();
			if (loggedOut)
			{
				(this.RevuControl.Parent as FormRedline)?.UpdateActiveUser(null);
			}
			return loggedOut;
		}

		private async Task<bool> NamedUserTokenCache_OnLogOut()
		{
			var studioViewModel = StudioManager.Instance?.StudioViewModel;
			if (studioViewModel != null && studioViewModel.IsLoggedIn)
			{
				await studioViewModel.LogoutCommand.ExecuteAsync();
			}

			// True whenever the studio is not logged in afterwards, including when there is no
			// studio view model.
			var authenticationFailed = studioViewModel?.IsLoggedIn != true;

			return authenticationFailed;
		}

		#endregion
	}
}
