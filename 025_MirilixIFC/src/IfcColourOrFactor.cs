/*
 * IfcColourOrFactor is a select that wraps either an IfcColourRgb or an IfcNormalisedRatioMeasure.
 * Parsing decides the branch from the uppercased token. A reference index gives a placeholder; a
 * matching name hands the same position to that member's generator, which consumes the tokens.
 * Resolution, run after all entities are parsed, swaps placeholders for dictionary entries and
 * fills an empty member from the entry at the select's own index if its type fits. GetValue
 * prefers the colour over the factor.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcColourOrFactor : IFCSelectType
    {
        /// <summary>
        /// At most one member is expected to be set; both start null through Reset.
        /// </summary>
        protected IfcColourRgb m_oIfcColourRgb;
        protected IfcNormalisedRatioMeasure m_oIfcNormalisedRatioMeasure;

        public IfcColourOrFactor(int index = INVALID_INDEX) : base(index)
        {
            Reset();
        }

        public IfcColourOrFactor(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Stores obj in whichever field matches its runtime type.
        /// </summary>
        public IfcColourOrFactor(IFCBasicObject obj, int index = INVALID_INDEX) : base(index)
        {
            Reset();
            SetValue(obj);
        }
 
        public static IFCBasicObject GenerateIfcColourOrFactorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted value consumes its token and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            #endregion * sanify check

            var returnValue = new IfcColourOrFactor(index);
            #region * get value and check is the same type

            // Uppercased so that the reference test and the two name tests ignore case.
            string tokenValue = entityTokens[position].EntityTokenBuffer.ToUpper();

            var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
            // Index tokens produce a placeholder, and the pre-built returnValue goes unused.
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcColourOrFactor(new IFCObjectReference(referenceIndex));
            }

            #endregion * get value

         
            // Position is not advanced here, so the colour generator sees the same token and
            // checks its type name itself.
            if (tokenValue == "IFCCOLOURRGB")
            {
                returnValue.m_oIfcColourRgb = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position, index);
                return returnValue;
            }
            else if (tokenValue == "IFCNORMALISEDRATIOMEASURE")
            {
                returnValue.m_oIfcNormalisedRatioMeasure = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position, index);
                return returnValue;
            }

            // An unmatched token returns null and leaves position where it was.
            return null;
        }

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int index = 0;

            index = m_iIndex;
            // Without an entry for this object's own index, nothing is resolved, including member
            // placeholders.
            if (objectDictionary.ContainsKey(index) == false)
            {
                return;
            }
        

            if (m_oIfcColourRgb != null && m_oIfcColourRgb.IsReference())
            {
                IFCBasicObject resolved;
                // TryGetValue keeps the placeholder when its index is unknown, instead of clearing
                // it.
                if (objectDictionary.TryGetValue(m_oIfcColourRgb.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcColourRgb = resolved as IfcColourRgb;
            }
            else if (m_oIfcColourRgb == null)
            {
                // Fills an empty colour from the object stored under this select's index; the cast
                // gives null for other types.
                m_oIfcColourRgb = objectDictionary[index] as IfcColourRgb;
            }
            if (m_oIfcNormalisedRatioMeasure != null && m_oIfcNormalisedRatioMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcNormalisedRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcNormalisedRatioMeasure = resolved as IfcNormalisedRatioMeasure;
            }
            else if (m_oIfcNormalisedRatioMeasure == null)
            {
                // The same fallback applies to the factor, so an entry of either type lands in its
                // own field only.
                m_oIfcNormalisedRatioMeasure = objectDictionary[index] as IfcNormalisedRatioMeasure;
            }
        }
         
        public override void SetValue(IFCBasicObject obj) 
        {
            // An IfcColourRgb that is also an IfcNormalisedRatioMeasure would set both fields,
            // because the two checks are independent.
            if (obj is IfcColourRgb)
            {
                m_oIfcColourRgb = obj as IfcColourRgb;
            }
            if (obj is IfcNormalisedRatioMeasure)
            {
                m_oIfcNormalisedRatioMeasure = obj as IfcNormalisedRatioMeasure;
            }
        }

        public override IFCBasicObject GetValue()
        {
            // The colour is checked before the factor.
            if (m_oIfcColourRgb !=null)
            {
                return m_oIfcColourRgb;
            }
            if (m_oIfcNormalisedRatioMeasure !=null)
            {
                return m_oIfcNormalisedRatioMeasure;
            }
            return null;
        }

        /// <summary>
        /// Shared by all constructors so that no field carries over a value.
        /// </summary>
        protected void Reset()
        {
            m_oIfcColourRgb = null;
            m_oIfcNormalisedRatioMeasure = null;
        }

    }    
}
