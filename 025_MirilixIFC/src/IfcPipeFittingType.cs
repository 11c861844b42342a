/*
 * Reads an IfcPipeFittingType from tokens, taking PredefinedType after the inherited flow-fitting
 * attributes, and resolves that enum in a later pass. The factory returns null for an optional
 * marker, a placeholder for a reference token, or an object filled from a nested token list.
 * ResolveReferences looks up placeholders in a dictionary keyed by reference index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPipeFittingType : IfcFlowFittingType
    {
        #region Constructor

        public IfcPipeFittingType(int index = -1) : base(index) { }

        public IfcPipeFittingType(IFCObjectReference objectReference) : base(objectReference) { }

        #endregion
        #region Casting

        #endregion
        #region Fields

        /// <summary>
        /// After parsing, this may be null, an inline enum object, or a placeholder waiting for
        /// ResolveReferences.
        /// </summary>
        public IfcPipeFittingTypeEnum PredefinedType { get; set; }   

        #endregion

        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            // PredefinedType is read from wherever the inherited attributes leave position, so
            // this call must come first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PredefinedType = (IfcPipeFittingTypeEnum)IfcPipeFittingTypeEnum.GenerateIfcPipeFittingTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcPipeFittingTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            // An optional token yields null but is still consumed.
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            // The type name is skipped so that position rests on the attribute list.
            if (Type == "IFCPIPEFITTINGTYPE") { ++position ; }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                // A reference returns at once with only the index set.
                if (referenceIndex >= 0) { ++position ; return new IfcPipeFittingType(new IFCObjectReference(referenceIndex)); }
            }
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) return null;
            IfcPipeFittingType PipeFittingType = new IfcPipeFittingType(index);
            ++position;
            int PositionPipeFittingType = 0;
            // The nested children are parsed with a separate counter, so the outer position has
            // already moved past the list.
            PipeFittingType.GenerateMembersFromEntityTokens(list.Children, ref PositionPipeFittingType);
            return PipeFittingType;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            int index = 0;
            // An inline enum built during parsing is left unchanged.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                index = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // The as cast gives null when the entry is another type, and a missing key
                    // also nulls the property.
                    if (!PredefinedType.IsSelectType()) PredefinedType = objectDictionary[index] as IfcPipeFittingTypeEnum;
                    else
                    {
                        PredefinedType = new IfcPipeFittingTypeEnum(index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else PredefinedType = null;
            }
        }

        #endregion
    }
}
