/*
 * Parses the slab-type entity, which carries the same PredefinedType attribute as IfcSlab and
 * reads it through IfcSlabTypeEnum. The factory accepts three forms: the typed form "IFCSLABTYPE"
 * followed by its attribute list, a bare reference, or an untyped list. The list's children are
 * then read in declaration order by GenerateMembersFromEntityTokens. ResolveReferences later
 * replaces a referenced PredefinedType using the index dictionary that the caller builds after
 * parsing.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSlabType : IfcBuildingElementType
    {
        public IfcSlabType(int index = -1) : base(index)
        {
        }

        public IfcSlabType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // objects attributes
        public IfcSlabTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// The parent attributes consume tokens first, and PredefinedType takes the next one. Both
        /// advance the same position, so the order must match the entity's attribute order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.PredefinedType = IfcSlabTypeEnum.GenerateIfcSlabTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcSlabTypeEnum;
        }

        /// <summary>
        /// If the token is optional, the method returns null and position moves past it. A
        /// reference token yields an IfcSlabType holding only an IFCObjectReference, which stays
        /// unresolved until ResolveReferences runs.
        /// </summary>
        public static IFCBasicObject GenerateIfcSlabTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // In the typed form the type-name token is skipped here, and the attribute list that
            // follows is handled by the shared code below.
            if (tokenType == "IFCSLABTYPE")
            {
                //if token type is IFCSLABTYPE, then create a new IfcSlabType object
                position++;
            }
            else
            {
                //if token type is reference type, then create object reference, and return it with position + 1
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSlabType(new IFCObjectReference(referenceIndex));
                }
            }

            // For an untyped token the current position must already hold the list. Any other
            // token returns null without moving position.
            IFCEntityTokenList rootToken = entityTokens[position] as IFCEntityTokenList;
            if (rootToken == null)
                return null;

            IfcSlabType objectInstance = new IfcSlabType(index);

            //other properties
            position++;
            int elementPosition = 0;
            // elementPosition indexes into the children only. The outer position was already
            // advanced past the whole list.
            objectInstance.GenerateMembersFromEntityTokens(rootToken.Children, ref elementPosition);
            return objectInstance;
        }

        /// <summary>
        /// Does nothing when the dictionary is null. Parent references are resolved before this
        /// class's own attribute.
        /// </summary>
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
                // A missing key sets PredefinedType to null, so an unresolvable reference never
                // survives this call.
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // For select types the attribute is rebuilt from the reference index and
                    // resolved recursively, rather than taking the dictionary object directly.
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
