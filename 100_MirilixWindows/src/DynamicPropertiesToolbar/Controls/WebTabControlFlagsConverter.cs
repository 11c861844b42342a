/*
 * Two one-way WPF value converters, each of whose ConvertBack throws NotSupportedException. One
 * maps a flags value to bool or Visibility by whether it holds every bit of the converter
 * parameter. The other turns a favorite's icon key into an ImageSource.
 */
namespace Mirilix.Windows.DynamicPropertiesToolbar.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using Mirilix.Revu.Model.Core.Enums;
    using System.Drawing;
    using Mirilix.Windows.UI.WPF.Converters;

    public class WebTabControlFlagsConverter : IValueConverter
    {
        /// <summary>
        /// The parameter is cast, so it must be a boxed WebTabControlFlagsEnum. Every parameter bit
        /// must be set: value bits 1 and 2 with parameter bit 1 give true or Visible, while
        /// parameter bits 1 and 4 give false or Collapsed, and a zero parameter always matches.
        /// Other target types get null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            WebTabControlFlagsEnum controlFlags = (WebTabControlFlagsEnum)value;
            WebTabControlFlagsEnum parameterFlags = (WebTabControlFlagsEnum)parameter;

            if ((controlFlags & parameterFlags) == parameterFlags)
            {
                if (targetType == typeof(bool))
                {
                    return true;
                }

                if (targetType == typeof(Visibility))
                {
                    return Visibility.Visible;
                }
            }

            if (targetType == typeof(bool))
            {
                return false;
            }

            if (targetType == typeof(Visibility))
            {
                return Visibility.Collapsed;
            }

            return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class WebFavoritesIconConverter : IValueConverter
    {
        private ImageToImageSourceConverter _imageConverter = new ImageToImageSourceConverter();
        /// <summary>
        /// The string value keys the favorites manager's icon images, and the image goes through
        /// ImageToImageSourceConverter with the current culture instead of the one passed in.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string iconPath = (string)value;
            Image img = Revu.Application.WebFavoritesManager.Icons.Images[iconPath];
            return _imageConverter.Convert(img, typeof(System.Windows.Media.ImageSource), null, System.Globalization.CultureInfo.CurrentCulture);
            }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
