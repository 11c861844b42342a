using DradeZa.PDFGraphics.Line;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    /// <summary>
    /// Exposes a line style setting of a single control
    /// </summary>
    public interface ILineStyleContainer
    {
        /// <summary>
        /// The built-in line style the control currently shows as selected.
        /// </summary>
        LineStyleBuiltIn SelectedLineStyle { get; }
    }

}
