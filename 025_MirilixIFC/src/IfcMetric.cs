/*
 * Parses IfcMetric constraints and the value select they carry from tokens, then resolves index
 * placeholders into parsed objects. IfcMetric reads its inherited attributes through the base,
 * then Benchmark, ValueSource and DataValue in that order from one shared position.
 * IfcMetricValueSelect keeps six nullable slots, one per alternative type: parsing fills one,
 * SetValue fills each slot whose type matches, and GetValue returns the first non-null slot in a
 * fixed order. Resolution swaps placeholders for dictionary entries, so it needs the dictionary to
 * hold every referenced index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcMetric : IfcConstraint
    {
        public IfcBenchmarkEnum Benchmark { get; set; }

        public IfcLabel ValueSource { get; set; }

        /// <summary>
        /// May hold a placeholder carrying only a reference index until ResolveReferences replaces
        /// it.
        /// </summary>
        public IfcMetricValueSelect DataValue { get; set; }

        //Benchmark: IfcBenchmarkEnum (OPT)
        //ValueSource: IfcLabel (OPT)
        //DataValue: IfcMetricValueSelect (OPT)

        public IfcMetric(int index = -1)
            : base(index)
        {
        }

        public IfcMetric(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The three attributes are read in file order from the same position, so reordering
            // these lines would hand each token to the wrong property.
            Benchmark = IfcBenchmarkEnum.GenerateIfcBenchmarkEnumFromEntityTokenList(entityTokens, ref position) as IfcBenchmarkEnum;
            ValueSource = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
            DataValue = IfcMetricValueSelect.GenerateIfcMetricValueSelectFromEntityTokenList(entityTokens, ref position) as IfcMetricValueSelect;
        }
        /// <summary>
        /// Uses the same three forms as the other entity generators: a type-name token followed by
        /// a token list, a reference token that becomes a placeholder, or a bare token list. The
        /// children are parsed with a local counter, so position advances by a single token for the
        /// whole list.
        /// </summary>
        public static IFCBasicObject GenerateIfcMetricFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            if (sType == "IFCMETRIC")
            {
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    ++position;
                    return new IfcMetric(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcMetric ifcMetric = new IfcMetric(index);
            ++position;
            int j = 0;
            ifcMetric.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
            return ifcMetric;
        }
        #region IIFCObject Members

        /// <summary>
        /// Resolves the three attributes independently by the same rule. A placeholder whose index
        /// is absent becomes null. A select-type placeholder is rebuilt with that index and
        /// resolved in turn. Any other placeholder is replaced by the dictionary entry cast to the
        /// property type. For example, a select-type DataValue pointing at index 42 becomes new
        /// IfcMetricValueSelect(42), whose own resolution fills the slot matching entry 42.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // All three blocks reuse this variable, and each block assigns it before any lookup,
            // so the initial 0 is never looked up.
            int index = 0;
            if (this.Benchmark != null && this.Benchmark.IsReference())
            {
                index = this.Benchmark.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (this.Benchmark.IsSelectType())
                    {
                        this.Benchmark = new IfcBenchmarkEnum(index);
                        this.Benchmark.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        this.Benchmark = objectDictionary[index] as IfcBenchmarkEnum;
                    }
                }
                else
                {
                    this.Benchmark = null;
                }
            }

            if (this.ValueSource != null && this.ValueSource.IsReference())
            {
                index = this.ValueSource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (this.ValueSource.IsSelectType())
                    {
                        this.ValueSource = new IfcLabel(index);
                        this.ValueSource.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        this.ValueSource = objectDictionary[index] as IfcLabel;
                    }
                }
                else
                {
                    this.ValueSource = null;
                }
            }

            if (this.DataValue != null && this.DataValue.IsReference())
            {
                index = this.DataValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (this.DataValue.IsSelectType())
                    {
                        this.DataValue = new IfcMetricValueSelect(index);
                        this.DataValue.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        this.DataValue = objectDictionary[index] as IfcMetricValueSelect;
                    }
                }
                else
                {
                    this.DataValue = null;
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Holds one alternative of a value select in separate typed slots rather than a single field;
    /// the slot that is non-null tells which type was parsed or assigned.
    /// </summary>
    public class IfcMetricValueSelect : IFCSelectType
    {
        //IfcDateTimeSelect
        //IfcMeasureWithUnit
        //IfcTable
        //IfcText
        //IfcTimeSeries
        //IfcCostValue

        protected IfcDateTimeSelect m_oIfcDateTimeSelect;
        /// <summary>
        /// Each slot stays null unless parsing, SetValue or ResolveReferences assigns it; Reset
        /// clears all of them.
        /// </summary>
        protected IfcMeasureWithUnit m_oIfcMeasureWithUnit;
        protected IfcTable m_oIfcTable;
        protected IfcText m_oIfcText;
        protected IfcTimeSeries m_oIfcTimeSeries;
        protected IfcCostValue m_oIfcCostValue;

        public IfcMetricValueSelect(int index = -1)
            : base(index)
        {
            Reset();
        }

        public IfcMetricValueSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        public IfcMetricValueSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }

        /// <summary>
        /// Tries the alternatives in a fixed order: a reference token first, then the
        /// IfcDateTimeSelect generator, which is asked before any type-name check, then the five
        /// named types by exact token text. Returns null when nothing matches.
        /// </summary>
        public static IFCBasicObject GenerateIfcMetricValueSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcMetricValueSelect ifcMetricValueSelect = new IfcMetricValueSelect(index);

            // Upper-casing lets the comparisons below match the type names whatever the letter
            // case in the token text.
            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
            if (iRefIndex >= 0)
            {
                ++position;
                return new IfcMetricValueSelect(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
            }

            //IfcDateTimeSelect
            ifcMetricValueSelect.m_oIfcDateTimeSelect = IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position, index) as IfcDateTimeSelect;
            // A non-null result means the date-time generator recognized the token, so no other
            // alternative is tried.
            if (ifcMetricValueSelect.m_oIfcDateTimeSelect != null)
            {
                return ifcMetricValueSelect;
            }

            // The whole upper-cased token text is compared, not the type returned by GetType, so a
            // branch is taken only when the token is exactly a type name such as IFCTABLE.
            if (sEntityTokenBuffer == "IFCMEASUREWITHUNIT")
            {
                //IfcMeasureWithUnit
                ifcMetricValueSelect.m_oIfcMeasureWithUnit = IfcMeasureWithUnit.GenerateIfcMeasureWithUnitFromEntityTokenList(entityTokens, ref position, index) as IfcMeasureWithUnit;
            }
            else if (sEntityTokenBuffer == "IFCTABLE")
            {
                //IfcTable
                ifcMetricValueSelect.m_oIfcTable = IfcTable.GenerateIfcTableFromEntityTokenList(entityTokens, ref position, index) as IfcTable;
            }
            else if (sEntityTokenBuffer == "IFCTEXT")
            {
                //IfcText
                ifcMetricValueSelect.m_oIfcText = IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, index) as IfcText;
            }
            else if (sEntityTokenBuffer == "IFCTIMESERIES")
            {
                //IfcTimeSeries
                ifcMetricValueSelect.m_oIfcTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position, index) as IfcTimeSeries;
            }
            else if (sEntityTokenBuffer == "IFCCOSTVALUE")
            {
                //IfcCostValue
                ifcMetricValueSelect.m_oIfcCostValue = IfcCostValue.GenerateIfcCostValueFromEntityTokenList(entityTokens, ref position, index) as IfcCostValue;
            }
            else
            {
                // No alternative matched, so the partly built select is dropped and the caller's
                // attribute stays null.
                return null;
            }

            return ifcMetricValueSelect;
        }
        #region IIFCObject Members

        /// <summary>
        /// Works from the select's own index m_iIndex and returns early when that index is absent.
        /// A slot holding a placeholder is swapped for the entry at its reference index when one
        /// exists. An empty slot takes the entry at the select's own index, cast to the slot's
        /// type. Each non-matching cast yields null, so a select built as new
        /// IfcMetricValueSelect(7) ends with only the slots whose type matches entry 7.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int index = 0;
            index = m_iIndex;
            if (!objectDictionary.ContainsKey(index))
            {
                return;
            }

            if (m_oIfcDateTimeSelect != null && m_oIfcDateTimeSelect.IsReference())
            {
                IFCBasicObject resolved;
                // A placeholder whose index is missing stays as it is rather than becoming null,
                // while a found entry of another type turns the slot into null.
                if (objectDictionary.TryGetValue(m_oIfcDateTimeSelect.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDateTimeSelect = resolved as IfcDateTimeSelect;
            }
            else if (m_oIfcDateTimeSelect == null)
            {
                m_oIfcDateTimeSelect = objectDictionary[index] as IfcDateTimeSelect;
            }

            if (m_oIfcMeasureWithUnit != null && m_oIfcMeasureWithUnit.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMeasureWithUnit.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMeasureWithUnit = resolved as IfcMeasureWithUnit;
            }
            else if (m_oIfcMeasureWithUnit == null)
            {
                m_oIfcMeasureWithUnit = objectDictionary[index] as IfcMeasureWithUnit;
            }

            if (m_oIfcTable != null && m_oIfcTable.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcTable.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTable = resolved as IfcTable;
            }
            else if (m_oIfcTable == null)
            {
                m_oIfcTable = objectDictionary[index] as IfcTable;
            }

            if (m_oIfcText != null && m_oIfcText.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcText.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcText = resolved as IfcText;
            }
            else if (m_oIfcText == null)
            {
                m_oIfcText = objectDictionary[index] as IfcText;
            }

            if (m_oIfcTimeSeries != null && m_oIfcTimeSeries.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcTimeSeries.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTimeSeries = resolved as IfcTimeSeries;
            }
            else if (m_oIfcTimeSeries == null)
            {
                m_oIfcTimeSeries = objectDictionary[index] as IfcTimeSeries;
            }

            if (m_oIfcCostValue != null && m_oIfcCostValue.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCostValue.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCostValue = resolved as IfcCostValue;
            }
            else if (m_oIfcCostValue == null)
            {
                m_oIfcCostValue = objectDictionary[index] as IfcCostValue;
            }
        }
        #endregion
        /// <summary>
        /// Tests every slot type independently, so an object matching several types fills each of
        /// them, and null or an unrelated type changes nothing. Other slots are not cleared; the
        /// object constructor calls Reset first, so only the new value is present there.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj as IfcDateTimeSelect != null)
            {
                m_oIfcDateTimeSelect = obj as IfcDateTimeSelect;
            }
            if (obj as IfcMeasureWithUnit != null)
            {
                m_oIfcMeasureWithUnit = obj as IfcMeasureWithUnit;
            }
            if (obj as IfcTable != null)
            {
                m_oIfcTable = obj as IfcTable;
            }
            if (obj as IfcText != null)
            {
                m_oIfcText = obj as IfcText;
            }
            if (obj as IfcTimeSeries != null)
            {
                m_oIfcTimeSeries = obj as IfcTimeSeries;
            }
            if (obj as IfcCostValue != null)
            {
                m_oIfcCostValue = obj as IfcCostValue;
            }
        }

        /// <summary>
        /// Returns the first non-null slot in declaration order. If several are set, a date-time
        /// value wins over a measure with unit, and so on down to the cost value; returns null when
        /// all slots are empty.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcDateTimeSelect != null)
            {
                return m_oIfcDateTimeSelect;
            }
            if (m_oIfcMeasureWithUnit != null)
            {
                return m_oIfcMeasureWithUnit;
            }
            if (m_oIfcTable != null)
            {
                return m_oIfcTable;
            }
            if (m_oIfcText != null)
            {
                return m_oIfcText;
            }
            if (m_oIfcTimeSeries != null)
            {
                return m_oIfcTimeSeries;
            }
            if (m_oIfcCostValue != null)
            {
                return m_oIfcCostValue;
            }

            return null;
        }

        /// <summary>
        /// Clears all six slots; every constructor calls it, so a new select starts with no
        /// alternative.
        /// </summary>
        protected void Reset()
        {
            m_oIfcDateTimeSelect = null;
            m_oIfcMeasureWithUnit = null;
            m_oIfcTable = null;
            m_oIfcText = null;
            m_oIfcTimeSeries = null;
            m_oIfcCostValue = null;
        }
    }
}
