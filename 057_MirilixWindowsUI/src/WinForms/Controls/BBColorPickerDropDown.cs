using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.UI.WPF.Controls;

using UIElement = System.Windows.UIElement;
using WPFColor = System.Windows.Media.Color;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Drop-down that hosts the WPF colour picker popup through an ElementHost. With a colour source
    /// the picker is the palette popup limited to those colours; without one it is the full picker
    /// with custom colours and the advanced area.
    /// </summary>
    public class BBColorPickerDropDown : ToolStripDropDown
    {
        private const int DROPDOWN_BORDER_WIDTH = 2;
        private ElementHost _host;
        private ToolStripControlHost _toolstripHost;

        public event ColorChangeDelegate SelectedColorChanged;

        public BBColorPickerDropDown(IEnumerable<WPFColor> pColorSource)
        {
            HasCustomPalette = pColorSource != null;
            if (HasCustomPalette)
            {
                ColorPicker = new BBColorPickerPopupPalette { ColorSource = pColorSource };
            }
            else
            {
                ColorPicker = new BBColorPickerPopup();
            }
            ColorPicker.ColorChanged += ColorPicker_ColorChanged;
            ColorPicker.CloseRequested += ColorPicker_CloseRequested;
            // The eye dropper reads the screen, so the drop-down gets out of its way first.
            ColorPicker.BeforeEyeDropperGetColor += ColorPicker_CloseRequested;
            ColorPicker.ShowAdvancedChangedEvent += ColorPicker_ShowAdvancedChanged;

            _host = new ElementHost();
            _host.Child = (UIElement) ColorPicker;
            _host.Dock = DockStyle.Fill;
            _host.AutoSize = true;
            int pLength = FormsUtil.ScaleUIHiRes(DROPDOWN_BORDER_WIDTH);
            _toolstripHost = new ToolStripControlHost(_host);
            _toolstripHost.Padding = Padding.Empty;
            _toolstripHost.Margin = new Padding(pLength);
            _toolstripHost.AutoSize = true;
            Items.Add(_toolstripHost);
            Padding = Padding.Empty;
            Margin = Padding.Empty;
        }

        /// <summary>
        /// The hosted WPF picker
        /// </summary>
        public IBBColorPickerPopup ColorPicker { get; }

        /// <summary>
        /// True when the picker shows a given palette instead of the full colour picker
        /// </summary>
        public bool HasCustomPalette { get; }

        public bool AllowTransparent
        {
            get => ColorPicker.AllowTransparent;
            set => ColorPicker.AllowTransparent = value;
        }

        public bool ShowEyeDropper
        {
            get => ColorPicker.ShowEyeDropper;
            set => ColorPicker.ShowEyeDropper = value;
        }

        /// <summary>
        /// Opens a picker at a point of a control and hands each colour chosen in it to a handler.
        /// </summary>
        /// <param name="pControl">the control the location is relative to</param>
        /// <param name="pLocation">the location, in the control's coordinates</param>
        /// <param name="alpha">true to offer transparent</param>
        /// <param name="slider">true to open the full picker with its advanced area (spectrum and brightness slider)</param>
        /// <param name="initial">the colour selected when the picker opens</param>
        /// <param name="onColorChange">called with each colour chosen</param>
        /// <param name="source">the palette to pick from, or null for the full picker</param>
        public static void Show(Control pControl, Point pLocation, bool alpha, bool slider, Color initial, ColorChangeDelegate onColorChange, IEnumerable<WPFColor> source)
        {
            BBColorPickerDropDown dropDown = new BBColorPickerDropDown(source)
            {
                AllowTransparent = alpha,
                ShowEyeDropper = true
            };
            if (dropDown.ColorPicker is BBColorPickerPopup popup)
            {
                popup.ShowAdvanced = slider;
                popup.ApplyDesiredHeight();
            }
            // The initial colour is set before the handler is attached, so opening does not count
            // as a choice.
            dropDown.ColorPicker.SelectedColor = initial.ToWPF();
            dropDown.SelectedColorChanged += onColorChange;
            dropDown.Closed += (sender, e) => dropDown.Dispose();
            dropDown.Show(pControl, pLocation);
        }

        private void ColorPicker_ColorChanged(WPFColor pColor)
        {
            SelectedColorChanged?.Invoke(pColor.ToGDI());
        }

        private void ColorPicker_CloseRequested()
        {
            Close();
        }

        private void ColorPicker_ShowAdvancedChanged()
        {
            ColorPicker.ApplyDesiredHeight();
            _host.PerformLayout();
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ColorChanged stays hooked: the eye dropper closes the drop-down, and Show disposes it
                // on close, before the sampled colour arrives.
                ColorPicker.CloseRequested -= ColorPicker_CloseRequested;
                ColorPicker.BeforeEyeDropperGetColor -= ColorPicker_CloseRequested;
                ColorPicker.ShowAdvancedChangedEvent -= ColorPicker_ShowAdvancedChanged;
            }
            base.Dispose(disposing);
        }
    }
}
