using System;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// The properties of a redaction markup: the shared sections, its outline colour and the fill
    /// colour it shows until the redactions are applied.
    /// </summary>
    public class AnnotationRedactPropertyPanel : AnnotationPropertyPanel
    {
        public AnnotationRedactPropertyPanel()
        {
            PanelCaption = Resources.StrRedactProperties;
            labelFillColor.Visible = buttonFillColor.Visible = true;
            buttonFillColor.Click += new EventHandler(buttonFillColor_Click);
        }

        public override void RefreshDisplay()
        {
            AnnotationRedact oRedact = ActiveAnnotation as AnnotationRedact;
            if (oRedact != null)
                buttonFillColor.BackColor = oRedact.InteriorColor.ToGDIColor();
            base.RefreshDisplay();
        }

        /// <summary>
        /// Writes the shared controls and the fill colour to one redaction.
        /// </summary>
        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            base.UpdateAnnotationData(pAnn);
            AnnotationRedact oRedact = pAnn as AnnotationRedact;
            if (oRedact != null)
                oRedact.InteriorColor = new BBColor(buttonFillColor.BackColor);
        }

        private void buttonFillColor_Click(object sender, EventArgs e)
        {
            using (ColorDialog oDialog = new ColorDialog())
            {
                oDialog.Color = buttonFillColor.BackColor;
                if (oDialog.ShowDialog(this) != DialogResult.OK)
                    return;
                buttonFillColor.BackColor = oDialog.Color;
            }
            UpdateAnnotation();
        }
    }
}
