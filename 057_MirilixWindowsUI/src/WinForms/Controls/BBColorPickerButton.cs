using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.WPF;

using WPFColor = System.Windows.Media.Color;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Button of the property panels that shows a colour as its back colour and opens a
    /// BBColorPickerDropDown below itself to choose another; a colour chosen there becomes the
    /// back colour and is reported through SelectedColorChanged.
    /// </summary>
    public class BBColorPickerButton : Button
    {
        private BBColorPickerDropDown _dropDown;
        private IEnumerable<WPFColor> _colorSource;
        private bool _allowTransparent;
        private bool _showEyeDropper;

        public event ColorChangeDelegate SelectedColorChanged;
        public event ColorPickerPopupClosedDelagate ColorPickerPopupClosed;

        public BBColorPickerButton()
        {
            FlatStyle = FlatStyle.Flat;
            Click += OnClick;
        }

        /// <summary>
        /// The palette the picker offers, or null for the full picker; a change makes a new picker.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<WPFColor> ColorSource
        {
            get => _colorSource;
            set
            {
                _colorSource = value;
                if (_dropDown != null)
                {
                    FreeDropDown();
                }
            }
        }

        public bool AllowTransparent
        {
            get => _allowTransparent;
            set
            {
                _allowTransparent = value;
                if (_dropDown != null)
                {
                    _dropDown.AllowTransparent = value;
                }
            }
        }

        public bool ShowEyeDropper
        {
            get => _showEyeDropper;
            set
            {
                _showEyeDropper = value;
                if (_dropDown != null)
                {
                    _dropDown.ShowEyeDropper = value;
                }
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            if (_dropDown != null && _dropDown.Visible)
            {
                _dropDown.Close();
                return;
            }
            if (_dropDown == null)
            {
                _dropDown = new BBColorPickerDropDown(_colorSource)
                {
                    AllowTransparent = _allowTransparent,
                    ShowEyeDropper = _showEyeDropper
                };
                _dropDown.SelectedColorChanged += DropDown_SelectedColorChanged;
                _dropDown.Closed += DropDown_Closed;
            }
            // The picker opens on the button's colour, without reporting it as a choice.
            _dropDown.SelectedColorChanged -= DropDown_SelectedColorChanged;
            _dropDown.ColorPicker.SelectedColor = BackColor.ToWPF();
            _dropDown.SelectedColorChanged += DropDown_SelectedColorChanged;
            _dropDown.Show(this, new Point(0, Height));
        }

        private void DropDown_SelectedColorChanged(Color pColor)
        {
            BackColor = pColor;
            SelectedColorChanged?.Invoke(pColor);
        }

        private void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ColorPickerPopupClosed?.Invoke();
        }

        private void FreeDropDown()
        {
            _dropDown.SelectedColorChanged -= DropDown_SelectedColorChanged;
            _dropDown.Closed -= DropDown_Closed;
            _dropDown.Dispose();
            _dropDown = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _dropDown != null)
            {
                FreeDropDown();
            }
            base.Dispose(disposing);
        }
    }
}
