/*
 * Panel that takes its colors from the global BBTheme and follows theme changes for as long as it
 * lives. The constructor applies BBTheme.Theme and subscribes to BBTheme.ThemeChanged. Each theme
 * change goes through the Theme setter, which recolors and repaints only when the theme actually
 * differs. When TakeParentBackColor is on, parent changes, parent back color changes and
 * UpdateBackground calls all hand the current theme to UpdateFakeTransparentBackground. Dispose
 * detaches the ThemeChanged handler.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class BBPanel : Panel, ITransparentBackgroundControl
    {
        /// <summary>
        /// Defaults to true and is hidden from designer serialization, so a value set in the
        /// designer is not written into the form's code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool TakeParentBackColor { get; set; } = true;

        private ITheme _theme;

        public BBPanel()
        {
            DoubleBuffered = true;

            // The theme is applied before InitializeComponent, while Parent is still null, so
            // UpdateColors falls back to the theme's UIBackgroundColor even when
            // TakeParentBackColor is true.
            UpdateToCurrentTheme();
            InitializeComponent();

            // The handler is removed in Dispose so the static ThemeChanged event does not keep
            // disposed panels alive.
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object sender, System.EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        /// <summary>
        /// Re-declared only to attach designer attributes; get and set pass straight through to
        /// Panel.AutoSize.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new bool AutoSize
        {
            get => base.AutoSize;
            set => base.AutoSize = value;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;
            set
            {
                // object.Equals handles null on either side, so assigning the same theme again, or
                // null twice, causes no recoloring or repaint.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Hidden from serialization so theme-derived colors are not persisted into designer code;
        /// RefreshProperties.All makes the property grid reread every property after a change.
        /// </summary>
        [RefreshProperties(RefreshProperties.All),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        [RefreshProperties(RefreshProperties.All),
         Browsable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.TakeParentBackColor)
            {
                this.UpdateFakeTransparentBackground(_theme);
            }
        }

        protected override void OnParentBackColorChanged(System.EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            if (this.TakeParentBackColor)
            {
                this.UpdateFakeTransparentBackground(_theme);
            }
        }

        /// <summary>
        /// Reapplies the parent-derived background on demand and does nothing when
        /// TakeParentBackColor is false.
        /// </summary>
        public void UpdateBackground()
        {
            if (this.TakeParentBackColor)
            {
                this.UpdateFakeTransparentBackground(_theme);
            }
        }

        private void UpdateColors()
        {
            // With no theme the colors are left as they are.
            if (_theme != null)
            {
                if (this.TakeParentBackColor)
                {
                    BackColor = this.Parent?.BackColor ?? _theme.UIBackgroundColor;
                }
                else
                {
                    BackColor = _theme.UIBackgroundColor;
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= OnThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
