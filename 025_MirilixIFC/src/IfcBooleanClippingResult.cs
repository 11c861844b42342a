/*
 * Parses a clipping-result entity from a token list into an IfcBooleanClippingResult and resolves
 * its links, adding no attributes of its own: the operator and the two operands are read and
 * resolved by the IfcBooleanResult base. The static generator either returns a link placeholder
 * for a link token or builds a new object and parses the children of the following token list from
 * position zero. ResolveReferences must run afterwards so that placeholders are swapped for the
 * real objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcBooleanClippingResult : IfcBooleanResult
    {
        public IfcBooleanClippingResult(int index = -1) : base(index)
        {
        }

        public IfcBooleanClippingResult(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcBooleanClippingResultFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null or exhausted input yields null without moving position; an optional token is
            // consumed and also yields null.
            if ((null == entityTokens) || (position >= entityTokens.Count)) return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            string strToken = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(strToken);

            if (entityType == "IFCBOOLEANCLIPPINGRESULT")
            {
                ++position;
            }
            else
            {
                // A token that is neither this type name nor a link is left unconsumed, and that
                // same token is then expected to be the attribute list.
                int refLink = IFCDataTransformation.GetReferenceIndex(strToken);
                if (refLink >= 0)
                {
                    ++position;
                    return new IfcBooleanClippingResult(new IFCObjectReference(refLink));
                }
            }
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

            IfcBooleanClippingResult oIfcBooleanClippingResult = new IfcBooleanClippingResult(index);

            //work on the attributes
            ++position;

            int _position = 0;

            oIfcBooleanClippingResult.GenerateMembersFromEntityTokens(tokenList.Children, ref _position);

            return oIfcBooleanClippingResult;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary) return;
            base.ResolveReferences(objectDictionary);
        }
    }
}
