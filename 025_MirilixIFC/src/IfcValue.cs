/*
 * Holds one of three kinds of value in separate fields: a measure, a simple value or a derived
 * measure. GetValue returns the first of these that is set. The static reader tries the three
 * kinds in that order on the same token, and ResolveReferences then fills or swaps the fields from
 * the object dictionary using the select's own index. SetValue and the object constructor store a
 * value in whichever fields its type matches.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// A data type that identifies either a measure or a simple value.
    /// This data type may be used to define extended attributes or user defined properties.
    ///
    /// </summary>
    public class IfcValue : IFCSelectType
    {
        /// <summary>
        /// The reader sets at most one of these fields, and GetValue checks them in declaration
        /// order.
        /// </summary>
        protected IfcMeasureValue m_oIfcMeasureValue;
        protected IfcSimpleValue m_oIfcSimpleValue;
        protected IfcDerivedMeasureValue m_oIfcDerivedMeasureValue;

        public IfcValue(int index = -1) : base(index)
        {
            Reset();
        }

        public IfcValue(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// An obj of none of the three types leaves all fields null.
        /// </summary>
        public IfcValue(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The entity is created before the reference check and is discarded when the token is
            // a reference.
            IfcValue entity = new IfcValue(index);

            // The token is upper-cased before the reference index is read from it.
            string bufferstring = entityTokens[position].EntityTokenBuffer.ToUpper();
            int referenceindex = IFCDataTransformation.GetReferenceIndex(bufferstring);
            if (referenceindex >= 0)
            {
                position += 1;
                return new IfcValue(new IFCObjectReference(referenceindex));
            }

            // This order decides which kind wins: measure first, then simple value, then derived
            // measure. Each later reader starts from the position the earlier one left.
            entity.m_oIfcMeasureValue = (IfcMeasureValue)IfcMeasureValue.GenerateIfcMeasureValueFromEntityTokenList(entityTokens, ref position, index);
            if (entity.m_oIfcMeasureValue != null)
                return entity;

            entity.m_oIfcSimpleValue = (IfcSimpleValue)IfcSimpleValue.GenerateIfcSimpleValueFromEntityTokenList(entityTokens, ref position, index);
            if (entity.m_oIfcSimpleValue != null)
                return entity;

            entity.m_oIfcDerivedMeasureValue = (IfcDerivedMeasureValue)IfcDerivedMeasureValue.GenerateIfcDerivedMeasureValueFromEntityTokenList(entityTokens, ref position, index);
            if (entity.m_oIfcDerivedMeasureValue != null)
                return entity;

            // None of the three kinds matched.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int referenceindex = 0;
            // The lookup uses this select's own index, not a member's reference index; if that
            // index is missing, no field is touched.
            referenceindex = m_iIndex;
            if (!objectDictionary.ContainsKey(referenceindex)) return;

            if (m_oIfcMeasureValue != null && m_oIfcMeasureValue.IsReference())
            {
                // Unlike the entity readers, a missing index here keeps the reference instead of
                // becoming null.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMeasureValue.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMeasureValue = resolved as IfcMeasureValue;
            }
            else if (m_oIfcMeasureValue == null)
            {
                // An empty field takes the object stored at the select's own index, which leaves
                // it null unless that object is of this field's type.
                m_oIfcMeasureValue = objectDictionary[referenceindex] as IfcMeasureValue;
            }
            if (m_oIfcSimpleValue != null && m_oIfcSimpleValue.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSimpleValue.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSimpleValue = resolved as IfcSimpleValue;
            }
            else if (m_oIfcSimpleValue == null)
            {
                m_oIfcSimpleValue = objectDictionary[referenceindex] as IfcSimpleValue;
            }
            if (m_oIfcDerivedMeasureValue != null && m_oIfcDerivedMeasureValue.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcDerivedMeasureValue.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDerivedMeasureValue = resolved as IfcDerivedMeasureValue;
            }
            else if (m_oIfcDerivedMeasureValue == null)
            {
                m_oIfcDerivedMeasureValue = objectDictionary[referenceindex] as IfcDerivedMeasureValue;
            }
        }

        /// <summary>
        /// Fields whose type obj does not match are not cleared, so a value set earlier in a field
        /// that GetValue checks first still wins.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcMeasureValue)
                m_oIfcMeasureValue = obj as IfcMeasureValue;
            if (obj is IfcSimpleValue)
                m_oIfcSimpleValue = obj as IfcSimpleValue;
            if (obj is IfcDerivedMeasureValue)
                m_oIfcDerivedMeasureValue = obj as IfcDerivedMeasureValue;
        }

        public override IFCBasicObject GetValue()
        {
            if (m_oIfcMeasureValue != null)
                return m_oIfcMeasureValue;
            if (m_oIfcSimpleValue != null)
                return m_oIfcSimpleValue;
            if (m_oIfcDerivedMeasureValue != null)
                return m_oIfcDerivedMeasureValue;
            return null;
        }

        public override string GetValueString()
        {
            // Returns null when no field is set, through the null-conditional call.
            return GetValue()?.GetValueString();
        }

        /// <summary>
        /// Every constructor calls this before storing any value.
        /// </summary>
        protected void Reset()
        {
            m_oIfcMeasureValue = null;
            m_oIfcSimpleValue = null;
            m_oIfcDerivedMeasureValue = null;
        }
    }
}
