/*
 * Represents one row of a legend: the markups of a MarkupLegend whose computed LegendKey equals
 * this item's key, plus the totals shown for them. LoadMarkups filters candidate markups by key,
 * and AddMarkup both stores each new one and registers it with the owning legend. GetTotal and
 * GetTotalString choose a calculation by data key: fixed keys such as Length or Area sum
 * MarkupData measures, and any other key is looked up as a numeric column in the document
 * catalog's BSIColumns. The private GetTotal also reports a precision, which FormatTotal uses to
 * render measure totals.
 */
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Columns;
using System.Collections.Generic;
using System.Linq;
using System;

namespace DradeZa.Legend
{
    public class LegendItem
    {
        /// <summary>
        /// Public and mutable; markups added to it directly bypass RegisterMarkup, which only
        /// AddMarkup calls.
        /// </summary>
        public readonly HashSet<AnnotationMarkup> Markups = new HashSet<AnnotationMarkup>();

        /// <summary>
        /// Key and legend are set once in the constructor and have no setters.
        /// </summary>
        private LegendKey _key;
        public LegendKey Key { get { return _key; } }

        private MarkupLegend _legend;
        public MarkupLegend Legend { get { return _legend; } }

        public LegendItem(MarkupLegend legend, LegendKey key)
        {
            _legend = legend;
            _key = key;
        }

        #region Totals
        /// <summary>
        /// Returns 0 with precision 0 when no case yields a total. Each measure case sums one float
        /// per markup and rounds the sum once at the end.
        /// </summary>
        private decimal GetTotal(string dataKey, out int precision)
        {
            precision = 0;
            switch (dataKey)
            {
                case "Measurement":
                case "QuantityColumn":
                    // Each markup's call overwrites this, so the precision used is the one
                    // reported by the last markup summed in HashSet order; an empty set leaves it
                    // 0 and the sum 0.
                    int totalPrecision = 0;
                    // The legend item's key ensures that all markups have the same unit
                    float ret = Markups.Sum((m) =>
                    {
                        string measure;
                        float total;
                        // A grouped parent is measured through its group at its GroupNesting
                        // instead of by its own single measure.
                        if (m.IsGroupedParent)
                        {
                            MarkupData.GetGroupMeasure(m, m.GroupNesting, out measure, out total, out totalPrecision);
                        }
                        else
                        {
                            MarkupData.GetMeasure(m, out measure, out total, out totalPrecision);
                        }
                        return total;
                    });
                    precision = totalPrecision;
                    return Measure.Round(ret, precision);
                // Length, Area, Volume and Wall Area repeat the same pattern with their own
                // MarkupData methods.
                case "Length":
                    int totalPrecisionLength = 0;
                    // The legend item's key ensures that all markups have the same unit
                    float retLength = Markups.Sum((m) =>
                    {
                        string measure;
                        float total;
                        if (m.IsGroupedParent)
                        {
                            MarkupData.GetGroupMeasureLength(m, m.GroupNesting, out measure, out total, out totalPrecisionLength);
                        }
                        else
                        {
                            MarkupData.GetMeasureLength(m, out measure, out total, out totalPrecisionLength);
                        }
                        return total;
                    });
                    precision = totalPrecisionLength;
                    return Measure.Round(retLength, precision);
                case "Area":
                    int totalPrecisionArea = 0;
                    // The legend item's key ensures that all markups have the same unit
                    float retArea = Markups.Sum((m) =>
                    {
                        string measure;
                        float total;
                        if (m.IsGroupedParent)
                        {
                            MarkupData.GetGroupMeasureArea(m, m.GroupNesting, out measure, out total, out totalPrecisionArea);
                        }
                        else
                        {
                            MarkupData.GetMeasureArea(m, out measure, out total, out totalPrecisionArea);
                        }
                        return total;
                    });
                    precision = totalPrecisionArea;
                    return Measure.Round(retArea, precision);
                case "Volume":
                    int totalPrecisionVolume = 0;
                    // The legend item's key ensures that all markups have the same unit
                    float retVolume = Markups.Sum((m) =>
                    {
                        string measure;
                        float total;
                        if (m.IsGroupedParent)
                        {
                            MarkupData.GetGroupMeasureVolume(m, m.GroupNesting, out measure, out total, out totalPrecisionVolume);
                        }
                        else
                        {
                            MarkupData.GetMeasureVolume(m, out measure, out total, out totalPrecisionVolume);
                        }
                        return total;
                    });
                    precision = totalPrecisionVolume;
                    return Measure.Round(retVolume, precision);
                case "Count":
                    int totalPrecisionCount = 0;
                    // The legend item's key ensures that all markups have the same unit
                    float retCount = Markups.Sum((m) =>
                    {
                        string measure;
                        float total;
                        // Count has no grouped-parent branch; every markup goes through
                        // GetMeasureCount alone.
                        MarkupData.GetMeasureCount(m, out measure, out total, out totalPrecisionCount);
                        return total;
                    });
                    precision = totalPrecisionCount;
                    return Measure.Round(retCount, precision);
                case "Wall Area":
                    int totalPrecisionWallArea = 0;
                    // The legend item's key ensures that all markups have the same unit
                    float retWallArea = Markups.Sum((m) =>
                    {
                        string measure;
                        float total;
                        if (m.IsGroupedParent)
                        {
                            MarkupData.GetGroupMeasureWallArea(m, m.GroupNesting, out measure, out total, out totalPrecisionWallArea);
                        }
                        else
                        {
                            MarkupData.GetMeasureWallArea(m, out measure, out total, out totalPrecisionWallArea);
                        }
                        return total;
                    });
                    precision = totalPrecisionWallArea;
                    return Measure.Round(retWallArea, precision);
                default:
                    // Any other key names a custom column, which must exist in BSIColumns, be
                    // numeric and have Totals on; otherwise the total is 0 with precision 0.
                    var catalog = _legend.Document.DocCatalog;
                    BSIColumns cols = catalog.BSIColumns;
                    if (cols == null)
                    {
                        return 0M;
                    }
                    NORLANIAColumnItem column = cols.FirstOrDefault((col) => col.SerializationKey == dataKey);
                    if (column == null)
                    {
                        return 0M;
                    }

                    NORLANIAColumnItemNumeric numeric = column as NORLANIAColumnItemNumeric;
                    if (numeric == null || !numeric.Totals)
                    {
                        return 0M;
                    }

                    // Union adds the children of markups that TreatAsGroup and drops duplicates,
                    // so a child also held directly in Markups is summed once.
                    decimal ret2 = Markups.Union(Markups.SelectMany(m =>
                    {
                        return m.TreatAsGroup ? m.GetGroupChildren() : Enumerable.Empty<AnnotationMarkup>();
                    })).Sum((m) =>
                    {
                        // DisplayOrder indexes each markup's NORLANIAColumnData; a null list, a
                        // list too short or an entry that fails to parse adds 0. Values 2.5 and 3
                        // at that index give 5.5.
                        int idx = numeric.DisplayOrder;
                        var data = m.NORLANIAColumnData;
                        decimal value;
                        if (data != null && idx < data.Count && NORLANIAColumnItemNumeric.TryParse(data[idx], out value))
                        {
                            return value;
                        }
                        return 0M;
                    });

                    // The sum is not rounded here, and FormatTotal's column branch formats it
                    // through EncodeNumberForDisplay without this precision.
                    precision = numeric.Precision;

                    return ret2;
            }
        }

        /// <summary>
        /// Takes the same data key given to GetTotal so both choose the matching branch.
        /// </summary>
        private string FormatTotal(string dataKey, decimal total, int precision)
        {
            switch (dataKey)
            {
                case "Measurement":
                case "QuantityColumn":
                case "Length":
                case "Volume":
                case "Area":
                case "Count":
                case "Wall Area":
                    // Only positive totals are shown, so an item with no markups renders as an
                    // empty string. With precision 2, 1234.5 becomes 1,234.50 under a culture that
                    // groups with commas.
                    if(total > 0)
                    {
                        return total.ToString("N" + precision);
                    }
                    return "";
                default:
                    // Repeats GetTotal's column lookup, so a key that totalled 0 for lack of a
                    // numeric totals column shows as empty.
                    var catalog = _legend.Document.DocCatalog;
                    BSIColumns cols = catalog.BSIColumns;
                    if (cols == null)
                    {
                        return "";
                    }
                    NORLANIAColumnItem column = cols.FirstOrDefault((col) => col.SerializationKey == dataKey);
                    if (column == null)
                    {
                        return "";
                    }
                    NORLANIAColumnItemNumeric numeric = column as NORLANIAColumnItemNumeric;
                    if (numeric == null || !numeric.Totals)
                    {
                        return "";
                    }
                    return numeric.EncodeNumberForDisplay(total);
            }
        }
        public decimal GetTotal(string dataKey)
        {
            int precision;
            return GetTotal(dataKey, out precision);
        }
        public string GetTotalString(string dataKey)
        {
            int precision;
            decimal total = GetTotal(dataKey, out precision);
            return FormatTotal(dataKey, total, precision);
        }
        #endregion Totals

        /// <summary>
        /// Returns true if any candidate matches, even when every match was already held. The
        /// filter is deferred, so keys are computed once for Any and again for the loop.
        /// </summary>
        public bool LoadMarkups(IEnumerable<AnnotationMarkup> annotationMarkups)
        {
            // A fresh LegendKey is built per markup against this legend, so matching rests on
            // LegendKey's Equals.
            var itemMarkups = annotationMarkups.Where((m) => new LegendKey(_legend, m).Equals(_key));
            if (itemMarkups.Any())
            {
                foreach (var markup in itemMarkups)
                {
                    AddMarkup(markup);
                }
                return true;
            }
            return false;
        }

        public void AddMarkup(AnnotationMarkup markup)
        {
            // We CAN process the item (but maybe not here) - don't update it if it's already in the list we are responsible for
            if (Markups.Contains(markup))
            {
                // Returning here also skips RegisterMarkup, which would otherwise run again even
                // though HashSet.Add ignores the duplicate.
                return;
            }

            Markups.Add(markup);
            _legend.RegisterMarkup(markup, _key);
        }

        public override string ToString()
        {
            // Uses the QuantityColumn total, so a zero total leaves the text after Total: empty.
            return "Markups: " + Markups.Count + " Total:" + GetTotalString("QuantityColumn");
        }
    }
}
