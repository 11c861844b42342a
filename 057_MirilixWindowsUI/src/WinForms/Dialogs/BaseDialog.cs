/*
 * Implements a borderless, themed WinForms dialog that draws its own title bar with close,
 * minimize and maximize/restore buttons, moves when the title bar is dragged, and resizes when its
 * padding strip is dragged. Colors come from BBTheme.Theme at construction and again on each
 * BBTheme.ThemeChanged event; both paths go through the Theme setter, which calls UpdateColors and
 * repaints. A resize starts on the first left-button move over the form's own surface, fixes a
 * direction, and then changes size and position on every later move. Layout stays suspended during
 * a resize, a timer flushes it at intervals, and mouse up ends it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.UI.WinForms.Dialogs
{
    public class BaseDialog : Form
    {
        /// <summary>
        /// Bit flags, so a corner combines one vertical and one horizontal value; the top-left
        /// corner is Up|Left = 3.
        /// </summary>
        private enum ResizeDirection
        {
            None = 0,
            Up = 1,
            Left = 2,
            Right = 4,
            Down = 8
        }

        public enum DialogBoxImageEnu
        {
            None,
            Warning,
            Error,
            Message,
            Custom
        }

        /// <summary>
        /// Set on the first left-button move over the header and cleared on mouse up, so
        /// _mouseDownLocation keeps the grab point for the whole drag.
        /// </summary>
        private bool _isMouseDown;
        private bool _isResizing;
        private ResizeDirection _resizeDirection;
        private Point _mouseDownLocation;
        private ITheme _theme;
        /// <summary>
        /// Runs only while a resize drag is active and periodically flushes the suspended layout.
        /// </summary>
        private Timer _resizeTimer;
        /// <summary>
        /// Resize anchor in form coordinates. For Right and Down it follows the pointer after each
        /// change; for Up and Left it stays put because the form itself moves under the pointer.
        /// </summary>
        private int _resizeMouseDownX;
        private int _resizeMouseDownY;

        private IContainer components;
        private BBPanel titleBarPanel;
        private BBButton closeButton;
        private BBLabel titleLabel;
        private BBButton minimizeButton;
        private BBButton maximizeRestoreButton;
        protected BBPanel baseContentPanel;

        /// <summary>
        /// The theme is read before InitializeComponent, so UpdateColors finds titleBarPanel null
        /// and sets only the form colors. The title bar colors set after InitializeComponent make
        /// up for that.
        /// </summary>
        public BaseDialog()
        {
            UpdateToCurrentTheme();
            InitializeComponent();

            // BBTheme.ThemeChanged is a static event, so Dispose removes this handler; otherwise
            // the event would keep the dialog reachable.
            BBTheme.ThemeChanged += BaseDialog_ThemeChanged;

            _resizeTimer = new Timer();
            _resizeTimer.Interval = 100;
            _resizeTimer.Tick += new EventHandler(_resizeTimer_Tick);

            titleBarPanel.BackColor = _theme.RecessedUIColor;
            titleLabel.BackColor = _theme.RecessedUIColor;

            // These bindings tie button visibility to MinimizeBox and MaximizeBox.
            // InitializeComponent sets both to false, so the buttons start hidden unless those
            // properties are set later.
            minimizeButton.DataBindings.Add("Visible", this, "MinimizeBox");
            maximizeRestoreButton.DataBindings.Add("Visible", this, "MaximizeBox");

            closeButton.Borderless = true;
            closeButton.BackgroundColor = titleBarPanel.BackColor;
            closeButton.ImageName = "CloseWindow";
            closeButton.ToolTipText = CoreLoc.Translated.StrClose;

            minimizeButton.Borderless = true;
            minimizeButton.BackgroundColor = titleBarPanel.BackColor;
            minimizeButton.ImageName = "MinimizeWindow";
            minimizeButton.ToolTipText = CoreLoc.Translated.StrMinimize;

            maximizeRestoreButton.Borderless = true;
            maximizeRestoreButton.BackgroundColor = titleBarPanel.BackColor;
            maximizeRestoreButton.ImageName = (WindowState == FormWindowState.Maximized) ? "RestoreWindow" : "MaximizeWindow";
            maximizeRestoreButton.ToolTipText = CoreLoc.Translated.StrMaximizeRestore;
        }

        /// <summary>
        /// Reapplies the current theme, then copies the title bar color that UpdateColors has just
        /// set onto each button background.
        /// </summary>
        private void BaseDialog_ThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();

            closeButton.BackgroundColor = titleBarPanel.BackColor;
            closeButton.ImageName = "CloseWindow";
            minimizeButton.BackgroundColor = titleBarPanel.BackColor;
            minimizeButton.ImageName = "MinimizeWindow";
            maximizeRestoreButton.BackgroundColor = titleBarPanel.BackColor;
            maximizeRestoreButton.ImageName = (WindowState == FormWindowState.Maximized) ? "RestoreWindow" : "MaximizeWindow";
        }

        /// <summary>
        /// Maximizing, minimizing and restoring all change the client size, so the button image
        /// follows the window state here.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            maximizeRestoreButton.ImageName = (WindowState == FormWindowState.Maximized) ? "RestoreWindow" : "MaximizeWindow";
            base.OnClientSizeChanged(e);
        }

        /// <summary>
        /// Has no field of its own; reads and writes the close button's visibility directly.
        /// </summary>
        [DefaultValue(true)]
        public bool CloseBox
        {
            get => closeButton.Visible;
            set => closeButton.Visible = value;
        }

        /// <summary>
        /// Defaults to false. While it is false, ResizeMouseMove neither changes the cursor nor
        /// resizes.
        /// </summary>
        public bool AllowResize { get; set; }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        /// <summary>
        /// The theme to use when rendering this dialog.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get
            {
                return _theme;
            }

            set
            {
                // Assigning the same theme again does nothing, so colors are reapplied and the
                // form repainted only when the theme actually changes.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Also recolors the title bar. The null check is needed because UpdateColors can run
        /// before InitializeComponent has created the title bar.
        /// </summary>
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                if (titleBarPanel != null)
                {
                    titleBarPanel.BackColor = value;
                    titleLabel.BackColor = value;
                }
            }
        }

        /// <summary>
        /// The form has no native caption (FormBorderStyle.None), so the text is mirrored into the
        /// title label.
        /// </summary>
        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                titleLabel.Text = value;
            }
        }

        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = _theme.UIBackgroundColor;
                ForeColor = _theme.PrimaryTextColor;
                // The BackColor assignment above has already copied the background color onto the
                // title bar, so the recessed color must be set after it.
                if (titleBarPanel != null)
                {
                    titleBarPanel.BackColor = _theme.RecessedUIColor;
                    titleLabel.BackColor = _theme.RecessedUIColor;
                }
            }
        }

        /// <summary>
        /// Sets the padding to 1/32 inch, which forms the resize grab strip. At 96 DPI this is 3
        /// px; at 144 DPI, 4.5 rounds to even and gives 4 px.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            using (var g = CreateGraphics())
            {
                var x = (int)Math.Round(0.03125f * g.DpiX);
                Padding = new Padding(x);
            }
        }

        /// <summary>
        /// Draws a one-pixel border and fills the band from the top down to the title bar's bottom,
        /// so the padding around the title bar matches its color. The rectangle uses Width - 1 and
        /// Height - 1 because a one-pixel pen draws one pixel past the given size.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(_theme.RecessedUIColor, 1))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            using (var brush = new SolidBrush(_theme.RecessedUIColor))
            {
                e.Graphics.FillRectangle(brush, 0, 0, Width, titleBarPanel.Bottom);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Any state other than Normal, including Minimized, goes back to Normal.
        /// </summary>
        private void maximizeRestoreButton_Click(object sender, EventArgs e)
        {
            switch (WindowState)
            {
                case FormWindowState.Normal:
                    WindowState = FormWindowState.Maximized;
                    break;
                default:
                    WindowState = FormWindowState.Normal;
                    break;
            }
        }

        private void minimizeButton_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// There is no MouseDown handler, so the drag starts on the first left-button move.
        /// e.Location is relative to the header, which moves with the form: a grab at (50,10)
        /// followed by a move to (55,12) shifts the form by (5,2), and the grab point is back under
        /// the cursor.
        /// </summary>
        private void HeaderMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!_isMouseDown)
                {
                    _isMouseDown = true;
                    _mouseDownLocation = e.Location;
                }
                Location = new Point(Location.X + e.X - _mouseDownLocation.X, Location.Y + e.Y - _mouseDownLocation.Y);
            }
        }

        private void HeaderMouseUp(object sender, MouseEventArgs e)
        {
            _isMouseDown = false;
        }

        /// <summary>
        /// Fires only where no child control covers the form, in practice the padding strip. The
        /// cursor shape is updated only when no resize is active, and the direction is fixed once
        /// at the start. The SuspendLayout here is matched by the ResumeLayout in ResizeMouseUp.
        /// </summary>
        private void ResizeMouseMove(object sender, MouseEventArgs e)
        {
            if (AllowResize)
            {
                if (!_isResizing)
                {
                    UpdateCursor(e.Location);
                }
                if (e.Button == MouseButtons.Left)
                {
                    if (!_isResizing)
                    {
                        _isResizing = true;
                        _resizeMouseDownX = e.X;
                        _resizeMouseDownY = e.Y;
                        _resizeDirection = GetResizeDirection(e.Location);
                        SuspendLayout();
                        _resizeTimer.Start();
                    }
                    ResizeControl(e.Location);
                }
            }
        }

        /// <summary>
        /// Up and Down exclude each other, as do Left and Right. For Up, a press at y=2 followed by
        /// a move to y=-8 adds 10 to Height and moves Top up by the actual change, so a clamped
        /// height moves the edge only as far as the size changed.
        /// </summary>
        private void ResizeControl(Point pLocation)
        {
            if ((_resizeDirection & ResizeDirection.Up) == ResizeDirection.Up)
            {
                int oldHeight = Height;
                Height = Height - pLocation.Y + _resizeMouseDownY;
                if (Height != oldHeight)
                {
                    Top = Top + oldHeight - Height;
                }
            }
            else if ((_resizeDirection & ResizeDirection.Down) == ResizeDirection.Down)
            {
                int oldHeight = Height;
                Height = Height + pLocation.Y - _resizeMouseDownY;
                if (Height != oldHeight)
                {
                    _resizeMouseDownY = pLocation.Y;
                }
            }
            if ((_resizeDirection & ResizeDirection.Left) == ResizeDirection.Left)
            {
                int oldWidth = Width;
                Width = Width - pLocation.X + _resizeMouseDownX;
                if (Width != oldWidth)
                {
                    Left = Left + oldWidth - Width;
                }
            }
            else if ((_resizeDirection & ResizeDirection.Right) == ResizeDirection.Right)
            {
                int oldWidth = Width;
                Width = Width + pLocation.X - _resizeMouseDownX;
                if (Width != oldWidth)
                {
                    _resizeMouseDownX = pLocation.X;
                }
            }
        }

        /// <summary>
        /// Resuming and then suspending again applies the pending layout, so child controls reflow
        /// about every 100 ms while one suspension stays in place.
        /// </summary>
        private void _resizeTimer_Tick(object sender, EventArgs e)
        {
            ResumeLayout();
            SuspendLayout();
        }

        /// <summary>
        /// With 3 px padding on a 400x300 form, the point (1,299) yields Down|Left. A point exactly
        /// on the inner edge, such as y=297, counts as inside. If both vertical tests could hold,
        /// Up wins.
        /// </summary>
        private ResizeDirection GetResizeDirection(Point pLocation)
        {
            ResizeDirection resizeDirection = ResizeDirection.None;

            if (pLocation.Y < Padding.Top)
            {
                resizeDirection |= ResizeDirection.Up;
            }
            else if (pLocation.Y > (Height - Padding.Bottom))
            {
                resizeDirection |= ResizeDirection.Down;
            }

            if (pLocation.X < Padding.Left)
            {
                resizeDirection |= ResizeDirection.Left;
            }
            else if (pLocation.X > (Width - Padding.Right))
            {
                resizeDirection |= ResizeDirection.Right;
            }

            return resizeDirection;
        }

        /// <summary>
        /// Corners get diagonal cursors and edges get straight ones. Points inside the padding
        /// leave the cursor unchanged; ResizeMouseLeave resets it when the mouse leaves.
        /// </summary>
        private void UpdateCursor(Point pLocation)
        {
            if (pLocation.X < Padding.Left)
            {
                if (pLocation.Y < Padding.Top)
                {
                    Cursor = Cursors.SizeNWSE;
                }
                else if (pLocation.Y > (Height - Padding.Bottom))
                {
                    Cursor = Cursors.SizeNESW;
                }
                else
                {
                    Cursor = Cursors.SizeWE;
                }
            }
            else if (pLocation.X > (Width - Padding.Right))
            {
                if (pLocation.Y < Padding.Top)
                {
                    Cursor = Cursors.SizeNESW;
                }
                else if (pLocation.Y > (Height - Padding.Bottom))
                {
                    Cursor = Cursors.SizeNWSE;
                }
                else
                {
                    Cursor = Cursors.SizeWE;
                }
            }
            else if (pLocation.Y < Padding.Top ||
                     pLocation.Y > (Height - Padding.Bottom))
            {
                Cursor = Cursors.SizeNS;
            }
        }

        private void ResizeMouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Ends any resize drag, stops the timer and resumes layout so the final size is laid out.
        /// </summary>
        private void ResizeMouseUp(object sender, MouseEventArgs e)
        {
            _isResizing = false;
            _resizeDirection = ResizeDirection.None;
            _resizeTimer.Stop();
            ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= BaseDialog_ThemeChanged;
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// FormBorderStyle.None removes the native frame, which is why this class draws its own
        /// title bar and handles resizing itself. Both the title bar panel and the label forward
        /// mouse moves to the drag handlers. The null ImageName and literal tooltips set here are
        /// replaced by the constructor, which runs afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseDialog));
            this.baseContentPanel = new BBPanel();
            this.titleBarPanel = new BBPanel();
            this.minimizeButton = new BBButton();
            this.maximizeRestoreButton = new BBButton();
            this.closeButton = new BBButton();
            this.titleLabel = new BBLabel();
            this.titleBarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // baseContentPanel
            // 
            resources.ApplyResources(this.baseContentPanel, "baseContentPanel");
            this.baseContentPanel.Name = "baseContentPanel";
            // 
            // titleBarPanel
            // 
            this.titleBarPanel.Controls.Add(this.minimizeButton);
            this.titleBarPanel.Controls.Add(this.maximizeRestoreButton);
            this.titleBarPanel.Controls.Add(this.closeButton);
            this.titleBarPanel.Controls.Add(this.titleLabel);
            resources.ApplyResources(this.titleBarPanel, "titleBarPanel");
            this.titleBarPanel.Name = "titleBarPanel";
            this.titleBarPanel.MouseMove += new MouseEventHandler(this.HeaderMouseMove);
            this.titleBarPanel.MouseUp += new MouseEventHandler(this.HeaderMouseUp);
            // 
            // minimizeButton
            // 
            resources.ApplyResources(this.minimizeButton, "minimizeButton");
            this.minimizeButton.Borderless = true;
            this.minimizeButton.Command = null;
            this.minimizeButton.CommandParameter = null;
            this.minimizeButton.ImageName = null;
            this.minimizeButton.Name = "minimizeButton";
            this.minimizeButton.ToolTipText = "Minimize";
            this.minimizeButton.UseVisualStyleBackColor = false;
            this.minimizeButton.Click += new EventHandler(this.minimizeButton_Click);
            // 
            // maximizeRestoreButton
            // 
            resources.ApplyResources(this.maximizeRestoreButton, "maximizeRestoreButton");
            this.maximizeRestoreButton.Borderless = true;
            this.maximizeRestoreButton.Command = null;
            this.maximizeRestoreButton.CommandParameter = null;
            this.maximizeRestoreButton.ImageName = null;
            this.maximizeRestoreButton.Name = "maximizeRestoreButton";
            this.maximizeRestoreButton.ToolTipText = "Maximize/Restore";
            this.maximizeRestoreButton.UseVisualStyleBackColor = false;
            this.maximizeRestoreButton.Click += new EventHandler(this.maximizeRestoreButton_Click);
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Borderless = true;
            this.closeButton.Command = null;
            this.closeButton.CommandParameter = null;
            this.closeButton.ImageName = null;
            this.closeButton.Name = "closeButton";
            this.closeButton.ToolTipText = "Close";
            this.closeButton.UseVisualStyleBackColor = false;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.MouseMove += new MouseEventHandler(this.HeaderMouseMove);
            this.titleLabel.MouseUp += new MouseEventHandler(this.HeaderMouseUp);
            // 
            // BaseDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.baseContentPanel);
            this.Controls.Add(this.titleBarPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.MouseLeave += new EventHandler(this.ResizeMouseLeave);
            this.MouseMove += new MouseEventHandler(this.ResizeMouseMove);
            this.MouseUp += new MouseEventHandler(this.ResizeMouseUp);
            this.titleBarPanel.ResumeLayout(false);
            this.titleBarPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
