/*
 * A tool strip button that shows a color swatch, opens a BBColorPickerDropDown beneath itself on a
 * click and closes it on the next click. The chosen color is held by the drop-down's ColorPicker
 * and exposed as BackColor, converted between WPF and GDI colors, and changes are raised again as
 * SelectedColorChanged and repaint the button. Opening and closing the drop-down set Checked, and
 * OnPaint draws the whole button from theme colors chosen by its pressed, hover, checked and
 * enabled state, rescaling the corner radius and border width when the DPI changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;

using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.UI.WPF.Controls;

using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;

using WPFColor = System.Windows.Media.Color;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class NorraReltripColorPicker : NorraReltripButton
    {
        /// <summary>
        /// Maps to the picker's selected color, and no selection reads as Transparent. Because this
        /// uses new rather than override, code in NorraReltripButton that assigns BackColor sets
        /// the item's own color and not the chosen color.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor
        {
            get => ColorPicker.SelectedColor == null ? Color.Transparent : ColorPicker.SelectedColor.Value.ToGDI();
            set => ColorPicker.SelectedColor = value.ToWPF();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowEyeDropper { get => ColorPicker.ShowEyeDropper; set => ColorPicker.ShowEyeDropper = value; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowTransparent { get => ColorPicker.AllowTransparent; set => ColorPicker.AllowTransparent = value; }

        /// <summary>
        /// Every picker property of this class forwards to this popup.
        /// </summary>
        public IBBColorPickerPopup ColorPicker { get => _colorPickerDropDown.ColorPicker; }

        private const int DEFAULT_CORNER_RADIUS = 3;
        private const int DEFAULT_BORDER_WIDTH = 1;

        public event ColorChangeDelegate SelectedColorChanged;

        private BBColorPickerDropDown _colorPickerDropDown;
        private IContainer components;
        /// <summary>
        /// Starts at 96 DPI, so at 96 DPI the default radius and border width are kept and
        /// UpdateSizes does not run.
        /// </summary>
        private float _currentCalculatedDpi = 96.0f;
        private int _cornerRadius = DEFAULT_CORNER_RADIUS;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;

        public NorraReltripColorPicker(string toolTipText) : base(toolTipText, "", "")
        {
            InitializeComponent();

            // Created only after the base constructor has finished, so the base class's theme
            // setup runs before the drop-down exists.
            _colorPickerDropDown = new BBColorPickerDropDown(null);
            _colorPickerDropDown.Parent = Parent;
            
            int size = FormsUtil.ScaleUIHiRes(32);
            Size = new Size(size, size);
            Image = Themes.BBTheme.Theme.Images.Transparent;

            // Raise the selected color changed when the color changes
            _colorPickerDropDown.SelectedColorChanged += (color) =>
            {
                SelectedColorChanged?.Invoke(color);
                Invalidate();
            };

            // Checked stays true while the drop-down is open, so OnPaint draws the checked colors.
            _colorPickerDropDown.Opening += (sender, e) =>
            {
                Checked = true;
            };

            _colorPickerDropDown.Closing += (sender, e) =>
            {
                Checked = false;
            };

            Click += OnClick;
        }

        private void OnClick(object sender, EventArgs eventArgs)
        {
            if (_colorPickerDropDown.Visible)
            {
                _colorPickerDropDown.Hide();
            }
            else
            {
                // Bounds are relative to the owning strip, so converting the bottom-left corner
                // through Parent gives the screen point just under the button.
                Point pos = Parent.PointToScreen(new Point(Bounds.Left, Bounds.Bottom));
                _colorPickerDropDown.Show(pos);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Radius and border width are recomputed only when the DPI differs from the cached one
            // by more than GraphicsEpsilon.
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(e.Graphics.DpiX);
            }
                

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // Pressed takes priority over hover, and hover over checked, each with a separate
            // opacity when checked. An idle, unchecked button keeps alpha 0, and base.OnPaint is
            // not called, so this method draws everything.
            double alpha = 0;
            if (Pressed)
            {
                alpha = Checked ? Themes.BBTheme.Theme.SelectedPressedOpacity : Themes.BBTheme.Theme.PressedOpacity;
            }
            else if (Selected)
            {
                alpha = Checked ? Themes.BBTheme.Theme.SelectedHoverOpacity : Themes.BBTheme.Theme.HoverOpacity;
            }
            else if (Checked)
            {
                alpha = Themes.BBTheme.Theme.SelectedOpacity;
            }

            Color fill = ExtendedGraphics.CalculateColorBlend(Themes.BBTheme.Theme.UIBackgroundColor, Themes.BBTheme.Theme.ItemFocusedColor, alpha);
            Color border = Checked ? Themes.BBTheme.Theme.ItemFocusedColor : Themes.BBTheme.Theme.ControlOutlineColor;
            // A disabled button gets a plain background fill and a faded outline, and the inner
            // swatch below is skipped.
            if (!Enabled)
            {
                fill = Themes.BBTheme.Theme.UIBackgroundColor;
                border = ExtendedGraphics.CalculateColorBlend(
                    Themes.BBTheme.Theme.UIBackgroundColor,
                    Themes.BBTheme.Theme.ControlOutlineColor,
                    Themes.BBTheme.Theme.DisabledTextOpacity);
            }

            //draw border
            int size = FormsUtil.ScaleUIHiRes(25);
            // In base values on the 32-pixel item, the outer square covers 5 to 30 and the inner
            // swatch covers 10 to 25, so both are centered at 17.5.
            int inset = FormsUtil.ScaleUIHiRes(5);
            using (Pen pen = new Pen(border, _borderWidth))
            using (SolidBrush brush = new SolidBrush(fill))
            {
                ExtendedGraphics.DrawRoundedRectangleWithFill(e.Graphics, new Rectangle(inset, inset, size, size), _cornerRadius, pen, brush, true);
            }

            if (Enabled)
            {
                //draw base color
                size = FormsUtil.ScaleUIHiRes(15);
                inset = FormsUtil.ScaleUIHiRes(10);

                // Fills with the chosen color through BackColor, which is Transparent when nothing
                // is selected.
                using (SolidBrush brush = new SolidBrush(BackColor))
                {
                    ExtendedGraphics.FillRoundedRectangle(e.Graphics, new Rectangle(inset, inset, size, size), _cornerRadius, brush);
                }
            }
        }

        private void UpdateSizes(float pNewDpi)
        {
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CORNER_RADIUS, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);
            // The DPI is cached only after both values are scaled, so the check in OnPaint matches
            // the sizes currently in use.
            _currentCalculatedDpi = pNewDpi;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The drop-down belongs to this button and is not added to components, so it is
            // disposed separately.
            if (disposing && _colorPickerDropDown != null)
            {
                _colorPickerDropDown.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
