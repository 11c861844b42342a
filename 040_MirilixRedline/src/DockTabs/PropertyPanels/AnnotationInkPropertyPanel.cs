/*
 * Shows and edits an ink annotation's thickness, opacity and blend setting on top of the shared
 * annotation panel, and adds a break-apart action. RefreshDisplay copies the active annotation's
 * values into the controls, and UpdateAnnotationData copies them back, so the two conversions must
 * stay mirror images. The break-apart button wraps the split in one batch on the document and then
 * re-runs selection handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

using Utils = DradeZa.Util.PDFUtil;
using Res = Mirilix.Redline.Properties.Resources;

using Mirilix.Redline;
using Mirilix.Redline.View;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support;
using Mirilix.Redline.Support.Undo;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities.Redline;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Actions;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
	using BlendModeEnum = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum;
	using DocumentContext = Mirilix.Framework.View.DocumentContext;

	public class AnnotationInkPropertyPanel : AnnotationPropertyPanel
	{
		private System.ComponentModel.IContainer components;
		private Button buttonBreakApart;
		private CheckBox checkBoxBlendMode;

		public AnnotationInkPropertyPanel()
		{
			InitializeComponent();
			PanelCaption = Res.PropertiesDrawing;
			// Set after InitializeComponent, so it pairs with the designer's Maximum of 72 to give
			// the range RefreshDisplay clamps to.
			numericUpDownThickness.Minimum = (decimal)0.100;
		}

		protected override void BuildRightControls(List<Control> pRightControls)
		{
			base.BuildRightControls(pRightControls);
			// The blend checkbox is appended after the base panel's own right-side controls.
			pRightControls.Add(checkBoxBlendMode);
		}

		public override void RefreshDisplay()
		{
			// The flag stays set for the whole refresh, including base.RefreshDisplay, and the
			// finally clears it even if filling a control throws.
			m_bLoading = true;

			try
			{
				RefreshEnabled();
				AnnotationInk oAnnotation = ActiveAnnotation as AnnotationInk;
				// For any annotation that is not ink, only RefreshEnabled runs and the base
				// refresh is skipped.
				if (oAnnotation != null)
				{
					decimal decimalWidth = (decimal)oAnnotation.BorderWidth;
					// Clamping keeps NumericUpDown.Value in range, which it would otherwise reject
					// with an exception; a width of 0 shows as 0.1 and a width of 100 shows as 72.
					if (decimalWidth < numericUpDownThickness.Minimum)
					{
						decimalWidth = numericUpDownThickness.Minimum;
					}
					if (decimalWidth > numericUpDownThickness.Maximum)
					{
						decimalWidth = numericUpDownThickness.Maximum;
					}
					numericUpDownThickness.Value = decimalWidth;
					numericUpDownOpacity.Value = (decimal)(100f * oAnnotation.Opacity);
					// Any mode other than Normal shows as checked, though UpdateAnnotationData
					// writes back only Multiply or Normal.
					checkBoxBlendMode.Checked = (oAnnotation.BlendMode != BlendModeEnum.Normal);
					// Bug #66187
					buttonBreakApart.Enabled = (oAnnotation.SegmentCount > 1) && !oAnnotation.Locked && !oAnnotation.ReadOnly;

					if (oAnnotation.Highlight)
					{
						PanelCaption = Res.PropertiesHighlighter;
					}
					else
					{
						PanelCaption = Res.PropertiesDrawing;
					}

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
			AnnotationInk ai = pAnn as AnnotationInk;
			if (ai != null)
			{
				ai.BorderWidth = (float)decimal.ToDouble(numericUpDownThickness.Value);
				// Percent to fraction, the inverse of RefreshDisplay: 50 in the box stores 0.5.
				ai.Opacity = (float)(decimal.ToDouble(numericUpDownOpacity.Value) / 100D);
				ai.BlendMode = (checkBoxBlendMode.Checked) ? BlendModeEnum.Multiply : BlendModeEnum.Normal;
				base.UpdateAnnotationData(pAnn);
			}
		}

		private void checkBoxBlendMode_CheckedChanged(object sender, EventArgs e)
		{
			UpdateAnnotation();
		}

		// Bug #66165
		private void buttonBreakApart_Click(object sender, EventArgs e)
		{
			// Bug #66187 (Be sure we're not part of one.)
			AnnotationInk oAI = ActiveAnnotation as AnnotationInk;
			if (oAI != null)
			{
				try
				{
					// With no active document context, the batch starts with a null page position.
					DocumentContext oTab = m_oRedline.ActiveDocumentContext;
					DocumentContext.PagePosition oOldPosition = (oTab != null) ? oTab.GetPagePosition() : null;
					m_oRedline.BatchAnnotationManager.Begin(oAI.Document, Res.ActionBreakApart, oOldPosition);
					oAI.BreakApart();
				}
				finally
				{
					// End runs in finally, so the batch is closed even when BreakApart throws;
					// selection handling below runs only if no exception escaped.
					m_oRedline.BatchAnnotationManager.End(oAI.Document);
				}
				m_oRedline.HandleSubtypesSelected(oAI.Document);
			}
		}


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationInkPropertyPanel));
			this.buttonBreakApart = new System.Windows.Forms.Button();
			this.checkBoxBlendMode = new System.Windows.Forms.CheckBox();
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
			this.numericUpDownThickness.Maximum = new decimal(new int[] {
            72,
            0,
            0,
            0});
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
			// collapsePanelAppearance
			// 
			this.collapsePanelAppearance.Controls.Add(this.checkBoxBlendMode);
			resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.checkBoxBlendMode, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
			// 
			// collapsePanelOptions
			// 
			this.collapsePanelOptions.Controls.Add(this.buttonBreakApart);
			resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
			this.panelGeneralLower.Controls.SetChildIndex(this.buttonAddToMyTools, 0);
			this.panelGeneralLower.Controls.SetChildIndex(this.buttonSetAsDefault, 0);
			this.collapsePanelOptions.Controls.SetChildIndex(this.buttonBreakApart, 0);
			// 
			// collapsePanelLayout
			// 
			resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
			// 
			// buttonBreakApart
			// 
			resources.ApplyResources(this.buttonBreakApart, "buttonBreakApart");
			this.buttonBreakApart.Name = "buttonBreakApart";
			this.buttonBreakApart.UseVisualStyleBackColor = true;
			this.buttonBreakApart.Click += new System.EventHandler(this.buttonBreakApart_Click);
			// 
			// checkBoxBlendMode
			// 
			resources.ApplyResources(this.checkBoxBlendMode, "checkBoxBlendMode");
			this.checkBoxBlendMode.Name = "checkBoxBlendMode";
			this.checkBoxBlendMode.UseVisualStyleBackColor = true;
			this.checkBoxBlendMode.CheckedChanged += new System.EventHandler(this.checkBoxBlendMode_CheckedChanged);
			// 
			// AnnotationInkPropertyPanel
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "AnnotationInkPropertyPanel";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			this.panelMain.ResumeLayout(false);
			this.collapsePanelGeneral.ResumeLayout(false);
			this.collapsePanelGeneral.PerformLayout();
			this.collapsePanelAppearance.ResumeLayout(false);
			this.collapsePanelAppearance.PerformLayout();
			this.collapsePanelOptions.ResumeLayout(false);
			this.collapsePanelLayout.ResumeLayout(false);
			this.collapsePanelLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
			this.panelGeneralLower.ResumeLayout(false);
			this.panelGeneralLower.PerformLayout();
			this.ResumeLayout(false);

		}

		#region Protected
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion


		#region Event Handlers
		protected override void numericUpDownOpacity_ValueChanged(Object sender, EventArgs e)
		{
			base.numericUpDownOpacity_ValueChanged(sender, e);
			// Re-reads the whole panel from the annotation after the base handler has run.
			RefreshDisplay();
		}

		#endregion
	}
}
