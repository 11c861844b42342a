/*
 * Gives a ToggleButton the same image, orientation and border settings as BBImageButton, plus a
 * SelectionLocation value, all as dependency properties with defaults that a style or template can
 * bind. The checked state itself comes from ToggleButton, and the class adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBImageToggleButton : ToggleButton
    {
        #region Properties
        /// <summary>
        /// With no default given, Image starts null.
        /// </summary>
        public static readonly DependencyProperty ImageProperty
            = DependencyProperty.Register(nameof(Image), 
                typeof(DrawingBrush), 
                typeof(BBImageToggleButton));
        
        public static readonly DependencyProperty OrientationProperty
            = DependencyProperty.Register(nameof(Orientation), 
                typeof(Orientation), 
                typeof(BBImageToggleButton), 
                new PropertyMetadata(Orientation.Horizontal));

        public static readonly DependencyProperty ShowBorderProperty
            = DependencyProperty.Register(nameof(ShowBorder), 
                typeof(bool), 
                typeof(BBImageToggleButton), 
                new PropertyMetadata(true));
        
        /// <summary>
        /// Defaults to the Bottom value of ImageToggleButtonSelectionLocation, and the class only
        /// stores it.
        /// </summary>
        public static readonly DependencyProperty SelectionLocationProperty
            = DependencyProperty.Register(nameof(SelectionLocation), 
                typeof(ImageToggleButtonSelectionLocation), 
                typeof(BBImageToggleButton), 
                new PropertyMetadata(ImageToggleButtonSelectionLocation.Bottom));

        
        public DrawingBrush Image
        {
            get => GetValue(ImageProperty) as DrawingBrush;
            set => SetValue(ImageProperty, value);
        }
        
        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }
        
        public bool ShowBorder
        {
            get => (bool)GetValue(ShowBorderProperty);
            set => SetValue(ShowBorderProperty, value);
        }
        
        public ImageToggleButtonSelectionLocation SelectionLocation
        {
            // The direct cast never meets another type, because SetValue rejects values not of the
            // registered enum type.
            get => (ImageToggleButtonSelectionLocation)GetValue(SelectionLocationProperty);
            set => SetValue(SelectionLocationProperty, value);
        }
        #endregion
    }
}
