/*
 * Parses and links an IFC structural action, which adds a destabilizing-load flag and an optional
 * causing reaction to the inherited structural-activity attributes. The generator reads a token
 * list at a ref position and fills the members in attribute order. ResolveReferences later swaps
 * the CausedBy placeholder for the real object from the dictionary keyed by reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcStructuralAction : IfcStructuralActivity
    {
        public IfcStructuralAction(int index = -1) : base(index) { }
        public IfcStructuralAction(IFCObjectReference objectReference) : base(objectReference) { }
        public bool DestabilizingLoad { get; set; }
        public IfcStructuralReaction CausedBy { get; set; }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            DestabilizingLoad = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            // Order matters: these two follow every base attribute, so the base must consume
            // exactly its own tokens.
            CausedBy = IfcStructuralReaction.GenerateIfcStructuralReactionFromEntityTokenList(entityTokens, ref position) as IfcStructuralReaction;
        }
        public static IFCBasicObject GenerateIfcStructuralActionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional()) { position += 1; return null; }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (typeName == "IFCSTRUCTURALACTION") position += 1;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference token yields a placeholder that ResolveReferences replaces.
                if (referenceIndex >= 0) { position += 1; return new IfcStructuralAction(new IFCObjectReference(referenceIndex)); }
            }

            // After an optional type name, the token at position must be a token list; otherwise
            // null is returned.
            IFCEntityTokenList subEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (subEntityTokenList == null) return null;

            IfcStructuralAction obj = new IfcStructuralAction(index); position += 1;
            int subPosition = 0;
            obj.GenerateMembersFromEntityTokens(subEntityTokenList.Children, ref subPosition);

            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // Only placeholders are touched, and an index absent from the dictionary clears
            // CausedBy to null.
            if (this.CausedBy != null && this.CausedBy.IsReference())
            {
                referenceIndex = this.CausedBy.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain reference takes the dictionary object, or null if that object is not
                    // an IfcStructuralReaction. A select type gets a new object with that index,
                    // which is resolved in turn.
                    if (!this.CausedBy.IsSelectType()) { this.CausedBy = objectDictionary[referenceIndex] as IfcStructuralReaction; }
                    else { this.CausedBy = new IfcStructuralReaction(referenceIndex); this.CausedBy.ResolveReferences(objectDictionary); }
                }
                else { this.CausedBy = null; }
            }
        }
    }
}
