/*
 * Provides two themed WinForms containers, a table layout panel and a tab page, built on the same
 * pattern. Each reads BBTheme.Theme in its constructor and subscribes to BBTheme.ThemeChanged to
 * read it again. Its Theme setter copies the theme's background and primary text colours onto the
 * control and repaints, and Dispose removes the subscription. The table layout also turns on
 * double buffering. As an ITransparentBackgroundControl, it passes itself and its theme to
 * WinFormsUtilities.UpdateFakeTransparentBackground when its parent changes or UpdateBackground is
 * called.
 */
using Mirilix.Windows.UI.Themes.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// TableLayoutPanel implementation to support Mirilix Theming.
    /// </summary>
    public class BBTableLayout : TableLayoutPanel, ITransparentBackgroundControl
    {
        #region Constructor

        public BBTableLayout()
        {
            // Double buffering paints through an off-screen buffer, which reduces flicker when the
            // panel and its cells repaint.
            DoubleBuffered = true;
            UpdateToCurrentTheme();
            InitializeComponent();

            // Dispose removes this subscription; if it were left attached, the theme event would
            // keep reaching the panel after disposal.
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }


        #endregion Constructor

        #region Properties

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                // Setting the same theme again does nothing. A null theme is stored, but
                // UpdateColors leaves the current colours in place.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // The base handler runs first, so Parent already holds the new parent when the helper
            // receives this panel.
            base.OnParentChanged(e);
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        /// <summary>
        /// Lets outside code make the same helper call on demand, without the panel having to be
        /// re-parented.
        /// </summary>
        public void UpdateBackground()
        {
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                // Unlike the switch, which copies its parent, the panel takes the theme's own
                // background colour.
                BackColor = _theme.UIBackgroundColor;
                ForeColor = _theme.PrimaryTextColor;
            }
        }
        #endregion Properties

        #region Overrides

        /// <summary>
        /// Font, BackColor and ForeColor are re-declared only for their attributes.
        /// RefreshProperties.All refreshes the property grid on change, and Hidden keeps the values
        /// out of generated code, so theme colours are not frozen there.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The theme subscription is removed only when disposing, after the component container
            // has been disposed.
            if (disposing) BBTheme.ThemeChanged -= OnThemeChanged;
            base.Dispose(disposing);
        }

        #endregion Overrides

        private System.ComponentModel.IContainer components = null;

        #region Private Helpers

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private ITheme _theme;
        #endregion Private Helpers
    }

    /// <summary>
    /// TabPage class to support Mirilix Theming
    /// </summary>
    public class BBTabPage : TabPage
    {
        #region Constructor

        /// <summary>
        /// Unlike the table layout, the tab page is not double buffered and has no parent hook; the
        /// theme only sets its colours.
        /// </summary>
        public BBTabPage()
        {
            UpdateToCurrentTheme();
            InitializeComponent();

            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        #endregion Constructor

        #region Properties
        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                // Setting the same theme again skips recolouring; a null theme leaves the colours
                // as they are.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }
        #endregion Properties

        #region Widgets
        private void UpdateColors()
        {
            if (_theme != null)
            {
                // Uses the same two theme colours as the table layout, so a tab page and a panel
                // placed on it match.
                BackColor = _theme.UIBackgroundColor;
                ForeColor = _theme.PrimaryTextColor;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribes only on the disposing path, before the base class disposes.
            if (disposing) BBTheme.ThemeChanged -= OnThemeChanged;
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #endregion Widgets

        #region Private Helpers

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private ITheme _theme;
        #endregion Private Helpers
    }
}
