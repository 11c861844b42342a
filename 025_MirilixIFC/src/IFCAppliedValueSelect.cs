/*
 * Holds one value that can be a ratio measure, a measure with a unit or a monetary measure, each
 * kept in its own slot. The static parser reads the current token. A reference token gives an
 * instance that carries only the reference, and a matching type name hands the tokens to that
 * measure's parser, whose result fills one slot. ResolveReferences later swaps reference slots for
 * entries from the object map. GetValue reports the first filled slot in ratio, measure-with-unit,
 * monetary order. Every constructor runs Reset, so the slots start empty before SetValue fills
 * any.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcAppliedValueSelect : IFCSelectType
    {
        /// <summary>
        /// The parser fills only one slot. SetValue fills every slot whose type the object matches,
        /// so more than one slot can be set.
        /// </summary>
        protected IfcRatioMeasure m_oIfcRatioMeasure = null;
        protected IfcMeasureWithUnit m_oIfcMeasureWithUnit = null;
        protected IfcMonetaryMeasure m_oIfcMonetaryMeasure = null;
        public IfcAppliedValueSelect(int index = -1)
            : base(index)
        {
            Reset();
        }
        public IfcAppliedValueSelect(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }
        public IfcAppliedValueSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            // The slots are cleared first, so an object that matches none of the three types
            // leaves the instance empty and GetValue returns null.
            SetValue(obj);
        }
        public static IFCBasicObject GenerateIfcAppliedValueSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token uses up one position and yields null, so the caller's next field
            // starts at the following token.
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }

            var obj = new IfcAppliedValueSelect(index);
            // The buffer is upper-cased so that the type-name comparisons below match whatever the
            // letter case.
            var sBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();

            //check if its a reference
            int refIndex = IFCDataTransformation.GetReferenceIndex(sBuffer);
            // A non-negative result is taken as a reference number. The token is consumed and an
            // instance carrying only that reference is returned, with every slot empty.
            if (refIndex >= 0)
            {
                position += 1;
                var objRef = new Data.IFCObjectReference(refIndex);
                return new IfcAppliedValueSelect(objRef);
            }

            // Position is not advanced here, so the measure parser gets the type-name token itself
            // and moves position as it consumes tokens. The direct cast lets null through and
            // throws only if the parser returns an object of another type.
            if (sBuffer == "IFCRATIOMEASURE")
            {
                obj.m_oIfcRatioMeasure = (IfcRatioMeasure)IfcRatioMeasure.GenerateIfcRatioMeasureFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }

            if (sBuffer == "IFCMEASUREWITHUNIT")
            {
                obj.m_oIfcMeasureWithUnit = (IfcMeasureWithUnit)IfcMeasureWithUnit.GenerateIfcMeasureWithUnitFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }

            if (sBuffer == "IFCMONETARYMEASURE")
            {
                obj.m_oIfcMonetaryMeasure = (IfcMonetaryMeasure)IfcMonetaryMeasure.GenerateIfcMonetaryMeasureFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }

            // A token that is neither a reference nor one of the three type names yields null and
            // leaves position unchanged.
            return null;
        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);
            
            int refIndex = 0;

            //make sure self index is the same key as the object key map
            refIndex = m_iIndex;
            // When this object's own index has no entry in the map, the method returns without
            // touching any slot. The base members have already been resolved by then.
            if (!objectDictionary.ContainsKey(refIndex))
                return;

            
            // Each slot is handled in turn. A reference slot is looked up by its own number. An
            // empty slot is looked up by refIndex, which stays this object's index. A failed cast
            // leaves the slot null.
            if (m_oIfcRatioMeasure != null && m_oIfcRatioMeasure.IsReference())
            {
                // A reference number that is not in the map leaves the slot as it is.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcRatioMeasure = resolved as IfcRatioMeasure;
            }
            else if (m_oIfcRatioMeasure == null)
            {
                m_oIfcRatioMeasure = objectDictionary[refIndex] as IfcRatioMeasure;
            }

            if (m_oIfcMeasureWithUnit != null && m_oIfcMeasureWithUnit.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMeasureWithUnit.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMeasureWithUnit = resolved as IfcMeasureWithUnit;
            }
            else if (m_oIfcMeasureWithUnit == null)
            {
                m_oIfcMeasureWithUnit = objectDictionary[refIndex] as IfcMeasureWithUnit;
            }

            if (m_oIfcMonetaryMeasure != null && m_oIfcMonetaryMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMonetaryMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMonetaryMeasure = resolved as IfcMonetaryMeasure;
            }
            else if (m_oIfcMonetaryMeasure == null)
            {
                m_oIfcMonetaryMeasure = objectDictionary[refIndex] as IfcMonetaryMeasure;
            }
        }
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcRatioMeasure)
            {
                m_oIfcRatioMeasure = obj as IfcRatioMeasure;
            }

            if (obj is IfcMeasureWithUnit)
            {
                m_oIfcMeasureWithUnit = obj as IfcMeasureWithUnit;
            }

            if (obj is IfcMonetaryMeasure)
            {
                m_oIfcMonetaryMeasure = obj as IfcMonetaryMeasure;
            }
        }
        /// <summary>
        /// Slots are checked in a fixed order, so if more than one is set, the ratio measure wins
        /// over the other two.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcRatioMeasure != null)
            {
                return m_oIfcRatioMeasure;
            }

            if (m_oIfcMeasureWithUnit != null)
            {
                return m_oIfcMeasureWithUnit;
            }

            if (m_oIfcMonetaryMeasure != null)
            {
                return m_oIfcMonetaryMeasure;
            }

            return null;
        }
        /// <summary>
        /// Clears all three slots. It is protected, so subclasses can also call it to empty the
        /// select.
        /// </summary>
        protected void Reset()
        {
            m_oIfcRatioMeasure = null;
            m_oIfcMeasureWithUnit = null;
            m_oIfcMonetaryMeasure = null;
        }
    }
}
