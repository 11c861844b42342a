using System.Drawing;
using System.Windows.Forms;


namespace Mirilix.Windows.UI.WinForms.Controls.Interfaces
{
    /// <summary>
    /// Allows inheriting classes to supply a specified image to be used when they are disabled
    /// </summary>
    public interface IDisabledImageItem
    {
        /// <summary>
        /// The image to be used when <see cref="ToolStripItem.Enabled"/> is false
        /// </summary>
        Image DisabledImage { get; }
    }
}
