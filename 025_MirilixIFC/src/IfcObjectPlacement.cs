/*
 * Parses an entity with no attributes of its own from entity tokens, passing member parsing and
 * reference resolution to the base. The generator returns null for an optional token and a
 * reference-only object for a reference token. Otherwise it returns a new object whose attributes
 * come from a child token list, found either after the type name or at the current position.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //Entity has attributes as abstract list without properties for derived entities
    public class IfcObjectPlacement : IFCBasicObject
    {
        //Member functions
        public IfcObjectPlacement(int index = -1) : base(index)
        {

        }

        public IfcObjectPlacement(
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

        public static IFCBasicObject GenerateIfcObjectPlacementFromEntityTokenList(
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
            // Only the name token is skipped here; the list check below serves both this case and
            // the unnamed one.
            if (parseResult == "IFCOBJECTPLACEMENT")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // For a reference, one token is consumed, and the returned object holds just
                    // the index for later resolution.
                    ++position;
                    return new IfcObjectPlacement(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenList)
                return null;

            IfcObjectPlacement ifcObjectPlacement = new IfcObjectPlacement(index);
            // Position moves past the list before its children are parsed, because the children
            // use their own counter starting at 0.
            ++position;
            int positionSub = 0;
            ifcObjectPlacement.GenerateMembersFromEntityTokens(tokenList.Children, ref positionSub);

            return ifcObjectPlacement;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // With no dictionary nothing is resolved, not even the base's references.
            if (null == objectDictionary)
                return;

            base.ResolveReferences(objectDictionary);
        }
    }
}
