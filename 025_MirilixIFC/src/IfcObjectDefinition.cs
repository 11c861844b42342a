/*
 * Reads an entity that adds no attributes of its own, so parsing and reference resolution pass
 * straight to the base. Its generator accepts the type name followed by an attribute list, a bare
 * attribute list, or a reference token. In the list cases the attributes are read from the
 * children starting at index 0, and the outer position ends just past the list.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //Entity has attributes as abstract list
    public class IfcObjectDefinition : IfcRoot
    {
        //Member functions
        public IfcObjectDefinition(int index = -1) : base(index)
        {

        }

        public IfcObjectDefinition(
            IFCObjectReference objectReference
            ) : base(objectReference)
        {

        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcObjectDefinitionFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1
            )
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string parseResult = IFCDataTransformation.GetType(entityToken);
            // When the name matches, position steps onto the list token; when it does not and the
            // token is not a reference, position stays put and the current token itself must be
            // the list.
            if (parseResult == "IFCOBJECTDEFINITION")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcObjectDefinition(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list gives null; in the named case position has already moved
            // past the name.
            if (null == tokenList)
                return null;

            IfcObjectDefinition ifcObjectDefinition = new IfcObjectDefinition(index);
            ++position;
            int positionSub = 0;
            ifcObjectDefinition.GenerateMembersFromEntityTokens(tokenList.Children, ref positionSub);

            return ifcObjectDefinition;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // With no dictionary, resolution is skipped entirely, including the base's.
            if (null == objectDictionary)
                return;

            base.ResolveReferences(objectDictionary);
        }
    }
}
