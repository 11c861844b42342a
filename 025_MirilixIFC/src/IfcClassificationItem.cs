/*
 * Reads a classification item entity, made of a notation facet, the classification it belongs to
 * and a title, and resolves each of them afterwards. GenerateMembersFromEntityTokens hands the
 * shared position to the facet, classification and label readers in that order. A nested
 * classification written inline is read in full from its own attribute list, while a reference
 * yields a placeholder. ResolveReferences replaces placeholders with entries from the index
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// ClassificationItem IFC Object. An ASCII encoding for IFC entity 'IifcClassificationItem'.
    /// </summary>
    public class IfcClassificationItem : IFCBasicObject
    {
        public IfcClassificationItem(int index = -1) : base(index) { }
        public IfcClassificationItem(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcClassificationNotationFacet Notation { get; set; }
        public IfcClassification ItemOf { get; set; }
        public IfcLabel Title { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Notation and ItemOf call the static generators of their own classes. Those
            // generators also choose between a placeholder, an inline object and null for an
            // optional token.
            this.Notation = (IfcClassificationNotationFacet)IfcClassificationNotationFacet.GenerateIfcClassificationNotationFacetFromEntityTokenList(entityTokens, ref position);
            // Example: an ItemOf token that is a reference with index 7 gives an IfcClassification
            // placeholder; ResolveReferences later puts objectDictionary[7] in its place.
            this.ItemOf = (IfcClassification)IfcClassification.GenerateIfcClassificationFromEntityTokenList(entityTokens, ref position);
            this.Title = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcClassificationItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null tokens or an exhausted list return null without moving position, unlike the
            // optional case below.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCCLASSIFICATIONITEM")
            {
                position++; // step over the type token
            }
            else
            {
                // A non-negative index makes a placeholder; a negative one falls through to the
                // list check.
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcClassificationItem(new IFCObjectReference(refId));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // Only here is an object built with members; every other path returns null or a
            // reference placeholder.
            var retObj = new IfcClassificationItem(index);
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
            // indx is shared by the three blocks below, each of which sets it before use.
            int indx = 0;

            if (this.Notation != null && this.Notation.IsReference())
            {
                indx = this.Notation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    // The as cast gives null when the entry is not a facet, so a wrongly typed
                    // entry clears Notation.
                    if (!this.Notation.IsSelectType())
                        this.Notation = objectDictionary[indx] as IfcClassificationNotationFacet;
                    else
                    {
                        this.Notation = new IfcClassificationNotationFacet(indx);
                        this.Notation.ResolveReferences(objectDictionary);
                    }
                }
                else this.Notation = null;
            }
            if (this.ItemOf != null && this.ItemOf.IsReference())
            {
                // ItemOf is resolved independently of Notation; a failed lookup for one leaves the
                // other untouched.
                indx = this.ItemOf.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.ItemOf.IsSelectType())
                        this.ItemOf = objectDictionary[indx] as IfcClassification;
                    else
                    {
                        this.ItemOf = new IfcClassification(indx);
                        this.ItemOf.ResolveReferences(objectDictionary);
                    }
                }
                else this.ItemOf = null;
            }
            if (this.Title != null && this.Title.IsReference())
            {
                indx = this.Title.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.Title.IsSelectType())
                        this.Title = objectDictionary[indx] as IfcLabel;
                    else
                    {
                        // Select-type titles get a new object under the referenced index, which
                        // then looks itself up in the dictionary.
                        this.Title = new IfcLabel(indx);
                        this.Title.ResolveReferences(objectDictionary);
                    }
                }
                else this.Title = null;
            }
        }
    }
}
