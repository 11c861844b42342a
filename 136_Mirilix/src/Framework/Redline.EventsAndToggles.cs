using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dialogs.Preferences;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using DradeZa;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        public event Handler OnRedlineLoadComplete
        {
            add { this.eev += value; }
            remove { this.eev -= value; }
        }

        public event Handler OnRedlineClosing
        {
            add { this.eew += value; }
            remove { this.eew -= value; }
        }

        public event Handler OnRedlineShutdown
        {
            add { this.eex += value; }
            remove { this.eex -= value; }
        }

        /// <summary>
        /// Whether nothing listens to OnRedlineShutdown (yet).
        /// </summary>
        public bool OnRedlineShutdownIsEmpty()
        {
            return this.eex == null;
        }

        public event Handler OnColorUpdate
        {
            add { this.eey += value; }
            remove { this.eey -= value; }
        }

        public event HandlerDocumentView OnViewRefresh
        {
            add { this.eez += value; }
            remove { this.eez -= value; }
        }

        /// <summary>
        /// Called before the PdfView is switched to another view.
        /// </summary>
        public event HandlerDocumentView OnBeforeViewSwitch
        {
            add { this.efa += value; }
            remove { this.efa -= value; }
        }

        /// <summary>
        /// Called when the PdfView is switched to another view.
        /// </summary>
        public event HandlerDocumentView OnViewSwitch
        {
            add { this.efb += value; }
            remove { this.efb -= value; }
        }

        /// <summary>
        /// Occurs when the document's scale has been updated, giving plugins a chance to re-calculate the positions
        /// of their controls to ensure they are visible.
        /// </summary>
        public event HandlerDocumentContext OnScaleUpdated
        {
            add { this.efc += value; }
            remove { this.efc -= value; }
        }

        public event Handler OnBeforeDocumentRebuild
        {
            add { this.efd += value; }
            remove { this.efd -= value; }
        }

        public event HandlerDocumentString OnDocumentRebuild
        {
            add { this.efe += value; }
            remove { this.efe -= value; }
        }

        public event HandlerDocumentContext2 OnBeforeDocumentContextSwitch
        {
            add { this.eff += value; }
            remove { this.eff -= value; }
        }

        public event HandlerDocumentContext OnDocumentContextSwitch
        {
            add { this.efg += value; }
            remove { this.efg -= value; }
        }

        public event HandlerDocumentContextBool OnDocumentContextOpened
        {
            add { this.efh += value; }
            remove { this.efh -= value; }
        }

        public event HandlerPackageDocument OnPackageDocumentSwitch
        {
            add { this.efi += value; }
            remove { this.efi -= value; }
        }

        public event HandlerPackageDocument OnBeforePackageDocumentClose
        {
            add { this.efj += value; }
            remove { this.efj -= value; }
        }

        public event HandlerDocumentContext OnBeforeDocumentContextPageSwitch
        {
            add { this.efk += value; }
            remove { this.efk -= value; }
        }

        public event HandlerDocumentContext OnDocumentContextPageSwitch
        {
            add { this.efl += value; }
            remove { this.efl -= value; }
        }

        public event HandlerDocumentContext OnBeforeDocumentContextClose
        {
            add { this.efm += value; }
            remove { this.efm -= value; }
        }

        public event HandlerDocumentContext OnDocumentContextClosed
        {
            add { this.efn += value; }
            remove { this.efn -= value; }
        }

        public event HandlerDocumentContext OnDocumentContextSettled
        {
            add { this.efo += value; }
            remove { this.efo -= value; }
        }

        public void RefreshDisplay()
        {
            // Does nothing at all while the parent window has no valid handle, so refreshes
            // requested during startup or after teardown are dropped rather than queued.
            if (this.ParentWindowHasValidHandle)
            {
                IMainThreadInvoker invoker = this.GetInvoker();
                // Calls made off the UI thread are re-posted asynchronously to the main thread and
                // return immediately, so the refresh happens later rather than before this call
                // returns.
                if (invoker.InvokeRequired == true)
                {
                    invoker.BeginInvoke(new Handler(this.RefreshDisplay));
                    return;
                }
                this._container.DoRefreshDisplay();
                this.mFeatures.RefreshDisplay();
                // Each dock tab is refreshed only if it has been loaded; the lookup result is cast
                // with "as", so it relies on each name mapping to the matching tab type.
                if (Core.DockTabs.IsLoaded("Thumbnails"))
                {
                    (Core.DockTabs["Thumbnails"] as DockTabThumbnails).RefreshDisplay(this.ActiveDocumentContext);
                }
                if (Core.DockTabs.IsLoaded("Markups"))
                {
                    (Core.DockTabs["Markups"] as DockTabMarkup).RefreshDisplay();
                }
                if (Core.DockTabs.IsLoaded("Bookmarks"))
                {
                    (Core.DockTabs["Bookmarks"] as DockTabBookmarks).RefreshDisplay();
                }
                if (Core.DockTabs.IsLoaded("Layers"))
                {
                    (Core.DockTabs["Layers"] as DockTabLayers).RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Refreshes the features' display (their enabled and checked states) once the main window exists.
        /// </summary>
        public void RefreshFeatures()
        {
            if (this.ParentWindowHasValidHandle)
            {
                this.mFeatures.RefreshDisplay();
            }
        }

        /// <summary>
        /// Rebuilds the markups tab's list for the document context, the active one when none is given. Nothing is
        /// rebuilt while the tab is not loaded.
        /// </summary>
        public void RebuildMarkupList(DocumentContext pDocumentContext = null)
        {
            if (pDocumentContext == null)
            {
                pDocumentContext = this.ActiveDocumentContext;
            }
            if (Core.DockTabs.IsLoaded("Markups"))
            {
                (Core.DockTabs["Markups"] as DockTabMarkup)?.RebuildMarkupList(pDocumentContext);
            }
        }

        /// <summary>
        /// Toggles the Snap To Grid property and Refreshes the Display.
        /// </summary>
        public void ToggleSnapToGrid()
        {
            APreferences.Keg.SnapToGrid = !APreferences.Keg.SnapToGrid;
            this.RefreshDisplay();
        }

        /// <summary>
        /// Toggles the Snap To Content property and Refreshes the Display.
        /// </summary>
        public void ToggleSnapToContent()
        {
            APreferences.Keg.SnapToContent = !APreferences.Keg.SnapToContent;
            this.RefreshDisplay();
        }

        /// <summary>
        /// Toggles the Snap To Markup property and Refreshes the Display.
        /// </summary>
        public void ToggleSnapToMarkup()
        {
            APreferences.Keg.SnapToMarkup = !APreferences.Keg.SnapToMarkup;
            this.RefreshDisplay();
        }

        /// <summary>
        /// Toggles the Flags Collapsed.
        /// </summary>
        public void ToggleFlags()
        {
            DocumentContext activeDocumentContext = this.ActiveDocumentContext;
            if (activeDocumentContext != null)
            {
                activeDocumentContext.DocumentView.FlagsCollapsed = !activeDocumentContext.DocumentView.FlagsCollapsed;
            }
            // The display is refreshed even when there is no active document context.
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Toggles the ShowGrid property and calls the PdfView's Refresh method.
        /// </summary>
        public void ToggleShowGrid()
        {
            APreferences.Keg.ShowGrid = !APreferences.Keg.ShowGrid;
            // Unlike the snap toggles, this refreshes the views only, not the dock tabs.
            this.DoViewRefresh();
        }

        /// <summary>
        /// Toggles the ShowRulers property and Refreshes the Display.
        /// </summary>
        public void ToggleRulers()
        {
            bool showRulers = !APreferences.Keg.ShowRulers;
            APreferences.Keg.ShowRulers = showRulers;
            // Only views whose setting differs are updated, avoiding a redundant property set on
            // views already in the new state.
            foreach (DocumentView documentView in this._container.DocumentViews)
            {
                if (documentView.ShowRulers != showRulers)
                {
                    documentView.ShowRulers = showRulers;
                }
            }
            this.RefreshDisplay();
        }

        public IRedlineContainer Container => this._container;

        /// <summary>
        /// Gets a pointer to the parent redline window object.
        /// </summary>
        public virtual IWin32Window ParentWindow => this._container.ParentWindow;

        /// <summary>
        /// Gets the parent redline window as a control (null when it is not one).
        /// </summary>
        public Control ParentControl => this.ParentWindow as Control;

        /// <summary>
        /// Gets a flag that indicates whether the container's parent window has a valid handle.
        /// </summary>
        public bool ParentWindowHasValidHandle => this._container.ParentWindow is Control lParent && lParent.IsHandleCreated;

        /// <summary>
        /// Gets the MainThreadInvoker.
        /// </summary>
        /// <returns>The MainThreadInvoker.</returns>
        public virtual IMainThreadInvoker GetInvoker() => this._container.GetInvoker();

        /// <summary>
        /// Gets the control within the Redline weindow that currently has focus.
        /// </summary>
        /// <returns>The Control that currently has focus and lives within the Redline window.</returns>
        public Control GetFocusedControl()
        {
            // Returns null when the parent window is not a Control; otherwise falls back to the
            // parent itself when no focused descendant is found.
            Control parent = this._container.ParentWindow as Control;
            if (parent != null)
            {
                Control control = this.FindFocusedControl(parent);
                if (control == null)
                {
                    return parent;
                }
                return control;
            }
            return null;
        }

        /// <summary>
        /// Adds a dock tab to the Redline UI.
        /// </summary>
        /// <param name="pDockTab">The <see cref="T:Mirilix.Framework.Dock.DockTab"/> to add to the Redline UI.</param>
        /// <param name="pDockSide">The position where the dock tab will be docked.</param>
        /// <param name="pFirst">if set to <c>true</c> the tab is added first.</param>
        /// <param name="pUncollapse">if set to <c>true</c> the immediate parent container will be uncollapsed.</param>
        public virtual void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse)
        {
            this._container.AddDockTab(pDockTab, pDockSide, pFirst, pUncollapse);
        }

        /// <summary>
        /// Gets or sets the text of the status bar.
        /// </summary>
        public virtual string StatusMessage
        {
            get => this._container.StatusMessage;
            set => this._container.StatusMessage = value;
        }

        /// <summary>
        /// Gets the document of the active package, or null when no package is in view.
        /// </summary>
        public virtual Document ActivePackage => this._container.ActivePackage;

        /// <summary>
        /// Gets whether the application is in view mode.
        /// </summary>
        public virtual bool IsInViewMode => DradeZa.Security.DocSecurityFlags.IsInViewMode;

        /// <summary>
        /// Registers the features of the application.
        /// </summary>
        public virtual AFeatures RegisterFeatures() => this._container.RegisterFeatures();

        /// <summary>
        /// Registers the dock tabs of the application.
        /// </summary>
        public virtual ADockTabs RegisterDockTabs() => this._container.RegisterDockTabs();

        public void ShowPreferences()
        {
            // If the current interaction cannot be reset, the dialog is not shown.
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            DialogPreferences2 dialogPreferences2 = new DialogPreferences2();
            dialogPreferences2.ShowDialog(this.ParentWindow);
            dialogPreferences2.Dispose();
        }

        public void ShowPreferences(string pPanelName)
        {
            this.ShowPreferences(pPanelName, this.ParentWindow);
        }

        /// <summary>
        /// pPanelName is passed to SetActivePanel before the modal dialog is shown, so the dialog
        /// opens on that panel.
        /// </summary>
        public void ShowPreferences(string pPanelName, IWin32Window pParent)
        {
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            DialogPreferences2 dialogPreferences2 = new DialogPreferences2();
            dialogPreferences2.SetActivePanel(pPanelName);
            dialogPreferences2.ShowDialog(pParent);
            dialogPreferences2.Dispose();
        }

        /// <summary>
        /// pFactor is clamped to the range 0 to 1 before it is applied, e.g. 1.4 becomes 1 and -0.2
        /// becomes 0; listeners are then told to repaint via the color update.
        /// </summary>
        public void SetUIBrightness(bool pClassicMode, float pFactor)
        {
            if (pFactor > 1f)
            {
                pFactor = 1f;
            }
            if (pFactor < 0f)
            {
                pFactor = 0f;
            }
            ColorUtil.SetColorFactor(pClassicMode, pFactor);
            this.DoColorUpdate();
        }

        public void SetUIClassMenu(bool pClassicMenu)
        {
            ColorUtil.SetClassicMenu(pClassicMenu);
            this.DoColorUpdate();
        }

        public void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, KeyPressEventArgs e)
        {
            this.ProcessComboBoxNumberEntryKeyPress(pCurrentText, false, e);
        }

        /// <summary>
        /// Allows backspace; one '-' when negatives are allowed and none is present yet; one
        /// decimal separator taken from the culture's currency settings; and digits. Every other
        /// key is marked handled, which suppresses it. The checks look at the whole text, not the
        /// caret position, so a '-' can be typed anywhere once.
        /// </summary>
        public void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, bool pAllowNegative, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                if (!pAllowNegative || e.KeyChar != '-' || pCurrentText.Contains("-"))
                {
                    string currencyDecimalSeparator = Application.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                    char sDecimal = '.';
                    // Falls back to '.' when the culture gives an empty separator.
                    if (currencyDecimalSeparator.Length > 0)
                    {
                        sDecimal = currencyDecimalSeparator[0];
                    }
                    if (e.KeyChar != sDecimal || pCurrentText.Contains(currencyDecimalSeparator))
                    {
                        if (!Char.IsDigit(e.KeyChar))
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        public void ResetProgress(DocumentContext pDocumentContext)
        {
            this._container.ResetProgress(pDocumentContext);
        }

        public void SetProgress(DocumentContext pDocumentContext, ProgressModeEnu pProgressMode, Int32 pProgress)
        {
            this._container.SetProgress(pDocumentContext, pProgressMode, pProgress);
        }

        /// <summary>
        /// Closing the form lets its normal closing path run; Core.Exit is used only when no
        /// containing form exists.
        /// </summary>
        public void Exit()
        {
            Form form = null;
            Control parent = this._container.ParentWindow as Control;
            if (parent != null)
            {
                form = parent.FindForm();
            }
            if (form != null)
            {
                form.Close();
                return;
            }
            Redline.Core.Exit();
        }

        /// <summary>
        /// Converts the Current PDF to U3D with the Current Pdf
        /// </summary>
        /// <param name="pSourceFile">The source file.</param>
        /// <param name="pDestinationFile">The destination file.</param>
        /// <returns>True if converted, False otherwise</returns>
        public bool ConvertToU3D(string pSourceFile, string pDestinationFile)
        {
            // Returns false without launching anything when the input manager refuses to reset the
            // current interaction.
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return false;
            }
            string fileName = "Mirilix.3D.Converter.exe";
            StringBuilder stringBuilder = new StringBuilder();
            // The converter receives the application window handle as a decimal integer first,
            // then the quoted source path, destination path and boolean-operation flag, in that
            // order.
            stringBuilder.Append(Redline.Core.Container.ApplicationHandle.ToInt64().ToString());
            stringBuilder.Append(' ');
            stringBuilder.Append('"');
            stringBuilder.Append(pSourceFile);
            stringBuilder.Append('"');
            stringBuilder.Append(' ');
            stringBuilder.Append('"');
            stringBuilder.Append(pDestinationFile);
            stringBuilder.Append('"');
            stringBuilder.Append(' ');
            stringBuilder.Append('"');
            // The flag is "0" only when ApplyBooleanOperation is 0 (disabled); any other state passes
            // "1".
            string value = (APreferences.Keg.ApplyBooleanOperation == 0) ? "0" : "1";
            stringBuilder.Append(value);
            stringBuilder.Append('"');
            Process process = new Process
            {
                StartInfo = new ProcessStartInfo(fileName, stringBuilder.ToString())
                {
                    UseShellExecute = false
                },
                EnableRaisingEvents = true
            };
            // Start throws if the converter executable cannot be found; nothing here catches it.
            process.Start();
            // Waits in 100 ms slices and pumps the message loop between them, so the window keeps
            // repainting while the converter runs. Because DoEvents lets other UI input run,
            // re-entrant calls into this method are possible during the wait.
            while (!process.HasExited)
            {
                process.WaitForExit(100);
                Application.DoEvents();
            }
            int exitCode = process.ExitCode;
            process.Dispose();
            // Only exit code 1 counts as success; 0 and every other code return false.
            return exitCode == 1;
        }

        /// <summary>
        /// Depth-first search that follows only children reporting ContainsFocus, so it descends a
        /// single branch and returns null when no child in the chain has focus.
        /// </summary>
        private Control FindFocusedControl(Control pParent)
        {
            Control control;
            if (pParent.Focused)
            {
                control = pParent;
            }
            else
            {
                foreach (Control child in pParent.Controls)
                {
                    Control focused;
                    if (child.Focused)
                    {
                        focused = child;
                    }
                    else if (child.ContainsFocus)
                    {
                        focused = this.FindFocusedControl(child);
                    }
                    else
                    {
                        continue;
                    }
                    return focused;
                }
                return null;
            }
            return control;
        }
    }
}
