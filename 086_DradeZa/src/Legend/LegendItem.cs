using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Measurement;

namespace DradeZa.Legend
{
    /// <summary>
    /// Markups associated to a <see cref="MarkupLegend"/>, grouped by the
    /// <see cref="MarkupLegend"/> defined <see cref="LegendKey"/>.
    /// </summary>
    public class LegendItem
    {
        private readonly LegendKey _key;
        private readonly MarkupLegend _legend;

        /// <summary>
        /// Markups this legend item represents.
        /// </summary>
        public readonly HashSet<AnnotationMarkup> Markups = new HashSet<AnnotationMarkup>();

        /// <summary>
        /// Creates a new <see cref="LegendItem"/>.
        /// </summary>
        /// <param name="legend">The owning <see cref="MarkupLegend"/> of this item.</param>
        /// <param name="key">The Markups related to this legend.</param>
        public LegendItem(MarkupLegend legend, LegendKey key)
        {
            _legend = legend;
            _key = key;
        }

        /// <summary>
        /// Gets the legend.
        /// </summary>
        /// <value>The legend.</value>
        public MarkupLegend Legend => _legend;

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The key.</value>
        public LegendKey Key => _key;

        /// <summary>
        /// Calculates the current total into a value by summing this item's markups data.
        /// </summary>
        /// <param name="dataKey">The data key.</param>
        /// <param name="precision">The precision of the total.</param>
        private decimal GetTotal(string dataKey, out int precision)
        {
            // This stays 0 whenever the custom-column branch returns 0 early.
            precision = 0;
            switch (dataKey)
            {
                // Ideally these should all just be checking for the default system columns, but now the legend subsystem
                // can't be relied upon to handle them all since there are a bunch of additional issues for those
                // specific data fields. Those issues are currently unaddressed (3/12/2019)
                case "Measurement":
                case "QuantityColumn":
                {
                    // The closure overwrites this for each markup, so the last markup's precision
                    // wins. With no markups it stays 0.
                    int totalPrecision = 0;
                    float total = Markups.Sum(m =>
                    {
                        float value;
                        // A grouped parent reports the measure of its group at its nesting level
                        // instead of its own.
                        if (m.IsGroupedParent)
                            MarkupData.GetGroupMeasure(m, m.GroupNesting, out _, out value, out totalPrecision);
                        else
                            MarkupData.GetMeasure(m, out _, out value, out totalPrecision);
                        // All markups share the same data column, so any markup's precision applies.
                        return value;
                    });
                    precision = totalPrecision;
                    // The float sum is rounded to the reported precision before it is returned as
                    // a decimal.
                    return Measure.Round(total, precision);
                }
                case "Length":
                {
                    int totalPrecision = 0;
                    float total = Markups.Sum(m =>
                    {
                        float value;
                        if (m.IsGroupedParent)
                            MarkupData.GetGroupMeasureLength(m, m.GroupNesting, out _, out value, out totalPrecision);
                        else
                            MarkupData.GetMeasureLength(m, out _, out value, out totalPrecision);
                        // All markups share the same data column, so any markup's precision applies.
                        return value;
                    });
                    precision = totalPrecision;
                    return Measure.Round(total, precision);
                }
                case "Area":
                {
                    int totalPrecision = 0;
                    float total = Markups.Sum(m =>
                    {
                        float value;
                        if (m.IsGroupedParent)
                            MarkupData.GetGroupMeasureArea(m, m.GroupNesting, out _, out value, out totalPrecision);
                        else
                            MarkupData.GetMeasureArea(m, out _, out value, out totalPrecision);
                        // All markups share the same data column, so any markup's precision applies.
                        return value;
                    });
                    precision = totalPrecision;
                    return Measure.Round(total, precision);
                }
                case "Volume":
                {
                    int totalPrecision = 0;
                    float total = Markups.Sum(m =>
                    {
                        float value;
                        if (m.IsGroupedParent)
                            MarkupData.GetGroupMeasureVolume(m, m.GroupNesting, out _, out value, out totalPrecision);
                        else
                            MarkupData.GetMeasureVolume(m, out _, out value, out totalPrecision);
                        // All markups share the same data column, so any markup's precision applies.
                        return value;
                    });
                    precision = totalPrecision;
                    return Measure.Round(total, precision);
                }
                case "Count":
                {
                    int totalPrecision = 0;
                    float total = Markups.Sum(m =>
                    {
                        // Count takes no grouped-parent branch. Every markup reports its own
                        // count.
                        MarkupData.GetMeasureCount(m, out _, out var value, out totalPrecision);
                        // All markups share the same data column, so any markup's precision applies.
                        return value;
                    });
                    precision = totalPrecision;
                    return Measure.Round(total, precision);
                }
                case "Wall Area":
                {
                    int totalPrecision = 0;
                    float total = Markups.Sum(m =>
                    {
                        float value;
                        if (m.IsGroupedParent)
                            MarkupData.GetGroupMeasureWallArea(m, m.GroupNesting, out _, out value, out totalPrecision);
                        else
                            MarkupData.GetMeasureWallArea(m, out _, out value, out totalPrecision);
                        // All markups share the same data column, so any markup's precision applies.
                        return value;
                    });
                    precision = totalPrecision;
                    return Measure.Round(total, precision);
                }
                default:
                {
                    // This branch handles custom columns found by SerializationKey. It yields 0
                    // when there are no columns, no match, a non-numeric column, or a column with
                    // totals turned off.
                    var columns = _legend.Document.DocCatalog.BSIColumns;
                    if (columns == null)
                        return 0;

                    var col = columns.FirstOrDefault(c => c.SerializationKey == dataKey);
                    if (col == null)
                        return 0;

                    var numeric = col as BSIColumnItemNumeric;
                    if (numeric == null || !numeric.Totals)
                        return 0;

                    // Children of group markups are added to the set. Union removes duplicates, so
                    // a child that is also in Markups is counted once.
                    var allMarkups = this.Markups.Union(this.Markups.SelectMany(m =>
                    {
                        if (!m.TreatAsGroup)
                        {
                            return new List<AnnotationMarkup>();
                        }
                        var children = m.GetGroupChildren();
                        return children;
                    }));

                    decimal total = allMarkups.Sum(m =>
                    {
                        decimal val;
                        // DisplayOrder is used as the index into each markup's column data.
                        // Missing or unparseable values count as zero.
                        var i = numeric.DisplayOrder;
                        if (m.BSIColumnData != null && i < m.BSIColumnData.Count &&
                            BSIColumnItemNumeric.TryParse(m.BSIColumnData[i], out val))
                        {
                            return val;
                        }
                        return 0m;
                    });

                    // Custom totals are not rounded here. The precision only reaches the
                    // formatter.
                    precision = numeric.Precision;
                    return total;
                }
            }
        }

        /// <summary>
        /// Formats the total.
        /// </summary>
        /// <param name="dataKey">The data key.</param>
        /// <param name="total">The total.</param>
        /// <param name="precision">The precision.</param>
        private string FormatTotal(string dataKey, decimal total, int precision)
        {
            switch (dataKey)
            {
                // Ideally these should all just be checking for the default system columns, but now the legend subsystem
                // can't be relied upon to handle them all since there are a bunch of additional issues for those
                // specific data fields. Those issues are currently unaddressed (3/12/2019)
                case "Measurement":
                case "QuantityColumn":
                case "Length":
                case "Volume":
                case "Area":
                case "Count":
                case "Wall Area":
                {
                    // Zero or negative totals show as empty. With precision 2 in en-US culture,
                    // 1234.5 becomes "1,234.50".
                    return (total <= 0) ? string.Empty : total.ToString("N" + precision.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                }
                default:
                {
                    var columns = _legend.Document.DocCatalog.BSIColumns;
                    if (columns == null)
                        return string.Empty;

                    var col = columns.FirstOrDefault(c => c.SerializationKey == dataKey);
                    if (col == null)
                        return string.Empty;

                    var numeric = col as BSIColumnItemNumeric;
                    if (numeric == null || !numeric.Totals)
                        return string.Empty;

                    // The column applies its own display format, and the precision passed in is
                    // not used.
                    return numeric.EncodeNumberForDisplay(total);
                }
            }
        }

        /// <summary>
        /// Gets the total.
        /// </summary>
        /// <param name="dataKey">The data key.</param>
        public decimal GetTotal(string dataKey)
        {
            return GetTotal(dataKey, out _);
        }

        /// <summary>
        /// Gets the total string.
        /// </summary>
        /// <param name="dataKey">The data key.</param>
        public string GetTotalString(string dataKey)
        {
            var total = GetTotal(dataKey, out var precision);
            return FormatTotal(dataKey, total, precision);
        }

        /// <summary>
        /// Load markups onto this LegendItem if its key is equal.
        /// </summary>
        /// <param name="annotationMarkups">The markups to check.</param>
        /// <returns>True if any markup matched this item's key.</returns>
        public bool LoadMarkups(IEnumerable<AnnotationMarkup> annotationMarkups)
        {
            // The query is deferred, so Any and the loop below each build the keys again.
            var matchingMarkups = annotationMarkups.Where(m => new LegendKey(_legend, m).Equals(_key));

            if (matchingMarkups.Any())
            {
                foreach (var mu in matchingMarkups)
                {
                    AddMarkup(mu);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds the markup.
        /// </summary>
        /// <param name="markup">The markup.</param>
        public void AddMarkup(AnnotationMarkup markup)
        {
            // Duplicates are skipped so that RegisterMarkup runs once per markup.
            if (Markups.Contains(markup))
            {
                return;
            }
            Markups.Add(markup);
            _legend.RegisterMarkup(markup, _key);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The QuantityColumn total is recomputed every time this is called.
            return $"Markups: {Markups.Count} Total:{GetTotalString("QuantityColumn")}";
        }
    }
}
