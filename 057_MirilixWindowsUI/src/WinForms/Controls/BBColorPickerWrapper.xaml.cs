/*
 * WPF user control that holds a chosen color and an expanded flag, binding its own XAML to itself.
 * Each property notifies bindings through PropertyChanged only when its value actually changes. A
 * new color is also pushed out through SelectedColorChanged, and the expanded flag turning false
 * raises ColorPickerPopupClosed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Interaction logic for BBColorPickerWrapper.xaml
    /// </summary>
    /// <remarks>
    /// The BBColorPickerWrapper class acts as the visual (WPF) component
    /// to the BBColorPicker (WinForms) control.
    /// </remarks>
    public partial class BBColorPickerWrapper : UserControl, INotifyPropertyChanged
    {
        private Color _selectedColor;
        private bool  _isExpanded              = false;

        public BBColorPickerWrapper()
        {
            InitializeComponent();
            // Using itself as DataContext lets the XAML bind straight to SelectedColor and
            // IsExpanded.
            this.DataContext = this;
        }

        //
        // Properties
        //

        public event PropertyChangedEventHandler PropertyChanged;

        public Color SelectedColor
        {
            get => _selectedColor;
            set 
            {
                // Assigning an equal color raises nothing, so a binding that writes back the same
                // value causes no events.
                if (!_selectedColor.Equals(value))
                {
                    _selectedColor = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedColor)));
                    // Handlers get the color after the field is stored and bindings are notified.
                    SelectedColorChanged?.Invoke(_selectedColor);
                }
            }
        }

        public event WpfColorChangeDelegate SelectedColorChanged;
        public event WpfColorPickerPopupClosedDelegate ColorPickerPopupClosed;

        public bool IsExpanded
        {
            get => _isExpanded;
            set 
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));
                    // Only a change from true to false reports the popup closing; opening raises
                    // just PropertyChanged.
                    if(!value) 
                    {
                        ColorPickerPopupClosed?.Invoke();
                    }
                }
            }
        }
    }
}
