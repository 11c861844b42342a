/*
 * Adds a construction equipment resource type with no attributes of its own, so parsing and
 * reference resolution fall entirely to IfcConstructionResource. The static generator recognises
 * its own type name, or turns a reference token into a placeholder. Otherwise it hands the
 * attribute list's children to GenerateMembersFromEntityTokens, which passes them straight to the
 * base.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
    public class IfcConstructionEquipmentResource : IfcConstructionResource
    {
        public IfcConstructionEquipmentResource(int index = -1) : base(index)
        {
        }
        public IfcConstructionEquipmentResource(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        /// <summary>
        /// Adds no reads, so the base class consumes every attribute token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        /// <summary>
        /// Gives null at the end of tokens, or after consuming an optional token. A reference
        /// yields a placeholder after one token. A type name followed by a list, or a bare list,
        /// yields a fully parsed object with position left past the list.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstructionEquipmentResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            string entityTokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenValue);
            if (type == "IFCCONSTRUCTIONEQUIPMENTRESOURCE")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenValue);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcConstructionEquipmentResource(new IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            IfcConstructionEquipmentResource obj = new IfcConstructionEquipmentResource(index);
            ++position;
            int pos = 0;
            obj.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return obj;
        }
        /// <summary>
        /// Nothing of its own to resolve; only the base's references are swapped.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
        }
    }
}
