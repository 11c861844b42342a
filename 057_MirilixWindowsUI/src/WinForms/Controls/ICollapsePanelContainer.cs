/*
 * Supplies collapse panels a top offset, a header offset per panel, and whether background fills
 * headers only.
 */
using System.Windows.Forms;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public interface ICollapsePanelContainer
    {
        bool BackgroundInHeadersOnly { get; }
        int GetHeaderOffset(CollapsePanel pCollapsePanel);
        int TopOffset { get; }
    }
}
