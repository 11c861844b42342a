/*
 * Represents an IFC construction product resource, a construction resource subtype that adds no
 * attributes of its own. The factory recognizes its own type name, a reference token or an
 * attribute list. It builds either a placeholder or an instance whose members
 * IfcConstructionResource parses entirely, and ResolveReferences likewise hands everything to the
 * base.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
	public class IfcConstructionProductResource : IfcConstructionResource
	{
        public IfcConstructionProductResource(int index = -1) : base(index) { }
        public IfcConstructionProductResource(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null on a null or exhausted list or on an optional token, and a reference
        /// placeholder for a non-negative reference index. Otherwise it builds an instance from the
        /// children of the list token, and only that instance receives the index argument.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstructionProductResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string currentEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(currentEntityTokenBuffer);

            if (entityTypeName == "IFCCONSTRUCTIONPRODUCTRESOURCE")
                position++;
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcConstructionProductResource(new IFCObjectReference(objectRefernceNumber));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcConstructionProductResource ifcConstructionProductResource = new IfcConstructionProductResource(index);

            // Skips the list token in the outer sequence; its contents are read separately,
            // starting from nestedPosition 0.
            position++;

            int nestedPosition = 0;

            ifcConstructionProductResource.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);

            return ifcConstructionProductResource;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
        }
	}
}
