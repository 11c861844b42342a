/*
 * Parses a curtain-wall entity out of a token list, and later swaps reference placeholders for
 * parsed objects. It adds no attributes of its own, so member parsing and reference resolution
 * both defer to the building-element base. The static generator reads from the caller's position.
 * An optional token yields null, a reference yields a placeholder holding only the reference
 * index, and a typed or bare attribute list yields a fully built instance. ResolveReferences must
 * run after every entity has been parsed into the dictionary it receives.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;

namespace Mirilix.IFC
{
    public class IfcCurtainWall : IfcBuildingElement
    {
        public IfcCurtainWall(int index = -1)
            : base(index)
        {
        }

        public IfcCurtainWall(IFCObjectReference objectReference)
            : base(objectReference)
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

        public static IFCBasicObject GenerateIfcCurtainWallFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Running past the end returns null and leaves position unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string strTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string strType = IFCDataTransformation.GetType(strTokenBuffer);

            // Only the typed form consumes the type-name token here; the attribute list that
            // follows it is read below.
            if (strType == "IFCCURTAINWALL")
            {
                position++;
            }
            else
            {
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcCurtainWall(new IFCObjectReference(iReferenceIndex));
                }
            }

            // For an untyped token that is not a reference, the current token itself must be the
            // attribute list. Anything else yields null, and in that case position is not advanced
            // past it.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcCurtainWall curtainWall = new IfcCurtainWall(index);
            position++;

            // Attributes are read from the list's children with a separate cursor starting at 0,
            // so the outer position moves by exactly one for the whole list.
            int pos = 0;

            curtainWall.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return curtainWall;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            
            base.ResolveReferences(objectDictionary);
            
            return;
        }
    }
}
