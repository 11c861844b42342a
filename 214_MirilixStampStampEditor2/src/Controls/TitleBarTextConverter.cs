/*
 * Formats the window title as the sub-product name, a dash and the document's file name, using the
 * Untitled resource for a null or empty path. A read-only file gets a bracketed read-only marker.
 * The conversion works one way only, so ConvertBack throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using Mirilix.Stamp.StampEditor2.Properties;
using Mirilix.Utilities.Brand;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class TitleBarTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string path = (string)value;
            if (string.IsNullOrEmpty(path))
            {
                path = Resources.Untitled;
            }
            else
            {
                // The file's attributes are read for the read-only check, while only the file name
                // part of the path is shown.
                FileInfo fileInfo = new FileInfo(path);

                path = System.IO.Path.GetFileName(path);
                if (fileInfo.IsReadOnly)
                    path += string.Format(" [{0}]", Resources.ReadOnly);
            }

            return string.Format("{0} - {1}", BrandManager.SubProductStampEditor, path);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
