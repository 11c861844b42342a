using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    /// <summary>
    /// Shows a command bar panel when its Tag matches the selected tab's tag. The first value is
    /// the panel, the second the selected tab tag.
    /// </summary>
    public class CommandBarTabSelectionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length >= 2 && values[0] is FrameworkElement oPanel && values[1] is string sSelectedTab)
            {
                if (string.Equals(oPanel.Tag as string, sSelectedTab))
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
