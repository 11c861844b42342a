/*
 * Reads a classification notation entity, whose only attribute is a list of notation facets, and
 * resolves facet references afterwards. GenerateMembersFromEntityTokens takes the token at the
 * shared position as a nested list and lets the facet generator walk its children with a separate
 * counter. ResolveReferences replaces each placeholder facet at its own slot with the dictionary
 * entry, or with null when the entry is missing, so the list keeps its parsed length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// ClassificationNotation IFC Object. An ASCII encoding for IFC entity 'IifcClassificationNotation'.
    /// </summary>
    public class IfcClassificationNotation : IFCBasicObject
    {
        public IfcClassificationNotation(int index = -1) : base(index) { }
        public IfcClassificationNotation(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// ListType
        /// </summary>
        public List<IfcClassificationNotationFacet> NotationFacets { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int i = 0, c = 0, j = 0;
            IFCEntityTokenList listToken = null;

            this.NotationFacets = new List<IfcClassificationNotationFacet>();
            // The bounds check leaves NotationFacets empty when no token is left, instead of
            // indexing past the end; position still moves past a token that is not a list.
            listToken = position < entityTokens.Count ? entityTokens[position++] as IFCEntityTokenList : null;
            if (listToken != null && listToken.Children != null)
            {
                i = 0;
                j = 0;
                c = listToken.Children.Count();
                // On each pass the facet generator advances i, and j caps the passes at the child
                // count in case a child is not consumed. Example: two facets written inline as
                // type name plus list take four children; i reaches 2 and then 4, and i < 4 ends
                // the loop after two passes.
                while (j++ < c && i < c)
                {
                    var obj = (IfcClassificationNotationFacet)IfcClassificationNotationFacet.GenerateIfcClassificationNotationFacetFromEntityTokenList(listToken.Children, ref i);
                    // Null results are kept, so an optional child still takes a slot.
                    this.NotationFacets.Add(obj);
                }
            }
        }

        public static IFCBasicObject GenerateIfcClassificationNotationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                // An optional notation is consumed and gives null.
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCCLASSIFICATIONNOTATION")
            {
                position++; // step over the type token
            }
            else
            {
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcClassificationNotation(new IFCObjectReference(refId));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var retObj = new IfcClassificationNotation(index);
            position++;
            int localPosition = 0;
            // Facets are read from the list's children with localPosition, so the outer position
            // moves by one for the whole list.
            retObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref localPosition);

            return retObj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int indx = 0;

            if (this.NotationFacets != null)
            {
                var c = this.NotationFacets.Count;
                // The loop bound is read once; replacing entries in place never changes the count.
                for (int i = 0; i < c; ++i)
                {
                    if (this.NotationFacets[i] != null && this.NotationFacets[i].IsReference())
                    {
                        indx = this.NotationFacets[i].ObjectReference.ReferenceIndex;
                        IfcClassificationNotationFacet newObj = null;
                        // A missing index leaves newObj null, and that null goes into the slot.
                        if (objectDictionary.ContainsKey(indx))
                        {
                            if (!this.NotationFacets[i].IsSelectType())
                                newObj = objectDictionary[indx] as IfcClassificationNotationFacet;
                            else
                            {
                                newObj = new IfcClassificationNotationFacet(indx);
                                newObj.ResolveReferences(objectDictionary);
                            }
                        }
                        this.NotationFacets.RemoveAt(i);
                        this.NotationFacets.Insert(i, newObj);
                    }
                }
            }
        }
    }
}
