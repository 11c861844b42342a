/*
 * Maps an IFCWORKPLAN entity onto IfcWorkPlan, which adds no members beyond those of
 * IfcWorkControl. The static generator reads from a token list at a shared position and returns
 * either an object parsed inline or a placeholder holding an IFCObjectReference, and
 * ResolveReferences leaves resolution to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWorkPlan : IfcWorkControl
    {
        public IfcWorkPlan(int index = -1) : base(index)
        {
        }
        public IfcWorkPlan(IFCObjectReference objectReference) : base(objectReference)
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
        /// <summary>
        /// Consumes tokens from position. A "$" or empty token consumes one and gives null, and a
        /// reference consumes one and gives a placeholder. Otherwise the argument list must be at
        /// position, after the "IFCWORKPLAN" type token when that matches; if no list follows a
        /// matched type, null is returned with the type token already consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcWorkPlanFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string token = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(token);

            IFCEntityTokenList tokenList;

            if (tokenType == "IFCWORKPLAN")
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcWorkPlan(new IFCObjectReference(refIndex));
                }
            }

            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcWorkPlan ret = new IfcWorkPlan(index);
            position++;
            int pos = 0;
            // Members are read from the list's own children with a fresh counter, while the outer
            // position moves past the whole list by one.
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return ret;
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
