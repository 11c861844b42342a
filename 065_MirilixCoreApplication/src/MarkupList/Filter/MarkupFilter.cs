/*
 * Represents and stores markup-list filters. A MarkupFilter is a list of and-conditions, each
 * holding or-conditions that pair a test with a value; Filter flags an object that misses any
 * and-condition. MarkupFilterSet is a named list of per-column FilterSetColumnConfig entries that
 * it writes to and reads from XML. FilterSetColumnConfig handles each condition, storing the value
 * as text plus a FilterValueType number so the text can be parsed back into its original type.
 * Measurement and slope values go through two small private classes serialized as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.Annotations.Measurements;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.OptionalContent;
using Mirilix.Types.Core.Measurements;
using Newtonsoft.Json;

namespace Mirilix.Core.Application.MarkupList.Filter
{
    /// <summary>
    /// AndConditions exposes this live list, so adding to it changes the filter.
    /// </summary>
    public class MarkupFilter : IEquatable<MarkupFilter>, ICloneable
    {
        private List<FilterAndCondition> m_oAndConditions;

        /// <summary>
        /// Builds a filter with one and-condition: an Equals test against pValue.
        /// </summary>
        public MarkupFilter(object pValue)
        {
            m_oAndConditions = new List<FilterAndCondition>();
            FilterAndCondition oCondition = new FilterAndCondition(MarkupFilterTestEnum.Equals, pValue);
            m_oAndConditions.Add(oCondition);
        }

        public MarkupFilter()
        {
            m_oAndConditions = new List<FilterAndCondition>();
        }

        public List<FilterAndCondition> AndConditions
        {
            get { return m_oAndConditions; }
        }

        public void AddCondition(FilterAndCondition pAndCondition)
        {
            m_oAndConditions.Add(pAndCondition);
        }

        /// <summary>
        /// Returns true when pObject misses at least one and-condition and false when it matches
        /// them all; a filter with no conditions returns false for every object.
        /// </summary>
        public bool Filter(object pObject)
        {
            if (m_oAndConditions.Count == 0)
                return false;

            foreach (FilterAndCondition oCondition in m_oAndConditions)
            {
                if (!oCondition.MatchCondition(pObject))
                    return true;
            }

            return false;
        }

        public bool Equals(MarkupFilter other)
        {
            if (other == null)
                return false;

            // Quick reject; the sorted hash comparison below needs equal counts anyway.
            if (AndConditions.Count != other.AndConditions.Count)
                return false;

            // Equality compares the sorted condition hashes, so the order of the conditions never
            // matters and duplicated conditions are counted.
            return AndConditions.Select(c => c.GetHashCode()).OrderBy(h => h)
                .SequenceEqual(other.AndConditions.Select(c => c.GetHashCode()).OrderBy(h => h));
        }

        /// <summary>
        /// XOR keeps the hash independent of condition order, which matches Equals; equal
        /// conditions cancel (h ^ h = 0), so a filter holding a pair of identical conditions hashes
        /// like an empty one.
        /// </summary>
        public override int GetHashCode()
        {
            int i = 0;
            foreach (FilterAndCondition oCondition in m_oAndConditions)
            {
                i ^= oCondition.GetHashCode();
            }
            return i;
        }

        /// <summary>
        /// Derived from the conditions, so it is kept out of the JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsBasic
        {
            // Basic means exactly one and-condition that reports itself basic; GetBasicOrStrings
            // depends on this.
            get { return m_oAndConditions.Count == 1 && m_oAndConditions[0].IsBasic; }
        }

        [JsonIgnore]
        public bool IsBasicDateRange
        {
            // Same single-and-condition rule as IsBasic, using that condition's own
            // IsBasicDateRange.
            get { return m_oAndConditions.Count == 1 && m_oAndConditions[0].IsBasicDateRange; }
        }

        [JsonIgnore]
        public bool IsEmpty
        {
            get
            {
                // A filter counts as empty when it has no conditions or when every and-condition
                // is itself empty.
                if (m_oAndConditions.Count == 0)
                {
                    return true;
                }

                bool bEmpty = true;
                foreach (var oAndCondition in m_oAndConditions)
                {
                    bEmpty = bEmpty && oAndCondition.IsEmpty;
                }

                return bEmpty;
            }
        }

        /// <summary>
        /// For a basic filter, returns one string per or-condition value, with a null value shown
        /// as an empty string; any other filter gets the single localized custom label.
        /// </summary>
        public string[] GetBasicOrStrings()
        {
            if (IsBasic)
            {
                List<string> strs = new List<string>();
                foreach (FilterCondition oCondition in m_oAndConditions[0].OrConditions)
                {
                    strs.Add(oCondition.Value?.ToString() ?? string.Empty);
                }
                return strs.ToArray();
            }
            return new string[] { CoreLoc.Translated.StrCustom };
        }

        /// <summary>
        /// Rebuilds the and/or structure from new FilterAndCondition and FilterCondition objects
        /// made from each condition's Test and Value.
        /// </summary>
        public object Clone()
        {
            MarkupFilter clone = new MarkupFilter();
            foreach (FilterAndCondition andCondition in m_oAndConditions)
            {
                FilterAndCondition newAndCondition = new FilterAndCondition();
                foreach (FilterCondition condition in andCondition.OrConditions)
                {
                    FilterCondition newCondition = new FilterCondition(condition.Test, condition.Value);
                    newAndCondition.AddCondition(newCondition);
                }
                clone.AddCondition(newAndCondition);
            }

            return clone;
        }
    }

    /// <summary>
    /// Contains all the needed to filter out markups from the list view. 
    /// </summary>
    public class MarkupFilterSet : Mirilix.Core.Framework.DocumentView.IDocumentContextData
    {
        /// <summary>
        /// The version SaveToXml writes; LoadFromXML rejects any set whose stored version is
        /// higher.
        /// </summary>
        const float CURRENT_VERSION = 1.0f;

        public string Name { get; set; }
        /// <summary>
        /// Set to CURRENT_VERSION by the named constructor or read from the XML; the parameterless
        /// constructor leaves it at 0.
        /// </summary>
        public float Version { get; set; }
        public List<FilterSetColumnConfig> ColumnFilters { get; set; }
        
        /// <summary>
        /// Extra column state that Clone copies but SaveToXml doesn't write.
        /// </summary>
        public List<FilterSetColumnConfig> UnsavedState { get; set; }

        public MarkupFilterSet()
        {
            ColumnFilters = new List<FilterSetColumnConfig>();
        }

        public MarkupFilterSet(string pName) : this()
        {
            Name = pName;
            Version = CURRENT_VERSION;
        }
        public void SaveToXml(System.Xml.XmlWriter pXmlWriter)
        {
            pXmlWriter.WriteStartElement("FilterSet");
            pXmlWriter.WriteAttributeString("Name", Name);
            // Always writes CURRENT_VERSION rather than the Version property; LoadFromXML parses
            // with the same NFI format, so the number reads back unchanged.
            pXmlWriter.WriteAttributeString("Version", CURRENT_VERSION.ToString(DradeZa.Util.PDFUtil.NFI));
            foreach (FilterSetColumnConfig colFilter in ColumnFilters)
            {
                // The caller opens and closes each ColFilter element;
                // FilterSetColumnConfig.SaveToXML writes only its contents.
                pXmlWriter.WriteStartElement("ColFilter");
                colFilter.SaveToXML(pXmlWriter);
                pXmlWriter.WriteEndElement();
            }
            pXmlWriter.WriteEndElement();
        }

        public bool LoadFromXML(System.Xml.Linq.XElement pXel)
        {
            if (pXel != null)
            {
                var oNameAttr = pXel.Attribute("Name");
                // Expects a Name attribute; without one, oNameAttr is null and reading Value
                // throws.
                Name = oNameAttr.Value;
                var oVersionAttr = pXel.Attribute("Version");
                // A missing or empty Version keeps the current value, which is 0 for a set made by
                // the parameterless constructor, so it passes the check below.
                if (!string.IsNullOrEmpty(oVersionAttr?.Value))
                {
                    Version = float.Parse(oVersionAttr.Value, DradeZa.Util.PDFUtil.NFI);
                }

                // A stored 1.1, for example, exceeds 1.0, so the set is reported and rejected
                // before any column is read.
                if (Version > CURRENT_VERSION)
                {
                    DradeZa.Util.PDFUtil.Report.Msg("Filter set '" + Name + "' version is not compatible with this version of Revu");
                    return false;
                }

                // Columns are appended, so loading into a set that already has columns adds to
                // them.
                foreach (var oChildEl in pXel.Elements("ColFilter"))
                {
                    FilterSetColumnConfig oColFilter = new FilterSetColumnConfig();
                    oColFilter.LoadFromXML(oChildEl);
                    ColumnFilters.Add(oColFilter);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The new document context isn't used. The named constructor sets Version to
        /// CURRENT_VERSION instead of copying it; each column config and any UnsavedState entry is
        /// cloned, and a null UnsavedState stays null.
        /// </summary>
        public Mirilix.Core.Framework.DocumentView.IDocumentContextData Clone(Framework.DocumentView.IDocumentContextCore newDocumentContext)
        {
            MarkupFilterSet clone = new MarkupFilterSet(Name);
            foreach (var colFilter in ColumnFilters)
            {
                clone.ColumnFilters.Add((FilterSetColumnConfig)colFilter.Clone());
            }

            if (UnsavedState != null)
            {
                clone.UnsavedState = new List<FilterSetColumnConfig>();
                foreach (var colFilter in UnsavedState)
                {
                    clone.UnsavedState.Add((FilterSetColumnConfig)colFilter.Clone());
                }
            }

            return clone;
        }

        /// <summary>
        /// Compares two lists of column configurations by key, label, type and filter
        /// </summary>
        public static bool DoColumnConfigsMatch(List<FilterSetColumnConfig> pConfigs1, List<FilterSetColumnConfig> pConfigs2)
        {
            // Two null lists match; a single null list doesn't.
            if (pConfigs1 == null)
            {
                return pConfigs2 == null;
            }
            if (pConfigs2 == null)
            {
                return false;
            }

            // Keyed by ColumnKey so list order doesn't matter: [A, B] and [B, A] with equal
            // entries match. ToDictionary throws on a duplicate or null key.
            Dictionary<string, FilterSetColumnConfig> configDict1 = pConfigs1.ToDictionary(c => c.ColumnKey);
            Dictionary<string, FilterSetColumnConfig> configDict2 = pConfigs2.ToDictionary(c => c.ColumnKey);

            if (configDict1.Count != configDict2.Count)
            {
                return false;
            }

            foreach (var eConfig in configDict1)
            {
                if (configDict2.TryGetValue(eConfig.Key, out FilterSetColumnConfig oConfig2))
                {
                    FilterSetColumnConfig oConfig1 = eConfig.Value;
                    if (oConfig1.ColumnLabel != oConfig2.ColumnLabel || oConfig1.BsiColumnType != oConfig2.BsiColumnType)
                    {
                        // Check if column header or type has changed.
                        return false;
                    }

                    // Compared with MarkupFilter.Equals, which ignores condition order.
                    if (oConfig1.Filter.Equals(oConfig2.Filter))
                    {
                        continue;
                    }

                    return false;
                }

                // Reached when a key from the first list is absent from the second.
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// One column's share of a filter set: the column key and label, an optional column type, and
    /// the column's filter.
    /// </summary>
    public class FilterSetColumnConfig : ICloneable
    {
        public string ColumnKey { get; set; }
        public string ColumnLabel { get; set; }

        public BSIColumnItem.BSIColumnItemType? BsiColumnType { get; set; }
        public MarkupFilter Filter { get; set; }

        public FilterSetColumnConfig()
        {
            // Starts with an empty filter so that Clone and LoadFromXML can add conditions
            // straight away.
            Filter = new MarkupFilter();
        }

        public FilterSetColumnConfig(string pColKey, string pColLabel, MarkupFilter pFilter) : this()
        {
            ColumnKey = pColKey;
            ColumnLabel = pColLabel;
            Filter = pFilter;
        }

        /// <summary>
        /// Copies the filter's structure into the clone's own empty filter with new condition
        /// objects, as MarkupFilter.Clone does, so the two configs don't share a Filter.
        /// </summary>
        public object Clone()
        {
            FilterSetColumnConfig clone = new FilterSetColumnConfig();
            clone.ColumnKey = ColumnKey;
            clone.ColumnLabel = ColumnLabel;
            clone.BsiColumnType = BsiColumnType;
            foreach (FilterAndCondition andCondition in Filter.AndConditions)
            {
                FilterAndCondition newAndCondition = new FilterAndCondition();
                foreach (FilterCondition condition in andCondition.OrConditions)
                {
                    FilterCondition newCondition = new FilterCondition(condition.Test, condition.Value);
                    newAndCondition.AddCondition(newCondition);
                }
                clone.Filter.AndConditions.Add(newAndCondition);
            }

            return clone;
        }

        public void SaveToXML(System.Xml.XmlWriter pXmlWriter)
        {
            // Writes the inner parts of ColFilter, the ColFilter element should be written by the caller
            pXmlWriter.WriteAttributeString("ColumnKey", ColumnKey);
            pXmlWriter.WriteAttributeString("ColumnLabel", ColumnLabel);
            // BSIColumnType is written as its integer only when set, and it is read back only if
            // that integer is still a defined member.
            if (BsiColumnType != null)
            {
                pXmlWriter.WriteAttributeString("BSIColumnType", ((int)BsiColumnType).ToString());
            }

            // All attributes must come before this child element starts, because XmlWriter can't
            // add attributes once an element has content.
            pXmlWriter.WriteStartElement("AndConditions");
            foreach (FilterAndCondition andCondition in Filter.AndConditions)
            {
                pXmlWriter.WriteStartElement("AndCondition");
                foreach (FilterCondition condition in andCondition.OrConditions)
                {
                    pXmlWriter.WriteStartElement("FilterCondition");
                    // Test and Type are stored as enum integers, so those member numbers must stay
                    // stable.
                    pXmlWriter.WriteAttributeString("Test", ((int)condition.Test).ToString());
                    pXmlWriter.WriteAttributeString("Type", GetFilterTypeSerializationValue(condition.Value));
                    pXmlWriter.WriteAttributeString("Value", SerializeObjectValue(condition.Value));
                    pXmlWriter.WriteEndElement();
                }
                pXmlWriter.WriteEndElement();
            }
            pXmlWriter.WriteEndElement();
        }

        public void LoadFromXML(System.Xml.Linq.XElement pXel)
        {
            // Nothing is read unless ColumnKey is present; when it is, ColumnLabel must be present
            // too, or reading its Value throws.
            var nameAttr = pXel.Attribute("ColumnKey");
            if (nameAttr != null)
            {
                ColumnKey = nameAttr.Value;
                nameAttr = pXel.Attribute("ColumnLabel");
                ColumnLabel = nameAttr.Value;

                nameAttr = pXel.Attribute("BSIColumnType");
                if (nameAttr != null && int.TryParse(nameAttr.Value, out int iBSIColumnType) && Enum.IsDefined(typeof(BSIColumnItem.BSIColumnItemType), iBSIColumnType))
                {
                    BsiColumnType = (BSIColumnItem.BSIColumnItemType)iBSIColumnType;
                }

                var andConditionsEl = pXel.Element("AndConditions");
                if (andConditionsEl != null)
                {
                    foreach (var andConditionEl in andConditionsEl.Elements("AndCondition"))
                    {
                        FilterAndCondition oAndCondition = new FilterAndCondition();
                        foreach (var condEl in andConditionEl.Elements("FilterCondition"))
                        {
                            // Each part is read on its own: an unknown Type or a missing Value
                            // leaves value null but keeps the condition, while an unreadable or
                            // undefined Test drops the condition.
                            MarkupFilterTestEnum? testEnum = null;
                            FilterValueType? valueType = null;
                            object value = null;

                            nameAttr = condEl.Attribute("Test");
                            if (nameAttr != null && int.TryParse(nameAttr.Value, out int iTestEnum) && Enum.IsDefined(typeof(MarkupFilterTestEnum), iTestEnum))
                            {
                                testEnum = (MarkupFilterTestEnum)iTestEnum;
                            }

                            nameAttr = condEl.Attribute("Type");
                            if (nameAttr != null && int.TryParse(nameAttr.Value, out int iValueType) && Enum.IsDefined(typeof(FilterValueType), iValueType))
                            {
                                valueType = (FilterValueType)iValueType;
                            }

                            nameAttr = condEl.Attribute("Value");
                            if (nameAttr != null && valueType != null)
                            {
                                value = DeserializeObjectValue((FilterValueType)valueType, nameAttr.Value);
                            }

                            if (testEnum != null)
                            {
                                oAndCondition.AddCondition(new FilterCondition((MarkupFilterTestEnum)testEnum, value));
                            }
                        }

                        // The and-condition is added even if none of its or-conditions survived,
                        // and it goes onto the existing filter rather than replacing it.
                        Filter.AddCondition(oAndCondition);
                    }
                }
            }
        }

        //================================================================================================
        private enum FilterValueType
        {
            /// <summary>
            /// These numbers are written to XML. Only the first is explicit, so inserting or
            /// reordering members would change what the stored numbers mean; they run from
            /// StringFilter 0 to SlopeFilter 9.
            /// </summary>
            StringFilter = 0,
            BoolFilter,
            DateTimeFilter,
            ColorFilter,
            IntFilter,
            DecimalFilter,
            GroupFilter,
            DateRangeEnum,
            MeasurementFilter,
            SlopeFilter,
        }

        /// <summary>
        /// Checks run in this order and the first match wins; anything else, null included, counts
        /// as a string.
        /// </summary>
        private static FilterValueType GetFilterType(object pValue)
        {
            if (pValue is BBColor)
            {
                return FilterValueType.ColorFilter;
            }
            if (pValue is IOCGroup)
            {
                // Group values are stored with ToString; DeserializeObjectValue has no group case,
                // so they read back as that text.
                return FilterValueType.GroupFilter;
            }
            if (pValue is DateTime)
            {
                return FilterValueType.DateTimeFilter;
            }
            if (pValue is decimal)
            {
                return FilterValueType.DecimalFilter;
            }
            if (pValue is int)
            {
                return FilterValueType.IntFilter;
            }
            if (pValue is bool)
            {
                return FilterValueType.BoolFilter;
            }
            if (pValue is FilterCondition.DateRangeEnum)
            {
                return FilterValueType.DateRangeEnum;
            }
            if (pValue is DecimalValue)
            {
                return FilterValueType.MeasurementFilter;
            }
            if (pValue is SlopeValue)
            {
                return FilterValueType.SlopeFilter;
            }

            return FilterValueType.StringFilter;
        }

        private static string GetFilterTypeSerializationValue(object pValue)
        {
            return ((int)GetFilterType(pValue)).ToString();
        }

        /// <summary>
        /// A condition's value as the filter set stores it: the text, and in pValueType the number of its kind.
        /// </summary>
        public static string SerializeFilterValue(object pValue, out int pValueType)
        {
            pValueType = (int)GetFilterType(pValue);
            return SerializeObjectValue(pValue);
        }

        /// <summary>
        /// Reads back a value that SerializeFilterValue wrote; an unknown kind gives null.
        /// </summary>
        public static object DeserializeFilterValue(int pValueType, string pValue)
        {
            // Null text also gives null, before the type is checked.
            if (pValue == null || !Enum.IsDefined(typeof(FilterValueType), pValueType))
            {
                return null;
            }

            return DeserializeObjectValue((FilterValueType)pValueType, pValue);
        }

        private static string SerializeObjectValue(object pValue)
        {
            // Null becomes an empty string, and GetFilterType maps null to StringFilter, so it
            // reads back as empty text rather than null.
            if (pValue == null)
            {
                return string.Empty;
            }

            FilterValueType eValueType = GetFilterType(pValue);
            switch (eValueType)
            {
                case FilterValueType.MeasurementFilter:
                    if (pValue is DecimalValue pDecVal)
                    {
                        return JsonConvert.SerializeObject(MeasurementFilter.FromDecimalValue(pDecVal));
                    }

                    return string.Empty;
                case FilterValueType.SlopeFilter:
                    if (pValue is SlopeValue pSlopeValue)
                    {
                        return JsonConvert.SerializeObject(SlopeFilter.FromSlopeValue(pSlopeValue));
                    }

                    return string.Empty;
                default:
                    // ToString on DateTime, decimal and int follows the current culture, as do the
                    // Parse calls in DeserializeObjectValue, so reading a value back depends on
                    // the same culture.
                    return pValue.ToString();
            }
        }

        private static object DeserializeObjectValue(FilterValueType pType, string pValue)
        {
            // Any parse failure is caught and returns null instead of throwing.
            try
            {
                switch (pType)
                {
                    case FilterValueType.DecimalFilter:
                        return decimal.Parse(pValue);
                    case FilterValueType.IntFilter:
                        return int.Parse(pValue);
                    case FilterValueType.ColorFilter:
                        return BBColor.FromBBColorString(pValue);
                    case FilterValueType.DateTimeFilter:
                        return DateTime.Parse(pValue);
                    case FilterValueType.BoolFilter:
                        return bool.Parse(pValue);
                    case FilterValueType.DateRangeEnum:
                        // Parses the member name that ToString wrote.
                        return Enum.Parse(typeof(FilterCondition.DateRangeEnum), pValue);
                    case FilterValueType.MeasurementFilter:
                        // The JSON written by SerializeObjectValue is turned back into a
                        // DecimalValue or a SlopeValue.
                        return MeasurementFilter.ToDecimalValue(JsonConvert.DeserializeObject<MeasurementFilter>(pValue));
                    case FilterValueType.SlopeFilter:
                        return SlopeFilter.ToSlopeValue(JsonConvert.DeserializeObject<SlopeFilter>(pValue));
                    case FilterValueType.StringFilter:
                    default:
                        return pValue;
                }
            }
            catch
            {
                return null;
            }
        }

        //================================================================================================
        private class MeasurementFilter
        {
            /// <summary>
            /// JSON shape for a DecimalValue; the lower-case property names are the JSON keys, so
            /// renaming them changes the stored text.
            /// </summary>
            public float numericValue { get; set; }

            public int precision { get; set; }

            public string units { get; set; }

            public static MeasurementFilter FromDecimalValue(DecimalValue pDecValue)
            {
                // The unit is kept as its text, or null when there is no unit; GetUnit maps the
                // text back.
                return new MeasurementFilter()
                {
                    numericValue = pDecValue.NumericValue,
                    precision = pDecValue.DecimalPrecision,
                    units = pDecValue.Unit?.ToString()
                };
            }

            public static DecimalValue ToDecimalValue(MeasurementFilter pMeasureFilter)
            {
                MeasureUnit oUnit = GetUnit(pMeasureFilter.units);
                return new DecimalValue(pMeasureFilter.numericValue, oUnit, pMeasureFilter.precision);
            }

            public static MeasureUnit GetUnit(string pUnitStr)
            {
                // Searches the target, area and volume unit lists in that order and takes the
                // first match; if all three return null, the DecimalValue gets a null unit.
                return MeasureUnitHelper.FindMatchingUnit(pUnitStr, MeasureUnitHelper.TargetMeasureUnits) ??
                       MeasureUnitHelper.FindMatchingUnit(pUnitStr, MeasureUnitHelper.AreaMeasureUnits) ??
                       MeasureUnitHelper.FindMatchingUnit(pUnitStr, MeasureUnitHelper.VolumeMeasureUnits);
            }
        }

        /// <summary>
        /// JSON shape for a SlopeValue; the property names are the JSON keys.
        /// </summary>
        private class SlopeFilter
        {
            public float Slope { get; set; }
            public float PitchRun { get; set; }

            public Types.Core.Enums.SlopeTypeEnum SlopeType { get; set; }

            public static SlopeFilter FromSlopeValue(SlopeValue pSlopeValue)
            {
                return new SlopeFilter()
                {
                    Slope = pSlopeValue.Slope,
                    PitchRun = pSlopeValue.PitchRun,
                    SlopeType = pSlopeValue.SlopeType
                };
            }

            public static SlopeValue ToSlopeValue(SlopeFilter pSlopeFilter)
            {
                return new SlopeValue(pSlopeFilter.Slope, pSlopeFilter.PitchRun, pSlopeFilter.SlopeType);
            }
        }
    }
}
