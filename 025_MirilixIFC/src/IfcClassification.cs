/*
 * Reads a classification entity with four attributes in fixed order: Source, Edition, EditionDate
 * and Name. Any of them parsed as a reference is resolved later. GenerateMembersFromEntityTokens
 * passes the shared position through each attribute reader, so each reader consumes its tokens and
 * leaves position on the next one. The static generator produces either a placeholder carrying
 * only a reference index or a new object built from the children of the attribute list.
 * ResolveReferences must run after all objects are gathered in the dictionary keyed by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Classification IFC Object. An ASCII encoding for IFC entity 'IifcClassification'.
    /// </summary>
    public class IfcClassification : IFCBasicObject
    {
        public IfcClassification(int index = -1) : base(index) { }
        public IfcClassification(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcLabel Source { get; set; }
        public IfcLabel Edition { get; set; }
        public IfcCalendarDate EditionDate { get; set; }
        public IfcLabel Name { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The four reads share position, so their order must match the attribute order;
            // swapping two lines would give each attribute the other's token. Example: children at
            // 0..3 that each take one token leave position at 4.
            this.Source = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            this.Edition = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            this.EditionDate = (IfcCalendarDate)IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position);
            this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcClassificationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional attribute consumes its token and returns null, so later attributes keep
            // their places.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            // A matching type name is its own token; the attribute list follows at the next
            // position.
            if (type == "IFCCLASSIFICATION")
            {
                position++; // step over the type token
            }
            else
            {
                int refId = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (refId >= 0)
                {
                    position++; // step over the ref id token
                    return new IfcClassification(new IFCObjectReference(refId));
                }
            }

            // If the token here is not a list, null is returned; after a type name, position then
            // rests on that token.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var retObj = new IfcClassification(index);
            position++;
            int localPosition = 0;
            // Children are read with localPosition starting at 0, so the caller's position
            // advances by one for the whole list.
            retObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref localPosition);

            return retObj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int indx = 0;

            // Each attribute is resolved on its own. Only placeholders are touched, and an index
            // missing from the dictionary leaves the attribute null.
            if (this.Source != null && this.Source.IsReference())
            {
                indx = this.Source.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.Source.IsSelectType())
                        this.Source = objectDictionary[indx] as IfcLabel;
                    else
                    {
                        this.Source = new IfcLabel(indx);
                        this.Source.ResolveReferences(objectDictionary);
                    }
                }
                else this.Source = null;
            }
            if (this.Edition != null && this.Edition.IsReference())
            {
                indx = this.Edition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.Edition.IsSelectType())
                        this.Edition = objectDictionary[indx] as IfcLabel;
                    else
                    {
                        this.Edition = new IfcLabel(indx);
                        this.Edition.ResolveReferences(objectDictionary);
                    }
                }
                else this.Edition = null;
            }
            if (this.EditionDate != null && this.EditionDate.IsReference())
            {
                indx = this.EditionDate.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    // A dictionary entry of another type gives null through the as cast.
                    if (!this.EditionDate.IsSelectType())
                        this.EditionDate = objectDictionary[indx] as IfcCalendarDate;
                    else
                    {
                        // Select types get a fresh object under the referenced index that resolves
                        // itself, instead of the entry directly.
                        this.EditionDate = new IfcCalendarDate(indx);
                        this.EditionDate.ResolveReferences(objectDictionary);
                    }
                }
                else this.EditionDate = null;
            }
            if (this.Name != null && this.Name.IsReference())
            {
                indx = this.Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(indx))
                {
                    if (!this.Name.IsSelectType())
                        this.Name = objectDictionary[indx] as IfcLabel;
                    else
                    {
                        this.Name = new IfcLabel(indx);
                        this.Name.ResolveReferences(objectDictionary);
                    }
                }
                else this.Name = null;
            }
        }
    }
}
