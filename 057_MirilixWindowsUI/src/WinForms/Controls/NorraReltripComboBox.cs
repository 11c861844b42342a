/*
 * A tool strip item that hosts a BBDropDownEditable and exposes the inner BBDropDown's text,
 * items, selection, style, sizing and SelectedIndexChanged event as its own members. It styles
 * itself from BBTheme.Theme with the menu font and follows BBTheme.ThemeChanged until it is
 * disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class NorraReltripComboBox : ToolStripControlHost
    {
        public NorraReltripComboBox() : base(new BBDropDownEditable())
        {
            Init();
        }

        /// <summary>
        /// Null when the hosted control is not a BBDropDownEditable, and every forwarding member
        /// below dereferences it.
        /// </summary>
        public BBDropDown DropDown => (Control as BBDropDownEditable)?.DropDown;

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The text is written to both the host and the inner drop-down, while the getter
                // reads only the host.
                base.Text = value;
                DropDown.Text = value;
            }
        }

        private ITheme _theme;

        private void Init()
        {
            Theme = BBTheme.Theme;
            // The theme event holds this item weakly; Dispose removes the handler, so a disposed
            // item is not restyled before it is collected.
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object sender, EventArgs e)
        {
            Theme = BBTheme.Theme;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= OnThemeChanged;
            }
            base.Dispose(disposing);
        }

        private ITheme Theme
        {
            get
            {
                return _theme;
            }
            // Returns early for the same theme, which includes null to null. UpdateThemeProperties
            // reads _theme without checking for null, so the setter expects a non-null theme.
            set
            {
                if (Equals(_theme, value))
                {
                    return;
                }
                _theme = value;
                UpdateThemeProperties();
                Invalidate();
            }
        }

        private void UpdateThemeProperties()
        {
            BackColor = _theme.UIBackgroundColor;
            ForeColor = _theme.PrimaryTextColor;
            // The menu font sets this item apart from NorraReltripDropDown, which uses the body
            // font.
            this.Font = _theme.FontFactory.CreateMenuFont();
        }

        public object SelectedItem
        {
            get { return DropDown.SelectedItem; }
            set { DropDown.SelectedItem = value; }
        }

        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return DropDown.DropDownStyle;
            }
            set
            {
                DropDown.DropDownStyle = value;
            }
        }

        public event EventHandler SelectedIndexChanged
        {
            // Handlers are attached to the inner control, so that control, not this host, raises
            // them.
            add
            {
                DropDown.SelectedIndexChanged += value;
            }
            remove
            {
                DropDown.SelectedIndexChanged -= value;
            }
        }

        public ComboBox.ObjectCollection Items
        {
            get
            {
                return DropDown.Items;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return DropDown.SelectedIndex;
            }
            set
            {
                DropDown.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Returns the same inner control as DropDown, typed as ComboBox.
        /// </summary>
        public ComboBox ComboBox => DropDown;

        public int MaxDropDownItems
        {
            get { return DropDown.MaxDropDownItems; }
            set { DropDown.MaxDropDownItems = value; }
        }

        public int DropDownWidth
        {
            get { return DropDown.DropDownWidth; }
            set { DropDown.DropDownWidth = value; }
        }

        /// <summary>
        /// Call BeginUpdate and EndUpdate in pairs around bulk changes to Items to suspend
        /// redrawing of the inner list.
        /// </summary>
        public void BeginUpdate()
        {
            DropDown.BeginUpdate();
        }

        public void EndUpdate()
        {
            DropDown.EndUpdate();
        }
    }
}
