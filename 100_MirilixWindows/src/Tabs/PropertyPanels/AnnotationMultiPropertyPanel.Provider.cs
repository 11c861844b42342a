using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.Tabs.PropertyPanels.UserControls;
using Mirilix.Windows.UI.WinForms.Controls;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Framework.Support.Annotations.RichText;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using DialogMultiAnnotationColorChanger = Mirilix.Redline.DockTabs.PropertyPanels.Multi.DialogMultiAnnotationColorChanger;
    using Redline = Mirilix.Framework.Redline;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

    public partial class AnnotationMultiPropertyPanel : IAnnotationPropertyPanel
    {
        private readonly IEntitlementService _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();

        private BBTableLayout bbTableLayoutOptions;

        /// <summary>
        /// The controls of the general and options sections that the shared panel base does not
        /// lay out: the options table holding the set-as-default and group buttons. The group's
        /// replies, its rich text contents, the label and location boxes are the base's; here the
        /// contents show, the label takes its text and the location boxes become editable, each
        /// writing its own property.
        /// </summary>
        private void InitializeMultiControls()
        {
            bbTableLayoutOptions = new BBTableLayout { ColumnCount = 1, RowCount = 2, Dock = DockStyle.Top, AutoSize = true };
            panelGeneralLower.Controls.Remove(buttonSetAsDefault);
            bbTableLayoutOptions.Controls.Add(buttonSetAsDefault, 0, 0);
            collapsePanelOptions.Controls.Add(bbTableLayoutOptions);

            richTextControlContents.Visible = true;
            labelLabel.Text = CoreLoc.Translated.StrLabelColon;
            textBoxLabel.Leave += TextBoxLabel_Leave;

            textBoxX.ReadOnly = textBoxY.ReadOnly = false;
            textBoxX.Leave += TextBoxLayoutLocation_Leave;
            textBoxY.Leave += TextBoxLayoutLocation_Leave;
        }

        protected override void richTextControlContents_OnCommitRichText()
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.Comments;
            UpdateAnnotation();
        }

        /// <summary>
        /// The selected markups may go to the tool chest when their document allows comments and
        /// each of them is entitled to it, as the markup menu's Add to Tool Chest decides.
        /// </summary>
        private bool SupportAddToToolChest
        {
            get
            {
                var annotations = ActiveAnnotations;
                if (annotations.Count == 0 || !annotations[0].Document.DocSecurityFlags.CanComment)
                    return false;

                return annotations.All(annotation => annotation.IsEntitledToAddToToolchest());
            }
        }

        private void TextBoxLabel_Leave(object sender, EventArgs e)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.Label;
            UpdateAnnotation();
        }

        private void TextBoxLayoutLocation_Leave(object sender, EventArgs e)
        {
            m_eValidProperty = sender == textBoxX ? AnnotationPropertyManager.ValidPropertyEnu.LayoutLocationX : AnnotationPropertyManager.ValidPropertyEnu.LayoutLocationY;
            UpdateAnnotation();
        }

        /// <summary>
        /// Shows the label box only while the panel allows a label.
        /// </summary>
        private void RefreshDisplayLabel()
        {
            labelLabel.Visible = textBoxLabel.Visible = LabelAllowed;
        }

        /// <summary>
        /// A measurement has a slope when its type takes one and one is set.
        /// </summary>
        private static bool HasSlope(DradeZa.Annotations.AnnotationMarkup pMarkup)
        {
            return pMarkup.SupportsSlope && pMarkup.Slope != 0f;
        }

        /// <summary>
        /// A number typed in a layout box, in display units; float.MaxValue when the box is empty
        /// or holds no number, which the property manager reads as "no value entered".
        /// </summary>
        private static float ReadLayoutValue(TextBox pTextBox)
        {
            float fValue;
            return float.TryParse(pTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out fValue) ? fValue : float.MaxValue;
        }

        private void checkBoxShowCaption_CheckedChanged(object sender, EventArgs e)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.ShowCaption;
            UpdateAnnotation();
        }

        private void checkBoxShowSegmentValues_CheckedChanged(object sender, EventArgs e)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.ShowSegmentText;
            UpdateAnnotation();
        }

        /// <summary>
        /// The two alignment buttons change together: only the one turned on writes.
        /// </summary>
        private void radioButtonAlignHorizontal_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonAlignHorizontal.Checked)
                return;
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.AlignOnSegment;
            UpdateAnnotation();
        }

        private void radioButtonAlignOnSegment_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonAlignOnSegment.Checked)
                return;
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.AlignOnSegment;
            UpdateAnnotation();
        }

        private void checkBoxBlendMode_CheckedChanged(object sender, EventArgs e)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.BlendMode;
            UpdateAnnotation();
        }

        private void checkBoxCloudInvert_CheckedChanged(object sender, EventArgs e)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineStyleCloudInvert;
            UpdateAnnotation();
        }

        private void numericUpDownCloudSize_ValueChanged(object sender, EventArgs e)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineStyleCloudSize;
            UpdateAnnotation();
        }

        /// <summary>
        /// The caption's measurements, one menu item each.
        /// </summary>
        private System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>[] CaptionMeasurementItems
        {
            get
            {
                return new[]
                {
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(labelToolStripMenuItem, MeasurementTypesEnu.Label),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(lengthToolStripMenuItem, MeasurementTypesEnu.Length),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(areaToolStripMenuItem, MeasurementTypesEnu.Area),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(volumeToolStripMenuItem, MeasurementTypesEnu.Volume),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(depthToolStripMenuItem, MeasurementTypesEnu.Depth),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(wallAreaToolStripMenuItem, MeasurementTypesEnu.WallArea),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(widthToolStripMenuItem, MeasurementTypesEnu.Width),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(heightToolStripMenuItem, MeasurementTypesEnu.Height),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(diameterToolStripMenuItem, MeasurementTypesEnu.Diameter),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(slopeToolStripMenuItem, MeasurementTypesEnu.Slope),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(riseDropToolStripMenuItem, MeasurementTypesEnu.RiseDrop),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(angleToolStripMenuItem, MeasurementTypesEnu.Angle),
                    new System.Collections.Generic.KeyValuePair<ToolStripMenuItem, MeasurementTypesEnu>(arcToolStripMenuItem, MeasurementTypesEnu.Arc)
                };
            }
        }

        /// <summary>
        /// Change colors opens the colour changer for the selected markups; on OK their document is
        /// redrawn and the panel shows the new colours.
        /// </summary>
        private void buttonChangeMultipleColors_Click(object sender, EventArgs e)
        {
            var lstAnnotations = ActiveAnnotations;
            if (lstAnnotations == null || lstAnnotations.Count == 0)
                return;

            using (var dialogColorChanger = new DialogMultiAnnotationColorChanger(lstAnnotations, _messageManager))
            {
                if (dialogColorChanger.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                {
                    ((IRefreshView)Redline.Core).DoViewRefresh(lstAnnotations[0].Document, GraphicsUtil.RefreshFlags.Redraw);
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Edit opens the caption's measurement menu below the button.
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            contextMenuStripShowCaption.Show(buttonEdit, new Point(0, buttonEdit.Height));
        }

        /// <summary>
        /// The menu shows the measurements of the tracked measurement checked; with none tracked
        /// it does not open.
        /// </summary>
        private void contextMenuStripShowCaption_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_oMeasurement == null)
            {
                e.Cancel = true;
                return;
            }

            uint eTypes = (uint)m_oMeasurement.MeasurementTypes;
            foreach (var oEntry in CaptionMeasurementItems)
                oEntry.Key.Checked = (eTypes & (uint)oEntry.Value) == (uint)oEntry.Value;
        }

        /// <summary>
        /// A measurement clicked is shown or hidden in the caption of every selected measurement.
        /// </summary>
        private void contextMenuStripShowCaption_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem oItem = e.ClickedItem as ToolStripMenuItem;
            if (oItem == null)
                return;

            oItem.Checked = !oItem.Checked;
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.MeasurementTypes;
            UpdateAnnotation();
        }

        /// <summary>
        /// The menu stays open while measurements are clicked, so several can be changed at once.
        /// </summary>
        private void contextMenuStripShowCaption_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                e.Cancel = true;
        }

        #region ILineStyleComboContainer, IHatchComboContainer Members

        /// <summary>
        /// The line style sets changed: the style combo is filled again on the next refresh.
        /// </summary>
        public void ResetLineState()
        {
            m_eLineState = LineSetManager.LineSetLoadState.None;
        }

        /// <summary>
        /// The hatch sets changed: the hatch combo is filled again on the next refresh.
        /// </summary>
        public void ResetHatchState()
        {
            m_bHatchComboLoaded = false;
        }

        #endregion

        #region IAnnotationPropertyPanel Members

        public bool IsLoading
        {
            get { return m_bLoading; }
        }

        public bool PreventFocusStealing
        {
            get { return m_bPreventFocusStealing; }
            set { m_bPreventFocusStealing = value; }
        }

        #endregion

        #region IAnnotationPropertyProvider Members

        public Color Color
        {
            get { return buttonColor.BackColor; }
        }

        public Color ColorFill
        {
            get { return buttonFillColor.BackColor; }
        }

        public Color ColorMask
        {
            get { return buttonTransparentColor.BackColor; }
        }

        /// <summary>
        /// The boxes show tolerance, opacities and hatch scale as percentages; the markups keep
        /// fractions (35 shown is 0.35 stored).
        /// </summary>
        public float ColorMaskTolerance
        {
            get { return (float)numericUpDownMaskTolerance.Value / 100f; }
        }

        public Color ColorFont
        {
            get { return buttonTextColor.BackColor; }
        }

        public float Opacity
        {
            get { return (float)numericUpDownOpacity.Value / 100f; }
        }

        public float OpacityFill
        {
            get { return (float)numericUpDownFillOpacity.Value / 100f; }
        }

        /// <summary>
        /// Several markups have no form opacity box: the dynamic opacity follows the opacity.
        /// </summary>
        public float OpacityDynamic
        {
            get { return (float)numericUpDownOpacity.Value / 100f; }
        }

        public float LineWidth
        {
            get { return (float)numericUpDownThickness.Value; }
        }

        public LineStyleItem2 LineStyle2
        {
            get { return comboBoxLineStyle.SelectedItem as LineStyleItem2; }
        }

        public LineEndEnum LineStart
        {
            get { return comboBoxStart.SelectedItem is LineEndItem oItem ? oItem.LineEndEnu : LineEndEnum.None; }
        }

        public LineEndEnum LineEnd
        {
            get { return comboBoxEnd.SelectedItem is LineEndItem oItem ? oItem.LineEndEnu : LineEndEnum.None; }
        }

        public float LineStartScale
        {
            get { return AnnotationPropertyManager.GetLineEndScale(comboBoxStartScale); }
        }

        public float LineEndScale
        {
            get { return AnnotationPropertyManager.GetLineEndScale(comboBoxEndScale); }
        }

        /// <summary>
        /// The chosen family's font in the bold and italic state of the style buttons.
        /// </summary>
        public AFontItem FontItem
        {
            get
            {
                FontFamilyItem oFamily = comboBoxFont.SelectedItem as FontFamilyItem;
                return oFamily == null ? null : oFamily.Lookup(toolStripButtonFontItalic.Checked, toolStripButtonFontBold.Checked);
            }
        }

        public Standard14.FontStyleEnu FontStyle
        {
            get
            {
                Standard14.FontStyleEnu eStyle = Standard14.FontStyleEnu.None;
                if (toolStripButtonFontBold.Checked)
                    eStyle |= Standard14.FontStyleEnu.Bold;
                if (toolStripButtonFontItalic.Checked)
                    eStyle |= Standard14.FontStyleEnu.Italic;
                return eStyle;
            }
        }

        /// <summary>
        /// The size typed or picked in the size box; 0 when it holds no number (a mixed selection).
        /// </summary>
        public float FontSize
        {
            get
            {
                float fSize;
                return float.TryParse(comboBoxFontSize.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out fSize) ? fSize : 0f;
            }
        }

        public bool FontSizeAuto
        {
            get { return checkBoxAutoFontSize.Checked; }
        }

        public HorizontalAlignmentEnum FontAlignment
        {
            get
            {
                if (toolStripButtonAlignCenter.Checked)
                    return HorizontalAlignmentEnum.Center;
                if (toolStripButtonAlignRight.Checked)
                    return HorizontalAlignmentEnum.Right;
                return HorizontalAlignmentEnum.Left;
            }
        }

        public VerticalAlignmentEnum FontVAlignment
        {
            get
            {
                if (toolStripButtonVAlignMiddle.Checked)
                    return VerticalAlignmentEnum.Middle;
                if (toolStripButtonVAlignBottom.Checked)
                    return VerticalAlignmentEnum.Bottom;
                return VerticalAlignmentEnum.Top;
            }
        }

        public bool FontUnderline
        {
            get { return toolStripButtonFontUnderline.Checked; }
        }

        public bool FontStrikeThrough
        {
            get { return toolStripButtonFontStrikeThrough.Checked; }
        }

        public bool FontSubscript
        {
            get { return toolStripButtonFontSubscript.Checked; }
        }

        public bool FontSuperscript
        {
            get { return toolStripButtonFontSuperscript.Checked; }
        }

        public float Rotation
        {
            get { return (float)numericUpDownRotation.Value; }
        }

        public string Author
        {
            get { return textBoxAuthor.Text; }
        }

        public string Subject
        {
            get { return textBoxSubject.Text; }
        }

        public PDFRichText Comments
        {
            get { return richTextControlContents.RichText; }
        }

        public bool Lock
        {
            get { return checkBoxLock.Checked; }
        }

        public float LayoutLocationX
        {
            get { return ReadLayoutValue(textBoxX); }
        }

        public float LayoutLocationY
        {
            get { return ReadLayoutValue(textBoxY); }
        }

        public float LayoutSizeWidth
        {
            get { return ReadLayoutValue(textBoxWidth); }
        }

        public float LayoutSizeHeight
        {
            get { return ReadLayoutValue(textBoxHeight); }
        }

        /// <summary>
        /// Count measurements are never edited together with other markups (they make the
        /// selection tool chest only), so the panel has no count controls.
        /// </summary>
        public MeasureCountStyleEnum CountStyle
        {
            get { throw new NotSupportedException("Not supported by multiple markups"); }
        }

        public float CountScale
        {
            get { throw new NotSupportedException("Not supported by multiple markups"); }
        }

        public bool ShowLabel
        {
            get { throw new NotSupportedException("Not supported by multiple markups"); }
        }

        public string Label
        {
            get { return textBoxLabel.Text; }
        }

        public HatchPattern HatchPattern
        {
            get
            {
                HatchPatternItem oItem = comboBoxHatch.SelectedItem as HatchPatternItem;
                return oItem == null ? null : oItem.HatchPattern;
            }
        }

        public Color HatchColor
        {
            get { return buttonHatchColor.BackColor; }
        }

        public float HatchScale
        {
            get { return (float)numericUpDownHatchScale.Value / 100f; }
        }

        public bool ShowCaption
        {
            get { return checkBoxShowCaption.Checked; }
        }

        /// <summary>
        /// The caption shows the measurements chosen for the tracked measurement, not all of them.
        /// </summary>
        public bool ShowAllMeasurements
        {
            get { return false; }
        }

        /// <summary>
        /// The measurements checked in the caption's menu.
        /// </summary>
        public uint MeasurementTypes
        {
            get
            {
                uint eTypes = 0u;
                foreach (var oEntry in CaptionMeasurementItems)
                {
                    if (oEntry.Key.Checked)
                        eTypes |= (uint)oEntry.Value;
                }
                return eTypes;
            }
        }

        public bool ShowSegmentValues
        {
            get { return checkBoxShowSegmentValues.Checked; }
        }

        public bool AlignOnSegment
        {
            get { return radioButtonAlignOnSegment.Checked; }
        }

        public bool BlendMode
        {
            get { return checkBoxBlendMode.Checked; }
        }

        #endregion
    }
}
