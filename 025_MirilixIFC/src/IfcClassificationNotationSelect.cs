/*
 * Holds one of two alternatives, a classification notation or a classification reference, in
 * separate fields. SetValue clears both before storing one. The static generator picks the
 * alternative from the token text and hands the same position to that alternative's generator, or
 * returns a reference-only placeholder. ResolveReferences fills an empty field from the dictionary
 * entry at this object's own index. That is why owner classes resolve select attributes by
 * building a new instance under the referenced index. GetValue returns whichever field is set,
 * checking notation first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// ClassificationNotationSelect IFC Object. An ASCII encoding for IFC entity 'IifcClassificationNotationSelect'.
    /// </summary>
    public class IfcClassificationNotationSelect : IFCSelectType
    {
        protected IfcClassificationNotation m_oIfcClassificationNotation;
        protected IfcClassificationReference m_oIfcClassificationReference;

        public IfcClassificationNotationSelect(int index = -1) : base(index)
        {
            Reset();
        }

        public IfcClassificationNotationSelect(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        public IfcClassificationNotationSelect(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcClassificationNotationSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var baseToken = new IfcClassificationNotationSelect(index);
            // Uppercasing makes the comparisons below case-insensitive; the token must equal a
            // type name exactly.
            string tokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
            // The reference check comes first, so a reference token never reaches the type
            // comparisons.
            if (refId >= 0)
            {
                position++; // step over the ref id token
                return new IfcClassificationNotationSelect(new IFCObjectReference(refId));
            }
            if (tokenBuffer == "IFCCLASSIFICATIONNOTATION")
            {
                // position is not advanced here; the alternative's generator steps over the type
                // token and its attribute list itself.
                baseToken.m_oIfcClassificationNotation = (IfcClassificationNotation)IfcClassificationNotation.GenerateIfcClassificationNotationFromEntityTokenList(entityTokens, ref position, index);
                return baseToken;
            }
            if (tokenBuffer == "IFCCLASSIFICATIONREFERENCE")
            {
                baseToken.m_oIfcClassificationReference = (IfcClassificationReference)IfcClassificationReference.GenerateIfcClassificationReferenceFromEntityTokenList(entityTokens, ref position, index);
                return baseToken;
            }

            // Any other token returns null without moving position.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int indx = 0;

            indx = this.m_iIndex;
            // Without an entry at this object's own index nothing is resolved, not even
            // placeholders in the fields.
            if (!objectDictionary.ContainsKey(indx))
                return;
            // A placeholder is swapped for the entry at its referenced index when present. An
            // empty field instead takes the entry at the own index if that entry is a notation,
            // and otherwise stays null through the as cast. Example: if index 40 holds a
            // classification reference, this field stays null and the reference field below is
            // filled.
            if (this.m_oIfcClassificationNotation != null && this.m_oIfcClassificationNotation.IsReference())
            {
                int refIndx = this.m_oIfcClassificationNotation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndx))
                    this.m_oIfcClassificationNotation = objectDictionary[refIndx] as IfcClassificationNotation;
            }
            else if (this.m_oIfcClassificationNotation == null)
                this.m_oIfcClassificationNotation = objectDictionary[indx] as IfcClassificationNotation;

            if (this.m_oIfcClassificationReference != null && this.m_oIfcClassificationReference.IsReference())
            {
                // indx is reassigned only inside this branch, so the empty-field case below still
                // looks up the own index.
                indx = this.m_oIfcClassificationReference.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                    this.m_oIfcClassificationReference = objectDictionary[indx] as IfcClassificationReference;
            }
            else if (this.m_oIfcClassificationReference == null)
                this.m_oIfcClassificationReference = objectDictionary[indx] as IfcClassificationReference;
        }

        public override void SetValue(IFCBasicObject obj)
        {
            // An object of neither type leaves the current value untouched, because Reset is only
            // called on a match.
            if (obj is IfcClassificationNotation)
            {
                Reset();
                this.m_oIfcClassificationNotation = obj as IfcClassificationNotation;
            }
            if (obj is IfcClassificationReference)
            {
                Reset();
                this.m_oIfcClassificationReference = obj as IfcClassificationReference;
            }
        }

        public override IFCBasicObject GetValue()
        {
            // Notation is checked first, so it wins when both fields hold a value.
            if (this.m_oIfcClassificationNotation != null) return this.m_oIfcClassificationNotation;
            if (this.m_oIfcClassificationReference != null) return this.m_oIfcClassificationReference;

            return null;
        }

        protected void Reset()
        {
            this.m_oIfcClassificationNotation = null;
            this.m_oIfcClassificationReference = null;
        }
    }
}
