/*
 * Holds one of two alternatives, an IfcStructuralItem or an IfcElement, for an IFC select
 * attribute. The generator returns a reference placeholder for reference tokens and otherwise
 * dispatches on the token text to the matching alternative's generator. ResolveReferences fills or
 * replaces the members from the object dictionary. SetValue, GetValue and Reset keep the two
 * fields as the select's only state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcStructuralActivityAssignmentSelect : IFCSelectType
    {
        protected IfcStructuralItem m_oIfcStructuralItem;
        protected IfcElement m_oIfcElement;

        public IfcStructuralActivityAssignmentSelect(int index = -1) : base(index) { Reset(); }
        public IfcStructuralActivityAssignmentSelect(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
        /// <summary>
        /// Reset runs first, so only what SetValue accepts is kept.
        /// </summary>
        public IfcStructuralActivityAssignmentSelect(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }


        public static IFCBasicObject GenerateIfcStructuralActivityAssignmentSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { position += 1; return null; }
            IfcStructuralActivityAssignmentSelect obj = new IfcStructuralActivityAssignmentSelect(index);

            // The whole upper-cased token text is compared below, not a type name extracted from
            // it.
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();

            int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
            if (referenceIndex >= 0)
            {
                position += 1;
                return new IfcStructuralActivityAssignmentSelect(new IFCObjectReference(referenceIndex));
            }
            if (entityTokenBuffer == "IFCSTRUCTURALITEM")
            {
                // Position is passed unchanged, so the alternative's generator reads the type-name
                // token itself; the select's own index is handed on to it.
                obj.m_oIfcStructuralItem = IfcStructuralItem.GenerateIfcStructuralItemFromEntityTokenList(entityTokens, ref position, index) as IfcStructuralItem;
                return obj;
            }
            else if (entityTokenBuffer == "IFCELEMENT")
            {
                obj.m_oIfcElement = IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position, index) as IfcElement;
                return obj;
            }

            // Any other text returns null without moving position.
            return null;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            referenceIndex = this.m_iIndex;
            // Nothing happens unless this object's own index is a dictionary key. That entry then
            // fills any member still null, cast to the member's type.
            if (!objectDictionary.ContainsKey(referenceIndex)) return;

            if (this.m_oIfcStructuralItem != null && this.m_oIfcStructuralItem.IsReference())
            {
                IFCBasicObject resolved;
                // A resolved entry of another type leaves the field null.
                if (objectDictionary.TryGetValue(this.m_oIfcStructuralItem.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcStructuralItem = resolved as IfcStructuralItem;
            }
            else if (this.m_oIfcStructuralItem == null) { this.m_oIfcStructuralItem = objectDictionary[referenceIndex] as IfcStructuralItem; }

            if (this.m_oIfcElement != null && this.m_oIfcElement.IsReference())
            {
                // A reference index missing from the dictionary leaves the member as it is.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcElement.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcElement = resolved as IfcElement;
            }
            else if (this.m_oIfcElement == null) { this.m_oIfcElement = objectDictionary[referenceIndex] as IfcElement; }
        }
        public override void SetValue(IFCBasicObject obj)
        {
            // The checks are independent, so an object matching both types sets both fields, while
            // one matching neither leaves them unchanged.
            if (obj is IfcStructuralItem) { this.m_oIfcStructuralItem = obj as IfcStructuralItem; }
            if (obj is IfcElement) { this.m_oIfcElement = obj as IfcElement; }
        }
        public override IFCBasicObject GetValue()
        {
            // IfcStructuralItem wins when both fields are set.
            if (this.m_oIfcStructuralItem != null) return this.m_oIfcStructuralItem;
            if (this.m_oIfcElement != null) return this.m_oIfcElement;
            return null;
        }
        protected void Reset()
        {
            this.m_oIfcStructuralItem = null;
            this.m_oIfcElement = null;
        }
    }
}
