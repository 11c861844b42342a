/*
 * Parses a slab entity from a token list and later swaps its placeholder references for real
 * objects. The static factory chooses between an entity named by its type, a bare reference to
 * another entity, or an untyped attribute list. It then hands the list's children to
 * GenerateMembersFromEntityTokens, which fills the base-class attributes before PredefinedType.
 * ResolveReferences is meant to run once all entities exist, using a dictionary keyed by entity
 * index.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSlab : IfcBuildingElement
    {
        public IfcSlab(int index = -1) : base(index)
        {
        }

        public IfcSlab(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // objects attributes
        public IfcSlabTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Base attributes are read first because they come before PredefinedType in the token
        /// list, and each read moves position forward. Reordering these calls would shift every
        /// later attribute onto the wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.PredefinedType = IfcSlabTypeEnum.GenerateIfcSlabTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcSlabTypeEnum;
        }

        /// <summary>
        /// Returns null and leaves position unchanged when the list is null or already exhausted.
        /// Example: if the token at position is a reference to entity 12, the result is an IfcSlab
        /// that holds only that reference, and position advances by one.
        /// </summary>
        public static IFCBasicObject GenerateIfcSlabFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //get and check the token type
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            if (tokenType == "IFCSLAB")
            {
                //if token type is IFCSLAB, then create a new IfcSlab object
                position++;
            }
            else
            {
                //if token type is reference type, then create object reference, and return it with position + 1
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                // A negative index means the token is not a reference, so control falls through
                // and treats the current token itself as the attribute list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSlab(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList rootToken = entityTokens[position] as IFCEntityTokenList;
            // Position is not advanced on this failure, so a caller that loops over this method
            // cannot rely on it to make progress.
            if (rootToken == null)
                return null;

            IfcSlab objectInstance = new IfcSlab(index);

            //other properties
            position++;
            // The children are parsed with their own counter starting at zero, while the outer
            // position only steps over the list token as a whole.
            int elementPosition = 0;
            objectInstance.GenerateMembersFromEntityTokens(rootToken.Children, ref elementPosition);
            return objectInstance;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            //process parent
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            //reference object
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                // A reference to an index that is missing from the dictionary clears the attribute
                // to null rather than keeping the placeholder.
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A non-select attribute is replaced by the dictionary entry, and the as cast
                    // yields null if that entry has another type. A select type instead gets a
                    // fresh instance built from the index, which then resolves its own references.
                    if (!this.PredefinedType.IsSelectType())
                    {
                        this.PredefinedType = objectDictionary[referenceIndex] as IfcSlabTypeEnum;
                    }
                    else
                    {
                        this.PredefinedType = new IfcSlabTypeEnum(referenceIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.PredefinedType = null;
            }
        }
    }
}
