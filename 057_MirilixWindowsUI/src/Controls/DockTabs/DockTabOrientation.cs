namespace Mirilix.Windows.UI.Controls.DockTabs
{
    /// <summary>
    /// How the tabs of a dock tab control run; DockTabStyleConverter picks the styles by it.
    /// </summary>
    public enum DockTabOrientation
    {
        Horizontal,
        Vertical
    }
}
