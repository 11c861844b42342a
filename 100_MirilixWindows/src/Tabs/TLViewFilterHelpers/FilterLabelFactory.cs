/*
 * Builds the labels that show a tree-list column's active filter, and tells whether a measurement
 * sub-item displays zero. CreateLabels looks at the first value in the filter's first AND group
 * and uses its type to choose a label kind: color swatch, date range, date, theme image or text.
 * It then usually adds one label per OR condition in that group. A null filter yields null, and a
 * filter that is not basic yields an empty array. IsZeroSubItem works only on the formatted text
 * of a measure sub-item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations.Measurements;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.Columns;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels;

namespace Mirilix.Windows.Tabs.TLViewFilterHelpers
{
    public static class FilterLabelFactory
    {
        /// <summary>
        /// Only the first AND group is read, so other groups never show up in the labels. Labels
        /// come out in the same order as the OR conditions.
        /// </summary>
        public static IFilterLabel[] CreateLabels(TLColumn pColumn, MarkupFilter pMarkupFilter)
        {
            if (pMarkupFilter != null)
            {
                List<IFilterLabel> results = new List<IFilterLabel>();

                if (pMarkupFilter.IsBasic)
                {
                    // The first OR value decides the branch for the whole group. Every later
                    // condition is cast to that same type, so the group must not mix value types.
                    // The filter needs at least one AND group holding at least one OR condition,
                    // or this indexing throws.
                    object v = pMarkupFilter.AndConditions[0].OrConditions[0].Value;
                    if (v is BBColor)
                    {
                        foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                        {
                            results.Add(new FilterLabelColor(((BBColor)condition.Value).ToGDIColor()));
                        }
                    }
                    else if (v is FilterCondition.DateRangeEnum)
                    {
                        // A DateRangeEnum value on a filter that is not a basic date range adds no
                        // label, so the result is an empty array.
                        if (pMarkupFilter.IsBasicDateRange)
                        {
                            results.Add(new FilterLabelDateRange(pMarkupFilter.AndConditions[0].OrConditions[0].DateRangeValue));
                        }
                    }
                    else if (v is DateTime)
                    {
                        // The format stays null unless the column is a user-defined Date column.
                        // FilterLabelDate then receives null for its format.
                        string format = null;
                        TLColumnUserDefined customColumn = pColumn as TLColumnUserDefined;
                        if (customColumn != null)
                        {
                            if (customColumn.ColumnItem.Type == BSIColumnItem.BSIColumnItemType.Date)
                            {
                                format = ((BSIColumnItemDate)customColumn.ColumnItem).Format;
                            }
                        }
                        // A basic date range is checked first and gives a single label, built from
                        // the first condition's DateRangeValue. Only when it is not a range does
                        // each date get its own label.
                        if (pMarkupFilter.IsBasicDateRange)
                        {
                            results.Add(new FilterLabelDateRange(pMarkupFilter.AndConditions[0].OrConditions[0].DateRangeValue));
                        }
                        else
                        {
                            foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                            {
                                results.Add(new FilterLabelDate((DateTime)condition.Value, format));
                            }
                        }
                    }
                    else if (v is bool)
                    {
                        // The default label falls through to Checkmark, so any column key other
                        // than Lock or Capture uses the checkmark image. A false value adds a
                        // label with a null bitmap, which keeps one label per condition. When no
                        // theme is set, the null-conditional yields a null image.
                        switch (pColumn.Key)
                        {
                            default:
                            case "Checkmark":
                                foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                                {
                                    if ((bool)condition.Value)
                                    {
                                        results.Add(new FilterLabelImage(BBTheme.Theme?.Images.GetImageFromName("CheckMark")));
                                    }
                                    else
                                    {
                                        results.Add(new FilterLabelImage((Bitmap)null));
                                    }
                                }
                                break;

                            case "Lock":
                                foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                                {
                                    if ((bool)condition.Value)
                                    {
                                        results.Add(new FilterLabelImage(BBTheme.Theme?.Images.GetImageFromName("Lock")));
                                    }
                                    else
                                    {
                                        results.Add(new FilterLabelImage((Bitmap)null));
                                    }
                                }
                                break;

                            case "Capture":
                                foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                                {
                                    if ((bool)condition.Value)
                                    {
                                        results.Add(new FilterLabelImage(BBTheme.Theme?.Images.GetImageFromName("CaptureTakePicture")));
                                    }
                                    else
                                    {
                                        results.Add(new FilterLabelImage((Bitmap)null));
                                    }
                                }
                                break;
                        }
                    }
                    else if (v is DecimalValue)
                    {
                        foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                        {
                            DecimalValue decValue = condition.Value as DecimalValue;
                            string text;
                            // A zero value in a built-in column shows the localized blank text. In
                            // a user-defined column, zero is formatted like any other value. If
                            // there is a unit, the text comes from ToUnitsString. Otherwise it is
                            // the raw Text, or an empty string when the value is not a
                            // DecimalValue.
                            if (decValue != null && decValue.NumericValue == 0 && !(pColumn is TLColumnUserDefined))
                            {
                                text = CoreLoc.Translated.FilterBlank;
                            }
                            else
                            {
                                text = decValue?.Unit != null ? decValue.ToUnitsString() : decValue?.Text ?? String.Empty;
                            }
                            results.Add(new FilterLabelString(text));
                        }
                    }
                    else if (v is SlopeValue)
                    {
                        foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                        {
                            string text;
                            SlopeValue slopeValue = condition.Value as SlopeValue;
                            // A slope of zero shows as the blank text. Any other slope is
                            // formatted from its slope type, slope and pitch run by
                            // MeasureUnitHelper.
                            if (slopeValue.Slope == 0)
                            {
                                text = CoreLoc.Translated.FilterBlank;
                            }
                            else
                            {
                                text = MeasureUnitHelper.FormatSlope(slopeValue.SlopeType, slopeValue.Slope, slopeValue.PitchRun);
                            }
                            results.Add(new FilterLabelString(text));
                        }
                    }
                    else if (v is double)
                    {
                        foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                        {
                            double dblValue = (double)condition.Value;
                            string text;
                            // Exactly zero shows as blank. Other values go through the
                            // parameterless ToString, so the current culture decides the decimal
                            // separator.
                            if (dblValue == 0)
                            {
                                text = CoreLoc.Translated.FilterBlank;
                            }
                            else
                            {
                                text = dblValue.ToString();
                            }
                            results.Add(new FilterLabelString(text));
                        }
                    }
                    else if (v is decimal)
                    {
                        foreach (FilterCondition condition in pMarkupFilter.AndConditions[0].OrConditions)
                        {
                            string text;
                            // A null value shows as blank only in a user-defined column. Every
                            // other value is formatted with ToString.
                            if (condition.Value == null && pColumn is TLColumnUserDefined)
                            {
                                text = CoreLoc.Translated.FilterBlank;
                            }
                            else
                            {
                                text = condition.Value.ToString();
                            }
                            results.Add(new FilterLabelString(text));
                        }
                    }
                    else
                    {
                        // Any other value type falls back to the filter's own text for its basic
                        // OR conditions, with one label per string returned.
                        foreach (string condition in pMarkupFilter.GetBasicOrStrings())
                        {
                            results.Add(new FilterLabelString(condition));
                        }
                    }
                }

                // For a filter that is not basic, nothing was added, so this returns an empty
                // array.
                return results.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Returns true only for a measure sub-item whose formatted text is exactly the feet-inches
        /// zero 0'-0" or parses as a double equal to zero. For example, "0.00" gives true, while "0
        /// m" fails to parse and gives false. Any other kind of sub-item gives false.
        /// </summary>
        public static bool IsZeroSubItem(ATLSubItem pItem)
        {
            TLSubItemMeasure measure = pItem as TLSubItemMeasure;
            if (measure != null)
            {
                // TryParse uses the current culture, so a text like "0,0" counts as zero only
                // where a comma is the decimal separator.
                return measure.FormattedValue.Equals("0'-0\"") || (double.TryParse(measure.FormattedValue, out double v) && v == 0.0);
            }
            return false;
        }
    }
}
