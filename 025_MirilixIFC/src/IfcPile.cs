/*
 * Reads an IfcPile from tokens, taking its two enum attributes after the inherited
 * building-element ones, and later resolves them. The factory returns null for an optional marker,
 * a placeholder for a reference token, or a pile filled from a nested token list.
 * ResolveReferences then replaces each enum placeholder from a dictionary keyed by reference
 * index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPile : IfcBuildingElement
    {
        #region Constructor

        public IfcPile(int index = -1) : base(index) { }

        public IfcPile(IFCObjectReference objectReference) : base(objectReference) { }

        #endregion
        #region Fields

        /// <summary>
        /// This is the first of the two enums to be read, and ConstructionType comes from the token
        /// right after it.
        /// </summary>
        public IfcPileTypeEnum PredefinedType { get; set; }   

        public IfcPileConstructionEnum ConstructionType { get; set; }   

        #endregion

        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The casts apply to the factory's IFCBasicObject result. A null result, as for an
            // optional token, leaves the property null.
            PredefinedType = (IfcPileTypeEnum)IfcPileTypeEnum.GenerateIfcPileTypeEnumFromEntityTokenList(entityTokens, ref position);
            ConstructionType = (IfcPileConstructionEnum)IfcPileConstructionEnum.GenerateIfcPileConstructionEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcPileFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            // The optional marker is consumed so that the next attribute still lines up.
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            // Skipping the type name leaves position on the nested token list that holds the
            // attributes.
            if (Type == "IFCPILE") { ++position ; }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                // A reference yields a pile that holds only the index, with no attributes parsed.
                if (referenceIndex >= 0) { ++position ; return new IfcPile(new IFCObjectReference(referenceIndex)); }
            }
            // When the token is neither a type name nor a reference, it must itself be a list, or
            // null is returned.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) return null;
            IfcPile Pile = new IfcPile(index);
            ++position;
            int PositionPile = 0;
            // The attributes are read from the list's children with a counter that starts at 0.
            Pile.GenerateMembersFromEntityTokens(list.Children, ref PositionPile);
            return Pile;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            // Both blocks share index, and each overwrites it before use.
            int index = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                index = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // Outside a select type, the placeholder is replaced by the dictionary entry,
                    // or by null if that entry is not an IfcPileTypeEnum. A missing key also gives
                    // null.
                    if (!PredefinedType.IsSelectType()) PredefinedType = objectDictionary[index] as IfcPileTypeEnum;
                    else
                    {
                        PredefinedType = new IfcPileTypeEnum(index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else PredefinedType = null;
            }
            if (ConstructionType != null && ConstructionType.IsReference())
            {
                index = ConstructionType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ConstructionType gets the same handling, and the two properties resolve
                    // independently, so a missing key for one leaves the other untouched.
                    if (!ConstructionType.IsSelectType()) ConstructionType = objectDictionary[index] as IfcPileConstructionEnum;
                    else
                    {
                        ConstructionType = new IfcPileConstructionEnum(index);
                        ConstructionType.ResolveReferences(objectDictionary);
                    }
                }
                else ConstructionType = null;
            }
        }

        #endregion
    }
}
