// A split button of the NorraReltrip tool strip that takes a theme image name, in the manner of
// NorraReltripDropDownButton beside it. Its callers: NorraReltrip.MinWidth,
// NorraReltripRenderer.OnRenderSplitButtonBackground (FocusedColor, MouseOverButton, MouseOverDropDownButton) and
// 100's toolbars (ToolbarManager, Feature, BB3DHoverBar, DockTabModelTable: the (toolTipText, imageName, [items,]
// text) constructors and ImageName).
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Themed toolbar split button: its icon is looked up by name in the current theme and reloaded
    /// when the theme changes; it tracks which of its two halves the mouse is over for the renderer.
    /// </summary>
    public class NorraReltripSplitButton : ToolStripSplitButton
    {
        private ITheme _theme;
        private string _imageName;

        public NorraReltripSplitButton(string toolTipText, string pImageName, string text = "") : base(text)
        {
            Init(toolTipText, text);
            ImageName = pImageName;
        }

        public NorraReltripSplitButton(string toolTipText, string pImageName, ToolStripItem[] dropdownItems, string text = "") : this(toolTipText, pImageName, text)
        {
            DropDownItems.AddRange(dropdownItems);
        }

        /// <summary>The colour the renderer blends toward for hover, pressed and checked states.</summary>
        public Color FocusedColor => _theme != null ? _theme.ItemFocusedColor : SystemColors.Highlight;

        /// <summary>The mouse is over the main (button) half.</summary>
        public bool MouseOverButton { get; private set; }

        /// <summary>The mouse is over the arrow (drop-down) half.</summary>
        public bool MouseOverDropDownButton { get; private set; }

        public string ImageName
        {
            get => _imageName;
            set
            {
                if (!Equals(value, _imageName))
                {
                    _imageName = value;
                    Image = _theme?.Images.GetImageFromName(_imageName);
                }
            }
        }

        private void Init(string toolTipText, string text)
        {
            Theme = BBTheme.Theme;
            BBTheme.ThemeChanged += delegate { Theme = BBTheme.Theme; };
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
            Margin = new Padding(0);
            ToolTipText = !String.IsNullOrEmpty(toolTipText) ? toolTipText : text;
        }

        private ITheme Theme
        {
            set
            {
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    if (_theme != null)
                    {
                        BackColor = _theme.UIBackgroundColor;
                        Font = _theme.FontFactory.CreateBodyFont();
                        Image = _theme.Images.GetImageFromName(_imageName);
                    }
                    Invalidate();
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool overButton = ButtonBounds.Contains(e.Location);
            bool overDropDown = DropDownButtonBounds.Contains(e.Location);
            if (overButton != MouseOverButton || overDropDown != MouseOverDropDownButton)
            {
                MouseOverButton = overButton;
                MouseOverDropDownButton = overDropDown;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            MouseOverButton = false;
            MouseOverDropDownButton = false;
            Invalidate();
            base.OnMouseLeave(e);
        }
    }

    /// <summary>
    /// Split button whose main half can be checked (the renderer draws the checked state on it).
    /// </summary>
    public class NorraReltripSplitToggleButton : NorraReltripSplitButton
    {
        private CheckState _checkState = CheckState.Unchecked;

        public NorraReltripSplitToggleButton(string toolTipText, string pImageName, string text = "") : base(toolTipText, pImageName, text)
        {
        }

        public bool Checked
        {
            get => _checkState != CheckState.Unchecked;
            set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
        }

        public CheckState CheckState
        {
            get => _checkState;
            set
            {
                if (_checkState != value)
                {
                    _checkState = value;
                    Invalidate();
                }
            }
        }
    }
}
