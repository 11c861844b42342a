/*
 * Shows and edits an underline annotation's opacity and style in a property panel. RefreshDisplay
 * copies the active annotation into the controls while m_bLoading is set, and UpdateAnnotationData
 * copies the controls back, mapping combo index 0 to PDF mode and any other index to Classic mode.
 * The style combo's change handler pushes the edit to the annotation and then refreshes the
 * caption, but skips that refresh when the change came from RefreshDisplay itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa.Annotations;
using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// Panel used to display properties of base underline.
    /// </summary>
    public partial class AnnotationUnderlinePropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AnnotationUnderlinePropertyPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Permits subclasses to override right controls
        /// </summary>
        /// <param name="pRightControls"></param>
        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);

            // Added after the base controls, so the style combo follows them in the list.
            pRightControls.Add(comboBoxUnderlineStyle);
        }

        #region AnnotationPropertyPanel Overrides

        /// <summary>
        /// Updates <see cref="AnnotationPropertyPanel.TabText"/>, <see cref="AnnotationPropertyPanel.NumericCaptionLinked"/>, <see cref="AnnotationPropertyPanel.NumericCaptionLineType"/>, and <see cref="AnnotationPropertyPanel.NumericCaptionLineEndStyle"/>
        /// </summary>
        /// <remarks>
        /// Do not update controls here.  That is done in overloaded RefreshDisplay.
        /// </remarks>
        public override void RefreshDisplay()
        {
            // Setting SelectedIndex below raises Style_IndexChanged, and this flag stops that
            // handler from calling RefreshDisplay again.
            m_bLoading = true;

            try
            {
                // Disable controls on all panel unless editing or drawing a annotation
                RefreshEnabled();

                AnnotationUnderline lLine = ActiveAnnotation as AnnotationUnderline;
                if (lLine != null)
                {
                    // Opacity is held as a fraction and shown as a percentage, so 0.35 becomes 35.
                    numericUpDownOpacity.Value = (decimal)(lLine.Opacity * 100.0f);
                    if (lLine.Mode == AnnotationUnderline.UnderlineModeEnum.PDF)
                    {
                        PanelCaption = Resources.KeyAnnotationUnderlinePropertyPanel;
                        // Index 0 stands for PDF mode here and in UpdateAnnotationData, so the
                        // combo's item order must match.
                        comboBoxUnderlineStyle.SelectedIndex = 0;
                    }
                    else
                    {
                        PanelCaption = Resources.KeyMarkupToolUnderline;
                        comboBoxUnderlineStyle.SelectedIndex = 1;
                    }

                    // The base refresh runs only when the active annotation is an underline.
                    base.RefreshDisplay();
                }
            }
            finally
            {
                // Cleared in finally, so an exception does not leave later style changes unable to
                // refresh the display.
                m_bLoading = false;
            }
        }

        #endregion

        /// <summary>
        /// Update annotation data 
        /// </summary>
        protected override void UpdateAnnotationData(DradeZa.Annotations.Annotation pAnn)
        {
            AnnotationUnderline lLine = pAnn as AnnotationUnderline;
            if (lLine != null)
            {
                // Converts the percentage back to a fraction, so 35 becomes 0.35.
                lLine.Opacity = (float)(Decimal.ToDouble(numericUpDownOpacity.Value) / 100.0);
                // Index 1, and also -1 when nothing is selected, both give Classic mode.
                if (comboBoxUnderlineStyle.SelectedIndex == 0)
                    lLine.Mode = AnnotationUnderline.UnderlineModeEnum.PDF;
                else
                    lLine.Mode = AnnotationUnderline.UnderlineModeEnum.Classic;

                base.UpdateAnnotationData(pAnn);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Update annotation opacity.
        /// </summary>
        protected override void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            base.numericUpDownOpacity_ValueChanged(sender, e);

            // Update Caption
            RefreshDisplay();
        }

        private void Style_IndexChanged(object sender, EventArgs e)
        {
            // Runs even while loading; only the refresh is skipped.
            UpdateAnnotation();

            // Update Caption
            if (!m_bLoading)
                RefreshDisplay();
        }

        #endregion

        #region Private Data

        private System.ComponentModel.IContainer components = null;
        private ComboBox comboBoxUnderlineStyle;

        #endregion
    }
}
