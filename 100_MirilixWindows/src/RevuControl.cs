using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Framework.Support.Frame;
using Mirilix.Redline.Dock;
using Mirilix.Windows.Tools;
using Mirilix.Windows.View;

namespace Mirilix.Windows
{
    /// <summary>
    /// The main control of the program: the tool strip container with the workspace of document tabs, the dynamic
    /// properties bar and the status bar. Revu is built on it and keeps the layout settings (menu, status bar, full
    /// screen, auto-hide, hover bar) here. The menu strip and full screen belong to the frame that hosts the control.
    /// </summary>
    public class RevuControl : UserControl
    {
        #region Member Variables

        public ToolStripContainer toolStripContainer;
        public StatusStrip statusStrip;
        public ToolStripStatusLabel toolStripStatusLabelMessage;

        private Revu m_oRevu;
        private MainWorkspaceContainerControl m_oMainWorkspaceContainerControl;
        private DockContainer m_oDockContainer;
        private Panel m_oPanelDynamicProperties;
        private bool m_bAutoHideTabs;
        private bool m_bShowHoverBar;
        private Form m_oShownForm;

        #endregion

        #region Events

        /// <summary>
        /// Raised once, when the form hosting the control is first shown.
        /// </summary>
        public event EventHandler OnRevuShown;

        #endregion

        #region ctor

        public RevuControl()
        {
            toolStripContainer = new ToolStripContainer();
            statusStrip = new StatusStrip();
            toolStripStatusLabelMessage = new ToolStripStatusLabel();
            m_oPanelDynamicProperties = new Panel();

            SuspendLayout();
            toolStripStatusLabelMessage.Name = "toolStripStatusLabelMessage";
            toolStripStatusLabelMessage.Spring = true;
            toolStripStatusLabelMessage.TextAlign = ContentAlignment.MiddleLeft;

            statusStrip.Name = "statusStrip";
            statusStrip.Items.Add(toolStripStatusLabelMessage);

            m_oPanelDynamicProperties.Name = "panelDynamicProperties";
            m_oPanelDynamicProperties.Dock = DockStyle.Top;
            m_oPanelDynamicProperties.Height = 32;

            toolStripContainer.Name = "toolStripContainer";
            toolStripContainer.Dock = DockStyle.Fill;
            toolStripContainer.ContentPanel.Controls.Add(m_oPanelDynamicProperties);

            Name = "RevuControl";
            Controls.Add(toolStripContainer);
            Controls.Add(statusStrip);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Properties

        public MainWorkspaceContainerControl MainWorkspaceContainerControl
        {
            get { return m_oMainWorkspaceContainerControl; }
        }

        /// <summary>
        /// The dock roots (left, right, bottom) and floating dock forms that hold the program's dock tabs.
        /// </summary>
        public DockContainer DockContainer
        {
            get { return m_oDockContainer; }
        }

        /// <summary>
        /// True once the hosting form has been shown.
        /// </summary>
        public bool IsShown { get; set; }

        /// <summary>
        /// The full screen state read before the form is shown; it is applied when the form is shown.
        /// </summary>
        public bool CachedFullScreen { get; set; }

        /// <summary>
        /// The menu strip state read before the form is shown; it is applied when the form is shown.
        /// </summary>
        public bool CachedMenuStripVisible { get; set; }

        public bool AutoHidePanelAccess { get; set; }

        /// <summary>
        /// Hides the tab headers of every workspace until the mouse reaches them; new workspaces take the setting too.
        /// </summary>
        public bool AutoHideTabs
        {
            get { return m_bAutoHideTabs; }
            set
            {
                m_bAutoHideTabs = value;
                if (m_oMainWorkspaceContainerControl != null)
                {
                    foreach (WorkspaceControl control in m_oMainWorkspaceContainerControl)
                    {
                        control.AutoHideHeader = value;
                    }
                }
            }
        }

        public HoverBar HoverBar { get; set; }

        /// <summary>
        /// The hover bar shows only while the frame is in full screen.
        /// </summary>
        public bool ShowHoverBar
        {
            get { return m_bShowHoverBar; }
            set
            {
                m_bShowHoverBar = value;
                UpdateHoverBar();
            }
        }

        public bool MenuStripVisible
        {
            get
            {
                FormCustomFrame frame = FindForm() as FormCustomFrame;
                return frame != null ? frame.MenuStripVisible : CachedMenuStripVisible;
            }
            set
            {
                FormCustomFrame frame = FindForm() as FormCustomFrame;
                if (frame != null)
                {
                    frame.MenuStripVisible = value;
                }
                CachedMenuStripVisible = value;
            }
        }

        public bool FullScreenFrame_Internal
        {
            get
            {
                FormCustomFrame frame = FindForm() as FormCustomFrame;
                return frame != null && frame.FullScreen;
            }
            set
            {
                FormCustomFrame frame = FindForm() as FormCustomFrame;
                if (frame != null)
                {
                    frame.FullScreen = value;
                }
                UpdateHoverBar();
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds the workspace of document tabs over the program's managers.
        /// </summary>
        public void DoInitializeComponent(Revu pRevu)
        {
            m_oRevu = pRevu;

            SuspendLayout();
            m_oDockContainer = new DockContainer();
            m_oDockContainer.Dock = DockStyle.Fill;
            toolStripContainer.ContentPanel.Controls.Add(m_oDockContainer);
            m_oDockContainer.BringToFront();
            m_oDockContainer.SetRedline(pRevu);
            m_oMainWorkspaceContainerControl = new MainWorkspaceContainerControl(UtilitiesFactory.Worker.GetAnalytics(), pRevu, pRevu.InputManager, pRevu.DMSManager);
            m_oMainWorkspaceContainerControl.Dock = DockStyle.Fill;
            m_oDockContainer.DocumentViewManager = m_oMainWorkspaceContainerControl;
            ResumeLayout(false);
        }

        /// <summary>
        /// Watches for the hosting form, so the cached layout is applied and OnRevuShown raised when it is first shown.
        /// </summary>
        public void OnInitialize()
        {
            ParentChanged += RevuControl_ParentChanged;
            RevuControl_ParentChanged(this, EventArgs.Empty);
        }

        private void RevuControl_ParentChanged(object sender, EventArgs e)
        {
            Form form = FindForm();
            if (form == null || form == m_oShownForm)
            {
                return;
            }
            if (m_oShownForm != null)
            {
                m_oShownForm.Shown -= Form_Shown;
            }
            m_oShownForm = form;
            m_oShownForm.Shown += Form_Shown;
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            m_oShownForm.Shown -= Form_Shown;
            MenuStripVisible = CachedMenuStripVisible;
            if (CachedFullScreen)
            {
                FullScreenFrame_Internal = true;
            }
            IsShown = true;
            OnRevuShown?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Methods

        public void Activate()
        {
            FindForm()?.Activate();
        }

        public void SetShowHoverBar(bool pShowHoverBar)
        {
            m_bShowHoverBar = pShowHoverBar;
        }

        public void SetDynamicToolbarVisible(bool pVisible)
        {
            m_oPanelDynamicProperties.Visible = pVisible;
        }

        public bool IsDynamicPropertiesVisible()
        {
            return m_oPanelDynamicProperties.Visible;
        }

        public void DoRefreshDisplay()
        {
            statusStrip.Invalidate();
            m_oMainWorkspaceContainerControl?.Invalidate(true);
        }

        public void UpdateStatusMessage(string pStatus)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(UpdateStatusMessage), pStatus);
                return;
            }
            toolStripStatusLabelMessage.Text = pStatus;
        }

        public void WaitCursor()
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void StartingCursor()
        {
            UseWaitCursor = false;
            Cursor.Current = Cursors.AppStarting;
        }

        public void ResetCursorToDefault()
        {
            UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// A revision item of the revert menu: its Tag holds the revision the active document goes back to.
        /// </summary>
        public void revertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null && item.Tag is int)
            {
                m_oRevu.Revert((int)item.Tag);
            }
        }

        /// <summary>
        /// A scale picked in the toolbar's scale box is applied to the active view; the box's own
        /// changes while it shows the view's scale are not.
        /// </summary>
        public void toolStripComboBoxScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_oRevu.ToolbarManager.RefreshingScaleCombo)
                return;

            ComboBox box = sender as ComboBox;
            ApplyScaleText(box?.SelectedItem?.ToString() ?? ScaleBoxText(sender));
        }

        /// <summary>
        /// Only a scale can be typed in the scale box: digits, the decimal separator and the percent sign.
        /// </summary>
        public void toolStripComboBoxScale_KeyPress(object sender, KeyPressEventArgs e)
        {
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '%' && separator.IndexOf(e.KeyChar) < 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Return applies the typed scale and gives the keys back to the view; Escape puts the view's
        /// scale back in the box.
        /// </summary>
        public void toolStripComboBoxScale_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ApplyScaleText(ScaleBoxText(sender));
                m_oRevu.ActiveDocumentCanvas?.Focus();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                RefreshScaleBox();
            }
        }

        /// <summary>
        /// Leaving the scale box drops a typed scale that was not applied: the box shows the view's scale again.
        /// </summary>
        public void toolStripComboBoxScale_Leave(object sender, EventArgs e)
        {
            RefreshScaleBox();
        }

        private static string ScaleBoxText(object pSender)
        {
            if (pSender is Mirilix.Windows.UI.WinForms.Controls.NorraReltripComboBox host)
                return host.DropDown?.Text ?? host.Text;
            return (pSender as Control)?.Text;
        }

        /// <summary>
        /// The fits by their names (actual size, fit page, fit width), else a percentage in the current
        /// culture ("150%", "8.33"); anything else leaves the view as it is and the box shows its scale.
        /// </summary>
        private void ApplyScaleText(string pText)
        {
            DocumentContext context = m_oRevu.ActiveDocumentContext;
            if (context == null || string.IsNullOrWhiteSpace(pText))
                return;

            string text = pText.Trim();
            float percent;
            if (text == CoreLoc.Translated.StrActualSize)
            {
                context.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Actual);
            }
            else if (text == CoreLoc.Translated.StrFitPage)
            {
                context.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Page);
            }
            else if (text == CoreLoc.Translated.StrFitWidth)
            {
                context.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Width);
            }
            else if (float.TryParse(text.TrimEnd('%').Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out percent) && percent > 0f)
            {
                context.SetScale(percent / 100f, Mirilix.Framework.View.ZoomFitEnu.Custom, true);
            }
            else
            {
                RefreshScaleBox();
            }
        }

        private void RefreshScaleBox()
        {
            DocumentContext context = m_oRevu.ActiveDocumentContext;
            if (context != null)
                m_oRevu.ToolbarManager.RefreshScaleCombo(context);
        }

        private void UpdateHoverBar()
        {
            if (m_bShowHoverBar && FullScreenFrame_Internal)
            {
                if (HoverBar == null)
                {
                    HoverBar = new HoverBar();
                }
                HoverBar.Show(FindForm());
            }
            else if (HoverBar != null)
            {
                HoverBar.Hide();
            }
        }

        #endregion

        #region Input offered to the control first

        // The control handles none of these itself: it declines, and the view's interaction goes on.

        public bool ProcessMouseWheel(MouseEventArgs e, Point pScreenPoint)
        {
            return false;
        }

        public bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseUpRight(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public void ProcessMouseEnter(DocumentCanvas pDocumentCanvas)
        {
        }

        public void ProcessShift(bool pDown)
        {
        }

        public void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
        }

        #endregion

        #region Toggles

        /// <summary>
        /// The status bar at the foot of the control.
        /// </summary>
        public StatusStrip StatusStrip
        {
            get { return statusStrip; }
        }

        /// <summary>
        /// Shows or hides the menu bar of the hosting frame.
        /// </summary>
        public void MenuStripVisibleToggle()
        {
            MenuStripVisible = !MenuStripVisible;
        }

        /// <summary>
        /// Switches full screen on or off through the profile manager, which loads the full screen
        /// profile and switches the frame.
        /// </summary>
        public void FullScreenToggle()
        {
            if (m_oRevu != null && m_oRevu.ProfileManager != null)
            {
                m_oRevu.ProfileManager.FullScreen = !m_oRevu.ProfileManager.FullScreen;
            }
            else
            {
                FullScreenFrame_Internal = !FullScreenFrame_Internal;
            }
        }

        public void AutoHideTabsToggle()
        {
            AutoHideTabs = !AutoHideTabs;
        }

        public void AutoHidePanelAccessToggle()
        {
            AutoHidePanelAccess = !AutoHidePanelAccess;
        }

        /// <summary>
        /// Shows or hides the navigation bar of the workspaces.
        /// </summary>
        public void NavBarVisibleToggle()
        {
            if (m_oMainWorkspaceContainerControl != null)
            {
                m_oMainWorkspaceContainerControl.UseNavBar = !m_oMainWorkspaceContainerControl.UseNavBar;
            }
        }

        public void DynamicPropertiesToolbarToggle()
        {
            SetDynamicToolbarVisible(!IsDynamicPropertiesVisible());
        }

        public void StatusBarVisibleToggle()
        {
            statusStrip.Visible = !statusStrip.Visible;
        }

        /// <summary>
        /// Keeps the hosting form above other windows, or stops doing so.
        /// </summary>
        public void StayOnTopToggle()
        {
            Form form = FindForm();
            if (form != null)
            {
                form.TopMost = !form.TopMost;
            }
        }

        #endregion
    }
}
