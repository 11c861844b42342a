/*
 * Builds the cells of one tree-list row for a markup group, appending one sub-item for each
 * recognised column in the order the view's columns are listed. Root rows show the group parent
 * annotation's own properties. Non-root rows get blank placeholder cells for most columns.
 * Measurement and user-defined aggregation columns are computed for every row from the group
 * parent and its nesting node through the MarkupData helpers. The group subject is worked out once
 * and cached on both the row node and the nesting node, so later calls for the same group reuse
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Settings;
using Mirilix.Core.WPF;
using Mirilix.Core.WPF.Controls;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.DataLayers;
using DradeZa.Errors;
using DradeZa.Measurement;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Studio.API.Client;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Drawing;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Types.Core.Utility;
using Mirilix.UI.WPF.Util.FormControls;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Layers;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMarkup : DockTab
    {
        /// <summary>
        /// Sub-items are appended with AddSubItem as the column loop runs, so a cell's position in
        /// the row matches the position of its column in TLColumns. A column that matches no
        /// branch, such as a non-user-defined column in the final else, adds nothing for that
        /// column. pIsRoot chooses between the parent's real values and empty placeholders in most
        /// branches.
        /// </summary>
        private void AddGroupNodeSubItems(TLNode pNode, GroupNestingNode pNestingNode, AnnotationMarkup pAnnGroupParent, bool pIsRoot)
        {
            // The location, centre and size strings are read once before the loop, even when none
            // of the X, Y, centre, width or height columns are shown, and are then reused by those
            // branches.
            this.GetLayoutLocationDisplay(pAnnGroupParent, out var locationX, out var locationY);
            this.GetLayoutLocationCenterDisplay(pAnnGroupParent, out var centerX, out var centerY);
            this.GetLayoutSizeDisplay(pAnnGroupParent, out var width, out var height);
            foreach (Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn column in base.TLView.TLColumns)
            {
                // These out targets are shared by all measurement branches; each branch fills them
                // from a MarkupData call before reading them, so a value never carries over from
                // one column to the next.
                string text;
                float val;
                int precision;
                // The Subject column is the only branch that writes state back, by caching the
                // resolved subject on pNode and pNestingNode.
                if (column == this.ColumnSubject)
                {
                    if (pIsRoot)
                    {
                        string text2 = string.Empty;
                        // An empty GroupSubject means the subject has not been resolved yet; once
                        // it is set here, later calls take the else branch and skip the SetSubject
                        // probe.
                        if (pNode.GroupSubject == string.Empty)
                        {
                            // This probe saves the current subject, lets SetSubject assign its own
                            // value, reads that value and then restores the saved subject, so the
                            // annotation ends up unchanged; only the comparison result is kept.
                            string subject = pAnnGroupParent.Subject;
                            pAnnGroupParent.SetSubject();
                            string value = pAnnGroupParent.Subject;
                            pAnnGroupParent.Subject = subject;
                            // Equal strings mean the parent still carries the subject SetSubject
                            // would give it, so the localised radio-button group name is shown
                            // instead; any other subject set on the parent is shown as it is.
                            if (subject == value)
                            {
                                text2 = CoreLoc.Translated.StrAcroformRadioButtonGroupName;
                            }
                            else
                            {
                                text2 = subject;
                            }
                            pNode.GroupSubject = text2;
                            pNestingNode.NodeSubject = text2;
                        }
                        else
                        {
                            text2 = pNode.GroupSubject;
                        }
                        TLSubItemTextbox tlsubItemTextbox = new TLSubItemTextbox(text2, false);
                        // Creation date is a secondary sort key here, so rows with the same
                        // subject keep a stable order when this column is sorted.
                        tlsubItemTextbox.SecondarySorts.Add(pAnnGroupParent.CreationDate);
                        pNode.AddSubItem(tlsubItemTextbox);
                        // continue moves straight to the next column, because the subject cell for
                        // this row is complete.
                        continue;
                    }
                    // Non-root rows do not run the SetSubject probe; they show a cached group
                    // subject if one exists, otherwise the parent's raw Subject.
                    if (pNode.GroupSubject != string.Empty)
                    {
                        TLSubItemTextbox tlsubItemTextbox2 = new TLSubItemTextbox(pNode.GroupSubject, false);
                        tlsubItemTextbox2.SecondarySorts.Add(pAnnGroupParent.CreationDate);
                        pNode.AddSubItem(tlsubItemTextbox2);
                        continue;
                    }
                    TLSubItemTextbox tlsubItemTextbox3 = new TLSubItemTextbox(pAnnGroupParent.Subject, false);
                    tlsubItemTextbox3.SecondarySorts.Add(pAnnGroupParent.CreationDate);
                    pNode.AddSubItem(tlsubItemTextbox3);
                }
                else if (column == this.ColumnPageLabel)
                {
                    if (pIsRoot)
                    {
                        TLSubItemTextbox tlsubItemTextbox4 = new TLSubItemTextbox(pAnnGroupParent.Page.PageLabel(true), false);
                        tlsubItemTextbox4.SecondarySorts.Add(pAnnGroupParent.CreationDate);
                        pNode.AddSubItem(tlsubItemTextbox4);
                    }
                    else
                    {
                        // This three-argument empty text box is the blank cell used in nearly
                        // every non-root branch. Unlike most of them, the page-label and
                        // page-index placeholders still carry the creation-date secondary sort.
                        TLSubItemTextbox tlsubItemTextbox5 = new TLSubItemTextbox(string.Empty, false, true);
                        tlsubItemTextbox5.SecondarySorts.Add(pAnnGroupParent.CreationDate);
                        pNode.AddSubItem(tlsubItemTextbox5);
                    }
                }
                else if (column == this.ColumnPageIndex)
                {
                    if (pIsRoot)
                    {
                        // Page.Index is shown plus one, so a page at index 0 appears as "1"; the
                        // number is passed to the cell as a string.
                        TLSubItemNumber tlsubItemNumber = new TLSubItemNumber((pAnnGroupParent.Page.Index + 1).ToString());
                        tlsubItemNumber.SecondarySorts.Add(pAnnGroupParent.CreationDate);
                        pNode.AddSubItem(tlsubItemNumber);
                    }
                    else
                    {
                        TLSubItemTextbox tlsubItemTextbox6 = new TLSubItemTextbox(string.Empty, false, true);
                        tlsubItemTextbox6.SecondarySorts.Add(pAnnGroupParent.CreationDate);
                        pNode.AddSubItem(tlsubItemTextbox6);
                    }
                }
                else if (column == this.ColumnLock)
                {
                    if (pIsRoot)
                    {
                        // The lock box shows as locked when the parent is either Locked or
                        // ReadOnly; ReadOnly is passed again as the second argument, separately
                        // from the plain lock state.
                        pNode.AddSubItem(new TLSubItemLockBox(pAnnGroupParent.Locked || pAnnGroupParent.ReadOnly, pAnnGroupParent.ReadOnly));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnStatus)
                {
                    if (pIsRoot)
                    {
                        // The status combobox takes the whole annotation rather than one value.
                        var TLStatusHistoryCombobox = new TLStatusHistoryCombobox(pAnnGroupParent);
                        pNode.AddSubItem(TLStatusHistoryCombobox);
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnChecked)
                {
                    if (pIsRoot)
                    {
                        pNode.AddSubItem(new TLSubItemCheckbox(pAnnGroupParent.Checked));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnAuthor)
                {
                    if (pIsRoot)
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(pAnnGroupParent.Author, false));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnDate)
                {
                    if (pIsRoot)
                    {
                        // The modification date is shown as a read-only date cell.
                        TLSubItemDate tlsubItemDate = new TLSubItemDate(pAnnGroupParent.ModDate);
                        tlsubItemDate.SetReadonly();
                        pNode.AddSubItem(tlsubItemDate);
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnDateCreation)
                {
                    if (pIsRoot)
                    {
                        // The creation date gets the same read-only date cell as the modification
                        // date.
                        TLSubItemDate tlsubItemDate2 = new TLSubItemDate(pAnnGroupParent.CreationDate);
                        tlsubItemDate2.SetReadonly();
                        pNode.AddSubItem(tlsubItemDate2);
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnColor)
                {
                    if (pIsRoot)
                    {
                        // FilterColor is converted to a GDI colour for the WinForms cell.
                        TLSubItemColor tlsubItemColor = new TLSubItemColor(pAnnGroupParent.FilterColor.ToGDIColor());
                        AnnotationMeasureCount annotationMeasureCount;
                        // Only count markups change the swatch shape; each count style listed maps
                        // to the shape of the same name. A count style not handled in the switch,
                        // and every non-count markup, keeps the cell's default shape.
                        if ((annotationMeasureCount = (pAnnGroupParent as AnnotationMeasureCount)) != null)
                        {
                            switch (annotationMeasureCount.CountStyle)
                            {
                                case MeasureCountStyleEnum.Check:
                                    tlsubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Check;
                                    break;
                                case MeasureCountStyleEnum.Circle:
                                    tlsubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Circle;
                                    break;
                                case MeasureCountStyleEnum.Cross:
                                    tlsubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Cross;
                                    break;
                                case MeasureCountStyleEnum.Diamond:
                                    tlsubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Diamond;
                                    break;
                                case MeasureCountStyleEnum.Star:
                                    tlsubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Star;
                                    break;
                                case MeasureCountStyleEnum.Triangle:
                                    tlsubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Triangle;
                                    break;
                            }
                        }
                        pNode.AddSubItem(tlsubItemColor);
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnX)
                {
                    if (pIsRoot)
                    {
                        // The X, Y, centre, width and height cells reuse the display strings read
                        // before the loop.
                        pNode.AddSubItem(new TLSubItemTextbox(locationX, false));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnY)
                {
                    if (pIsRoot)
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(locationY, false));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnXCenter)
                {
                    if (pIsRoot)
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(centerX, false));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnYCenter)
                {
                    if (pIsRoot)
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(centerY, false));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnWidth)
                {
                    if (pIsRoot)
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(width, false));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnHeight)
                {
                    if (pIsRoot)
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(height, false));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnComments)
                {
                    if (pIsRoot)
                    {
                        // A user preference picks a rich-text cell fed from RichText or a
                        // multiline plain text box fed from Contents.
                        if (APreferences.Keg.MarkupTabUseRichText)
                        {
                            pNode.AddSubItem(new TLSubItemRichTextbox(pAnnGroupParent.RichText));
                        }
                        else
                        {
                            pNode.AddSubItem(new TLSubItemTextbox(pAnnGroupParent.Contents, true));
                        }
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnMeasureLength)
                {
                    // The measurement columns below have no pIsRoot check, so non-root rows also
                    // get values computed by MarkupData from the parent and nesting node. The
                    // number format is the last DistanceFormat entry, and the null-conditional
                    // gives a null format when the parent has no Measure.
                    MarkupData.GetGroupMeasureLength(pAnnGroupParent, pNestingNode, out text, out val, out precision);
                    NumberFormat format = pAnnGroupParent.Measure?.DistanceFormat.Last();
                    pNode.AddSubItem(new TLSubItemMeasure(text, val, precision, format, null));
                }
                else if (column == this.ColumnMeasureWidth)
                {
                    MarkupData.GetGroupMeasureWidthOrHeight(pAnnGroupParent, pNestingNode, true, out text, out val, out precision);
                    NumberFormat format2 = pAnnGroupParent.Measure?.DistanceFormat.Last();
                    // When no text comes back, the parent's TargetDisplayUnit is used instead;
                    // that is also null when the parent has no Measure.
                    TLSubItemMeasure tlsubItemMeasure = new TLSubItemMeasure(text ?? pAnnGroupParent.Measure?.TargetDisplayUnit, val, precision, format2, null);
                    // Only count markups keep measured width editable; all other markup types get
                    // a read-only cell.
                    if (!(pAnnGroupParent is AnnotationMeasureCount))
                    {
                        tlsubItemMeasure.ReadOnly = true;
                    }
                    pNode.AddSubItem(tlsubItemMeasure);
                }
                else if (column == this.ColumnMeasureHeight)
                {
                    MarkupData.GetGroupMeasureWidthOrHeight(pAnnGroupParent, pNestingNode, false, out text, out val, out precision);
                    NumberFormat format3 = pAnnGroupParent.Measure?.DistanceFormat.Last();
                    // Height follows the same rules as width: the same fallback for missing text,
                    // and the cell is editable only for count markups.
                    TLSubItemMeasure tlsubItemMeasure2 = new TLSubItemMeasure(text ?? pAnnGroupParent.Measure?.TargetDisplayUnit, val, precision, format3, null);
                    if (!(pAnnGroupParent is AnnotationMeasureCount))
                    {
                        tlsubItemMeasure2.ReadOnly = true;
                    }
                    pNode.AddSubItem(tlsubItemMeasure2);
                }
                else if (column == this.ColumnRiseDrop)
                {
                    MarkupData.GetGroupMeasureRiseDrop(pAnnGroupParent, pNestingNode, out text, out val, out precision);
                    NumberFormat format4 = pAnnGroupParent.Measure?.DistanceFormat.Last();
                    TLSubItemMeasure tlsubItemMeasure3 = new TLSubItemMeasure(text, val, precision, format4, null);
                    // Rise/drop cells are always read-only, whatever the markup type.
                    tlsubItemMeasure3.ReadOnly = true;
                    TLSubItemMeasure item = tlsubItemMeasure3;
                    pNode.AddSubItem(item);
                }
                else if (column == this.ColumnMeasureUnit)
                {
                    // GetGroupMeasure fills all three outputs, but this column only shows the
                    // formatted unit text, in a read-only text box; val and precision are ignored
                    // here.
                    MarkupData.GetGroupMeasure(pAnnGroupParent, pNestingNode, out text, out val, out precision);
                    pNode.AddSubItem(new TLSubItemTextbox(MeasureUnit.FormatMeasureUnit(text), false, true));
                }
                else if (column == this.ColumnMeasureArea)
                {
                    MarkupData.GetGroupMeasureArea(pAnnGroupParent, pNestingNode, out text, out val, out precision);
                    // Area, wall-area and volume cells pass no number format, unlike the
                    // length-based columns.
                    TLSubItemMeasure tlsubItemMeasure4 = new TLSubItemMeasure(text, val, precision, null, null);
                    pNode.AddSubItem(tlsubItemMeasure4);
                }
                else if (column == this.ColumnMeasureWallArea)
                {
                    MarkupData.GetGroupMeasureWallArea(pAnnGroupParent, pNestingNode, out text, out val, out precision);
                    pNode.AddSubItem(new TLSubItemMeasure(text, val, precision, null, null));
                }
                else if (column == this.ColumnMeasureVolume)
                {
                    MarkupData.GetGroupMeasureVolume(pAnnGroupParent, pNestingNode, out text, out val, out precision);
                    TLSubItemMeasure tlsubItemMeasure5 = new TLSubItemMeasure(text, val, precision, null, null);
                    pNode.AddSubItem(tlsubItemMeasure5);
                }
                else if (column == this.ColumnMeasureCount)
                {
                    // The count column has a TLSubItemNull cell for group rows, both root and
                    // non-root.
                    pNode.AddSubItem(new TLSubItemNull());
                }
                else if (column == this.ColumnMeasureMeasurement)
                {
                    MarkupData.GetGroupMeasure(pAnnGroupParent, pNestingNode, out text, out val, out precision);
                    NumberFormat numberFormat = null;
                    // A distance format is attached only when the parent is not an area, angle or
                    // count measure; for those three types the cell gets a null format.
                    if (!(pAnnGroupParent is AnnotationMeasureArea) && !(pAnnGroupParent is AnnotationMeasureAngle) && !(pAnnGroupParent is AnnotationMeasureCount))
                    {
                        numberFormat = pAnnGroupParent.Measure?.DistanceFormat.Last();
                    }
                    pNode.AddSubItem(new TLSubItemMeasure(text, val, precision, numberFormat, null));
                }
                else if (column == this.ColumnDepth || column == this.ColumnSlope)
                {
                    // Depth and slope share one branch and both get a TLSubItemNull cell on group
                    // rows.
                    pNode.AddSubItem(new TLSubItemNull());
                }
                else if (column == this.ColumnLabel)
                {
                    if (pIsRoot)
                    {
                        // The label is shown and editable only for measure markups; other markups
                        // get an empty cell that is made read-only after it is added.
                        bool isMeasure = pAnnGroupParent.IsMeasure;
                        TLSubItemTextbox tlsubItemTextbox7 = new TLSubItemTextbox(isMeasure ? pAnnGroupParent.Label : string.Empty, false);
                        pNode.AddSubItem(tlsubItemTextbox7);
                        if (!isMeasure)
                        {
                            tlsubItemTextbox7.SetReadonly();
                        }
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnSequence)
                {
                    if (pIsRoot)
                    {
                        // num stays -1 unless the parent has a sequence and a SequenceIndex of
                        // zero or more, in which case Format returns the display text and sets
                        // num. For example, a sequence with SequenceIndex -1 gives an empty number
                        // cell.
                        BSISequenceItem sequence = pAnnGroupParent.Sequence;
                        string formattedSequence = string.Empty;
                        int num = -1;
                        int sequenceIndex = -1;
                        if (sequence != null)
                        {
                            sequenceIndex = pAnnGroupParent.SequenceIndex;
                            if (sequenceIndex >= 0)
                            {
                                formattedSequence = sequence.Format(sequenceIndex, out num);
                            }
                        }
                        // A real number is passed only when num is above -1, so an unsequenced
                        // parent gets an empty cell rather than a -1 value.
                        TLSubItemNumber tlsubItemNumber2 = ((num > -1) ? new TLSubItemNumber(num, formattedSequence, null, null, null) : new TLSubItemNumber(string.Empty));
                        pNode.AddSubItem(tlsubItemNumber2);
                        // The sequence cell is made read-only and then HideInTree is called on it.
                        tlsubItemNumber2.SetReadonly();
                        tlsubItemNumber2.HideInTree();
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnView3D)
                {
                    if (pIsRoot)
                    {
                        // The 3D view name is shown as a read-only cell.
                        TLSubItemTextbox tlsubItemTextbox8 = new TLSubItemTextbox(pAnnGroupParent.View3DName, false);
                        pNode.AddSubItem(tlsubItemTextbox8);
                        tlsubItemTextbox8.SetReadonly();
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnLayer)
                {
                    if (pIsRoot)
                    {
                        // The layer cell is built from the whole annotation, with the fixed
                        // arguments false, false and -1.
                        pNode.AddSubItem(new TLSubItemLayer(pAnnGroupParent, false, false, -1));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnLegend)
                {
                    if (pIsRoot)
                    {
                        // The legend cell shows the title of the legend that contains the parent,
                        // using the same three-argument text box form as the blank placeholders.
                        pNode.AddSubItem(new TLSubItemTextbox(pAnnGroupParent.ContainingLegendTitle, false, true));
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnSpace)
                {
                    if (pIsRoot)
                    {
                        // The space cell shows GetSpace() and is made read-only after it is added.
                        TLSubItemTextbox tlsubItemTextbox9 = new TLSubItemTextbox(pAnnGroupParent.GetSpace(), false);
                        pNode.AddSubItem(tlsubItemTextbox9);
                        tlsubItemTextbox9.SetReadonly();
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else if (column == this.ColumnCapture)
                {
                    if (pIsRoot)
                    {
                        // The capture box is checked when the parent has at least one attachment.
                        TLSubItemCaptureBox item2 = new TLSubItemCaptureBox(pAnnGroupParent.Attachments.Count > 0);
                        pNode.AddSubItem(item2);
                    }
                    else
                    {
                        pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                    }
                }
                else
                {
                    // The remaining branch handles only user-defined columns. Each column's stored
                    // value is read from BSIColumnData at the index given by the column's
                    // DisplayOrder.
                    List<string> bsicolumnData = pAnnGroupParent.BSIColumnData;
                    TLColumnUserDefined userColumn;
                    if ((userColumn = (column as TLColumnUserDefined)) != null)
                    {
                        string text3 = string.Empty;
                        // A missing data list, or one shorter than DisplayOrder, gives an empty
                        // value instead of an index error; for example, DisplayOrder 3 with two
                        // stored entries gives "".
                        if (bsicolumnData != null && userColumn.DisplayOrder < bsicolumnData.Count)
                        {
                            text3 = bsicolumnData[userColumn.DisplayOrder];
                        }
                        switch (userColumn.ColumnItem.Type)
                        {
                            case BSIColumnItem.BSIColumnItemType.Text:
                                if (pIsRoot)
                                {
                                    // For Text columns the cast to BSIColumnItemText sets whether
                                    // the text box is multiline.
                                    BSIColumnItemText bsicolumnItemText = userColumn.ColumnItem as BSIColumnItemText;
                                    pNode.AddSubItem(new TLSubItemTextbox(text3, bsicolumnItemText.Multiline));
                                }
                                else
                                {
                                    pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                                }
                                break;
                            case BSIColumnItem.BSIColumnItemType.Choice:
                                if (pIsRoot)
                                {
                                    BSIColumnItemChoice BSIColumnItemChoice = userColumn.ColumnItem as BSIColumnItemChoice;
                                    string supplementalNumber = string.Empty;
                                    // The supplemental number is looked up in the choice cache
                                    // only for a non-empty value; the null-conditional leaves it
                                    // null when the cache has no matching item.
                                    if (!string.IsNullOrEmpty(text3))
                                    {
                                        supplementalNumber = _choiceColumnCache.GetChoiceColumnItem(BSIColumnItemChoice, text3)?.SupplementalNumber;
                                    }
                                    // The lazy combobox gets the choice cache, the choice
                                    // definition and the parent's Subject, along with the current
                                    // value and whether custom text is allowed.
                                    TLSubItemComboboxLazy item3 = new TLSubItemComboboxLazy(text3, supplementalNumber, BSIColumnItemChoice.AllowCustomText, _choiceColumnCache, BSIColumnItemChoice, pAnnGroupParent.Subject);
                                    pNode.AddSubItem(item3);
                                }
                                else
                                {
                                    pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                                }
                                break;
                            case BSIColumnItem.BSIColumnItemType.Date:
                                if (pIsRoot)
                                {
                                    BSIColumnItemDate BSIColumnItemDate = userColumn.ColumnItem as BSIColumnItemDate;
                                    // The stored string is turned into a date by the column's own
                                    // DecodeDate, and the column's display format is copied to the
                                    // cell.
                                    TLSubItemDate tlsubItemDate3 = new TLSubItemDate(BSIColumnItemDate.DecodeDate(text3));
                                    tlsubItemDate3.Format = BSIColumnItemDate.Format;
                                    pNode.AddSubItem(tlsubItemDate3);
                                }
                                else
                                {
                                    pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                                }
                                break;
                            // Aggregation and Function columns are computed the same way, for root
                            // and non-root rows alike. The values at this column's DisplayOrder
                            // are summed across every child markup returned by
                            // GetChildMarkupsDeep.
                            case BSIColumnItem.BSIColumnItemType.Aggregation:
                            case BSIColumnItem.BSIColumnItemType.Function:
                                {
                                    List<AnnotationMarkup> list = new List<AnnotationMarkup>();
                                    list.AddRange(pNestingNode.GetChildMarkupsDeep());
                                    // flag stays true until at least one child value parses. The
                                    // cell then shows nothing instead of 0 when no child holds a
                                    // number.
                                    bool flag = true;
                                    decimal num2 = 0;
                                    foreach (AnnotationMarkup annotationMarkup in list)
                                    {
                                        List<string> bsicolumnData2 = annotationMarkup.BSIColumnData;
                                        string childValue = string.Empty;
                                        if (bsicolumnData2 != null && userColumn.DisplayOrder < bsicolumnData2.Count)
                                        {
                                            childValue = bsicolumnData2[userColumn.DisplayOrder];
                                        }
                                        // Values that are empty, missing or not numbers are
                                        // skipped. For example, children holding "2.5", "abc" and
                                        // "" give a total of 2.5. Parsing and the ToString below
                                        // both use PDFUtil.NFI, so the total is written with the
                                        // same separators it was read with.
                                        if (decimal.TryParse(childValue, NumberStyles.Number, PDFUtil.NFI, out var num3))
                                        {
                                            num2 += num3;
                                            flag = false;
                                        }
                                    }
                                    TLSubItemNumber tlsubItemNumber3 = new TLSubItemNumber(flag ? null : num2.ToString(PDFUtil.NFI));
                                    // The total is derived from the children, so the cell is
                                    // read-only.
                                    tlsubItemNumber3.ReadOnly = true;
                                    pNode.AddSubItem(tlsubItemNumber3);
                                    break;
                                }
                            case BSIColumnItem.BSIColumnItemType.Boolean:
                                if (pIsRoot)
                                {
                                    bool value2 = false;
                                    // Any value bool.TryParse cannot read, and an empty value,
                                    // leaves the checkbox unchecked.
                                    if (!string.IsNullOrEmpty(text3) && bool.TryParse(text3, out var value3))
                                    {
                                        value2 = value3;
                                    }
                                    pNode.AddSubItem(new TLSubItemCheckbox(value2));
                                }
                                else
                                {
                                    pNode.AddSubItem(new TLSubItemTextbox(string.Empty, false, true));
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
