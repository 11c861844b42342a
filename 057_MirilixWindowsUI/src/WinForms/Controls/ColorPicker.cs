using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Converters;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown;

using Color = System.Drawing.Color;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Delegate used anytime the color is changed
    /// </summary>
    /// <param name="color">The newly selected colored</param>
    public delegate void ColorChangeDelegate(Color color);

    /// <summary>
    /// Delegate used when the color picker popup is closed
    /// </summary>
    public delegate void ColorPickerPopupClosedDelagate();
}
