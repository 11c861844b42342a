/*
 * Acts as the Windows host for the shared Redline framework, answering its questions about open
 * documents and running its menu, dialog, URL and main-thread requests. Most lookups walk the
 * workspace controls in m_oRevuControl.MainWorkspaceContainerControl and their tab headers,
 * treating PDF tab headers as the link between a Document and its DocumentContext. Dialog entry
 * points first ask InputManager to return to the default interaction, show a modal view model,
 * then refresh structure and display. Calls that must run on the UI thread go through one invoker
 * that GetInvoker creates lazily and keeps. ActiveDocumentContext gives null until
 * IsRedlineLoadComplete is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Input;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.Core.XFA;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using static DradeZa.Documents;
using DradeZa.Forms;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.AcroForms;
using Mirilix.Windows.Acroforms.Tabs;
using Mirilix.Windows.Dialogs.AcroForms.eXtreme;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.PackageTab;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.Web;
using ContextMenuEnu = Mirilix.Framework.ContextMenuEnu;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.User;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using IUserSettings = Mirilix.Types.Core.Interfaces.IUserSettings;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;
using DockTabSpacesOld = Mirilix.Framework.Tabs.DockTabSpaces;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;
    using Features = Mirilix.Windows.User.Features;

    public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory, IRefreshView
    {
        #region API and Plugins (Restricted)
        /// <summary>
        /// Deletes the given page indexes from the document's page tree and returns false only when
        /// the request is refused before any deletion. Pages that could not be removed are reported
        /// through pPagesWithErrors rather than through the return value.
        /// </summary>
        public bool DeletePages(Document pDoc, List<int> pages, out List<int> pPagesWithErrors, bool pAllowAllPages = false, bool temporaryDelete = false, bool pDeleteLabels = false, Action<double> pProgressEvent = null)
        {
            // The out list must be assigned before the early return, so callers always get a list,
            // even on refusal.
            pPagesWithErrors = new List<int>();
            // Refuses to empty the document unless asked: with a 5-page document and a list of 5
            // indexes, Count 5 >= 5 and pAllowAllPages false, so nothing is deleted. The check
            // counts list entries, not distinct pages.
            if (pDoc == null || pages == null || (pages.Count >= pDoc.DocCatalog.Pages.Count && !pAllowAllPages))
                return false;

            // Returns true even when some pages fail; the caller has to inspect pPagesWithErrors
            // for those.
            pDoc.DocCatalog.Pages.Delete(pages, temporaryDelete, out pPagesWithErrors, pAllowAllPages, false, pDeleteLabels, pProgressEvent);
            return true;
        }

        /// <summary>
        /// Clears every field of the active document's form. A document without a form, or no
        /// active document, is a silent no-op.
        /// </summary>
        public void ResetForm()
        {
            Document pdf = ActiveDocument;
            AcroForm acroForm = pdf?.DocCatalog.AcroForm;
            if (acroForm == null)
                return;

            try
            {
                // The reset runs inside a transaction labelled with the reset-form string, so all
                // field changes are grouped under that one label.
                pdf.TransactionStart(CoreLoc.Translated.StrResetForm);
                acroForm.ResetAll();
            }
            finally
            {
                // Closing the transaction in finally keeps it balanced even if ResetAll throws;
                // the exception then skips the refresh below.
                pdf.TransactionEnd();
            }

            // The view is redrawn only after a reset that did not throw.
            DoViewRefresh(pdf);
        }
        #endregion API and Plugins (Restricted)

        #region Menu Implementation
        public void GoToPage()
        {
            // A modal dialog owned by ParentWindow; the method returns once it is closed.
            DialogGoToPage oDialog = new DialogGoToPage();
            oDialog.ShowDialog(ParentWindow);
        }

        /// <summary>
        /// Answers a document's password request. Documents that do not ask for a prompt load
        /// without one; otherwise the user gets up to three tries before the load is cancelled.
        /// </summary>
        public void DocumentsOnPromptPassword(Document pDocument, PromptPasswordEventArgs e)
        {
            if (!pDocument.PromptForPassword)
            {
                e.CancelLoad = false;
                return;
            }

            // The prompt is a WinForms dialog, so when called off the UI thread the method
            // re-enters itself through the invoker with the same document and event args.
            IMainThreadInvoker oInvoker = GetInvoker();
            if (oInvoker.InvokeRequired)
                oInvoker.Invoke(new HandlerDocumentPassword(DocumentsOnPromptPassword), pDocument, e);
            else
            {
                DialogInputBoxWinForms oDialog = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword);
                oDialog.Statement = Path.GetFileName(pDocument.FileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword;
                oDialog.Prompt = CoreLoc.Translated.StrPassword + CoreLoc.Regional.StrColon;
                oDialog.UseSystemPasswordChar = true;
                oDialog.Image = DialogWinForms.DialogBoxImageEnu.Secured;
                // Trace: wrong passwords at i = 0 and i = 1 only show the error; a wrong one at i
                // = 2 also sets CancelLoad, and the loop then ends. Pressing Cancel on any try
                // stops at once.
                for (int i = 0; i < 3; ++i)
                {
                    if (oDialog.ShowDialog(ParentWindow) == DialogResult.OK)
                    {
                        // Authenticate checks the typed value against the document before it is
                        // handed back through the event args.
                        if (!pDocument.Authenticate(oDialog.Value))
                        {
                            // Selecting the text means the next typed password replaces the wrong
                            // one instead of being appended to it.
                            oDialog.SelectAll();
                            DoErrorMessage(CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                            if (i == 2)
                                e.CancelLoad = true;
                        }
                        else
                        {
                            e.CancelLoad = false;
                            // The accepted password is passed back in the event args so the loader
                            // can use it.
                            e.Password = oDialog.Value;
                            break;
                        }
                    }
                    else
                    {
                        e.CancelLoad = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// True only while a handler is attached to the change-security event; the Do method below
        /// checks this before raising it.
        /// </summary>
        internal bool CanDoDocumentChangeSecuritys()
        {
            return OnDocumentChangeSecurity != null;
        }
        internal bool CanDoDocumentChangeProtections()
        {
            return OnDocumentChangeProtection != null;
        }
        /// <summary>
        /// With no prompt handler attached the answer is false, so callers treat a missing handler
        /// as a refusal.
        /// </summary>
        internal bool DoPromptDocumentChangeSecurity(Document pDocument)
        {
            return OnPropmtDocumentChangeSecurity != null ? OnPropmtDocumentChangeSecurity(pDocument) : false;
        }
        /// <summary>
        /// Raises the change-security event with false, and only when someone listens, so it never
        /// throws for a missing handler.
        /// </summary>
        internal void DoDocumentChangeSecurity()
        {
            if (CanDoDocumentChangeSecuritys())
                OnDocumentChangeSecurity(false);
        }

        /// <summary>
        /// Mirrors the security prompt: false when nothing is subscribed.
        /// </summary>
        internal bool DoPromptDocumentChangeProtection(Document pDocument)
        {
            return OnPropmtDocumentChangeProtection != null  ? OnPropmtDocumentChangeProtection(pDocument) : false;
        }
        /// <summary>
        /// Raises the change-protection event with false only when a handler exists.
        /// </summary>
        internal void DoDocumentChangeProtection()
        {
            if (CanDoDocumentChangeProtections())
                OnDocumentChangeProtection(false);
        }

        /// <summary>
        /// Opens the document properties dialog on the requested tab for the active document.
        /// </summary>
        public void ShowDocumentProperties(DialogDocumentPropertiesViewModel.DialogDocumentPropertiesTab pTab)
        {
            // If the input manager cannot drop back to the default interaction, the dialog is not
            // shown at all.
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            try
            {
                DialogDocumentPropertiesViewModel oViewModel = new DialogDocumentPropertiesViewModel(ActiveDocument, pTab);
                oViewModel.DialogService.ShowModal(oViewModel);

                // The structure notice and redraw run after the modal dialog closes, so edits made
                // in it show at once.
                DoDocumentStructureChanged();
                RefreshDisplay();
            }
            catch (Exception e)
            {
                // Any failure is reported silently; the structure notice and redraw are then
                // skipped.
                PDFUtil.Report.ErrSilent(e);
            }
        }

        /// <summary>
        /// Drops both the active and the focused annotation of the active context; without an
        /// active context nothing changes.
        /// </summary>
        public void ResetActiveAnnotation()
        {
            DocumentContext context = ActiveDocumentContext;
            if (context != null)
            {
                context.ActiveAnnotation = null;
                context.ClearFocusedAnnotation();
            }
        }

        /// <summary>
        /// Regenerates every currently active annotation of the active canvas, but only when the
        /// security flags allow commenting.
        /// </summary>
        public void RebuildAnnotations(DradeZa.Security.DocSecurityFlags pDocSecurtiyFlags)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
                return;

            // An empty selection skips the batch entirely, which also keeps the index [0] below in
            // range.
            List<Annotation> lstListActiveAnnotations = oDocumentContext.ActiveAnnotations;
            if (lstListActiveAnnotations.Count > 0 && pDocSecurtiyFlags.CanComment)
            {
                try
                {
                    // The batch is keyed on the first annotation's document and is closed on that
                    // same document in finally, so Begin and End stay paired even if a rebuild
                    // throws.
                    BatchAnnotationManager.Begin(lstListActiveAnnotations[0].Document, CoreLoc.Translated.StrRebuildMarkups);
                    foreach (Annotation annotation in lstListActiveAnnotations)
                    {
                        // Each annotation is put into edit state before Rebuild, in that order.
                        annotation.Edit();
                        annotation.Rebuild();
                    }
                }
                finally
                {
                    BatchAnnotationManager.End(lstListActiveAnnotations[0].Document);
                }
            }
        }

        /// <summary>
        /// Returns the deepest focused control under the main window, the window itself when no
        /// child holds focus, or null when ParentWindow is not a WinForms Control.
        /// </summary>
        public Control GetFocusedControl()
        {
            Control parent = ParentWindow as Control;
            if (parent != null)
            {
                Control ctrl = GetFocusedHelper(parent);
                if (ctrl == null)
                    return parent;

                return ctrl;
            }
            
            return null;
        }

        /// <summary>
        /// Walks down the chain of ContainsFocus children. Example: Form &gt; Panel (contains
        /// focus) &gt; TextBox (focused): the form is not focused, the panel contains focus so the
        /// search recurses into it, and the text box is returned.
        /// </summary>
        private Control GetFocusedHelper(Control pControl)
        {
            if (pControl.Focused)
            {
                return pControl;
            }
            else
            {
                foreach (Control child in pControl.Controls)
                {
                    if (child.Focused)
                    {
                        return child;
                    }
                    else if (child.ContainsFocus)
                    {
                        // Only the first child that contains focus is followed; its result, even
                        // null, is returned without looking at later siblings.
                        return GetFocusedHelper(child);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Opens preferences on the default panel, then refreshes structure, display, the active
        /// document and every visible document, since preference changes may affect any of them.
        /// </summary>
        public void ShowPreferences()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            DialogPreferencesViewModel oViewModel = new DialogPreferencesViewModel(DMSManager);

            oViewModel.DialogService.ShowModal(oViewModel);

            DoDocumentStructureChanged();
            RefreshDisplay();
            RefreshDocument();
            RefreshVisibleDocuments();
        }

        public void ShowPreferences(DialogPreferencesViewModel.PreferencePanel pPanel)
        {
            // Uses the main window as the dialog owner and keeps the input reset.
            ShowPreferences(pPanel, ParentWindow);
        }

        /// <summary>
        /// Callers that already manage input state can pass false to skip the interaction reset and
        /// open the dialog regardless.
        /// </summary>
        public void ShowPreferences(DialogPreferencesViewModel.PreferencePanel pPanel, IWin32Window pParent, bool pSetDefaultAndClearInput = true)
        {
            if (pSetDefaultAndClearInput && !InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            DialogPreferencesViewModel oViewModel = new DialogPreferencesViewModel(DMSManager);

            // The panel is chosen before the modal call, so the dialog opens on it.
            oViewModel.SetActivePanel(pPanel);
            oViewModel.DialogService.ShowModal(oViewModel, pParent);


            DoDocumentStructureChanged();
            RefreshDisplay();
            RefreshDocument();
            RefreshVisibleDocuments();
        }

        /// <summary>
        /// Refreshes the document shown in each workspace's active PDF tab; other tabs and non-PDF
        /// tabs are skipped.
        /// </summary>
        public void RefreshVisibleDocuments()
        {
            // A set, so a document shown in two workspaces at once is refreshed only once.
            HashSet<DradeZa.Document> visibleDocuments = new HashSet<DradeZa.Document>();
            foreach (WorkspaceControl workspaceControl in Revu.Application.MainWorkspaceContainerControl)
            {
                PDFTabHeaderControl tabHeader = workspaceControl.ActiveTabHeader as PDFTabHeaderControl;
                if (tabHeader != null && !visibleDocuments.Contains(tabHeader.Document))
                {
                    visibleDocuments.Add(tabHeader.Document);
                }
            }
            foreach (DradeZa.Document document in visibleDocuments)
            {
                // Passes false, so search results are not cleared by this refresh.
                this.RefreshDocument(document, false);
            }
        }

        /// <summary>
        /// Clamps the factor into the range DarkThemeValue to LightThemeValue before mapping it to
        /// a theme; a value above the light value becomes the light value, one below the dark value
        /// becomes the dark value.
        /// </summary>
        public void SetUIBrightness(float pFactor)
        {
            if (pFactor > PreferencePanelOptionsViewModel.LightThemeValue)
                pFactor = PreferencePanelOptionsViewModel.LightThemeValue;
            if (pFactor < PreferencePanelOptionsViewModel.DarkThemeValue)
                pFactor = PreferencePanelOptionsViewModel.DarkThemeValue;

            BBTheme.Theme = PreferencePanelOptionsViewModel.GetThemeForBrightness(pFactor);
        }

        /// <summary>
        /// Filters key presses for a numeric combo box with negatives disallowed.
        /// </summary>
        public void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, KeyPressEventArgs e)
        {
            ProcessComboBoxNumberEntryKeyPress(pCurrentText, false, e);
        }
        /// <summary>
        /// Lets through digits, backspace, one minus sign when allowed, and one decimal separator;
        /// every other key is marked handled so the control ignores it.
        /// </summary>
        public void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, bool pAllowNegative, KeyPressEventArgs e)
        {
            // Character 8 is backspace, which must always reach the control for editing.
            if (e.KeyChar == (char)8)
                return;

            if (pAllowNegative)
            {
                // A minus is accepted only while the text holds none; its position in the text is
                // not checked.
                if (e.KeyChar == '-' && !pCurrentText.Contains("-"))
                    return;
            }

            System.Globalization.NumberFormatInfo info = System.Windows.Forms.Application.CurrentCulture.NumberFormat;
            // The separator comes from the current culture's currency format, and only its first
            // character is compared with the key.
            string strDecimalSeparator = info.CurrencyDecimalSeparator;
            char chrDecimalSeparator = '.';
            if (strDecimalSeparator.Length > 0)
                chrDecimalSeparator = strDecimalSeparator[0];
            // Example with '.' as separator: text "12" accepts '.', while text "12.5" already
            // contains it, so the second '.' falls through and is suppressed.
            if (e.KeyChar == chrDecimalSeparator && !pCurrentText.Contains(strDecimalSeparator))
                return;

            if (!Char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Reads a static flag of the Spaces dock tab type, so the answer is the same for every tab
        /// instance.
        /// </summary>
        private bool CanEditSpaces()
        {
            return DockTabSpacesOld.CanEditSpaces;
        }
        /// <summary>
        /// Null-tolerant: no tab yields no selected space.
        /// </summary>
        private Space GetSelectedSpace(DockTabSpacesOld dtr)
        {
            return dtr != null ? dtr.SelectedSpace : null;
        }
        
        /// <summary>
        /// Read from preferences on every access, so a preference change takes effect without a
        /// cached copy.
        /// </summary>
        public bool DrawCrosshairs => APreferences.Keg.MouseCrosshairs;

        #endregion Menu Implementation

        #region Revu Specific Methods
        /// <summary>
        /// Static and shared by all instances; it is only consulted when an instance first builds
        /// its invoker.
        /// </summary>
        private static IMainThreadInvoker _registeredMockInvoker;

        /// <summary>
        /// Creates the invoker once per instance and reuses it. A registered invoker wins over the
        /// WinForms one, but only if it is registered before the first call; afterwards the cached
        /// one is kept.
        /// </summary>
        public override IMainThreadInvoker GetInvoker()
        {
            if (m_oInvoker == null)
            {
                if(_registeredMockInvoker != null)
                      m_oInvoker = _registeredMockInvoker;
                else
                {
                    m_oInvoker = new WinMainThreadInvoker(m_oRevuControl);
                }
            }

            return m_oInvoker;
        }

        /// <summary>
        /// Reads and writes the status bar label directly, with no thread marshalling.
        /// </summary>
        public override string StatusMessage 
        {
            get { return m_oRevuControl.toolStripStatusLabelMessage.Text; }
            set { m_oRevuControl.toolStripStatusLabelMessage.Text = value; }
        }

        /// <summary>
        /// Null while loading has not finished, and null when the active workspace shows any tab
        /// other than a PDF tab.
        /// </summary>
        public override DocumentContext ActiveDocumentContext 
        {
            get 
            {
                if (!IsRedlineLoadComplete)
                    return null;

                PDFTabHeaderControl pdfTabHeaderControl = ActiveWorkspaceControl.ActiveTabHeader as PDFTabHeaderControl;
                if (pdfTabHeaderControl != null)
                    return pdfTabHeaderControl.DocumentContext;

                return null;
            }
        }

        /// <summary>
        /// The package document of the active tab, or null when that tab is not a package tab;
        /// unlike the context property it does not check load state.
        /// </summary>
        public override Document ActivePackage
        {
            get
            {
                PDFPackageTabHeaderControl packageTabHeaderControl = ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
                if (packageTabHeaderControl != null)
                    return packageTabHeaderControl.Document;

                return null;
            }
        }
        
        /// <summary>
        /// Gathers each distinct PDF document in tabs: first the active workspace's shown list,
        /// then its full tab list, then every workspace in the container. The Contains checks drop
        /// repeats, so the active workspace's documents come first and appear once.
        /// </summary>
        public override List<Document> GetDocuments()
        {
            var docs = new List<Document>();
            var workspace = ActiveWorkspaceControl;
            if (workspace != null)
            {
                foreach (AWorkspaceTabHeaderControl item in workspace.TabHeadersShowList)
                {
                    if (item is PDFTabHeaderControl && !docs.Contains((item as PDFTabHeaderControl).Document))
                    {
                        docs.Add((item as PDFTabHeaderControl).DocumentContext.Document);
                    }
                }

                foreach (AWorkspaceTabHeaderControl item in workspace.TabHeaders)
                {
                    if (item is PDFTabHeaderControl && !docs.Contains((item as PDFTabHeaderControl).Document))
                    {
                        docs.Add((item as PDFTabHeaderControl).DocumentContext.Document);
                    }
                }
            }

            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                foreach (AWorkspaceTabHeaderControl item in control.TabHeadersShowList)
                {
                    if (item is PDFTabHeaderControl && !docs.Contains((item as PDFTabHeaderControl).Document))
                    {
                        docs.Add((item as PDFTabHeaderControl).DocumentContext.Document);
                    }
                }

                foreach (AWorkspaceTabHeaderControl item in control.TabHeaders)
                {
                    if (item is PDFTabHeaderControl && !docs.Contains((item as PDFTabHeaderControl).Document))
                    {
                        docs.Add((item as PDFTabHeaderControl).DocumentContext.Document);
                    }
                }
            }

            return docs;
        }

        /// <summary>
        /// One context per PDF tab showing the document, across all workspaces in container order;
        /// a document open in two tabs yields two contexts.
        /// </summary>
        public override List<DocumentContext> GetDocumentContexts(Document pDoc)
        {
            List<DocumentContext> lstDocumentContexts = new List<DocumentContext>();

            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                foreach (AWorkspaceTabHeaderControl item in control.TabHeaders)
                {
                    if (item is PDFTabHeaderControl && (item as PDFTabHeaderControl).Document == pDoc)
                    {
                        lstDocumentContexts.Add((item as PDFTabHeaderControl).DocumentContext);
                    }
                }
            }

            return lstDocumentContexts;
        }

        /// <summary>
        /// Same as GetDocumentContexts but skips every tab in the active workspace.
        /// </summary>
        public override List<DocumentContext> GetInactiveDocumentContexts(Document pDoc)
        {
            List<DocumentContext> docContexts = new List<DocumentContext>();

            WorkspaceControl activeWorkspace = ActiveWorkspaceControl;

            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                if (control != ActiveWorkspaceControl)
                {
                    foreach (AWorkspaceTabHeaderControl item in control.TabHeaders)
                    {
                        if (item is PDFTabHeaderControl && (item as PDFTabHeaderControl).Document == pDoc)
                        {
                            docContexts.Add((item as PDFTabHeaderControl).DocumentContext);
                        }
                    }
                }
            }

            return docContexts;
        }

        /// <summary>
        /// Search order: the active workspace's active tab, then its other tabs, then the tabs of
        /// every other workspace. The first match wins; null when no tab shows the document.
        /// </summary>
        public override DocumentContext FindDocumentContext(Document pDocument)
        {
            WorkspaceControl active = ActiveWorkspaceControl;
            if (active != null)
            {
                PDFTabHeaderControl activeTabHeader = active.ActiveTabHeader as PDFTabHeaderControl;
                if (activeTabHeader != null && activeTabHeader.Document == pDocument)
                {
                    return activeTabHeader.DocumentContext;
                }

                foreach (AWorkspaceTabHeaderControl tabHeader in active.TabHeaders)
                {
                    if (tabHeader is PDFTabHeaderControl && (tabHeader as PDFTabHeaderControl).Document == pDocument)
                    {
                        return (tabHeader as PDFTabHeaderControl).DocumentContext;
                    }
                }

            }

            // Still runs when there is no active workspace; then active is null and no workspace
            // is skipped.
            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                if (control != active)
                {
                    foreach (AWorkspaceTabHeaderControl item in control.TabHeaders)
                    {
                        PDFTabHeaderControl tabHeader = item as PDFTabHeaderControl;
                        if (tabHeader != null && tabHeader.Document == pDocument)
                        {
                            return tabHeader.DocumentContext;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every PDF tab header, in any workspace, that shows the document.
        /// </summary>
        public List<PDFTabHeaderControl> GetPDFTabHeaders(Document pDoc)
        {
            List<PDFTabHeaderControl> lstPDFTabHeader = new List<PDFTabHeaderControl>();

            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                foreach (AWorkspaceTabHeaderControl head in control.TabHeaders)
                {
                    PDFTabHeaderControl tabHeader = head as PDFTabHeaderControl;
                    if (tabHeader != null && tabHeader.Document == pDoc)
                    {
                        lstPDFTabHeader.Add(tabHeader);
                    }
                }
            }
            return lstPDFTabHeader;
        }

        /// <summary>
        /// The document's tabs show its title again and repaint, as after a change of its check-out state.
        /// </summary>
        public void UpdateTabs(Document pDocument)
        {
            foreach (PDFTabHeaderControl tabHeader in GetPDFTabHeaders(pDocument))
            {
                // Passes the document's current dirty state together with true, then repaints each
                // tab.
                tabHeader.ProcessOnDocDirty(pDocument.IsDirty, true);
                tabHeader.Refresh();
            }
        }

        /// <summary>
        /// A null context is ignored; the context's Tag is expected to hold its PDF tab header,
        /// which owns the progress display.
        /// </summary>
        public void ResetProgress(DocumentContext pDocumentContext)
        {
            if (pDocumentContext != null)
            {
                (pDocumentContext.Tag as PDFTabHeaderControl).ResetProgress();
            }
        }

        /// <summary>
        /// Forwards mode and value to the tab header stored in the context's Tag.
        /// </summary>
        public void SetProgress(DocumentContext pDocumentContext, ProgressModeEnu pProgressMode, int pProgress)
        {
            (pDocumentContext.Tag as PDFTabHeaderControl).SetProgress(pProgressMode, pProgress);
        }

        public override DocumentView ActiveDocumentView
        {
            get
            {
                // The view of the active workspace control.
                return ActiveWorkspaceControl.DocumentView;
            }
        }

        public override IEnumerable<DocumentView> DocumentViews
        {
            get
            {
                // A new enumerator per access, so each access starts a fresh pass over the
                // workspaces.
                return new DocumentViewEnumerator(m_oRevuControl.MainWorkspaceContainerControl);
            }
        }

        /// <summary>
        /// Adapts the container's untyped enumeration into a sequence of DocumentView, one per
        /// WorkspaceControl. It is its own enumerator: GetEnumerator returns the same instance, so
        /// a pass continues from the current position unless Reset is called.
        /// </summary>
        private class DocumentViewEnumerator : IEnumerable<DocumentView>, IEnumerator<DocumentView>
        {
            IEnumerator m_oEnumerator = null;

            public DocumentViewEnumerator(IEnumerable pMainWorkspaceContainer)
            {
                m_oEnumerator = pMainWorkspaceContainer.GetEnumerator();
            }

            public IEnumerator<DocumentView> GetEnumerator()
            {
                return this;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2301:EmbeddableTypesInContainersRule", MessageId = "Mirilix.Windows.View.WorkspaceControl.DocumentView", Justification = "DocumentView implements IDisposable.")]
            DocumentView IEnumerator<DocumentView>.Current
            {
                get { return ((WorkspaceControl)m_oEnumerator.Current).DocumentView; }
            }

            /// <summary>
            /// Skips container items that are not WorkspaceControl, so the casts in Current only
            /// see workspace controls.
            /// </summary>
            bool System.Collections.IEnumerator.MoveNext()
            {
                while (m_oEnumerator.MoveNext())
                {
                    if (m_oEnumerator.Current is WorkspaceControl)
                        return true;
                }

                return false;
            }

            void System.Collections.IEnumerator.Reset()
            {
                m_oEnumerator.Reset();
            }
            
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2301:EmbeddableTypesInContainersRule", MessageId = "Mirilix.Windows.View.WorkspaceControl.DocumentView", Justification = "DocumentView implements IDisposable.")]
            object IEnumerator.Current
            {
                get { return ((WorkspaceControl)m_oEnumerator.Current).DocumentView; }
            }

            #region IDisposable Members
            /// <summary>
            /// Nothing to release; the wrapped enumerator is not disposed here.
            /// </summary>
            public void Dispose()
            {
            }
            #endregion
        }


        /// <summary>
        /// Activates the workspace that owns the view; if no workspace owns it nothing happens.
        /// </summary>
        public override void DoActivate(DocumentView pDocumentView)
        {
            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                if (control.DocumentView == pDocumentView)
                {
                    m_oRevuControl.MainWorkspaceContainerControl.DoActivate(control);
                    return;
                }
            }
        }

        public override void ActivateDocument(Document pDocument)
        {
            // Activating normally also gives the document focus.
            ActivateDocument(pDocument, true);
        }

        /// <summary>
        /// Switches the first tab, in container order, that shows the document, whether a PDF tab
        /// or a package tab. It changes the tab inside its workspace but does not activate the
        /// workspace itself.
        /// </summary>
        public override void ActivateDocument(Document pDocument, bool pFocus)
        {
            if (pDocument == null)
                return;

            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                foreach (AWorkspaceTabHeaderControl head in control.TabHeaders)
                {
                    if (head is PDFTabHeaderControl)
                    {
                        PDFTabHeaderControl oPDFTabHeader = head as PDFTabHeaderControl;
                        if (oPDFTabHeader.Document != pDocument)
                            continue;

                        // The skip flag is set before ActiveTabHeader changes, so it is already in
                        // place when the tab switch runs.
                        if (!pFocus)
                            control.SkipDocumentFocus = true;

                        control.ActiveTabHeader = oPDFTabHeader;

                        return;
                    }
                    else if (head is PDFPackageTabHeaderControl)
                    {
                        PDFPackageTabHeaderControl oPDFPackageTabHeader = head as PDFPackageTabHeaderControl;
                        if (oPDFPackageTabHeader.Document == pDocument)
                        {
                            if (!pFocus)
                                control.SkipDocumentFocus = true;

                            control.ActiveTabHeader = oPDFPackageTabHeader;

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the exact context rather than the document, so one of several tabs on the same
        /// document can be chosen; it also activates the owning workspace.
        /// </summary>
        public override void ActivateDocumentContext(DocumentContext pDocumentContext, bool pFocus)
        {
            if (pDocumentContext == null)
                return;

            foreach (WorkspaceControl control in m_oRevuControl.MainWorkspaceContainerControl)
            {
                foreach (AWorkspaceTabHeaderControl head in control.TabHeaders)
                {
                    if (head is PDFTabHeaderControl)
                    {
                        PDFTabHeaderControl oPDFTabHeader = head as PDFTabHeaderControl;
                        if (oPDFTabHeader.DocumentContext == pDocumentContext)
                        {
                            if (!pFocus)
                                control.SkipDocumentFocus = true;

                            control.ActiveTabHeader = oPDFTabHeader;
                            // Unlike ActivateDocument, the workspace container is told to activate
                            // this workspace as well.
                            m_oRevuControl.MainWorkspaceContainerControl.DoActivate(control);
                            return;
                        }
                    }
                }
            }
        }

        public override void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse)
        {
            // Forwards to the dock container, which decides the tab's placement.
            m_oRevuControl.DockContainer.AddDockTab(pDockTab, pDockSide, pFirst, pUncollapse);
        }

        public void PreviousView()
        {
            // Steps back in the workspace container's view history.
            m_oRevuControl.MainWorkspaceContainerControl.Backward();
        }

        public void NextView()
        {
            // Steps forward in the same history.
            m_oRevuControl.MainWorkspaceContainerControl.Forward();
        }

        /// <summary>
        /// Routes a link. An already open document is activated; with the web-tab preference on,
        /// non-email links go to a DMS site match, then a PDF download or a web tab; otherwise the
        /// link goes to the system launcher, with bare emails given a mailto prefix.
        /// </summary>
        public bool LaunchURL(string pUrl, bool? bNewWindow, bool pResolveRelativePaths)
        {
            // A hit returns true at once; holding Ctrl or the document already being active leaves
            // the tabs unchanged.
            Document found = Documents[pUrl];
            if (found != null)
            {
                if (found != ActiveDocument && !InputManager.CTRLDown)
                {
                    ActivateDocument(found);
                }
                return true;
            }

            bool bIsEmail = Mirilix.Core.Utilities.WebUtil.IsEmail(pUrl);
            
            // We want to open a WebTab in Revu to most URLs
            if (APreferences.Keg.WebShowActionURIInTab && !bIsEmail)
            {
                ADMSConfig dmsConfig;
                bool bHasCredentials;
                // The decoded link is used for the DMS site match and for the SharePoint paths
                // built below.
                string strLinkURL = Mirilix.Core.Utilities.WebUtil.BBUrlDecode(pUrl, true);
                if (DMSManager.GetSiteMatch(strLinkURL, out dmsConfig, out bHasCredentials, false) && dmsConfig != null)
                {
                    if (dmsConfig is DMSSharePointConfig)
                    {
                        // SharePoint links are opened through the DMS manager with an "SP:" prefix
                        // on the decoded URL.
                        string strDMSPath = "SP:" + strLinkURL;

                        if (Web.Util.IsPDF(strLinkURL))
                        {
                            DradeZa.Documents.DocumentOpenResultEnu openResult;
                            ((IWinDMSManager)DMSManager).Open(strDMSPath, true, true, out openResult, null /* documents */, false, true);
                            
                            // A failed SharePoint PDF open is not final: control falls through to
                            // the generic PDF download below.
                            if(openResult == DradeZa.Documents.DocumentOpenResultEnu.Success)
                                return true;
                        }
                        else
                        {
                           
                            try
                            {
                                // A last segment with no dot is treated as a folder: "/Reports/"
                                // trims to "Reports", has no dot and is opened; "plan.docx" has
                                // one and falls through to the web tab. Exceptions here are
                                // swallowed and also fall through.
                                if (Path.GetFileName(strLinkURL.Trim('/')).IndexOf(".") == -1)
                                {
                                    Open(strDMSPath);
                                    return true;
                                }
                            }
                            catch { }
                        }
                    }
                    else if (dmsConfig is DMSStudioProjectConfig)
                    {
                        // Project links use the raw URL, not the decoded one, and a
                        // case-insensitive ".pdf" extension check.
                        if (Path.GetExtension(pUrl).ToLower() == ".pdf")
                        {
                            DradeZa.Documents.DocumentOpenResultEnu openResult;
                            ((IWinDMSManager)DMSManager).Open(pUrl, true, true, out openResult, null /* documents */, false, true);

                            if (openResult == DradeZa.Documents.DocumentOpenResultEnu.Success)
                                return true;
                        }
                        else
                        {
                            DMSManager.OpenNonPDF(pUrl, true);
                            return true;
                        }

                        // A project PDF that fails to open returns false without trying the
                        // generic handling.
                        return false;
                    }
                }

                // At the moment, we do not download pdfs into a web tab.
                if (Web.Util.IsPDF(pUrl))
                {
                    // PDF links are handed to the downloader together with the DMS manager.
                    Web.Util.DownloadPdf(pUrl, DMSManager);
                }
                else
                {
                    // The Ctrl state is passed when the web tab is opened.
                    ActiveWorkspaceControl.OpenWebTab(pUrl, !InputManager.CTRLDown, Mirilix.Revu.Model.Core.Enums.WebTabControlFlagsEnum.NoDefaults);
                }

                return true;
            }

            // An email address without a scheme gets "mailto:" prepended so the system launcher
            // can handle it; an existing mailto of any case is kept.
            if (bIsEmail && !pUrl.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
            {
                StringBuilder oBuilder = new StringBuilder();
                oBuilder.Append("mailto:");
                oBuilder.Append(pUrl);
                pUrl = oBuilder.ToString();
            }

            // The launcher's result becomes the method's result.
            return Win32Util.LaunchURLInNewWindow(pUrl);
        }

        /// <summary>
        /// Always false: link actions are handled by LaunchURL rather than redirected.
        /// </summary>
        public bool RedirectActionToURL => false;

        #endregion Revu Specific Methods

        /// <summary>
        /// The profile folder from the profile manager.
        /// </summary>
        public string ConfigurationPath => m_oProfileManager.ProfilePath;

        public DocumentCanvas GetDocumentCanvasFromPoint(Point pScreenPoint)
        {
            // Hit-tests the workspace container for the canvas under a screen point.
            return m_oRevuControl.MainWorkspaceContainerControl.GetDocumentCanvasFromPoint(pScreenPoint);
        }

        public bool SnapToContentOverride => SnapToContentMeasure;

        /// <summary>
        /// During a measure interaction the measurement model's SnapToContent setting decides.
        /// Otherwise only the calibrate, polygon-cutout and ellipse-cutout interactions use it: key
        /// "Calibrate" with SnapToContent true gives true, any other key gives false.
        /// </summary>
        public bool SnapToContentMeasure
        {
            get
            {
                if (Revu.Application.IsMeasureInteraction)
                {
                    return this.RevuContextModel.MeasurementCreationContextModel.SnapToContent;
                }
                string key = this.InputManager.CurrentInteraction.Key;
                return (string.Equals(key, "Calibrate") || string.Equals(key, InteractionKeys.MeasurePolygonCutout) || string.Equals(key, InteractionKeys.MeasureEllipseCutout)) && this.RevuContextModel.MeasurementCreationContextModel.SnapToContent;
            }
        }

        #region IParentForm Members

        public void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint)
        {
            m_oMenuManager.ShowContextMenu(pContextMenu, pPoint);
        }

        #endregion

        /// <summary>
        /// A new dock-tab registry bound to the message manager.
        /// </summary>
        public override ADockTabs RegisterDockTabs()
        {
            return new DockTabs(_messageManager);
        }

        /// <summary>
        /// Feature set built from the feature manager, this container, the message manager and the
        /// DMS manager.
        /// </summary>
        public override AFeatures RegisterFeatures()
        {
            return new Features(FeatureManager, this, _messageManager, DMSManager);
        }

        /// <summary>
        /// Reloads dock-tab data for a document, but only when it is the active context's document;
        /// calls for any other document do nothing.
        /// </summary>
        public void RefreshDocumentAndMetaTabs(Document pDoc, bool pClearSearchResults)
        {
            DocumentContext activeContext = ActiveDocumentContext;
            if (activeContext == null || pDoc != activeContext.Document)
                return;

            // Search and Signatures are only touched when already loaded, while Properties,
            // Hyperlinks and AcroForms are fetched directly through the indexer.
            if (pClearSearchResults && DockTabs.IsLoaded("Search"))
                (DockTabs["Search"] as DockTabSearch2).ClearResults();

            DockTabProperties docProps = DockTabs["Properties"] as DockTabProperties;
            docProps.LoadFileProperties(activeContext.Document);
            docProps.LoadCustomColumns(activeContext.Document);

            if (DockTabs.IsLoaded("Signatures"))
                (DockTabs["Signatures"] as DockTabSignatures).RefreshDocument(activeContext.Document);

            DockTabHyperlinks tabLinks = DockTabs["Hyperlinks"] as DockTabHyperlinks;
            if (tabLinks != null)
            {
                tabLinks.RebuildDestinations(activeContext);
                tabLinks.RebuildHyperlinks(activeContext);
            }

            // Legend data is reloaded for the same document.
            LegendWizard.ReloadLegendCollection(pDoc);

            //Update AcroForms tab
            if (_acroformsManager != null)
            {
                DockTabAcroforms acroformTab = DockTabs[ACROFORMS] as DockTabAcroforms;
                // The AcroForms tab gets whichever context FindDocumentContext picks, starting
                // with the active tab.
                DocumentContext acroDocContext = FindDocumentContext(pDoc);
                if (acroDocContext != null)
                {
                    acroformTab.RefreshDocument(acroDocContext);
                }
            }
        }

        /// <summary>
        /// Handles only the delete-pages named action, returning true; any other action returns
        /// false so the caller can process it.
        /// </summary>
        public bool ExecuteNamedAction(ActionNamed pNamedAction)
        {
            if(pNamedAction.Name ==  ActionNamed.ActionNamedEnu.DeletePages)
            {
                // With no active context the selection passed on is null.
                DocumentDeletePages(ActiveDocumentContext?.GetSelectedPages());
                return true;
            }

            return false;
        }
    
        /// <summary>
        /// Returns the clipboard manager's result.
        /// </summary>
        public bool CopyItem()
        {
            return m_oClipboardManager.CopyItem();
        }

        #region IRedlineContainer Members

        /// <summary>
        /// Short product name from the brand.
        /// </summary>
        public string Title => UtilitiesFactory.Worker.GetBrand().ProductNameShort;

        public string LogFileName => "Revu.log";

        public int[] ProductCodes => new int[] { 370, 505, 204, 400, 170 };

        /// <summary>
        /// True only for the Reader edition.
        /// </summary>
        public bool Reader => Edition == Mirilix.Core.Registration.EditionEnum.Reader;

        /// <summary>
        /// Each call builds a new factory.
        /// </summary>
        public DradeZa.Dependencies.IFactory CreateFactory()
        {
            return new WinFactoryRevu();
        }

        /// <summary>
        /// Each call builds a new default component factory.
        /// </summary>
        public IDocComponentFactory CreateDocComponentFactory()
        {
            return new DefaultDocComponentFactory();
        }

        void IRedlineContainer.OnInitialize()
        {
            // The explicit interface member forwards to the class's own OnInitialize.
            OnInitialize();
        }

        public void SetStatusXY(PointF pPoint)
        {
        }

        public Mirilix.Framework.Dock.IDockTabHeader BuildDockTabHeader(ADockTabs.DockTabItem pDockTab)
        {
            return null;
        }

        /// <summary>
        /// The interface refresh goes through the active-document check in
        /// RefreshDocumentAndMetaTabs.
        /// </summary>
        void IRedlineContainer.RefreshDocument(Document pDoc, bool pClearSearchResults)
        {
            RefreshDocumentAndMetaTabs(pDoc, pClearSearchResults);
        }

        /// <summary>
        /// True pastes at the current position (mode CurrentPosition) and false uses the default
        /// mode; the same flag is passed along with the computed position.
        /// </summary>
        public void PasteItem(bool pUseCurrentPossition)
        {
            ClipboardManager.PasteModeEnum mode = pUseCurrentPossition ? ClipboardManager.PasteModeEnum.CurrentPosition : ClipboardManager.PasteModeEnum.Default;
            m_oClipboardManager.PasteItem(m_oClipboardManager.GetPastePosition(mode), pUseCurrentPossition);
        }

        public void CancelKeyboardAccelerators()
        {
            // Forwards to the bar manager.
            BarManager.CancelKeyboardAccelerators();
        }

        #endregion

        #region IRefreshView Members

        public void DoViewRefresh(DocumentContext pDocumentContext)
        {
            // Only the first view showing the context is refreshed; if none shows it, nothing happens.
            DocumentView lDocumentView = DocumentViews.FirstOrDefault(dv => dv.DocumentContext == pDocumentContext);
            if (lDocumentView != null)
            {
                DoViewRefresh(lDocumentView);
            }
        }

        /// <summary>
        /// A null sequence is ignored; duplicates are collapsed by the set, so each document is
        /// refreshed once.
        /// </summary>
        public void DoViewRefresh(IEnumerable<Document> pDocuments, GraphicsUtil.RefreshFlags flags)
        {
            if (pDocuments == null)
            {
                return;
            }
            foreach (Document lDocument in new HashSet<Document>(pDocuments))
            {
                DoViewRefresh(lDocument, flags);
            }
        }

        /// <summary>
        /// Only PDF document models are refreshed, through their internal Document; other model
        /// types are ignored.
        /// </summary>
        public void DoViewRefresh(IDocumentModel pDocument, GraphicsUtil.RefreshFlags flags)
        {
            if (pDocument is PDFDocumentModel lDocumentModel)
            {
                DoViewRefresh(lDocumentModel.GetInternalDocument(), flags);
            }
        }

        public void DoViewRefresh(Document pDocument, GraphicsUtil.RefreshFlags flags)
        {
            // The framework's view refresh redraws the whole canvas, which covers every part the flags name.
            DoViewRefresh(pDocument);
        }

        #endregion

        #region Main thread

        /// <summary>
        /// Every main-thread member goes through GetInvoker, so the first use creates the invoker.
        /// </summary>
        public bool InvokeRequired => GetInvoker().InvokeRequired;

        /// <summary>
        /// Forwards the delegate and arguments to the invoker's Invoke and returns its result.
        /// </summary>
        public object Invoke(Delegate pDelegate, params object[] pArgs)
        {
            return GetInvoker().Invoke(pDelegate, pArgs);
        }

        /// <summary>
        /// Queues the delegate through the invoker without waiting for a result.
        /// </summary>
        public void BeginInvoke(Delegate pDelegate, params object[] pArgs)
        {
            GetInvoker().BeginInvoke(pDelegate, pArgs);
        }

        #endregion
    }
}
