/*
 * Property panel for caret annotations that adds opacity handling on top of the base annotation
 * panel. The opacity spinner shows a percentage while the annotation stores a fraction.
 * RefreshDisplay multiplies by 100 and UpdateAnnotationData divides by 100, so 0.4 shows as 40 and
 * 75 is written back as 0.75.
 */
using System;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using Mirilix.Redline.Properties;
    using DradeZa.Annotations;
    using System.ComponentModel;

    public class AnnotationCaretPropertyPanel : AnnotationPropertyPanel
    {
        private IContainer components = null;

        public AnnotationCaretPropertyPanel()
        {
            InitializeComponent();
            // Set after InitializeComponent, which assigns a fixed caption, so this resource
            // string is the one that remains.
            base.PanelCaption = Resources.STR_FORM_CARET_PROPERTIES;
        }

        public override void RefreshDisplay()
        {
            // m_bLoading stays raised for the whole refresh, including the base call. The finally
            // block lowers it even if a step throws.
            m_bLoading = true;
            try
            {
                RefreshEnabled();
                AnnotationCaret oAnnot = ActiveAnnotation as AnnotationCaret;
                // For an annotation that is not a caret, no opacity is shown and the base refresh
                // is skipped as well.
                if (oAnnot != null)
                {
                    this.numericUpDownOpacity.Value = new decimal(oAnnot.Opacity * 100f);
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
            AnnotationCaret oAnnot = pAnn as AnnotationCaret;
            if (oAnnot != null)
            {
                oAnnot.Opacity = (float)(decimal.ToDouble(this.numericUpDownOpacity.Value) / 100.0);
                // The base update runs only for caret annotations, after the opacity has been
                // written.
                base.UpdateAnnotationData(pAnn);
            }
        }

        protected override void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            base.numericUpDownOpacity_ValueChanged(sender, e);
            // Refreshes the display from the active annotation after the base handler has run.
            RefreshDisplay();
        }

        #region Windows Designer Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationCaretPropertyPanel));
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.panelGeneralLower.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericUpDownThickness
            // 
            resources.ApplyResources(this.numericUpDownThickness, "numericUpDownThickness");
            // 
            // labelThickness
            // 
            resources.ApplyResources(this.labelThickness, "labelThickness");
            // 
            // numericUpDownOpacity
            // 
            resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
            // 
            // labelOpacity
            // 
            resources.ApplyResources(this.labelOpacity, "labelOpacity");
            // 
            // buttonFillColor
            // 
            resources.ApplyResources(this.buttonFillColor, "buttonFillColor");
            // 
            // labelFillColor
            // 
            resources.ApplyResources(this.labelFillColor, "labelFillColor");
            // 
            // comboBoxStyle
            // 
            resources.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
            // 
            // labelStyle
            // 
            resources.ApplyResources(this.labelStyle, "labelStyle");
            // 
            // buttonAddToMyTools
            // 
            resources.ApplyResources(this.buttonAddToMyTools, "buttonAddToMyTools");
            // 
            // buttonSetAsDefault
            // 
            resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
            // 
            // collapsePanelAppearance
            // 
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            // 
            // collapsePanelOptions
            // 
            resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
            // 
            // collapsePanelLayout
            // 
            resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
            // 
            // AnnotationCaretPropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationCaretPropertyPanel";
            base.PanelCaption = "Inserted Text Properties";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.collapsePanelGeneral.ResumeLayout(false);
            this.collapsePanelGeneral.PerformLayout();
            this.collapsePanelAppearance.ResumeLayout(false);
            this.collapsePanelOptions.ResumeLayout(false);
            this.collapsePanelLayout.ResumeLayout(false);
            this.collapsePanelLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            this.panelGeneralLower.ResumeLayout(false);
            this.panelGeneralLower.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
