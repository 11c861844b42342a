/*
 * Keeps a multi-selection annotation property panel in step with the selected annotations in two
 * directions. The Refresh methods each scan the annotation list and take the first annotation that
 * qualifies as the reference value. The control then shows that common value, or a mixed state
 * (empty text, a cleared rich text, an Indeterminate check box) once a later annotation differs.
 * The event handlers store the kind of change in m_eValidProperty and then call UpdateAnnotation;
 * several of them ignore events while m_bLoading is set. buttonGroup_Click groups or ungroups the
 * selection inside a batch that is always ended in a finally block.
 */
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using Redline = Mirilix.Framework.Redline;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
  public partial class AnnotationMultiPropertyPanel
  {
    /// <summary>
    /// Shows the label shared by the selection in textBoxLabel, or an empty box when the labels
    /// differ. When pGroupOnly is set, only pPrimary supplies the label. Otherwise every markup
    /// that supports Label is compared: labels "A","A" show "A", while "A","B" clear the box.
    /// </summary>
    private void RefreshLabel(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pGroupOnly, Annotation pPrimary)
    {
      // The label caption and the text box are enabled together, and only when the combined
      // property flags include Label.
      bool hasLabelProperty = (pProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label;
      ((Control)labelLabel).Enabled = (((Control)textBoxLabel).Enabled = hasLabelProperty);
      if (hasLabelProperty)
      {
        if (pGroupOnly)
        {
          // A primary annotation that is not a markup has no label to show, so the box is cleared.
          if (pPrimary is AnnotationMarkup annotationMarkup)
          {
            ((Control)textBoxLabel).Text = annotationMarkup.Label;
          }
          else
          {
            ((Control)textBoxLabel).Text = "";
          }
        }
        else
        {
          // hasFirst marks that a reference label has been taken, which is needed because the
          // first label may itself be null.
          bool hasFirst = false;
          string commonLabel = null;
          using List<Annotation>.Enumerator enumerator = pAnnotations.GetEnumerator();
          while (enumerator.MoveNext())
          {
            Annotation current = enumerator.Current;
            // Annotations that lack label support, or aren't markups, are skipped and don't count
            // as a mismatch. If none qualify, commonLabel stays null and the box is cleared.
            if ((current.SupportedProperties & AnnotationPropertyEnu.Label) != AnnotationPropertyEnu.Label || !(current is AnnotationMarkup annotationMarkup2))
            {
              continue;
            }
            string label = annotationMarkup2.Label;
            // The first qualifying label becomes the reference that later labels are compared
            // against.
            if (!hasFirst)
            {
              commonLabel = label;
              hasFirst = true;
            }
            else if (label != commonLabel)
            {
              // The first mismatch ends the scan, because the result is already known to be mixed.
              commonLabel = null;
              break;
            }
          }
          // A null result covers three cases that all show an empty box: mixed labels, no
          // qualifying markup, or a shared null label.
          if (commonLabel == null)
          {
            ((Control)textBoxLabel).Text = "";
          }
          else
          {
            ((Control)textBoxLabel).Text = commonLabel;
          }
        }
      }
      else
      {
        ((Control)textBoxLabel).Text = "";
      }
    }

    /// <summary>
    /// Loads richTextControlContents with the comments of the selection. In group-only mode the
    /// control takes the primary markup's RichText object directly. Otherwise the RichTextRaw
    /// strings of all markups are compared, and the shared value, if any, is loaded into the
    /// editor's shared temporary annotation. The control then displays that scratch copy instead of
    /// any selected annotation's own text.
    /// </summary>
    private void RefreshComments(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pGroupOnly, Annotation pPrimary)
    {
      if (pGroupOnly)
      {
        if (pPrimary is AnnotationMarkup annotationMarkup)
        {
          // The cast to object makes this a reference comparison. When the label references the
          // "UserDefined" column and the control holds a different RichText instance, the control
          // is set to null first and then given the markup's instance.
          if (annotationMarkup.LabelReferencesColumn("UserDefined") && (object)richTextControlContents.RichText != annotationMarkup.RichText)
          {
            richTextControlContents.RichText = null;
          }
          richTextControlContents.RichText = annotationMarkup.RichText;
        }
        else
        {
          richTextControlContents.RichText = null;
        }
      }
      else
      {
        bool hasFirst = false;
        string commonRichText = null;
        // Only markups take part in the comparison. Unlike RefreshLabel, no property flag is
        // checked here, so every markup's raw rich text counts.
        foreach (Annotation pAnnotation in pAnnotations)
        {
          if (pAnnotation is AnnotationMarkup annotationMarkup2)
          {
            string richTextRaw = annotationMarkup2.RichTextRaw;
            if (!hasFirst)
            {
              commonRichText = richTextRaw;
              hasFirst = true;
            }
            else if (richTextRaw != commonRichText)
            {
              commonRichText = null;
              break;
            }
          }
        }
        // This temporary annotation comes from EditTextManager, and its contents are overwritten
        // on every multi-selection refresh.
        AnnotationMarkup tempRichTextAnnotation = Redline.Core.EditTextManager.TempRichTextAnnotation;
        if (commonRichText != null)
        {
          tempRichTextAnnotation.RichTextRaw = commonRichText;
          // Once the raw text is set, Contents is regenerated from the flat text of the parsed
          // rich text, so the plain contents match the formatted text.
          tempRichTextAnnotation.UpdateContentsFromRichText(tempRichTextAnnotation.RichText.GetFlatText());
        }
        else
        {
          // On mixed text or no markups, all runs from index 0 up to Count are deleted and
          // Contents is emptied, so the control shows nothing.
          tempRichTextAnnotation.RichText.Delete(0, tempRichTextAnnotation.RichText.Count);
          tempRichTextAnnotation.Contents = "";
        }
        // Rebuild runs after both branches, before the rich text is handed to the control.
        tempRichTextAnnotation.Rebuild();
        richTextControlContents.RichText = tempRichTextAnnotation.RichText;
      }
    }

    /// <summary>
    /// Shows one lock state for the selection. An annotation counts as locked when it is Locked or
    /// ReadOnly, and any disagreement makes the check box Indeterminate. With an empty list,
    /// firstLocked stays false and the box is unchecked.
    /// </summary>
    private void RefreshLock(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties)
    {
      bool hasFirst = false;
      bool firstLocked = false;
      bool checkState = false;
      foreach (Annotation pAnnotation in pAnnotations)
      {
        // A read-only annotation shows as locked even when its Locked flag is false.
        bool isLocked = pAnnotation.Locked || pAnnotation.ReadOnly;
        if (!hasFirst)
        {
          firstLocked = isLocked;
          hasFirst = true;
        }
        else if (isLocked != firstLocked)
        {
          checkState = true;
          break;
        }
      }
      if (checkState)
      {
        ((CheckBox)checkBoxLock).CheckState = CheckState.Indeterminate;
      }
      else
      {
        ((CheckBox)checkBoxLock).Checked = firstLocked;
      }
    }

    /// <summary>
    /// Shows whether captions are on for the selection. Only lines that support ShowCaption and the
    /// perimeter, angle, area, radius and diameter measurements provide a caption value; all other
    /// annotations are ignored. For example, two areas with captions on and one radius with
    /// captions off give the Indeterminate state.
    /// </summary>
    private void RefreshShowCaption(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties)
    {
      bool hasShowCaption = (pProperties & AnnotationPropertyEnu.ShowCaption) == AnnotationPropertyEnu.ShowCaption;
      ((Control)checkBoxShowCaption).Enabled = hasShowCaption;
      if (hasShowCaption)
      {
        bool hasFirst = false;
        bool firstCaption = false;
        bool checkState = false;
        foreach (Annotation pAnnotation in pAnnotations)
        {
          bool caption = false;
          bool supportsCaption = false;

          // Lines must declare ShowCaption support to take part; the measurement types below take
          // part without that check.
          if (pAnnotation is AnnotationLine ann_line && ann_line.SupportedProperties.HasFlag(AnnotationPropertyEnu.ShowCaption))
          {
            caption = ann_line.Caption;
            supportsCaption = true;
          }
          if (pAnnotation is AnnotationMeasurePerimeter annotationMeasurePerimeter)
          {
            caption = annotationMeasurePerimeter.Caption;
            supportsCaption = true;
          }
          if (pAnnotation is AnnotationMeasureAngle annotationMeasureAngle)
          {
            caption = annotationMeasureAngle.Caption;
            supportsCaption = true;
          }
          if (pAnnotation is AnnotationMeasureArea annotationMeasureArea)
          {
            caption = annotationMeasureArea.Caption;
            supportsCaption = true;
          }
          if (pAnnotation is AnnotationMeasureRadius annotationMeasureRadius)
          {
            caption = annotationMeasureRadius.Caption;
            supportsCaption = true;
          }
          if (pAnnotation is AnnotationMeasureDiameter annotationMeasureDiameter)
          {
            caption = annotationMeasureDiameter.Caption;
            supportsCaption = true;
          }
          // Annotations without caption support neither set the reference value nor cause a
          // mismatch.
          if (supportsCaption)
          {
            if (!hasFirst)
            {
              firstCaption = caption;
              hasFirst = true;
            }
            else if (caption != firstCaption)
            {
              checkState = true;
              break;
            }
          }
        }
        // In WinForms, Checked is already true while the state is Indeterminate, so setting it to
        // true keeps the mixed state. In the other branch the state is reset to Unchecked first so
        // that Checked = firstCaption gives a plain checked or unchecked box.
        if (checkState)
        {
          ((CheckBox)checkBoxShowCaption).CheckState = CheckState.Indeterminate;
          ((CheckBox)checkBoxShowCaption).Checked = true;
        }
        else
        {
          ((CheckBox)checkBoxShowCaption).CheckState = CheckState.Unchecked;
          ((CheckBox)checkBoxShowCaption).Checked = firstCaption;
        }
      }
      else
      {
        ((CheckBox)checkBoxShowCaption).Checked = false;
      }
    }

    /// <summary>
    /// Enables the caption Edit button. It reads checkBoxShowCaption, so it depends on
    /// RefreshShowCaption having run first. The button needs the caption box to be enabled and
    /// fully Checked (an Indeterminate box disables it), and it then needs CanEditCaption to
    /// approve the selection.
    /// </summary>
    private void RefreshEditCaption(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties)
    {
      ((Control)buttonEdit).Enabled = ((Control)checkBoxShowCaption).Enabled && ((CheckBox)checkBoxShowCaption).CheckState == CheckState.Checked;
      // On this early return CanEditCaption is skipped, so m_oMeasurement keeps whatever value it
      // held before.
      if (!((Control)buttonEdit).Enabled)
      {
        return;
      }
      ((Control)buttonEdit).Enabled = CanEditCaption(pAnnotations);
    }

    /// <summary>
    /// Returns true only when every annotation is a measure markup with the same runtime type, the
    /// same MeasurementTypes and the same slope state as the first one. As it scans, it sets
    /// m_oMeasurement to that first measure. Two areas with matching measurement types and no slope
    /// return true, while an area plus a perimeter returns false. An empty list returns true with
    /// m_oMeasurement null.
    /// </summary>
    private bool CanEditCaption(List<Annotation> pAnnotations)
    {
      bool result = true;
      bool firstHasSlope = false;
      Type type = null;
      m_oMeasurement = null;
      foreach (Annotation pAnnotation in pAnnotations)
      {
        // The first measure found fixes the type, the measurement types and the slope state that
        // all later ones must match.
        if (pAnnotation is AnnotationMarkup annotationMarkup && annotationMarkup.IsMeasure)
        {
          if (type == null)
          {
            type = annotationMarkup.GetType();
            m_oMeasurement = annotationMarkup;
            firstHasSlope = HasSlope(annotationMarkup);
            continue;
          }
          if (pAnnotation.GetType() == type && annotationMarkup.MeasurementTypes == m_oMeasurement.MeasurementTypes && HasSlope(annotationMarkup) == firstHasSlope)
          {
            continue;
          }
          // On a mismatch in type, measurement types or slope, m_oMeasurement is cleared along
          // with the result.
          result = false;
          m_oMeasurement = null;
          break;
        }
        // Any annotation that is not a measure markup, at any position, makes the whole selection
        // uneditable.
        result = false;
        break;
      }
      return result;
    }

    /// <summary>
    /// Sets the segment-text controls. They apply only when every annotation is a perimeter, or an
    /// area without slope. The first annotation supplies the reference values. A differing
    /// ShowSegmentValues only makes the box Indeterminate, but a differing AlignOnSegment disables
    /// segment editing altogether. For example, perimeters with show on/off and both aligned on
    /// segment give an enabled, Indeterminate box.
    /// </summary>
    private void RefreshSegmentTextCheckBoxes(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties)
    {
      bool canEditSegments = true;
      bool showSegmentValues = false;
      bool alignOnSegment = true;
      bool checkState = false;
      for (int i = 0; i < pAnnotations.Count; i++)
      {
        AnnotationMeasurePerimeter annotationMeasurePerimeter = pAnnotations[i] as AnnotationMeasurePerimeter;
        AnnotationMeasureArea annotationMeasureArea = pAnnotations[i] as AnnotationMeasureArea;
        // Any other type, or a sloped area, stops the scan with editing disabled. Values read
        // before that point are still written to the controls.
        if (annotationMeasurePerimeter == null && annotationMeasureArea == null || (annotationMeasureArea != null && HasSlope(annotationMeasureArea)))
        {
          canEditSegments = false;
          break;
        }
        // Because a rejected first item breaks out above, index 0 always reaches this line as a
        // perimeter or an area.
        if (i == 0)
        {
          showSegmentValues = (annotationMeasureArea != null ? annotationMeasureArea.ShowSegmentValues : annotationMeasurePerimeter.ShowSegmentValues);
          alignOnSegment = (annotationMeasureArea != null ? annotationMeasureArea.AlignOnSegment : annotationMeasurePerimeter.AlignOnSegment);
          continue;
        }
        // A ShowSegmentValues mismatch does not break the loop, so a later alignment mismatch is
        // still detected.
        if (annotationMeasurePerimeter != null && annotationMeasurePerimeter.ShowSegmentValues != showSegmentValues || annotationMeasureArea != null && annotationMeasureArea.ShowSegmentValues != showSegmentValues)
        {
          checkState = true;
        }
        if (annotationMeasurePerimeter != null && annotationMeasurePerimeter.AlignOnSegment != alignOnSegment || annotationMeasureArea != null && annotationMeasureArea.AlignOnSegment != alignOnSegment)
        {
          canEditSegments = false;
          break;
        }
      }
      // m_bCanUpdateSegmentText is false while the segment controls below are written, and set
      // back to true at the end. An exception in between would leave it false.
      m_bCanUpdateSegmentText = false;
      ((Control)checkBoxShowSegmentValues).Enabled = canEditSegments;
      // In the mixed case, showSegmentValues still holds the first annotation's value, and that
      // value decides below whether the alignment radios are enabled.
      if (checkState)
      {
        ((CheckBox)checkBoxShowSegmentValues).CheckState = CheckState.Indeterminate;
        ((CheckBox)checkBoxShowSegmentValues).Checked = true;
      }
      else
      {
        ((CheckBox)checkBoxShowSegmentValues).CheckState = CheckState.Unchecked;
        ((CheckBox)checkBoxShowSegmentValues).Checked = showSegmentValues;
      }
      ((Control)radioButtonAlignOnSegment).Enabled = (showSegmentValues && canEditSegments);
      ((RadioButton)radioButtonAlignOnSegment).Checked = alignOnSegment;
      ((Control)radioButtonAlignHorizontal).Enabled = (showSegmentValues && canEditSegments);
      ((RadioButton)radioButtonAlignHorizontal).Checked = !alignOnSegment;
      m_bCanUpdateSegmentText = true;
    }

    /// <summary>
    /// Shows whether blending is on for the selection. Any nonzero BlendMode counts as on. Values
    /// come from shape annotations that support BlendMode, from lines and from ink. The check box
    /// is enabled only when the property flag is present and the "Collaboration.MarkupProperties"
    /// feature is entitled.
    /// </summary>
    private void RefreshBlendMode(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties)
    {
      bool flag = (pProperties & AnnotationPropertyEnu.BlendMode) == AnnotationPropertyEnu.BlendMode;
      ((Control)checkBoxBlendMode).Enabled = flag && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
      if (flag)
      {
        // A null value means either that no annotation supplied a value or that two values
        // differed, and both cases show Indeterminate.
        bool? flag2 = null;
        foreach (Annotation pAnnotation in pAnnotations)
        {
          // An annotation that matches more than one of these checks is compared once for each
          // match; its value is the same each time, so no mismatch results.
          if (pAnnotation is AnnotationShapeBase annotationShapeBase && (annotationShapeBase.SupportedProperties & AnnotationPropertyEnu.BlendMode) == AnnotationPropertyEnu.BlendMode)
          {
            bool flag3 = annotationShapeBase.BlendMode != 0;
            if (!flag2.HasValue)
            {
              flag2 = flag3;
            }
            else if (flag2 != flag3)
            {
              flag2 = null;
              break;
            }
          }
          if (pAnnotation is AnnotationLine annotationLine)
          {
            bool flag4 = annotationLine.BlendMode != 0;
            if (!flag2.HasValue)
            {
              flag2 = flag4;
            }
            else if (flag2 != flag4)
            {
              flag2 = null;
              break;
            }
          }
          if (pAnnotation is AnnotationInk annotationInk)
          {
            bool flag5 = annotationInk.BlendMode != 0;
            if (!flag2.HasValue)
            {
              flag2 = flag5;
            }
            else if (flag2 != flag5)
            {
              flag2 = null;
              break;
            }
          }
        }
        // When no shape, line or ink annotation is in the selection, the box is also shown as
        // Indeterminate.
        if (!flag2.HasValue)
        {
          ((CheckBox)checkBoxBlendMode).CheckState = CheckState.Indeterminate;
        }
        else
        {
          ((CheckBox)checkBoxBlendMode).Checked = flag2.Value;
        }
      }
      else
      {
        ((CheckBox)checkBoxBlendMode).Checked = false;
      }
    }

    /// <summary>
    /// Each change handler stores the kind of property that changed before calling
    /// UpdateAnnotation, and every handler below follows this same order.
    /// </summary>
    protected override void checkBoxLock_CheckedChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.Lock;
      UpdateAnnotation();
    }

    /// <summary>
    /// The chosen color is not passed on; only the property kind is recorded before the update.
    /// </summary>
    protected void OnColorSelection(Color pColor)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.Color;
      UpdateAnnotation();
    }

    protected void OnFillColorSelection(Color pColor)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.ColorFill;
      UpdateAnnotation();
    }

    private void OnTransparentColorSelection(Color pColor)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.ColorMask;
      UpdateAnnotation();
    }

    private void numericUpDownMaskTolerance_ValueChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.ColorMaskTolerance;
      UpdateAnnotation();
    }

    /// <summary>
    /// Chooses what a hatch selection does. A non-selectable item, or an item from a missing set,
    /// only refreshes the display. The last item opens the hatch set manager. A non-pattern entry
    /// above index 0 moves the selection down one row. Anything else is applied to the annotations.
    /// </summary>
    private void comboBoxHatch_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (m_bLoading)
      {
        return;
      }

      HatchPatternItem hatchPatternItem = ((ComboBox)comboBoxHatch).SelectedItem as HatchPatternItem;
      object hatchObj = hatchPatternItem.HatchObj;

      if (!hatchPatternItem.Selectable)
      {
        RefreshDisplay();
      }
      else if (((ListControl)comboBoxHatch).SelectedIndex == ((ComboBox)comboBoxHatch).Items.Count - 1)
      {
        // The panel is refreshed before the modal dialog opens, and the hatch set manager's
        // display is refreshed after the dialog closes.
        RefreshDisplay();
        Hatch.DialogManageHatchSets dialogManageHatchSets = new Hatch.DialogManageHatchSets(Revu.Application.HatchSetManager, _messageManager);
        dialogManageHatchSets.ShowDialog(Redline.Core.ParentWindow);
        Revu.Application.HatchSetManager.RefreshDisplay();
      }
      else if (hatchObj is Hatch.HatchSet.HatchSetMissingItem)
      {
        RefreshDisplay();
      }
      else if (!(hatchObj is DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.HatchPattern) && ((ListControl)comboBoxHatch).SelectedIndex > 0)
      {
        // Moving the index raises this event again for the next item. For example, a non-pattern
        // entry at index 3 selects index 4, which is then handled normally. A non-pattern entry at
        // index 0 falls through to the apply branch instead.
        ListControl listControl = (ListControl)comboBoxHatch;
        int selectedIndex = listControl.SelectedIndex + 1;
        listControl.SelectedIndex = selectedIndex;
      }
      else
      {
        m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.HatchPattern;
        UpdateAnnotation();
      }
    }

    private void OnHatchColorSelection(Color pColor)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.HatchColor;
      UpdateAnnotation();
    }

    private void numericUpDownHatchScale_ValueChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.HatchScale;
      UpdateAnnotation();
    }

    protected void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.Opacity;
      UpdateAnnotation();
    }

    private void numericUpDownFillOpacity_ValueChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.OpacityFill;
      UpdateAnnotation();
    }
        
    protected void numericUpDownThickness_ValueChanged()
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineWidth;
      UpdateAnnotation();
    }

    /// <summary>
    /// String items are either the manage entry, which refreshes and opens the line set dialog when
    /// enabled, or entries that step the selection down one row and so re-raise this event. Real
    /// line styles are applied unless they come from a missing set.
    /// </summary>
    private void comboBoxLineStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!m_bLoading)
      {
        LineStyleItem2 lineStyleItem = ((ComboBox)comboBoxLineStyle).SelectedItem as LineStyleItem2;
        object lineStyleObj = lineStyleItem.LineStyleObj;
        if (lineStyleObj is string)
        {
          if (lineStyleItem.Type == LineStyleItem2.StringTypeEnu.Manage)
          {
            RefreshDisplay();
            if (lineStyleItem.IsEnabled)
            {
              Line.DialogManageLineSets dialogManageLineSets = new Line.DialogManageLineSets(Revu.Application.LineSetManager, _messageManager);
              dialogManageLineSets.ShowDialog(Redline.Core.ParentWindow);
            }
            // The line set manager's display is refreshed even when the manage entry is disabled
            // and no dialog is shown.
            Revu.Application.LineSetManager.RefreshDisplay();
          }
          else
          {
            ListControl listControl = (ListControl)comboBoxLineStyle;
            int selectedIndex = listControl.SelectedIndex + 1;
            listControl.SelectedIndex = selectedIndex;
          }
        }
        else
        {
          if (lineStyleObj is Line.ALineSet.LineSetMissingItem)
          {
            RefreshDisplay();
            return;
          }
          // The analytics event is recorded only when exactly one annotation is selected.
          if (ActiveAnnotations.Count == 1)
          {
            Helpers.AnalyticsHelpers.TrackLineStyle(lineStyleItem, ActiveAnnotation, "ChangedMarkupLineStyle");
          }
          m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineStyle2;
          UpdateAnnotation();
        }
      }
    }

    private void comboBoxStart_SelectedIndexChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineStart;
      UpdateAnnotation();
    }

    private void comboBoxEnd_SelectedIndexChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineEnd;
      UpdateAnnotation();
    }

    /// <summary>
    /// The scale handlers ignore changes while the panel is loading.
    /// </summary>
    private void OnLineStartScaleUpdated(object sender, EventArgs e)
    {
      if (!m_bLoading)
      {
        m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineStartScale;
        UpdateAnnotation();
      }
    }

    private void OnLineEndScaleUpdated(object sender, EventArgs e)
    {
      if (!m_bLoading)
      {
        m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.LineEndScale;
        UpdateAnnotation();
      }
    }

    private void comboBoxFont_SelectedIndexChanged(object sender, EventArgs e)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontItem;
      UpdateAnnotation();
    }

    private void FontSizeUpdateHandler(float fontSize)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontSize;
      UpdateAnnotation();
    }

    private void checkBoxAutoFontSize_CheckedChanged(object sender, EventArgs e)
    {
      if (!m_bLoading)
      {
        m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontSizeAuto;
        UpdateAnnotation();
      }
    }

    private void OnTextColorSelection(Color pColor)
    {
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.ColorFont;
      UpdateAnnotation();
    }

    /// <summary>
    /// Each style button toggles its own Checked state before the update is requested, because the
    /// click does not toggle it.
    /// </summary>
    private void toolStripButtonFontBold_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonFontBold).Checked = !((ToolStripButton)toolStripButtonFontBold).Checked;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontStyle;
      UpdateAnnotation();
    }

    private void toolStripButtonFontItalic_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonFontItalic).Checked = !((ToolStripButton)toolStripButtonFontItalic).Checked;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontStyle;
      UpdateAnnotation();
    }

    private void toolStripButtonFontUnderline_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonFontUnderline).Checked = !((ToolStripButton)toolStripButtonFontUnderline).Checked;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontUnderline;
      UpdateAnnotation();
    }

    private void toolStripButtonFontStrikeThrough_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonFontStrikeThrough).Checked = !((ToolStripButton)toolStripButtonFontStrikeThrough).Checked;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontStrikeThrough;
      UpdateAnnotation();
    }

    private void toolStripButtonFontSuperscript_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonFontSuperscript).Checked = !((ToolStripButton)toolStripButtonFontSuperscript).Checked;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontSuperscript;
      UpdateAnnotation();
    }

    private void toolStripButtonFontSubscript_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonFontSubscript).Checked = !((ToolStripButton)toolStripButtonFontSubscript).Checked;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontSubscript;
      UpdateAnnotation();
    }

    /// <summary>
    /// The three horizontal alignment buttons act as one group, with exactly one of them checked
    /// after each click.
    /// </summary>
    private void toolStripButtonAlignLeft_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonAlignLeft).Checked = true;
      ((ToolStripButton)toolStripButtonAlignCenter).Checked = false;
      ((ToolStripButton)toolStripButtonAlignRight).Checked = false;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontAlignment;
      UpdateAnnotation();
    }

    private void toolStripButtonAlignCenter_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonAlignLeft).Checked = false;
      ((ToolStripButton)toolStripButtonAlignCenter).Checked = true;
      ((ToolStripButton)toolStripButtonAlignRight).Checked = false;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontAlignment;
      UpdateAnnotation();
    }

    private void toolStripButtonAlignRight_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonAlignLeft).Checked = false;
      ((ToolStripButton)toolStripButtonAlignCenter).Checked = false;
      ((ToolStripButton)toolStripButtonAlignRight).Checked = true;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontAlignment;
      UpdateAnnotation();
    }

    /// <summary>
    /// The vertical alignment buttons follow the same one-checked rule.
    /// </summary>
    private void toolStripButtonVAlignTop_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonVAlignTop).Checked = true;
      ((ToolStripButton)toolStripButtonVAlignMiddle).Checked = false;
      ((ToolStripButton)toolStripButtonVAlignBottom).Checked = false;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontVAlignment;
      UpdateAnnotation();
    }

    private void toolStripButtonVAlignMiddle_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonVAlignTop).Checked = false;
      ((ToolStripButton)toolStripButtonVAlignMiddle).Checked = true;
      ((ToolStripButton)toolStripButtonVAlignBottom).Checked = false;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontVAlignment;
      UpdateAnnotation();
    }

    private void toolStripButtonVAlignBottom_Click(object sender, EventArgs e)
    {
      ((ToolStripButton)toolStripButtonVAlignTop).Checked = false;
      ((ToolStripButton)toolStripButtonVAlignMiddle).Checked = false;
      ((ToolStripButton)toolStripButtonVAlignBottom).Checked = true;
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.FontVAlignment;
      UpdateAnnotation();
    }

    /// <summary>
    /// Brings the angle into the range from 0 up to 360 with a single adjustment: -90 becomes 270
    /// and 360 becomes 0. When the value changes, writing it back raises ValueChanged again, and in
    /// that second pass the value is already in range.
    /// </summary>
    protected override void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
    {
      float angle = decimal.ToSingle(((NumericUpDown)numericUpDownRotation).Value);
      if (angle < 0f)
      {
        angle += 360f;
      }
      if (angle >= 360f)
      {
        angle -= 360f;
      }
      ((NumericUpDown)numericUpDownRotation).Value = new decimal(angle);
      m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.Rotation;
      UpdateAnnotation();
    }

    /// <summary>
    /// Toggles grouping. When the selection forms a group only, the group markup is ungrouped;
    /// otherwise all active annotations are grouped. Either change is recorded as one batch,
    /// labeled with the localized group or ungroup text and the current page position.
    /// </summary>
    private void buttonGroup_Click(object sender, EventArgs e)
    {
      Document document = Redline.Core.ActiveDocument;
      if (document == null)
      {
        // With no active document there is nothing to batch, so nothing happens.
        return;
      }

      List<Annotation> activeAnnotations = ActiveAnnotations;
      Annotation pGroupMarkup = null;
      List<AnnotationMarkup> list = null;
      // IsGroupOnly also returns the group markup, which the ungroup branch uses.
      bool isGroupOnly = AnnotationMarkup.IsGroupOnly(activeAnnotations, out pGroupMarkup, out list);
      try
      {
        // When there is no active document context, the page position is null and the batch is
        // begun with null.
        var pagePosition = Redline.Core.ActiveDocumentContext?.GetPagePosition();

        if (isGroupOnly)
        {
          Redline.Core.BatchAnnotationManager.Begin(document, Mirilix.Core.Localization.CoreLoc.Translated.StrUngroupMarkups, pagePosition);
          if (pGroupMarkup is AnnotationMarkup annotationMarkup)
          {
            annotationMarkup.UngroupAnnotations();
          }
        }
        else
        {
          Redline.Core.BatchAnnotationManager.Begin(document, Mirilix.Core.Localization.CoreLoc.Translated.StrGroupMarkups, pagePosition);
          Annotation.GroupAnnotations(activeAnnotations);
        }
      }
      finally
      {
        // The finally block ends the batch and refreshes the whole view even if grouping or
        // ungrouping throws.
        Redline.Core.BatchAnnotationManager.End(document);
        ((IRefreshView)Redline.Core).DoViewRefresh(document, GraphicsUtil.RefreshFlags.All);
      }
    }
  }
}
