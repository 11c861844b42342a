using System.Drawing;

using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Interface for controls that need to support being a transparent background
    /// </summary>
    public interface ITransparentBackgroundControl
    {
        /// <summary>
        /// Same name and type as Control.BackColor, so a WinForms control meets this member without
        /// extra code.
        /// </summary>
        Color BackColor { get; set; }

        /// <summary>
        /// Notify the control that the parent container has changed and the background needs to be updated
        /// </summary>
        void UpdateBackground();
    }
}
