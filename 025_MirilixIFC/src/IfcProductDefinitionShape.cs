/*
 * Parses product definition shapes, which carry exactly the attributes of IfcProductRepresentation
 * and add none. The generator recognises the IFCPRODUCTDEFINITIONSHAPE type name, a reference
 * token or a bare token list. Members are filled from the list's children through the inherited
 * GenerateMembersFromEntityTokens, and references are resolved by the base class.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcProductDefinitionShape : Mirilix.IFC.IfcProductRepresentation
    {
        public IfcProductDefinitionShape(int index = -1) : base(index)
        {
        }
        public IfcProductDefinitionShape(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcProductDefinitionShapeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCPRODUCTDEFINITIONSHAPE")
            {
                // Skips the type name; the token list with the attribute values is expected at the
                // new position.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A non-negative index marks a reference to another entity. The placeholder
                // returned holds only that index until its owner's ResolveReferences replaces it.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProductDefinitionShape(new IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (iFCEntityTokenList == null)
            {
                return null;
            }
            // The object is created only after a token list is confirmed, so a malformed entry
            // yields no partly built object.
            IfcProductDefinitionShape ifcProductDefinitionShape = new IfcProductDefinitionShape(index);
            position++;
            int childPosition = 0;
            // Name, Description and Representations are all read by the IfcProductRepresentation
            // override.
            ifcProductDefinitionShape.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
            return ifcProductDefinitionShape;
        }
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
