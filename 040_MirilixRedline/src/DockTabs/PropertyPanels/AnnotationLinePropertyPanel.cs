using DradeZa.Annotations;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// Properties of a line, polyline, perimeter or angle markup: the shared markup properties and its opacity.
    /// </summary>
    public class AnnotationLinePropertyPanel : AnnotationPropertyPanel
    {
        public AnnotationLinePropertyPanel()
        {
            Name = "AnnotationLinePropertyPanel";
            PanelCaption = Resources.StrLineProperties;
        }

        public override void RefreshDisplay()
        {
            m_bLoading = true;
            try
            {
                RefreshEnabled();

                var oAnn = ActiveAnnotation as AnnotationMarkup;
                if (oAnn != null)
                {
                    numericUpDownOpacity.Value = (decimal)(oAnn.Opacity * 100.0f);
                    base.RefreshDisplay();
                }
            }
            finally
            {
                m_bLoading = false;
            }
        }

        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            var oAnn = pAnn as AnnotationMarkup;
            if (oAnn != null)
            {
                oAnn.Opacity = (float)(decimal.ToDouble(numericUpDownOpacity.Value) / 100.0);
                base.UpdateAnnotationData(pAnn);
            }
        }
    }
}
