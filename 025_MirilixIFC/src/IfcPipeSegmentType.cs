/*
 * Reads an IfcPipeSegmentType from tokens, taking PredefinedType after the inherited flow-segment
 * attributes, and resolves that enum in a later pass. The factory returns null for an optional
 * marker, a placeholder for a reference token, or an object filled from a nested token list.
 * ResolveReferences swaps a placeholder for the entry in a dictionary keyed by reference index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPipeSegmentType : IfcFlowSegmentType
    {
        #region Constructor

        public IfcPipeSegmentType(int index = -1) : base(index) { }

        public IfcPipeSegmentType(IFCObjectReference objectReference) : base(objectReference) { }

        #endregion
        #region Casting

        #endregion
        #region Fields

        /// <summary>
        /// This holds null, an inline enum object, or a placeholder until ResolveReferences runs.
        /// </summary>
        public IfcPipeSegmentTypeEnum PredefinedType { get; set; }   

        #endregion

        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            // The inherited attributes are read first, and PredefinedType takes the token where
            // they end.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PredefinedType = (IfcPipeSegmentTypeEnum)IfcPipeSegmentTypeEnum.GenerateIfcPipeSegmentTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcPipeSegmentTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            // Consuming the optional marker keeps the caller's position on the next attribute.
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            // Skipping the type name leaves the nested attribute list at position.
            if (Type == "IFCPIPESEGMENTTYPE") { ++position ; }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                // A reference index of 7 gives an object whose ObjectReference holds 7 and nothing
                // else.
                if (referenceIndex >= 0) { ++position ; return new IfcPipeSegmentType(new IFCObjectReference(referenceIndex)); }
            }
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) return null;
            IfcPipeSegmentType PipeSegmentType = new IfcPipeSegmentType(index);
            ++position;
            int PositionPipeSegmentType = 0;
            // The children are read with their own counter from 0, while the outer position has
            // already moved past the list.
            PipeSegmentType.GenerateMembersFromEntityTokens(list.Children, ref PositionPipeSegmentType);
            return PipeSegmentType;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            int index = 0;
            // Only placeholders are resolved, and an inline enum stays as parsed.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                index = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // The property becomes null when the entry is not an IfcPipeSegmentTypeEnum or
                    // when the key is missing. A select type instead builds a new enum with the
                    // index and resolves it.
                    if (!PredefinedType.IsSelectType()) PredefinedType = objectDictionary[index] as IfcPipeSegmentTypeEnum;
                    else
                    {
                        PredefinedType = new IfcPipeSegmentTypeEnum(index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else PredefinedType = null;
            }
        }

        #endregion
    }
}
