/*
 * Picks a Style for a docking tab control or one of its tab items from the tab control's
 * resources, based on a bound tab orientation. A multi-binding supplies the TabControl as the
 * first value and the orientation as the second, and the converter parameter says which element
 * wants a style. Horizontal selects the horizontal style, and every other orientation value
 * selects the vertical one.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows;


namespace Mirilix.Windows.UI.Controls.DockTabs
{
    /// <summary>
    /// This converter is used by the Tab Control and Tab Items to get the appropriate Style if set to not 
    /// Horizontal Orientation.
    /// </summary>
    class DockTabStyleConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DockTabOrientation eTabOrientation = DockTabOrientation.Horizontal;

            TabControl tabControl = values[0] as TabControl;

            if (tabControl != null)
            {
                // If the second binding has not yet produced a DockTabOrientation, null is
                // returned so that no style is applied.
                if (values[1] is DockTabOrientation)
                    eTabOrientation = (DockTabOrientation)values[1];
                else
                    return null;

                // A parameter other than "TabControl" or "TabItem", including null, falls through
                // to the final null.
                string sControlType = parameter as string;

                if (sControlType == "TabControl")
                {
                    if (eTabOrientation == DockTabOrientation.Horizontal)
                    {
                        return tabControl.FindResource("DockTabControlStyle") as Style;
                    }
                    else
                    {
                        return tabControl.FindResource("DockTabControlVerticalStyle") as Style;
                    }
                }
                else if (sControlType == "TabItem")
                {
                    if (eTabOrientation == DockTabOrientation.Horizontal)
                    {
                        return tabControl.FindResource("HorizontalTabItemStyle") as Style;
                    }
                    else
                    {
                        return tabControl.FindResource("VerticalTabItemStyle") as Style;
                    }
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
