/*
 * Parses a group that adds no attributes of its own, so parsing and resolving both defer to
 * IfcObject. The generator steps over an optional marker and returns null, returns an unresolved
 * wrapper for a reference token, and otherwise reads an attribute list, optionally preceded by its
 * type name, whose children are parsed with a fresh cursor.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcGroup : IfcObject
    {
        public IfcGroup(int index = -1) : base(index) { }
        public IfcGroup(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // All attributes come from the base class, so position ends wherever the IfcObject
            // reading stops.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcGroupFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCGROUP") // type
            {
                ++position;
                
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)  // continue reference
                {
                    ++position;
                    return new IfcGroup(new IFCObjectReference(referenceIndex));
                }
                
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list gives null; without a type name, position is left
            // unmoved.
            if (entityTokenList == null)
                return null;

            IfcGroup ifcGroup = new IfcGroup(index);
            // The outer position skips the whole list as one token.
            ++position;

            int pos = 0;
            ifcGroup.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return ifcGroup;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // No fields of its own need resolving, so the base pass does all the work.
            base.ResolveReferences(objectDictionary);
        }
    }
}
