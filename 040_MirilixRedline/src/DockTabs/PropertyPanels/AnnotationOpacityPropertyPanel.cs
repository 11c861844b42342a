using DradeZa.Annotations;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// A panel of the shared markup properties and the markup's opacity, shown as a percentage.
    /// </summary>
    public abstract class AnnotationOpacityPropertyPanel : AnnotationPropertyPanel
    {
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
