/*
 * Builds the cells of one tree-list row for a markup annotation. Every layout and measurement
 * display value is computed once at the start, and then the view's columns are walked in order.
 * For each column it recognises, the method appends one sub-item, so the cells line up with the
 * column positions. Editability is decided per cell: grouped children lock most cells, and some
 * measurement cells stay editable only for count markups or when the markup supports that
 * quantity. User-defined columns take their value from the markup's column data list by display
 * order and choose an editor from the column's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Measurement;
using DradeZa.Sequences;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;

namespace Mirilix.Windows.Tabs {
  /// <summary>
  /// Markup
  /// </summary>
  public partial class DockTabMarkup : Dock.DockTab {
    private void AddNodeSubItems(TLNode pNode, AnnotationMarkup pAnnMarkup) {
      // The list can be null or shorter than the number of user-defined columns; the user-defined
      // branch checks both before indexing, so a missing entry becomes an empty cell.
      List<string> annotationData = pAnnMarkup.BSIColumnData;

      String layoutX;
      String layoutY;
      // All display values are computed before the column loop, even for columns that may not be
      // shown, so each branch below only picks up a ready value.
      GetLayoutLocationDisplay(pAnnMarkup, out layoutX, out layoutY);

      String layoutXCenter;
      String layoutYCenter;
      GetLayoutLocationCenterDisplay(pAnnMarkup, out layoutXCenter, out layoutYCenter);

      String layoutWidth;
      String layoutHeight;
      GetLayoutSizeDisplay(pAnnMarkup, out layoutWidth, out layoutHeight);

      string measureLength;
      float measureLengthValue;
      int measureLengthDecimalPrecision;
      // Each measurement helper returns three values: a display label, a numeric value and a
      // decimal precision. The label can be null, which is why several branches fall back with ??
      // to the measure's target display unit.
      MarkupData.GetMeasureLength(pAnnMarkup, out measureLength, out measureLengthValue, out measureLengthDecimalPrecision);

      string measureArea;
      float measureAreaValue;
      int measureAreaDecimalPrecision;
      MarkupData.GetMeasureArea(pAnnMarkup, out measureArea, out measureAreaValue, out measureAreaDecimalPrecision);

      string measureRiseDrop;
      float measureRiseDropValue;
      int measureRiseDropDecimalPrecision;
      MarkupData.GetMeasureRiseDrop(pAnnMarkup, out measureRiseDrop, out measureRiseDropValue, out measureRiseDropDecimalPrecision);

      string measureDepth;
      float measureDepthValue;
      int measureDepthDecimalPrecision;
      MarkupData.GetMeasureDepth(pAnnMarkup, out measureDepth, out measureDepthValue, out measureDepthDecimalPrecision);

      string measureVolume;
      float measureVolumeValue;
      int measureVolumeDecimalPrecision;
      MarkupData.GetMeasureVolume(pAnnMarkup, out measureVolume, out measureVolumeValue, out measureVolumeDecimalPrecision);

      string measureWidth;
      float measureWidthValue;
      int measureWidthDecimalPrecision;
      // The boolean chooses the dimension: true fills the width values here, and false fills the
      // height values in the next call.
      MarkupData.GetMeasureWidthOrHeight(pAnnMarkup, true, out measureWidth, out measureWidthValue, out measureWidthDecimalPrecision);

      string measureHeight;
      float measureHeightValue;
      int measureHeightDecimalPrecision;
      MarkupData.GetMeasureWidthOrHeight(pAnnMarkup, false, out measureHeight, out measureHeightValue, out measureHeightDecimalPrecision);

      string measureCount;
      float measureCountValue;
      int measureCountDecimalPrecision;
      MarkupData.GetMeasureCount(pAnnMarkup, out measureCount, out measureCountValue, out measureCountDecimalPrecision);

      string distanceLabel;
      float distanceValue;
      int distanceDecimalPrecision;
      MarkupData.GetMeasure(pAnnMarkup, out distanceLabel, out distanceValue, out distanceDecimalPrecision);

      string wallAreaLabel;
      float wallAreaValue;
      int wallAreaDecimalPrecision;
      MarkupData.GetMeasureWallArea(pAnnMarkup, out wallAreaLabel, out wallAreaValue, out wallAreaDecimalPrecision);

      // AddSubItem appends, so the sub-items follow the order of TLColumns. A column that no
      // branch matches adds no cell, and every later cell in the row then shifts one place left.
      foreach (TLColumn column in TLView.TLColumns) {
        if (column == ColumnSubject) {
          // A non-empty group subject replaces the markup's own subject, so all rows in a group
          // show the group's name. The creation date is added as a secondary sort so that equal
          // subjects keep a stable order.
          if (pNode.GroupSubject == string.Empty) {
            var subitem = new TLSubItemTextbox(pAnnMarkup.Subject, false);
            subitem.SecondarySorts.Add(pAnnMarkup.CreationDate);

            pNode.AddSubItem(subitem);
          } else {
            var subitem = new TLSubItemTextbox(pNode.GroupSubject, false);
            subitem.SecondarySorts.Add(pAnnMarkup.CreationDate);

            pNode.AddSubItem(subitem);
          }
        } else if (column == ColumnPageLabel) {
          // The page label cell also sorts second by creation date, so markups on the same page
          // list in the order they were made.
          var subitem = new TLSubItemTextbox(pAnnMarkup.Page.PageLabel(true), false);
          subitem.SecondarySorts.Add(pAnnMarkup.CreationDate);


          pNode.AddSubItem(subitem);
        } else if (column == ColumnPageIndex) {
          // The page index is zero-based and shown one-based; for example, index 0 appears as "1".
          // The value goes in as a string built from the integer.
          var subitem = new TLSubItemNumber((pAnnMarkup.Page.Index + 1).ToString());
          subitem.SecondarySorts.Add(pAnnMarkup.CreationDate);

          pNode.AddSubItem(subitem);
        } else if (column == ColumnLock) {
          // A read-only markup always shows as locked even when its Locked flag is false. ReadOnly
          // is also passed as the second argument.
          var subitem = new TLSubItemLockBox((pAnnMarkup.Locked || pAnnMarkup.ReadOnly), pAnnMarkup.ReadOnly);

          // Grouped children take their lock state from the group, so the lock box is made
          // read-only for them.
          if (pAnnMarkup.IsGroupedChild) {
            subitem.ReadOnly = true;
          }

          pNode.AddSubItem(subitem);
        } else if (column == ColumnStatus) {
          // The status combobox is built from the whole markup and not from a single value.
          var comboStatus = new TLStatusHistoryCombobox(pAnnMarkup);
          if (pAnnMarkup.IsGroupedChild) {
            comboStatus.SetReadonly();
          }

          pNode.AddSubItem(comboStatus);
        } else if (column == ColumnChecked) {
          var subitem = new TLSubItemCheckbox(pAnnMarkup.Checked);

          if (pAnnMarkup.IsGroupedChild) {
            subitem.ReadOnly = true;
          }

          pNode.AddSubItem(subitem);
        } else if (column == ColumnAuthor) {
          var comboAuthor = new TLSubItemTextbox(pAnnMarkup.Author, false);
          // The author cell becomes read-only in two separate cases, a reassigned markup or a
          // grouped child, and either one is enough.
          if (pAnnMarkup.Reassigned) {
            comboAuthor.SetReadonly();
          }

          if (pAnnMarkup.IsGroupedChild) {
            comboAuthor.SetReadonly();
          }

          pNode.AddSubItem(comboAuthor);
        } else if (column == ColumnDate) {
          // The modification date and creation date cells are always read-only, whatever the
          // markup's state.
          var subitem = new TLSubItemDate(pAnnMarkup.ModDate);
          subitem.SetReadonly();

          pNode.AddSubItem(subitem);
        } else if (column == ColumnDateCreation) {
          var subitem = new TLSubItemDate(pAnnMarkup.CreationDate);
          subitem.SetReadonly();

          pNode.AddSubItem(subitem);
        } else if (column == ColumnColor) {
          // The filter color is converted to a GDI color for the cell. For count markups, the
          // swatch shape follows the count style. A style not listed in the switch leaves the
          // cell's default shape.
          var subitem = new TLSubItemColor((pAnnMarkup.FilterColor).ToGDIColor());

          if (pAnnMarkup is AnnotationMeasureCount) {
            switch ((pAnnMarkup as AnnotationMeasureCount).CountStyle) {
              case MeasureCountStyleEnum.Circle: subitem.Shape = TLSubItemColor.ColorShapeEnum.Circle; break;
              case MeasureCountStyleEnum.Diamond: subitem.Shape = TLSubItemColor.ColorShapeEnum.Diamond; break;
              case MeasureCountStyleEnum.Cross: subitem.Shape = TLSubItemColor.ColorShapeEnum.Cross; break;
              case MeasureCountStyleEnum.Square: subitem.Shape = TLSubItemColor.ColorShapeEnum.Square; break;
              case MeasureCountStyleEnum.Triangle: subitem.Shape = TLSubItemColor.ColorShapeEnum.Triangle; break;
              case MeasureCountStyleEnum.Check: subitem.Shape = TLSubItemColor.ColorShapeEnum.Check; break;
            }
          }

          if (pAnnMarkup.IsGroupedChild) {
            subitem.ReadOnly = true;
          }

          pNode.AddSubItem(subitem);
        } else if (column == ColumnX) {
          // The layout cells pass IsGroupedChild as the third argument. This is the same flag that
          // the comments cells below pass for grouped children.
          pNode.AddSubItem(new TLSubItemTextbox(layoutX, false, pAnnMarkup.IsGroupedChild));
        } else if (column == ColumnY) {
          pNode.AddSubItem(new TLSubItemTextbox(layoutY, false, pAnnMarkup.IsGroupedChild));
        } else if (column == ColumnXCenter) {
          pNode.AddSubItem(new TLSubItemTextbox(layoutXCenter, false, pAnnMarkup.IsGroupedChild));
        } else if (column == ColumnYCenter) {
          pNode.AddSubItem(new TLSubItemTextbox(layoutYCenter, false, pAnnMarkup.IsGroupedChild));
        } else if (column == ColumnWidth) {
          pNode.AddSubItem(new TLSubItemTextbox(layoutWidth, false, pAnnMarkup.IsGroupedChild));
        } else if (column == ColumnHeight) {
          pNode.AddSubItem(new TLSubItemTextbox(layoutHeight, false, pAnnMarkup.IsGroupedChild));
        } else if (column == ColumnComments) {
          // The user preference decides the editor. Rich text shows the markup's RichText, and
          // otherwise the plain contents are shown without their label in a multiline textbox.
          if (APreferences.Keg.MarkupTabUseRichText) {
            pNode.AddSubItem(new TLSubItemRichTextbox(pAnnMarkup.RichText, pAnnMarkup.IsGroupedChild));
          } else {
            string strContents = pAnnMarkup.ContentsWithoutLabel;

            pNode.AddSubItem(new TLSubItemTextbox(strContents, true, pAnnMarkup.IsGroupedChild));
          }
        } else if (column == ColumnMeasureLength) {
          // The last DistanceFormat entry supplies the number format. If Measure is null, the
          // format is null and the unit label can also end up null.
          NumberFormat numFormat = pAnnMarkup.Measure?.DistanceFormat.Last();
          pNode.AddSubItem(new TLSubItemMeasure(measureLength ?? pAnnMarkup.Measure?.TargetDisplayUnit, measureLengthValue, measureLengthDecimalPrecision, numFormat));
        } else if (column == ColumnMeasureWidth) {
          NumberFormat numFormat = pAnnMarkup.Measure?.DistanceFormat.Last();
          TLSubItemMeasure subItem = new TLSubItemMeasure(measureWidth ?? pAnnMarkup.Measure?.TargetDisplayUnit, measureWidthValue, measureWidthDecimalPrecision, numFormat);

          // Width and height are editable only for count markups; for every other markup type
          // these two cells are read-only.
          if (!(pAnnMarkup is AnnotationMeasureCount)) {
            subItem.ReadOnly = true;
          }

          pNode.AddSubItem(subItem);
        } else if (column == ColumnMeasureHeight) {
          NumberFormat numFormat = pAnnMarkup.Measure?.DistanceFormat.Last();
          TLSubItemMeasure subItem = new TLSubItemMeasure(measureHeight ?? pAnnMarkup.Measure?.TargetDisplayUnit, measureHeightValue, measureHeightDecimalPrecision,numFormat);

          if (!(pAnnMarkup is AnnotationMeasureCount)) {
            subItem.ReadOnly = true;
          }

          pNode.AddSubItem(subItem);
        } else if (column == ColumnMeasureUnit) {
          // The measure unit cell is passed true as its third argument. The unit is not taken from
          // the row's other values.
          pNode.AddSubItem(new TLSubItemTextbox(pAnnMarkup.FormattedMeasureUnit, false, true));
        } else if (column == ColumnMeasureArea) {
          // Area, wall area, volume and count cells get no number format. They are shown with only
          // their label, value and precision.
          var subItem = new TLSubItemMeasure(measureArea, measureAreaValue, measureAreaDecimalPrecision, null);
          pNode.AddSubItem(subItem);
        } else if (column == ColumnMeasureWallArea) {
          pNode.AddSubItem(new TLSubItemMeasure(wallAreaLabel, wallAreaValue, wallAreaDecimalPrecision, null));
        } else if (column == ColumnDepth) {
          // Depth is supported only on markups that allow it and have a slope of exactly zero. For
          // example, a markup with slope 5 gets a read-only depth cell.
          bool supportsDepth = pAnnMarkup.SupportsDepth && pAnnMarkup.Slope == 0;
          int? depthNumberPrecision = pAnnMarkup.Measure?.DistanceFormat.Last().Precision;
          // The precision needs converting only when the displayed depth unit differs from the
          // measure's culture-invariant distance unit. The branches compare whether the last unit
          // of each is fractional: decimal to fractional converts to a fractional precision, and
          // fractional to decimal converts back. A null precision uses the default of the source
          // kind first.
          if (pAnnMarkup.Measure != null && supportsDepth && measureDepth != pAnnMarkup.Measure.GetCulturallyInvariantDistanceUnit()) {
            var measureDepthMeasureUnit = MeasureUnitHelper.FindMatchingUnit(pAnnMarkup.Measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
            var currentDisplayMeasureUnit = MeasureUnitHelper.FindMatchingUnit(measureDepth, MeasureUnitHelper.TargetMeasureUnits);
            if (measureDepthMeasureUnit != null && !measureDepthMeasureUnit.LastMeasureUnit.Fraction &&
              currentDisplayMeasureUnit != null && currentDisplayMeasureUnit.LastMeasureUnit.Fraction) {
              depthNumberPrecision = MeasureUnitHelper.ConvertPrecisionToFractional(depthNumberPrecision ?? MeasureUnitHelper.DefaultPrecisionDecimal.Precision);
            } else if (measureDepthMeasureUnit != null && measureDepthMeasureUnit.LastMeasureUnit.Fraction &&
              currentDisplayMeasureUnit != null && !currentDisplayMeasureUnit.LastMeasureUnit.Fraction) {
              depthNumberPrecision = MeasureUnitHelper.ConvertPrecisionToDecimal(depthNumberPrecision ?? MeasureUnitHelper.DefaultPrecisionFraction.Precision, false);
            }
          }
          // The converted precision goes in as the extra fifth argument, apart from the decimal
          // precision returned by the depth helper.
          var subItem = new TLSubItemMeasure(measureDepth, measureDepthValue, measureDepthDecimalPrecision, null, depthNumberPrecision);
          subItem.ReadOnly = !supportsDepth;
          pNode.AddSubItem(subItem);
        } else if (column == ColumnSlope) {
          // A null sub-item stands in when slope is unsupported, so the column still receives a
          // cell and the row stays aligned.
          ATLSubItem slopeSubItem = null;
          if (pAnnMarkup.SupportsSlope) {
            // Slope cells carry the slope, the pitch run and the slope type together.
            slopeSubItem = new TLSubItemSlope(pAnnMarkup.Slope, pAnnMarkup.PitchRun, pAnnMarkup.SlopeType);
          } else {
            slopeSubItem = new TLSubItemNull();
          }

          pNode.AddSubItem(slopeSubItem);
        } else if (column == ColumnRiseDrop) {
          int? riseDropNumberPrecision = pAnnMarkup.Measure?.DistanceFormat.Last().Precision;
          // Rise/drop uses the last distance format's precision, which is null when the markup has
          // no Measure.
          var subItem = new TLSubItemMeasure(measureRiseDrop ?? pAnnMarkup.Measure?.TargetDisplayUnit, measureRiseDropValue, measureRiseDropDecimalPrecision, null, riseDropNumberPrecision);
          // The cell can be edited only when the markup supports rise/drop.
          subItem.ReadOnly = !pAnnMarkup.SupportsRiseDrop;
          pNode.AddSubItem(subItem);
        } else if (column == ColumnMeasureVolume) {
          var subItem = new TLSubItemMeasure(measureVolume, measureVolumeValue, measureVolumeDecimalPrecision, null);
          pNode.AddSubItem(subItem);
        } else if (column == ColumnMeasureCount) {
          var subItem = new TLSubItemMeasure(measureCount, measureCountValue, measureCountDecimalPrecision, null);
          // IsCountUnit marks the value as a count rather than a measured length.
          subItem.IsCountUnit = true;
          pNode.AddSubItem(subItem);
        } else if (column == ColumnMeasureMeasurement) {
          NumberFormat numFormat = null;
          // Do not supply the number format if this is an area, angle or count markup.
          if (!(pAnnMarkup is AnnotationMeasureArea) && !(pAnnMarkup is AnnotationMeasureAngle) && !(pAnnMarkup is AnnotationMeasureCount)) {
            numFormat = pAnnMarkup.Measure?.DistanceFormat.Last();
          }
          var subItem = new TLSubItemMeasure(distanceLabel, distanceValue, distanceDecimalPrecision, numFormat);
          // Only count markups are flagged as count units here, which matches their being excluded
          // from the number format above.
          subItem.IsCountUnit = pAnnMarkup is AnnotationMeasureCount;
          pNode.AddSubItem(subItem);
        } else if (column == ColumnLabel) {
          // Create the subitem.
          bool isMeasureMarkup = pAnnMarkup.IsMeasure;
          // Only measure markups show their label. Other markups get an empty, read-only cell, and
          // grouped children are read-only too.
          var subitem = new TLSubItemTextbox(isMeasureMarkup ? pAnnMarkup.Label : string.Empty, false);
          pNode.AddSubItem(subitem);
          if (!isMeasureMarkup || pAnnMarkup.IsGroupedChild) {
            subitem.SetReadonly();
          }
        } else if (column == ColumnSequence) {
          BSISequenceItem seq = pAnnMarkup.Sequence;

          String strNum = String.Empty;
          // The value -1 stands for no sequence number. It stays -1 when the markup has no
          // sequence or its index is negative, and the cell is then empty.
          int intNum = -1;
          int sequenceIndex = -1;

          if (seq != null) {
            sequenceIndex = pAnnMarkup.SequenceIndex;

            if (sequenceIndex >= 0) {
              // Format returns the display text and also sets the numeric value through intNum. A
              // result of -1 or lower from Format still gives an empty cell.
              strNum = seq.Format(sequenceIndex, out intNum);
            }
          }

          TLSubItemNumber subitemNum;
          if (intNum <= -1) {
            subitemNum = new TLSubItemNumber(String.Empty);
          } else {
            // The numeric value sorts the cell, while strNum is the text that is shown.
            subitemNum = new TLSubItemNumber((decimal)intNum, strNum);
          }
          pNode.AddSubItem(subitemNum);
          // The sequence cell is set read-only and hidden in the tree after it is added to the
          // node.
          subitemNum.SetReadonly();
          subitemNum.HideInTree();
        } else if (column == ColumnView3D) {
          var subitem = new TLSubItemTextbox(pAnnMarkup.View3DName, false);
          pNode.AddSubItem(subitem);
          subitem.SetReadonly();
        } else if (column == ColumnLayer) {
          pNode.AddSubItem(new Layers.TLSubItemLayer(pAnnMarkup, false, false));
        } else if (column == ColumnLegend) {
          pNode.AddSubItem(new TLSubItemTextbox(pAnnMarkup.ContainingLegendTitle, false, true));
        } else if (column == ColumnSpace) {
          var strSpace = pAnnMarkup.GetSpace();

          // Merged count markups show no space name, whatever GetSpace returned.
          if (pAnnMarkup is AnnotationMeasureCount amcSubitem && amcSubitem.Merged) {
            strSpace = String.Empty;
          }

          var subitem = new TLSubItemTextbox(strSpace, false);
          pNode.AddSubItem(subitem);
          subitem.SetReadonly();
        } else if (column == ColumnCapture) {
          // The capture box is checked when the markup has at least one attachment.
          TLSubItemCaptureBox captureBox = new TLSubItemCaptureBox(pAnnMarkup.Attachments.Count > 0);
          pNode.AddSubItem(captureBox);
        } else if (column is TLColumnUserDefined bsiColumn) {
          string strColumnData = string.Empty;
          if (annotationData != null && bsiColumn.DisplayOrder < annotationData.Count) {
            strColumnData = annotationData[bsiColumn.DisplayOrder];
          }

          // A column type not handled by this switch adds no sub-item.
          switch (bsiColumn.ColumnItem.Type) {
            case BSIColumnItem.BSIColumnItemType.Toggle: {
              bool bChecked = false;

              // Only text that bool.TryParse accepts counts. "True" gives a checked box, while
              // "yes", an empty string or a missing value gives an unchecked box.
              if (!string.IsNullOrEmpty(strColumnData) && bool.TryParse(strColumnData, out bool checkedBool)) {
                bChecked = checkedBool;
              }

              pNode.AddSubItem(new TLSubItemCheckbox(bChecked));
              break;
            }
            case BSIColumnItem.BSIColumnItemType.Choice: {
              BSIColumnItemChoice choiceColumn = bsiColumn.ColumnItem as BSIColumnItemChoice;
              String strSupplementalData = string.Empty;
                if (!string.IsNullOrEmpty(strColumnData)) {
                    // The supplemental number comes from the cached choice item that matches the
                    // stored text. It is null when no item matches.
                    strSupplementalData = _choiceColumnCache.GetChoiceColumnItem(choiceColumn, strColumnData)?.SupplementalNumber;
                }
              // The lazy combobox gets the cache, the column and the markup's subject along with
              // the current text.
              var comboChoice = new TLSubItemComboboxLazy(strColumnData, strSupplementalData, choiceColumn.AllowCustomText, _choiceColumnCache, choiceColumn, pAnnMarkup.Subject);
              pNode.AddSubItem(comboChoice);
              break;
            }
            case BSIColumnItem.BSIColumnItemType.Date: {
              var columnDate = bsiColumn.ColumnItem as BSIColumnItemDate;
              // The stored string is decoded into a date, and the column's own format controls how
              // it is shown.
              var subItem = new TLSubItemDate(BSIColumnItemDate.DecodeDate(strColumnData));
              subItem.Format = columnDate.Format;
              pNode.AddSubItem(subItem);
              break;
            }
            case BSIColumnItem.BSIColumnItemType.Formula: {
                // Formula results are shown as read-only numbers and cannot be typed in.
                var formulaSubItem = new TLSubItemNumber(strColumnData);
                formulaSubItem.SetReadonly();
                pNode.AddSubItem(formulaSubItem);
                break;
            }
            case BSIColumnItem.BSIColumnItemType.Number:
              // Plain number columns stay editable and take the raw stored string.
              pNode.AddSubItem(new TLSubItemNumber(strColumnData));
              break;
            case BSIColumnItem.BSIColumnItemType.Text: {
              var columnText = bsiColumn.ColumnItem as BSIColumnItemText;
              // Whether the textbox is multiline comes from the text column's definition.
              pNode.AddSubItem(new TLSubItemTextbox(strColumnData, columnText.Multiline));
              break;
            }
          }
        }
      }
    }
  }
}
