/*
 * Provides two one-way WPF value converters. ServerConfigImageConverter turns a string into a
 * DrawingBrush: it parses inline DrawingBrush XAML, or it treats the string as an application
 * resource key. When it has no result, it returns Binding.DoNothing, which leaves the target value
 * unchanged. IsDockedOnBottomToMarginConverter maps the docked-on-bottom flag to a right margin.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.IO;
using System.Text;

namespace Mirilix.Windows.Tabs
{ 
    [ValueConversion(typeof(string), typeof(DrawingBrush))]
    public class ServerConfigImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            try
            {
                string strBrush = value as string;
                if (strBrush != null)
                {
                    // The prefix check is case-sensitive, so any other string, including one with
                    // leading whitespace, takes the resource-key branch.
                    if (strBrush.StartsWith("<DrawingBrush"))
                    {
                        using (var stream = new MemoryStream(Encoding.ASCII.GetBytes(strBrush)))
                        {
                            // If the parsed root is not a DrawingBrush, the code falls through to
                            // DoNothing.
                            if(XamlReader.Load(stream) is DrawingBrush drawingBrush)
                            {
                                return drawingBrush;
                            }
                        }
                    }
                    else
                    {
                        // If the resource exists but is not a DrawingBrush, this returns null
                        // rather than DoNothing.
                        return System.Windows.Application.Current.FindResource(strBrush) as System.Windows.Media.DrawingBrush;
                    }
                }
            }
            catch(System.Exception)
            {
                // XAML parse errors and missing resource keys, which make FindResource throw, both
                // end here.
                return System.Windows.Data.Binding.DoNothing;
            }
            // Reached for a null or non-string value, or for XAML whose root is not a
            // DrawingBrush.
            return System.Windows.Data.Binding.DoNothing;
        }
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }

    [ValueConversion(typeof(bool), typeof(System.Windows.Thickness))]
    public class IsDockedOnBottomToMarginConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or a non-bool value gives a zero margin.
            var dockedOnBottom = o as bool? ;

            if (dockedOnBottom != null)
            {
                bool isDockOnBottom = (bool)dockedOnBottom;

                // For example, true gives Thickness(0, 0, 35, 0), a 35-unit right margin, and
                // false gives no margin.
                return isDockOnBottom ?
                    new System.Windows.Thickness(0, 0, 35, 0) :
                    new System.Windows.Thickness(0, 0, 0, 0);
            }
            else
            {
                return new System.Windows.Thickness(0, 0, 0, 0);
            }
        }

        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
