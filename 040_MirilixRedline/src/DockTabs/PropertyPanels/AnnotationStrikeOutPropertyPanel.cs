/*
 * Property panel for strike-out annotations. It reuses the base panel's controls, lays them out
 * from its own resources, and converts opacity between the annotation's 0 to 1 fraction and the
 * spinner's percent.
 */
#region

using System.ComponentModel;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Redline.Properties;

#endregion

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    public class AnnotationStrikeOutPropertyPanel : AnnotationPropertyPanel
    {
        private IContainer components = null;

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AnnotationStrikeOutPropertyPanel));
            numericUpDownThickness.BeginInit();
            numericUpDownOpacity.BeginInit();
            panelMain.SuspendLayout();
            collapsePanelGeneral.SuspendLayout();
            collapsePanelAppearance.SuspendLayout();
            collapsePanelOptions.SuspendLayout();
            collapsePanelLayout.SuspendLayout();
            numericUpDownRotation.BeginInit();
            panelGeneralLower.SuspendLayout();
            SuspendLayout();
            resources.ApplyResources(numericUpDownThickness, "numericUpDownThickness");
            resources.ApplyResources(labelThickness, "labelThickness");
            resources.ApplyResources(numericUpDownOpacity, "numericUpDownOpacity");
            resources.ApplyResources(labelOpacity, "labelOpacity");
            resources.ApplyResources(buttonFillColor, "buttonFillColor");
            resources.ApplyResources(labelFillColor, "labelFillColor");
            resources.ApplyResources(comboBoxStyle, "comboBoxStyle");
            resources.ApplyResources(labelStyle, "labelStyle");
            resources.ApplyResources(buttonAddToMyTools, "buttonAddToMyTools");
            resources.ApplyResources(buttonSetAsDefault, "buttonSetAsDefault");
            resources.ApplyResources(collapsePanelAppearance, "collapsePanelAppearance");
            resources.ApplyResources(collapsePanelOptions, "collapsePanelOptions");
            resources.ApplyResources(collapsePanelLayout, "collapsePanelLayout");
            resources.ApplyResources(this, "$this");
            Name = "AnnotationStrikeOutPropertyPanel";
            PanelCaption = "Cross-Out Properties";
            numericUpDownThickness.EndInit();
            numericUpDownOpacity.EndInit();
            panelMain.ResumeLayout(false);
            collapsePanelGeneral.ResumeLayout(false);
            collapsePanelGeneral.PerformLayout();
            collapsePanelAppearance.ResumeLayout(false);
            collapsePanelOptions.ResumeLayout(false);
            collapsePanelLayout.ResumeLayout(false);
            collapsePanelLayout.PerformLayout();
            numericUpDownRotation.EndInit();
            panelGeneralLower.ResumeLayout(false);
            panelGeneralLower.PerformLayout();
            ResumeLayout(false);
        }

        public AnnotationStrikeOutPropertyPanel()
        {
            InitializeComponent();
            // This is set after InitializeComponent so the resource caption replaces the literal
            // assigned there.
            PanelCaption = Resources.PropPanelStrikeOutCaption;
        }

        public override void RefreshDisplay()
        {
            // The flag stays true for the whole refresh and is reset in finally, even if a step
            // throws.
            m_bLoading = true;
            try
            {
                RefreshEnabled();

                // For annotations of any other type, only RefreshEnabled runs.
                var csAnn = ActiveAnnotation as AnnotationStrikeOut;
                if (csAnn != null)
                {
                    // An Opacity of 0.5 shows as 50.
                    numericUpDownOpacity.Value = (decimal)(csAnn.Opacity * 100.0f);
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
            var csAnn = pAnn as AnnotationStrikeOut;
            if (csAnn != null)
            {
                // This reverses RefreshDisplay: 50 in the spinner stores 0.5.
                csAnn.Opacity = (float)(decimal.ToDouble(numericUpDownOpacity.Value) / 100.0);
                base.UpdateAnnotationData(pAnn);
            }
        }

        protected override void numericUpDownOpacity_ValueChanged(object sender, System.EventArgs e)
        {
            base.numericUpDownOpacity_ValueChanged(sender, e);
            // The panel is redrawn from the annotation after the base handler has run.
            RefreshDisplay();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
