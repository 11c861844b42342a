/*
 * Handles inline editing of measurement cells in the markup list's tree view. EditMeasureBox
 * places a single-line phantom text box over the cell and stores the edited node, the column and
 * the allowed characters in fields. The key handlers then read those fields, blocking any
 * keystroke whose resulting text would no longer parse as a measurement, and end editing on
 * Return, Escape or loss of focus. UpdateAnnotationMarkup writes a value to rise/drop, depth,
 * width or height inside one annotation batch. For count measures it copies the value to group
 * children, then reformats and rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Core.Application;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Display;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Application.MarkupList.Rename;
using Mirilix.Core.Application.MarkupList.Sort;
using DradeZa.Annotations;
using Mirilix.Revu.Model.PDF.Core.Annotations;
using Mirilix.Windows.Dock;
using Mirilix.Windows.MVVM;
using Mirilix.Windows.Support.ModalEditing.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View.ToolHolder.Mode.Content;
using Mirilix.Windows.View.ToolHolder.Mode.MarkupCore;
using Redline.Core;
using Tool.Core.MVVM.Utilities;

#region


using Mirilix.Windows.Filters;






using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.RecentsDb.Recents;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dispatch;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.MIP.XAML.Theme;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Model;
using Mirilix.Windows.Support.AutoComplete;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Tool.Core.MVVM.Models;
using ContentAlignment = System.Drawing.ContentAlignment;

using DradeZa.Security;
using Mirilix.Revu.Model.PDF.Core.Flags;
using Mirilix.Revu.Model.Core;














using Mirilix.Revu.ViewModel.Core.Localized;
using Mirilix.Core.Utilities.Extensions;
#endregion

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMarkup : DockTab
    {
        #region Methods

        /// <summary>
        /// Applies a parsed cell value to one annotation. The rise/drop column divides scaleVal by
        /// the first distance format's conversion, depth stores scaleVal unchanged, and other
        /// columns convert it through Measure.ConvertFromScaled. Example: scaleVal 12 with a
        /// conversion of 12 stores a RiseDrop of 1. A value equal to the current one skips the
        /// assignment, but the annotation is still reformatted and rebuilt.
        /// </summary>
        private void UpdateAnnotationMarkup(Annotation ann, AnnotationMarkup annMarkup, TLColumn column, float scaleVal)
        {
            // Begin here pairs with End in the finally block, so the batch closes even if an edit
            // throws. All edits made here, children included, fall inside this one batch.
            BatchAnnotationManager.Begin(annMarkup.Document, CoreLoc.Translated.StrEditLabel);

            try
            {
                ann.Edit();
                // Becomes true only when a label formula custom column references a variable
                // touched by this change, which triggers the extra EditReformatMeasureRebuild at
                // the end.
                var reformatRebuild = false;

                //### Begin Specialized Measure #######################################################################################
                if (column == ColumnRiseDrop)
                {
                    // This is an exact float comparison of the converted value, so any difference
                    // at all counts as a change and is tracked.
                    if (scaleVal / annMarkup.Measure.DistanceFormat[0].Conversion != annMarkup.RiseDrop)
                    {
                        Analytics.EventTrack(Dependencies.AnalyticsCategory.AnnotationAttributes, @"RiseDropValueApplied");
                        annMarkup.RiseDrop = scaleVal / annMarkup.Measure.DistanceFormat[0].Conversion; //scaleVal is always in terms of distance so we use [0]
                        reformatRebuild = annMarkup.LabelReferencesFormulaCustomColumnWithVariable(@"RiseDrop");
                    }
                }
                else if (column == ColumnDepth)
                {
                    // Depth is compared against the raw scaleVal, with no unit conversion applied.
                    if (scaleVal != annMarkup.Depth)
                    {
                        LogDepthAnalytics(annMarkup, scaleVal);

                        annMarkup.Depth = scaleVal;
                        // If a label formula references any of these four variables, the extra
                        // reformat and rebuild pass is forced.
                        reformatRebuild = annMarkup.LabelReferencesFormulaCustomColumnWithVariable(@"Depth")
                                          || annMarkup.LabelReferencesFormulaCustomColumnWithVariable("Volume")
                                          || annMarkup.LabelReferencesFormulaCustomColumnWithVariable("Wall Area")
                                          || annMarkup.LabelReferencesFormulaCustomColumnWithVariable("Measurement");

                        // Count measures push the new depth to each group child, and each child is
                        // edited, reformatted and rebuilt on its own.
                        if (annMarkup is AnnotationMeasureCount) 
                        {
                            foreach (var child in annMarkup.GetGroupChildren()) 
                            {
                                child.Edit();
                                child.Depth = scaleVal;
                                child.ReformatMeasure(false, false);
                                child.Rebuild();
                            }
                        }

                    }
                }
                //### End Specialized Measure #########################################################################################
                else
                {
                    float textVal = 0.0f;
                    // ConvertFromScaled takes scaleVal by reference, so the width and height below
                    // receive the converted value, not the value shown in the cell.
                    annMarkup.Measure.ConvertFromScaled(ref scaleVal, ref textVal);

                    // Only count measures assign width or height here. Other annotation types in
                    // this branch get only the reformat and rebuild that follow.
                    if (annMarkup is AnnotationMeasureCount measureCount)
                    {
                        if (column == ColumnMeasureWidth)
                        {
                            // The logging happens before the assignment because the helper
                            // compares the new value with the old width.
                            LogWidthAnalytics(measureCount, scaleVal);
                            measureCount.Width = scaleVal;
                        }

                        if (column == ColumnMeasureHeight)
                        {
                            LogHeightAnalytics(measureCount, scaleVal);
                            measureCount.Height = scaleVal;
                        }

                        // Apply changes to any group children
                        foreach (AnnotationMeasureCount  child in annMarkup.GetGroupChildren())
                        {
                            child.Edit();

                            if (column == ColumnMeasureWidth)
                            {
                                child.Width = scaleVal;
                            }

                            if (column == ColumnMeasureHeight)
                            {
                                child.Height = scaleVal;
                            }

                            child.ReformatMeasure(false, false);
                            child.Rebuild();
                        }
                    }
                }

                // The edited annotation is reformatted after its children, and this runs even when
                // no value changed.
                annMarkup.ReformatMeasure(false, false);
                ann.Rebuild();
                if (reformatRebuild)
                    ann.EditReformatMeasureRebuild();

            }
            finally
            {
                BatchAnnotationManager.End(annMarkup.Document);
            }
        }

        /// <summary>
        /// Tracks an analytics event only for an ungrouped count whose width changes by more than
        /// 0.01, so group children and tiny float differences are not logged. Example: a change
        /// from 2.000 to 2.005 logs nothing.
        /// </summary>
        private void LogWidthAnalytics(AnnotationMeasureCount pMeasureCount, float pNewWidth)
        {
            if (pMeasureCount.GroupParent == null && Math.Abs(pMeasureCount.Width - pNewWidth) > 0.01f)
            {
                Analytics.EventTrack(Dependencies.AnalyticsCategory.LocationAnnotation, @"WidthValueApplied");
            }
        }

        /// <summary>
        /// Uses the same rule as the width logging: ungrouped counts only, and only a change larger
        /// than 0.01.
        /// </summary>
        private void LogHeightAnalytics(AnnotationMeasureCount pMeasureCount, float pNewHeight)
        {
            if (pMeasureCount.GroupParent == null && Math.Abs(pMeasureCount.Height - pNewHeight) > 0.01f)
            {

                Analytics.EventTrack(Dependencies.AnalyticsCategory.LocationAnnotation, @"HeightValueApplied");
            }
        }

        /// <summary>
        /// Starts inline editing of a measure cell and returns true only when the phantom box is
        /// shown. A null document context, a read-only cell, missing comment permission, or a
        /// locked or read-only annotation returns false before any edit state is touched.
        /// </summary>
        private bool EditMeasureBox(TLSubItemMeasure pTextBox)
        {
            var context = DocumentContext;
            if (context == null)
                return false;

            var documentSecurity = context.Document.DocSecurityFlags;
            var tag = pTextBox.Parent.Tag as Annotation;
            if (!pTextBox.ReadOnly)
            {
                if (!documentSecurity.CanComment || tag.Locked || tag.ReadOnly)
                    return false;

                // Closes any combo, numeric or date editor first, so only one inline editor is
                // open at a time.
                EndComboEdit();
                EndNumericUpDownEdit();
                EndDateTimeEdit();

                // These fields identify the cell being edited, and CheckCancelInputText reads them
                // on every keystroke.
                _editNode = pTextBox.Parent;
                _editColumn = pTextBox.Index;
                ResizeTextBox();

                _phantomTextBox.MultiLine = false;
                // The cell text passes through the annotation's ProcessTextIn before it is shown
                // for editing.
                _phantomTextBox.Text = tag.ProcessTextIn(pTextBox.ToString());

                _phantomTextBox.Visible = true;

                // This is reset for each edit. A null value means the key press filter applies no
                // character restriction.
                _allowedChars = pTextBox.GetAllowedCharacters();

                // MultiLine was set to false just above, so this branch always registers
                // autocomplete keyed by the column being edited.
                if (!_phantomTextBox.MultiLine)
                {
                    var key = Mirilix.Windows.Support.AutoComplete.AutoCompleteManager.GetColumnKey(TLView.TLColumns[_editColumn]);
                    Redline.Core.AutoCompleteManager.RegisterTextBox(_phantomTextBox.TextBox, key);
                }
                else
                {
                    Redline.Core.AutoCompleteManager.UnregisterTextBox(_phantomTextBox.TextBox);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A null source is treated as empty before comparing. A null pNew still yields false,
        /// because string.Equals returns false for a null argument.
        /// </summary>
        private bool CompareText(string pSource, string pNew)
        {
            if (pSource == null)
                pSource = String.Empty;

            return pSource.Equals(pNew);
        }

        /// <summary>
        /// Losing focus ends editing through the same call that Return uses.
        /// </summary>
        private void TextBoxPhantomLeave(object sender, EventArgs e)
        {
            EndTextEdit();
        }

        private void TextBoxPhantomKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                e.SuppressKeyPress = true; // row editing is ended in the parent handler. no need to process here

                // In a multi-line box, Return is not handled here. A single-line box ends editing
                // and marks the key handled.
                if (!_phantomTextBox.MultiLine)
                {
                    EndTextEdit();
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                {
                    // Escape calls EndTextEdit with false, unlike Return and Leave, which use the
                    // default argument.
                    EndTextEdit(false);
                    return;
                }

                // Ctrl+A selects all text only in multi-line mode. Otherwise the key is left to
                // the text box.
                if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A && _phantomTextBox.MultiLine)
                {
                    e.Handled = true;
                    _phantomTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Only printable characters are filtered, so control characters such as Backspace always
        /// pass. A character is blocked if it is not in _allowedChars or if the text it would
        /// produce fails to parse.
        /// </summary>
        private void TextBoxPhantomKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar))
            {
                if (_allowedChars != null && !_allowedChars.Contains(e.KeyChar))
                {
                    e.Handled = true;
                }

                e.Handled = e.Handled || CheckCancelInputText(e.KeyChar);
            }
        }

        /// <summary>
        /// Simulates the keystroke: it builds the text as it would look after inserting c at the
        /// caret, replacing any selection, and asks the measure sub-item to parse it. Example: text
        /// "12" with the caret at 2 and key "x" becomes "12x", and a null parse result blocks the
        /// key. Returns false when nothing is being edited or the cell is not a measure.
        /// </summary>
        private bool CheckCancelInputText(char c)
        {
            if (_editNode != null)
            {
                var sitem = _editNode.GetSubItem(_editColumn);
                if (sitem != null)
                {
                    var tag = sitem.Parent.Tag as Annotation;
                    var markTag = tag as AnnotationMarkup;
                    if (tag != null)
                    {
                        var measurementItem = sitem as TLSubItemMeasure;

                        if (measurementItem != null && markTag != null && markTag.IsMeasure)
                        {
                            string testChange = string.Empty;
                            if (String.IsNullOrEmpty(_phantomTextBox.SelectedText))
                            {
                                testChange = _phantomTextBox.Text.Insert(_phantomTextBox.SelectionStart, c.ToString());
                            }
                            else
                            {
                                // Removing the selection and then inserting at SelectionStart puts
                                // c where the selection began.
                                testChange = _phantomTextBox.Text.Remove(_phantomTextBox.SelectionStart, _phantomTextBox.SelectionLength).Insert(_phantomTextBox.SelectionStart, c.ToString());
                            }

                            double? testValue = (sitem as TLSubItemMeasure).ParseText(testChange);
                            if (testValue == null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
