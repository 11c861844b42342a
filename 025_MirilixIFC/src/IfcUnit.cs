/*
 * Holds one unit value that can be a derived, named or monetary unit, kept in three separate
 * slots; GetValue reports the first non-null slot in that order. The static generator dispatches
 * on the token text to the matching type's generator, or returns a placeholder that carries only a
 * reference index. ResolveReferences later replaces reference slots and fills empty ones from the
 * dictionary entry at this object's own index, where the type cast decides which slot receives it.
 * Every constructor clears the slots before anything else is set.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcUnit : IFCSelectType
    {
        protected IfcDerivedUnit m_oIfcDerivedUnit;
        protected IfcNamedUnit m_oIfcNamedUnit;
        protected IfcMonetaryUnit m_oIfcMonetaryUnit;

        public IfcUnit(int index = -1)
            : base(index)
        {
            Reset();
        }

        public IfcUnit(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        public IfcUnit(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }

        /// <summary>
        /// The name token is not consumed here: the chosen generator receives position unchanged
        /// and consumes the token itself. When no name matches, the result is null and position
        /// does not move, which the unit-list parser guards against.
        /// </summary>
        public static IFCBasicObject GenerateIfcUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The instance is created before the reference check, so it is discarded when a
            // reference placeholder is returned instead.
            IfcUnit ifcUnit = new IfcUnit(index);

            // Upper-casing makes the name comparison case-insensitive. The whole buffer is
            // compared, so it must equal the type name exactly.
            string strEntityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();

            int referenceIndex = IFCDataTransformation.GetReferenceIndex(strEntityTokenBuffer);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcUnit(new IFCObjectReference(referenceIndex));
            }

            if (strEntityTokenBuffer == "IFCDERIVEDUNIT")
            {
                ifcUnit.m_oIfcDerivedUnit = IfcDerivedUnit.GenerateIfcDerivedUnitFromEntityTokenList(entityTokens, ref position, index) as IfcDerivedUnit;
                return ifcUnit;
            }

            if (strEntityTokenBuffer == "IFCNAMEDUNIT")
            {
                ifcUnit.m_oIfcNamedUnit = IfcNamedUnit.GenerateIfcNamedUnitFromEntityTokenList(entityTokens, ref position, index) as IfcNamedUnit;
                return ifcUnit;
            }

            if (strEntityTokenBuffer == "IFCMONETARYUNIT")
            {
                ifcUnit.m_oIfcMonetaryUnit = IfcMonetaryUnit.GenerateIfcMonetaryUnitFromEntityTokenList(entityTokens, ref position, index) as IfcMonetaryUnit;
                return ifcUnit;
            }
               return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            int iIndex = 0;
            // If this object's own index is not in the dictionary, nothing is resolved, not even
            // the reference slots.
            iIndex = this.m_iIndex;
            if (!objectDictionary.ContainsKey(iIndex))
            {
                return;
            }

            if (m_oIfcDerivedUnit != null && m_oIfcDerivedUnit.IsReference())
            {
                // The reference is looked up by its own index, so later null slots are still filled
                // from iIndex. A referenced index that is absent leaves the slot as it is.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcDerivedUnit.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDerivedUnit = resolved as IfcDerivedUnit;
            }
            else if(m_oIfcDerivedUnit == null)
            {
                // The as cast leaves the slot null unless the entry has this type. Example: if the
                // entry at this index is an IfcNamedUnit, only the named slot is filled, and the
                // derived and monetary slots stay null.
                m_oIfcDerivedUnit = objectDictionary[iIndex] as IfcDerivedUnit;
            }

            if (m_oIfcNamedUnit != null && m_oIfcNamedUnit.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcNamedUnit.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcNamedUnit = resolved as IfcNamedUnit;
            }
            else if (m_oIfcNamedUnit == null)
            {
                m_oIfcNamedUnit = objectDictionary[iIndex] as IfcNamedUnit;
            }

            if (m_oIfcMonetaryUnit != null && m_oIfcMonetaryUnit.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMonetaryUnit.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMonetaryUnit = resolved as IfcMonetaryUnit;
            }
            else if (m_oIfcMonetaryUnit == null)
            {
                m_oIfcMonetaryUnit = objectDictionary[iIndex] as IfcMonetaryUnit;
            }
        }

        /// <summary>
        /// The checks are independent rather than else-if, and slots that don't match keep their
        /// earlier values. So setting a monetary unit after a derived one still leaves GetValue
        /// returning the derived one unless Reset runs first.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcDerivedUnit)
            {
                m_oIfcDerivedUnit = obj as IfcDerivedUnit;
            }
            if (obj is IfcNamedUnit)
            {
                m_oIfcNamedUnit = obj as IfcNamedUnit;
            }
            if (obj is IfcMonetaryUnit)
            {
                m_oIfcMonetaryUnit = obj as IfcMonetaryUnit;
            }
        }

        /// <summary>
        /// The fixed precedence is derived, then named, then monetary; a later slot is reported
        /// only when every earlier one is null.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcDerivedUnit != null)
            {
                return m_oIfcDerivedUnit;
            }

            if (m_oIfcNamedUnit != null)
            {
                return m_oIfcNamedUnit;
            }

            if (m_oIfcMonetaryUnit != null)
            {
                return m_oIfcMonetaryUnit;
            }

            return null;
        }

        /// <summary>
        /// Returns null when no slot is set, through the null-conditional call.
        /// </summary>
        public override string GetValueString()
        {
            var obj = GetValue();
            return obj?.GetValueString();
        }
        
        /// <summary>
        /// The constructors call this before SetValue so that a new object starts with no value in
        /// any slot.
        /// </summary>
        protected void Reset()
        {
            m_oIfcDerivedUnit = null;
            m_oIfcNamedUnit = null;
            m_oIfcMonetaryUnit = null;
        }
    }
}
