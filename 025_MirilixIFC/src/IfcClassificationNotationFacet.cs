/*
 * Reads a notation facet entity holding a single label, NotationValue, and resolves that label
 * when it was parsed as a reference. The static generator handles three token cases: an optional
 * token, a reference, or a type name followed by an attribute list. Only the last case fills
 * NotationValue. IfcClassificationItem and IfcClassificationNotation call this generator for their
 * facet attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// ClassificationNotationFacet IFC Object. An ASCII encoding for IFC entity 'IifcClassificationNotationFacet'.
    /// </summary>
    public class IfcClassificationNotationFacet : IFCBasicObject
    {
        public IfcClassificationNotationFacet(int index = -1) : base(index) { }
        public IfcClassificationNotationFacet(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcLabel NotationValue { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // NotationValue takes the token that follows the inherited attributes.
            this.NotationValue = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcClassificationNotationFacetFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Example: with children [type name, list] at position 0, the type match moves
            // position to 1, the list moves it to 2, and the facet is read from that list.
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCCLASSIFICATIONNOTATIONFACET")
            {
                position++; // step over the type token
            }
            else
            {
                // A non-negative index is taken as a reference; the returned facet then carries
                // only that index until its owner resolves it.
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcClassificationNotationFacet(new IFCObjectReference(refId));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A missing list gives null; after a type name, position stays on the unexpected
            // token.
            if (entityTokenList == null)
                return null;

            var retObj = new IfcClassificationNotationFacet(index);
            position++;
            int localPosition = 0;
            retObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref localPosition);

            return retObj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int indx = 0;

            if (this.NotationValue != null && this.NotationValue.IsReference())
            {
                indx = this.NotationValue.ObjectReference.ReferenceIndex;
                // A missing index clears NotationValue; an entry of another type also ends as null
                // through the as cast.
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.NotationValue.IsSelectType())
                        this.NotationValue = objectDictionary[indx] as IfcLabel;
                    else
                    {
                        this.NotationValue = new IfcLabel(indx);
                        this.NotationValue.ResolveReferences(objectDictionary);
                    }
                }
                else this.NotationValue = null;
            }
        }
    }
}
