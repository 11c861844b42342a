/*
 * Reads an IfcPhysicalSimpleQuantity from a token sequence and later swaps its Unit placeholder
 * for the object it points to. The static factory returns null for an optional marker, a bare
 * placeholder for a reference token, or an object filled from a nested token list. Inherited
 * attributes are read before Unit. ResolveReferences is a later pass over a dictionary keyed by
 * reference index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPhysicalSimpleQuantity : IfcPhysicalQuantity
    {
        #region Constructor

        public IfcPhysicalSimpleQuantity(int index = -1) : base(index) { }

        public IfcPhysicalSimpleQuantity(IFCObjectReference objectReference) : base(objectReference) { }

        #endregion
        #region Casting

        #endregion
        #region Fields

        /// <summary>
        /// Can hold a placeholder that carries only an ObjectReference until ResolveReferences
        /// swaps in the indexed object.
        /// </summary>
        public IfcNamedUnit Unit { get; set; }   

        #endregion

        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            // Unit is read from wherever the inherited attributes leave position, so this call
            // must stay first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Unit = (IfcNamedUnit)IfcNamedUnit.GenerateIfcNamedUnitFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcPhysicalSimpleQuantityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            // The optional token is still consumed so the caller's position moves on to the next
            // attribute.
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            if (Type == "IFCPHYSICALSIMPLEQUANTITY") { ++position ; }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                // A reference index of 12 gives an object whose ObjectReference holds 12, with no
                // attributes read.
                if (referenceIndex >= 0) { ++position ; return new IfcPhysicalSimpleQuantity(new IFCObjectReference(referenceIndex)); }
            }
            // Without a type name or a reference, the current token must itself be a token list,
            // or null is returned.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) return null;
            IfcPhysicalSimpleQuantity PhysicalSimpleQuantity = new IfcPhysicalSimpleQuantity(index);
            ++position;
            // The children use their own counter starting at 0, so the outer position moves one
            // step for the whole list.
            int PositionPhysicalSimpleQuantity = 0;
            PhysicalSimpleQuantity.GenerateMembersFromEntityTokens(list.Children, ref PositionPhysicalSimpleQuantity);
            return PhysicalSimpleQuantity;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            int index = 0;
            if (Unit != null && Unit.IsReference())
            {
                index = Unit.ObjectReference.ReferenceIndex;
                // An index absent from the dictionary sets Unit to null rather than keeping the
                // placeholder.
                if (objectDictionary.ContainsKey(index))
                {
                    // The as cast yields null when the entry is not an IfcNamedUnit. A select type
                    // instead gets a new IfcNamedUnit carrying the index, which then resolves
                    // itself.
                    if (!Unit.IsSelectType()) Unit = objectDictionary[index] as IfcNamedUnit;
                    else
                    {
                        Unit = new IfcNamedUnit(index);
                        Unit.ResolveReferences(objectDictionary);
                    }
                }
                else Unit = null;
            }
        }

        #endregion
    }
}
