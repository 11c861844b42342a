using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Mirilix.Windows.UI.WinForms.Converters;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Delegate used anytime the color in a wpf color picker has been changed
    /// </summary>
    /// <param name="color">The newly selected colored</param>
    public delegate void WpfColorChangeDelegate(Color color);

    /// <summary>
    /// Delegate used when the wpf color picker is closed
    /// </summary>
    public delegate void WpfColorPickerPopupClosedDelegate();
}
