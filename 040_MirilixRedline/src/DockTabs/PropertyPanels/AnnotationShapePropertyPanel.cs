/*
 * Property panel for shape annotations (rectangles, polygons, clouds, circles, arcs, and area and
 * diameter measurements) that adds hatch pattern, hatch scale, fill opacity, caption and rich-text
 * font controls to the base text panel. RefreshDisplay copies the active annotation into the
 * controls while m_bLoading is set, and the change handlers call UpdateAnnotation;
 * UpdateAnnotationData writes the control values back into a given annotation. On Load the hatch
 * combo is filled in a fixed order: a None entry, then for each visible hatch set a title row
 * followed by its patterns or a missing-set placeholder, then a closing manage entry. The drawing
 * code and the selection handler both depend on that order and on item indexes. Font style and
 * text color changes go to the active rich-text editor when there is one, and otherwise to the
 * annotations through UpdateAnnotationRichText.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.DockTabs.PropertyPanels.Hatch;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Utilities.GUI;
using static Mirilix.Utilities.GUI.Support.ColorUtil;
using static Mirilix.Utilities.GUI.Support.FormsUtil;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using AnnotationBaseTextPropertyPanel = Mirilix.Windows.Tabs.PropertyPanels.AnnotationBaseTextPropertyPanel;
    using AnnotationPropertyManager = Mirilix.Windows.Support.Annotations.AnnotationPropertyManager;
    using HatchSet = Mirilix.Windows.Tabs.PropertyPanels.Hatch.HatchSet;
    using DialogManageHatchSets = Mirilix.Windows.Tabs.PropertyPanels.Hatch.DialogManageHatchSets;
    using HatchPatternRenderer = Mirilix.Windows.Support.Annotations.ComboBoxItems.HatchPatternRenderer;
    using LineStyleItem2 = Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyleItem2;

    public partial class AnnotationShapePropertyPanel : AnnotationBaseTextPropertyPanel
    {
        #region   Var/Enum/Const

        /// <summary>
        /// Bold font for hatch-set title rows. DrawItem creates it on first use from the panel's
        /// Font. Because the field is static, every instance shares the first font created.
        /// </summary>
        private static Font m_oHatchSetTitleFont;
        /// <summary>
        /// Italic font that is passed to the pattern renderer and used for the hint line of the
        /// manage entry. It is also created lazily and shared by all instances because it is
        /// static.
        /// </summary>
        private static Font m_oHatchSetNoneFont;

        #endregion Var/Enum/Const

        #region Id and disposables

        /// <summary>
        /// Holds the font style tool strip. RefreshDisplay uses it as the bottom control of the
        /// appearance section when the measurement text controls are visible.
        /// </summary>
        private Panel panelStyleHolder;
        public Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStripFontStyle;
        public ToolStripButton toolStripButtonFontBold;
        public ToolStripButton toolStripButtonFontItalic;
        private ToolStripButton toolStripButtonFontUnderline;
        private ToolStripButton toolStripButtonFontStrikeThrough;
        private Button buttonTextColor;
        private Label labelTextColor;
        protected Label labelFontStyle;
        private CheckBox checkBoxCaption;
        /// <summary>
        /// Owner-drawn list. The selection handler and DrawItem both read meaning from item
        /// position: index 0 is None, the last index is the manage entry, and any other non-pattern
        /// item is a set title or a missing-set placeholder.
        /// </summary>
        protected ComboBoxTallItems comboBoxHatch;
        protected Label labelHatch;
        protected Button buttonHatchColor;
        protected Label labelFillOpacity;
        protected NumericUpDown numericUpDownFillOpacity;
        protected Label labelHatchScale;
        protected NumericUpDown numericUpDownHatchScale;
        private CheckBox checkBoxShowAllMeasurements;
        private System.ComponentModel.IContainer components;

        #endregion Id and disposables

        #region Constructor

        public AnnotationShapePropertyPanel()
        {
            // Runs first because every control used in the steps below is created there.
            InitializeComponent();

            PanelCaption = Resources.MenuTabsAnnotationRectangleTitle;
            // The style combo gets the plain line styles first and then the cloud styles. Its
            // count therefore equals the plain array length exactly when the cloud items are
            // absent, and RefreshDisplay relies on this.
            comboBoxStyle.Items.AddRange(AnnotationPropertyManager.m_oLineStyleArrayINK);
            AddCloudyItems();

            toolStripFontStyle.Renderer = new NorraReltripRenderer();
            toolStripFontStyle.BackColor = SystemColors.Control;
            // The last argument is the callback run after a color is chosen: HatchColor for the
            // hatch button and TextColor for the text button.
            ColorDropDown.AttachButton(buttonHatchColor, false, true, true, HatchColor);
            ColorDropDown.AttachButton(buttonTextColor, false, true, true, TextColor);
            // Variable owner draw lets comboBoxHatch_DrawItem render patterns, titles,
            // placeholders and the two-line manage entry.
            comboBoxHatch.DrawMode = DrawMode.OwnerDrawVariable;
            comboBoxHatch.DrawItem += comboBoxHatch_DrawItem;
            comboBoxHatch.MaxDropDownItems = 18;
            comboBoxHatch.DropDownWidth = 192;
            // Overrides the factor of 1 set in InitializeComponent.
            comboBoxHatch.ItemSizeFactor = 2;
        }

        #endregion  Constructor

        #region Override Methods

        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            // The base entries come first, and the labels this panel adds are appended after them.
            base.BuildLeftControls(pLeftControls);
            pLeftControls.Add(labelHatch);
            pLeftControls.Add(labelHatchScale);
            pLeftControls.Add(labelFillOpacity);
            pLeftControls.Add(labelTextColor);
            pLeftControls.Add(labelFontStyle);
        }

        protected override void BuildRightControls(List<Control> pRightControls)
        {
            // As in BuildLeftControls, the base entries come first and this panel's value controls
            // are appended after them.
            base.BuildRightControls(pRightControls);

            pRightControls.Add(comboBoxHatch);
            pRightControls.Add(buttonHatchColor);
            pRightControls.Add(numericUpDownHatchScale);
            pRightControls.Add(numericUpDownFillOpacity);
            pRightControls.Add(checkBoxCaption);
            pRightControls.Add(checkBoxShowAllMeasurements);
            pRightControls.Add(buttonTextColor);
            pRightControls.Add(panelStyleHolder);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets the base
            // class release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override bool LabelAllowed
        {
            get
            {
                // True only for diameter and area measurements, the two types whose Label property
                // RefreshDisplay and UpdateAnnotationData read and write through textBoxLabel.
                Annotation a = ActiveAnnotation;
                return a is AnnotationMeasureDiameter || a is AnnotationMeasureArea;
            }
        }

        protected virtual Control BottomControl
        {
            get
            {
                // Returns the lowest visible control of the appearance section. That is the style
                // holder below the font controls when they are shown, and the line style combo
                // when they are hidden.
                if (ShowMeasurement())
                {
                    return panelStyleHolder;
                }
                else
                {
                    return comboBoxStyle;
                }
            }
        }

        protected int BottomControlSpacing
        {
            get
            {
                // Gap added below BottomControl when sizing the section. For example, with
                // measurements shown and panelStyleHolder.Bottom at 200 the section height becomes
                // 205; otherwise it is comboBoxStyle.Bottom plus 16.
                if (ShowMeasurement())
                {
                    return 5;
                }
                else
                {
                    return 16;
                }
            }
        }

        private bool ShowMeasurement()
        {
            // Same type test as LabelAllowed, so the caption, font and text color controls appear
            // exactly when the label is allowed.
            Annotation ann = ActiveAnnotation;
            return ann is AnnotationMeasureDiameter || ann is AnnotationMeasureArea;
        }

        public override void RefreshDisplay()
        {
            // The flag stays set while controls are filled, so comboBoxHatch_SelectedIndexChanged
            // ignores the selection changes made here. The finally block clears it even when a
            // step throws.
            this.m_bLoading = true;
            try
            {
                // This status is passed to RefreshText, which enables the font controls only when
                // the status is None.
                AnnotationPropertyPanel.RefreshEnabledStatusEnu enabled = RefreshEnabled();

                Annotation ann = ActiveAnnotation;
                bool showMeasurement = ShowMeasurement();

                checkBoxCaption.Visible = showMeasurement;
                checkBoxShowAllMeasurements.Visible = showMeasurement;

                labelFont.Visible = showMeasurement;
                labelFontSize.Visible = showMeasurement;
                labelFontStyle.Visible = showMeasurement;

                comboBoxFont.Visible = showMeasurement;
                comboBoxFontSize.Visible = showMeasurement;
                toolStripFontStyle.Visible = showMeasurement;

                labelTextColor.Visible = showMeasurement;
                buttonTextColor.Visible = showMeasurement;

                // Recomputed after the visibility changes above, so the section shrinks to the
                // style combo when the text controls are hidden.
                collapsePanelAppearance.Height = BottomControl.Bottom + BottomControlSpacing;

                AnnotationShapeBase a = ann as AnnotationShapeBase;
                {
                    // Cloud items are always added or removed as one group. A count equal to the
                    // plain array length means they are absent, and a larger count means they are
                    // present, so they are never added twice.
                    int iCloudyCount = comboBoxStyle.Items.Count;
                    bool bCloudySupported = ((a.SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect);
                    if (bCloudySupported == true)
                    {
                        if (iCloudyCount == AnnotationPropertyManager.m_oLineStyleArrayINK.Length)
                        {
                            AddCloudyItems();
                        }
                    }
                    else
                    {
                        if (iCloudyCount > AnnotationPropertyManager.m_oLineStyleArrayINK.Length)
                        {
                            foreach (LineStyleItem2 item in AnnotationPropertyManager.m_oLineStyleCloudyArray)
                            {
                                // Removes the same instances that AddCloudyItems added from
                                // m_oLineStyleCloudyArray.
                                comboBoxStyle.Items.Remove(item);
                            }
                        }
                    }
                }
                // Runs after the cloud items are settled, so the match is made against the list
                // the user will actually see.
                comboBoxStyle.SelectedItem = AnnotationPropertyManager.MatchStyleItem2(comboBoxStyle, ann);

                HatchPattern oHatchPattern;

                if (a.SupportsHatchPatterns)
                {
                    // With no pattern, the None entry at index 0 is selected. The count check
                    // matters because the combo stays empty until Load fills it.
                    if (a.HasHatchPattern == false)
                    {
                        if (comboBoxHatch.Items.Count > 0)
                        {
                            comboBoxHatch.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        // Looks up the pattern by name. Set titles, strings and placeholders give
                        // null from the as-cast and are skipped. If no pattern matches, for
                        // example because its set is hidden or failed to load, the selection is
                        // cleared.
                        bool bSelected = false;
                        foreach (object oItem in comboBoxHatch.Items)
                        {
                            oHatchPattern = oItem as HatchPattern;
                            if (oHatchPattern != null && oHatchPattern.Name == a.HatchName)
                            {
                                comboBoxHatch.SelectedItem = oHatchPattern;
                                bSelected = true;
                                break;
                            }
                        }
                        if (bSelected == false)
                        {
                            comboBoxHatch.SelectedItem = null;
                        }
                    }
                    // Hatch color and scale can be edited only when the annotation is neither
                    // locked nor read-only, has a pattern, and the combo shows a selection.
                    buttonHatchColor.Enabled = (a.Locked == false && a.ReadOnly == false && a.HasHatchPattern == true && comboBoxHatch.SelectedItem != null);
                    buttonHatchColor.BackColor = a.HatchColor.ToGDIColor();
                    labelHatchScale.Enabled = numericUpDownHatchScale.Enabled = (a.Locked == false && a.ReadOnly == false && a.HasHatchPattern == true && comboBoxHatch.SelectedItem != null);
                    // A stored fraction becomes a percentage, so 1.5 shows as 150. The value must
                    // fall within the box's range of 50 to 200.
                    numericUpDownHatchScale.Value = (decimal)a.HatchScale * 100;
                }
                if (a.SupportsFillOpacity)
                {
                    // A fraction becomes a percentage, so a fill opacity of 0.4 shows as 40.
                    numericUpDownFillOpacity.Value = (decimal)a.OpacityFill * 100;
                }

                // Each type branch sets the caption and the fill, thickness and opacity controls,
                // then calls base.RefreshDisplay once. The return still passes through the finally
                // block.
                if (ann is AnnotationSquare)
                {
                    AnnotationSquare square = ann as AnnotationSquare;
                    if (square != null)
                    {
                        // Inside the square branch, an AnnotationBBImage gets its own caption.
                        if (ActiveAnnotation is AnnotationBBImage)
                        {
                            PanelCaption = Resources.AnnotationBBImagePropertiesTitle;
                        }
                        else
                        {
                            PanelCaption = Resources.MenuTabsAnnotationRectangleTitle;
                        }
                        buttonFillColor.BackColor = square.InteriorColor.ToGDIColor();
                        // The int cast truncates, so a border width of 2.7 shows as 2.
                        numericUpDownThickness.Value = (int)square.BorderWidth;
                        // The opacity fraction becomes a percentage, so 0.55 shows as 55.
                        numericUpDownOpacity.Value = (int)(square.Opacity * 100);
                        base.RefreshDisplay();
                    }
                    return;
                }
                else if (ann is AnnotationPolyBase)
                {
                    // The area measurement is tested before the plain polygon inside the poly
                    // branch. Any other intent value leaves the caption unchanged.
                    AnnotationMeasureArea areaMeasure = ann as AnnotationMeasureArea;
                    if (areaMeasure != null)
                    {
                        textBoxLabel.Text = areaMeasure.Label;
                        switch (areaMeasure.MeasureIntent)
                        {
                            case PolygonMeasureIntentEnum.MeasureArea:
                                PanelCaption = Resources.MenuTabsMeasureAreaTitle;
                                break;
                            case PolygonMeasureIntentEnum.MeasureVolume:
                                PanelCaption = Resources.AnnotationMeasureVolumeTitle;
                                break;
                        }
                        numericUpDownOpacity.Value = (decimal)areaMeasure.Opacity * 100;
                        buttonFillColor.BackColor = areaMeasure.InteriorColor.ToGDIColor();
                        // The decimal conversion keeps the fractional part of the border width,
                        // unlike the int casts in the other branches.
                        numericUpDownThickness.Value = (decimal)areaMeasure.BorderWidth;
                        // Passing true for hasCaptionEx lets the show-all box be enabled for area
                        // measurements.
                        RefreshText(areaMeasure, areaMeasure.Caption, areaMeasure.CaptionEx, true, enabled);
                        base.RefreshDisplay();
                    }
                    else
                    {
                        AnnotationPolygon polygon = ann as AnnotationPolygon;
                        if (polygon != null)
                        {
                            // A polygon of the cloud type gets the cloud caption, and any other
                            // polygon type gets the polygon caption.
                            if (polygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
                            {
                                PanelCaption = Resources.MenuTabsPrimitiveCloudTitle;
                            }
                            else
                            {
                                PanelCaption = Resources.MenuTabsPrimitivePolygonTitle;
                            }
                            buttonFillColor.BackColor = polygon.InteriorColor.ToGDIColor();
                            numericUpDownThickness.Value = (int)polygon.BorderWidth;
                            numericUpDownOpacity.Value = (int)(polygon.Opacity * 100);
                            base.RefreshDisplay();
                        }
                    }
                }
                else if (ann is AnnotationMeasureDiameter)
                {
                    AnnotationMeasureDiameter diameter = ann as AnnotationMeasureDiameter;
                    textBoxLabel.Text = diameter.Label;
                    PanelCaption = Resources.AnnotationMeasureDoubleDiameterTitle;
                    buttonFillColor.BackColor = diameter.InteriorColor.ToGDIColor();
                    numericUpDownThickness.Value = (int)diameter.BorderWidth;
                    numericUpDownOpacity.Value = (int)(diameter.Opacity * 100);
                    // Both captionEx and hasCaptionEx are false, so for diameters the show-all box
                    // is unchecked and disabled.
                    RefreshText(diameter, diameter.Caption, false, false, enabled);
                    base.RefreshDisplay();
                }
                else if (ann is AnnotationCircle)
                {
                    AnnotationCircle circle = ActiveAnnotation as AnnotationCircle;
                    // The arc is tested inside the circle branch and gets its own caption.
                    if (circle is AnnotationArc)
                    {
                        PanelCaption = Resources.AnnotationArcPropertiesTitle;
                    }
                    else
                    {
                        PanelCaption = Resources.MenuTabsPrimitiveCircleTitle;
                    }
                    buttonFillColor.BackColor = circle.InteriorColor.ToGDIColor();
                    numericUpDownThickness.Value = (int)circle.BorderWidth;
                    numericUpDownOpacity.Value = (int)(circle.Opacity * 100);
                    base.RefreshDisplay();
                }
            }
            finally
            {
                this.m_bLoading = false;
            }
        }

        private void RefreshText(AnnotationMarkup annMarkup, bool caption, bool captionEx, bool hasCaptionEx, AnnotationPropertyPanel.RefreshEnabledStatusEnu enabled)
        {
            // The editor is null unless the active editor is a RichTextEditor, and the Refresh
            // calls below receive it in either case.
            RichTextEditor oReditor = m_oRedline.EditTextManager.ActiveEditor as RichTextEditor;
            RefreshFont(oReditor, annMarkup, enabled);
            RefreshFontSize(oReditor, annMarkup, enabled);
            RefreshFontStyle(oReditor, annMarkup, toolStripButtonFontItalic, toolStripButtonFontBold, enabled);
            RefreshTextColor(oReditor, annMarkup, buttonTextColor, enabled);
            RefreshFontUnderline(oReditor, annMarkup, toolStripButtonFontUnderline, enabled);
            RefreshFontStrikeThrough(oReditor, annMarkup, toolStripButtonFontStrikeThrough, enabled);

            // These check box assignments happen while m_bLoading is set by RefreshDisplay.
            checkBoxCaption.Checked = caption;
            // The box is enabled only when the caption is on and the type supports the extended
            // caption. An area measurement with the caption off gets a disabled box, and a
            // diameter always does.
            checkBoxShowAllMeasurements.Enabled = (caption == false ? false : hasCaptionEx);
            checkBoxShowAllMeasurements.Checked = captionEx;

            // The font and color controls are editable only when the caption is shown and the
            // enabled status is None.
            labelFont.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
            labelFontSize.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
            labelFontStyle.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;

            comboBoxFont.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
            comboBoxFontSize.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
            toolStripFontStyle.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;

            labelTextColor.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
            buttonTextColor.Enabled = caption && enabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
        }

        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            // Writes the line style, hatch and fill opacity first, then the fields for the
            // specific type. Each type branch calls base.UpdateAnnotationData once.
            AnnotationShapeBase shape = pAnn as AnnotationShapeBase;

            LineStyleItem2 oLineStyleItem = comboBoxStyle.SelectedItem as LineStyleItem2;
            // When nothing is selected, or the selection is not a LineStyleItem2, the line style
            // stays as it is.
            if (oLineStyleItem != null)
            {
                shape.SetLineStyle(oLineStyleItem.LineStyle);
            }

            if (shape.SupportsHatchPatterns)
            {
                // Index 0 clears the pattern and a positive index sets one. Index -1, left when
                // RefreshDisplay found no matching name, leaves the pattern unchanged.
                if (comboBoxHatch.SelectedIndex == 0) // None
                {
                    shape.ClearHatchPattern();
                }
                else if (comboBoxHatch.SelectedIndex > 0)
                {
                    shape.SetHatchPattern(comboBoxHatch.SelectedItem as HatchPattern);
                }
                // Color and scale are written whenever hatching is supported, even when None is
                // selected. A scale of 150 is stored as 1.5.
                shape.HatchColor = buttonHatchColor.BackColor.ToBBColor();
                shape.HatchScale = (float)numericUpDownHatchScale.Value / 100f;
            }
            if (shape.SupportsFillOpacity)
            {
                // A percentage of 40 is stored as a fill opacity of 0.4.
                shape.OpacityFill = (float)numericUpDownFillOpacity.Value / 100f;
            }

            if (pAnn is AnnotationSquare)
            {
                AnnotationSquare square = pAnn as AnnotationSquare;
                if (square != null)
                {
                    square.InteriorColor = buttonFillColor.BackColor.ToBBColor();
                    square.BorderWidth = (float)decimal.ToDouble(numericUpDownThickness.Value);
                    // A percentage of 55 is stored as an opacity of 0.55.
                    square.Opacity = (float)(decimal.ToDouble(numericUpDownOpacity.Value) / 100);
                    base.UpdateAnnotationData(pAnn);
                }
                return;
            }
            else if (pAnn is AnnotationPolyBase)
            {
                // An area measurement also receives its label and both caption flags, then falls
                // through to the shared poly values below.
                AnnotationMeasureArea areaMeasure = pAnn as AnnotationMeasureArea;
                if (areaMeasure != null)
                {
                    areaMeasure.Label = textBoxLabel.Text;
                    areaMeasure.Caption = checkBoxCaption.Checked;
                    areaMeasure.CaptionEx = checkBoxShowAllMeasurements.Checked;
                }
                AnnotationPolyBase polyBase = pAnn as AnnotationPolyBase;
                if (polyBase != null)
                {
                    polyBase.InteriorColor = buttonFillColor.BackColor.ToBBColor();
                    polyBase.BorderWidth = (float)decimal.ToDouble(numericUpDownThickness.Value);
                    polyBase.Opacity = (float)(decimal.ToDouble(numericUpDownOpacity.Value) / 100);
                    base.UpdateAnnotationData(pAnn);
                }
                return;
            }
            else if (pAnn is AnnotationCircle)
            {
                AnnotationCircle circle = ActiveAnnotation as AnnotationCircle;
                if (circle != null)
                {
                    circle.InteriorColor = buttonFillColor.BackColor.ToBBColor();
                    circle.BorderWidth = (float)decimal.ToDouble(numericUpDownThickness.Value);
                    circle.Opacity = (float)(decimal.ToDouble(numericUpDownOpacity.Value) / 100);

                    // A diameter gets its label and caption only. CaptionEx is not written, since
                    // the show-all box is disabled for diameters.
                    if (circle is AnnotationMeasureDiameter)
                    {
                        AnnotationMeasureDiameter diameterMeasure = circle as AnnotationMeasureDiameter;
                        diameterMeasure.Label = textBoxLabel.Text;
                        diameterMeasure.Caption = checkBoxCaption.Checked;
                    }
                    base.UpdateAnnotationData(pAnn);
                }
            }
        }

        #endregion Override Methods

        #region Properties

        protected override Standard14.FontStyleEnu SelectedFontStyle
        {
            get
            {
                // Starts from 0, meaning neither flag. With both buttons checked the result is
                // Bold | Italic. Underline and strike-through are not part of this mask; they are
                // sent separately as bools.
                Standard14.FontStyleEnu e = 0;

                if (toolStripButtonFontBold.Checked)
                {
                    e |= Standard14.FontStyleEnu.Bold;
                }

                if (toolStripButtonFontItalic.Checked)
                {
                    e |= Standard14.FontStyleEnu.Italic;
                }

                return e;
            }
        }
        #endregion Properties

        #region Events

        #region Haitch

        /// <summary>
        /// Adds the cloud line styles after the plain ones in the style box.
        /// </summary>
        private void AddCloudyItems()
        {
            // RefreshDisplay calls this only when the count shows the cloud items are absent.
            comboBoxStyle.Items.AddRange(AnnotationPropertyManager.m_oLineStyleCloudyArray);
        }

        private void comboBoxHatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selection changes that RefreshDisplay makes while it fills the controls.
            if (m_bLoading)
            {
                return;
            }
            // The manage entry is tested first because it is a plain string like the set titles.
            // RefreshDisplay restores the selection to the current pattern, then the dialog opens
            // modally over the parent window, and the hatch set manager is refreshed after it
            // closes.
            if (comboBoxHatch.SelectedIndex == comboBoxHatch.Items.Count - 1)
            {
                RefreshDisplay();
                DialogManageHatchSets dialog = new DialogManageHatchSets(Mirilix.Windows.Revu.Application.HatchSetManager, Mirilix.Windows.Revu.Application);
                dialog.ShowDialog(m_oRedline.ParentWindow);
                Mirilix.Windows.Revu.Application.HatchSetManager.RefreshDisplay();
            }
            else if (comboBoxHatch.SelectedItem is HatchSet.HatchSetMissingItem)
            {
                // Choosing a missing-set placeholder changes nothing and simply restores the
                // annotation's selection.
                RefreshDisplay();
            }
            else if (!(comboBoxHatch.SelectedItem is HatchPattern) && comboBoxHatch.SelectedIndex > 0)
            {
                // Choosing a set title moves to the item below it. The handler runs again for that
                // item, and keeps stepping until it reaches a pattern, a placeholder or the manage
                // entry. For example, a title at index 1 moves to index 2.
                comboBoxHatch.SelectedIndex = comboBoxHatch.SelectedIndex + 1;
            }
            else
            {
                // Reached for the None entry, a pattern, or no selection at all.
                UpdateAnnotation();
            }
        }

        private void numericUpDownHatchScale_ValueChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        /// <summary>
        /// Called by ColorDropDown after a hatch color is chosen. UpdateAnnotationData reads the
        /// color from the button's BackColor, not from this argument.
        /// </summary>
        private void HatchColor(Color pChosenColor)
        {
            UpdateAnnotation();
        }

        #endregion Haitch

        private void numericUpDownFillOpacity_ValueChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        private void checkBoxCaption_CheckedChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        private void checkBoxShowAllMeasurements_CheckedChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        #region Text Options

        private void TextColor(Color pColor)
        {
            // With an editor open, only the edited text changes and focus returns to the editor.
            RichTextEditor oEditor = m_oRedline.EditTextManager.ActiveEditor as RichTextEditor;

            if (oEditor != null)
            {
                m_oRedline.EditTextManager.SetTextColor(pColor.ToBBColor());
                oEditor.RichTextContainer.FocusJump();
            }
            else
            {
                // need to update all selected since there isn't an editor
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
            }
        }

        private void toolStripButtonFontBold_Click(object sender, EventArgs e)
        {
            // The button's state is updated before the mask is read, so SelectedFontStyle already
            // includes the new bold state.
            toolStripButtonFontBold.Checked = !toolStripButtonFontBold.Checked; // toggle the checkbox

            Standard14.FontStyleEnu fontStyle = SelectedFontStyle; // get the entire thing, since it's a bit mask

            RichTextEditor oEditor = m_oRedline.EditTextManager.ActiveEditor as RichTextEditor;

            // With an editor, the style applies to the edited text; otherwise it goes to the
            // annotations through UpdateAnnotationRichText.
            if (oEditor != null)
            {
                m_oRedline.EditTextManager.SetFontStyle(fontStyle);
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyle);
            }
        }

        private void toolStripButtonFontItalic_Click(object sender, EventArgs e)
        {
            // Works like the bold handler: the toggle runs first, and the full mask keeps the bold
            // state intact.
            toolStripButtonFontItalic.Checked = !toolStripButtonFontItalic.Checked;
            Standard14.FontStyleEnu fontStyle = SelectedFontStyle;

            RichTextEditor oEditor = m_oRedline.EditTextManager.ActiveEditor as RichTextEditor;

            if (oEditor != null)
            {
                m_oRedline.EditTextManager.SetFontStyle(fontStyle);
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyle);
            }
        }

        private void toolStripButtonFontUnderline_Click(object sender, EventArgs e)
        {
            // The new state is computed once and used for both the button and the request, so the
            // two always agree.
            bool toggle = !toolStripButtonFontUnderline.Checked;
            toolStripButtonFontUnderline.Checked = toggle;

            RichTextEditor oEditor = m_oRedline.EditTextManager.ActiveEditor as RichTextEditor;

            if (oEditor != null)
            {
                m_oRedline.EditTextManager.SetFontUnderline(toggle);
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Underline, toggle);
            }
        }

        private void toolStripButtonFontStrikeThrough_Click(object sender, EventArgs e)
        {
            // Same pattern as underline: one toggled value drives both the button and the request.
            bool toggle = !toolStripButtonFontStrikeThrough.Checked;
            toolStripButtonFontStrikeThrough.Checked = toggle;

            RichTextEditor oEditor = m_oRedline.EditTextManager.ActiveEditor as RichTextEditor;

            if (oEditor != null)
            {
                m_oRedline.EditTextManager.SetFontStrikeThrough(toggle);
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.StrikeThrough, toggle);
            }
        }
        #endregion Text Options

        private void AnnotationShapePropertyPanel_Load(object sender, EventArgs e)
        {
            // The hatch list is filled only here. Until Load runs, the combo is empty and
            // RefreshDisplay's count check skips selecting None.
            PopulateHatchPatternCombo();
        }

        internal void PopulateHatchPatternCombo()
        {
            // Clearing first lets this method rebuild the list without duplicates. A typical
            // result is: None, "Set A", pattern A1, pattern A2, "Set B", placeholder for B, manage
            // entry.
            comboBoxHatch.Items.Clear();
            comboBoxHatch.Items.Add(Resources.MenuTabsTopToolbarFillHatchEditorNone);
            // Without m_oRedline only the None entry is added, with no sets and no manage entry.
            if (m_oRedline != null)
            {
                Mirilix.Windows.Revu.Application.HatchSetManager.GuaranteeStandard();
                foreach (HatchSet hatchSet in Mirilix.Windows.Revu.Application.HatchSetManager)
                {
                    // Hidden sets are left out completely, including their title rows.
                    if (hatchSet.Hidden == true)
                    {
                        continue;
                    }
                    // A set not yet loaded gets one load attempt here. If the attempt fails, a
                    // placeholder follows the set's title in place of its patterns.
                    bool loaded = hatchSet.Loaded;
                    if (loaded == false)
                    {
                        loaded = hatchSet.Load();
                    }
                    comboBoxHatch.Items.Add(hatchSet.Title);
                    if (loaded == true)
                    {
                        foreach (HatchPattern oPattern in hatchSet)
                        {
                            comboBoxHatch.Items.Add(oPattern);
                        }
                    }
                    else
                    {
                        comboBoxHatch.Items.Add(new HatchSet.HatchSetMissingItem(hatchSet));
                    }
                }
                comboBoxHatch.Items.Add(Resources.MenuTopPrimToolbarHatchEditManageFilesLabel);
            }
        }

        private void comboBoxHatch_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1, as in the edit portion with nothing selected, draws nothing. The tests run
            // in order: pattern, placeholder, last index (the manage entry), other positive index
            // (a set title), and finally index 0 (None).
            if (e.Index > -1)
            {
                HatchPattern hatch = comboBoxHatch.Items[e.Index] as HatchPattern;
                if (hatch != null)
                {
                    if (m_oHatchSetNoneFont == null)
                    {
                        // The italic font is created here too, because a pattern row can be drawn
                        // before the manage entry.
                        m_oHatchSetNoneFont = new Font(Font, FontStyle.Italic);
                    }
                    using (HatchPatternRenderer renderer = new HatchPatternRenderer(hatch))
                    {
                        renderer.DrawItem(e, Font, m_oHatchSetNoneFont, true, comboBoxHatch.Enabled);
                    }
                }
                else
                {
                    HatchSet.HatchSetMissingItem missing = comboBoxHatch.Items[e.Index] as HatchSet.HatchSetMissingItem;
                    if (missing != null)
                    {
                        // A placeholder is drawn as centered red text on white.
                        e.Graphics.FillRectangle(Brushes.White, e.Bounds);
                        TextRenderer.DrawText(e.Graphics, missing.ToString(), Font, e.Bounds, Color.Red, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                    else if (e.Index == comboBoxHatch.Items.Count - 1)
                    {
                        if (m_oHatchSetNoneFont == null)
                        {
                            m_oHatchSetNoneFont = new Font(Font, FontStyle.Italic);
                        }
                        e.DrawBackground();
                        Rectangle oBounds = e.Bounds;
                        // The manage entry is split into two rows of half height. With a 40-pixel
                        // item, the label goes in the top 20 pixels and the hint in the bottom 20.
                        Rectangle oRect = new Rectangle(oBounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height / 2);
                        TextRenderer.DrawText(e.Graphics, comboBoxHatch.Items[e.Index].ToString(), Font, oRect, e.ForeColor, TextFormatFlags.EndEllipsis);
                        oRect.Y += oRect.Height;
                        Color oColor = Color.Gray;
                        // The hint is gray normally and switches to the highlight text color when
                        // the row is selected, so it stays readable on the highlighted background.
                        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                        {
                            oColor = SystemColors.HighlightText;
                        }
                        TextRenderer.DrawText(e.Graphics, Resources.SelectHatchToReload, m_oHatchSetNoneFont, oRect, oColor, TextFormatFlags.EndEllipsis);
                        e.DrawFocusRectangle();
                    }
                    else if (e.Index > 0)
                    {
                        if (m_oHatchSetTitleFont == null)
                        {
                            m_oHatchSetTitleFont = new Font(Font, FontStyle.Bold);
                        }
                        // Titles are painted on white with no DrawBackground call, so a title row
                        // never shows the selection highlight.
                        e.Graphics.FillRectangle(Brushes.White, e.Bounds);
                        TextRenderer.DrawText(e.Graphics, comboBoxHatch.Items[e.Index].ToString(), m_oHatchSetTitleFont, e.Bounds, SystemColors.WindowText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                    else
                    {
                        // Only index 0, the None entry, reaches this branch.
                        HatchPatternRenderer.DrawNone(e, Font, comboBoxHatch.Items[e.Index].ToString(), true);
                    }
                }
            }
        }
        #endregion Events
    }
}
