using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Frame;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;

namespace Mirilix.Windows.View
{
    /// <summary>
    /// The window that holds a workspace undocked from the main window: a tab dragged out or detached shows
    /// here, in the window's own workspace.
    /// </summary>
    public class FormUndockedWorkspaceContainer : FormToolWindowFrame, IViewContainer
    {
        private static Rectangle sSavedBounds = Rectangle.Empty;
        private static bool sSavedMaximized;

        private readonly MainWorkspaceContainerControl _container;
        private readonly Panel _mainFocusControl;
        private readonly WorkspaceControl _workspaceControl;
        private bool _initialized;

        public FormUndockedWorkspaceContainer(MainWorkspaceContainerControl pContainer, IShowMessage pMessageManager, InputManager pInputManager, IWinDMSManager pDMSManager)
        {
            _container = pContainer;
            _mainFocusControl = new Panel { Dock = DockStyle.Fill };
            _workspaceControl = new WorkspaceControl(pContainer, pMessageManager, pInputManager, pDMSManager, false)
            {
                Dock = DockStyle.Fill
            };
            _workspaceControl.SetViewParent(this);
            _mainFocusControl.Controls.Add(_workspaceControl);

            Sizable = true;
            ForceShowCaption = true;
            MaximizeBox = true;
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = Mirilix.Framework.Redline.Core.Container.Title;

            InitializeFrame(_mainFocusControl, !Mirilix.Framework.Dependencies.WinPreferences.Keg.UIClassicMode);
        }

        public WorkspaceControl InitialWorkspaceControl
        {
            get { return _workspaceControl; }
        }

        public Control MainFocusControl
        {
            get { return _mainFocusControl; }
        }

        /// <summary>
        /// Places the window where the last undocked window was (if its center lies on a connected display),
        /// else 800x600 centred on the main window.
        /// </summary>
        public void LoadPosition()
        {
            try
            {
                if (sSavedBounds != Rectangle.Empty)
                {
                    var center = new Point(sSavedBounds.X + sSavedBounds.Width / 2, sSavedBounds.Y + sSavedBounds.Height / 2);
                    if (Screen.AllScreens.Any(screen => screen.Bounds.Contains(center)))
                    {
                        Location = sSavedBounds.Location;
                        Size = sSavedBounds.Size;
                        if (sSavedMaximized)
                            WindowState = FormWindowState.Maximized;

                        return;
                    }
                }

                var owner = _container.FindForm() ?? (Control)_container;
                var ownerBounds = owner.RectangleToScreen(owner.ClientRectangle);
                var ownerCenter = new Point(ownerBounds.X + ownerBounds.Width / 2, ownerBounds.Y + ownerBounds.Height / 2);
                Location = new Point(ownerCenter.X - 400, ownerCenter.Y - 300);
                Size = new Size(800, 600);
            }
            finally
            {
                _initialized = true;
            }
        }

        /// <summary>
        /// Shows the tab in this window's workspace and makes it active; with pTakeFromWorkspace it is first
        /// taken out of the workspace that holds it (its flags layout carried over).
        /// </summary>
        public void AddTab(AWorkspaceTabHeaderControl pTabHeader, bool pTakeFromWorkspace)
        {
            if (pTabHeader == null)
                return;

            var source = _container.FirstOrDefault(workspace => workspace != _workspaceControl && workspace.HasTab(pTabHeader));
            if (source != null)
            {
                _workspaceControl.DocumentView.FlagsCollapsed = source.DocumentView.FlagsCollapsed;
                _workspaceControl.DocumentView.FlagsWidth = source.DocumentView.FlagsWidth;

                if (pTakeFromWorkspace)
                    source.RemoveTab(pTabHeader, true, false, false, false);
            }

            _workspaceControl.AddTabLight(pTabHeader, true);
        }

        /// <summary>
        /// Opens a second view of a PDF tab's document in this window; another tab is moved here instead.
        /// </summary>
        public void CloneTab(AWorkspaceTabHeaderControl pTabHeader)
        {
            if (pTabHeader is PDFTabHeaderControl)
                _workspaceControl.AddTabSilently(pTabHeader);
            else
                AddTab(pTabHeader, true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _workspaceControl.DocumentView.Focus();
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            SaveState();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            SaveState();
        }

        /// <summary>
        /// Remembers the bounds for the next undocked window (the restore bounds while maximized), once the
        /// position was loaded and while not minimized.
        /// </summary>
        private void SaveState()
        {
            if (!_initialized || WindowState == FormWindowState.Minimized)
                return;

            sSavedMaximized = WindowState == FormWindowState.Maximized;
            sSavedBounds = sSavedMaximized ? RestoreBounds : new Rectangle(Location, Size);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Owned windows (message boxes, ...) are detached so that they do not close with this window.
            foreach (var form in OwnedForms)
            {
                RemoveOwnedForm(form);
            }
        }
    }
}
