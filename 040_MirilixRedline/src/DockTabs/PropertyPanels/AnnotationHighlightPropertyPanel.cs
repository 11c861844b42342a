using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// Properties of a highlight markup: the shared markup properties and its opacity.
    /// </summary>
    public class AnnotationHighlightPropertyPanel : AnnotationOpacityPropertyPanel
    {
        public AnnotationHighlightPropertyPanel()
        {
            Name = "AnnotationHighlightPropertyPanel";
            PanelCaption = Resources.StrHighlightProperties;
        }
    }
}
