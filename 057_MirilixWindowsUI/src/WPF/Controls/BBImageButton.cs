/*
 * Adds image and layout settings to a Button as dependency properties so a style or template can
 * bind them. These cover a DrawingBrush image, its size and minimum size, its position relative to
 * the text, the orientation, a selected flag and whether a border is drawn. The class only
 * declares these values with their defaults and adds no behavior, so its constructor is empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBImageButton : Button
    {
        #region Properties

        /// <summary>
        /// With no default metadata, Image starts null, and the getter's as-cast returns null in
        /// that case.
        /// </summary>
        public static readonly DependencyProperty ImageProperty
            = DependencyProperty.Register(nameof(Image), 
                typeof(DrawingBrush), 
                typeof(BBImageButton));

        /// <summary>
        /// Button has no selection state of its own, so only code or bindings change this flag from
        /// its false default.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty
            = DependencyProperty.Register(nameof(IsSelected),
                typeof(bool),
                typeof(BBImageButton),
                new PropertyMetadata(false));

        public static readonly DependencyProperty OrientationProperty
            = DependencyProperty.Register(nameof(Orientation), 
                typeof(Orientation), 
                typeof(BBImageButton),
                new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// Defaults to true, so a border is requested unless turned off.
        /// </summary>
        public static readonly DependencyProperty ShowBorderProperty
            = DependencyProperty.Register(nameof(ShowBorder),
                typeof(bool),
                typeof(BBImageButton),
                new PropertyMetadata(true));

        /// <summary>
        /// NaN marks the size as unset, which WPF layout treats as Auto when it is passed to a
        /// Width or Height.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty
            = DependencyProperty.Register(nameof(ImageWidth),
                typeof(double),
                typeof(BBImageButton),
                new PropertyMetadata(double.NaN));
    
        public static readonly DependencyProperty ImageHeightProperty
            = DependencyProperty.Register(nameof(ImageHeight),
                typeof(double),
                typeof(BBImageButton),
                new PropertyMetadata(double.NaN));
        
        /// <summary>
        /// The default is written as 20.0 because a dependency property default must match the
        /// registered double type exactly, and an int literal 20 would make registration throw.
        /// </summary>
        public static readonly DependencyProperty ImageMinWidthProperty
            = DependencyProperty.Register(nameof(ImageMinWidth),
                typeof(double),
                typeof(BBImageButton),
                new PropertyMetadata(20.0));
    
        public static readonly DependencyProperty ImageMinHeightProperty
                = DependencyProperty.Register(nameof(ImageMinHeight),
                    typeof(double),
                    typeof(BBImageButton),
                    new PropertyMetadata(20.0));
        
        /// <summary>
        /// Lists where the image sits relative to the text, with BeforeText as the registered
        /// default.
        /// </summary>
        public enum ImagePositionEnu
        {
            BeforeText,
            BeforeTextLessGap,
            AfterText,
        }

        public static readonly DependencyProperty ImagePositionProperty
            = DependencyProperty.Register(nameof(ImagePosition),
                typeof(ImagePositionEnu),
                typeof(BBImageButton),
                new PropertyMetadata(ImagePositionEnu.BeforeText));
        
        public DrawingBrush Image
        {
            // The as-cast returns null rather than throwing when no image is set.
            get => GetValue(ImageProperty) as DrawingBrush;
            set => SetValue(ImageProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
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

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public double ImageMinWidth
        {
            get => (double)GetValue(ImageMinWidthProperty);
            set => SetValue(ImageMinWidthProperty, value);
        }

        public double ImageMinHeight
        {
            get => (double)GetValue(ImageMinHeightProperty);
            set => SetValue(ImageMinHeightProperty, value);
        }
        
        public ImagePositionEnu ImagePosition
        {
            get => (ImagePositionEnu)GetValue(ImagePositionProperty);
            set => SetValue(ImagePositionProperty, value);
        }
        #endregion

        #region Constructors

        public BBImageButton()
        {
        }

        #endregion
    }
}
