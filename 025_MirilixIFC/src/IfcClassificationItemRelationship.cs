/*
 * Reads a relationship between one relating classification item and a list of related items, then
 * resolves their references. GenerateMembersFromEntityTokens reads RelatingItem through the shared
 * position. It then takes the next token as a nested list whose children are parsed one by one
 * with their own counter. ResolveReferences swaps a placeholder RelatingItem for its dictionary
 * entry and replaces each placeholder in RelatedItems at the same slot, so the list keeps its
 * parsed order and length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// ClassificationItemRelationship IFC Object. An ASCII encoding for IFC entity 'IifcClassificationItemRelationship'.
    /// </summary>
    public class IfcClassificationItemRelationship : IFCBasicObject
    {
        public IfcClassificationItemRelationship(int index = -1) : base(index) { }
        public IfcClassificationItemRelationship(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcClassificationItem RelatingItem { get; set; }
        /// <summary>
        /// ListType
        /// </summary>
        public List<IfcClassificationItem> RelatedItems { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.RelatingItem = (IfcClassificationItem)IfcClassificationItem.GenerateIfcClassificationItemFromEntityTokenList(entityTokens, ref position);

            int i = 0, c = 0, j = 0;
            IFCEntityTokenList listToken = null;

            // RelatedItems is always a new list, so it stays empty rather than null when the next
            // token is not a list.
            this.RelatedItems = new List<IfcClassificationItem>();
            // The token is consumed whether or not it turns out to be a list.
            listToken = entityTokens[position++] as IFCEntityTokenList;
            if (listToken != null && listToken.Children != null)
            {
                i = 0;
                j = 0;
                c = listToken.Children.Count();
                // j caps the loop at c passes, so a child that the item generator does not step
                // past cannot loop forever; i ends the loop once every child is consumed. Example:
                // three reference children move i to 1, 2, 3 and give three placeholders.
                while (j++ < c && i < c)
                {
                    var obj = (IfcClassificationItem)IfcClassificationItem.GenerateIfcClassificationItemFromEntityTokenList(listToken.Children, ref i);
                    // Null results are added too, so an optional child still takes a slot in the
                    // list.
                    this.RelatedItems.Add(obj);
                }
            }
        }

        public static IFCBasicObject GenerateIfcClassificationItemRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCCLASSIFICATIONITEMRELATIONSHIP")
            {
                position++; // step over the type token
            }
            else
            {
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcClassificationItemRelationship(new IFCObjectReference(refId));
                }
            }

            // Reached after a matching type token, or when the token is neither the type name nor
            // a reference; anything but a list returns null.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var retObj = new IfcClassificationItemRelationship(index);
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

            if (this.RelatingItem != null && this.RelatingItem.IsReference())
            {
                indx = this.RelatingItem.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.RelatingItem.IsSelectType())
                        this.RelatingItem = objectDictionary[indx] as IfcClassificationItem;
                    else
                    {
                        this.RelatingItem = new IfcClassificationItem(indx);
                        this.RelatingItem.ResolveReferences(objectDictionary);
                    }
                }
                else this.RelatingItem = null;
            }
            if (this.RelatedItems != null)
            {
                var c = this.RelatedItems.Count;
                // c is read once; the RemoveAt and Insert pair below never changes the count, so
                // the bound stays valid.
                for (int i = 0; i < c; ++i)
                {
                    if (this.RelatedItems[i] != null && this.RelatedItems[i].IsReference())
                    {
                        indx = this.RelatedItems[i].ObjectReference.ReferenceIndex;
                        IfcClassificationItem newObj = null;
                        // newObj stays null when the index is missing, so an unresolved entry
                        // becomes a null slot instead of being removed.
                        if (objectDictionary.ContainsKey(indx))
                        {
                            if (!this.RelatedItems[i].IsSelectType())
                                newObj = objectDictionary[indx] as IfcClassificationItem;
                            else
                            {
                                newObj = new IfcClassificationItem(indx);
                                newObj.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and then inserting at i replaces the entry in place without
                        // shifting the others.
                        this.RelatedItems.RemoveAt(i);
                        this.RelatedItems.Insert(i, newObj);
                    }
                }
            }
        }
    }
}
