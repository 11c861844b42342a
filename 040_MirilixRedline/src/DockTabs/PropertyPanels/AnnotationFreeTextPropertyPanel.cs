using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// Properties of a text box markup: the shared markup properties and its opacity.
    /// </summary>
    public class AnnotationFreeTextPropertyPanel : AnnotationOpacityPropertyPanel
    {
        public AnnotationFreeTextPropertyPanel()
        {
            Name = "AnnotationFreeTextPropertyPanel";
            PanelCaption = Resources.StrFreeTextProperties;
        }
    }
}
