using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.UI.Utilities
{
    public static class WinFormsUtilities
    {
        /// <summary>
        /// Copies the parent's colour so the control appears transparent. A control with no parent
        /// takes the theme background instead. Only direct children are refreshed, not their
        /// descendants.
        /// </summary>
        public static void UpdateFakeTransparentBackground(this Control control, ITheme theme)
        {
            control.BackColor = control.Parent?.BackColor ?? theme.UIBackgroundColor;

            // go over all children controls that implements UpdateBackground interface, and call it to current back color
            foreach (var child in control.Controls.OfType<ITransparentBackgroundControl>())
            {
                child.UpdateBackground();
            }
        }
    }
}
