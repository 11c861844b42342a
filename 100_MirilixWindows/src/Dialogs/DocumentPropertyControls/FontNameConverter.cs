/*
 * Formats a font entry as display text: its name, followed by a localized embedded marker in
 * parentheses when the font is embedded, with a localized subset marker also inside the
 * parentheses when it is subset. A value that is not a FontInfoItem, including null, yields an
 * empty string. Conversion is one-way.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Globalization;

using Mirilix.Core.Localization;
using DradeZa.Fonts;

namespace Mirilix.Windows.Dialogs.DocumentPropertyControls
{
    internal class FontNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder builder = new StringBuilder();
            FontInfoItem item = value as FontInfoItem;
            if (item != null)
            {
                builder.Append(item.Name);
                if (item.Embedded)
                {
                    builder.Append(" (");
                    builder.Append(CoreLoc.Translated.StrEmbedded);
                    // For an embedded subset font the result is name, space, open parenthesis,
                    // embedded text, space, subset text, close parenthesis; without subset, the
                    // parenthesis closes right after the embedded text.
                    if (item.Subset)
                    {
                        builder.Append(' ');
                        builder.Append(CoreLoc.Translated.StrSubset);
                        builder.Append(')');
                    }
                    else
                    {
                        builder.Append(')');
                    }
                }
            }
            return builder.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings using this converter must be one-way, since converting back throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
