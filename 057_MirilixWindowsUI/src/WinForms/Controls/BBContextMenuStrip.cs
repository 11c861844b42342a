/*
 * Context menu strip that takes its back colour and renderer from the global BBTheme theme and
 * follows BBTheme.ThemeChanged until it is disposed. Construction applies the theme first, then
 * sets image scaling and hooks the theme and Opened events. Adding items hands each
 * NorraReltripMenuItem the current theme and flags the menu, so the next Opened event lays it out
 * and calls NorraReltripRenderer.AdjustMenuItemHeights once. An opening whose left edge lies at or
 * past the right edge of the screen under the cursor is cancelled and re-shown later, flush with
 * that edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class BBContextMenuStrip : ContextMenuStrip
    {
        private ITheme _theme;
        private IContainer components;

        public BBContextMenuStrip(IContainer pContainer)
            : base(pContainer)
        {
            Init();
        }

        public BBContextMenuStrip()
        {
            Init();
        }

        private void Init()
        {
            // The theme is applied before the components container is created; UpdateColors sets
            // BackColor and a new NorraReltripRenderer only when the theme is not null.
            UpdateToCurrentTheme();
            InitializeComponent();
            ImageScalingSize = FormsUtil.ImageScalingSize;
            // The handler is removed in Dispose, so the global theme event does not keep the menu
            // alive.
            BBTheme.ThemeChanged += OnThemeChanged;
            Opened += OnOpened;
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);

            // The screen is the one under the cursor; if the menu would start at or past its right
            // edge it would open off-screen, so this opening is cancelled.
            Rectangle screenRect = Screen.FromPoint(Cursor.Position).Bounds;
            if (Bounds.Left >= screenRect.Right)
            {
                e.Cancel = true;
                // Re-shown at x = screen right minus menu width with the same Y, e.g. right edge
                // 1920 and width 200 give x 1720; deferring keeps Show out of the Opening handler,
                // and the repeated OnOpening then finds the left edge on screen and lets it open.
                SafeDeferredInvoke(() => Show(new Point(screenRect.Right - Width, Location.Y), ToolStripDropDownDirection.Right));
            }
        }

        private void SafeDeferredInvoke(Action action)
        {
#pragma warning disable IDE0039 // Use local function
            // BeginInvoke needs a window handle, so one is created first for a menu that has never
            // been shown.
            if (!IsHandleCreated)
            {
                CreateHandle();
            }

            BeginInvoke(action);
#pragma warning restore IDE0039 // Use local function
        }

        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            if (e.Item is NorraReltripMenuItem item)
            {
                item.Theme = _theme;
            }

            // New items can change row heights, so the next Opened event re-measures them.
            DropDownNeedsHeightAdjustment = true;

            base.OnItemAdded(e);
        }

        private void OnOpened(object sender, EventArgs cancelEventArgs)
        {
            // Layout runs before heights are adjusted so the items have their final sizes.
            PerformLayout();
            if (DropDownNeedsHeightAdjustment)
            {
                DropDownNeedsHeightAdjustment = false;
                NorraReltripRenderer.AdjustMenuItemHeights(Items);
            }
        }

        private bool DropDownNeedsHeightAdjustment { get; set; }

        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new bool AutoSize
        {
            get => base.AutoSize;

            set => base.AutoSize = value;
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;

            set
            {
                // Assigning the same theme again skips rebuilding the renderer and repainting; a
                // null theme is stored, but UpdateColors then leaves the current colours in place.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// BackColor and ForeColor come from the theme, so they are hidden from designer
        /// serialization and not written into form code.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public new Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = _theme.UIForegroundColor;
                Renderer = new NorraReltripRenderer(_theme);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                BBTheme.ThemeChanged -= OnThemeChanged;
            }
            
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
