/*
 * Maps a tool set model to the Header template choice and a tool set item model to Content, so a
 * binding can pick a template; any other value yields null, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    public class ToolSetControlTemplateContverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AToolSetModel)
            {
                return ControlTemplateEnum.Header;
            }

            if (value is AToolSetItemModel)
            {
                return ControlTemplateEnum.Content;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
