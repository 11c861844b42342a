/*
 * A floating tool-window form that hosts its own ViewManager inside a MainFocusControl, so
 * document tabs can be moved or cloned out of the main window. The constructor builds the view
 * manager and frame and subscribes to color updates, which OnClosing removes again.
 * UpdateSavedState does nothing until RestorePosition has set _initialized; after that, each move
 * or client-size change writes the bounds and maximized flag back to the dock container. Tabs
 * arrive through AddDocumentTab or CloneDocumentTab, which first copy the flags pane layout from
 * the tab's previous view manager.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Framework.Support.Frame;
using DradeZa.Util;
using Mirilix.Framework.View;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;

namespace Mirilix.Windows.View
{
    public class FormUndockedView : FormToolWindowFrame, IViewContainer
    {
        /// <summary>
        /// Shared counter across all instances: each constructor takes the current value as its own
        /// id and then increments it, so the first form gets 0 and leaves 1 for the next.
        /// </summary>
        public static int THREAD_ID;

        private MainFocusControl _mainFocusControl;
        private ViewManager _viewMgrDefault;
        private int _threadID;
        /// <summary>
        /// Stays false until RestorePosition finishes, even if it throws, so the size and location
        /// changes made during construction and initial placement are not saved as the default
        /// position.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormUndockedView()
        {
            _initialized = false;
            InitializeComponent();
            _threadID = THREAD_ID++;
            _mainFocusControl = new MainFocusControl();
            _viewMgrDefault = new ViewManager();
            _viewMgrDefault.SetViewParent(this);
            _viewMgrDefault.Dock = DockStyle.Fill;
            _mainFocusControl.Controls.Add(_viewMgrDefault);
            base.Sizable = true;
            this.ForceShowCaption = true;
            this.MaximizeBox = true;
            this.Text = Mirilix.Framework.Redline.Core.Container.Title;

            // The custom frame is requested only when classic UI mode is off; OnColorUpdate later
            // keeps CustomFrame in step with the current color table.
            var vIsClassicMode = Framework.Dependencies.WinPreferences.Keg.UIClassicMode;
            this.InitializeFrame(_mainFocusControl, !vIsClassicMode);

            // The color subscription is made only when the core exists; OnClosing checks the same
            // condition before unsubscribing.
            if (Framework.Redline.Core != null)
            {
                Framework.Redline.Core.OnColorUpdate += OnColorUpdate;
            }
        }

        internal void RestorePosition()
        {
            try
            {
                // Rectangle.Empty here means no undocked position has been saved yet, so placement
                // falls through to the default bounds.
                var vScreenLocation = Revu.Application.DockContainer.DefaultUndockedViewPosition;

                if (vScreenLocation != Rectangle.Empty)
                {
                    var vMax = Revu.Application.DockContainer.DefaultUndockedMaximized;

                    // Only restore the saved bounds if their center lies on a connected display
                    var vCenterPoint = GraphicUtil.FindCenter(vScreenLocation.ToBB()).ToGDI();
                    var vHasCorrectDisplay = false;

                    // For example, saved bounds of (1920, 0, 800, 600) have their center at (2320,
                    // 300). They are restored only if some connected screen contains that point;
                    // if that monitor is gone, the default placement is used instead.
                    foreach (var myScreen in Screen.AllScreens)
                    {
                        if (myScreen.Bounds.Contains(vCenterPoint))
                        {
                            vHasCorrectDisplay = true;
                            break;
                        }
                    }

                    if (vHasCorrectDisplay)
                    {
                        this.Location = vScreenLocation.Location;
                        this.Size = vScreenLocation.Size;

                        if (vMax)
                        {
                            this.WindowState = FormWindowState.Maximized;
                        }

                        return;
                    }
                }

                // No user setting or user has a different display configuration
                var vRevuCenterPoint =
                    GraphicUtil.FindCenter(
                    new Rectangle(
                        Revu.Application.RevuControl.Location,
                        Revu.Application.RevuControl.Size).ToBB()).ToGDI();

                // Default is an 800x600 window centered on the main control: a center of (1000,
                // 700) gives bounds starting at (600, 400).
                var vNewBounds = new Rectangle(vRevuCenterPoint.X - 400, vRevuCenterPoint.Y - 300, 800, 600);

                this.Location = vNewBounds.Location;
                this.Size = vNewBounds.Size;
            }
            finally
            {
                // Saving is enabled here in every case, whichever branch returned, so later moves
                // and resizes are persisted.
                _initialized = true;
            }
        }

        public void AddDocumentTab(ADocumentTab pDocumentTab)
        {
            var vOldViewManager = pDocumentTab.ViewManager;

            // Flags collapsed state and width are copied before AddTab, so the tab arrives in a
            // view whose flags pane matches the window it came from.
            _viewMgrDefault.DocumentView.FlagsCollapsed = vOldViewManager.DocumentView.FlagsCollapsed;
            _viewMgrDefault.DocumentView.FlagsWidth = vOldViewManager.DocumentView.FlagsWidth;
            _viewMgrDefault.AutoHideHeader = Revu.Application.RevuControl.AutoHideHeader;

            // Move the tab and borrow the views
            _viewMgrDefault.AddTab(pDocumentTab, true, false, false);

            // Making this window's view manager current before OnSelectTab means the selection is
            // signalled to the manager that is already the active one.
            Revu.Application.DockContainer.DocumentViewManager.CurrentView = _viewMgrDefault;

            // Signal the new main viewmanager to shift to document mode, and also tell the
            // new ViewManager to be the active one (Signal the new Main ViewManager to be
            // the active viewmanager. (Every RevuDocumentForm have their own ViewManager)
            _viewMgrDefault.OnSelectTab(pDocumentTab, true);
        }

        public void CloneDocumentTab(ADocumentTab pDocumentTab)
        {
            // Only PDF tabs are cloned into this window; every other tab type is moved with
            // AddDocumentTab instead.
            if (pDocumentTab is PDFDocumentTab)
            {
                var vOldViewManager = pDocumentTab.ViewManager;

                _viewMgrDefault.DocumentView.FlagsCollapsed = vOldViewManager.DocumentView.FlagsCollapsed;
                _viewMgrDefault.DocumentView.FlagsWidth = vOldViewManager.DocumentView.FlagsWidth;
                _viewMgrDefault.AutoHideHeader = Revu.Application.RevuControl.AutoHideHeader;

                // Signal the new main viewmanager to become become active. Non-pdf's (e.g. browser tabs
                // share viewmanagers.)
                Revu.Application.DockContainer.DocumentViewManager.CurrentView = _viewMgrDefault;

                _viewMgrDefault.CloneTab(pDocumentTab);
            }
            else
            {
                AddDocumentTab(pDocumentTab);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Once loaded, the document view takes focus so keyboard input goes to the document
            // rather than the frame.
            _viewMgrDefault.DocumentView.Focus();
        }

        public ViewManager InitialViewManager
        {
            get
            {
                return _viewMgrDefault;
            }
        }

        private void OnColorUpdate()
        {
            // Repaints right away with the updated colors before the frame mode is compared and
            // the colors are reapplied to the hosted controls.
            this.Refresh();
            var vIsClassicMode = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ClassicMode;
            var vUseNewColors = !vIsClassicMode;

            // Only change the frame when needed to prevent unnecessary redraws
            if (vUseNewColors != this.CustomFrame)
            {
                this.CustomFrame = vUseNewColors;
            }

            Revu.Application.DockContainer.DocumentViewManager.ApplyColors(_mainFocusControl);
        }

        protected override Color BorderColor
        {
            get
            {
                return Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            }
        }

        protected override Color FadeColor
        {
            get
            {
                return Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlLightLight;
            }
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            UpdateSavedState();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            UpdateSavedState();
        }

        private void UpdateSavedState()
        {
            // Ignored until RestorePosition has run, so the sizing done in the constructor and
            // InitializeComponent cannot overwrite the saved default.
            if (_initialized)
            {
                // A minimized state is never saved; the last normal or maximized bounds stay
                // stored.
                if (this.WindowState != FormWindowState.Minimized)
                {
                    if (this.WindowState == FormWindowState.Maximized)
                    {
                        // RestoreBounds holds the normal-state bounds, so a later restore reopens
                        // at the unmaximized size while the flag brings the window back maximized.
                        Revu.Application.DockContainer.DefaultUndockedViewPosition = this.RestoreBounds;
                        Revu.Application.DockContainer.DefaultUndockedMaximized = true;
                    }
                    else
                    {
                        Revu.Application.DockContainer.DefaultUndockedViewPosition = new Rectangle(this.Location, this.Size);
                        Revu.Application.DockContainer.DefaultUndockedMaximized = false;
                    }
                }
            }
        }

        public Control MainFocusControl
        {
            get
            {
                return _mainFocusControl;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (Framework.Redline.Core != null)
            {
                // Removing the handler stops the core's color event from calling into or holding a
                // reference to this closed form.
                Framework.Redline.Core.OnColorUpdate -= OnColorUpdate;
            }

            // Detache all owned windows (message boxes, etc.)
            var vOwnedForms = this.OwnedForms;

            if (vOwnedForms != null)
            {
                foreach (var vForm in vOwnedForms)
                {
                    // Owned windows such as message boxes are released from this form during
                    // closing, so they are no longer tied to it.
                    this.RemoveOwnedForm(vForm);
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The initial client size and font scaling set here are replaced by RestorePosition, which
        /// sets the location and size; the window has no icon and no taskbar entry.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(282, 255);
            this.Name = "FormUndockedView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion

    };
}
