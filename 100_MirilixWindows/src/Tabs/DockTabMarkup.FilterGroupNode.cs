/*
 * Decides whether one markup annotation is caught by the markup tab's filter settings for a
 * document. Filter3 reads the document's MarkupTabFilterInfo, checks the global switches and the
 * hidden-annotation list, and then walks the built-in columns and the user-defined columns in a
 * fixed order. For each filtered column it derives the markup's value and passes it to that
 * column's MarkupFilter, and it returns true at the first filter that returns true. One column can
 * be left out of the walk through pIgnoreColumn. FilterGroupNode forwards a group node to its
 * three-argument overload with no column left out.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Application;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;

namespace Mirilix.Windows.Tabs;

public partial class DockTabMarkup : Mirilix.Windows.Dock.DockTab
{
  /// <summary>
  /// Returns true as soon as any applicable column filter returns true for this markup, and false
  /// only when none does. A column's filter is consulted only when that column is not pIgnoreColumn
  /// and IsColumnFiltered reports it as filtered. Each value is computed only inside its own
  /// column's branch, so unfiltered columns cost nothing. Passing null for pIgnoreColumn lets every
  /// column take part.
  /// </summary>
  private bool Filter3(DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, TLColumn pIgnoreColumn)
  {
    // The filter state is kept per document, so the same markup can give different results in
    // different document contexts.
    MarkupTabFilterInfo markupFilterInfo = GetMarkupFilterInfo(pDocumentContext);
    // FilterAll takes precedence over everything else, including the column filters and the hidden
    // list.
    if (markupFilterInfo.FilterAll)
      return true;
    // When column filtering is off and nothing is hidden, no later check could return true, so the
    // walk is skipped.
    if (!markupFilterInfo.FilteringEnabled && !markupFilterInfo.HasHiddenMarkups)
      return false;
    // Markups hidden one by one are caught even while column filtering is disabled, because this
    // check comes before any column test.
    if (markupFilterInfo.IsAnnotationHidden((Annotation) pAnnMarkup))
      return true;
    if (pIgnoreColumn != this.ColumnSubject && markupFilterInfo.IsColumnFiltered(this.ColumnSubject) && markupFilterInfo.GetFilter3(this.ColumnSubject).Filter((object) pAnnMarkup.Subject))
      return true;
    if (pIgnoreColumn != this.ColumnPageLabel && markupFilterInfo.IsColumnFiltered(this.ColumnPageLabel) && markupFilterInfo.GetFilter3(this.ColumnPageLabel).Filter((object) ((Annotation) pAnnMarkup).Page.PageLabel(true)))
      return true;
    // The page index starts at zero and is shifted to one-based before it is boxed as a decimal.
    // For example, a markup on page index 0 is filtered as page 1.
    if (pIgnoreColumn != this.ColumnPageIndex && markupFilterInfo.IsColumnFiltered(this.ColumnPageIndex) && markupFilterInfo.GetFilter3(this.ColumnPageIndex).Filter((object) (Decimal) (((Annotation) pAnnMarkup).Page.Index + 1)))
      return true;
    // The lock column treats a markup as locked when either the Locked flag or the ReadOnly flag
    // is set.
    if (pIgnoreColumn != this.ColumnLock && markupFilterInfo.IsColumnFiltered(this.ColumnLock) && markupFilterInfo.GetFilter3(this.ColumnLock).Filter((object) (((Annotation) pAnnMarkup).Locked || ((Annotation) pAnnMarkup).ReadOnly)))
      return true;
    if (pIgnoreColumn != this.ColumnStatus && markupFilterInfo.IsColumnFiltered(this.ColumnStatus))
    {
      // When the markup has a latest state, its state model is looked up by name in the document.
      // The filter then sees that model's UI text for the state, or the raw state string if the
      // model is not found.
      AnnotationText stateLatest = pAnnMarkup.StateLatest;
      string str;
      if (stateLatest != null)
      {
        PDF.Annotations.Status.AStateModel state = ((DocObject) pAnnMarkup).Document.StateModels[stateLatest.StateModel];
        str = state != null ? state.LookupUIText(stateLatest.State) : stateLatest.State;
      }
      else
      {
        // With no recorded state, the filter sees the UI text of the default state in the
        // preferred default state model, or an empty string when that model is not in the
        // document.
        PDF.Annotations.Status.AStateModel state = ((DocObject) pAnnMarkup).Document.StateModels[APreferences.Keg.DefaultStateModel];
        str = state != null ? state.LookupUIText(state.DefaultState) : string.Empty;
      }
      if (markupFilterInfo.GetFilter3(this.ColumnStatus).Filter((object) str))
        return true;
    }
    if (pIgnoreColumn != this.ColumnChecked && markupFilterInfo.IsColumnFiltered(this.ColumnChecked) && markupFilterInfo.GetFilter3(this.ColumnChecked).Filter((object) pAnnMarkup.Checked))
      return true;
    if (pIgnoreColumn != this.ColumnAuthor && markupFilterInfo.IsColumnFiltered(this.ColumnAuthor) && markupFilterInfo.GetFilter3(this.ColumnAuthor).Filter((object) pAnnMarkup.Author))
      return true;
    if (pIgnoreColumn != this.ColumnDate && markupFilterInfo.IsColumnFiltered(this.ColumnDate) && markupFilterInfo.GetFilter3(this.ColumnDate).Filter((object) ((Annotation) pAnnMarkup).ModDate))
      return true;
    if (pIgnoreColumn != this.ColumnDateCreation && markupFilterInfo.IsColumnFiltered(this.ColumnDateCreation) && markupFilterInfo.GetFilter3(this.ColumnDateCreation).Filter((object) pAnnMarkup.CreationDate))
      return true;
    if (pIgnoreColumn != this.ColumnColor && markupFilterInfo.IsColumnFiltered(this.ColumnColor) && markupFilterInfo.GetFilter3(this.ColumnColor).Filter((object) ((Annotation) pAnnMarkup).FilterColor))
      return true;
    // X and Y come from one call to GetLayoutLocationDisplay, so the Y branch reuses the strings
    // computed for X and calls it again only when Y is still null.
    string pLocationDisplayX1 = (string) null;
    string pLocationDisplayY1 = (string) null;
    if (pIgnoreColumn != this.ColumnX && markupFilterInfo.IsColumnFiltered(this.ColumnX))
    {
      this.GetLayoutLocationDisplay(pAnnMarkup, out pLocationDisplayX1, out pLocationDisplayY1);
      if (markupFilterInfo.GetFilter3(this.ColumnX).Filter((object) pLocationDisplayX1))
        return true;
    }
    if (pIgnoreColumn != this.ColumnY && markupFilterInfo.IsColumnFiltered(this.ColumnY))
    {
      if (pLocationDisplayY1 == null)
        this.GetLayoutLocationDisplay(pAnnMarkup, out pLocationDisplayX1, out pLocationDisplayY1);
      if (markupFilterInfo.GetFilter3(this.ColumnY).Filter((object) pLocationDisplayY1))
        return true;
    }
    // The center columns share their strings in the same way, through
    // GetLayoutLocationCenterDisplay.
    string pLocationDisplayX2 = (string) null;
    string pLocationDisplayY2 = (string) null;
    if (pIgnoreColumn != this.ColumnXCenter && markupFilterInfo.IsColumnFiltered(this.ColumnXCenter))
    {
      this.GetLayoutLocationCenterDisplay(pAnnMarkup, out pLocationDisplayX2, out pLocationDisplayY2);
      if (markupFilterInfo.GetFilter3(this.ColumnXCenter).Filter((object) pLocationDisplayX2))
        return true;
    }
    if (pIgnoreColumn != this.ColumnYCenter && markupFilterInfo.IsColumnFiltered(this.ColumnYCenter))
    {
      if (pLocationDisplayY2 == null)
        this.GetLayoutLocationCenterDisplay(pAnnMarkup, out pLocationDisplayX2, out pLocationDisplayY2);
      if (markupFilterInfo.GetFilter3(this.ColumnYCenter).Filter((object) pLocationDisplayY2))
        return true;
    }
    // Width and height also share one GetLayoutSizeDisplay call, and the height branch calls it
    // again only when the height string is still null.
    string pLocationDisplayW1 = (string) null;
    string pLocationDisplayH1 = (string) null;
    if (pIgnoreColumn != this.ColumnWidth && markupFilterInfo.IsColumnFiltered(this.ColumnWidth))
    {
      this.GetLayoutSizeDisplay(pAnnMarkup, out pLocationDisplayW1, out pLocationDisplayH1);
      if (markupFilterInfo.GetFilter3(this.ColumnWidth).Filter((object) pLocationDisplayW1))
        return true;
    }
    if (pIgnoreColumn != this.ColumnHeight && markupFilterInfo.IsColumnFiltered(this.ColumnHeight))
    {
      if (pLocationDisplayH1 == null)
        this.GetLayoutSizeDisplay(pAnnMarkup, out pLocationDisplayW1, out pLocationDisplayH1);
      if (markupFilterInfo.GetFilter3(this.ColumnHeight).Filter((object) pLocationDisplayH1))
        return true;
    }
    if (pIgnoreColumn != this.ColumnComments && markupFilterInfo.IsColumnFiltered(this.ColumnComments))
    {
      MarkupFilter filter3 = markupFilterInfo.GetFilter3(this.ColumnComments);
      string pContents = (string) null;
      // The comments text matches the tab's display preference: the full Contents when rich text
      // is used, and ContentsWithoutLabel otherwise.
      if (APreferences.Keg.MarkupTabUseRichText)
        pContents = ((Annotation) pAnnMarkup).Contents;
      else
        pContents = pAnnMarkup.ContentsWithoutLabel;
      if (filter3.Filter((object) pContents))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureLength && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureLength))
    {
      string pUnitName;
      float pValue;
      int pPrecision;
      // Each measurement column turns the raw value, unit name and precision into a DecimalValue,
      // so the filter compares numbers together with their unit. The unit is matched against the
      // linear units here.
      MarkupData.GetMeasureLength((Annotation) pAnnMarkup, out pUnitName, out pValue, out pPrecision);
      DecimalValue pValue1 = new DecimalValue(pValue, MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.TargetMeasureUnits), pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureLength).Filter((object) pValue1))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureWidth && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureWidth))
    {
      string pUnitName;
      float pWidth;
      int pPrecision;
      MarkupData.GetMeasureWidthOrHeight((Annotation) pAnnMarkup, true, out pUnitName, out pWidth, out pPrecision);
      DecimalValue pValue = new DecimalValue(pWidth, MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.TargetMeasureUnits), pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureWidth).Filter((object) pValue))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureHeight && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureHeight))
    {
      string pUnitName;
      float pHeight;
      int pPrecision;
      MarkupData.GetMeasureWidthOrHeight((Annotation) pAnnMarkup, false, out pUnitName, out pHeight, out pPrecision);
      DecimalValue pValue = new DecimalValue(pHeight, MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.TargetMeasureUnits), pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureHeight).Filter((object) pValue))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureUnit && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureUnit) && markupFilterInfo.GetFilter3(this.ColumnMeasureUnit).Filter((object) pAnnMarkup.FormattedMeasureUnit))
      return true;
    if (pIgnoreColumn != this.ColumnMeasureArea && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureArea))
    {
      string pUnitName;
      float pArea;
      int pPrecision;
      MarkupData.GetMeasureArea((Annotation) pAnnMarkup, out pUnitName, out pArea, out pPrecision);
      // Area values look up their unit among the area units only.
      DecimalValue pValue = new DecimalValue(pArea, MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.AreaMeasureUnits), pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureArea).Filter((object) pValue))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureWallArea && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureWallArea))
    {
      string pUnitName;
      float pWallArea;
      int pPrecision;
      MarkupData.GetMeasureWallArea((Annotation) pAnnMarkup, out pUnitName, out pWallArea, out pPrecision);
      // The unit name may be linear, area or volume. The lookups are tried in that order, and the
      // first match wins. If none matches, pUnit is null.
      MeasureUnit pUnit = MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.TargetMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.AreaMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.VolumeMeasureUnits);
      DecimalValue pValue = new DecimalValue(pWallArea, pUnit, pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureWallArea).Filter((object) pValue))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureVolume && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureVolume))
    {
      string pUnitName;
      float pVolume;
      int pPrecision;
      MarkupData.GetMeasureVolume((Annotation) pAnnMarkup, out pUnitName, out pVolume, out pPrecision);
      DecimalValue pValue = new DecimalValue(pVolume, MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.VolumeMeasureUnits), pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureVolume).Filter((object) pValue))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureCount && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureCount))
    {
      string pUnitName;
      float pCount;
      int pPrecision;
      MarkupData.GetMeasureCount((Annotation) pAnnMarkup, out pUnitName, out pCount, out pPrecision);
      // The count column ignores the unit name and precision returned by GetMeasureCount. It uses
      // no unit and zero precision, so the count is compared as a plain number.
      DecimalValue pValue = new DecimalValue(pCount, (MeasureUnit) null, 0);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureCount).Filter((object) pValue))
        return true;
    }
    if (pIgnoreColumn != this.ColumnMeasureMeasurement && markupFilterInfo.IsColumnFiltered(this.ColumnMeasureMeasurement))
    {
      string pUnitName;
      float pValue;
      int pPrecision;
      MarkupData.GetMeasure((Annotation) pAnnMarkup, out pUnitName, out pValue, out pPrecision);
      // The generic measurement can be of any kind, so its unit is resolved in the same linear,
      // then area, then volume order as the wall area.
      MeasureUnit pUnit = MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.TargetMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.AreaMeasureUnits) ?? MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.VolumeMeasureUnits);
      DecimalValue pValue1 = new DecimalValue(pValue, pUnit, pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnMeasureMeasurement).Filter((object) pValue1))
        return true;
    }
    if (pIgnoreColumn != this.ColumnRiseDrop && markupFilterInfo.IsColumnFiltered(this.ColumnRiseDrop))
    {
      string pUnitName;
      float pValue;
      int pPrecision;
      MarkupData.GetMeasureRiseDrop((Annotation) pAnnMarkup, out pUnitName, out pValue, out pPrecision);
      DecimalValue pValue2 = new DecimalValue(pValue, MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.TargetMeasureUnits), pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnRiseDrop).Filter((object) pValue2))
        return true;
    }
    if (pIgnoreColumn != this.ColumnDepth && markupFilterInfo.IsColumnFiltered(this.ColumnDepth))
    {
      string pUnitName;
      float pValue;
      int pPrecision;
      MarkupData.GetMeasureDepth((Annotation) pAnnMarkup, out pUnitName, out pValue, out pPrecision);
      DecimalValue pValue3 = new DecimalValue(pValue, MeasureUnitHelper.FindMatchingUnit(pUnitName, (IEnumerable<MeasureUnit>) MeasureUnitHelper.TargetMeasureUnits), pPrecision);
      if (markupFilterInfo.GetFilter3(this.ColumnDepth).Filter((object) pValue3))
        return true;
    }
    if (pIgnoreColumn != this.ColumnLabel && markupFilterInfo.IsColumnFiltered(this.ColumnLabel) && markupFilterInfo.GetFilter3(this.ColumnLabel).Filter((object) pAnnMarkup.Label))
      return true;
    if (pIgnoreColumn != this.ColumnSequence && markupFilterInfo.IsColumnFiltered(this.ColumnSequence))
    {
      MarkupFilter filter3 = markupFilterInfo.GetFilter3(this.ColumnSequence);
      // The sequence text stays empty when the markup has no sequence or a negative sequence
      // index. Otherwise it is the sequence formatted at that index.
      string str = string.Empty;
      BSISequenceItem sequence = pAnnMarkup.Sequence;
      if (sequence != null)
      {
        int sequenceIndex = pAnnMarkup.SequenceIndex;
        if (sequenceIndex >= 0)
          str = ((SequenceBuilder) sequence).Format(sequenceIndex);
      }
      if (filter3.Filter((object) str))
        return true;
    }
    if (pIgnoreColumn != this.ColumnView3D && markupFilterInfo.IsColumnFiltered(this.ColumnView3D) && markupFilterInfo.GetFilter3(this.ColumnView3D).Filter((object) pAnnMarkup.View3DName))
      return true;
    if (pIgnoreColumn != this.ColumnLayer && markupFilterInfo.IsColumnFiltered(this.ColumnLayer) && markupFilterInfo.GetFilter3(this.ColumnLayer).Filter((object) ((Annotation) pAnnMarkup).GetOptionalContentGroup()))
      return true;
    if (pIgnoreColumn != this.ColumnLegend && markupFilterInfo.IsColumnFiltered(this.ColumnLegend) && markupFilterInfo.GetFilter3(this.ColumnLegend).Filter((object) pAnnMarkup.ContainingLegendTitle))
      return true;
    if (pIgnoreColumn != this.ColumnSpace && markupFilterInfo.IsColumnFiltered(this.ColumnSpace) && markupFilterInfo.GetFilter3(this.ColumnSpace).Filter((object) pAnnMarkup.GetSpace()))
      return true;
    // The capture column is filtered as a boolean that is true when the markup has at least one
    // attachment.
    if (pIgnoreColumn != this.ColumnCapture && markupFilterInfo.IsColumnFiltered(this.ColumnCapture) && markupFilterInfo.GetFilter3(this.ColumnCapture).Filter((object) (pAnnMarkup.Attachments.Count > 0)))
      return true;
    // FilterUtilities.GetSlopeFilterValue supplies the slope value passed to the filter.
    if (pIgnoreColumn != this.ColumnSlope && markupFilterInfo.IsColumnFiltered(this.ColumnSlope) && markupFilterInfo.GetFilter3(this.ColumnSlope).Filter((object) FilterUtilities.GetSlopeFilterValue(pAnnMarkup)))
      return true;
    // User-defined columns are checked only when the document catalog defines BSIColumns. Their
    // per-markup values come from the annotation's BSIColumnData list.
    BSIColumns bsiColumns = ((DocObject) pAnnMarkup).Document.DocCatalog.BSIColumns;
    if (bsiColumns != null)
    {
      List<string> bsiColumnData = ((Annotation) pAnnMarkup).BSIColumnData;
      foreach (TLColumn userDefinedColumn in this.UserDefinedColumns)
      {
        // Columns in UserDefinedColumns that are not TLColumnUserDefined are taken as null here.
        if (!(userDefinedColumn is TLColumnUserDefined tlColumnUserDefined))
          tlColumnUserDefined = (TLColumnUserDefined) null;
        if (pIgnoreColumn != (TLColumn) tlColumnUserDefined && markupFilterInfo.IsColumnFiltered((TLColumn) tlColumnUserDefined))
        {
          // DisplayOrder is used both as the index into the markup's data list and as the index
          // into the document's column definitions, which supply the value type.
          int displayOrder = tlColumnUserDefined.DisplayOrder;
          MarkupFilter filter3 = markupFilterInfo.GetFilter3((TLColumn) tlColumnUserDefined);
          // Missing data becomes an empty string: a null list or an index past its end gives empty
          // text instead of an out-of-range access.
          string str2 = bsiColumnData == null || displayOrder >= bsiColumnData.Count ? string.Empty : bsiColumnData[displayOrder];
          object pValue = (object) str2;
          // The stored text is converted to the column's declared type, so that typed filters
          // compare like with like. Types not listed here keep the raw string.
          switch (bsiColumns[displayOrder].Type)
          {
            case BSIColumnItem.BSIColumnItemType.Boolean:
              // An empty value counts as false. bool.Parse accepts only true or false text, in any
              // letter case, and throws on anything else.
              pValue = (object) (bool) (!string.IsNullOrEmpty(str2) ? bool.Parse(str2) : false);
              break;
            case BSIColumnItem.BSIColumnItemType.Date:
              // An empty date becomes DateTime.MinValue. Other text is decoded by
              // BSIColumnItemDate.DecodeDate.
              pValue = !string.IsNullOrEmpty(str2) ? (object) BSIColumnItemDate.DecodeDate(str2) : (object) DateTime.MinValue;
              break;
            case BSIColumnItem.BSIColumnItemType.Integer:
            case BSIColumnItem.BSIColumnItemType.Real:
              decimal result;
              // Integer and real columns both pass a decimal to the filter. Empty or unparsable
              // text is passed as null, so the filter gets no number at all.
              pValue = string.IsNullOrEmpty(str2) || !BSIColumnItemNumeric.TryParse(str2, out result) ? (object) null : (object) result;
              break;
          }
          if (filter3.Filter(pValue))
            return true;
        }
      }
    }
    // Reached only when no applicable column filter returned true.
    return false;
  }

  /// <summary>
  /// Shorthand for filtering a group node against every column, with none left out.
  /// </summary>
  private bool FilterGroupNode(DocumentContext pDocumentContext, TLNode pGroupNode)
  {
    return this.FilterGroupNode(pDocumentContext, pGroupNode, (TLColumn) null);
  }
}
