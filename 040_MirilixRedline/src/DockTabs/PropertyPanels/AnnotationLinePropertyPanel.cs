using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// Properties of a line, polyline, perimeter or angle markup: the shared markup properties and its opacity.
    /// </summary>
    public class AnnotationLinePropertyPanel : AnnotationOpacityPropertyPanel
    {
        public AnnotationLinePropertyPanel()
        {
            Name = "AnnotationLinePropertyPanel";
            PanelCaption = Resources.StrLineProperties;
        }
    }
}
