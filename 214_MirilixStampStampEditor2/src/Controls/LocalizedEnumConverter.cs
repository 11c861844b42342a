/*
 * Converts enum values to display text for WPF bindings by looking them up in a fixed table of
 * resource strings, and maps such text back to the enum. A single value yields one string. An
 * array of values yields a string array, and when its first two elements print alike the first one
 * is dropped. ConvertBack searches the table by text and returns the input unchanged when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Stamp.StampEditor2.Properties;
using Mirilix.Stamp.StampElements;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class LocalizedEnumConverter : IValueConverter
    {
        /// <summary>
        /// Casts to Enum, so a non-enum value throws; an enum missing from the table shows its own
        /// name through ToString.
        /// </summary>
        private string GetLocalized(object enumValue)
        {
            string value;
            if (Localized.TryGetValue((Enum)enumValue, out value))
                return value;

            return enumValue.ToString();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Compares only the first two elements by text, and at least two elements are required
            // because index 1 is read unconditionally; e.g. [A, A, B] gives [text of A, text of
            // B], while [A, B] keeps both.
            if (value is Array)
            {
                Array array = value as Array;
                int offset = 0;
                if (array.GetValue(0).ToString() == array.GetValue(1).ToString())
                    offset = 1;

                // The result is shorter by the offset, and element i comes from source index i +
                // offset.
                var modArray = new string[array.Length - offset];
                for (var i = 0; i < array.Length - offset; i++)
                {                   
                    modArray[i] = GetLocalized(array.GetValue(i + offset));
                }

                return modArray;
            }

            return GetLocalized(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Linear search over all entries for the first key whose text equals the value; if two
            // keys share a text, whichever the dictionary enumerates first is returned.
            foreach (var localized in Localized.Keys)
                if (Localized[localized] == value.ToString())
                    return localized;

            // Unmatched text is handed back as it came in, not as an enum.
            return value;
        }

        /// <summary>
        /// Keys from different enum types can share one dictionary because boxed enums compare
        /// equal only when both type and value match; the resource texts are read once, when each
        /// converter instance is created.
        /// </summary>
        private Dictionary<Enum, string> Localized = new Dictionary<Enum, string>() {{UnitsEnum.Centimeters, Resources.E_cm}, 
                                                                                     {UnitsEnum.Inches, Resources.E_Inches},
                                                                                     {UnitsEnum.Pixels, Resources.E_Pixels},
                                                                                     {BlendModeEnum.Color, Resources.E_Color},                                                                                     
                                                                                     {BlendModeEnum.ColorBurn, Resources.E_ColorBurn},
                                                                                     {BlendModeEnum.ColorDodge, Resources.E_ColorDodge},
                                                                                     {BlendModeEnum.Darken, Resources.E_Darken},
                                                                                     {BlendModeEnum.Difference, Resources.E_Difference},
                                                                                     {BlendModeEnum.Exclusion, Resources.E_Exclusion},
                                                                                     {BlendModeEnum.HardLight, Resources.E_HardLight},
                                                                                     {BlendModeEnum.Hue, Resources.E_Hue},
                                                                                     {BlendModeEnum.Lighten, Resources.E_Lighten},
                                                                                     {BlendModeEnum.Luminosity, Resources.E_Luminosity},
                                                                                     {BlendModeEnum.Multiply, Resources.E_Multiply},
                                                                                     {BlendModeEnum.Normal, Resources.E_Normal},
                                                                                     {BlendModeEnum.Overlay, Resources.E_Overlay},
                                                                                     {BlendModeEnum.Saturation, Resources.E_Saturation},
                                                                                     {BlendModeEnum.Screen, Resources.E_Screen},
                                                                                     {BlendModeEnum.SoftLight, Resources.E_SoftLight},
                                                                                     {ImagePlacementEnum.Custom, Resources.E_Custom},
                                                                                     {ImagePlacementEnum.ImageSize, Resources.E_Image},
                                                                                     {ImagePlacementEnum.StampSize, Resources.E_Stamp}
        
        };
    }
}
