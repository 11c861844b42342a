/*
 * A tool strip item that hosts a BBDropDown directly and forwards its items, selection, sizing and
 * SelectedIndexChanged event. It is styled from BBTheme.Theme with the body font and restyled on
 * BBTheme.ThemeChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class NorraReltripDropDown : ToolStripControlHost
    {
        public NorraReltripDropDown() : base(new BBDropDown())
        {
            Init();
        }

        /// <summary>
        /// Null only if the hosted control is not a BBDropDown, and the members below dereference
        /// it.
        /// </summary>
        public BBDropDown DropDown => Control as BBDropDown;

        protected override void Dispose(bool disposing)
        {
            // Here the theme handler is removed on every Dispose call, whatever the disposing
            // flag, and only after the base has disposed the hosted control.
            base.Dispose(disposing);
            BBTheme.ThemeChanged -= OnThemeChanged;
        }

        private ITheme _theme;

        private void Init()
        {
            Theme = BBTheme.Theme;
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object o, EventArgs e)
        {
            Theme = BBTheme.Theme;
        }

        private ITheme Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                // Assigning the same theme returns at once, and a new theme is applied in full
                // before the repaint.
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
            // Expects a non-null _theme, because each line dereferences it.
            BackColor = _theme.UIBackgroundColor;
            ForeColor = _theme.PrimaryTextColor;
            this.Font = _theme.FontFactory.CreateBodyFont();
        }

        public object SelectedItem
        {
            get { return DropDown.SelectedItem; }
            set { DropDown.SelectedItem = value; }
        }

        public event EventHandler SelectedIndexChanged
        {
            // Subscriptions go straight to the hosted BBDropDown, so handlers see it as the event
            // source.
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
        /// Pair BeginUpdate with EndUpdate while filling Items so the list is redrawn once at the
        /// end.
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
